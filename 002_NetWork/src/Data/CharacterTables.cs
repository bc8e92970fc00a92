using System.Runtime.InteropServices;

public enum ECHARACTER_RACE
{
    ECHARACTER_RACE_HUMAN = 1,
    ECHARACTER_RACE_ELF = 2,
    ECHARACTER_RACE_BEAST = 3,
}

/// <summary>
/// Character class; 0 is no class (a quest reward or skill list for every class).
/// </summary>
public enum ECHARACTER_CLASS
{
    ECHARACTER_CLASS_FIGHTER = 1,       // sword
    ECHARACTER_CLASS_MAGICIAN = 2,      // staff
    ECHARACTER_CLASS_RANGER = 3,        // bow
}

/// <summary>
/// Gender of a model. The normal gender reads the first model slot of ModelFileList and is also
/// the key of parts shared by all genders; any other value reads the second slot.
/// </summary>
public enum ECHARACTER_GENDER
{
    ECHARACTER_GENDER_NORMAL = 0,
}

/// <summary>
/// Kind of an action slot (CharacterDefault Type column).
/// </summary>
public enum ECHARACTER_ACTIONSLOT_CLASSIFICATION : byte
{
    ECHARACTER_ACTIONSLOT_CLASSIFICATION_SKILL = 1,
}

// CharacterDef: base size and speeds per race and class.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterDEF
{
    public ushort Race;
    public ushort Class;
    public float Size;
    public float MoveSpeed;
    public float AttackSpeed;
}

// CharacterDefault: the action slots a new character of a class starts with.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterDefault
{
    public ushort Class;
    public byte Type;
    public byte Pos;
    public ushort Id;
}

// <race>levdef / <class>levdef: one row per level.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterLevDEF
{
    public ushort Lev;
    public float PhyScoreFactor;
    public float MagScoreFactor;
}

// CharacterLivingContents: fishing and mining tools.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterLivingContents
{
    public ushort ItemId;
    public uint State;              // 10 fishing, 11 mining
    public uint CastingTime;        // ms
    public ushort BaitListId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterLivingContentsBait
{
    public ushort ListId;
    public byte Pos;
    public byte ItemType;
    public ushort ItemId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterEvent
{
    public ushort Id;
    public byte Type;
    public uint Attrib;             // ECHARACTEREVENT_ATTRIB bits
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterEventReward
{
    public ushort Id;
    public uint Attrib;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCharacterExpPrice
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCountryDef
{
    public byte Id;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.USER_NAME_SIZE)]
    public string Name;
    public uint AtlasId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SMonsterDEF
{
    public ushort Id;
    public uint NameId;
    public ushort Lev;
    public byte Class;
    public uint Attrib;
    public float Size;
    public float Height;
    public float NameCardHight;
    public float MoveSpeed;
    public float AttackSpeed;
    public uint LifeTime;           // ms
    public uint HurtSoundId;
    public uint ModelId;            // ModelList id of the monster's model
    public ushort SkillId;          // the skill it attacks with (the game server names it in SYN_MONSTER_USE_SKILL)
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcDEF
{
    public ushort Id;
    public uint NameId;
    public uint JobNameId;
    public uint JobIconId;
    public float Size;
    public byte LookAt;
    public byte FuncTrigger;
    public ushort FuncListId;
    public uint ModelId;            // ModelList id of the NPC's model
}

// NpcFuncList: the functions of an NPC; Attrib is a bit set.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcFunc
{
    public ushort Id;
    public ushort FuncId;
    public uint Attrib;
    public ushort ListId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcFriendship
{
    public ushort ListId;
    public ushort GiftId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcFriendshipInfo
{
    public ushort Id;
    public ushort NpcFieldId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcFriendshipGift
{
    public ushort GiftId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcFriendshipGiftAmount
{
    public ushort GiftId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SNpcFriendshipReward
{
    public ushort RewardId;
    public byte Type;
    public ushort ItemId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SSkillDEF
{
    public ushort Id;
    public byte Type;
    public ushort GroupId;
    public ushort GroupStep;
    public ushort ActionId;
    public ushort LinkId;
    public byte Scope;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SSkillLearn
{
    public ushort SkillId;
    public ushort Class;
    public uint Money;
}

// SkillAction: effect and sound file ids (FileList) of a skill; LinkId chains to the next action.
// Its Id is also the animationdef id of the clip the skill plays.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SSkillAction
{
    public ushort Id;
    public ushort LinkId;
    public uint StartEffectId;
    public uint RunEffectId;
    public uint TargetStartEffectId;
    public uint TargetRunEffectId;
    public uint TargetHitEffectId;
    public uint StartSoundId;
    public uint HitSoundId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SLinkSkill
{
    public ushort Id;
    public ushort SkillId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SInfluenceDEF
{
    public ushort Id;
    public uint Attrib;
    public float Rate;
    public ushort UpdateUIType;
    public uint FileListId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct STransformDEF
{
    public ushort Id;
    public byte Lev;
    public uint LifeTime;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct STransformExDEF
{
    public ushort Id;
    public ushort Race;
    public ushort Class;
    public ushort SkillListId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct STransformSkillDEF
{
    public ushort Id;
    public ushort SkillId;
    public byte Type;
}

// VehicleDef: animation ids of the rider and sound file ids.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SVehicleDef
{
    public ushort Id;
    public uint Attrib;
    public uint AniHeroIdle;
    public uint AniHeroIdle1;
    public uint AniIHeroRun;
    public uint SummonID;
    public uint RunID;
}
