/*
 * Runs an item market window with three tabs: buy, sell and trade log. Buying narrows down in
 * steps: picking a type rebuilds the subtype grid, picking a subtype rebuilds the item search grid
 * and the grade popup, and picking an item sends a first-page request and builds the enhancement
 * and level popups. Requests go to Global.ItemMarketMgr, while SetBuyItem, SetSellItem and
 * SetInfoItem fill the grids from result arrays. Scrolling to the end of the buy or log list asks
 * for the next page, keyed by the last cell's Idx. The last chosen filters are kept in fields so
 * that popup changes and paging can resend the same search.
 */
using System;
using System.Collections.Generic;
using PacketDataDef;

public class CItemMarketWindow : CWindow
{
    /// <summary>
    /// Values double as indexes into m_Tab through TabInit, so the array's order must follow this
    /// one: buy 0, sell 1, Info 2.
    /// </summary>
    public enum ETabType
    {
        buy,
        sell,
        Info,
    }

    public CButtonControl[] m_Tab;

    // 구매
    public UnityEngine.GameObject m_Buy;
    public UIReuseGrid m_BuyGrid;
    public UIScrollBar m_BuyScrollBar;
    public UIReuseGrid m_BuyTypeGrid;
    public UIReuseGrid m_BuySubTypeGrid;
    public UIReuseGrid m_SearchItemGrid;
    public UIPopupList m_Popup_Grade;
    public UIPopupList m_Popup_Enhanced;
    public UIPopupList m_Popup_Lev;
    public UILabel m_Popup_Grade_Label;
    public UILabel m_Popup_Enhanced_Label;
    public UILabel m_Popup_Lev_Label;
    public UILabel m_SearchInfoLabel;
    /// <summary>
    /// Subtype of the current search list, kept so that a grade popup change can rebuild the list
    /// for the same subtype.
    /// </summary>
    private EITEM_SUBTYPE m_SearchSubType;
    /// <summary>
    /// Enhancement and level filters sent with buy requests; 0 is the value the popups pair with
    /// All.
    /// </summary>
    private byte m_SearchEnhanced;
    private byte m_SearchLev;
    /// <summary>
    /// Item last passed to ReqItemListInMarket, reused when the enhancement or level popup changes.
    /// </summary>
    private SItemDEF? m_SearchItemDef = null;

    // 판매
    public UnityEngine.GameObject m_Sell;
    public UILabel m_SellInfo;
    public UIReuseGrid m_SellGrid;
    public UILabel m_SellInfoLabel;

    // 거래 기록
    public UnityEngine.GameObject m_Info;
    public UIReuseGrid m_InfoGrid;
    public UIScrollBar m_InfoScrollBar;
    public UILabel m_InfoErrLabel;

    // 툴팁
    public CItemMarketToolTip m_ToolTip;

    private ETabType m_Type;
    /// <summary>
    /// Fetched on first activation and cached; the tab setup methods use it, so SetTab needs
    /// OnActive(true) to have run first.
    /// </summary>
    private CInventoryWindow m_InventoryWindow = null;

