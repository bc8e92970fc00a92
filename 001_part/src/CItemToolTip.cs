/*
 * Fills an item tooltip window: a header with name, icon, type, class, level range, gear score and
 * grade, a tabbed ability and socket panel, price, durability and lifetime text, and a row of
 * action buttons. One SetItemToolTip overload takes a bare item definition and shows text only.
 * The other takes a live CItem, keeps it in m_Item and picks buttons by the tooltip type. Every
 * fill starts with Clear. Tab toggles rebuild the panel from m_Item through OnTab0 to OnTab4.
 * Button clicks pass the function code stored on the button to TipButtonFunction. Every text
 * builder shares the SB buffer, and a separate timer reports through a callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The base CWindow calls InitWindow and OnActive. SetActiveWindow, used by OnBtnClose, also comes
/// from that base.
/// </summary>
public class CItemToolTip : CWindow
{
	/// <summary>
	/// OnBtnClose and most button actions call this with no null check, so it must be assigned
	/// before any button can be clicked.
	/// </summary>
	[HideInInspector] public CItemInfoWindow m_ItemInfoWindow;

	public UILabel		m_ItemName;
	public UISprite		m_ItemIconPos;
	/// <summary>
	/// Created at runtime in InitWindow as a child of m_ItemIconPos, so it is not serialized like
	/// the public fields.
	/// </summary>
	private CIcon2D		m_ItemIcon;
	public UILabel		m_ItemType;
	public UILabel		m_ItemClass;
	public UILabel		m_ItemLv;
	public UILabel		m_ItemItemGearscore;
	public UILabel		m_ItemGrade;
	/// <summary>
	/// Stays hidden except for an item with reforge data whose subtype is the ring subtype. In that
	/// case SetInfo_Item(CItem) shows it again after the definition-level pass has hidden it.
	/// </summary>
	public UISlider		m_ReforgeEXP;
	public UILabel		m_ReforgeEXPLabel;

	public GameObject	m_Tap;
	/// <summary>
	/// Index i is handled by OnTabi, from 0 to 4. ResetTab reads indices 1 to 4 and m_SelectTapIdx
	/// directly, so at least five toggles are required.
	/// </summary>
	public UIToggle[]	m_TabBtn;

	public GameObject	m_Ability;
	public UILabel		m_AbilityTitle;
	public UIPanel		m_AbilityView;
	public GameObject	m_AbilityViewGrid;
	public UILabel		m_AbilityLabel;

	public GameObject	m_Socket;
	/// <summary>
	/// Runs parallel to m_SocketIconPos. ClearAbility walks this array's length and indexes
	/// m_SocketIcon with it, so this array must not be longer than the icon array.
	/// </summary>
	public UILabel[]	m_SocketLabel;
	public UISprite[]	m_SocketIconPos;
	/// <summary>
	/// Holds one icon per socket placeholder, built in InitWindow at 40 by 40. SetCraftAbility
	/// loops over this array's length.
	/// </summary>
	private CIcon2D[]	m_SocketIcon;

	public GameObject		m_Other;
	public UILabel			m_PriceLabel;
	public UILabel			m_LifeTimeLabel;

	public GameObject		m_Buttons;
	/// <summary>
	/// Indexed by ETOOLTIP_BTN values. Each button's m_TempData holds the EBUTTON_FUNC that
	/// OnBtnTip reads back on click, so the text and the code must always be set together.
	/// </summary>
	public CButtonControl[]	m_TipButtons;
	public CButtonControl	m_Delete;

	//-------------------------------------------------

	private int m_SelectTapIdx = 0;

	/// <summary>
	/// The live item being shown. Clear sets it to null, and the definition-only overload leaves it
	/// null. Tab handlers, SetCraftAbility and TipButtonFunction all read it.
	/// </summary>
	private CItem m_Item = null;

	/// <summary>
	/// mItem is a read-only view of m_Item for other windows, so it is null whenever a
	/// definition-only tooltip is shown.
	/// </summary>
	public CItem mItem { get { return m_Item; } }
	/// <summary>
	/// One buffer reused by every text builder in this class, including the once-per-second
	/// lifetime coroutine. Each user clears it first and copies the result out with ToString before
	/// another builder runs.
	/// </summary>
	protected StringBuilder	SB	= new StringBuilder();

	//-------------------------------------------------

	protected override void InitWindow()
	{
		// The icons must exist before Clear runs, because ClearInfo resets m_ItemIcon and
		// ClearAbility resets every socket icon.
		m_ItemIcon = Global.WindowMgr.CreateIcon2D(m_ItemIconPos.gameObject).GetComponent<CIcon2D>();

		m_SocketIcon = new CIcon2D[m_SocketIconPos.Length];
		for(int i=0; i<m_SocketIconPos.Length; i++)
		{
			// Each socket gets its own icon under its placeholder sprite, at the same index as the
			// label of the same slot.
			m_SocketIcon[i] = Global.WindowMgr.CreateIcon2D(m_SocketIconPos[i].gameObject).GetComponent<CIcon2D>();
			m_SocketIcon[i].SetSize(40, 40);
		}
		// Leaves the window blank, with tabs, socket group and buttons hidden, until a
		// SetItemToolTip call fills it.
		Clear();
	}
	
	//-------------------------------------------------

	public void ClearTabIdx()
	{
		// m_SelectTapIdx survives from item to item, so ResetTab tries to reopen the last chosen
		// tab. Calling this makes the next equipment tooltip start from tab 0 instead.
		m_SelectTapIdx = 0;
	}

	//-------------------------------------------------

	private void Clear(bool bSelectClear = true)
	{
		// The CItem overload passes false when the same item is shown again, so its inventory icon
		// stays highlighted.
		if(bSelectClear && m_Item != null && m_Item.LinkIcon != null)
		{
			m_Item.LinkIcon.SetSelect(false);
		}

		// m_Item is nulled before the Clear* calls. Nothing below this line may read the previous
		// item, nor may its lifetime countdown go on.
		m_Item = null;
		// The string form of StopCoroutine matches the string form of StartCoroutine in SetOther.
		// Without it, a countdown would keep reading the old item and would keep writing to
		// m_LifeTimeLabel.
		StopCoroutine("Coroutine_LifeTime");
		ClearInfo();
		ClearAbility(true);
		ClearOther();
		ClearButton();

		// Hidden here so that only the equipment branches of SetTab turn the tab strip back on.
		m_Tap.gameObject.SetActive(false);

		// Any timer set by a caller ends with the clear. The pending callback is first told false.
		ResetTimer();
	}

	//-------------------------------------------------

	private void ClearInfo()
	{
		m_ItemName.text = string.Empty;
		m_ItemType.text = string.Empty;
		m_ItemClass.text = string.Empty;
		m_ItemLv.text = string.Empty;
		m_ItemItemGearscore.text = string.Empty;
		m_ItemGrade.text = string.Empty;

		// Clears whatever item or definition icon the previous fill set on the header icon.
		m_ItemIcon.Reset();
	}

	//-------------------------------------------------

	private void ClearAbility(bool DisableSocket)
	{
		// SetCraftAbility passes false so that socket group visibility stays under its own
		// control. Every other caller passes true and hides the group.
		m_AbilityTitle.text = string.Empty;
		m_AbilityLabel.text = string.Empty;

		if(DisableSocket)
		{
			m_Socket.SetActive(false);
		}

		// Blanks every socket label and returns every socket icon to its default sprite. Label
		// visibility set by SetCraftAbility is left as it was.
		for(int i=0; i<m_SocketLabel.Length; i++)
		{
			m_SocketLabel[i].text = string.Empty;
			m_SocketIcon[i].SetDefaultSprite();
		}
	}

	//-------------------------------------------------

	private void ClearOther()
	{
		m_PriceLabel.text = string.Empty;
		m_LifeTimeLabel.text = string.Empty;
	}

	//-------------------------------------------------

	private void ClearButton()
	{
		// Null slots in the array are skipped. Resetting the code to NONE means a leftover button,
		// if clicked, matches no case in TipButtonFunction and does nothing.
		for(int i=0; i<m_TipButtons.Length; i++)
		{
			if(m_TipButtons[i] != null)
			{
				m_TipButtons[i].gameObject.SetActive(false);
				m_TipButtons[i].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_NONE;
			}
		}

		// The container and the separate delete button are hidden together. Each SetButton branch
		// shows them again only when it adds a button.
		m_Buttons.gameObject.SetActive(false);
		m_Delete.gameObject.SetActive(false);
		m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_NONE;
	}

	//------------------------------------------------

	public override void OnActive(bool bActive)
	{
		// Any change of activation, showing or hiding, cancels a running timer and reports false
		// to its callback.
		base.OnActive(bActive);

		ResetTimer();
	}

	//-------------------------------------------------

	public void SetItemToolTip(SItemDEF? Def, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCompare = false)
	{
		// The previous item's icon is deselected, and m_Item becomes null and stays null for this
		// definition-only view.
		Clear();

		// The default gear score is fixed at 0, so the comparison segment in SetInfo_Item is never
		// added for a bare definition.
		SetInfo_Item(Def, Global.ItemMgr.Calculate_ItemGearscore(Def, ItemOwner), 0);
		SetOther(Def);
		SetTab(Def);
		// No SetButton follows, so a definition tooltip never shows action buttons.
		ClearButton();
	}

	//-------------------------------------------------

	public void SetItemToolTip(CItem Item, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCompare = false)
	{
		// Passes false when the same item is reopened, so Clear leaves its highlight alone.
		Clear(m_Item != Item);

		// Must follow Clear, which nulls the field. Must come before SetInfo_Item, whose reforge
		// branch reads m_Item rather than its parameter.
		m_Item = Item;
		SetInfo_Item(Item, ItemOwner);
		if(bCompare)
		{
			// In compare mode the header icon gets the equipped marker, and buttons are skipped
			// below.
			m_ItemIcon.SetEquip();
		}
		SetOther(Item);
		// Passes m_Item, which is the same object as Item here, to the CItem overload of SetTab.
		SetTab(m_Item);
		ClearButton();
		// Buttons appear only outside compare mode and only when the item is not locked. m_Item is
		// dereferenced here, so Item must not be null.
		if(bCompare == false && m_Item.IsLock() == false)
		{
			SetButton(Item.ItemDef, Item, Type);
		}
	}

	//-------------------------------------------------

	private void SetTab(CItem Item)
	{
		// A CItem with no definition leaves the tab strip hidden and the ability panel blank.
		if(Item.ItemDef.HasValue)
		{
			// The five equipment types get the tab strip. For these, ResetTab only sets toggle
			// states and leaves the panel text to the tab handlers.
			switch((EITEM_TYPE)Item.ItemDef.Value.Type)
			{
			case EITEM_TYPE.ITEM_TYPE_WEAPON:	
			case EITEM_TYPE.ITEM_TYPE_ARMOR:	
			case EITEM_TYPE.ITEM_TYPE_ACC:	
			case EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME:
			case EITEM_TYPE.ITEM_TYPE_PET:
			{
				m_Tap.gameObject.SetActive(true);

				// The narrow view is for tab mode. The avatar and default branches widen it
				// through SetToolTip.
				AbilityViewExtend(false);
				ResetTab(Item.ItemDef);
			}break;
			// Avatars skip tabs. Their ability text, if any, goes into the panel first, and
			// SetToolTip with IsTab false then appends the description below it instead of
			// replacing it.
			case EITEM_TYPE.ITEM_TYPE_AVATAR:
			{
				m_Tap.gameObject.SetActive(false);

				// An ability id of 0 means there is no ability text to show, so only the
				// description appears.
				if(0 < Item.ItemDef.Value.AbilityId)
				{
					SetAllAbility(m_Item);
				}
				SetToolTip(Item.ItemDef, false);
			}break;
			default:
			{
				m_Tap.gameObject.SetActive(false);

				SetToolTip(Item.ItemDef, false);
			}break;
			}
		}
	}

	//-------------------------------------------------

	private void SetTab(SItemDEF? Def)
	{
		// Mirrors the CItem version for a bare definition. SetBaseAbility(Def) hides the tab strip
		// again, so definition tooltips never show tabs even for equipment types.
		if(Def.HasValue)
		{
			switch((EITEM_TYPE)Def.Value.Type)
			{
			case EITEM_TYPE.ITEM_TYPE_WEAPON:
			case EITEM_TYPE.ITEM_TYPE_ARMOR:
			case EITEM_TYPE.ITEM_TYPE_ACC:
			case EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME:
			case EITEM_TYPE.ITEM_TYPE_PET:
			{
				// Immediately undone by SetBaseAbility(Def) two steps later, which sets the tab
				// strip inactive.
				m_Tap.gameObject.SetActive(true);

				AbilityViewExtend(false);
				SetBaseAbility(Def);
			}break;
			case EITEM_TYPE.ITEM_TYPE_AVATAR:
			{
				m_Tap.gameObject.SetActive(false);

				// Same ordering as the CItem avatar branch: base ability text first, then
				// SetToolTip keeps that text and appends the description.
				if(0 < Def.Value.AbilityId)
				{
					SetBaseAbility(Def);
				}
				SetToolTip(Def, false);
			}break;
			default:
			{
				m_Tap.gameObject.SetActive(false);

				SetToolTip(Def, false);
			}break;
			}
		}
	}

	//-------------------------------------------------

	private void SetInfo_Item(CItem Item, SItemOwner? ItemOwner)
	{
		// Passes both the owner-adjusted gear score and the default gear score, so the header can
		// show the difference. The definition-level pass runs first and sets the icon from the
		// definition.
		SetInfo_Item(Item.ItemDef, Global.ItemMgr.Calculate_ItemGearscore(Item, ItemOwner), Global.ItemMgr.Calculate_ItemGearscore_Default(Item, ItemOwner));
		// Replaces the definition icon set by the inner call with the item-specific one.
		m_ItemIcon.SetItem(Item);
		if(Item.ItemReforgeDef != null)
		{
			// Only ring-subtype items with reforge data show the experience bar. Other items keep
			// it hidden from the inner call.
			if( Item.ItemDef.Value.SubType == ((ushort)EITEM_SUBTYPE.EMON_RING) )
			{
				m_ReforgeEXP.gameObject.SetActive(true);

				// Shows current experience over the level's maximum. For example, 30 out of 120
				// gives the label "30 / 120" and a slider value of 0.25.
				m_ReforgeEXPLabel.text = string.Format("[ffffff]{0} / {1}", m_Item.GetReforgeExp(), m_Item.ItemReforgeDef.Value.Exp);
				// A maximum of 0 would divide by zero, so the bar is set empty instead.
				if(0 < m_Item.ItemReforgeDef.Value.Exp)
				{
					m_ReforgeEXP.value = (float)m_Item.GetReforgeExp() / (float)m_Item.ItemReforgeDef.Value.Exp;
				}
				else
				{
					m_ReforgeEXP.value = 0;
				}
			}
		}
	}

	//-------------------------------------------------

	private void SetInfo_Item(SItemDEF? Def, SItemOwner? ItemOwner)
	{
		SetInfo_Item(Def, Global.ItemMgr.Calculate_ItemGearscore(Def, ItemOwner), 0);
	}

	//-------------------------------------------------

	private void SetInfo_Item(SItemDEF? Def, float ItemGearscore, float DefaultItemGearscore)
	{
		// Def.Value throws if Def has no value, so callers must pass a definition that exists.
		ClearInfo();
		m_ItemIcon.SetItem(Def);
		// Hidden here and reshown only by the CItem overload for reforgeable rings.
		m_ReforgeEXP.gameObject.SetActive(false);
		SB.Clear();

		m_ItemName.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);

		{
			EITEM_TYPE tempType = (EITEM_TYPE)Def.Value.Type;
			// Only these four types get a grade line. Costumes, avatars and consumables leave it
			// blank.
			if( tempType == EITEM_TYPE.ITEM_TYPE_WEAPON || tempType == EITEM_TYPE.ITEM_TYPE_ARMOR || tempType == EITEM_TYPE.ITEM_TYPE_ACC || tempType == EITEM_TYPE.ITEM_TYPE_PET )
			{
				m_ItemGrade.text = SetItemGrade((EITEM_GRADE)Def.Value.Grade);
			}
			else
			{
				m_ItemGrade.text = string.Empty;
			}
		}

		SB.Clear();
		// The subtype names live at interface text ids offset by 120000. A SubType of 5, for
		// example, looks up text 120005.
		SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(499), IGlobal.DataMgr.GetInterFaceText((uint)(120000 + Def.Value.SubType)));
		m_ItemType.text = SB.ToString();

		// With no limit record, the class and level labels keep the empty text set by ClearInfo.
		SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(Def.Value.LimitId);
		if(Limit.HasValue)
		{
			if(Limit.Value.Class != 0)
			{
				SB.Clear();
				// The class name id is 100 times the class plus 10000. Class 3, for example, gives
				// name text 10300. Class 0 means no class line.
				SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(11), IGlobal.DataMgr.GetNameText((uint)(100 * Limit.Value.Class + 10000)));
				m_ItemClass.text = SB.ToString();
			}

			// The level line takes one of four forms. Minimum only gives "label : 10". Maximum
			// only gives "label : ~ 50". Both give "label : 10 ~ 50". Neither gives a blank line.
			if(0 < Limit.Value.MinLev && Limit.Value.MaxLev == 0)
			{
				SB.Clear();
				SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MinLev);
				m_ItemLv.text = SB.ToString();
			}
			else if(Limit.Value.MinLev == 0 && 0 < Limit.Value.MaxLev)
			{
				SB.Clear();
				SB.AppendFormat("{0} : ~ {1}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MaxLev);
				m_ItemLv.text = SB.ToString();
			}
			else if (0 < Limit.Value.MinLev && 0 < Limit.Value.MaxLev)
			{
				SB.Clear();
				SB.AppendFormat("{0} : {1} ~ {2}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MinLev, Limit.Value.MaxLev);
				m_ItemLv.text = SB.ToString();
			}
			else
			{
				m_ItemLv.text = string.Empty;
			}
		}

		// A gear score of 0 leaves the gear score label blank.
		if(ItemGearscore != 0)
		{
			SB.Clear();
			SB.Append("[FFBB00]");
			SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(199), ItemGearscore);
			// The default score and the signed difference are appended only when a default exists
			// and differs. For example, 1200 against 1000 appends 1000 and 200.
			if(DefaultItemGearscore != 0 && DefaultItemGearscore != ItemGearscore)
			{
				SB.Append("[FFFFFF] ");
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3700), DefaultItemGearscore);
				SB.Append("[00FF00] ");
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3400), (ItemGearscore - DefaultItemGearscore));
			}
			m_ItemItemGearscore.text = SB.ToString();
		}
	}

	//-------------------------------------------------

	public void SetAbilityViewDepth(int nDepth)
	{
		// Lets the owner put the clipped ability panel at a chosen draw depth, separate from the
		// window's own depth.
		m_AbilityView.depth = nDepth;
	}

	//-------------------------------------------------

	private void AbilityViewExtend(bool bExtend)
	{
		// Switches between two clip layouts of the same height. Narrow is 300 wide with no offset.
		// Wide is 380 wide, with the clip offset and the grid both shifted 50 so the content stays
		// aligned. The label width always matches the clip width.
		if( bExtend == false )
		{
			m_AbilityView.baseClipRegion = new Vector4(0, 0, 300, 260);
			m_AbilityView.clipOffset = Vector2.zero;
			m_AbilityView.transform.localPosition = Vector3.zero;
			m_AbilityViewGrid.transform.localPosition = new Vector3(0, 128, 0);
			m_AbilityLabel.width = 300;
		}
		else
		{
			m_AbilityView.baseClipRegion = new Vector4(0, 0, 380, 260);
			m_AbilityView.clipOffset = new Vector2(50, 0);
			m_AbilityView.transform.localPosition = Vector3.zero;
			m_AbilityViewGrid.transform.localPosition = new Vector3(50, 128, 0);
			m_AbilityLabel.width = 380;
		}
	}

	//-------------------------------------------------

	private void SetToolTip(SItemDEF? Def, bool IsTab = true)
	{
		// SB is cleared before the panel text is read, so reusing the buffer cannot mix in older
		// content.
		SB.Clear();

		// OnTab4 calls this with the default IsTab true, which replaces the panel. Non-tab callers
		// pass false and append to the current panel text in the wider layout.
		if(IsTab)
		{
			ClearAbility(true);
			AbilityViewExtend(false);
		}
		else
		{
			AbilityViewExtend(true);
		}

		// Only in non-tab mode does the existing ability text stay on top. That is how an avatar's
		// ability text ends up above its description.
		if( string.IsNullOrEmpty(m_AbilityLabel.text) == false && IsTab == false )
		{
			SB.Append(m_AbilityLabel.text);
			SB.Append("[-]");
			SB.AppendLine();
		}

		// "[-]" is NGUI markup that closes the most recent colour tag, so a colour opened inside
		// one block does not run into the next.
		SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.ToolTipId));
		SB.Append("[-]");
		// A SubToolTipId of 0 means there is no second description. Otherwise it goes on its own
		// line.
		if( Def.Value.SubToolTipId != 0 )
		{
			SB.AppendLine();
			SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.SubToolTipId));
		}

		// The title is always replaced, even when ability text was kept above the description.
		m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(244);
		m_AbilityLabel.text = SB.ToString();
	}

	//-------------------------------------------------

	private string SetItemGrade(EITEM_GRADE Grade)
	{
		// Maps the four known grades to their interface text ids. Any other grade returns an empty
		// string without a text lookup.
		uint Id = 0;
		switch(Grade)
		{
		case EITEM_GRADE.ITEM_GRADE_COMMON:		Id = 480;	break;
		case EITEM_GRADE.ITEM_GRADE_RARE:		Id = 481;	break;
		case EITEM_GRADE.ITEM_GRADE_UNIQUE:		Id = 482;	break;
		case EITEM_GRADE.ITEM_GRADE_SUPREMACY:			Id = 483;	break;
		default:										return string.Empty;
		}
		return IGlobal.DataMgr.GetInterFaceText(Id);
	}

	//-------------------------------------------------

	private void SetBaseAbility(SItemDEF? Def)
	{
		// Used for definitions: the ability string is built from the definition alone.
		ClearAbility(true);

		m_AbilityLabel.text = Global.ItemMgr.Str_GetItemAbility(Def);
		// The title appears only when the ability string is non-empty, so a definition with no
		// abilities shows a blank panel.
		if( 0 < m_AbilityLabel.text.Length )
		{
			m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(145);
		}
		// Keeps definition tooltips tab-less, even though SetTab(Def) had just shown the strip.
		m_Tap.gameObject.SetActive(false);
	}

	//-------------------------------------------------

	private void SetBaseAbility(CItem Item)
	{
		// Item version, reached from tab 1. Unlike the definition version, the title is set even
		// when the ability text is empty.
		ClearAbility(true);

		m_AbilityLabel.text = Global.ItemMgr.Str_GetItemAbility(Item);
		m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(146);
	}

	//-------------------------------------------------

	private void SetAddAbility(CItem Item)
	{
		// The title is set before the data check, so an item without polishing data shows the
		// tab-2 title over an empty body.
		ClearAbility(true);

		m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(147);
		// The dictionary is used only as a presence check. The displayed text comes from
		// Str_GetAddAbility.
		Dictionary<EITEMABILITY_TYPE, float> dic = Item.GetItemPolishingAbility();
		if(dic == null )
		{
			return;
		}

		m_AbilityLabel.text = Global.ItemMgr.Str_GetAddAbility(Item);
	}

	//-------------------------------------------------

	private void SetCraftAbility(CItem Item)
	{
		// Passes false so the socket group keeps its state until bAbilityExist decides it at the
		// end. Options are read from the Item parameter and definitions from m_Item, and the two
		// are the same object when reached through OnTab3.
		ClearAbility(false);

		bool bAbilityExist = false;

		// With no live item or no definition, the method returns after the clear, with a blank
		// panel and no title.
		if( m_Item == null )
		{
			return;
		}

		if( false == m_Item.ItemDef.HasValue )
		{
			return;
		}

		// Visits one option slot per socket icon, so slot i always pairs icon i with label i.
		for(int i=0; i<m_SocketIcon.Length; i++)
		{
			CItem.OptionItem? Option = Item.GetOptionItem((int)i);
			if( false == Option.HasValue )
			{
				continue;
			}

			// Set before the later skips, so the socket group shows whenever any option exists,
			// even if every slot is hidden or left blank.
			bAbilityExist = true;

			ushort OptionItemId = Option.Value.OptionItemId;

			// This lookup does not depend on the slot index and gives the same craft record on
			// every pass.
			SItemCraft? Craft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, m_Item.ItemDef.Value.Grade);
			if( false == Craft.HasValue )
			{
				continue;
			}

			// A craft ItemId of 0 turns this check off. Otherwise an option equal to the craft
			// record's item hides that slot's icon and label.
			if( 0 != Craft.Value.ItemId )
			{
				if( OptionItemId == Craft.Value.ItemId )
				{
					GlobalUtill.GameObjectActive(m_SocketIcon[i].gameObject, false);
					GlobalUtill.GameObjectActive(m_SocketLabel[i].gameObject, false);
					continue;
				}
			}

			GlobalUtill.GameObjectActive(m_SocketIcon[i].gameObject, true);
			GlobalUtill.GameObjectActive(m_SocketLabel[i].gameObject, true);

			// If the option's definition is missing, the slot stays visible with a default icon
			// and an empty label.
			SItemDEF? TempItem = IGlobal.DataMgr.GetItemDef(OptionItemId);
			if( false == TempItem.HasValue )
			{
				continue;
			}
			m_SocketIcon[i].SetBackSprite(TempItem.Value.IconId);

			SB.Clear();
			// Scans the first 36 ability types. Each nonzero value is scaled by a maximum parsed
			// from interface text 3500 plus the type index, then formatted with text 3300 plus the
			// index. For example, 0.25 with a maximum of 400 prints 100.
			for(int j=0; j<36; j++)
			{
				float value = Item.GetCraftAbility((EITEMABILITY_TYPE)j, (int)i);
				if( 0 != value )
				{
					// Convert.ToSingle throws a FormatException if that text does not parse as a
					// number.
					float Max = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)(3500+j)));
					SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3300+j)), value * Max);
					SB.Append("\n");
				}
			}
			// A slot with no nonzero abilities keeps the blank label set by ClearAbility.
			if( 0 != SB.Length )
			{
				m_SocketLabel[i].text = SB.ToString();
			}
		}

		m_Socket.SetActive(bAbilityExist);

		// For costume equipment, the last socket label is hidden after the loop, even if the loop
		// had shown it.
		if(m_Item.ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME && m_SocketLabel[m_SocketLabel.Length - 1].gameObject.activeSelf)
		{
			m_SocketLabel[m_SocketLabel.Length - 1].gameObject.SetActive(false);
		}

		m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(148);
	}

	//-------------------------------------------------

	private void SetAllAbility(CItem Item)
	{
		// Tab 0 handler and the avatar path. With no polishing data, both title and body stay
		// blank.
		ClearAbility(true);

		Dictionary<EITEMABILITY_TYPE, float> dic = Item.GetItemPolishingAbility();
		if(dic == null )
		{
			return;
		}
		// The title is set only after a successful build, unlike SetAddAbility, where it is set
		// first.
		m_AbilityLabel.text = Global.ItemMgr.Str_GetAllAbility(Item);
		m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(145);
	}

	//-------------------------------------------------

	private void SetOther(CItem Item)
	{
		// Builds the price block for a live item. The durability line, current over maximum,
		// appears only when the definition has a maximum above 0.
		ClearOther();
		SB.Clear();

		// The n0 format adds thousands separators without decimals. For example, 1500 and 2000
		// print as "1,500 / 2,000" in a culture that uses commas.
		if( 0 < Item.ItemDef.Value.Durability )
		{
			SB.AppendFormat("{0} : {1:n0} / {2:n0}", IGlobal.DataMgr.GetInterFaceText(530), Item.GetDurability(), Item.ItemDef.Value.Durability);
			SB.AppendLine();
		}

		// Price is always shown, even when it is 0.
		SB.AppendFormat("{0} : {1:n0}", IGlobal.DataMgr.GetInterFaceText(117), Item.ItemDef.Value.Price);
		m_PriceLabel.text = SB.ToString();

		// A nonzero SpanType means the item expires, so the once-per-second countdown starts.
		if( 0 != Item.ItemDef.Value.SpanType )
		{
			m_LifeTimeLabel.gameObject.SetActive(true);
			// Stopped first so that at most one countdown runs on this window.
			StopCoroutine("Coroutine_LifeTime");
			StartCoroutine("Coroutine_LifeTime");
		}
	}

	//-------------------------------------------------

	private void SetOther(SItemDEF? Def)
	{
		// The definition version shows only the maximum durability and starts no countdown, since
		// there is no instance with a remaining lifetime.
		ClearOther();
		SB.Clear();

		if( 0 < Def.Value.Durability )
		{
			SB.AppendFormat("{0} : {1:n0}", IGlobal.DataMgr.GetInterFaceText(530), Def.Value.Durability);
			SB.AppendLine();
		}

		SB.AppendFormat("{0} : {1:n0}", IGlobal.DataMgr.GetInterFaceText(117), Def.Value.Price);
		m_PriceLabel.text = SB.ToString();
	}

	//-------------------------------------------------

	public int GetTabGroup()
	{
		// Returns the first toggle's NGUI group. ResetTabGroup sets all toggles to the same value,
		// so the first stands for them all.
		return m_TabBtn[0].group;
	}

	//-------------------------------------------------

	public void ResetTabGroup(int Group)
	{
		// Toggles sharing a group number are mutually exclusive in NGUI. Moving all tabs to one
		// group keeps them exclusive with each other, separate from other tooltips.
		for(int i=0; i<m_TabBtn.Length; i++)
		{
			m_TabBtn[i].group = Group;
		}
	}

	//-------------------------------------------------

	private void SetTabEnabled(UIToggle Toggle, bool bEnabled)
	{
		Toggle.isEnabled = bEnabled;
	}

	//-------------------------------------------------

	private void ResetTab(SItemDEF? ItemDef)
	{
		// Every tab is switched off first. Tab 0 is never disabled here, and tabs 1 to 4 are
		// enabled from the definition's ids.
		for(int i=0; i<m_TabBtn.Length; i++)
		{
			m_TabBtn[i].Set(false, true);
		}

		bool bEnabled = 0 < ItemDef.Value.EnhanceId;
		SetTabEnabled(m_TabBtn[1], bEnabled);

		// Tab 2 is enabled when any of the polishing, reforge or decompose ids is set.
		bEnabled = ( 0 < ItemDef.Value.PolishingId || 0 < ItemDef.Value.ReforgeId ||  0 < ItemDef.Value.DecomposeId );
		SetTabEnabled(m_TabBtn[2], bEnabled);

		bEnabled = 0 < ItemDef.Value.CraftId;
		SetTabEnabled(m_TabBtn[3], bEnabled);

		bEnabled = 0 < ItemDef.Value.ToolTipId || 0 != ItemDef.Value.SubToolTipId;
		SetTabEnabled(m_TabBtn[4], bEnabled);

		// If the remembered tab is disabled for this item, any upgrade id selects tab 0. Otherwise
		// a description selects tab 4. With neither, tab 0 is selected.
		if(m_TabBtn[m_SelectTapIdx].isEnabled == false)
		{
			if(0 < ItemDef.Value.EnhanceId || (0 < ItemDef.Value.PolishingId || 0 < ItemDef.Value.ReforgeId || 0 < ItemDef.Value.DecomposeId || 0 < ItemDef.Value.CraftId))
			{
				m_SelectTapIdx = 0;
			}
			else if(0 < ItemDef.Value.ToolTipId || 0 < ItemDef.Value.SubToolTipId)
			{
				m_SelectTapIdx = 4;
			}
			else
			{
				m_SelectTapIdx = 0;
			}
		}
		else
		{
			// Tab 0 is kept only while one of the five upgrade ids is set. An item with none of
			// them but with description text moves to tab 4. For example, a definition with only
			// ToolTipId 50 opens on the description.
			if(m_SelectTapIdx == 0)
			{
				if(ItemDef.Value.EnhanceId <= 0)
				{
					if(ItemDef.Value.PolishingId <= 0)
					{
						if(ItemDef.Value.ReforgeId <= 0)
						{
							if(ItemDef.Value.DecomposeId <= 0)
							{
								if(ItemDef.Value.CraftId <= 0)
								{
									if(ItemDef.Value.ToolTipId > 0 || ItemDef.Value.SubToolTipId > 0)
									{
										m_SelectTapIdx = 4;
									}
								}
							}
						}
					}
				}
			}
		}

		// Only the chosen toggle is turned back on.
		m_TabBtn[m_SelectTapIdx].Set(true, true);
	}

	//-------------------------------------------------

	public void OnTab0()
	{
		// Switching tabs also fires this handler for the toggle being turned off. Those calls, and
		// calls from outside a toggle, return without touching the panel.
		if(UIToggle.current == null)			return;
		if(UIToggle.current.value == false)		return;
		// The index is stored so ResetTab can reopen this tab for the next item.
		m_SelectTapIdx = 0;
		SetAllAbility(m_Item);
	}

	//-------------------------------------------------

	public void OnTab1()
	{
		if(UIToggle.current == null)			return;
		if(UIToggle.current.value == false)		return;
		m_SelectTapIdx = 1;
		SetBaseAbility(m_Item);
	}

	//-------------------------------------------------

	public void OnTab2()
	{
		if(UIToggle.current == null)			return;
		if(UIToggle.current.value == false)		return;
		m_SelectTapIdx = 2;
		SetAddAbility(m_Item);
	}

	//-------------------------------------------------

	public void OnTab3()
	{
		if(UIToggle.current == null)			return;
		if(UIToggle.current.value == false)		return;
		m_SelectTapIdx = 3;
		SetCraftAbility(m_Item);
	}

	//-------------------------------------------------

	public void OnTab4()
	{
		if(UIToggle.current == null)			return;
		if(UIToggle.current.value == false)		return;
		m_SelectTapIdx = 4;
		// Uses the default IsTab true, so the panel is cleared and narrowed instead of appending.
		SetToolTip(m_Item.ItemDef);
	}

	//-------------------------------------------------

	private void SetButton_EQUIP(SItemDEF? Def, CItem Item, EITEM_TOOL_TIP_TYPE Type)
	{
		// Used for compare-type tooltips. The button set depends on the type: costumes get craft
		// and polishing, pet badges get level-up, and other items get level-up plus ring reforge
		// or decompose. Every branch ends with the EBTN_4 use button.
		m_Buttons.gameObject.SetActive(true);

		// Def, Item and m_Item all name the same item here, because SetItemToolTip passes
		// Item.ItemDef and Item right after setting m_Item.
		if( Def.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME )
		{
			// 코스튬 제조
			if( 0 < m_Item.ItemDef.Value.CraftId )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(938));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_CRAFT;
			}
			// 옵션 연마
			if( 0 < m_Item.ItemDef.Value.PolishingId )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(330));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_POLISHING;
			}
		}
		else if( Item.ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_PET_BADGE )
		{
			// A pet badge gets only level-up before the shared use button. There is no reforge or
			// decompose choice.
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].SetText(IGlobal.DataMgr.GetInterFaceText(863));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_LEVELUP;
		}
		else
		{
			// Items that are neither costumes nor pet badges get level-up. The EBTN_2 slot then
			// holds ring reforge for rings and decompose for any subtype other than the levitation
			// stone.
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].SetText(IGlobal.DataMgr.GetInterFaceText(863));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_LEVELUP;
			// 반지 강화
			if( m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.EMON_RING )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(300));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_MON_RING_REFORGE;
			}
			// 일반 아이템 분해
			else if( m_Item.ItemDef.Value.SubType != (ushort)EITEM_SUBTYPE.EMON_LEVITATIONSTONE )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(202));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_PET_DECOMPOSE;
			}
		}

		// Every compare tooltip that gets buttons ends with a use button in the last slot.
		m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
		m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(115));
		m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;
	}

	//-------------------------------------------------

	private void SetButton_USE(SItemDEF? Def, CItem Item, EITEM_TOOL_TIP_TYPE Type)
	{
		// Used for basic tooltips. The branch is chosen by definition type, and types with no case
		// show an empty but active button row.
		m_Buttons.gameObject.SetActive(true);

		switch((EITEM_TYPE)Def.Value.Type)
		{
		case EITEM_TYPE.ITEM_TYPE_ITEM_BAG:
		{
			m_Delete.gameObject.SetActive(true);
			m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
		}break;
		// Avatars can always be deleted. Three subtypes also get alchemy and pet buttons, and one
		// subtype gets an extra craft button.
		case EITEM_TYPE.ITEM_TYPE_AVATAR:
		{
			m_Delete.gameObject.SetActive(true);
			m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
			if( m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.EMOD	||
				m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.EMON	||
				m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.EDROP )
			{
				// Alchemy appears only when the inventory holds at least the required amount. For
				// example, needing 5 while holding 7 shows the button, and holding 4 hides it.
				SItemAlchemy? Alchemy = IGlobal.DataMgr.GetItemAlchemy(Item.ItemDef.Value.Id);
				if( Alchemy.HasValue )
				{
					if( Alchemy.Value.Amount <= Global.ItemMgr.GetItemCount_Inven(Item.ItemDef.Value.Id) )
					{
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(928));
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_AVATAR_ALCHEMY;
					}
				}

				if(m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.EMON)
				{
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
					// Definition id 10000 gets its own label and function in the EBTN_2 slot.
					// Every other pet-subtype avatar gets decompose there.
					if(m_Item.ItemDef.Value.Id == 10000)
					{
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(910));
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_PET_TROUS;
					}
					else
					{
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(202));
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_PET_DECOMPOSE;
					}
				}
			}
			if( m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.EMOD )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_AVATAR_CRAFT;
			}
		}break;
		// Weapons, armor and accessories always get level-up, enhance, use and delete. Decompose
		// is added only when the disassemble bit is set in Attrib.
		case EITEM_TYPE.ITEM_TYPE_WEAPON:
		case EITEM_TYPE.ITEM_TYPE_ARMOR:
		case EITEM_TYPE.ITEM_TYPE_ACC:
		{
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].SetText(IGlobal.DataMgr.GetInterFaceText(863));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_LEVELUP;
			// A bitwise test: any set disassemble bit in Attrib makes the result positive and
			// shows the decompose button.
			if((Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.EITEM_ATTRB_DISASSEMBLE) > 0)
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(937));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_DECOMPOSE;
			}
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(929));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_ENHANCED;
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(114));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;

			m_Delete.gameObject.SetActive(true);
			m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;			
		}break;
		// Special items can always be deleted. Only subtype 1200 also gets a use button, and the
		// break inside the block skips it for the others.
		case EITEM_TYPE.ITEM_TYPE_SPECIAL:
		{
			m_Delete.gameObject.SetActive(true);
			m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
			if( m_Item.ItemDef.Value.SubType != 1200 )
			{
				break;
			}
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(114));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;
		}break;
		// Pets and pet badges share a fixed set: delete, level-up and use.
		case EITEM_TYPE.ITEM_TYPE_PET:
		case EITEM_TYPE.ITEM_TYPE_PET_BADGE:
		{
			m_Delete.gameObject.SetActive(true);
			m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].SetText(IGlobal.DataMgr.GetInterFaceText(863));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_1].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_LEVELUP;
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(114));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;
		}break;
		case EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME:
		{
			// 코스튬 제조
			if( 0 < m_Item.ItemDef.Value.CraftId )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(938));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_CRAFT;
			}
			// 옵션 연마
			if( 0 < m_Item.ItemDef.Value.PolishingId )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(330));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_POLISHING;
			}
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(114));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;

			m_Delete.gameObject.SetActive(true);
			m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;			
		}break;
		// Toggle items split by subtype. Each subtype group gets delete, a use button in EBTN_4
		// and a subtype-specific EBTN_2 button. Any other subtype gets delete only.
		case EITEM_TYPE.ITEM_TYPE_TOGGLE:
		{
			if( Def.Value.SubType == (uint)EITEM_SUBTYPE.ITEM_SUBTYPE_ENHANCE_EVO )
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
				// EBTN_2 switches between register and cancel depending on whether this definition
				// id is already in the pet quick slot.
				if( false == Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_PET, Def.Value.Id) )
				{
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(99));
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_REGIST_PET_QUICK;
				}
				else
				{
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(338));
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_PET_QUICK_CANCEL;
				}
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;
			}
			else if( Def.Value.SubType == (uint)EITEM_SUBTYPE.ITEM_SUBTYPE_UNABLED || Def.Value.SubType == (uint)EITEM_SUBTYPE.ITEM_SUBTYPE_TRANSFORM )
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;
				// The count-use button is offered only when more than one unit is stacked.
				if( 1 < Item.GetItemCount() )
				{
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(337));
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE_COUNT;
				}
			}
			else if (Def.Value.SubType == (uint)EITEM_SUBTYPE.ITEM_SUBTYPE_SHOT_TIME || Def.Value.SubType == (uint)EITEM_SUBTYPE.ITEM_SUBTYPE_PRECISION_POTION || Def.Value.SubType == (uint)EITEM_SUBTYPE.ITEM_SUBTYPE_PRECISION_MAGICCHIP)
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
				// Works like the pet slot logic, using the shot-item quick slot and its own
				// register and cancel texts.
				if (false == Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_SHOTITEM, Def.Value.Id))
				{
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(236));
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_REGIST_SHOTITEM_QUICK;
				}
				else
				{
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(339));
					m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_SHOTITEM_QUICK_CANCEL;
				}
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;
			}
			else
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
			}
		}break;
		// Quick-use items get delete and use, plus count-use when more than one is stacked.
		case EITEM_TYPE.ITEM_TYPE_QICKUSE:
		{
			m_Delete.gameObject.SetActive(true);
			m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE;
			if( 1 < Item.GetItemCount() )
			{
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(337));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_USE_COUNT;
			}
		}break;
		// Subtypes 1001 to 1004 each map the EBTN_4 use button to a different function. Any other
		// subtype adds no buttons, although the button row is already active.
		case EITEM_TYPE.ITEM_TYPE_CHARACTER_CHANGE:
		{
			// This branch reads m_Item for the subtype while the others read Def. Both refer to
			// the same definition here.
			if( m_Item.ItemDef.Value.SubType == 1001 )
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_PET_GIFT;
			}
			else if( Def.Value.SubType == 1002 )
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_COSTUME_OPIONSELECT;
			}
			else if( Def.Value.SubType == 1003 )
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_NATIONALITY_CHANGE;
			}
			else if( Def.Value.SubType == 1004 )
			{
				m_Delete.gameObject.SetActive(true);
				m_Delete.m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT;
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(113));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_INDUN_INIT;
			}
		}break;
		}
	}

	//-------------------------------------------------

	private void SetButton(SItemDEF? Def, CItem Item, EITEM_TOOL_TIP_TYPE Type)
	{
		// Dispatches on tooltip type. Types with no case here add nothing, so the button row stays
		// hidden from ClearButton.
		switch(Type)
		{
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_COMPARE:	SetButton_EQUIP(Def, Item, Type);	break;
		case EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC:	SetButton_USE(Def, Item, Type);		break;
		case EITEM_TOOL_TIP_TYPE.ETT_SOLD:
		{
			m_Buttons.gameObject.SetActive(true);

			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(111));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_SELL_ORDER;
		}break;
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT_COSTUME:
		{
			m_Buttons.gameObject.SetActive(true);

			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(401));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_CRAFT_ATTACH;
		}break;
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT:
		{
			m_Buttons.gameObject.SetActive(true);

			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(402));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_CRAFT_DETACH;
		}break;
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT_KIT:
		{
			m_Buttons.gameObject.SetActive(true);

			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(398));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_COSKIT_ATTACH;
		}break;
		case EITEM_TOOL_TIP_TYPE.ETT_CRAFT_COSKIT :
		{
			m_Buttons.gameObject.SetActive(true);

			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(399));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_COSKIT_DETACH;
		}break;
		// Offers the two descent buttons for weapons, armor and non-ring accessories. Every other
		// type leaves bExist false and shows nothing.
		case EITEM_TOOL_TIP_TYPE.ETT_EQUIP_UNLECK:
		{
			if( Item != null )
			{
				if( Item.ItemDef.HasValue )
				{
					bool bExist = false;
					switch((EITEM_TYPE)Item.ItemDef.Value.Type)
					{
					case EITEM_TYPE.ITEM_TYPE_WEAPON:	bExist = true;	break;
					case EITEM_TYPE.ITEM_TYPE_ARMOR:	bExist = true;	break;
					case EITEM_TYPE.ITEM_TYPE_ACC:
					{
						// Reads m_Item rather than Item. Both are the same object when reached
						// through SetItemToolTip.
						if( m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.EMON_RING)
						{
							bExist = false;
						}
						else
						{
							bExist = true;
						}
					}break;
					}

					if( bExist )
					{
						m_Buttons.gameObject.SetActive(true);

						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].gameObject.SetActive(true);
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].SetText(IGlobal.DataMgr.GetInterFaceText(934));
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_2].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_DESCENT_MATERIAL_ATTACH;

						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].gameObject.SetActive(true);
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].SetText(IGlobal.DataMgr.GetInterFaceText(932));
						m_TipButtons[(int)ETOOLTIP_BTN.EBTN_4].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_DESCENT_DEVOURVE_ATTACH;
					}
				}
			}
		}break;
		case EITEM_TOOL_TIP_TYPE.ETT_MASONRY_WEAPON:
		{
			m_Buttons.gameObject.SetActive(true);

			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(570));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_MASONRY_WEAPON_ATTACH;
		}break;
		case EITEM_TOOL_TIP_TYPE.ETT_MASONRY_ARMOR:
		{
			m_Buttons.gameObject.SetActive(true);

			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(571));
			m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_MASONRY_ARMOR_ATTACH;
		}break;
		// Only a ring with a nonzero reforge id gets the smelting button. Otherwise the row stays
		// hidden.
		case EITEM_TOOL_TIP_TYPE.ETT_EQUIP_MON_RING:
		{
			if( m_Item.ItemDef.Value.ReforgeId != 0 )
			{
				m_Buttons.gameObject.SetActive(true);

				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].gameObject.SetActive(true);
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].SetText(IGlobal.DataMgr.GetInterFaceText(300));
				m_TipButtons[(int)ETOOLTIP_BTN.EBTN_3].m_TempData = EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_MON_RING_SMELTING;
			}
		}break;
		}
	}

	//-------------------------------------------------

	public void OnBtnClose()
	{
		// Hides this tooltip, deselects the item's inventory icon and also hides the linked info
		// window.
		SetActiveWindow(false);

		if(m_Item != null && m_Item.LinkIcon != null)
		{
			m_Item.LinkIcon.SetSelect(false);
		}

		m_ItemInfoWindow.SetActiveWindow(false);
	}

	//-------------------------------------------------

	public void OnBtnTip(CButtonControl Btn)
	{
		// Turns the code stored on the clicked button back into EBUTTON_FUNC. A button left at
		// NONE by ClearButton matches no case.
		EBUTTON_FUNC Function = (EBUTTON_FUNC)Btn.m_TempData;
		TipButtonFunction(Function);
	}

	//-------------------------------------------------

	public void TipButtonFunction(EBUTTON_FUNC Function)
	{
		// Runs the action for a function code on the current item. Every case dereferences m_Item,
		// and such buttons are only set up for live-item tooltips. A return inside a case leaves
		// the whole method.
		switch(Function)
		{
		case EBUTTON_FUNC.EBUTTON_FUNC_USE:
		{
			// After a successful use request, the info window closes if the stack count reads one
			// or less at that moment.
			if( Global.ItemMgr.ItemUse(m_Item.m_SlotPos) )
			{
				if( 1 >= m_Item.GetItemCount() )
				{
					m_ItemInfoWindow.Close();
				}
			}
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_USE_COUNT:
		{
			switch((EITEM_TYPE)m_Item.ItemDef.Value.Type)
			{
			case EITEM_TYPE.ITEM_TYPE_QICKUSE:
			{
				// For boxes, the number of slots a full open would need is compared with the free
				// inventory slots. If space is short, the error text is shown and no number box
				// opens.
				if( Global.ItemMgr.TryItemBoxUseCount(m_Item) > Global.ItemMgr.EmptySlotCount_Inven() )
				{
					// The result code is cast to short and made non-negative before it is used as
					// the error text id.
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY)));
					return;
				}
				// The number box's maximum is the current stack count, cast to ushort.
				ushort Max = (ushort)m_Item.GetItemCount();
				// The chosen count goes to UseBoxItem only when the box is confirmed. Cancelling
				// does nothing.
				Global.WindowMgr.CreateNumberBox(IGlobal.DataMgr.GetInterFaceText(793), m_Item.ItemDef, Max, this, (bool bResult, ushort Number, object ReturnObject) =>
				{
					if(bResult)
					{
						Global.ItemMgr.UseBoxItem(m_Item, Number);
					}
				});
				break;
			}
			case EITEM_TYPE.ITEM_TYPE_TOGGLE:
			{
				// Toggle items use the same number-box pattern with different text, and send the
				// chosen count to ItemUse.
				ushort Max = (ushort)m_Item.GetItemCount();
				Global.WindowMgr.CreateNumberBox(IGlobal.DataMgr.GetInterFaceText(795), m_Item.ItemDef, Max, this, (bool bResult, ushort Number, object ReturnObject) =>
				{
					if(bResult)
					{
						Global.ItemMgr.ItemUse(m_Item.m_SlotPos, Number);
					}
				});
			}break;
			}
			break;
		}
		case EBUTTON_FUNC.EBUTTON_FUNC_EXIT_SHORTCUT:
		{
			// Deletion first asks a general confirmation. The removal itself runs only after every
			// needed confirmation returns true.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(127), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, this, (bool bResult) =>
			{
				if(bResult)
				{
					// Removal is wrapped once so all three confirmation paths share it. The info
					// window closes only when ItemRemove reports success.
					System.Action Remove = () =>
					{
						if(Global.ItemMgr.ItemRemove(m_Item))
						{
							m_ItemInfoWindow.Close();
						}
					};
					// An item with options or enhancement asks a second question before it is
					// removed (the removal waits for that answer). Options take precedence over
					// enhancement.
					if(0 < m_Item.GetOptionCount())
					{
						Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(2494), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, this, (bool bOptionCheckResult) =>
						{
							if(bOptionCheckResult) Remove();
						});
					}
					else if(0 < m_Item.GetEnhanced())
					{
						Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(2495), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, this, (bool bOptionCheckResult) =>
						{
							if(bOptionCheckResult) Remove();
						});
					}
					else
					{
						Remove();
					}
				}
			});
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_SELL_ORDER:
		{
			// Selling works only while the NPC store window is both found and active. Otherwise
			// the click does nothing.
			CNpcStoreWindow StoreWindow = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.EWID_NPC_STORE);
			if(StoreWindow != null)
			{
				if(StoreWindow.IsActive())
				{
					StoreWindow.AddSellItem(m_Item);
					m_ItemInfoWindow.Close();
				}
			}
		}break;
		// Passes the item to the workshop window and closes the info window.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_PAIRING:
		{
			CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			ItemWorkshopWindow.SetItem(m_Item);
	
			m_ItemInfoWindow.Close();
		}break;
		// Opens the hero menu's craft view only while the hero menu is active.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_AVATAR_CRAFT:
		{
			CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(null != HeroWindow && HeroWindow.IsActive())
			{
				HeroWindow.OnShowCraft();
			}
		}break;
		// Two independent steps. The hero menu switches to costume crafting if it is active, and
		// the workshop's costume craft panel receives the item if it is active.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_CRAFT:
		{
			CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(null != HeroWindow && HeroWindow.IsActive())
			{
				HeroWindow.OnShowCraftCostume();
			}

			CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(null != ItemWorkshopWindow && ItemWorkshopWindow.IsActive() && ItemWorkshopWindow.m_CraftCostumeWindow.IsActive())
			{
				ItemWorkshopWindow.m_CraftCostumeWindow.SetToolTipAction(m_Item);
			}
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_CRAFT_ATTACH:
		{
			CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			// Passed by ref, so the workshop call may reassign this tooltip's m_Item field.
			ItemWorkshopWindow.Craft.ToolTipAttach(ref m_Item);
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_CRAFT_DETACH:
		{
			// For detach, the info window closes before the workshop call receives m_Item by ref.
			m_ItemInfoWindow.Close();
			CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			ItemWorkshopWindow.Craft.ToolTipDetach(ref m_Item);
		}break;
		// Costume-kit attach and detach follow the same close-then-call order on the CraftCos
		// panel.
		case EBUTTON_FUNC.EBUTTON_FUNC_COSKIT_ATTACH:
		{
			m_ItemInfoWindow.Close();
			CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			ItemWorkshopWindow.CraftCos.ToolTipAttach(ref m_Item);
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_COSKIT_DETACH:
		{
			m_ItemInfoWindow.Close();
			CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			ItemWorkshopWindow.CraftCos.ToolTipDetach(ref m_Item);
		}break;
		// Up to three windows react, each only if found and active: the hero menu opens polishing,
		// the workshop's polishing panel takes the item, and the inventory moves to its wing tab.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_POLISHING:
		{
			CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if( null != HeroWindow && HeroWindow.IsActive())
			{
				HeroWindow.OnShowPolishing();
			}

			CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(null != ItemWorkshopWindow && ItemWorkshopWindow.IsActive() && ItemWorkshopWindow.Polishing.IsActive())
			{
				ItemWorkshopWindow.Polishing.SetItem(m_Item);
			}
			// This lookup uses GetDynamicWindow, unlike the GetActiveWindow lookups around it, and
			// then checks IsActive itself.
			CInventoryWindow TheInventory = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
			if(TheInventory != null && TheInventory.IsActive())
			{
				TheInventory.SetTab(EINVENTORY_TAB.EINVENTORY_TAB_WING);
			}
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_REGIST_PET_QUICK:
		{
			// The info window closes before the checks, so it closes even when the registration is
			// refused.
			m_ItemInfoWindow.Close();
			// A definition id already in the pet slot gets an already-registered notice and no
			// request.
			if(Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_PET, m_Item.m_ItemDefID))
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((short)EResultCode.RESULT_ERROR_ALREADY_REGISTERED_ITEM));
				break;
			}

			// The local slot is updated before the server request is sent.
			Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_PET, m_Item.m_ItemDefID);
			Global.NetworkMgr.ReqRegisterQuickSlot((int)EQUICK_SLOT.EQUICK_SLOT_PET, m_Item.m_ItemDefID);
		}break;

		case EBUTTON_FUNC.EBUTTON_FUNC_REGIST_SHOTITEM_QUICK:
		{
			m_ItemInfoWindow.Close();
			if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_SHOTITEM, m_Item.m_ItemDefID))
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((short)EResultCode.RESULT_ERROR_ALREADY_REGISTERED_ITEM));
				break;
			}

			Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_SHOTITEM, m_Item.m_ItemDefID);
			Global.NetworkMgr.ReqRegisterQuickSlot((int)EQUICK_SLOT.EQUICK_SLOT_SHOTITEM, m_Item.m_ItemDefID);
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_PET_QUICK_CANCEL:
		{
			m_ItemInfoWindow.Close();
			if(Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_PET, m_Item.m_ItemDefID))
			{
				// Writing 0 to the slot, both locally and in the request, clears it. Nothing
				// happens unless this definition currently occupies it.
				Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_PET, 0);
				Global.NetworkMgr.ReqRegisterQuickSlot((int)EQUICK_SLOT.EQUICK_SLOT_PET, 0);
			}
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_SHOTITEM_QUICK_CANCEL:
		{
					m_ItemInfoWindow.Close();
					if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_SHOTITEM, m_Item.m_ItemDefID))
					{
						Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.EQUICK_SLOT_SHOTITEM, 0);
						Global.NetworkMgr.ReqRegisterQuickSlot((int)EQUICK_SLOT.EQUICK_SLOT_SHOTITEM, 0);
					}
		}break;
		// Level-up closes the info window, then shows the workshop menu and hands it the item if
		// that window can be obtained.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_LEVELUP:
		{
			m_ItemInfoWindow.Close();
			CItemWorkshopMenuWindow ItemWorkshopMenuWindow = Global.WindowMgr.GetDynamicWindow<CItemWorkshopMenuWindow>(EWINDOW_ID.EWID_ITEM_WORKSHOP_MENU);
			if(null != ItemWorkshopMenuWindow)
			{
				ItemWorkshopMenuWindow.SetActiveWindow(true);
				ItemWorkshopMenuWindow.SetItem(m_Item);
			}
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_AVATAR_ALCHEMY:
		{			
			m_ItemInfoWindow.Close();
			CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(null != HeroMenuWindow && HeroMenuWindow.IsActive())
			{
				HeroMenuWindow.OnShowAlchemy();
				CAlchemyWindow TheAlchemy = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.EWID_ALCHEMY);
				if(null != TheAlchemy)
				{
					TheAlchemy.SetItem(m_Item, true);
				}
			}
		}break;
		// Enhancement needs the hero menu to be active. The workshop receives the item only after
		// the hero menu has switched to the enhanced view.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_ENHANCED:
		{
			CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(HeroMenuWindow == null)					return;
			if(HeroMenuWindow.IsActive() == false)		return;
			HeroMenuWindow.OnShowEnhanced();
			CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(Workshop == null)						return;
			Workshop.SetItem(m_Item);
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_DESCENT_DEVOURVE_ATTACH:
		{
			CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			// The item is set as the descent target only if the descent panel is active and does
			// not already hold it. The material case below applies the same rule to the material
			// slot.
			if(Workshop != null && Workshop.Descent.IsActive() && Workshop.Descent.IsDescentItem(m_Item) == false)
			{
				Workshop.Descent.SetDescentItem(m_Item);
			}
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_DESCENT_MATERIAL_ATTACH:
		{
			CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(Workshop != null && Workshop.Descent.IsActive() && Workshop.Descent.IsMaterialItem(m_Item) == false)
			{
				Workshop.Descent.SetMaterialItem(m_Item);
			}
		}break;
		// Decompose follows the enhance pattern: it switches the hero menu to decompose, then
		// hands the item to the workshop.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_PET_DECOMPOSE:
		{
			CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(HeroMenuWindow == null)					return;
			if(HeroMenuWindow.IsActive() == false)		return;
			HeroMenuWindow.OnShowDecompose();
			CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(Workshop == null)						return;
			Workshop.SetItem(m_Item);
		}
		break;
		// The PET_TROUS action only switches the hero menu to its wing view and passes no item.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_PET_TROUS:
		{
			CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(HeroMenuWindow == null)					return;
			if(HeroMenuWindow.IsActive() == false)		return;
			HeroMenuWindow.OnShowWing();
		}
		break;
		// Extraction follows the same pattern as decompose, with the hero menu switched to its
		// extract view.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_EQUIP_DECOMPOSE :
		{
			CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(HeroMenuWindow == null)					return;
			if(HeroMenuWindow.IsActive() == false)		return;
			HeroMenuWindow.OnShowExtract();
			CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(Workshop == null)						return;
			Workshop.SetItem(m_Item);
		}
		break;

		// Moves the item into the warehouse. The window must be open, the item must pass the
		// warehouse check and the warehouse needs room for its count. Each failure ends with a log
		// entry or a notice.
		case EBUTTON_FUNC.EBUTTON_FUNC_MASONRY_WEAPON_ATTACH:
		{
			m_ItemInfoWindow.Close();
			CWarehouseWindow theWindow = Global.WindowMgr.GetActiveWindow<CWarehouseWindow>(EWINDOW_ID.EWID_WAREHOUSE);
			if(theWindow == null)
			{
				UnityEngine.Debug.LogError("WarehouseWindow == null");
				return;
			}
			if(!Global.ItemMgr.IsCheckWarehouseItem(m_Item.ItemDef, m_Item))
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(826));
				return;
			}
			// The request sends the NPC id, the item's slot position and 1.
			if(Global.ItemMgr.IsEmptySlotWarehouse(m_Item.ItemDef, m_Item.GetItemCount()))
			{
				Global.NetworkMgr.ReqMoveItem(theWindow.NpcId, m_Item.m_SlotPos, 1);
			}
			else
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(823));
			}
		}break;
		// Moves in the other direction with an inventory space check and a different request: the
		// item's m_IDX and 0, where the weapon case sends the slot position and 1.
		case EBUTTON_FUNC.EBUTTON_FUNC_MASONRY_ARMOR_ATTACH:
		{
			m_ItemInfoWindow.Close();
			CWarehouseWindow theWindow = Global.WindowMgr.GetActiveWindow<CWarehouseWindow>(EWINDOW_ID.EWID_WAREHOUSE);
			if(theWindow == null)
			{
				UnityEngine.Debug.LogError("WarehouseWindow == null");
				return;
			}
			if(Global.ItemMgr.IsEmptySlotPos(m_Item.ItemDef, m_Item.GetItemCount()))
			{
				Global.NetworkMgr.ReqMoveItem(theWindow.NpcId, (ulong)m_Item.m_IDX, 0);
			}
			else
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(824));
			}
		}break;
		// Smelting needs the hero menu and the workshop's reforge panel to be active. The info
		// window closes only after the panel has received the item.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_MON_RING_SMELTING:
		{
			CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(HeroMenuWindow == null)					return;
			if(HeroMenuWindow.IsActive() == false)		return;
			CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(Workshop == null)						return;
			if(Workshop.Reforge.IsActive() == false)	return;
			Workshop.Reforge.SetItem(m_Item);
			m_ItemInfoWindow.Close();
		}break;
		// Reforge first switches the hero menu to the reforge view, then gives the item to the
		// reforge panel if it is active. The info window stays open.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_EQUIP_MON_RING_REFORGE:
		{
			CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if(HeroMenuWindow == null)					return;
			if(HeroMenuWindow.IsActive() == false)		return;
			HeroMenuWindow.OnShowReforge();
			CItemWorkshopWindow Workshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
			if(Workshop == null)						return;
			if(Workshop.Reforge.IsActive() == false)	return;
			Workshop.Reforge.SetItem(m_Item);
		}break;
		// Asks for a name and checks it in order: at least 2 characters, accepted by the filter,
		// and not the hero's own name. Each failure shows a message and stops.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_PET_GIFT:
		{
			Global.WindowMgr.CreateMsgBoxEdit(IGlobal.DataMgr.GetInterFaceText(37), this, (bool b, string Name) =>
			{
				if(b)
				{
					if( Name.Length < 2 )
					{
						Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(263), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
					}
					else if( !IGlobal.DataMgr.IsFilter(Name) )
					{
						Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(264), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
					}
					else if( Global.HERO.ObjectIdentity.m_Name.Equals(Name) )
					{
						Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(493), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
					}
					else
					{
						m_ItemInfoWindow.Close();
						if(m_Item.ItemDef != null && m_Item.ItemDef.HasValue)
						{
							// The final confirmation appears only for subtype 1001, and only when
							// no item network request is pending.
							if(m_Item.ItemDef.Value.SubType == 1001 && !Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
							{
								string NoticeString = string.Format(IGlobal.DataMgr.GetInterFaceText(494), Name);
								Global.WindowMgr.CreateMsgBox(NoticeString, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, null, (bool bResult) =>
								{
									if(bResult)
									{
										// A waiting overlay is shown and the item is locked before
										// the request is sent. The request carries the new name
										// and the current gender.
										Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
										m_Item.SetLock(true, false);
										Global.NetworkMgr.ReqUpdateCharacterStatus((ulong)m_Item.m_SlotPos, Name, 0, 0, Global.HERO.ObjectInfo.m_Gender, 0);
									}
								});
							}
						}
					}
				}
			});			
		}break;

		// Blocked inside a dungeon. Otherwise the info window closes and, for subtype 1002, the
		// race-change window receives the item.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_COSTUME_OPIONSELECT:
		{
			if(Global.InDungeonMgr.IsInDun)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(495), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
			}
			else
			{
				m_ItemInfoWindow.Close();
				if(m_Item.ItemDef != null && m_Item.ItemDef.HasValue)
				{
					if(m_Item.ItemDef.Value.SubType == 1002)
					{
						CRaceChangeWindow theSelect = Global.WindowMgr.GetDynamicWindow<CRaceChangeWindow>(EWINDOW_ID.EWID_RACE_CHG);
						if(theSelect != null)
						{
							theSelect.SetItem(m_Item);
						}
					}
				}
			}
		}break;
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_NATIONALITY_CHANGE:
		{
			if(Global.InDungeonMgr.IsInDun)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(495), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
			}
			else
			{
				m_ItemInfoWindow.Close();
				if(m_Item.ItemDef != null && m_Item.ItemDef.HasValue)
				{
					if(m_Item.ItemDef.Value.SubType == 1003)
					{
						CCountrySelectWindow theSelect = Global.WindowMgr.GetDynamicWindow<CCountrySelectWindow>(EWINDOW_ID.EWID_COUNTRY_SELECT);
						if(theSelect != null)
						{
							theSelect.SetCloseBtn(true);
							// The item is locked and the request sent only when the country window
							// reports a confirmed choice. The chosen country goes to the request
							// with the current gender.
							theSelect.SetCallBack((b, country) =>
							{
								if(b)
								{
									m_Item.SetLock(true, false);
									Global.NetworkMgr.ReqUpdateCharacterStatus((ulong)m_Item.m_SlotPos, null, 0, 0, Global.HERO.ObjectInfo.m_Gender, country);
								}
							});
						}
					}
				}
			}
		}break;
		// Reset is blocked inside a dungeon. The dungeon id comes from the definition's Value
		// field, cast to ushort.
		case EBUTTON_FUNC.EBUTTON_FUNC_ON_USE_INDUN_INIT:
		{
			if(Global.InDungeonMgr.IsInDun)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(738));
			}
			else
			{
				ushort IndunDefID = (ushort)(m_Item.ItemDef.Value.Value);
				SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(IndunDefID);
				if(IndunDef.HasValue)
				{
					if(IndunDef.Value.EnterLimit != 0)
					{
						// A reset is sent only once the entry count has reached the limit. For
						// example, with a limit of 3, a count of 2 shows a message and a count of
						// 3 locks the item and sends the request. A limit of 0 does nothing.
						if(Global.InDungeonMgr.GetEnterCount(IndunDefID) < IndunDef.Value.EnterLimit)
						{
							Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(277), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
						}
						else
						{
							m_ItemInfoWindow.Close();
							m_Item.SetLock(true, false);
							Global.NetworkMgr.ReqInitIndunCount((ulong)m_Item.m_SlotPos);
						}
					}
				}
			}
		}break;
		}
	}

	//-------------------------------------------------

	IEnumerator Coroutine_LifeTime()
	{
		// Builds one WaitForSeconds and reuses it for every tick. Each pass rebuilds the label
		// from the item's current remaining lifetime, in seconds.
		WaitForSeconds Wait = new WaitForSeconds(1f);

		while(true)
		{
			// GetLifeTime is read as seconds. For example, 93784 seconds splits into 1 day, 2
			// hours, 3 minutes and 4 seconds.
			TimeSpan TS = TimeSpan.FromSeconds(m_Item.GetLifeTime());

			int nDay = TS.Days;
			int nHour = TS.Hours;
			int nMin = TS.Minutes;
			int nSec = TS.Seconds;

			SB.Clear();
			SB.Append(IGlobal.DataMgr.GetInterFaceText(118));
			SB.Append(" : ");
			// Only the largest nonzero unit and the one below it are shown. 93784 seconds prints
			// with the day format as 1 and 2, and 59 seconds uses the seconds-only text.
			if( 0 != nDay )
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325), nDay, nHour);
			}
			else if( 0 != nHour )
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326), nHour, nMin);
			}
			else if( 0 != nMin )
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327), nMin, nSec);
			}
			else
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), nSec);
			}

			// At zero remaining time the loop ends before the label write, so the label keeps the
			// text from the last tick.
			if(m_Item.GetLifeTime() == 0)
			{
				break;
			}
			
			// Character-change items during an active VIP event get a second countdown appended,
			// built from the event's remaining time with the same unit rules.
			if( m_Item.ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_CHARACTER_CHANGE && Global.EventMgr.IsVipEvent() )
			{
				float fLeftMaxTime = Global.EventMgr.IsVipRecvItemTime();
				if( 0.0f < fLeftMaxTime )
				{
					TS = TimeSpan.FromSeconds(fLeftMaxTime);

					nDay = TS.Days;
					nHour = TS.Hours;
					nMin = TS.Minutes;
					nSec = TS.Seconds;

					SB.Append(IGlobal.DataMgr.GetInterFaceText(2004));
					if( 0 != nDay )
					{
						SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325), nDay, nHour);
					}
					else if( 0 != nHour )
					{
						SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326), nHour, nMin);
					}
					else if( 0 != nMin )
					{
						SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327), nMin, nSec);
					}
					else
					{
						SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), nSec);
					}

				}
			}

			// Copied from the shared SB before the wait, so other builders may reuse the buffer in
			// between.
			m_LifeTimeLabel.text = SB.ToString();

			// Resumes after one second, until Clear or SetOther stops the coroutine by name or the
			// lifetime reaches zero.
			yield return Wait;
		}
	}

	//-------------------------------------------------

	private Action<bool>	m_TimerCall	= null;
	/// <summary>
	/// Interval in seconds for Co_Timer. It is read once when the coroutine starts, so a later
	/// change does not affect a running timer.
	/// </summary>
	private float			m_Timer		= 0;

	/// <summary>
	/// Replaces any earlier callback without telling it false, unlike ResetTimer, then restarts
	/// Co_Timer. Always returns true.
	/// </summary>
	public bool SetTimer(float Timer, Action<bool> TimerCall)
	{
		m_Timer = Timer;
		m_TimerCall = TimerCall;

		// Stopped by name first so only one timer coroutine is running at a time.
		StopCoroutine("Co_Timer");
		StartCoroutine("Co_Timer");
		return true;
	}

	/// <summary>
	/// Called by Clear and OnActive. When bCallBack is true, a pending callback first receives
	/// false. The coroutine then stops and both fields reset. Always returns true.
	/// </summary>
	public bool ResetTimer(bool bCallBack = true)
	{
		if( true == bCallBack && null != m_TimerCall )
		{
			m_TimerCall(false);
		}

		// Stopped after the callback, so a callback that calls SetTimer again has its new
		// coroutine stopped and its fields reset here.
		StopCoroutine("Co_Timer");
		m_Timer = 0;
		m_TimerCall = null;
		return true;
	}

	/// <summary>
	/// Runs until stopped. After every full interval it calls the callback with true, which it
	/// keeps doing because the callback is not cleared after firing.
	/// </summary>
	IEnumerator Co_Timer()
	{
		// Built once from the interval captured when the coroutine started.
		WaitForSeconds Wait = new WaitForSeconds(m_Timer);
		while(true)
		{
			yield return Wait;

			// The null check covers the case where the callback was cleared without the coroutine
			// being stopped.
			if( null != m_TimerCall )
			{
				m_TimerCall(true);
			}
		}
	}
}
