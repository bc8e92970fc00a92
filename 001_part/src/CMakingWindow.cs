/*
 * Runs a crafting window: a filterable list of making recipes, a detail panel with the result
 * item, material and price icons that show held versus needed amounts, a count selector, and a
 * preview model on which the selected item can be tried on. Control flows from the filter grids
 * (SelectCell_Type fills subtypes, SelectCell_SubType commits both filters and rebuilds the list)
 * to a list click, which runs Clear, MaxCout, SetItem, SetMaterial and SetPrice in that order.
 * m_MakingId and m_MakeCount are the shared state that every detail method, every count control
 * and the make request read. OnBtnMake sends a request only after CheckMake passes, and
 * UpdateResult recomputes the panel afterwards. Try-on edits m_ItemInfo, an array filled from
 * clones of the hero's equipment entries, and OnEquipInitButtonClick refills it from the hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CMakingWindow : CWindow
{
	/// <summary>
	/// Recipe list view; OnFilterBtnClick shows either it or m_Filter, and uses its activeSelf as
	/// the toggle state.
	/// </summary>
	public GameObject m_MakeListScrollView = null;
	public UIReuseGrid m_MakeListGrid = null;

	public CButtonControl m_FilterBtn = null;

	public GameObject m_BigItemInfoPos = null; // 만들 아이템 크게
	public GameObject m_PricePos = null; // 필요비용
	public UILabel m_PriceCount = null; // 가지고 있는 비용

	/// <summary>
	/// Parallel to m_MaterialCount: InitWindow indexes m_MaterialCount with every m_MaterialPos
	/// index, so it needs at least as many entries.
	/// </summary>
	public GameObject[] m_MaterialPos = null;
	public UILabel[] m_MaterialCount = null; // 가지고 있는 재료의 수

	/// <summary>
	/// Icons are created once in InitWindow under the matching position objects and reused;
	/// m_MaterialIcon gets one icon per entry of m_MaterialPos, which caps how many recipe lines
	/// can be shown.
	/// </summary>
	private CIcon2D m_BigItemInfoIcon = null;
	private CIcon2D m_PriceIcon = null;
	private CIcon2D[] m_MaterialIcon = null;

	public UIInput m_CountInput = null;

	public GameObject m_ModelUI = null;
	public UIToggle m_VisibleHeadToggle = null;

	public GameObject m_Filter = null; // 필터메뉴
	public UIReuseGrid m_FilterTypeGrid = null; // 필터 타입리스트
	public UIReuseGrid m_FilterSubTypeGrid = null; // 필터 서브타입리스트
	public TweenColor m_HelpBtn = null;
	public GameObject m_HelpPanel = null;

	public CButtonControl m_EquipBtn = null;
	public CButtonControl m_EquipInitBtn = null;

	/// <summary>
	/// Current list filters, where 0 means no filtering on that level; they persist while the
	/// window is hidden because OnActive rebuilds the list from them.
	/// </summary>
	private ushort                          m_FilterType    = 0;
	private ushort                          m_FilterSubType = 0;
	/// <summary>
	/// Selected recipe id, 0 when nothing is selected; CheckMake refuses to make with 0.
	/// </summary>
	private ushort                          m_MakingId      = 0;
	/// <summary>
	/// m_MakeCount stays in 1..99 through the count controls; m_MakeMaxCount is set by MaxCout and
	/// also ends in 1..99.
	/// </summary>
	private ushort                          m_MakeCount     = 0;
	private ushort                          m_MakeMaxCount  = 0;

	/// <summary>
	/// Whether the preview model shows its head slot item; passed to every ItemEquip call.
	/// </summary>
	private bool                            m_bHelmet = true;
	/// <summary>
	/// Preview equipment indexed by EITEM_EQUIP slot; try-on writes into it and the preview model
	/// is rebuilt from it.
	/// </summary>
	CEquipItemInfo.CItemInfo[]              m_ItemInfo      = new CEquipItemInfo.CItemInfo[(int) EITEM_EQUIP.MAX_EQUIP];

	/// <summary>
	/// m_ViewModel is true while ViewModel has the preview shown; m_Time is the last time
	/// Coroutine_Update switched a vehicle animation, and AniCount picks the next one from 0 to 2.
	/// </summary>
	private bool                            m_ViewModel = false;
	private float                           m_Time      = 0f;
	private int                             AniCount    = 0;

	// ------------------------------------------------------------------------------------------------------
	protected override void					InitWindow()
	{
		// Grids start empty; SetMakeList and the filter setters fill them later.
		m_MakeListGrid.InitData(null);
		m_FilterTypeGrid.InitData(null);
		m_FilterSubTypeGrid.InitData(null);

		// Null checks keep repeated InitWindow calls from creating the icons again.
		if (m_BigItemInfoIcon == null)
		{
			m_BigItemInfoIcon = Global.WindowMgr.CreateItemIcon2D(m_BigItemInfoPos.gameObject).GetComponent<CIcon2D>();
			m_BigItemInfoIcon.SetSize(160, 160);
		}

		if (m_PriceIcon == null)
		{
			// Clicks reach OnPriceIconClick by method name string, so renaming that method breaks
			// the link without a compile error; the same holds for MaterialIconClick below.
			m_PriceIcon = Global.WindowMgr.CreateItemIcon2D(m_PricePos.gameObject, this, "OnPriceIconClick").GetComponent<CIcon2D>();
			// Binds the icon's COUNT1 label to m_PriceCount so that SetCountText output appears in
			// that label.
			m_PriceIcon.SetMatchingLabel(CBaseIcon.ELABEL.COUNT1, m_PriceCount);
		}

		if (m_MaterialIcon == null)
		{
			m_MaterialIcon = new CIcon2D[(int) m_MaterialPos.Length];

			for (int i = 0; i < m_MaterialPos.Length; ++i)
			{
				m_MaterialIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_MaterialPos[i].gameObject, this, "MaterialIconClick").GetComponent<CIcon2D>();
				m_MaterialIcon[i].SetMatchingLabel(CBaseIcon.ELABEL.COUNT1, m_MaterialCount[i]);
			}
		}

		// The helmet is shown unless the hero has the costume-hair-only option flag set; the
		// toggle mirrors the result.
		m_bHelmet = !Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR);
		m_VisibleHeadToggle.value = m_bHelmet;

		GlobalUtill.GameObjectActive(m_Filter, false);
		GlobalUtill.GameObjectActive(m_ModelUI, false);

		// Seeds the preview array from the hero's equipment; empty hero slots are set to null so
		// that no earlier try-on remains in them.
		for (int i = 0; i < Global.HERO.EquipItemInfo.ItemInfo.Length; ++i)
		{
			if (Global.HERO.EquipItemInfo.ItemInfo[i] != null)
			{
				m_ItemInfo[i] = Global.HERO.EquipItemInfo.ItemInfo[i].Clone() as CEquipItemInfo.CItemInfo;
			}
			else
			{
				m_ItemInfo[i] = null;
			}
		}
	}

	public override void					OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (bActive == true)
		{
			// Rebuilds the list with the stored filters each time the window opens.
			SetMakeList(m_FilterType, m_FilterSubType);

			// If the making advice was already seen, the help tween is frozen at its start colour
			// by setting to equal from; otherwise it is replayed from the beginning.
			if (!Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING))
			{
				m_HelpBtn.to = m_HelpBtn.from;
				m_HelpBtn.value = m_HelpBtn.from;
			}
			else
			{
				m_HelpBtn.ResetToBeginning();
				m_HelpBtn.PlayForward();
			}

			// Started by name on every activation; it loops until the component stops it.
			StartCoroutine("Coroutine_Update");
		}
		else
		{
			// On close, the preview model gets the hero's own character options back and loses all
			// preview equipment, undoing any try-on.
			if (Global.ViewCharacter.Model != null)
			{
				Global.ViewCharacter.Model.ObjectState.SetCharacterOption(Global.HERO.ObjectState.GetCharacterOption());
			}
			Global.ViewCharacter.RemoveEquipmentAll();
		}
	}

	/// <summary>
	/// Fills the recipe grid from the making group table, whose keys are types and whose values
	/// list entries with a SubGroup, then writes the filter label on m_FilterBtn.
	/// </summary>
	private void							SetMakeList(ushort FilterType, ushort FilterSubType)
	{
		m_MakeListGrid.ClearItem(false);

		Dictionary<ushort, List<SItemMakingGroup>> Group = IGlobal.DataMgr.GetItemMakingGroup();
		if (Group == null)
		{
			// With no table the grid is still refreshed, so that it shows the cleared state.
			m_MakeListGrid.UpdateAllCellData();
			return;
		}

		var iter = Group.GetEnumerator();
		while (iter.MoveNext() == true)
		{
			// A nonzero type keeps only that dictionary key; a nonzero subtype then keeps only
			// entries with that SubGroup.
			if (FilterType != 0)
			{
				if (iter.Current.Key != FilterType)
				{
					continue;
				}
			}

			List<SItemMakingGroup> List = iter.Current.Value;
			if (List == null)
			{
				continue;
			}

			for (int i = 0; i < List.Count; ++i)
			{
				if (FilterSubType != 0)
				{
					if (List[i].SubGroup != FilterSubType)
					{
						continue;
					}
				}

				// Entries without making data are skipped, so the list can be shorter than the
				// group table.
				SItemMaking? ItemMaking = IGlobal.DataMgr.GetItemMaking(List[i].ItemMakingId);
				if (ItemMaking == null)
				{
					continue;
				}

				CMakeSlotData Data = new CMakeSlotData();
				Data.m_Type = ItemMaking.Value.Type;
				Data.m_ItemId = ItemMaking.Value.ItemId;
				Data.m_MakingId = ItemMaking.Value.Id;
				Data.m_RecipeId = ItemMaking.Value.RecipeId;
				Data.m_bSelect = false;
				Data.m_Win = this;

				// Cells are added without refresh and the grid is refreshed once after the loop.
				m_MakeListGrid.AddItem(Data, false);
			}
		}

		m_MakeListGrid.UpdateAllCellData();

		// 필터 버튼에 도배해둔다
		string FilterText = null;
		// The filter value itself is used as the interface text id for the label: for FilterType 3
		// and FilterSubType 0, text 5559 is formatted with text 3. When a subtype is set, the else
		// branch uses the subtype id, whatever the type is.
		if (FilterType == 0 && FilterSubType == 0)
		{
			FilterText = string.Format(IGlobal.DataMgr.GetInterFaceText(5559u), IGlobal.DataMgr.GetInterFaceText(190u));
		}
		else if (FilterType != 0 && FilterSubType == 0)
		{
			FilterText = string.Format(IGlobal.DataMgr.GetInterFaceText(5559u), IGlobal.DataMgr.GetInterFaceText(FilterType));
		}
		else
		{
			FilterText = string.Format(IGlobal.DataMgr.GetInterFaceText(5559u), IGlobal.DataMgr.GetInterFaceText(FilterSubType));
		}
		m_FilterBtn.SetText(FilterText);
	}

	/// <summary>
	/// Rebuilds the type grid: a leading cell with type 0 that lists everything, then one cell per
	/// group key in dictionary enumeration order.
	/// </summary>
	private void							SetFilterType()
	{
		m_FilterTypeGrid.ClearItem(false);

		Dictionary<ushort, List<SItemMakingGroup>> Group = IGlobal.DataMgr.GetItemMakingGroup();
		if (Group == null)
		{
			// With no table the grid is only cleared and not refreshed.
			return;
		}

		CItemMakeTypeCellData CellData = new CItemMakeTypeCellData();
		CellData.m_CellType = CItemMakeTypeCellData.ECellType.Type;
		CellData.m_Type = 0;
		CellData.m_SubType = 0;
		CellData.m_Select = false;
		CellData.m_Win = this;

		m_FilterTypeGrid.AddItem(CellData, false);

		var iter = Group.GetEnumerator();
		while (iter.MoveNext() == true)
		{
			CellData = new CItemMakeTypeCellData();
			CellData.m_CellType = CItemMakeTypeCellData.ECellType.Type;
			CellData.m_Type = iter.Current.Key;
			CellData.m_SubType = 0;
			CellData.m_Select = false;
			CellData.m_Win = this;

			m_FilterTypeGrid.AddItem(CellData, false);
		}

		m_FilterTypeGrid.UpdateAllCellData();
	}

	/// <summary>
	/// Rebuilds the subtype grid for one type: a leading subtype 0 cell for that type, then each
	/// distinct SubGroup found in the matching groups.
	/// </summary>
	private void							SetFilterSubType(ushort FilterType)
	{
		m_FilterSubTypeGrid.ClearItem(false);

		Dictionary<ushort, List<SItemMakingGroup>> Group = IGlobal.DataMgr.GetItemMakingGroup();
		if (Group == null)
		{
			return;
		}

		{
			CItemMakeTypeCellData CellData = new CItemMakeTypeCellData();
			CellData.m_CellType = CItemMakeTypeCellData.ECellType.SubType;
			CellData.m_Type = FilterType;
			CellData.m_SubType = 0;
			CellData.m_Select = false;
			CellData.m_Win = this;

			m_FilterSubTypeGrid.AddItem(CellData, false);
		}

		var iter = Group.GetEnumerator();
		while (iter.MoveNext() == true)
		{

			// Type 0 here walks every group, so the subtypes of all types are collected under type
			// 0.
			if (FilterType != 0)
			{
				if (iter.Current.Key != FilterType)
				{
					continue;
				}
			}

			List<SItemMakingGroup> List = iter.Current.Value;
			if (List == null)
			{
				continue;
			}

			for (int i = 0; i < List.Count; ++i)
			{
				// Dedup scan over the cells already added; since every cell carries FilterType,
				// this is a check on SubType alone. For SubGroups 2, 2 and 5 the grid ends with
				// cells 0, 2 and 5, and a SubGroup of 0 is never added twice because of the
				// leading cell.
				bool bEnter = true;
				for (int j = 0; j < m_FilterSubTypeGrid.DataList.Count; ++j)
				{
					CItemMakeTypeCellData CellData = m_FilterSubTypeGrid.DataList[j] as CItemMakeTypeCellData;
					if (CellData.m_Type == FilterType)
					{
						if (CellData.m_SubType == List[i].SubGroup)
						{
							bEnter = false;
							break;
						}
					}
				}

				if (!bEnter)
				{
					continue;
				}

				CItemMakeTypeCellData Data = new CItemMakeTypeCellData();
				Data.m_CellType = CItemMakeTypeCellData.ECellType.SubType;
				Data.m_Type = FilterType;
				Data.m_SubType = List[i].SubGroup;
				Data.m_Select = false;
				Data.m_Win = this;

				m_FilterSubTypeGrid.AddItem(Data, false);
			}

		}

		m_FilterSubTypeGrid.UpdateAllCellData();
	}

	/// <summary>
	/// Toggles between the recipe list and the filter panel.
	/// </summary>
	public void								OnFilterBtnClick()
	{
		if (m_MakeListScrollView.gameObject.activeSelf)
		{
			GlobalUtill.GameObjectActive(m_Filter, true);
			GlobalUtill.GameObjectActive(m_MakeListScrollView, false);
		
			// The type grid is rebuilt on every open, and the subtype grid is emptied so subtypes
			// appear only after a type is picked.
			SetFilterType();
			m_FilterSubTypeGrid.ClearItem(true);
		}
		else
		{
			GlobalUtill.GameObjectActive(m_Filter, false);
			GlobalUtill.GameObjectActive(m_MakeListScrollView, true);
		}
	}

	/// <summary>
	/// Marks only the clicked cell as selected, comparing by reference, then lists that type's
	/// subtypes; the list filter itself changes only when a subtype is picked.
	/// </summary>
	public void								SelectCell_Type(ushort Type, IReuseCellData CellData)
	{
		if (m_FilterTypeGrid.DataList != null)
		{
			for (int i = 0; i < m_FilterTypeGrid.DataList.Count; ++i)
			{
				CItemMakeTypeCellData tmpIconData = m_FilterTypeGrid.DataList[i] as CItemMakeTypeCellData;
				if (CellData == m_FilterTypeGrid.DataList[i])
				{
					tmpIconData.m_Select = true;
				}
				else
				{
					tmpIconData.m_Select = false;
				}
			}
		}

		m_FilterTypeGrid.UpdateAllCellData();

		SetFilterSubType(Type);
	}

	/// <summary>
	/// Commits the filter pair; picking the leading subtype 0 cell lists every recipe of the chosen
	/// type.
	/// </summary>
	public void								SelectCell_SubType(ushort Type, ushort SubType, IReuseCellData CellData)
	{
		if (m_FilterSubTypeGrid.DataList != null)
		{
			for (int i = 0; i < m_FilterSubTypeGrid.DataList.Count; ++i)
			{
				CItemMakeTypeCellData tmpIconData = m_FilterSubTypeGrid.DataList[i] as CItemMakeTypeCellData;
				if (CellData == m_FilterSubTypeGrid.DataList[i])
				{
					tmpIconData.m_Select = true;
				}
				else
				{
					tmpIconData.m_Select = false;
				}
			}
		}

		m_FilterSubTypeGrid.UpdateAllCellData();

		m_FilterType = Type;
		m_FilterSubType = SubType;
		// The selection is dropped because the rebuilt list may not contain it, and Clear empties
		// the detail panel to match.
		m_MakingId = 0;

		SetMakeList(m_FilterType, m_FilterSubType);

		Clear();
		GlobalUtill.GameObjectActive(m_Filter, false);
		GlobalUtill.GameObjectActive(m_MakeListScrollView, true);
	}

	/// <summary>
	/// Selects one list cell and fills the detail panel for its recipe.
	/// </summary>
	public void								OnCellClick(CMakeSlotData CellData)
	{
		if (m_MakeListGrid.DataList != null)
		{
			for (int i = 0; i < m_MakeListGrid.DataList.Count; ++i)
			{
				CMakeSlotData tmpIconData = m_MakeListGrid.DataList[i] as CMakeSlotData;
				if (CellData == m_MakeListGrid.DataList[i])
				{
					tmpIconData.m_bSelect = true;
				}
				else
				{
					tmpIconData.m_bSelect = false;
				}
			}
		}

		m_MakeListGrid.UpdateAllCellData();

		m_MakingId = CellData.m_MakingId;

		// Order matters: Clear sets the count to 1, MaxCout computes the maximum, SetItem writes
		// m_MakeCount into the input, and SetMaterial and SetPrice then use that count.
		Clear();
		MaxCout(m_MakingId);
		SetItem(m_MakingId);
		SetMaterial(m_MakingId, m_MakeCount);
		SetPrice(m_MakingId, m_MakeCount);
	}

	/// <summary>
	/// Resets every detail icon and nulls its Data so the click handlers return early; it does not
	/// change the preview model.
	/// </summary>
	private void							Clear()
	{
		m_BigItemInfoIcon.Reset(true);
		m_PriceIcon.Reset(true);
		m_PriceIcon.Data = null;

		for (int i = 0; i < m_MaterialPos.Length; ++i)
		{
			m_MaterialIcon[i].Reset(true);
			m_MaterialIcon[i].Data = null;
		}

		m_MakeCount = 1;
		m_MakeMaxCount = 1;
	}

	/// <summary>
	/// Shows the recipe result: a preview model when the item has a model, otherwise the large
	/// icon.
	/// </summary>
	private void							SetItem(ushort MakingId)
	{
		SItemMaking? ItemMaking = IGlobal.DataMgr.GetItemMaking(MakingId);
		if (ItemMaking == null)
		{
			Clear();
			return;
		}

		SItemDEF? ItemDef = null;
		switch ((EPROPERTY_TYPE)ItemMaking.Value.Type)
		{
			// For a booty result the method returns here, so the large icon and the count input
			// keep what Clear left.
			case EPROPERTY_TYPE.BOOTY: return;
			case EPROPERTY_TYPE.ITEM: ItemDef = IGlobal.DataMgr.GetItemDef(ItemMaking.Value.ItemId);break;
		}
		if (ItemDef != null)
		{
			if (ItemDef.Value.ModelId != 0)
			{
				// Vehicles are shown mounted with a larger zoom, and the try-on buttons and helmet
				// toggle are hidden because try-on goes through equipment slots.
				if (ItemDef.Value.Type == (ushort)EITEM_TYPE.ITEM_TYPE_VEHICLE)
				{
					ViewModel(true);
					Global.ViewCharacter.SetVehicle(ItemDef);
					Global.ViewCharacter.VehicleStart();

					// A yaw of exactly 0 is turned to 313 degrees; any other yaw is left as it is.
					if (Global.ViewCharacter.ModelUnit.m_ModelTransform.localEulerAngles.y == 0f)
					{
						Global.ViewCharacter.ModelUnit.m_ModelTransform.localEulerAngles = new Vector3(0f, 313f, 0f);
					}
					Global.ViewCharacter.SetModelZoom(100f);

					GlobalUtill.GameObjectActive(m_EquipBtn.gameObject, false);
					GlobalUtill.GameObjectActive(m_EquipInitBtn.gameObject, false);
					GlobalUtill.GameObjectActive(m_VisibleHeadToggle.gameObject, false);
				}
				else
				{
					// Wearable items: any vehicle is removed and the try-on controls are shown.
					ViewModel(true);
					Global.ViewCharacter.SetVehicle(null);
					Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);

					GlobalUtill.GameObjectActive(m_EquipBtn.gameObject, true);
					GlobalUtill.GameObjectActive(m_EquipInitBtn.gameObject, true);
					GlobalUtill.GameObjectActive(m_VisibleHeadToggle.gameObject, true);
				
					SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
					if (Limit != null)
					{
						// The equip button shows text 7004 with highlight when the preview slot
						// already holds this item id, and 7003 otherwise; OnEquipButtonClick uses
						// the same test to decide which way to toggle.
						if (m_ItemInfo[Limit.Value.Equip] != null &&
							m_ItemInfo[Limit.Value.Equip].Def.Value.Id == ItemDef.Value.Id)
						{
							m_EquipBtn.SetText(7004);
							m_EquipBtn.SetHighlight(true);
						}
						else
						{
							m_EquipBtn.SetText(7003);
							m_EquipBtn.SetHighlight(false);
						}
					}
				}
			}
			else
			{
				// ModelId 0 means there is nothing to preview, so the large icon is shown instead.
				ViewModel(false);
			}
		}
		else
		{
			ViewModel(false);
		}

		m_BigItemInfoIcon.SetIcon((EPROPERTY_TYPE)ItemMaking.Value.Type, ItemMaking.Value.ItemId, 0);

		m_CountInput.value = m_MakeCount.ToString();
	}

	/// <summary>
	/// Fills one material icon per recipe line, up to the number of icons, and stores the recipe
	/// line in the icon's Data for MaterialIconClick.
	/// </summary>
	private void							SetMaterial(ushort MakingId, ushort MakeCount)
	{
		SItemMaking? ItemMaking = IGlobal.DataMgr.GetItemMaking(MakingId);
		if (ItemMaking == null)
		{
			Clear();
			return;
		}

		List<SItemMakingRecipe> Recipe = IGlobal.DataMgr.GetItemMakingRecipeList(ItemMaking.Value.RecipeId);
		if (Recipe == null)
		{
			Clear();
			return;
		}

		string Count = null;
		for (int i = 0; i < Recipe.Count; ++i)
		{
			// Icons past the recipe length are not reset here; they are cleared by the Clear call
			// in OnCellClick.
			if (i >= m_MaterialIcon.Length)
			{
				break;
			}

			m_MaterialIcon[i].SetIcon((EPROPERTY_TYPE)Recipe[i].Type, Recipe[i].ItemId, 0);
			m_MaterialIcon[i].Data = Recipe[i];

			// Lines of other property types get an icon but no count text.
			switch ((EPROPERTY_TYPE)Recipe[i].Type)
			{
				case EPROPERTY_TYPE.ITEM:
					SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(Recipe[i].ItemId);
					if (ItemDef != null)
					{
						uint Inven = Global.ItemMgr.GetItemCount_Inven(Recipe[i].ItemId);
						// Needed amount scales with the count: Amount 3 at count 4 needs 12, and
						// with 10 held the text is "[FF0000]10[-]\n/ 12", where the tags colour
						// the held amount red.
						uint Need = (uint)(Recipe[i].Amount * MakeCount);
						if (Inven >= Need)
						{
							Count = string.Format("{0:n0}\n/ {1:n0}", Inven, Need);
						}
						else
						{
							Count = string.Format("[FF0000]{0:n0}[-]\n/ {1:n0}", Inven, Need);
						}
						m_MaterialIcon[i].SetCountText(Count);
					}
				break;

				case EPROPERTY_TYPE.BOOTY:
					SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(Recipe[i].ItemId);
					if (BootyDef != null)
					{
						uint Inven = (uint)Global.BootyMgr.GetBootyCount(Recipe[i].ItemId);
						uint Need = (uint)(Recipe[i].Amount * MakeCount);
						if (Inven >= Need)
						{
							Count = string.Format("{0:n0}\n/ {1:n0}", Inven, Need);
						}
						else
						{
							Count = string.Format("[FF0000]{0:n0}[-]\n/ {1:n0}", Inven, Need);
						}
						m_MaterialIcon[i].SetCountText(Count);
					}
				break;
			}
		}
	}

	/// <summary>
	/// Shows the single currency cost; the PointDef goes into Data so that OnPriceIconClick can
	/// open the currency tooltip.
	/// </summary>
	private void							SetPrice(ushort MakingId, ushort MakeCount)
	{
		SItemMaking? ItemMaking = IGlobal.DataMgr.GetItemMaking(MakingId);
		if (ItemMaking == null)
		{
			Clear();
			return;
		}

		SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ItemMaking.Value.PriceType);
		if (PointDef == null)
		{
			Clear();
			return;
		}
		else
		{
			m_PriceIcon.Data = PointDef;

			m_PriceIcon.SetPoint(PointDef, 0);

			long CurrentMoney = (uint)Global.HERO.Money.GetCurrency((EPOINT_TYPE)ItemMaking.Value.PriceType);
			// Price 500 at count 3 gives 1,500, printed with n0 thousands separators.
			long NeedMoney = ItemMaking.Value.Price * MakeCount;
			string CountText = null;
			if (CurrentMoney >= NeedMoney)
			{
				CountText = string.Format("{0:n0}\n/ {1:n0}", CurrentMoney, NeedMoney);
			}
			else
			{
				CountText = string.Format("[FF0000]{0:n0}[-]\n/ {1:n0}", CurrentMoney, NeedMoney);
			}

			m_PriceIcon.SetCountText(CountText);
		}
	}

	/// <summary>
	/// Sets m_MakeCount to 1 and m_MakeMaxCount to the smallest floor(held / Amount) over the
	/// recipe lines, clamped to 1..99.
	/// </summary>
	private void							MaxCout(ushort MakingId)
	{
		m_MakeCount = 1;
		m_MakeMaxCount = 0;

		SItemMaking? ItemMaking = IGlobal.DataMgr.GetItemMaking(MakingId);
		if (ItemMaking == null)
		{
			return;
		}

		List<SItemMakingRecipe> Recipe = IGlobal.DataMgr.GetItemMakingRecipeList(ItemMaking.Value.RecipeId);
		if (Recipe == null)
		{
			return;
		}

		for (int i = 0; i < Recipe.Count; ++i)
		{
			switch ((EPROPERTY_TYPE)Recipe[i].Type)
			{
				case EPROPERTY_TYPE.BOOTY:
					SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(Recipe[i].ItemId);
					if (BootyDef != null)
					{
						short Count = Global.BootyMgr.GetBooty(BootyDef.Value.Id) == null ? (short) 0 : (short) Global.BootyMgr.GetBooty(BootyDef.Value.Id).GetAmount();
						ushort tmpMax = (ushort)(Count / Recipe[i].Amount);
						// 0 acts as not-yet-set, so the first line's result is taken as is.
						// Holding 10 of an Amount 3 line and 50 of an Amount 5 line gives 3 and
						// 10, so the maximum is 3.
						m_MakeMaxCount = m_MakeMaxCount == 0 ? tmpMax : (ushort)Mathf.Min(tmpMax, m_MakeMaxCount);
					}
				break;

				case EPROPERTY_TYPE.ITEM:
					SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(Recipe[i].ItemId);
					if (ItemDef != null)
					{
						ushort Count = (ushort)Global.ItemMgr.GetItemCount_Inven(ItemDef.Value.Id);
						ushort tmpMax = (ushort)(Count / Recipe[i].Amount);					
						m_MakeMaxCount = m_MakeMaxCount == 0 ? tmpMax : (ushort)Mathf.Min(tmpMax, m_MakeMaxCount);
					}
				break;
			}
		}

		m_MakeMaxCount = (ushort) Mathf.Min(99, m_MakeMaxCount);
		// The lower clamp makes 1 the maximum even when materials are short; CheckMake catches the
		// shortage at make time.
		m_MakeMaxCount = (ushort) Mathf.Max(1, m_MakeMaxCount);
	}

	/// <summary>
	/// Each count change writes the input and recomputes the material and price texts; the down
	/// button stops at 1 and the up button at m_MakeMaxCount.
	/// </summary>
	public void							OnBtnMakeCountDown()
	{
		if (1 < m_MakeCount)
		{
			m_MakeCount--;
			m_CountInput.value = m_MakeCount.ToString();

			SetMaterial(m_MakingId, m_MakeCount);
			SetPrice(m_MakingId, m_MakeCount);
		}
	}

	public void							OnBtnMakeCountUp()
	{
		if (m_MakeCount < m_MakeMaxCount)
		{
			m_MakeCount++;
			m_CountInput.value = m_MakeCount.ToString();

			SetMaterial(m_MakingId, m_MakeCount);
			SetPrice(m_MakingId, m_MakeCount);
		}
	}

	public void							OnBtnMakeCountMax()
	{
		m_MakeCount = m_MakeMaxCount;
		m_CountInput.value = m_MakeCount.ToString();

		SetMaterial(m_MakingId, m_MakeCount);
		SetPrice(m_MakingId, m_MakeCount);
	}

	/// <summary>
	/// Typed counts are limited only to 1..99, not to m_MakeMaxCount. Non-digits are stripped, so
	/// "1a2" becomes 12; an empty string or a value too large for ushort, such as "70000", fails to
	/// parse, stays 0 and becomes 1.
	/// </summary>
	public void							OnInputCount()
	{
		string strCount = m_CountInput.value;
		strCount = Regex.Replace(strCount, @"\D", string.Empty);

		ushort InputCount = 0;
		ushort.TryParse(strCount, out InputCount);

		if (1 > InputCount)
		{
			m_MakeCount = 1;
		}
		else
		{
			m_MakeCount = InputCount;
		}

		m_MakeCount = (ushort) Mathf.Min(99, m_MakeCount);

		m_CountInput.value = m_MakeCount.ToString();

		SetMaterial(m_MakingId, m_MakeCount);
		SetPrice(m_MakingId, m_MakeCount);
	}

	/// <summary>
	/// Validates in order: selection, making data, recipe, count, every material line and then the
	/// price. Missing data or a short material shows a notice, but a missing item or booty
	/// definition returns false silently.
	/// </summary>
	private bool							CheckMake()
	{
		if (m_MakingId == 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(232u));
			return false;
		}

		SItemMaking? ItemMaking = IGlobal.DataMgr.GetItemMaking(m_MakingId);
		if (ItemMaking == null)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(232u));
			return false;
		}

		List<SItemMakingRecipe> Recipe = IGlobal.DataMgr.GetItemMakingRecipeList(ItemMaking.Value.RecipeId);
		if (Recipe == null)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(232u));
			return false;
		}

		if (0 >= m_MakeCount)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short) EResultCode.RESULT_ERROR_MAKE_COUNT_ZERO)));
			return false;
		}

		for (int i = 0; i < Recipe.Count; ++i)
		{
			switch ((EPROPERTY_TYPE)Recipe[i].Type)
			{
				case EPROPERTY_TYPE.BOOTY:
					SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(Recipe[i].ItemId);
					if (BootyDef == null)
					{
						return false;
					}

					short Count = Global.BootyMgr.GetBooty(BootyDef.Value.Id) == null ? (short) 0 : (short) Global.BootyMgr.GetBooty(BootyDef.Value.Id).GetAmount();
					// Amount 2 at count 5 needs 10, so holding 9 fails.
					if (Count < Recipe[i].Amount * m_MakeCount)
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short) EResultCode.RESULT_ERROR_MAKE_COUNT_ZERO)));
						return false;
					}
				break;

				case EPROPERTY_TYPE.ITEM:
					SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(Recipe[i].ItemId);
					if (ItemDef == null)
					{
						return false;
					}

					ulong Count2 = Global.ItemMgr.GetItemCount_Inven(ItemDef.Value.Id);
					if ((long)Count2 < Recipe[i].Amount * m_MakeCount)
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short) EResultCode.RESULT_ERROR_MAKE_COUNT_ZERO)));
						return false;
					}
				break;
			}
		}

		if (null != Global.HERO)
		{
			 // The currency check is left to Money.CheckPoint, and its result decides the outcome.
			 if (false == Global.HERO.Money.CheckPoint((EPOINT_TYPE)ItemMaking.Value.PriceType, ItemMaking.Value.Price * m_MakeCount, true))
			 {
				 return false;
			 }
		}

		return true;
	}

	/// <summary>
	/// Nothing is sent while the item network lock is held or when the director window is missing.
	/// The request runs inside the delegate passed to the 2.5 second work effect, and it reads
	/// m_MakingId and m_MakeCount through this when it runs, not when the button is pressed.
	/// </summary>
	public void							OnBtnMake()
	{
		if (false == CheckMake())
		{
			return;
		}

		if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
		{
			Global.ItemMgr.HideToolTip();

			CDirectorWindow WinUI = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DIRECTOR);
			if (null != WinUI)
			{
				WinUI.ShowWorkEffectFX2(gameObject, delegate {Global.NetworkMgr.ReqMakingItem(m_MakingId, m_MakeCount);}, 2.5f);
			}
		}
	}

	/// <summary>
	/// Refresh entry point after making; MaxCout resets the count to 1 and recomputes the maximum
	/// from the new stock before the panel is redrawn.
	/// </summary>
	public void							UpdateResult()
	{
		ShowResult();
	}

	private void							ShowResult()
	{
		MaxCout(m_MakingId);
		SetItem(m_MakingId);
		SetMaterial(m_MakingId, m_MakeCount);
		SetPrice(m_MakingId, m_MakeCount);
	}

	public void								OnItemInfoIconClick(CBaseIcon Icon)
	{
	
	}

	/// <summary>
	/// Data is null after Clear, so clicks on an empty price icon do nothing; otherwise it holds
	/// the SPointDEF that SetPrice stored.
	/// </summary>
	public void								OnPriceIconClick(CBaseIcon Icon)
	{
		if (Icon.Data == null)
		{
			return;
		}

		SPointDEF? PointDef = (SPointDEF?)Icon.Data;
		if (PointDef != null)
		{
			CCurrencyManager.ShowToolTip((EPOINT_TYPE)PointDef.Value.Type);
		}
	}

	/// <summary>
	/// Data holds the SItemMakingRecipe that SetMaterial stored for this icon.
	/// </summary>
	public void								MaterialIconClick(CBaseIcon Icon)
	{
		if (Icon.Data == null)
		{
			return;
		}

		SItemMakingRecipe? Recipe = (SItemMakingRecipe?)Icon.Data;
		if (Recipe != null)
		{
			Global.ItemMgr.ShowSimpleToolTip((EPROPERTY_TYPE)Recipe.Value.Type, Recipe.Value.ItemId, 0);
		}
	}

	/// <summary>
	/// Stops the highlight tween and records the advice as seen, so OnActive no longer replays it;
	/// the panel then toggles, and tooltips are hidden when it opens.
	/// </summary>
	public void								OnHelpButtonClick()
	{
		m_HelpBtn.to = m_HelpBtn.from;
		m_HelpBtn.value = m_HelpBtn.from;
		
		if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING))
		{
			Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING);
		}

		if (m_HelpPanel.gameObject.activeSelf)
		{
			m_HelpPanel.gameObject.SetActive(false);
		}
		else
		{
			m_HelpPanel.gameObject.SetActive(true);
			Global.ItemMgr.HideToolTip();
		}
	}

	/// <summary>
	/// Switches between the preview model and the large icon. If the hero menu window is not
	/// active, it returns without changing m_ViewModel or any UI.
	/// </summary>
	private void							ViewModel(bool bActvie)
	{
		CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (HeroMenu == null)
		{
			return;
		}

		m_ViewModel = bActvie;
		if (bActvie)
		{
			// The model is placed in the hero menu's area between its two corner transforms.
			HeroMenu.ShowModel(HeroMenu.m_LeftTop4.transform, HeroMenu.m_RightBottom4.transform, false);
			Global.ViewCharacter.SetModelZoom(70f);
			GlobalUtill.GameObjectActive(m_ModelUI, true);
			GlobalUtill.GameObjectActive(m_BigItemInfoPos, false);
		}
		else
		{
			// Hiding also ends any vehicle display and resets the zoom.
			Global.ViewCharacter.VehicleEnd();
			Global.ViewCharacter.SetModelZoom(60f);
			HeroMenu.HideModel();
			GlobalUtill.GameObjectActive(m_ModelUI, false);
			GlobalUtill.GameObjectActive(m_BigItemInfoPos, true);
		}
	}

	/// <summary>
	/// Toggles the selected item on or off the preview model in the equip slot given by its limit
	/// data.
	/// </summary>
	public void								OnEquipButtonClick()
	{
		SItemMaking? ItemMaking = IGlobal.DataMgr.GetItemMaking(m_MakingId);
		if (ItemMaking == null)
		{
			return;
		}

		SItemDEF? ItemDef = null;
		switch ((EPROPERTY_TYPE)ItemMaking.Value.Type)
		{
			case EPROPERTY_TYPE.BOOTY: return;
			case EPROPERTY_TYPE.ITEM: ItemDef = IGlobal.DataMgr.GetItemDef(ItemMaking.Value.ItemId); break;
		}
		if (ItemDef == null)
		{
			return;
		}

		// We can't view
		if (ItemDef.Value.ModelId == 0)
		{
			return;
		}

		// Limit Info
		SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
		if (Limit == null)
		{
			return;
		}

		// Check Class
		if (Global.HERO != null)
		{
			// Class 0 in the limit means any class may use the item.
			if (Limit.Value.Class != 0 && Limit.Value.Class != Global.HERO.ObjectInfo.m_Class)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(573u));
				return;
			}
		}

		// Already tried on: the slot goes back to a clone of the hero's real item, or to null when
		// that slot is empty.
		if (m_ItemInfo[Limit.Value.Equip] != null && m_ItemInfo[Limit.Value.Equip].Def.Value.Id == ItemDef.Value.Id)
		{
			if (Global.HERO.EquipItemInfo.ItemInfo[Limit.Value.Equip] != null)
			{
				m_ItemInfo[Limit.Value.Equip] = Global.HERO.EquipItemInfo.ItemInfo[Limit.Value.Equip].Clone() as CEquipItemInfo.CItemInfo;
			}
			else
			{
				m_ItemInfo[Limit.Value.Equip] = null;
			}

			m_EquipBtn.SetText(7003);
			m_EquipBtn.SetHighlight(false);
		}
		else
		{
			if (m_ItemInfo[Limit.Value.Equip] == null)
			{
				m_ItemInfo[Limit.Value.Equip] = new CEquipItemInfo.CItemInfo();
			}

			// Otherwise the slot gets the bare definition, with enhancement, effects and parts
			// cleared so the base item is shown.
			m_ItemInfo[Limit.Value.Equip].Def = ItemDef;
			m_ItemInfo[Limit.Value.Equip].Enhance = 0;
			m_ItemInfo[Limit.Value.Equip].EnhanceEff = null;
			m_ItemInfo[Limit.Value.Equip].PartsInfo = null;

			// Trying on head gear forces the helmet visible so the item can be seen.
			if (Limit.Value.Equip == (byte)EITEM_EQUIP.EQUIP_SLOT_HEAD)
			{
				m_bHelmet = true;
				m_VisibleHeadToggle.value = m_bHelmet;
			}

			m_EquipBtn.SetText(7004);
			m_EquipBtn.SetHighlight(true);
		}

		// The model is rebuilt from the whole preview array; wings are added again after
		// RemoveEquipmentAll, and the class animation is replayed.
		Global.ViewCharacter.RemoveEquipmentAll();
		Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet, (EITEM_EQUIP)Limit.Value.Equip);
		WingUpdate();
		Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);
	}

	/// <summary>
	/// Restores every preview slot from the hero's equipment, removes any vehicle and rebuilds the
	/// model.
	/// </summary>
	public void								OnEquipInitButtonClick()
	{
		for (int i = 0; i < Global.HERO.EquipItemInfo.ItemInfo.Length; ++i)
		{
			if (Global.HERO.EquipItemInfo.ItemInfo[i] != null)
			{
				m_ItemInfo[i] = Global.HERO.EquipItemInfo.ItemInfo[i].Clone() as CEquipItemInfo.CItemInfo;
			}
			else
			{
				m_ItemInfo[i] = null;
			}
		}

		Global.ViewCharacter.SetVehicle(null);
		Global.ViewCharacter.RemoveEquipmentAll();
		Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet, EITEM_EQUIP.MAX_EQUIP);
		WingUpdate();
		Global.ViewCharacter.SetModelZoom(70f);

		m_EquipBtn.SetText(7003);
		m_EquipBtn.SetHighlight(false);
		Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);
	}

	/// <summary>
	/// Flips helmet visibility and rebuilds the model from the unchanged preview array.
	/// </summary>
	public void								OnVisibleHelmet()
	{
		m_bHelmet = !m_bHelmet;
		Global.ViewCharacter.RemoveEquipmentAll();
		Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet, EITEM_EQUIP.EQUIP_SLOT_BODY);
		WingUpdate();

		m_VisibleHeadToggle.value = m_bHelmet;
		Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);
	}

	/// <summary>
	/// Puts the hero's wings back on the preview model after its equipment was removed.
	/// </summary>
	private void							WingUpdate()
	{
		if (null != Global.HERO.Wing)
		{
			ushort Level = Global.HERO.Wing.m_WingDef.Value.Grade;
			ushort CostumeId = Global.HERO.Wing.CostumeID;

			// With an open, active wing, wings are re-added only when the model has none or its
			// grade or costume differs. If the wing window exists, the costume is used only when
			// that window is active and on its costume tab.
			if (true == Global.HERO.Wing.IsActive && EWING_STATE.OPEN == Global.HERO.Wing.State)
			{
				bool check = false;
				if (Global.ViewCharacter.Model.Wing != null && Global.ViewCharacter.Model.Wing.m_WingDef != null)
				{
					if (Level != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade || CostumeId != Global.ViewCharacter.Model.Wing.CostumeID)
					{
						check = true;
					}
				}
				else
				{
					check = true;
				}

				if (check)
				{
					CWingWindow Ui = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WINDOW_WING);
					if (null != Ui)
					{
						if (Ui.IsActive())
						{
							switch (Ui.WingTab)
							{
								case EWING_TAB_KIND.WING_NORMAL:
									Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Level, 0);
								break;

								case EWING_TAB_KIND.WING_COSTUME:
									Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Level, CostumeId);
								break;
							}
						}
					}
					else
					{
						Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Level, CostumeId);
					}
				}
			}
			else if (true == Global.HERO.Wing.IsCostume)
			{
				// 코스튬날개만 있다면...		
				Global.ViewCharacter.AddWing(EWING_STATE.OPEN, Level, CostumeId);
			}
			else
			{
				Global.ViewCharacter.AddWing(EWING_STATE.CLOSE, 0, 0);
			}
		}
		else
		{
			Global.ViewCharacter.AddWing(EWING_STATE.CLOSE, 0, 0);
		}
	}

	IEnumerator							Coroutine_Update()
	{
		while (true)
		{
		
			// Every frame, while a vehicle is previewed and mounted, the next animation is started
			// once more than 2 seconds have passed: idle, idle1, move start, then back to idle.
			// For example AniCount 2 calls MoveStartCall and then wraps to 0.
			if (m_ViewModel && Global.ViewCharacter.Model.Vehicle.IsSetVehicle && Global.ViewCharacter.Model.Vehicle.IsVehicle && (Time.time - m_Time > 2f))
			{
				m_Time = Time.time;

				switch (AniCount)
				{
					case 0: Global.ViewCharacter.SetVehicleIdle(); break;
					case 1: Global.ViewCharacter.SetVehicleIdle1(); break;
					case 2: Global.ViewCharacter.MoveStartCall(); break;
				}
				AniCount++;
				if (AniCount >= 3)
				{
					AniCount = 0;
				}
			}

			yield return null;
		}
	}
}
