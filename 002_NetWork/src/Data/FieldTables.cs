using System.Runtime.InteropServices;

/// <summary>
/// Kinds of field (FieldDef Type column; the data also has 2 for dungeons, 3 for arenas). Ordinary
/// fields have ids 1000..1998, dungeons and arenas 1999 and up (their SIndunDEF has the field id).
/// </summary>
public enum EFIELD_TYPE : ushort
{
    EFIELD_TYPE_FIELD = 1,          // open hunting field
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SFieldDEF
{
    public ushort Id;
    public uint NameId;
    public ushort Type;
    public ushort LevMin;
    public ushort LevMax;
    public byte PvpType;
    public uint SoundFileId;        // BGM (FileList)
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SFieldModelDef
{
    public ushort FieldId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SFieldPortalDEF
{
    public ushort SourceFieldId;
    public ushort TargetFieldId;    // the field the portal leads to
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcPortal
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SRegenDEF
{
    public ushort Id;
}

// Regen data of the dynamic bundle; several rows per RegenId.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SRegenDataDEF
{
    public ushort RegenId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunDEF
{
    public ushort Id;
    public uint NameId;             // name text of the dungeon
    public ushort Type;
    public ushort SubType;
    public uint Attrib;
    public ushort LevMin;
    public ushort LevLimit;         // free entry from this level
    public uint EnterLimit;         // free entries
    public byte PriceType;
    public uint Price;
    public uint TextAtlasId;        // atlas id of the dungeon's title image
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunReward
{
    public ushort Id;
    public byte Type;
    public ushort ItemId;
    public uint MinAmount;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunRewardPrice
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunClearCountReward
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunLevReward
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunClearReward
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunLevClearReward
{
    public ushort Id;
}

// IndunRegen: rows of one Id in Step order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunRegen
{
    public ushort Id;
    public ushort Step;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SIndunMissionDef
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SArenaEventDef
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SArenaEventRankingReward
{
    public ushort Id;
    public byte Type;               // 0: a rank range, else a percent range
    public ushort MinRank;
    public ushort MaxRank;
    public ushort RewardId;
}

// TerritoryDef: rows of one Type, one per Grade.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct STerritoryDef
{
    public ushort Type;
    public ushort Grade;
    public ushort Lev;
    public ushort MaterialListId;
    public uint Time;               // seconds a start of the territory at this grade takes
    public ushort RewardListId;     // STerritoryRewardList: what it gives then
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct STerritoryMaterialList
{
    public ushort MaterialListId;
    public byte Type;               // EPROPERTY_TYPE
    public ushort Id;
    public uint Amount;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct STerritoryRewardList
{
    public ushort RewardListId;
    public byte Type;               // EPROPERTY_TYPE
    public ushort Id;
    public uint Amount;
}
