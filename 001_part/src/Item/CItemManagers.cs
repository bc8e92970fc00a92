using System.Collections.Generic;
using PacketDataDef;

/// <summary>
/// One booty (collected monster or material) the hero holds: amount, level and exp.
/// </summary>
public class CBooty
{
    public ushort m_BootyId;
    public SBootyDEF? Def;
    short m_Amount;
    byte m_Level;
    uint m_Exp;

    public void Set(BOOTY_INFO Info)
    {
        m_BootyId = Info.BootyId;
        Def = IGlobal.DataMgr.GetBootyDef(Info.BootyId);
        m_Amount = (short)Info.Amount;
        m_Level = Info.Lev;
        m_Exp = Info.Exp;
    }

    public short GetAmount() { return m_Amount; }
    public byte GetLevel() { return m_Level; }
    public uint GetExp() { return m_Exp; }
}

/// <summary>
/// The hero's booty by id (Global.BootyMgr), kept from the server's BOOTY_INFO records.
/// </summary>
public class CBootyManager
{
    Dictionary<ushort, CBooty> m_Booty = new Dictionary<ushort, CBooty>();

    public void Init()
    {
        m_Booty.Clear();
    }

    /// <summary>Adds the booty or, when held, replaces its record (the server sends totals).</summary>
    public void AddBooty(BOOTY_INFO Info)
    {
        CBooty Booty;
        if (m_Booty.TryGetValue(Info.BootyId, out Booty) == false)
        {
            Booty = new CBooty();
            m_Booty.Add(Info.BootyId, Booty);
        }
        Booty.Set(Info);
    }

    public void UpdateBooty(BOOTY_INFO Info)
    {
        AddBooty(Info);
    }

    public void DeleteBooty(ushort BootyId)
    {
        m_Booty.Remove(BootyId);
    }

    public CBooty GetBooty(ushort BootyId)
    {
        CBooty Booty;
        m_Booty.TryGetValue(BootyId, out Booty);
        return Booty;
    }

    public int GetBootyCount(ushort BootyId)
    {
        CBooty Booty = GetBooty(BootyId);
        return (Booty == null) ? 0 : Booty.GetAmount();
    }

    /// <summary>
    /// The gain the record brings (new total minus what is held); with bNotice a positive gain
    /// is announced.
    /// </summary>
    public int NoticBootyCount(BOOTY_INFO Info, bool bNotice)
    {
        int Gain = Info.Amount - GetBootyCount(Info.BootyId);
        if (bNotice && Gain > 0)
        {
            SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(Info.BootyId);
            if (Def.HasValue)
                Global.NoticeMgr.AddPopUpNotice(string.Format("{0} x {1}", IGlobal.DataMgr.GetNameText(Def.Value.NameId), Gain));
        }
        return Gain;
    }

    /// <summary>The booty's name and description in the game tooltip.</summary>
    public void ShowToolTip(SBootyDEF? Def)
    {
        if (Def.HasValue == false)
            return;
        string Text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
        if (Def.Value.ToolTipId != 0)
            Text += "\n" + IGlobal.DataMgr.GetGameText(Def.Value.ToolTipId);
        CGameToolTip.Show(Text);
    }
}

/// <summary>
/// Quick slots (Global.SlotMgr): which item id each EQUICK_SLOT holds, as the server reports it
/// or the player registers it, and the cool time shown on the quick-slot icons.
/// </summary>
public class CSlotManager
{
    Dictionary<EQUICK_SLOT, ushort> m_Slot = new Dictionary<EQUICK_SLOT, ushort>();

    public void Init()
    {
        m_Slot.Clear();
    }

    public void AddQuitSlotItem(EQUICK_SLOT Slot, ushort ItemDefId)
    {
        if (ItemDefId == 0)
            m_Slot.Remove(Slot);
        else
            m_Slot[Slot] = ItemDefId;
    }

    public ushort GetQuitSlotItemID(EQUICK_SLOT Slot)
    {
        ushort Id;
        return m_Slot.TryGetValue(Slot, out Id) ? Id : (ushort)0;
    }

    public bool IsQuitSlotItem(EQUICK_SLOT Slot, ushort ItemDefId)
    {
        return ItemDefId != 0 && GetQuitSlotItemID(Slot) == ItemDefId;
    }

    public bool IsSetQuitSlotItem(EQUICK_SLOT Slot)
    {
        return GetQuitSlotItemID(Slot) != 0;
    }

    /// <summary>True when the slot's item is in the inventory and can be used.</summary>
    public bool IsQuitSlotUseItem(EQUICK_SLOT Slot)
    {
        ushort Id = GetQuitSlotItemID(Slot);
        return Id != 0 && Global.ItemMgr.GetItemCount_Inven(Id) > 0;
    }

