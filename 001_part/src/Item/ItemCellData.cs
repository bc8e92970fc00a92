using System.Collections.Generic;

// Rows of the item, crafting, collection and cash-shop grids (UIReuseGrid cell data).

/// <summary>A choice of CItemSelectWindow.</summary>
public class CItemSelectCellData : IReuseCellData
{
    public ushort m_ItemType;       // EPROPERTY_TYPE
    public ushort m_ItemId;
    public long m_Amount;
    public CItemSelectWindow m_Win;
    public bool m_bSelect;
    public object m_Data;           // handed back to the window's callback
    public int Index { get; set; }
}

/// <summary>A recipe of CMakingWindow's list.</summary>
public class CMakeSlotData : IReuseCellData
{
    public byte m_Type;
    public ushort m_ItemId;
    public ushort m_MakingId;
    public ushort m_RecipeId;
    public bool m_bSelect;
    public CMakingWindow m_Win;
    public int Index { get; set; }
}

/// <summary>An alchemy recipe row (CAlchemyListCell).</summary>
public class CAlchemyListCellData : IReuseCellData
{
    public SItemAlchemy? m_Def;
    public int Index { get; set; }
}

/// <summary>A possible decompose result: what, and how many at least and at most.</summary>
public class CDecomposeResultData : IReuseCellData
{
    public ushort m_RewardType;     // EPROPERTY_TYPE
    public ushort m_RewardId;
    public uint m_MinAmount;
    public uint m_MaxAmount;
    public int Index { get; set; }
}

/// <summary>A monster of the collection page of one map.</summary>
public class CMonsterCollectCellData : IReuseCellData
{
    public int m_IDX;               // place among the shown monsters
    public SBootyDEF? m_Def;
    public CBooty m_Booty;          // null until collected
    public int Index { get; set; }
}

/// <summary>A map of the collection window's map list.</summary>
public class CMonsterCollectMapCellData : IReuseCellData
{
    public SFieldDEF? FieldDef;
    public int Index { get; set; }
}

/// <summary>One product of a cash-shop cell, with the server's state of it.</summary>
public class CCashShopCellInfo
{
    public SCashProduct? ProductData;
    public List<SCashProductitemList> ProductItemData;
    public PacketDataDef.CASHSHOPITEM ShopItem;
    public bool m_bSetLeftTime;     // the reset time is filled in after a purchase
}

/// <summary>A cash-shop cell: a product group, an event product or the event purchase count.</summary>
public class CCashShopCellData : IReuseCellData
{
    public ECASHSHOP_CELL_TYPE m_eCellType;
    public CShopWindow m_Win;
    public ushort m_GroupId;
    public List<CCashShopCellInfo> m_Product;
    public SCharacterEventInfo? m_EventInfo;
    public int Index { get; set; }
}

/// <summary>A product of the limited-offer list.</summary>
public class CCashShopCellLimitedData : IReuseCellData
{
    public CShopWindow m_Win;
    public PacketDataDef.CASHSHOPITEM m_ShopItem;
    public SCashProduct? m_ProductData;
    public int Index { get; set; }
}

/// <summary>An astra of the astra window's list.</summary>
public class CAstraCellData : IReuseCellData
{
    public SBootyDEF? m_Def;
    public CAstraWindow m_Win;
    public int Index { get; set; }
}

/// <summary>A skill row of the astra tooltip: the skill and whether it is unlocked, locked or the next to unlock.</summary>
public class CAstraSkillInfoData : IReuseCellData
{
    public enum EASTRA_SKILLINFO_UIYPE
    {
        ASTRA_SKILLINFO_TYPE_UNLOCK = 0,
        ASTRA_SKILLINFO_TYPE_LOCK,
        ASTRA_SKILLINFO_TYPE_NEXTLOCK,
    }

    public SSkillDEF? m_SkillInfo;
    public EASTRA_SKILLINFO_UIYPE m_eUIType;
    public int Index { get; set; }
}
