using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One item the hero holds (or one shown in the market or a viewed character), built from a
/// PacketDataDef.ITEM_INFO record: slot, count, enhance, reforge, polishing, craft options,
/// lock, cool time, life time and the abilities they give.
/// </summary>
public class CItem
{
    public const int OPTION_COUNT = 4;

    /// <summary>A craft option set in a socket: the option item and the abilities it adds.</summary>
    public struct OptionItem
    {
        public ushort OptionItemId;
        public Dictionary<EITEMABILITY_TYPE, float> Ability;
    }

    public long m_IDX;                      // unique item index (server)
    public ushort m_ItemDefID;
    public ushort m_SlotPos;

    public SItemDEF? ItemDef;
    public SItemLimit? ItemLimit;
    public SItemReforge? ItemReforgeDef;    // reforge row of the current level (Exp = next level)

    /// <summary>The icon that shows this item now (selection is cleared through it).</summary>
    public CItemIcon2D LinkIcon;

    uint m_Count;
    byte m_Enhanced;
    ushort m_Durability;
    byte m_ReforgeLev;
    uint m_ReforgeExp;
    ushort m_PolishingAbilityId;
    byte m_PolishingCount;
    bool m_bLock;

    uint m_LifeTime;                        // seconds left when set
    float m_LifeTimeSetAt;

    float m_StartCoolTime;
    float m_EndCoolTime;

    OptionItem?[] m_Options = new OptionItem?[OPTION_COUNT];

    Dictionary<EITEMABILITY_TYPE, float> m_BaseAbility;
    Dictionary<EITEMABILITY_TYPE, float> m_EnhanceAbility;
    Dictionary<EITEMABILITY_TYPE, float> m_ReforgeAbility;
    Dictionary<EITEMABILITY_TYPE, float> m_PolishingAbility;
    Dictionary<EITEMABILITY_TYPE, float> m_CraftAbility;

