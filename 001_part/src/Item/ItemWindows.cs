using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The item windows the item, tooltip, workshop and hero-menu code opens or refreshes, with the
// members that code calls.

/// <summary>Shared tutorial hook: the guide's handler is added to a button's onClick and removed again.</summary>
public static class CGuideHook
{
    public static bool Add(UIButton Button, MonoBehaviour Target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        go = null;
        widget = null;
        if (Button == null)
            return false;
        Button.onClick.Add(new EventDelegate(Target, FunctionName));
        go = Button.gameObject;
        widget = Button.GetComponentInChildren<UIWidget>();
        return true;
    }

    /// <summary>Removes the guide's handler (added after the button's own entry).</summary>
    public static void Remove(UIButton Button)
    {
        if (Button != null && Button.onClick.Count > 1)
            Button.onClick.RemoveAt(Button.onClick.Count - 1);
    }
}

/// <summary>
/// The hero's bag: one icon per inventory item the current mode and tab show. A click opens the
/// item's tooltip: Sell beside the NPC store, Store beside the warehouse (POTION mode), or it hands
/// the item to alchemy or market, by mode.
/// </summary>
public class CInventoryWindow : CWindow
{
    public GameObject m_IconRoot;           // icons are made under it
    public UILabel m_CountLabel;            // "used / size"

    EINVENTORY_MODE m_Mode = EINVENTORY_MODE.ALL;
    EINVENTORY_TAB m_Tab = EINVENTORY_TAB.EINVENTORY_TAB_ALL;
    List<CItemIcon2D> m_Icons = new List<CItemIcon2D>();

    public EINVENTORY_MODE Mode { get { return m_Mode; } }

    public void SetActiveWindow(bool bActive, EINVENTORY_MODE Mode)
    {
        m_Mode = Mode;
        SetActiveWindow(bActive);
        if (bActive)
            UIReset();
    }

    public void SetTab(EINVENTORY_TAB Tab)
    {
        m_Tab = Tab;
        UIReset();
    }

    bool IsShown(CItem Item)
    {
        if (Item == null || Item.ItemDef.HasValue == false)
            return false;
        EITEM_TYPE Type = (EITEM_TYPE)Item.ItemDef.Value.Type;
        bool bEquip = Item.ItemLimit.HasValue && Item.ItemLimit.Value.Equip < (byte)EITEM_EQUIP.EQUIP_SLOT_END;

        switch (m_Mode)
        {
            case EINVENTORY_MODE.PART_ALCHEMY:
                return IGlobal.DataMgr.GetItemAlchemy(Item.m_ItemDefID).HasValue || IsAlchemyIngredient(Item.m_ItemDefID);
            case EINVENTORY_MODE.ITEM_MARKET:
                return IGlobal.DataMgr.GetItemMarket(Item.m_ItemDefID).HasValue;
        }

        switch (m_Tab)
        {
            case EINVENTORY_TAB.EINVENTORY_TAB_EQUIP: return bEquip;
            case EINVENTORY_TAB.EINVENTORY_TAB_USE: return bEquip == false;
            case EINVENTORY_TAB.EINVENTORY_TAB_WING: return Type == EITEM_TYPE.ITEM_TYPE_SPECIAL;
        }
        return true;
    }

    static bool IsAlchemyIngredient(ushort ItemId)
    {
        foreach (KeyValuePair<ushort, SItemAlchemy> Pair in IGlobal.DataMgr.GetItemAlchemy())
        {
            if (Pair.Value.ItemId == ItemId)
                return true;
        }
        return false;
    }

    /// <summary>Rebuilds the icons from the item manager's inventory slots.</summary>
    public void UIReset()
    {
        for (int i = 0; i < m_Icons.Count; ++i)
        {
            if (m_Icons[i] != null)
            {
                m_Icons[i].UnBindItem();
                Destroy(m_Icons[i].gameObject);
            }
        }
        m_Icons.Clear();

        int Used = 0;
        for (ushort Slot = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; Slot < (ushort)EITEM_SLOT_POS.SLOT_TOTAL_INVEN; ++Slot)
        {
            CItem Item = Global.ItemMgr.FindItem(Slot);
            if (Item == null)
                continue;
            ++Used;
            if (IsShown(Item) == false)
                continue;

            GameObject Go = Global.WindowMgr.CreateItemIcon2D(m_IconRoot != null ? m_IconRoot : gameObject, this);
            CItemIcon2D Icon = Go.GetComponent<CItemIcon2D>();
            Icon.BindItem(Item);
            m_Icons.Add(Icon);
        }

        if (m_CountLabel != null)
            m_CountLabel.text = string.Format("{0} / {1}", Used, Global.ItemMgr.InvenMaxSize - (int)EITEM_SLOT_POS.SLOT_INVEN_POS);
        CheckStateLimit();
    }

    /// <summary>Redraws the icon of one item (count, lock).</summary>
    public void UpdateItem(CItem Item)
    {
        for (int i = 0; i < m_Icons.Count; ++i)
        {
            if (m_Icons[i] != null && m_Icons[i].m_Item == Item)
            {
                m_Icons[i].BindItem(Item);
                return;
            }
        }
    }

    /// <summary>Greys the items the hero cannot use (class or level).</summary>
    public void CheckStateLimit()
    {
        if (Global.HERO == null)
            return;
        for (int i = 0; i < m_Icons.Count; ++i)
        {
            CItem Item = m_Icons[i].m_Item;
            bool bUsable = true;
            if (Item != null && Item.ItemLimit.HasValue)
            {
                SItemLimit Limit = Item.ItemLimit.Value;
                if (Limit.Class > 0 && Limit.Class != (ushort)Global.HERO.ObjectInfo.m_Class) bUsable = false;
                if (Limit.MinLev > 0 && Global.HERO.ObjectInfo.m_Lev < Limit.MinLev) bUsable = false;
                if (Limit.MaxLev > 0 && Global.HERO.ObjectInfo.m_Lev > Limit.MaxLev) bUsable = false;
            }
            m_Icons[i].SetColor(bUsable ? Color.white : Color.red);
        }
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        CIcon2D ItemIcon = Icon as CIcon2D;
        if (ItemIcon == null || ItemIcon.m_Item == null)
            return;
        CItem Item = ItemIcon.m_Item;

        // the hero menu opens the bag in ALL mode beside the NPC store (OnShowStore): there an item is offered for sale
        CNpcStoreWindow Store = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.EWID_NPC_STORE);
        if (m_Mode == EINVENTORY_MODE.ALL && Store != null && Store.IsActive())
        {
            Global.ItemMgr.ShowToolTip(Item, EITEM_TOOL_TIP_TYPE.ETT_SOLD);
            return;
        }

        switch (m_Mode)
        {
            case EINVENTORY_MODE.POTION:
                Global.ItemMgr.ShowToolTip(Item, EITEM_TOOL_TIP_TYPE.ETT_MASONRY_WEAPON);
                return;
            case EINVENTORY_MODE.PART_ALCHEMY:
                {
                    CAlchemyWindow Alchemy = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.EWID_ALCHEMY);
                    if (Alchemy != null)
                        Alchemy.SetItem(Item, true);
                }
                return;
            case EINVENTORY_MODE.ITEM_MARKET:
                {
                    CItemMarketWindow Market = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
                    if (Market != null)
                        Market.SetToolTip(CItemMarketWindow.ETabType.sell, Item, 0, null);
                }
                return;
        }

        bool bEquip = Item.ItemLimit.HasValue && Item.ItemLimit.Value.Equip < (byte)EITEM_EQUIP.EQUIP_SLOT_END;
        Global.ItemMgr.ShowToolTip(Item, bEquip ? EITEM_TOOL_TIP_TYPE.ITEM_TIP_COMPARE : EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC);
    }

    CItemIcon2D FindIcon(ushort ItemDefId)
    {
        for (int i = 0; i < m_Icons.Count; ++i)
        {
            if (m_Icons[i] != null && m_Icons[i].m_Item != null && m_Icons[i].m_Item.m_ItemDefID == ItemDefId)
                return m_Icons[i];
        }
        return null;
    }

    /// <summary>Points the tutorial at the icon of that item.</summary>
    public bool EnableGuide(EGUIDE_STEP Step, ushort ItemDefId, MonoBehaviour Target, string FunctionName, out GameObject go, out UIWidget widget, out UIButton SlotButton)
    {
        CItemIcon2D Icon = FindIcon(ItemDefId);
        SlotButton = (Icon != null) ? Icon.GetComponent<UIButton>() : null;
        return CGuideHook.Add(SlotButton, Target, FunctionName, out go, out widget);
    }

    public void DisableGuide(EGUIDE_STEP Step, ref UIButton SlotButton)
    {
        CGuideHook.Remove(SlotButton);
        SlotButton = null;
    }

    /// <summary>Acts as a click on that item's icon.</summary>
    public void GuideClickItem(ushort ItemDefId)
    {
        CItemIcon2D Icon = FindIcon(ItemDefId);
        if (Icon != null)
            OnIconClick(Icon);
    }
}

