/*
 * Shows another player's character in a popup: a header with guild, name, level and gear score, a
 * country flag, a 3D preview with equipment, wing and pet, and an icon grid that switches between
 * normal and costume gear. Callers push data first through AddViewInfo, AddItem and AddWing, then
 * activate the window; OnActive(true) returns early unless view info is set. OnActive(false) tears
 * down the shared Global.ViewCharacter model and calls DeleteAll, which wipes the data, so each
 * opening needs fresh data. m_Tab is the tab asked for and m_ViweTab the tab drawn; SetItem
 * redraws only when they differ.
 */
using UnityEngine;
using System.Collections.Generic;


public class CCharacterInfoWindow : CWindow
{
	public UILabel				m_InfoLabel;
	public UILabel				m_TabLabel;
	public GameObject[]			m_IconPos;
	public GameObject			m_ViewLeft;
	public GameObject			m_ViewRight;
	public UIToggle				m_Toggle;
	public UIPanel				m_Panel;
	public UI2DSprite			m_CountrySprite;
	public UILabel				m_CountryLabel;

	private int					m_EquipIconCount;
	/// <summary>
	/// One icon per m_IconPos anchor, created in InitWindow; both tabs reuse the same icons.
	/// </summary>
	private CItemIcon2D[]		m_EquipIcon;

	// Arms
	Dictionary<ushort, ushort>	m_NormalPos = new Dictionary<ushort, ushort>();
	// Costume
	Dictionary<ushort, ushort>	m_CostumePos = new Dictionary<ushort, ushort>();

	private ECHARACTERINFOTAB	m_Tab = ECHARACTERINFOTAB.NORMAL;
	/// <summary>
	/// Holds NONE after OnActive so the first SetItem call always redraws.
	/// </summary>
	private ECHARACTERINFOTAB	m_ViweTab;
	private CItemIcon2D			m_SelectItemIcon;

	/// <summary>
	/// Indexed by item slot position; AddItem fills it and DeleteAll nulls every entry.
	/// </summary>
	private CItem[]				m_ItemList = new CItem[(ushort)EITEMPOS.COUNT];
	private PacketDataDef.WING_INFO? m_WingInfo;

	private PacketDataDef.VIEWCHARACTER_INFO? m_ViewInfo;

	/// <summary>
	/// True while this window is registered in the window manager's display stack, so it is pushed
	/// or popped at most once per opening.
	/// </summary>
	private bool				isOpenPopup;

	protected override void InitWindow()
	{
		m_EquipIconCount = m_IconPos.Length;
		m_EquipIcon = new CItemIcon2D[m_EquipIconCount];

		for (int i = 0; i < m_EquipIconCount; ++i)
		{
			m_EquipIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_IconPos[i], this).GetComponent<CItemIcon2D>();
			m_EquipIcon[i].gameObject.SetActive(false);
			m_EquipIcon[i].SetShowEquip(false);
		}

		// Maps an item slot to an icon index. The normal tab uses icon indices 0 to 12. The
		// costume map below uses 0 to 5 and 7, so icon 6 stays unbound on that tab.
		m_NormalPos.Add((ushort)EITEMPOS.ARMOR,		//	머리
						(ushort)0);
		m_NormalPos.Add((ushort)EITEMPOS.COAT,		//	상의
						(ushort)1);
		m_NormalPos.Add((ushort)EITEMPOS.SHOES,		//	신발
						(ushort)2);
		m_NormalPos.Add((ushort)EITEMPOS.GLOVE,		//	장갑
						(ushort)3);
		m_NormalPos.Add((ushort)EITEMPOS.PANTS,		//	바지
						(ushort)4);
		m_NormalPos.Add((ushort)7,
						(ushort)5);
		m_NormalPos.Add((ushort)11,
						(ushort)6);
		m_NormalPos.Add((ushort)10,
						(ushort)7);
		m_NormalPos.Add((ushort)9,
						(ushort)8);
		m_NormalPos.Add((ushort)EITEMPOS.WEAPON,	//	무기
						(ushort)9);
		m_NormalPos.Add((ushort)12,
						(ushort)10);
		m_NormalPos.Add((ushort)13,
						(ushort)11);
		m_NormalPos.Add((ushort)EITEMPOS.PET,		//	펫
						(ushort)12);