    /// <summary>What the slot's item restores (its Value), 0 when none.</summary>
    public int GetQuitSlotUseItemPoint(EQUICK_SLOT Slot)
    {
        ushort Id = GetQuitSlotItemID(Slot);
        if (Id == 0)
            return 0;
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Id);
        return Def.HasValue ? (int)Def.Value.Value : 0;
    }

    /// <summary>A slot entry from the server.</summary>
    public void UpdateQuickSlot(QUICKSLOT_INFO Info)
    {
        AddQuitSlotItem((EQUICK_SLOT)Info.Pos, Info.Id);
    }

    public void UpdateQuickSlot(QUICKSLOT_INFO[] Infos)
    {
        if (Infos == null)
            return;
        for (int i = 0; i < Infos.Length; ++i)
            UpdateQuickSlot(Infos[i]);
    }

    /// <summary>
    /// Binds the bottom window to the quick slots: its skill icons to the hero's skills in the
    /// skill slots (EQUICK_SLOT 0, 1, ... below QUICK_HP), its potion slots to the HP and SP items.
    /// </summary>
    public void UpdateSkillUI()
    {
        CBottomWindow Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
        if (Bottom == null)
            return;
        for (int i = 0; i < Bottom.m_SkillIcon.Length && i < (int)EQUICK_SLOT.QUICK_HP; ++i)
        {
            ushort SkillId = GetQuitSlotItemID((EQUICK_SLOT)i);
            Bottom.BindSkill(SkillId != 0 ? Global.SkillMgr.GetHeroSkillLearnList(SkillId) : null, i);
        }
        EQUICK_SLOT[] Potions = { EQUICK_SLOT.QUICK_HP, EQUICK_SLOT.QUICK_SP };
        for (ushort i = 0; i < Potions.Length; ++i)
        {
            ushort Id = GetQuitSlotItemID(Potions[i]);
            if (Id != 0)
                Bottom.BindQuickItem(i, Id);
            else
                Bottom.UnBindQuickItem(i);
        }
    }

    /// <summary>Starts the item's cool time on the inventory items with that id.</summary>
    public void SetQuitSlotPostionCoolTime(ushort ItemDefId)
    {
        CItem Item = Global.ItemMgr.Find_Inven_DefID(ItemDefId);
        if (Item != null)
            Global.ItemMgr.SetItemCoolTimeGroup(ItemDefId, Item.ItemDef.Value.GroupId, Item.ItemDef.Value.CoolTime);
    }

    /// <summary>Starts the group cool time for every item of the group.</summary>
    public void SetQuitSlotPostionCoolTimeGroup(ushort GroupId)
    {
        if (GroupId == 0)
            return;
        foreach (KeyValuePair<EQUICK_SLOT, ushort> Pair in m_Slot)
        {
            SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Pair.Value);
            if (Def.HasValue && Def.Value.GroupId == GroupId)
            {
                Global.ItemMgr.SetItemCoolTimeGroup(Pair.Value, GroupId, Def.Value.CoolTime);
                return;
            }
        }
    }
}

/// <summary>
/// Cash shop state (Global.CashShopMgr): event purchase counts per category, the product being
/// bought, and the relay of shop replies to the open shop window.
/// </summary>
public class CCashShopManager
{
    Dictionary<ushort, CASHSHOPITEMEVENT> m_EventInfo = new Dictionary<ushort, CASHSHOPITEMEVENT>();

    /// <summary>The product a purchase is under way for (0: none).</summary>
    public ushort ReqProductId { get; set; }

    public void Init()
    {
        m_EventInfo.Clear();
        ReqProductId = 0;
    }

    public void SetCashItemEventInfo(CASHSHOPITEMEVENT[] Infos)
    {
        m_EventInfo.Clear();
        if (Infos == null)
            return;
        for (int i = 0; i < Infos.Length; ++i)
            m_EventInfo[Infos[i].Category] = Infos[i];
    }

    public CASHSHOPITEMEVENT? GetCashItemEventInfo(ushort Category)
    {
        CASHSHOPITEMEVENT Info;
        if (m_EventInfo.TryGetValue(Category, out Info))
            return Info;
        return null;
    }

    /// <summary>A purchase in the category counts towards its event total.</summary>
    public void CashItemEventUpdate(ushort Category)
    {
        CASHSHOPITEMEVENT Info;
        if (m_EventInfo.TryGetValue(Category, out Info) == false)
            return;
        if (Info.Count < Info.MaxCount)
            Info.Count++;
        m_EventInfo[Category] = Info;
    }

    public void AnsCashItemList(ushort Category, CASHSHOPITEM[] Items)
    {
        CShopWindow Shop = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
        if (Shop != null)
            Shop.AnsCashItemList(Category, Items);
    }

    /// <summary>The purchase ended: the shop refreshes, and the product is no longer pending.</summary>
    public void CompleteBuy(bool bSuccess, uint InitTime = 0)
    {
        CShopWindow Shop = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
        if (Shop != null)
            Shop.CompleteBuy(bSuccess, InitTime);
        ReqProductId = 0;
    }
}