/// <summary>The hero's worn items, one icon per equip slot.</summary>
public class CEquipmentWindow : CWindow
{
    public GameObject[] m_SlotPos = new GameObject[(int)EITEM_EQUIP.EQUIP_SLOT_END];
    CItemIcon2D[] m_Icons = new CItemIcon2D[(int)EITEM_EQUIP.EQUIP_SLOT_END];

    public void UIReset()
    {
        for (int i = 0; i < m_Icons.Length; ++i)
        {
            CItem Item = Global.ItemMgr.FindItem((ushort)i);
            if (m_Icons[i] == null && i < m_SlotPos.Length && m_SlotPos[i] != null)
                m_Icons[i] = Global.WindowMgr.CreateItemIcon2D(m_SlotPos[i], this).GetComponent<CItemIcon2D>();
            if (m_Icons[i] == null)
                continue;
            if (Item != null)
                m_Icons[i].BindItem(Item);
            else
                m_Icons[i].UnBindItem();
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            UIReset();
            SetHeroName();
        }
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        CIcon2D ItemIcon = Icon as CIcon2D;
        if (ItemIcon != null && ItemIcon.m_Item != null)
            Global.ItemMgr.ShowToolTip(ItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC);
    }

    /// <summary>The hero's name line.</summary>
    public UILabel m_NameLabel;

    public void SetHeroName()
    {
        if (m_NameLabel != null && Global.HERO != null)
            m_NameLabel.text = Global.HERO.ObjectIdentity.m_Name;
    }

    /// <summary>The costume-visibility toggles follow the hero's options.</summary>
    public UIToggle[] m_CostumeToggle;

    public void UpdateVisibleCharacterOption()
    {
        if (Global.HERO == null || m_CostumeToggle == null)
            return;
        ECHARACTER_OPTION[] Options = { ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR, ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_BODY, ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHOES, ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAND, ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON };
        for (int i = 0; i < m_CostumeToggle.Length && i < Options.Length; ++i)
            m_CostumeToggle[i].value = Global.HERO.ObjectState.IsCharacterOptionFlag(Options[i]) == false;
    }
}

/// <summary>
/// The warehouse of an NPC: stored items; moving items in and out goes to the server. A stored
/// item's click opens its ETT_MASONRY_ARMOR tooltip, whose button takes it back into the bag.
/// </summary>
public class CWarehouseWindow : CWindow
{
    public GameObject m_IconRoot;
    public UILabel m_CountLabel;
    public uint NpcId;                      // the warehouse NPC
    List<CItemIcon2D> m_Icons = new List<CItemIcon2D>();

    public void UIReset()
    {
        for (int i = 0; i < m_Icons.Count; ++i)
        {
            if (m_Icons[i] != null)
                Destroy(m_Icons[i].gameObject);
        }
        m_Icons.Clear();

        Dictionary<long, CItem> Items = Global.ItemMgr.GetWarehouseItem();
        foreach (KeyValuePair<long, CItem> Pair in Items)
        {
            CItemIcon2D Icon = Global.WindowMgr.CreateItemIcon2D(m_IconRoot != null ? m_IconRoot : gameObject, this).GetComponent<CItemIcon2D>();
            Icon.BindItem(Pair.Value, true);
            m_Icons.Add(Icon);
        }
        if (m_CountLabel != null)
            m_CountLabel.text = string.Format("{0} / {1}", Items.Count, Global.ItemMgr.WarehouseMaxSize);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UIReset();
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        CIcon2D ItemIcon = Icon as CIcon2D;
        if (ItemIcon != null && ItemIcon.m_Item != null)
            Global.ItemMgr.ShowToolTip(ItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.ETT_MASONRY_ARMOR);
    }
}

/// <summary>The pet inventory: a grid of the pet slots' items.</summary>
public class CPetWindow : CWindow
{
    public UIReuseGrid m_Grid;

    public void UpdatePetList()
    {
        if (m_Grid == null)
            return;
        m_Grid.ClearItem(false);
        ushort UIPos = 0;
        for (ushort Slot = (ushort)EITEM_SLOT_POS.SLOT_PET_POS; Slot < (ushort)EITEM_SLOT_POS.SLOT_TOTAL_PET; ++Slot)
        {
            CItem Item = Global.ItemMgr.FindItem(Slot);
            if (Item == null)
                continue;
            CPetCellData Data = new CPetCellData();
            Data.m_PetItem = Item;
            Data.m_ParentWin = this;
            Data.UIPos = UIPos++;
            m_Grid.AddItem(Data, false);
        }
        m_Grid.UpdateAllCellData();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdatePetList();
    }

    /// <summary>The hero's costume options changed: the pet list shows them.</summary>
    public void SetOption()
    {
        UpdatePetList();
    }
}

/// <summary>
/// The NPC store (normal or guild): a row per good the shop sells (m_Grid), whose Buy asks for a
/// count and buys it (REQ_BUY_ITEM, answered by ANS_BUY_ITEM). Items the player sells are
/// gathered in a sell list and sold together.
/// </summary>
public class CNpcStoreWindow : CWindow
{
    public UIReuseGrid m_Grid;
    public UILabel m_SellPriceLabel;
    ENPCSTORE_TYPE m_StoreType = ENPCSTORE_TYPE.NORMAL;
    List<CItem> m_SellList = new List<CItem>();

    public ENPCSTORE_TYPE StoreType { get { return m_StoreType; } }

    uint m_NpcId;
    ushort m_ShopId;

    public uint NpcId { get { return m_NpcId; } }
    public ushort ShopId { get { return m_ShopId; } }

    /// <summary>The goods the shop ShopId of the NPC NpcId sells (ANS_NPC_SHOP_ITEMLIST).</summary>
    public void SetShopItems(uint NpcId, ushort ShopId, PacketDataDef.NPCSHOPITEM_INFO[] Items)
    {
        m_NpcId = NpcId;
        m_ShopId = ShopId;
        m_Grid.ClearItem(false);
        foreach (PacketDataDef.NPCSHOPITEM_INFO Good in Items ?? new PacketDataDef.NPCSHOPITEM_INFO[0])
            m_Grid.AddItem(new CNpcStoreCellData { m_Good = Good });
        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// A good's Buy: how many (up to a stack of the item) at its price; a count the bag cannot hold
    /// is refused as the item manager refuses it, else the buy goes to the server (the waiting
    /// cover stays until ANS_BUY_ITEM).
    /// </summary>
    public void OnBuy(PacketDataDef.NPCSHOPITEM_INFO Good)
    {
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Good.ItemId);
        if (Def.HasValue == false)
            return;
        ushort Max = (ushort)Math.Max(1, Def.Value.Amount / Math.Max(1, Good.Amount));
        Global.WindowMgr.CreateNumberBox(Def, (EPOINT_TYPE)Good.PriceType, Good.Price, Max, null, ENUMBER_BOX_STYLE.BUY, this, (bool bResult, ushort Count, object ReturnObject) =>
        {
            if (bResult == false)
                return;
            if (Global.ItemMgr.IsEmptySlotPos(Def, (uint)(Count * Math.Max(1, Good.Amount))) == false)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY)));
                return;
            }
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
            if (Global.NetworkMgr.ReqBuyItem(m_NpcId, m_ShopId, Good.ItemId, Count) == false)
                Global.WindowMgr.WaitingWindow.Stop(0f);
        });
    }

    public void SetNpcStoreType(ENPCSTORE_TYPE Type)
    {
        m_StoreType = Type;
        m_SellList.Clear();
        UpdateSellPrice();
    }

    /// <summary>Adds an item to the sell list (once); locked items cannot be sold.</summary>
    public void AddSellItem(CItem Item)
    {
        if (Item == null || Item.IsLock() || m_SellList.Contains(Item))
            return;
        m_SellList.Add(Item);
        UpdateSellPrice();
    }

    /// <summary>The sell button: each listed item is sold (REQ_SELL_ITEM, locked until ANS_SELL_ITEM pays it) and the list empties.</summary>
    public void OnBtnSell()
    {
        for (int i = 0; i < m_SellList.Count; ++i)
        {
            if (Global.NetworkMgr.ReqSellItem(m_SellList[i].m_SlotPos))
                m_SellList[i].SetLock(true, true);
        }
        m_SellList.Clear();
        UpdateSellPrice();
    }

    void UpdateSellPrice()
    {
        long Price = 0;
        for (int i = 0; i < m_SellList.Count; ++i)
        {
            if (m_SellList[i].ItemDef.HasValue)
                Price += (long)m_SellList[i].ItemDef.Value.Price * m_SellList[i].GetItemCount();
        }
        if (m_SellPriceLabel != null)
            m_SellPriceLabel.text = string.Format("{0:n0}", Price);
    }
}