		m_CostumePos.Add((ushort)EITEMPOS.COSTUME_ARMOR,	//	코스튬 머리
						(ushort)0);
		m_CostumePos.Add((ushort)EITEMPOS.COSTUME_COAT,		//	코스튬 몸
						(ushort)1);
		m_CostumePos.Add((ushort)EITEMPOS.COSTUME_SHOES,	//	코스튬 신발
						(ushort)2);
		m_CostumePos.Add((ushort)EITEMPOS.COSTUME_GLOVE,	//	코스튬 장갑
						(ushort)3);
		m_CostumePos.Add((ushort)EITEMPOS.COSTUME_PANTS,	//	코스튬 바지
						(ushort)4);
		m_CostumePos.Add((ushort)EITEMPOS.COSTUME_SHIELD,	//	코스튬 방패
						(ushort)5);
		m_CostumePos.Add((ushort)EITEMPOS.COSTUME_WEAPON,	//	코스튬 웨폰
						(ushort)7);
	}

	/// <summary>
	/// Hides the window and runs the closing teardown directly. It clears isOpenPopup without
	/// calling PopDisplayStack, which SetActiveWindow(false) would do.
	/// </summary>
	public override bool AndroidBackBtn() {
		if (isOpenPopup) {
			isOpenPopup = false;
		}
		gameObject.SetActive(false);
		OnActive(false);
		return true;
	}

	public override void SetActiveWindow(bool bActive)
	{
		base.SetActiveWindow(bActive);

		if (bActive)
        {
			// The guard keeps a second activation from pushing a duplicate display entry.
			if(!isOpenPopup)
			{
				isOpenPopup = true;
				Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.CharacterInfoWindow, this);
			}
		}
		else
		{
			// 메인씬으로 나가는 때기도 함
			if (isOpenPopup) {
				isOpenPopup = false;
				Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.CharacterInfoWindow);
			}
		}
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (true == bActive)
		{
			if (null == m_ViewInfo)
			{
				return;
			}

			// Toggle on matches NORMAL in OnTab0, so the toggle and m_Tab agree when the window
			// opens.
			m_Toggle.value = true;

			m_Tab = ECHARACTERINFOTAB.NORMAL;
			m_ViweTab = ECHARACTERINFOTAB.NONE;

			// Icons are cleared before SetItem rebinds them, and UpdateViewModel runs after,
			// because it reads the same m_ItemList and m_WingInfo.
			ClearIcon();
			SetItem();
			UpdateViewModel();

			Global.WindowMgr.HideWindow(EWINDOW_ID.GAMEEVENT);

			// 팝업쪽 뎁스 새로 설정           
			m_Panel.depth = Global.WindowMgr.IncPopupCount(this);
		}
		else
		{
			// The preview model is shared, so the pet and equipment are removed here. The hero
			// menu, if open, then rebuilds its own model and equipment.
			Global.ViewCharacter.DeletePetModel();
			Global.ViewCharacter.HideModel();
			Clear();
			DeleteAll();
			Global.ItemMgr.HideToolTip();

			if (true == Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_HERO_MENU))
			{
				CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
				if (HeroWindow) {
					HeroWindow.SetModel();
					HeroWindow.UpdateEquipment(true);
				}
			}
			
			// Pairs with IncPopupCount in the opening branch.
			Global.WindowMgr.DecPopupCount(this);
		}
	}

	public void DeleteAll()
	{
		if (Global.ViewCharacter.ModelUnit != null)
		{
			Global.ViewCharacter.RemoveEquipmentAll();
			
			// A nonzero load count means equipment loading was cut short while UpdateViewModel had
			// the renderers hidden. Resetting it makes the model visible again.
			if (0 != Global.ViewCharacter.ModelUnit.LoadModelCnt)
			{
				Global.ViewCharacter.ModelUnit.LoadModelCnt = 0;
				Global.ViewCharacter.ModelUnit.SetVisibleMeshRenderer(true, true);
			}

			// The wing is removed only if this window set one.
			if (null != m_WingInfo)
			{
				Global.ViewCharacter.AddWing(EWING_STATE.NONE, 0);
			}
		}
		
		for (int i = 0; i < m_ItemList.Length; ++i)
		{
			m_ItemList[i] = null;
		}
		
		m_WingInfo = null;
		m_ViewInfo = null;
	}

	public void AddViewInfo(PacketDataDef.VIEWCHARACTER_INFO? Info)
	{
		// Info must hold a value; reading Info.Value on null throws InvalidOperationException.
		m_ViewInfo = Info;

		System.Text.StringBuilder SB = new System.Text.StringBuilder();
		if( !string.IsNullOrEmpty( Info.Value.szGuildName ) )
		{
			// Guild "A", name "B", level 30 give "[ffbb00]A[-]", "B", "Lv.30", a blank line, then
			// the color tag and the gear-score text. Interface text 199 is used as the format
			// string, with GearScore as {0}.
			SB.AppendFormat( "[ffbb00]{0}[-]", Info.Value.szGuildName );
			SB.AppendLine();
		}

		// The name is appended as plain text, so braces in it are kept as they are.
		SB.Append( Info.Value.szName );
		SB.AppendLine();
		SB.AppendFormat( "Lv.{0}", Info.Value.Lev );
		SB.AppendLine();
		SB.AppendLine();
		SB.Append( "[FFBB00]" );
		SB.AppendFormat( IGlobal.DataMgr.GetInterFaceText( 199 ), Info.Value.GearScore );

		m_InfoLabel.text = SB.ToString();

		// With country selection off, or an unknown country, the flag and label are cleared so an
		// earlier player's country doesn't remain.
		if (GlobalLocal.UseSelectCountry == true)
		{
			SCountryDef? _Country = IGlobal.DataMgr.GetCountryDef(Info.Value.Country);

			if (_Country != null)
			{
				IGlobal.DataMgr.SetAtlasSprite2D(_Country.Value.AtlasId, m_CountrySprite, true);
				m_CountryLabel.text = _Country.Value.Name;
			}
			else
			{
				m_CountrySprite.sprite2D = null;
				m_CountryLabel.text = string.Empty;
			}
		}
		else
		{
			m_CountrySprite.sprite2D = null;
			m_CountryLabel.text = string.Empty;
		}

		Global.ViewCharacter.SetCharacterOption((ECHARACTER_OPTION)(m_ViewInfo.Value.Options));
	}

	public void AddItem(PacketDataDef.ITEM_INFO Info)
	{
		// Positions at or past COUNT would overflow m_ItemList, so they are dropped. A later item
		// with the same position replaces the earlier one.
		if (Info.Pos >= (ushort)EITEMPOS.COUNT)
		{
			return;
		}

		SItemDEF? _ItemDef = IGlobal.DataMgr.GetItemDef(Info.ItemId);
		// Items whose definition is not found are skipped, and their slot stays empty.
		if (null != _ItemDef)
		{
			CItem Item = new CItem();
			Item.m_IDX = Info.Idx;
			Item.m_ItemDefID = Info.ItemId;
			Item.m_SlotPos = Info.Pos;

			Item.Init(_ItemDef);
			Item.SetItemCount((uint)Info.Amount);
			Item.SetEnhanced(Info.Enhanced);
			Item.SetLifeTime(Info.LifeTime);
			Item.SetReforge(Info.Lev, Info.Exp);
			Item.SetOptionItem(Info);
			Item.SetPolishing(Info);

			m_ItemList[Info.Pos] = Item;
		}
	}

	public void AddWing(PacketDataDef.WING_INFO? Info)
	{
		m_WingInfo = Info;
	}

	private void UpdateViewModel()
	{
		Global.ViewCharacter.SetModelZoom(60f);

		Global.ViewCharacter.RemoveEquipmentAll();

		Global.ViewCharacter.SetDefaultParts((ECHARACTER_GENDER)m_ViewInfo.Value.Gender, (ECHARACTER_RACE)m_ViewInfo.Value.Race, (ECHARACTER_CLASS)m_ViewInfo.Value.Class, m_ViewInfo.Value.Face, m_ViewInfo.Value.Hair);
		Global.ViewCharacter.ShowModel(NGUITools.FindCameraForLayer(this.gameObject.layer), m_ViewLeft.transform, m_ViewRight.transform);
		// Renderers are hidden and the load count zeroed before equipment is attached.
		Global.ViewCharacter.ModelUnit.SetVisibleMeshRenderer(false, false);
		Global.ViewCharacter.ModelUnit.LoadModelCnt = 0;

		Global.ViewCharacter.ItemEquip(m_ItemList);
		if (null != m_WingInfo)
		{
			Global.ViewCharacter.AddWing((EWING_STATE)(m_WingInfo.Value.State), m_WingInfo.Value.Grade, m_WingInfo.Value.CostumeId);
		}
		else
		{
			// Without wing data the wing is set to NONE, so a wing from a previous view is
			// removed.
			Global.ViewCharacter.AddWing(EWING_STATE.NONE, 0);
		}

		Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)m_ViewInfo.Value.Class);
	}

	private void ClearIcon()
	{
		for (int i = 0; i < m_EquipIcon.Length; ++i)
		{
			if (m_EquipIcon[i].m_Item != null)
			{
				m_EquipIcon[i].m_Item.DelLinkIcon();
			}

			m_EquipIcon[i].UnBindItem();
		}
	}

	private void Clear()
	{
		if (m_SelectItemIcon != null)
		{
			m_SelectItemIcon.SetSelect(false);
			m_SelectItemIcon = null;
		}
	}

	public void SetItem()
	{
		// Skips the rebuild when the requested tab is already drawn.
		if (m_ViweTab == m_Tab)
		{
			return;
		}

		for (int i = 0; i < m_EquipIcon.Length; ++i)		//	일단 무기탭과 코스튬탭의 아이콘 개수는 동일
		{
			if (m_EquipIcon[i].m_Item != null)
			{
				m_EquipIcon[i].m_Item.DelLinkIcon();
			}

			m_EquipIcon[i].UnBindItem();
		}

		int pos = 0;

		// 무기탭
		if (m_Tab == ECHARACTERINFOTAB.NORMAL)
		{
			m_ViweTab = ECHARACTERINFOTAB.NORMAL;

			// Walks slot keys from ARMOR up to 13 and skips keys that have no normal-tab icon.
			for (ushort i = (ushort)EITEMPOS.ARMOR; i < 14; ++i )
			{
				if (false == m_NormalPos.ContainsKey(i))
				{
					continue;
				}
				pos = m_NormalPos[i];

				if (m_EquipIcon[pos].m_Item != null)
				{
					m_EquipIcon[pos].m_Item.DelLinkIcon();
				}

				CItem pItem = m_ItemList[i];
				if (null != pItem)
				{
					m_EquipIcon[pos].BindItem(pItem);
					pItem.AddLinkIcon(m_EquipIcon[pos]);
				}
				else
				{
					m_EquipIcon[pos].UnBindItem();
				}
			}

			// 펫 아이템 체크
			if (m_NormalPos.ContainsKey((ushort)EITEMPOS.PET))
			{
				pos = m_NormalPos[(ushort)EITEMPOS.PET];

				if (m_EquipIcon[pos].m_Item != null)
				{
					m_EquipIcon[pos].m_Item.DelLinkIcon();
				}

				CItem pPetItem = m_ItemList[(ushort)EITEMPOS.PET];
				if (null != pPetItem)
				{
					m_EquipIcon[pos].BindItem(pPetItem);
					pPetItem.AddLinkIcon(m_EquipIcon[pos]);
				}
				else
				{
					m_EquipIcon[pos].UnBindItem();
				}
			}

			SetPetItem();
		}
		// 코스튬탭
		else
		{
			m_ViweTab = ECHARACTERINFOTAB.COSTUME;

			// Covers costume keys from COSTUME_ARMOR through COSTUME_GLOVE that have a mapping.
			// The costume weapon is handled afterwards by its own key.
			for (ushort i = (ushort)EITEMPOS.COSTUME_ARMOR; i <= (ushort)EITEMPOS.COSTUME_GLOVE; ++i)
			{
				if (false == m_CostumePos.ContainsKey(i))
				{
					continue;
				}
				pos = m_CostumePos[i];
				CItem pItem = m_ItemList[i];

				if (pItem != null)
				{
					m_EquipIcon[pos].BindItem(pItem);
					pItem.AddLinkIcon(m_EquipIcon[pos]);
				}
				else
				{
					if (m_EquipIcon[pos].m_Item != null)
					{
						m_EquipIcon[pos].m_Item.DelLinkIcon();
					}

					m_EquipIcon[pos].UnBindItem();
				}
			}

			// 웨폰인 경우
			ushort COSTUME_WEAPON_POS = (ushort)EITEMPOS.COSTUME_WEAPON;
			CItem pWeaponItem = m_ItemList[COSTUME_WEAPON_POS];
			// InitWindow always adds this key, so the indexer finds it.
			pos = m_CostumePos[COSTUME_WEAPON_POS];

			if (pWeaponItem != null)
			{
				m_EquipIcon[pos].BindItem(pWeaponItem);
				pWeaponItem.AddLinkIcon(m_EquipIcon[pos]);
			}
			else
			{
				if (m_EquipIcon[pos].m_Item != null)
				{
					m_EquipIcon[pos].m_Item.DelLinkIcon();
				}

				m_EquipIcon[pos].UnBindItem();
			}
		}
	}

	private void SetPetItem()
	{
		 CItem item = m_ItemList[(ushort)EITEMPOS.PET];
		 if (item != null)
		 {
			 // A zero Value loads no pet model.
			 if (item.ItemDef.Value.Value != 0)
			 {
                // The waiting indicator runs while the pet loads. The callback stops it, then
                // plays the idle loop if the window is still active, or deletes the pet if the
                // window was closed during loading.
                Global.WindowMgr.WaitingWindow.Play(true, true);

				 Global.ViewCharacter.CreatePetModel((ushort)item.ItemDef.Value.Value, new Vector3(-101.2f, -0.73f, -102f), () => {
                    Global.WindowMgr.WaitingWindow.Stop();
                    if (this.gameObject.activeSelf)
                    {
                        Global.ViewCharacter.PetAni(ECommonAnimationID.Idle, WrapMode.Loop);
                    }
                    else
                    {
                        Global.ViewCharacter.DeletePetModel();
                    }
				 });
			 }
		 }
		 else
		 {
			 // With no pet item, any pet left from an earlier view is deleted.
			 Global.ViewCharacter.DeletePetModel();
		 }
	}

	public override void OnIconClick(CBaseIcon Icon)
	{
		// Only one icon stays selected; the previous one is deselected first.
		if (m_SelectItemIcon != null)
		{
			m_SelectItemIcon.SetSelect(false);
			m_SelectItemIcon = null;
		}

		m_SelectItemIcon = Icon as CItemIcon2D;
		m_SelectItemIcon.SetSelect(true);

		SItemOwner _ItemOwner;
		// The tooltip is judged against the viewed character's class and level, not the local
		// player's.
		_ItemOwner.Class = (ECHARACTER_CLASS)m_ViewInfo.Value.Class;
		_ItemOwner.Level = m_ViewInfo.Value.Lev;

		// Depth one above this panel draws the tooltip on top of the popup.
		Global.ItemMgr.ShowToolTipView(m_SelectItemIcon.m_Item, _ItemOwner, CItemInfoWindow.EType.Right, false, m_Panel.depth+1);
	}

	public void OnTab0()
	{
		// UIToggle.current is set only during a toggle event, so other calls do nothing.
		if (UIToggle.current == null)
		{
			return;
		}

		// Toggle off shows costume gear with label text 194; toggle on shows normal gear with
		// label text 195. Clear drops the selected icon before the rebind.
		if (!UIToggle.current.value)
		{
			m_Tab = ECHARACTERINFOTAB.COSTUME;

			Clear();
			SetItem();

			m_TabLabel.text = IGlobal.DataMgr.GetInterFaceText(194);
		}
		else
		{
			m_Tab = ECHARACTERINFOTAB.NORMAL;

			Clear();
			SetItem();

			m_TabLabel.text = IGlobal.DataMgr.GetInterFaceText(195);
		}
	}

	public void OnClickCloseBtn()
	{
		SetActiveWindow(false);

		if( Global.NoticeMgr.IsShowNoticeAlarms() )
		{
			// Shows the event window again, which OnActive hid, when there are notice alarms to
			// show.
			Global.WindowMgr.ShowWindow(EWINDOW_ID.GAMEEVENT);
		}
	}

	public void OnDragChild( Vector2 Delta )
	{
		if( null == Global.ViewCharacter.Model )
			return;

		var temp = Global.ViewCharacter.ModelUnit;
		// Rotates the preview about its vertical axis by half the horizontal drag, reversed. A
		// 20-unit drag right gives -10.
		CViewModel.SetModelRotation(ref temp, 0f, -0.5f * Delta.x, 0f);
	}
}