    /// <summary>
    /// Grids start empty, the buy and sell panels and all popups start hidden, and the market data
    /// request is sent; which tab shows is picked later by OnActive.
    /// </summary>
    protected override void InitWindow()
    {
        m_BuyGrid.InitData(null);
        m_BuyTypeGrid.InitData(null);
        m_BuySubTypeGrid.InitData(null);

        m_SellGrid.InitData(null);

        m_SearchItemGrid.InitData(null);
        m_InfoGrid.InitData(null);

        GlobalUtill.GameObjectActive(m_Buy, false);
        GlobalUtill.GameObjectActive(m_Sell, false);

        m_ToolTip.Initialization();
        GlobalUtill.GameObjectActive(m_ToolTip.gameObject, false);
        GlobalUtill.GameObjectActive(m_Popup_Grade.gameObject, false);
        GlobalUtill.GameObjectActive(m_Popup_Enhanced.gameObject, false);
        GlobalUtill.GameObjectActive(m_Popup_Lev.gameObject, false);

        Global.ItemMarketMgr.ReqItemMarket();

        m_SellInfo.text = "0";
        m_SearchInfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1736);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Each activation returns to the buy tab and rebuilds its category lists.
        if (bActive == true)
        {
            if (m_InventoryWindow == null)
            {
                m_InventoryWindow = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY, false);
            }
            SetTab(ETabType.buy);
        }
    }

    public ETabType GetTabType()
    {
        return m_Type;
    }

    /// <summary>
    /// Highlights only the tab at TabIdx and turns every other tab off.
    /// </summary>
    void TabInit(int TabIdx)
    {
        for (int i = 0; i < m_Tab.Length; ++i)
        {
            // 포커싱 되어 있으면 선택
            if (i == TabIdx)
            {
                m_Tab[i].SetHighlight(true);
            }
            else
            {
                m_Tab[i].SetHighlight(false);
            }
        }
    }

    public void SetTab(ETabType Type)
    {
        m_Type = Type;
        TabInit((int)m_Type);

        // The tooltip is hidden on every tab change so that an item from the previous tab isn't
        // left showing.
        GlobalUtill.GameObjectActive(m_ToolTip.gameObject, false);
        switch (m_Type)
        {
            case ETabType.buy:
                {
                    SetBuy();
                }
                break;
            case ETabType.sell:
                {
                    SetSell();
                }
                break;
            case ETabType.Info:
                {
                    SetInfo();
                }
                break;
        }
    }

    /// <summary>
    /// Puts the buy tab in its first state: the first type cell is marked selected, the subtype
    /// grid is built for weapons with its first cell marked, and the search grid and grade popup
    /// are built for ITEM_SUBTYPE_NONE with grade 1000, the value the grade popup pairs with All.
    /// Marking the first cells only flags them; it doesn't run SelectCell_Type or
    /// SelectCell_SubType.
    /// </summary>
    void SetBuy()
    {
        GlobalUtill.GameObjectActive(m_Buy, true);
        GlobalUtill.GameObjectActive(m_Sell, false);
        GlobalUtill.GameObjectActive(m_Info, false);

        // 인벤토리 닫기
        m_InventoryWindow.SetActiveWindow(false);

        // 아이템 획득 설정
        SetItemType(true);
        SetItemSubType(EITEM_TYPE.ITEM_TYPE_WEAPON, true);
        SetSearchItem(EITEM_SUBTYPE.ITEM_SUBTYPE_NONE, 1000);
        SetGrade(EITEM_TYPE.ITEM_TYPE_WEAPON, EITEM_SUBTYPE.ITEM_SUBTYPE_NONE);
    }

    /// <summary>
    /// Opens the inventory in its market mode beside the sell panel, drops any loaded buy results
    /// and disposes their items, shows the listing count as count / max, and asks for the player's
    /// listings.
    /// </summary>
    void SetSell()
    {
        GlobalUtill.GameObjectActive(m_Buy, false);
        GlobalUtill.GameObjectActive(m_Sell, true);
        GlobalUtill.GameObjectActive(m_Info, false);

        // 인벤토리 강제 활성화 판매용 인벤토리
        m_InventoryWindow.SetActiveWindow(true, EINVENTORY_MODE.ITEM_MARKET);

        ClearBuyItem();
        m_SellInfo.text = Global.ItemMarketMgr.ItemCount + " / " + Global.ItemMarketMgr.MaxItemCount;

        Global.ItemMarketMgr.ReqItemListInMarket_Sell();
    }

    /// <summary>
    /// Hides the inventory and reloads the trade log from the start: cursor 0 with reset clears the
    /// grid first.
    /// </summary>
    void SetInfo()
    {
        GlobalUtill.GameObjectActive(m_Buy, false);
        GlobalUtill.GameObjectActive(m_Sell, false);
        GlobalUtill.GameObjectActive(m_Info, true);

        m_InventoryWindow.SetActiveWindow(false);

        ReqItemLogListInMarket(0, true);
    }

    /// <summary>
    /// Rebuilds the type grid from the manager's category list after InitCategory; with
    /// bFirstSelect only the first cell is flagged. Each cell carries this window so that a click
    /// can call back into SelectCell_Type.
    /// </summary>
    void SetItemType(bool bFirstSelect = false)
    {
        m_BuyTypeGrid.ClearItem(false);
        Global.ItemMarketMgr.InitCategory();
        List<EITEM_TYPE> Type_List = Global.ItemMarketMgr.GetCategoryType();
        for (int i = 0; i < Type_List.Count; ++i)
        {
            CItemMarketTypeCellData Cell = new CItemMarketTypeCellData();
            Cell.m_CellType = CItemMarketTypeCellData.ECellType.Type;
            Cell.m_Type = Type_List[i];
            Cell.m_SubType = default(EITEM_SUBTYPE);
            Cell.m_Win = this;
            if (bFirstSelect == true && i == 0)
            {
                Cell.m_Select = true;
            }
            m_BuyTypeGrid.AddItem(Cell, false);
        }
        m_BuyTypeGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Works like SetItemType for the subtypes of Type. If the manager has no list, a warning is
    /// logged and the grid stays cleared, without a refresh call.
    /// </summary>
    void SetItemSubType(EITEM_TYPE Type, bool bFirstSelect = false)
    {
        m_BuySubTypeGrid.ClearItem(false);
        Global.ItemMarketMgr.InitCategory();
        List<EITEM_SUBTYPE> List = Global.ItemMarketMgr.GetCategorySubType(Type);
        if(List == null)
        {
            UnityEngine.Debug.LogWarning("TypeList is null");
            return;
        }

        for (int i = 0; i < List.Count; ++i)
        {
            CItemMarketTypeCellData Cell = new CItemMarketTypeCellData();
            Cell.m_CellType = CItemMarketTypeCellData.ECellType.SubType;
            Cell.m_Type = Type;
            Cell.m_SubType = List[i];
            Cell.m_Win = this;
            if (bFirstSelect == true && i == 0)
            {
                Cell.m_Select = true;
            }
            m_BuySubTypeGrid.AddItem(Cell, false);
        }
        m_BuySubTypeGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Rebuilds the search grid for a subtype and grade; a null list leaves the grid empty but
    /// still refreshed. The subtype is stored so that OnChangePopup_Grade can rebuild the list with
    /// a new grade.
    /// </summary>
    void SetSearchItem(EITEM_SUBTYPE Type, ushort Grade)
    {
        m_SearchSubType = Type;
        m_SearchItemGrid.ClearItem(false);
        List<SItemDEF?> List = Global.ItemMarketMgr.GetCategoryItem(Type, Grade);
        
        if (List != null)
        {
            for (int i = 0; i < List.Count; ++i)
            {
                CItemMarketSearchCellData Cell = new CItemMarketSearchCellData();
                Cell.m_Def = List[i];
                Cell.m_Win = this;
                m_SearchItemGrid.AddItem(Cell, false);
            }
        }
        m_SearchItemGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Hides all three filter popups and resets the enhancement and level filters to 0, their All
    /// value; the grade popup has no stored filter to reset.
    /// </summary>
    void ClearPopUp()
    {
        GlobalUtill.GameObjectActive(m_Popup_Grade.gameObject, false);
        GlobalUtill.GameObjectActive(m_Popup_Enhanced.gameObject, false);
        GlobalUtill.GameObjectActive(m_Popup_Lev.gameObject, false);

        m_SearchEnhanced = 0;
        m_SearchLev = 0;
    }

    /// <summary>
    /// Fills the grade popup with All (data 1000) first, then the subtype's grades in ascending
    /// order. Weapons, equipment and 3D props show each grade by a fixed interface text per grade.
    /// Accessories format text 1751 with grade + 1, so grade 0 shows as 1. Other item types get
    /// only All. With no grade list, the popup stays hidden and empty.
    /// </summary>
    void SetGrade(EITEM_TYPE Type, EITEM_SUBTYPE SubType)
    {
        // SubType 의 Grade Type 반환
        List<ushort> TypeList = Global.ItemMarketMgr.GetCategoryGrade(SubType);
        m_Popup_Grade.Clear();
        if (TypeList == null)
        {
            GlobalUtill.GameObjectActive(m_Popup_Grade.gameObject, false);
            return;
        }
        else
        {
            // Sorts ascending, e.g. {2, 0, 1} becomes {0, 1, 2}, so the entries appear lowest
            // grade first.
            TypeList.Sort(delegate (ushort x, ushort y)
            {
                if (x > y) return +1;
                if (x < y) return -1;
                return 0;
            });
        }

        m_Popup_Grade.AddItem("All", (ushort)1000);
        switch (Type)
        {
            case EITEM_TYPE.ITEM_TYPE_3D_PROPS:
            case EITEM_TYPE.ITEM_TYPE_WEAPON:
            case EITEM_TYPE.ITEM_TYPE_EQUIP:
                for (int i = 0; i < TypeList.Count; ++i)
                {
                    uint TextIDX = 0;
                    switch ((EITEM_GRADE)TypeList[i])
                    {
                        case EITEM_GRADE.ITEM_GRADE_COMMON:
                            TextIDX = 480;
                            break;
                        case EITEM_GRADE.ITEM_GRADE_RARE:
                            TextIDX = 481;
                            break;
                        case EITEM_GRADE.ITEM_GRADE_UNIQUE:
                            TextIDX = 482;
                            break;
                        case EITEM_GRADE.ITEM_GRADE_SUPREMACY:
                            TextIDX = 483;
                            break;
                    }
                    string text = IGlobal.DataMgr.GetInterFaceText(TextIDX);
                    m_Popup_Grade.AddItem(text, TypeList[i]);
                }
                break;
            case EITEM_TYPE.ITEM_TYPE_ACC:
                for (int i = 0; i < TypeList.Count; ++i)
                {
                    string text = string.Format(IGlobal.DataMgr.GetInterFaceText(1751), TypeList[i] + 1);
                    m_Popup_Grade.AddItem(text, TypeList[i]);
                }
                break;
        }
        
        // The label is set by hand, here and in OnChangePopup_Grade, rather than read from the
        // popup.
        m_Popup_Grade_Label.text = "All";
        GlobalUtill.GameObjectActive(m_Popup_Grade.gameObject, true);
    }
    /// <summary>
    /// Def must hold a value. A max of 0 hides the popup; otherwise All (0) is followed by steps of
    /// 5 up to the max, e.g. max 12 gives 5 and 10, and max 15 gives 5, 10 and 15.
    /// </summary>
    void SetEnhanced(SItemDEF? Def)
    {
        ushort MaxEnhanced = IGlobal.DataMgr.GetItemEnhanceMax(Def.Value.EnhanceId);
        if (MaxEnhanced == 0)
        {
            GlobalUtill.GameObjectActive(m_Popup_Enhanced.gameObject, false);
            return;
        }
        m_Popup_Enhanced.Clear();      
        m_Popup_Enhanced.AddItem("All", (byte)0);
        for (byte i = 5; i <= MaxEnhanced; i += 5)
        {
            string text = string.Format(IGlobal.DataMgr.GetInterFaceText(1750), i);
            m_Popup_Enhanced.AddItem(text, i);
        }
        
        m_Popup_Enhanced_Label.text = "All";
        GlobalUtill.GameObjectActive(m_Popup_Enhanced.gameObject, true);
    }
    /// <summary>
    /// Only items for which IsTrySubGrade holds get the level popup. Its entries are All (0), then
    /// D to S as 1 to 5, each formatted through text 1751.
    /// </summary>
    void SetLev(SItemDEF? Def)
    {
        if (Global.ItemMgr.IsTrySubGrade(Def) == false)
        {
            GlobalUtill.GameObjectActive(m_Popup_Lev.gameObject, false);
            return;
        }

        m_Popup_Lev.Clear();
        m_Popup_Lev.AddItem("All", (byte)0);
        m_Popup_Lev.AddItem(string.Format(IGlobal.DataMgr.GetInterFaceText(1751), "D"), (byte)1);
        m_Popup_Lev.AddItem(string.Format(IGlobal.DataMgr.GetInterFaceText(1751), "C"), (byte)2);
        m_Popup_Lev.AddItem(string.Format(IGlobal.DataMgr.GetInterFaceText(1751), "B"), (byte)3);
        m_Popup_Lev.AddItem(string.Format(IGlobal.DataMgr.GetInterFaceText(1751), "A"), (byte)4);
        m_Popup_Lev.AddItem(string.Format(IGlobal.DataMgr.GetInterFaceText(1751), "S"), (byte)5);

        m_Popup_Lev_Label.text = "All";
        GlobalUtill.GameObjectActive(m_Popup_Lev.gameObject, true);
    }

    /// <summary>
    /// Marks only the clicked cell, found by reference, as selected. Everything downstream of the
    /// type is cleared first: search items, subtypes, buy results, popups and their filters. The
    /// subtype grid is then rebuilt for Type, this time with nothing preselected.
    /// </summary>
    public void SelectCell_Type(EITEM_TYPE Type, IReuseCellData CellData)
    {
        if (m_BuyTypeGrid.DataList != null)
        {
            for (int i = 0; i < m_BuyTypeGrid.DataList.Count; ++i)
            {
                CItemMarketTypeCellData Cell = m_BuyTypeGrid.DataList[i] as CItemMarketTypeCellData;
                if (CellData == m_BuyTypeGrid.DataList[i])
                {
                    Cell.m_Select = true;
                }
                else
                {
                    Cell.m_Select = false;
                }
            }
        }
        m_BuyTypeGrid.UpdateAllCellData();

        m_SearchItemGrid.ClearItem(true);
        m_BuySubTypeGrid.ClearItem(true);

        ClearBuyItem();
        ClearPopUp();

        SetItemSubType(Type);
    }

    /// <summary>
    /// Works like SelectCell_Type one level down: it clears the buy results and popups, then
    /// rebuilds the search grid with grade 1000 (All) and a new grade popup for the subtype.
    /// </summary>
    public void SelectCell_SubType(EITEM_TYPE Type, EITEM_SUBTYPE SubType, IReuseCellData CellData)
    {
        if (m_BuySubTypeGrid.DataList != null)
        {
            for (int i = 0; i < m_BuySubTypeGrid.DataList.Count; ++i)
            {
                CItemMarketTypeCellData Cell = m_BuySubTypeGrid.DataList[i] as CItemMarketTypeCellData;
                if (CellData == m_BuySubTypeGrid.DataList[i])
                {
                    Cell.m_Select = true;
                }
                else
                {
                    Cell.m_Select = false;
                }
            }
        }
        m_BuySubTypeGrid.UpdateAllCellData();

        ClearBuyItem();
        ClearPopUp();

        SetSearchItem(SubType, 1000);
        SetGrade(Type, SubType);
    }

    /// <summary>
    /// Resets the enhancement and level filters, requests the first page for Def with the grid
    /// cleared, then builds the enhancement and level popups for that item.
    /// </summary>
    public void SelectCell_SearchItem(SItemDEF? Def, IReuseCellData CellData)
    {
        if (m_SearchItemGrid.DataList != null)
        {
            for (int i = 0; i < m_SearchItemGrid.DataList.Count; ++i)
            {
                CItemMarketSearchCellData Cell = m_SearchItemGrid.DataList[i] as CItemMarketSearchCellData;
                if (CellData == m_SearchItemGrid.DataList[i])
                {
                    Cell.m_Select = true;
                }
                else
                {
                    Cell.m_Select = false;
                }
            }
        }
        m_SearchItemGrid.UpdateAllCellData();

        m_SearchEnhanced = 0;
        m_SearchLev = 0;
        ReqItemListInMarket(Def, 0, 0, 0, true);

        SetEnhanced(Def);
        SetLev(Def);
    }

    /// <summary>
    /// Disposes each buy cell's created item before the cells are dropped, returns the scroll bar
    /// to the top and shows the search prompt text again.
    /// </summary>
    public void ClearBuyItem()
    {
        if (m_BuyGrid.DataList != null)
        {
            for (int i = 0; i < m_BuyGrid.DataList.Count; ++i)
            {
                CItemMarketBuyCellData Cell = m_BuyGrid.DataList[i] as CItemMarketBuyCellData;

                if (Cell.m_Item != null)
                {
                    Cell.m_Item.Dispose();
                }
            }
        }

        m_BuyScrollBar.value = 0;
        m_BuyGrid.ClearItem(true);

        m_SearchInfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1736);
        GlobalUtill.GameObjectActive(m_SearchInfoLabel.gameObject, true);
    }

    /// <summary>
    /// Removes the first buy cell whose market Idx matches. An Idx of 0 never matches, and an
    /// unknown Idx leaves the grid untouched. The cell's item is disposed before the cell is
    /// removed.
    /// </summary>
    public void DeleteBuyItem(ulong Idx)
    {
        CItemMarketBuyCellData DeleteItem = null;
        bool bDelete = false;
        if (m_BuyGrid.DataList != null)
        {
            for (int i = 0; i < m_BuyGrid.DataList.Count; ++i)
            {
                DeleteItem = m_BuyGrid.DataList[i] as CItemMarketBuyCellData;
                if (Idx > 0 && DeleteItem.m_Info.Idx == Idx)
                {
                    if (DeleteItem.m_Item != null)
                    {
                        DeleteItem.m_Item.Dispose();
                    }

                    bDelete = true;
                    break;
                }
            }
        }

        if (bDelete == true && DeleteItem != null)
        {              
            m_BuyGrid.RemoveItem(DeleteItem, true);
        }
    }

    /// <summary>
    /// Appends a page of results rather than replacing the list; only ClearBuyItem, reached through
    /// a reset request, empties it. The last cell of each page is flagged m_PageEnd. The info label
    /// switches to text 1734 and is shown only when no page came (null) and the grid holds nothing;
    /// a non-null array, even an empty one, hides it.
    /// </summary>
    public void SetBuyItem(MARKETITEM_INFO[] ItemInfo)
    {
        bool bErrLabel = false;

        if (ItemInfo != null)
        {
            for (int i = 0; i < ItemInfo.Length; ++i)
            {
                CItemMarketBuyCellData Cell = new CItemMarketBuyCellData();
                Cell.m_Item = Global.ItemMarketMgr.CreatItem(ItemInfo[i]);

                Cell.m_Info = ItemInfo[i];
                Cell.m_Win = this;
                Cell.m_PageEnd = (i == ItemInfo.Length - 1) ? true : false;

                m_BuyGrid.AddItem(Cell, false);
            }
        }
        else
        {
            if (m_BuyGrid.DataList == null)
            {
                bErrLabel = true;
            }

            if (m_BuyGrid.DataList != null && m_BuyGrid.DataList.Count <= 0)
            {
                bErrLabel = true;
            }
        }
        m_SearchInfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1734);
        GlobalUtill.GameObjectActive(m_SearchInfoLabel.gameObject, bErrLabel);
        m_BuyGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Marks only the clicked cell, then opens the tooltip in buy mode with the listing's price and
    /// info.
    /// </summary>
    public void SelectCell_BuyItem(IReuseCellData CellData)
    {
        if (m_BuyGrid.DataList != null)
        {
            for (int i = 0; i < m_BuyGrid.DataList.Count; ++i)
            {
                CItemMarketBuyCellData Cell = m_BuyGrid.DataList[i] as CItemMarketBuyCellData;
                if (CellData == m_BuyGrid.DataList[i])
                {
                    Cell.m_Select = true;
                }
                else
                {
                    Cell.m_Select = false;
                }
            }
        }    
        m_BuyGrid.UpdateAllCellData();

        CItemMarketBuyCellData Cell1 = CellData as CItemMarketBuyCellData;
        SetToolTip(ETabType.buy, Cell1.m_Item, Cell1.m_Info.Price, Cell1.m_Info);
    }

    /// <summary>
    /// Idx is the paging cursor: 0 with bReset for a fresh search, or the last cell's Idx when
    /// scrolling on. With bReset the grid is cleared before the request, so later pages can be
    /// appended by SetBuyItem. Def is stored for later popup changes.
    /// </summary>
    public void ReqItemListInMarket(SItemDEF? Def, byte Lev, byte Enhanced, ulong Idx, bool bReset)
    {
        if (bReset == true)
        {
            ClearBuyItem();
        }
        m_SearchItemDef = Def;

        Global.ItemMarketMgr.ReqItemListInMarket(Def, Lev, Enhanced, Idx, bReset);
    }

    /// <summary>
    /// Unlike the buy and log lists, the sell list is replaced whole on each call. A null array
    /// shows the empty label; a non-null one, even an empty one, hides it.
    /// </summary>
    public void SetSellItem(MARKETITEM_INFO[] ItemInfo)
    {
        m_SellGrid.ClearItem(false);

        if (ItemInfo != null)
        {
            for (int i = 0; i < ItemInfo.Length; ++i)
            {
                CItemMarketSellCellData Cell = new CItemMarketSellCellData();
                Cell.m_Item = Global.ItemMarketMgr.CreatItem(ItemInfo[i]);
                
                Cell.m_Info = ItemInfo[i];
                Cell.m_Win = this;
                m_SellGrid.AddItem(Cell, false);
            }
            GlobalUtill.GameObjectActive(m_SellInfoLabel.gameObject, false);
        }
        else
        {
            GlobalUtill.GameObjectActive(m_SellInfoLabel.gameObject, true);
        }
        m_SellGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Sell cells keep no selection state; a click only opens the tooltip with the cell's price and
    /// info.
    /// </summary>
    public void SelectCell_SellItem(IReuseCellData CellData)
    {
        CItemMarketSellCellData Cell = CellData as CItemMarketSellCellData;
        SetToolTip(ETabType.Info, Cell.m_Item, Cell.m_Info.Price, Cell.m_Info);
    }

    /// <summary>
    /// Refreshes the count / max text, e.g. "3 / 10", in the same format SetSell uses.
    /// </summary>
    public void Update_SellInfo()
    {
       m_SellInfo.text = Global.ItemMarketMgr.ItemCount + " / " + Global.ItemMarketMgr.MaxItemCount;
    }

    /// <summary>
    /// Disposes each log cell's item, scrolls to the top, empties the grid and shows the error
    /// label, which stays until SetInfoItem hides it.
    /// </summary>
    public void ClearInfoItem()
    {
        if (m_InfoGrid.DataList != null)
        {
            for (int i = 0; i < m_InfoGrid.DataList.Count; ++i)
            {
                CItemMarketInfoCellData Cell = m_InfoGrid.DataList[i] as CItemMarketInfoCellData;

                if (Cell.m_Item != null)
                {
                    Cell.m_Item.Dispose();
                }
            }
        }

        m_InfoScrollBar.value = 0;

        m_InfoGrid.ClearItem(false);
        GlobalUtill.GameObjectActive(m_InfoErrLabel.gameObject, true);
    }

    /// <summary>
    /// Appends a log page; the error label is shown only for a null page on an empty grid, and any
    /// non-null array hides it.
    /// </summary>
    public void SetInfoItem(MARKETITEMLOG_INFO[] ItemInfo)
    {
        bool bErrLabel = false;

        if (ItemInfo != null)
        {
            for (int i = 0; i < ItemInfo.Length; ++i)
            {
                CItemMarketInfoCellData Cell = new CItemMarketInfoCellData();
                Cell.m_Item = Global.ItemMarketMgr.CreatItem(ItemInfo[i]);

                Cell.m_Info = ItemInfo[i];
                Cell.m_Win = this;
                m_InfoGrid.AddItem(Cell, false);
            }
        }
        else
        {
            if (m_InfoGrid.DataList == null)
            {
                bErrLabel = true;
            }

            if (m_InfoGrid.DataList != null && m_InfoGrid.DataList.Count <= 0)
            {
                bErrLabel = true;
            }
        }

        GlobalUtill.GameObjectActive(m_InfoErrLabel.gameObject, bErrLabel);
        m_InfoGrid.UpdateAllCellData();
    }

    public void SelectCell_InfoItem(IReuseCellData CellData)
    {
        CItemMarketInfoCellData Cell = CellData as CItemMarketInfoCellData;
        SetToolTip(ETabType.Info, Cell.m_Item, Cell.m_Info.Price, Cell.m_Info);
    }

    /// <summary>
    /// Follows the same cursor rule as ReqItemListInMarket: 0 with bReset starts over, and
    /// otherwise Idx is the last log entry shown.
    /// </summary>
    public void ReqItemLogListInMarket(ulong Idx, bool bReset)
    {
        if (bReset == true)
        {
            ClearInfoItem();
        }

        Global.ItemMarketMgr.ReqItemLogListInMarket(Idx, bReset);
    }

    /// <summary>
    /// Does nothing if there is no tooltip. The owner passed along is built from the hero's class
    /// and level. Sell mode passes price 0 and no data; buy and Info pass the listing's price and
    /// info object.
    /// </summary>
    public void SetToolTip(ETabType Type, CItem Item, int Price, object Data)
    {
        if (m_ToolTip == null)
        {
            return;
        }
        if (m_ToolTip.IsActive() == false)
        {
            m_ToolTip.SetActiveWindow(true);
        }

        SItemOwner Owner;      
        Owner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
        Owner.Level = Global.HERO.ObjectInfo.m_Lev;
        switch (Type)
        {
            case ETabType.buy:
                {
                    m_ToolTip.SetItemToolTip(CItemMarketToolTip.EType.Buy, Item, Owner, Price, Data);
                }
                break;
            case ETabType.sell:
                {
                    m_ToolTip.SetItemToolTip(CItemMarketToolTip.EType.Sell, Item, Owner, 0, null);
                }
                break;
            case ETabType.Info:
                {
                    m_ToolTip.SetItemToolTip(CItemMarketToolTip.EType.Info, Item, Owner, Price, Data);
                }
                break;
        }
    }

    #region Event
    public void OnTab00() { SetTab(ETabType.buy); }

    public void OnTab01() { SetTab(ETabType.sell); }

    public void OnTab02() { SetTab(ETabType.Info); }

    /// <summary>
    /// Runs on every scroll change but sends a request only when the bar is at the end (value 1)
    /// and the grid has cells. It uses the last cell's Idx as the cursor, the current level and
    /// enhancement filters, and no reset, so the next page is appended.
    /// </summary>
    public void BuyScrollValueChange()
    {
        if(m_BuyGrid.DataList != null && m_BuyGrid.DataList.Count > 0 && m_BuyScrollBar.value >= 1f)
        {
            CItemMarketBuyCellData Cell = m_BuyGrid.DataList[m_BuyGrid.DataList.Count - 1] as CItemMarketBuyCellData;

            // The item comes from the last cell's created item, not from m_SearchItemDef.
            ReqItemListInMarket(Cell.m_Item.ItemDef, m_SearchLev, m_SearchEnhanced, Cell.m_Info.Idx, false);
        }
    }

    /// <summary>
    /// Applies the same paging rule as BuyScrollValueChange to the trade log.
    /// </summary>
    public void InfoScrollValueChange()
    {
        if (m_InfoGrid.DataList != null && m_InfoGrid.DataList.Count > 0 && m_InfoScrollBar.value >= 1f)
        {
            CItemMarketInfoCellData Cell = m_InfoGrid.DataList[m_InfoGrid.DataList.Count - 1] as CItemMarketInfoCellData;

            ReqItemLogListInMarket(Cell.m_Info.Idx, false);
        }
    }

    /// <summary>
    /// The popup data is 1000 for All or a grade value. Only the search item grid is rebuilt; the
    /// buy results already loaded are kept.
    /// </summary>
    public void OnChangePopup_Grade()
    {
        m_Popup_Grade_Label.text = m_Popup_Grade.value;

        SetSearchItem(m_SearchSubType, (ushort)m_Popup_Grade.data);
    }

    /// <summary>
    /// Stores the chosen step (0 for All) and restarts the search for the stored item with both
    /// filters.
    /// </summary>
    public void OnChangePopup_Enhanced()
    {
        m_Popup_Enhanced_Label.text = m_Popup_Enhanced.value;

        m_SearchEnhanced = (byte)m_Popup_Enhanced.data;
        ReqItemListInMarket(m_SearchItemDef, m_SearchLev, m_SearchEnhanced, 0, true);
    }

    /// <summary>
    /// Level data 0 to 5 (All, then D to S) becomes the filter, and the search restarts from the
    /// first page.
    /// </summary>
    public void OnChangePopup_Lev()
    {
        m_Popup_Lev_Label.text = m_Popup_Lev.value;

        m_SearchLev = (byte)m_Popup_Lev.data;
        ReqItemListInMarket(m_SearchItemDef, m_SearchLev, m_SearchEnhanced, 0, true);
    }
    #endregion
}