/// <summary>A good of the NPC store: its name (times the amount one buy gives), its price, and Buy.</summary>
public class CNpcStoreCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_PriceLabel;

    public override void UpdateData(IReuseCellData CellData)
    {
        base.UpdateData(CellData);
        PacketDataDef.NPCSHOPITEM_INFO Good = ((CNpcStoreCellData)CellData).m_Good;
        m_NameLabel.text = CPopupBox.ItemName(Good.ItemId) + (Good.Amount > 1 ? " x" + Good.Amount : string.Empty);
        m_PriceLabel.text = string.Format("{0} {1:n0}", CPopupBox.PointName((EPOINT_TYPE)Good.PriceType), Good.Price);
    }

    public void OnBuyBtn()
    {
        CNpcStoreWindow Store = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.EWID_NPC_STORE);
        if (Store != null && m_CellData != null)
            Store.OnBuy(((CNpcStoreCellData)m_CellData).m_Good);
    }
}

public class CNpcStoreCellData : IReuseCellData
{
    public PacketDataDef.NPCSHOPITEM_INFO m_Good;
    public int Index { get; set; }
}

/// <summary>Alchemy: the item put in (an ingredient) and the list of the alchemy recipes (m_Grid).</summary>
public class CAlchemyWindow : CWindow
{
    public GameObject m_ItemPos;
    public UIReuseGrid m_Grid;
    CItem m_Item;
    CItemIcon2D m_Icon;

    public CItem Item { get { return m_Item; } }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            SetList();
    }

    /// <summary>One row per alchemy recipe (SItemAlchemy: Amount of ItemId give ItemIdEx).</summary>
    void SetList()
    {
        m_Grid.ClearItem(false);
        foreach (SItemAlchemy Def in IGlobal.DataMgr.GetItemAlchemy().Values)
        {
            CAlchemyListCellData Data = new CAlchemyListCellData();
            Data.m_Def = Def;
            m_Grid.AddItem(Data, false);
        }
        m_Grid.UpdateAllCellData();
    }

    /// <summary>Puts Item in (bTooltip: it came from a tooltip button, which then closes).</summary>
    public void SetItem(CItem Item, bool bTooltip)
    {
        if (m_Item != null)
            m_Item.SetLock(false, true);
        m_Item = Item;
        if (m_Icon == null && m_ItemPos != null)
            m_Icon = Global.WindowMgr.CreateItemIcon2D(m_ItemPos, this).GetComponent<CItemIcon2D>();
        if (m_Icon != null)
        {
            if (Item != null) m_Icon.BindItem(Item, true);
            else m_Icon.Reset(true);
        }
        if (bTooltip)
            Global.ItemMgr.HideToolTip();
        // the rows mark the recipe of the item put in
        if (m_Grid != null)
            m_Grid.UpdateAllCellData();
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        SetItem(null, false);
    }

    /// <summary>The alchemy button: asks to exchange the item put in (ANS_ALCHEMY_ITEM brings the result).</summary>
    public void OnBtnAlchemy()
    {
        if (m_Item == null)
            return;
        if (Global.NetworkMgr.ReqAlchemyItem(m_Item.m_SlotPos))
        {
            m_Item.SetLock(true, true);
            SetItem(null, false);
        }
    }
}

/// <summary>Race change by an item: the player picks a race, the item is used on it.</summary>
public class CRaceChangeWindow : CWindow
{
    public UILabel m_ItemName;
    CItem m_Item;

    public void SetItem(CItem Item)
    {
        m_Item = Item;
        if (m_ItemName != null && Item != null && Item.ItemDef.HasValue)
            m_ItemName.text = IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId);
    }

    /// <summary>A race button (its index is the race).</summary>
    public void OnSelectRace(GameObject Button)
    {
        if (m_Item == null || Global.HERO == null)
            return;
        byte Race = 0;
        byte.TryParse(Button.name.Substring(Button.name.Length - 1), out Race);
        Global.NetworkMgr.ReqUpdateCharacterStatus((ulong)m_Item.m_SlotPos, null, Race, 0, Global.HERO.ObjectInfo.m_Gender, 0);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWID_RACE_CHG);
    }

    public void OnClose()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWID_RACE_CHG);
    }
}

/// <summary>Country select: the player picks a country; the callback gets (ok, country id).</summary>
public class CCountrySelectWindow : CWindow
{
    public GameObject m_CloseBtn;
    Action<bool, ushort> m_CallBack;
    ushort m_Country;

    public void SetCloseBtn(bool bShow)
    {
        if (m_CloseBtn != null)
            m_CloseBtn.SetActive(bShow);
    }

    public void SetCallBack(Action<bool, ushort> CallBack)
    {
        m_CallBack = CallBack;
    }

    /// <summary>A country button (its name ends with the country id).</summary>
    public void OnSelectCountry(GameObject Button)
    {
        int Start = Button.name.LastIndexOf('_') + 1;
        ushort.TryParse(Button.name.Substring(Start), out m_Country);
    }

    public void OnOk()
    {
        Finish(m_Country != 0);
    }

    public void OnClose()
    {
        Finish(false);
    }

    void Finish(bool bOk)
    {
        Action<bool, ushort> CallBack = m_CallBack;
        m_CallBack = null;
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWID_COUNTRY_SELECT);
        if (CallBack != null)
            CallBack(bOk, m_Country);
    }
}

/// <summary>Effects over the UI: the work effect before a craft and the slot success effect.</summary>
public class CDirectorWindow : CWindow
{
    public GameObject m_WorkEffect;
    public GameObject m_SuccessEffect;

    /// <summary>Plays the work effect over Parent, then calls End after Time seconds.</summary>
    public void ShowWorkEffectFX2(GameObject Parent, Action End, float Time)
    {
        SetActiveWindow(true);
        if (m_WorkEffect != null)
            m_WorkEffect.SetActive(true);
        StartCoroutine(Co_End(m_WorkEffect, End, Time));
    }

    /// <summary>Plays the success effect at Slot (offset by Offset), then calls End.</summary>
    public void ShowSlotSuccessEffect(GameObject Parent, Transform Slot, Vector3 Offset, Action End)
    {
        SetActiveWindow(true);
        if (m_SuccessEffect != null)
        {
            m_SuccessEffect.transform.position = Slot.position + Offset;
            m_SuccessEffect.SetActive(true);
        }
        StartCoroutine(Co_End(m_SuccessEffect, End, 1f));
    }

    IEnumerator Co_End(GameObject Effect, Action End, float Time)
    {
        yield return new WaitForSeconds(Time);
        if (Effect != null)
            Effect.SetActive(false);
        if (End != null)
            End();
    }
}

/// <summary>
/// The short text tooltip (an item, point or booty description): shown for a while, or until
/// the next one.
/// </summary>
public class CGameToolTip : CWindow
{
    public UILabel m_Text;
    public UISprite m_Icon;
    public float m_DefaultTime = 3f;

    public static CGameToolTip Show(string Text) { return Show(Text, 0u, 0f); }
    public static CGameToolTip Show(string Text, float Time) { return Show(Text, 0u, Time); }
    public static CGameToolTip Show(string Text, uint IconId) { return Show(Text, IconId, 0f); }

    /// <summary>bStay keeps it until it is clicked.</summary>
    public static CGameToolTip Show(string Text, bool bStay)
    {
        return Show(Text, 0u, bStay ? float.MaxValue : 0f);
    }