    public void Init(SItemDEF? Def)
    {
        ItemDef = Def;
        ItemLimit = null;
        m_BaseAbility = null;
        if (Def.HasValue == false)
            return;

        // a new item is whole: an owned one then takes the server's durability, a market listing
        // (only whole items are listed, CItemMarketToolTip.IsSell) keeps this one
        m_Durability = Def.Value.Durability;
        if (Def.Value.LimitId != 0)
            ItemLimit = IGlobal.DataMgr.GetItemLimit(Def.Value.LimitId);
        if (Def.Value.AbilityId != 0)
            m_BaseAbility = IGlobal.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);
    }

    /// <summary>The grade of the item's definition.</summary>
    public EITEM_GRADE GetItemGrade()
    {
        return ItemDef.HasValue ? (EITEM_GRADE)ItemDef.Value.Grade : EITEM_GRADE.ITEM_GRADE_COMMON;
    }

    /// <summary>
    /// The item leaves its slot: its icon link and the abilities go. The definition stays, as the
    /// code that deleted it may still name what was spent (Net_GetBoxItem).
    /// </summary>
    public void Dispose()
    {
        DelLinkIcon();
        ItemReforgeDef = null;
        m_BaseAbility = m_EnhanceAbility = m_ReforgeAbility = m_PolishingAbility = m_CraftAbility = null;
        for (int i = 0; i < OPTION_COUNT; ++i)
            m_Options[i] = null;
    }

    // ---- count, durability, life time -------------------------------------------------

    public void SetItemCount(uint Count) { m_Count = Count; }
    public uint GetItemCount() { return m_Count; }

    public void SetDurability(ushort Durability) { m_Durability = Durability; }
    public ushort GetDurability() { return m_Durability; }

    public void SetLifeTime(uint LifeTime)
    {
        m_LifeTime = LifeTime;
        m_LifeTimeSetAt = Time.realtimeSinceStartup;
    }

    /// <summary>Seconds left, counted down from the time the server value was set; never below 0.</summary>
    public uint GetLifeTime()
    {
        float Left = m_LifeTime - (Time.realtimeSinceStartup - m_LifeTimeSetAt);
        return Left <= 0 ? 0 : (uint)Left;
    }

    // ---- enhance -------------------------------------------------------------------------

    public void SetEnhanced(byte Enhanced)
    {
        m_Enhanced = Enhanced;
        m_EnhanceAbility = null;
        if (ItemDef.HasValue == false || ItemDef.Value.EnhanceId == 0 || Enhanced == 0)
            return;

        SItemEnhance? Enhance = IGlobal.DataMgr.GetItemEnhance(ItemDef.Value.EnhanceId, Enhanced);
        if (Enhance.HasValue && Enhance.Value.AbilityId != 0)
            m_EnhanceAbility = IGlobal.DataMgr.GetItemAbilitybyDic(Enhance.Value.AbilityId);
    }

    public byte GetEnhanced() { return m_Enhanced; }

    // ---- reforge -------------------------------------------------------------------------

    public void SetReforge(byte Lev, uint Exp)
    {
        m_ReforgeLev = Lev;
        m_ReforgeExp = Exp;
        ItemReforgeDef = null;
        m_ReforgeAbility = null;
        if (ItemDef.HasValue == false || ItemDef.Value.ReforgeId == 0)
            return;

        ItemReforgeDef = IGlobal.DataMgr.GetItemReforge(ItemDef.Value.ReforgeId, Lev);
        if (ItemReforgeDef.HasValue && ItemReforgeDef.Value.AbilityId != 0)
            m_ReforgeAbility = IGlobal.DataMgr.GetItemAbilitybyDic(ItemReforgeDef.Value.AbilityId);
    }

    public byte GetReforgeLev() { return m_ReforgeLev; }
    public uint GetReforgeExp() { return m_ReforgeExp; }

    public EITEM_REFORGE_TYPE GetReforgeType()
    {
        if (ItemReforgeDef.HasValue == false)
            return EITEM_REFORGE_TYPE.ITEM_REFORGE_TYPE_NONE;
        return (EITEM_REFORGE_TYPE)ItemReforgeDef.Value.Type;
    }

    // ---- polishing -----------------------------------------------------------------------

    public void SetPolishing(PacketDataDef.ITEM_INFO Info)
    {
        SetPolishing(Info.Ability, Info.PolishingCount);
    }

    /// <summary>Ability is the SItemAbility id the polishing rolled; Count how often it was polished.</summary>
    public void SetPolishing(ushort Ability, byte Count)
    {
        m_PolishingAbilityId = Ability;
        m_PolishingCount = Count;
        // never polished: every ability at 0, so the tooltip's All tab still lists the item's stats
        m_PolishingAbility = (Ability != 0) ? IGlobal.DataMgr.GetItemAbilitybyDic(Ability) : ZeroAbility();
    }

    /// <summary>A table with every ability type at 0 (the sums index every key).</summary>
    static Dictionary<EITEMABILITY_TYPE, float> ZeroAbility()
    {
        Dictionary<EITEMABILITY_TYPE, float> Table = new Dictionary<EITEMABILITY_TYPE, float>(ItemAbilityComparer.Instance);
        for (int t = 0; t < (int)EITEMABILITY_TYPE.ITEM_ABILITY_TYPE_MAX; ++t)
            Table[(EITEMABILITY_TYPE)t] = 0;
        return Table;
    }

    public Dictionary<EITEMABILITY_TYPE, float> GetItemPolishingAbility() { return m_PolishingAbility; }
    public byte GetPolishingAbilityCount() { return m_PolishingCount; }

    // ---- craft options -------------------------------------------------------------------

    public void SetOptionItem(PacketDataDef.ITEM_INFO Info)
    {
        SetOption(0, Info.Option0);
        SetOption(1, Info.Option1);
        SetOption(2, Info.Option2);
        SetOption(3, Info.Option3);

        // The craft sum holds every key, as Calculate_ItemAllAbility indexes it directly.
        m_CraftAbility = null;
        for (int i = 0; i < OPTION_COUNT; ++i)
        {
            if (m_Options[i].HasValue == false || m_Options[i].Value.Ability == null)
                continue;
            if (m_CraftAbility == null)
                m_CraftAbility = ZeroAbility();
            foreach (KeyValuePair<EITEMABILITY_TYPE, float> Pair in m_Options[i].Value.Ability)
                m_CraftAbility[Pair.Key] += Pair.Value;
        }
    }

    void SetOption(int Index, ushort OptionItemId)
    {
        m_Options[Index] = null;
        if (OptionItemId == 0)
            return;

        OptionItem Option = new OptionItem();
        Option.OptionItemId = OptionItemId;
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(OptionItemId);
        if (Def.HasValue && Def.Value.AbilityId != 0)
            Option.Ability = IGlobal.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);
        m_Options[Index] = Option;
    }

    public OptionItem? GetOptionItem(int Index)
    {
        if (Index < 0 || Index >= OPTION_COUNT)
            return null;
        return m_Options[Index];
    }

    /// <summary>Number of sockets holding an option.</summary>
    public int GetOptionCount()
    {
        int Count = 0;
        for (int i = 0; i < OPTION_COUNT; ++i)
        {
            if (m_Options[i].HasValue)
                ++Count;
        }
        return Count;
    }

    /// <summary>The ability the option in socket Index adds (0 for an empty socket).</summary>
    public float GetCraftAbility(EITEMABILITY_TYPE Type, int Index)
    {
        OptionItem? Option = GetOptionItem(Index);
        if (Option.HasValue == false || Option.Value.Ability == null)
            return 0;
        float Value;
        return Option.Value.Ability.TryGetValue(Type, out Value) ? Value : 0;
    }

    // ---- abilities -----------------------------------------------------------------------

    public float GetItemBaseAbility(EITEMABILITY_TYPE Type)
    {
        float Value;
        return (m_BaseAbility != null && m_BaseAbility.TryGetValue(Type, out Value)) ? Value : 0;
    }

    /// <summary>What the enhance level adds to the base ability.</summary>
    public float GetItemEnhanceAbility(EITEMABILITY_TYPE Type)
    {
        if (m_EnhanceAbility == null || m_BaseAbility == null)
            return 0;
        return Global.ItemMgr.Calculate_Ability(Type, m_EnhanceAbility, m_BaseAbility);
    }

    /// <summary>What a polishing-type reforge adds to the polishing abilities.</summary>
    public float GetReforgeAbility_Polishingability(EITEMABILITY_TYPE Type)
    {
        if (GetReforgeType() != EITEM_REFORGE_TYPE.ITEM_REFORGE_TYPE_POLISHING)
            return 0;
        return Global.ItemMgr.Calculate_Ability(Type, m_ReforgeAbility, m_PolishingAbility);
    }

    /// <summary>Final ability: base, enhance, reforge, polishing and craft options.</summary>
    public float GetItemAllAbility(EITEMABILITY_TYPE Type)
    {
        return Global.ItemMgr.Calculate_ItemAllAbility(Type, m_BaseAbility, m_EnhanceAbility, GetReforgeType(), m_ReforgeAbility, m_PolishingAbility, m_CraftAbility);
    }

    /// <summary>The ability of a fresh item of this kind (base only).</summary>
    public float GetItemAllAbility_Default(EITEMABILITY_TYPE Type)
    {
        return Global.ItemMgr.Calculate_ItemAllAbility(Type, m_BaseAbility, null, EITEM_REFORGE_TYPE.ITEM_REFORGE_TYPE_NONE, null, null, null);
    }

    // ---- lock ----------------------------------------------------------------------------

    /// <summary>
    /// Locks the item while a request about it is in flight. bUpdateWindow redraws its slot in
    /// the open inventory.
    /// </summary>
    public void SetLock(bool bLock, bool bUpdateWindow = false)
    {
        m_bLock = bLock;
        if (bUpdateWindow)
        {
            CInventoryWindow Inven = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
            if (Inven != null)
                Inven.UpdateItem(this);
        }
    }

    public bool IsLock() { return m_bLock; }

    // ---- cool time -----------------------------------------------------------------------

    public void SetStartCoolTime(float Time) { m_StartCoolTime = Time; }
    public void SetEndCoolTime(float Time) { m_EndCoolTime = Time; }

    /// <summary>Starts the item's own cool time (SItemDEF.CoolTime) from now.</summary>
    public void SetCoolTime()
    {
        SetCoolTime(ItemDef.HasValue ? ItemDef.Value.CoolTime : 0);
    }

    public void SetCoolTime(float CoolTime)
    {
        if (CoolTime <= 0)
            return;
        m_StartCoolTime = Time.time;
        m_EndCoolTime = m_StartCoolTime + CoolTime;
    }

    public bool IsCoolTime() { return m_EndCoolTime > Time.time; }

    // ---- icon link -----------------------------------------------------------------------

    public void AddLinkIcon(CItemIcon2D Icon)
    {
        LinkIcon = Icon;
    }

    public void DelLinkIcon()
    {
        LinkIcon = null;
    }
}