    public static CGameToolTip Show(string Text, uint IconId, float Time)
    {
        CGameToolTip Tip = Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GAME_TOOLTIP);
        if (Tip == null)
            return null;
        Tip.SetText(Text, IconId, (Time > 0f) ? Time : Tip.m_DefaultTime);
        return Tip;
    }

    void SetText(string Text, uint IconId, float Time)
    {
        if (m_Text != null)
            m_Text.text = Text;
        if (m_Icon != null)
        {
            m_Icon.gameObject.SetActive(IconId != 0);
            if (IconId != 0)
                IGlobal.DataMgr.SetAtlasSprite(IconId, m_Icon);
        }
        SetActiveWindow(true);
        StopAllCoroutines();
        if (Time < float.MaxValue)
            StartCoroutine(Co_Hide(Time));
    }

    IEnumerator Co_Hide(float Time)
    {
        yield return new WaitForSeconds(Time);
        OnClose();
    }

    public void OnClose()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GAME_TOOLTIP);
    }
}

/// <summary>The growth-plan page of the cash shop: its products and purchase state.</summary>
public class CGrowthPlanWindow : CWindow
{
    public UILabel m_StateLabel;
    PacketDataDef.CASHSHOPITEM[] m_Items;

    public void AnsCashItemList(PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        m_Items = CashItem;
        SetActiveWindow(true);
        UpdateCashAchieveList();
    }

    public void CompleteBuy(uint InitTime)
    {
        UpdateCashAchieveList();
    }

    /// <summary>Shows how many products of the plan are on offer.</summary>
    public void UpdateCashAchieveList()
    {
        if (m_StateLabel != null)
            m_StateLabel.text = (m_Items == null) ? "0" : m_Items.Length.ToString();
    }
}

/// <summary>A skill of the hero's class on the skills page: its level (0: not learnt).</summary>
public class CSkillLearnCellData : IReuseCellData
{
    public SSkillDEF m_SkillDef;
    public byte m_Lev;
    public bool m_Select;
    public CSkilllearnWindow m_Win;
    public int Index { get; set; }
}

/// <summary>A skill row of the skills page; a click chooses it for the Learn button.</summary>
public class CSkillLearnCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_LevLabel;
    public UISprite m_Select;

    CSkillLearnCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CSkillLearnCellData;
        if (m_Data == null)
            return;
        m_NameLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(CSkilllearnWindow.TEXT_SKILL), m_Data.m_SkillDef.Id);
        m_LevLabel.text = m_Data.m_Lev > 0 ? string.Format(IGlobal.DataMgr.GetInterFaceText(241), m_Data.m_Lev) : IGlobal.DataMgr.GetInterFaceText(CSkilllearnWindow.TEXT_NOT_LEARNT);
        GlobalUtill.GameObjectActive(m_Select.gameObject, m_Data.m_Select);
    }

    public void OnClick()
    {
        if (m_Data != null && m_Data.m_Win != null)
            m_Data.m_Win.SelectSkill(m_Data.m_SkillDef.Id);
    }
}

/// <summary>
/// The skills page of the hero menu: the skills of the hero's class with their levels. Learn shows
/// the built-in confirmation panel with the chosen skill's next level and its price (skilllearn
/// Money a level); its OK learns or raises the skill through the server.
/// </summary>
public class CSkilllearnWindow : CWindow
{
    public const uint TEXT_SKILL = 3250;        // "Skill {0}"
    public const uint TEXT_NOT_LEARNT = 3251;   // "Not learnt"
    const uint TEXT_LEARN = 3252;               // "Skill {0}: Lv.{1} for {2:n0} gold"

    public GameObject m_SkillBuiltIn;       // the built-in skill confirmation panel
    public UILabel m_BuiltInLabel;          // what its OK learns, and the price
    public UIReuseGrid m_SkillGrid;
    public UIButton m_LearnButton;
    ushort m_SelectId;

    protected override void InitWindow()
    {
        m_SkillGrid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateSkillList();
    }

    /// <summary>Lists the class's skills (again after a skill was learnt); the first is chosen until another is.</summary>
    public void UpdateSkillList()
    {
        List<SSkillLearnList> List;
        Global.SkillMgr.GetSkillLearnList(out List);
        if (m_SelectId == 0 && List.Count > 0)
            m_SelectId = List[0].m_SkillDef.Value.Id;
        m_SkillGrid.ClearItem(false);
        foreach (SSkillLearnList Entry in List)
        {
            CSkill Skill = Global.SkillMgr.GetHeroSkillLearnList(Entry.m_SkillDef.Value.Id);
            CSkillLearnCellData Cell = new CSkillLearnCellData();
            Cell.m_SkillDef = Entry.m_SkillDef.Value;
            Cell.m_Lev = Skill != null ? Skill.m_Lev : (byte)0;
            Cell.m_Select = Cell.m_SkillDef.Id == m_SelectId;
            Cell.m_Win = this;
            m_SkillGrid.AddItem(Cell, false);
        }
        m_SkillGrid.UpdateAllCellData();
    }

    public void SelectSkill(ushort SkillId)
    {
        m_SelectId = SkillId;
        UpdateSkillList();
    }

    /// <summary>Learn: the confirmation panel shows the chosen skill's next level and its price.</summary>
    public void OnBtnLearn()
    {
        SSkillLearn? Learn = IGlobal.DataMgr.GetSkillLearn(m_SelectId);
        if (Learn.HasValue == false || m_SkillBuiltIn == null)
            return;
        CSkill Skill = Global.SkillMgr.GetHeroSkillLearnList(m_SelectId);
        int Lev = (Skill != null ? Skill.m_Lev : 0) + 1;
        m_BuiltInLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_LEARN), m_SelectId, Lev, (long)Learn.Value.Money * Lev);
        m_SkillBuiltIn.SetActive(true);
    }

    /// <summary>The confirmation's OK: the chosen skill is learnt or raised (ANS_LEARN_SKILL redraws the page).</summary>
    public void OnBtnBuiltinOk()
    {
        if (m_SkillBuiltIn != null)
            m_SkillBuiltIn.SetActive(false);
        if (m_SelectId != 0)
            Global.NetworkMgr.ReqLearnSkill(m_SelectId);
    }

    public bool EnableGuide(EGUIDE_STEP Step, MonoBehaviour Target, string FunctionName, out UIWidget widget, out GameObject go)
    {
        return CGuideHook.Add(m_LearnButton, Target, FunctionName, out go, out widget);
    }
}

/// <summary>
/// A workshop section (enhance, reforge, polishing, descent, ...): the item placed in it, and (Craft,
/// Descent) the material put in, chosen from the bag items listed under m_ListRoot: a listed item's
/// click opens its tooltip of the type ListTip names, whose buttons put it in or take it out.
/// </summary>
public class CWorkshopPanel : CWindow
{
    public GameObject m_ItemPos;
    public GameObject m_ListRoot;
    protected CItem m_Item;
    protected CItem m_Material;
    CItemIcon2D m_Icon;
    List<CItemIcon2D> m_List = new List<CItemIcon2D>();

    public CItem Item { get { return m_Item; } }

    /// <summary>The slot of the material put in; SLOT_TOTAL_CNT when none is.</summary>
    public ushort MaterialPos { get { return m_Material != null ? m_Material.m_SlotPos : (ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT; } }

    public virtual void SetItem(CItem Item)
    {
        m_Item = Item;
        if (m_Icon == null && m_ItemPos != null)
            m_Icon = Global.WindowMgr.CreateItemIcon2D(m_ItemPos, this).GetComponent<CItemIcon2D>();
        if (m_Icon != null)
        {
            if (Item != null) m_Icon.BindItem(Item, true);
            else m_Icon.Reset(true);
        }
        // a material the work spent is gone from its slot
        if (m_Material != null && Global.ItemMgr.FindItem(m_Material.m_SlotPos) != m_Material)
            m_Material = null;
        UpdateList();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateList();
    }

    /// <summary>The tooltip a bag item of the list opens; null: the section does not list it.</summary>
    protected virtual EITEM_TOOL_TIP_TYPE? ListTip(CItem Item) { return null; }

    /// <summary>Lists the bag items ListTip names a tooltip for, the material put in selected.</summary>
    protected void UpdateList()
    {
        if (m_ListRoot == null)
            return;
        for (int i = 0; i < m_List.Count; ++i)
            Destroy(m_List[i].gameObject);
        m_List.Clear();
        for (ushort Slot = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; Slot < (ushort)EITEM_SLOT_POS.SLOT_TOTAL_INVEN; ++Slot)
        {
            CItem Bag = Global.ItemMgr.FindItem(Slot);
            if (Bag == null || Bag.ItemDef.HasValue == false || ListTip(Bag) == null)
                continue;
            CItemIcon2D Icon = Global.WindowMgr.CreateItemIcon2D(m_ListRoot, this).GetComponent<CItemIcon2D>();
            Icon.BindItem(Bag, true);
            Icon.SetSelect(Bag == m_Material);
            m_List.Add(Icon);
        }
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        CItemIcon2D Listed = Icon as CItemIcon2D;
        if (Listed != null && m_List.Contains(Listed))
            Global.ItemMgr.ShowToolTip(Listed.m_Item, ListTip(Listed.m_Item).Value);
        else
            SetItem(null);
    }
}

/// <summary>Crafting into sockets: the craft material attached from its tooltip.</summary>
public class CWorkshopCraftPanel : CWorkshopPanel
{
    public CItem Material { get { return m_Material; } }

    public void ToolTipAttach(ref CItem Item)
    {
        m_Material = Item;
        UpdateList();
        Global.ItemMgr.HideToolTip();
    }

    public void ToolTipDetach(ref CItem Item)
    {
        if (m_Material == Item)
            m_Material = null;
        UpdateList();
        Global.ItemMgr.HideToolTip();
    }

    /// <summary>The materials the item's craft sockets take (its SItemCraftPrice rows): Attach, or Detach for the one put in.</summary>
    protected override EITEM_TOOL_TIP_TYPE? ListTip(CItem Item)
    {
        List<SItemCraftPrice> Rows = m_Item == null ? null : IGlobal.DataMgr.GetItemCraftPriceList(m_Item.ItemDef.Value.CraftId);
        if (Rows == null || Rows.Exists(Row => Row.ItemId == Item.m_ItemDefID) == false)
            return null;
        return Item == m_Material ? EITEM_TOOL_TIP_TYPE.ETT_CRAFT : EITEM_TOOL_TIP_TYPE.ETT_CRAFT_COSTUME;
    }

    /// <summary>The costume-craft tooltip action: the item becomes the craft target.</summary>
    public void SetToolTipAction(CItem Item)
    {
        SetItem(Item);
        Global.ItemMgr.HideToolTip();
    }
}

/// <summary>Costume craft: the kits the costume's sockets take, put in (ETT_CRAFT_KIT Attach) and taken out (ETT_CRAFT_COSKIT Detach) from their tooltips.</summary>
public class CWorkshopCraftCosPanel : CWorkshopCraftPanel
{
    protected override EITEM_TOOL_TIP_TYPE? ListTip(CItem Item)
    {
        if (base.ListTip(Item) == null)
            return null;
        return Item == m_Material ? EITEM_TOOL_TIP_TYPE.ETT_CRAFT_COSKIT : EITEM_TOOL_TIP_TYPE.ETT_CRAFT_KIT;
    }
}

/// <summary>
/// Decompose: the item put in, what it may give (its SItemDecompose rows as CDecomposeResultData in
/// m_ResultGrid), and the request that breaks it down (the workshop's work button).
/// </summary>
public class CWorkshopDecomposePanel : CWorkshopPanel
{
    public UIReuseGrid m_ResultGrid;

    public override void SetItem(CItem Item)
    {
        base.SetItem(Item);
        m_ResultGrid.ClearItem(false);
        List<SItemDecompose> Results = Item == null ? null : IGlobal.DataMgr.GetItemDecomposeList(Item.ItemDef.Value.DecomposeId);
        if (Results != null)
        {
            foreach (SItemDecompose Row in Results)
            {
                CDecomposeResultData Data = new CDecomposeResultData();
                Data.m_RewardType = Row.RewardType;
                Data.m_RewardId = Row.RewardId;
                Data.m_MinAmount = Row.MinAmount;
                Data.m_MaxAmount = Row.MaxAmount;
                m_ResultGrid.AddItem(Data, false);
            }
        }
        m_ResultGrid.UpdateAllCellData();
    }

    /// <summary>Asks to decompose the item put in (ANS_DECOMPOSE_ITEM brings what it gave).</summary>
    public void Work()
    {
        if (m_Item == null)
            return;
        if (Global.NetworkMgr.ReqDecomposeItem(m_Item.m_SlotPos))
        {
            m_Item.SetLock(true, true);
            SetItem(null);
        }
    }
}

/// <summary>Descent: the item to raise and the material item it devours.</summary>
public class CWorkshopDescentPanel : CWorkshopPanel
{
    public bool IsDescentItem(CItem Item) { return Item != null && m_Item == Item; }
    public bool IsMaterialItem(CItem Item) { return Item != null && m_Material == Item; }

    public void SetDescentItem(CItem Item)
    {
        if (m_Material == Item) m_Material = null;
        SetItem(Item);
        Global.ItemMgr.HideToolTip();
    }

    public void SetMaterialItem(CItem Item)
    {
        if (m_Item == Item) SetItem(null);
        m_Material = Item;
        UpdateList();
        Global.ItemMgr.HideToolTip();
    }

    /// <summary>
    /// The bag items with descent rows (of the kind of the item put in) that the tooltip offers as the
    /// material or the item: weapons, armor and accessories but rings.
    /// </summary>
    protected override EITEM_TOOL_TIP_TYPE? ListTip(CItem Item)
    {
        EITEM_TYPE Type = (EITEM_TYPE)Item.ItemDef.Value.Type;
        bool bKind = Type == EITEM_TYPE.ITEM_TYPE_WEAPON || Type == EITEM_TYPE.ITEM_TYPE_ARMOR
            || (Type == EITEM_TYPE.ITEM_TYPE_ACC && Item.ItemDef.Value.SubType != (ushort)EITEM_SUBTYPE.EMON_RING);
        if (bKind == false || Item == m_Item || Item.ItemDef.Value.EnhanceId == 0 || (m_Item != null && Item.m_ItemDefID != m_Item.m_ItemDefID))
            return null;
        return EITEM_TOOL_TIP_TYPE.ETT_EQUIP_UNLECK;
    }
}

/// <summary>
/// The item workshop: one section shown at a time (OnSet*), the item handed to it by SetItem.
/// </summary>
public class CItemWorkshopWindow : CWindow
{
    public CWorkshopPanel Enhanced;
    public CWorkshopPanel Reforge;
    public CWorkshopCraftPanel Craft;
    public CWorkshopCraftPanel CraftCos;
    public CWorkshopCraftPanel m_CraftCostumeWindow;
    public CWorkshopPanel Polishing;
    public CWorkshopDecomposePanel Decompose;
    public CWorkshopDescentPanel Descent;
    public CExtractWindow Extract;
    public UIButton m_WorkButton;

    CWindow m_Current;

    void Show(CWindow Panel)
    {
        CWindow[] All = { Enhanced, Reforge, Craft, CraftCos, m_CraftCostumeWindow, Polishing, Decompose, Descent, Extract };
        for (int i = 0; i < All.Length; ++i)
        {
            if (All[i] != null)
                All[i].SetActiveWindow(All[i] == Panel);
        }
        m_Current = Panel;
    }

    public void OnSetEnhanced() { Show(Enhanced); }
    public void OnSetReforge() { Show(Reforge); }
    public void OnSetCraft() { Show(Craft); }
    public void OnSetCraftCostume() { Show(m_CraftCostumeWindow != null ? m_CraftCostumeWindow : CraftCos); }
    public void OnSetPolishing() { Show(Polishing); }
    public void OnSetDecompose() { Show(Decompose); }
    public void OnSetDescent() { Show(Descent); }
    public void OnSetExtract() { Show(Extract); }

    /// <summary>
    /// The work button: the section shown does its work (enhance, reforge, craft, costume craft (a craft
    /// with the kit put in), polishing, descent, decompose, extract); one of the first six with no item
    /// put in asks for one.
    /// </summary>
    public void OnBtnWork()
    {
        CWorkshopPanel Panel = m_Current as CWorkshopPanel;
        uint Choose = Panel == null ? 0u : Panel == Enhanced ? 3120u : Panel == Reforge ? 3121u : Panel == Craft || Panel == CraftCos ? 232u
            : Panel == Polishing ? 3122u : Panel == Descent ? 3123u : 0u;
        if (Choose != 0 && Panel.Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(Choose));
            return;
        }
        // the item stays put in: the answer (ANS_ENHANCE_ITEM, ...) hands it back changed
        bool bSent = false;
        if (Choose != 0 && Panel == Enhanced)
            bSent = Global.NetworkMgr.ReqEnhanceItem(Panel.Item.m_SlotPos);
        else if (Choose != 0 && Panel == Reforge)
            bSent = Global.NetworkMgr.ReqReforgeItem(Panel.Item.m_SlotPos);
        else if (Choose != 0 && (Panel == Craft || Panel == CraftCos))
            bSent = Global.NetworkMgr.ReqCraftItem(Panel.Item.m_SlotPos, Panel.MaterialPos);
        else if (Choose != 0 && Panel == Polishing)
            bSent = Global.NetworkMgr.ReqPolishingItem(Panel.Item.m_SlotPos);
        else if (Choose != 0 && Panel == Descent)
            bSent = Global.NetworkMgr.ReqDescentItem(Panel.Item.m_SlotPos, Descent.MaterialPos);
        else if (m_Current != null && m_Current == Decompose)
            Decompose.Work();
        else if (m_Current != null && m_Current == Extract)
            Extract.OnBtnExtract();
        if (bSent)
            Panel.Item.SetLock(true, true);
    }

    /// <summary>Hands the item to the section shown.</summary>
    public void SetItem(CItem Item)
    {
        CWorkshopPanel Panel = m_Current as CWorkshopPanel;
        if (Panel != null)
            Panel.SetItem(Item);
        else if (m_Current == Extract && Extract != null)
            Extract.SetItem(Item);
        Global.ItemMgr.HideToolTip();
    }

    public void EnableGuide(EGUIDE_STEP Step, MonoBehaviour Target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        CGuideHook.Add(m_WorkButton, Target, FunctionName, out go, out widget);
    }

    public void DisableGuide(EGUIDE_STEP Step)
    {
        CGuideHook.Remove(m_WorkButton);
    }
}

/// <summary>Wings: the tab shown (wing or wing costume).</summary>
public class CWingWindow : CWindow
{
    public EWING_TAB_KIND WingTab = EWING_TAB_KIND.WING_NORMAL;
    public UIButton m_GuideButton;

    public void OnTabWing() { WingTab = EWING_TAB_KIND.WING_NORMAL; }
    public void OnTabCostume() { WingTab = EWING_TAB_KIND.WING_COSTUME; }

    public void EnableGuide(EGUIDE_STEP Step, MonoBehaviour Target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        CGuideHook.Add(m_GuideButton, Target, FunctionName, out go, out widget);
    }

    public void DisableGuide(EGUIDE_STEP Step)
    {
        CGuideHook.Remove(m_GuideButton);
    }
}

/// <summary>Level stars of the monster-collection level-up popup.</summary>
public class CStartLevel : MonoBehaviour
{
    public UISprite[] m_Stars;
    public UILabel m_Label;
    int m_MaxLevel;

    /// <summary>Shows as many star slots as the maximum level.</summary>
    public void SetMaxLevel(int MaxLevel)
    {
        m_MaxLevel = MaxLevel;
        if (m_Stars == null)
            return;
        for (int i = 0; i < m_Stars.Length; ++i)
            m_Stars[i].gameObject.SetActive(i < MaxLevel);
    }

    /// <summary>Lights the stars up to Level.</summary>
    public void SetLevel(int Level)
    {
        if (m_Stars != null)
        {
            for (int i = 0; i < m_Stars.Length; ++i)
                m_Stars[i].enabled = i < Level;
        }
        if (m_Label != null)
            m_Label.text = string.Format("{0} / {1}", Mathf.Min(Level, m_MaxLevel), m_MaxLevel);
    }
}

/// <summary>
/// Astra (summon) collection: one astra of each group (the held one, else the group's first) in
/// the list; a click shows it in the detail popup (CAstraToolTip), from which a held astra can be
/// registered (equipped) through the server.
/// </summary>
public class CAstraWindow : CWindow
{
    public GameObject m_Popup;              // the astra detail popup (CAstraToolTip)
    public CAstraToolTip m_ToolTip;
    public UIReuseGrid m_Grid;
    public UIButton m_GuideButton;
    ushort m_EquipId;                       // the astra registered now

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive == false)
            return;
        ClosePopup();
        m_Grid.ClearItem(false);
        Dictionary<ushort, List<SBootyDEF>> Groups;
        IGlobal.DataMgr.GetBootyAstraDic(out Groups);
        if (Groups != null)
        {
            foreach (List<SBootyDEF> Group in Groups.Values)
            {
                CAstraCellData Cell = new CAstraCellData();
                Cell.m_Win = this;
                int Held = Group.FindIndex(x => Global.BootyMgr.GetBootyCount(x.Id) > 0);
                Cell.m_Def = Group[Held < 0 ? 0 : Held];
                m_Grid.AddItem(Cell, false);
            }
        }
        m_Grid.UpdateAllCellData();
    }

    public void ShowToolTip(SBootyDEF? Def)
    {
        if (m_Popup != null)
            m_Popup.SetActive(true);
        m_ToolTip.show(Def, this);
    }

    /// <summary>An astra can be equipped when it is held and not the one equipped.</summary>
    public bool IsTryEquip(ushort BootyId)
    {
        return BootyId != m_EquipId && Global.BootyMgr.GetBootyCount(BootyId) > 0;
    }

    public void TryEquipAstra(ushort BootyId)
    {
        if (IsTryEquip(BootyId) == false || Global.NetworkMgr.IsNetLock())
            return;
        Global.NetworkMgr.ReqRegisterTransform(BootyId);
    }

    public void ClosePopup()
    {
        if (m_Popup != null)
            m_Popup.SetActive(false);
    }

    public void EnableGuide(EGUIDE_STEP Step, MonoBehaviour Target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        CGuideHook.Add(m_GuideButton, Target, FunctionName, out go, out widget);
    }

    public void DisableGuide(EGUIDE_STEP Step)
    {
        CGuideHook.Remove(m_GuideButton);
    }
}

/// <summary>The hero's status page of the hero menu: level, HP and MP, gear score.</summary>
public class CHeroStatusWindow : CWindow
{
    public UILabel m_StatusLabel;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            SetStatus();
    }

    /// <summary>Redraws the hero's values (after a level, stat or speed change).</summary>
    public void SetStatus()
    {
        if (Global.HERO == null || m_StatusLabel == null)
            return;
        m_StatusLabel.text = string.Format("Lv {0}  HP {1}/{2}  MP {3}/{4}", Global.HERO.ObjectInfo.m_Lev,
            Global.HERO.ObjectStatus.m_HP, Global.HERO.ObjectStatus.m_MaxHP, Global.HERO.ObjectStatus.m_MP, Global.HERO.ObjectStatus.m_MaxMP);
    }
}

/// <summary>
/// The ranking page: the hero's rank and the pages of ranking rows the server sends.
/// </summary>
public class CRankWindow : CWindow
{
    public UILabel m_MyRankLabel;
    public UILabel m_RankListLabel;

    public uint CurPage;
    public uint PageSize;
    public bool IsEndPage;

    System.Collections.Generic.List<string> m_Rows = new System.Collections.Generic.List<string>();

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            m_Rows.Clear();
            CurPage = 0;
            IsEndPage = false;
            // the first page; its answer stops the waiting window and fills the labels
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
            if (!Global.NetworkMgr.ReqCharacterRankingList(0, 0))
                Global.WindowMgr.WaitingWindow.Stop(0f);
        }
    }

    public void SetMyRank(uint Rank)
    {
        if (m_MyRankLabel != null)
            m_MyRankLabel.text = (Rank == 0) ? "-" : Rank.ToString();
    }

    public void AddRank(PacketDataDef.CHARACTERRANKING Info)
    {
        m_Rows.Add(string.Format("{0}. {1} Lv{2} {3:n0}", Info.Rank, Info.szName, Info.Lev, Info.GearScore));
    }

    public void AddRankByBattle(PacketDataDef.CHARACTERBATTLESCORERANKING Info)
    {
        m_Rows.Add(string.Format("{0}. {1} Lv{2} {3:n0}", Info.Rank, Info.szName, Info.Lev, Info.Score));
    }

    public void AddRankByIndun(PacketDataDef.CHARACTERINDUNCLEARRANKING Info)
    {
        System.TimeSpan Time = System.TimeSpan.FromSeconds(Info.ClearTime);
        m_Rows.Add(string.Format("{0}. {1} Lv{2} {3:00}:{4:00}", Info.Rank, Info.szName, Info.Lev, (int)Time.TotalMinutes, Time.Seconds));
    }

    public void UpdateRankUI()
    {
        if (m_RankListLabel != null)
            m_RankListLabel.text = string.Join("\n", m_Rows.ToArray());
    }
}

/// <summary>
/// The mail box page of the hero menu: a row per mail of Global.MailMgr, newest first (a click
/// opens it); the mail opened with its text and attachments; its buttons take the attachments
/// into the bag and delete it, and Clear deletes the read mails without attachments. Each
/// request runs the waiting window until its answer redraws the page.
/// </summary>
public class CMailBoxWindow : CWindow
{
    public UIReuseGrid m_Grid;
    public UILabel m_MailCountLabel;
    public UILabel m_MailTextLabel;
    public GameObject m_GetItemBtn;
    public GameObject m_DeleteBtn;

    ulong m_OpenIdx;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            m_OpenIdx = 0;
            UpdateMailList();
            Request(() => Global.NetworkMgr.ReqPostList());
        }
    }

    static void Request(Func<bool> Send)
    {
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        if (!Send())
            Global.WindowMgr.WaitingWindow.Stop(0f);
    }

    /// <summary>A row was clicked: the mail opens (and counts as read).</summary>
    public void OnOpenMail(CMailData Mail)
    {
        m_OpenIdx = Mail.Idx;
        Request(() => Global.NetworkMgr.ReqPost(PacketDef.EPAKCETCMD.REQ_POSTINFO, Mail.Idx));
    }

    public void OnGetItem()
    {
        Request(() => Global.NetworkMgr.ReqPost(PacketDef.EPAKCETCMD.REQ_GETPOSTITEM, m_OpenIdx));
    }

    public void OnDelete()
    {
        Request(() => Global.NetworkMgr.ReqPost(PacketDef.EPAKCETCMD.REQ_DELETEPOST, m_OpenIdx));
    }

    public void OnClear()
    {
        Request(() => Global.NetworkMgr.ReqPostList(true));
    }

    /// <summary>Redraws the page after the mail packets changed the mail box.</summary>
    public void UpdateMailList()
    {
        System.Collections.Generic.List<CMailData> Mails = Global.MailMgr.GetMailList();
        if (m_Grid != null)
        {
            m_Grid.InitData();
            m_Grid.ClearItem(false);
            foreach (CMailData Mail in Mails)
                m_Grid.AddItem(Mail);
            m_Grid.UpdateAllCellData();
        }
        if (m_MailCountLabel != null)
            m_MailCountLabel.text = string.Format("{0} / {1}", Global.MailMgr.NewCount, Mails.Count);

        CMailData Open = Global.MailMgr.GetMail(m_OpenIdx);
        if (Open == null || Open.Contents == null)
            Open = null;
        StringBuilder Text = new StringBuilder();
        if (Open != null)
        {
            Text.AppendFormat("{0} - {1}", Open.Info.szTitle, Open.Info.szSender);
            if (Open.Contents.Length > 0)
                Text.Append('\n').Append(Open.Contents);
            foreach (PacketDataDef.ITEM_INFO Item in Open.Items ?? new PacketDataDef.ITEM_INFO[0])
                Text.Append('\n').AppendFormat("{0} x{1}", CPopupBox.ItemName(Item.ItemId), Item.Amount);
            foreach (PacketDataDef.POINT_INFO Point in Open.Points ?? new PacketDataDef.POINT_INFO[0])
                Text.Append('\n').AppendFormat("{0} x{1:N0}", CPopupBox.PointName((EPOINT_TYPE)Point.Type), Point.Balance);
            foreach (PacketDataDef.BOOTY_INFO Booty in Open.Booty ?? new PacketDataDef.BOOTY_INFO[0])
                Text.Append('\n').AppendFormat("{0} x{1}", CPopupBox.BootyName(Booty.BootyId), Booty.Amount);
        }
        if (m_MailTextLabel != null)
            m_MailTextLabel.text = Text.ToString();
        GlobalUtill.GameObjectActive(m_GetItemBtn, Open != null && Open.HasItem);
        GlobalUtill.GameObjectActive(m_DeleteBtn, Open != null && !Open.HasItem);
    }
}

/// <summary>A row of the mail box: a mail (unread marked *, attachments [+]); a click opens it.</summary>
public class CMailCell : UIReuseScrollViewCell
{
    public UILabel m_Label;

    public override void UpdateData(IReuseCellData CellData)
    {
        base.UpdateData(CellData);
        CMailData Mail = CellData as CMailData;
        if (Mail != null && m_Label != null)
            m_Label.text = string.Format("{0}{1} - {2}{3}", Mail.IsRead ? "" : "* ", Mail.Info.szTitle, Mail.Info.szSender, Mail.HasItem ? " [+]" : "");
    }

    public void OnClick()
    {
        CMailBoxWindow Window = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MAILBOX);
        if (Window != null && m_CellData != null)
            Window.OnOpenMail(m_CellData as CMailData);
    }
}

/// <summary>
/// The territory page of the hero menu: a line per territory the territory manager keeps (its
/// grade of the table's grades, today's count, whether it runs, waits for its reward or can be
/// upgraded); the hero's level decides what can be upgraded.
/// </summary>
public class CTerritoryWindow : CWindow
{
    const uint TEXT_ROW = 942;          // "Territory {0}  Grade {1}/{2}  Today {3}"
    const uint TEXT_UPGRADE = 943;      // "Can be upgraded"
    const uint TEXT_RUNNING = 944;      // "In progress, {0:0}s left"
    const uint TEXT_REWARD = 945;       // "Reward waiting"

    public UILabel m_LevelLabel;
    public UIReuseGrid m_Grid;

    float m_NextRedraw;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateLevelUp();
    }

    /// <summary>While a territory runs, its time left counts down on the page (redrawn once a second).</summary>
    void Update()
    {
        if (Time.realtimeSinceStartup < m_NextRedraw || Global.TerritoryMgr.IsRunningTimer() == false)
            return;
        m_NextRedraw = Time.realtimeSinceStartup + 1f;
        UpdateList();
    }

    /// <summary>The hero levelled up or a territory changed: the level, the lines and the upgrade marks follow.</summary>
    public void UpdateLevelUp()
    {
        if (Global.HERO != null && m_LevelLabel != null)
            m_LevelLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), Global.HERO.ObjectInfo.m_Lev);
        UpdateList();
        Global.TerritoryMgr.CheckUpgradeNew();
    }

    /// <summary>A cell per territory with grades in the table: its line and its buttons.</summary>
    void UpdateList()
    {
        m_Grid.ClearItem(false);
        for (int i = 0; i < IGlobal.DataMgr.GetTerritoryMax(); i++)
        {
            PacketDataDef.CHARACTER_TERRITORY Row = Global.TerritoryMgr.Get((ushort)i).Value;
            int Max = IGlobal.DataMgr.GetTerritoryMax(Row.Type);
            if (Max == 0)
                continue;
            StringBuilder Str = new StringBuilder();
            Str.AppendFormat(IGlobal.DataMgr.GetInterFaceText(TEXT_ROW), Row.Type + 1, Row.Grade, Max, Row.Count);
            if (Row.State == 1)
                Str.Append("  ").AppendFormat(IGlobal.DataMgr.GetInterFaceText(TEXT_RUNNING), Row.LeftTime);
            else if (Row.State == 2)
                Str.Append("  ").Append(IGlobal.DataMgr.GetInterFaceText(TEXT_REWARD));
            else if (Global.HERO != null && Global.TerritoryMgr.IsUpGrade(Row.Type))
                Str.Append("  ").Append(IGlobal.DataMgr.GetInterFaceText(TEXT_UPGRADE));
            m_Grid.AddItem(new CTerritoryCellData { m_Type = Row.Type, m_Text = Str.ToString() });
        }
        m_Grid.UpdateAllCellData();
    }
}

/// <summary>A territory of the territory page: its line, and the buttons that start it, take its reward and upgrade it.</summary>
public class CTerritoryCell : UIReuseScrollViewCell
{
    public UILabel m_Label;

    CTerritoryCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        base.UpdateData(CellData);
        m_Data = CellData as CTerritoryCellData;
        if (m_Data != null)
            m_Label.text = m_Data.m_Text;
    }

    public void OnStartBtn() { Request(PacketDef.EPAKCETCMD.REQ_TERRITORY); }
    public void OnRewardBtn() { Request(PacketDef.EPAKCETCMD.REQ_TERRITORYREWARD); }
    public void OnUpgradeBtn() { Request(PacketDef.EPAKCETCMD.REQ_UPGRADETERRITORY); }

    /// <summary>Asks the server about this territory; the waiting cover stays up until the answer.</summary>
    void Request(PacketDef.EPAKCETCMD Cmd)
    {
        if (m_Data != null && Global.NetworkMgr.ReqTerritory(Cmd, m_Data.m_Type))
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
    }
}

public class CTerritoryCellData : IReuseCellData
{
    public ushort m_Type;
    public string m_Text;
    public int Index { get; set; }
}

/// <summary>A transform form the hero holds: a booty with a transformdef row at its level.</summary>
public class CTransformCellData : IReuseCellData
{
    public CBooty m_Booty;
    public int Index { get; set; }
}

/// <summary>A form of the transform page; a click registers it for the bottom bar's Transform button.</summary>
public class CTransformCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_LevLabel;

    CTransformCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CTransformCellData;
        if (m_Data == null)
            return;
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Booty.Def.Value.NameId);
        m_LevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), m_Data.m_Booty.GetLevel());
    }

    public void OnClick()
    {
        if (m_Data != null && Global.NetworkMgr.IsNetLock(ENET_LOCK.TRANSFORM) == false)
            Global.NetworkMgr.ReqRegisterTransform(m_Data.m_Booty.m_BootyId);
    }
}

/// <summary>
/// The transform page: the registered form, and the forms the hero holds (booty with transform
/// data at its level), one of which a click registers (ANS_REGISTERTRANSFORM redraws the page).
/// </summary>
public class CTransformWindow : CWindow
{
    const uint TEXT_NONE = 3253;            // "No form is registered."
    const uint TEXT_REGISTERED = 3254;      // "Registered form: {0} Lv.{1}"

    public UILabel m_TransformLabel;
    public UIReuseGrid m_FormGrid;

    protected override void InitWindow()
    {
        m_FormGrid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UIReset();
    }

    /// <summary>Redraws the page (after a transform was registered).</summary>
    public void UIReset()
    {
        if (m_TransformLabel == null || Global.HERO == null)
            return;
        SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(Global.HERO.ObjectInfo.m_TransformId);
        m_TransformLabel.text = Def.HasValue ? string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_REGISTERED), IGlobal.DataMgr.GetNameText(Def.Value.NameId), Global.HERO.ObjectInfo.m_TransformLev) : IGlobal.DataMgr.GetInterFaceText(TEXT_NONE);
        m_FormGrid.ClearItem(false);
        foreach (ushort Id in IGlobal.DataMgr.GetTransformDef().Keys)
        {
            CBooty Booty = Global.BootyMgr.GetBooty(Id);
            if (Booty == null || Booty.Def.HasValue == false || IGlobal.DataMgr.GetTransformDef(Id, Booty.GetLevel()).HasValue == false)
                continue;
            CTransformCellData Cell = new CTransformCellData();
            Cell.m_Booty = Booty;
            m_FormGrid.AddItem(Cell, false);
        }
        m_FormGrid.UpdateAllCellData();
    }
}

/// <summary>
/// A cash-shop cell: a product group (buy button), an event product or the event purchase count.
/// </summary>
public class CCashShopCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_InfoLabel;
    public CButtonControl m_BuyBtn;

    public CCashShopCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        base.UpdateData(CellData);
        m_Data = CellData as CCashShopCellData;
        UpdateCell();
    }

    /// <summary>Shows the cell's product, event or count.</summary>
    public void UpdateCell()
    {
        if (m_Data == null)
            return;
        switch (m_Data.m_eCellType)
        {
            case ECASHSHOP_CELL_TYPE.CST_CASH:
                {
                    CCashShopCellInfo Info = FirstProduct();
                    if (Info == null || Info.ProductData.HasValue == false)
                        return;
                    SetText(IGlobal.DataMgr.GetNameText(Info.ProductData.Value.NameId),
                            Info.ProductData.Value.LimitCount > 0 ? string.Format("{0} / {1}", Info.ShopItem.BuyCount, Info.ProductData.Value.LimitCount) : string.Empty);
                }
                break;
            case ECASHSHOP_CELL_TYPE.CST_CASH_EVENT:
                SetText(m_Data.m_EventInfo.HasValue ? m_Data.m_EventInfo.Value.EventId.ToString() : string.Empty, string.Empty);
                break;
            case ECASHSHOP_CELL_TYPE.CST_CASH_EVENT_COUNT:
                {
                    PacketDataDef.CASHSHOPITEMEVENT? Event = m_Data.m_Win.GetCashItemEvent();
                    SetText(string.Empty, Event.HasValue ? string.Format("{0} / {1}", Event.Value.Count, Event.Value.MaxCount) : string.Empty);
                }
                break;
        }
    }

    void SetText(string Name, string Info)
    {
        if (m_NameLabel != null) m_NameLabel.text = Name;
        if (m_InfoLabel != null) m_InfoLabel.text = Info;
    }

    CCashShopCellInfo FirstProduct()
    {
        return (m_Data.m_Product != null && m_Data.m_Product.Count > 0) ? m_Data.m_Product[0] : null;
    }

    /// <summary>After a purchase: true when this cell holds the product (its count is redrawn).</summary>
    public bool UpdateCashItemInfo(ushort ProductId)
    {
        if (m_Data == null || m_Data.m_Product == null)
            return false;
        for (int i = 0; i < m_Data.m_Product.Count; ++i)
        {
            CCashShopCellInfo Info = m_Data.m_Product[i];
            if (Info.ShopItem.ProductId != ProductId)
                continue;
            Info.ShopItem.BuyCount++;
            UpdateCell();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Buy: the confirm box shows the product, what it gives and its price; on buy a product
    /// priced in a game currency is bought from the server, and a product priced in cash (real
    /// money) goes to the store (billing answers later). A bag without room refuses first.
    /// </summary>
    public void OnBtnClick_()
    {
        if (m_Data == null || m_Data.m_eCellType != ECASHSHOP_CELL_TYPE.CST_CASH)
            return;
        CCashShopCellInfo Info = FirstProduct();
        if (Info == null || Info.ProductData.HasValue == false || Info.ProductItemData == null)
            return;
        if (Global.ItemMgr.CheckInvenforCashShop(Info.ProductItemData) == false)
            return;

        SCashProduct Product = Info.ProductData.Value;
        bool bStore = Product.PriceType == (byte)EPROPERTY_TYPE.POINT && Product.PriceId == (ushort)EPOINT_TYPE.CASH;
        List<SMsgCashShopBoxData> Goods = new List<SMsgCashShopBoxData>();
        for (int i = 0; i < Info.ProductItemData.Count; ++i)
        {
            SMsgCashShopBoxData Good;
            Good.Type = (EPROPERTY_TYPE)Info.ProductItemData[i].Type;
            Good.Id = Info.ProductItemData[i].Id;
            Good.Count = Info.ProductItemData[i].Amount;
            Goods.Add(Good);
        }
        // Only a store purchase can be withdrawn.
        Global.WindowMgr.CreateMsgCashShopBox(m_Data.m_Win, (ECASHSHOP_CATEGORY_TYPE)Info.ShopItem.Category, (EPROPERTY_TYPE)Product.PriceType,
            Product.PriceId, Product.Price, IGlobal.DataMgr.GetInterFaceText(926), IGlobal.DataMgr.GetNameText(Product.NameId), Goods,
            bStore == false, m_Data.m_Win.GetCashItemEvent(), b => { if (b) Buy(Info, bStore); });
    }

    void Buy(CCashShopCellInfo Info, bool bStore)
    {
        ushort ProductId = Info.ShopItem.ProductId;
        Global.CashShopMgr.ReqProductId = ProductId;
        Global.WindowMgr.WaitingWindow.Play(true, true);
        if (bStore == false)
        {
            if (Global.NetworkMgr.ReqBuyCashItem(ProductId, Info.ShopItem.Category) == false)
                Global.WindowMgr.WaitingWindow.Stop();
            return;
        }

        SCashPurchaseLogName? Code = IGlobal.DataMgr.GetCashPurchaslogName(ProductId);
        string Sku = string.Empty;
        if (Code != null)
            Sku = Application.platform == RuntimePlatform.IPhonePlayer ? Code.Value.iOSPurchseProductName : Code.Value.AdbrixAndroidName;
        Global.IAPManager.ReqPaymentPayload(Sku, ProductId);
    }
}
