using System.Runtime.InteropServices;

public enum EQUEST_TYPE : byte
{
    EQUEST_TYPE_MAIN = 1,
    EQUEST_TYPE_SUB,
    EQUEST_TYPE_DAILY,
}

/// <summary>State of a received quest (QUEST_INFO.State).</summary>
public enum EQUEST_STATE : byte
{
    QUEST_STATE_NONE = 0,
    QUEST_STATE_DOING,          // in progress
    QUEST_STATE_AGENT,          // target reached, the quest agent must be clicked to finish it
    QUEST_STATE_COMPLETE,       // finished, the reward can be claimed
}

/// <summary>What a quest step asks for (SQuestProcess.SubjectType).</summary>
public enum EQUEST_SUBJECTTYPE : byte
{
    QUEST_SUBJECTTYPE_NONE = 0,
    QUEST_SUBJECTTYPE_KILL,     // kill SubjectValue monsters
    QUEST_SUBJECTTYPE_COLLECT,  // collect SubjectValue items
    QUEST_SUBJECTTYPE_TALK,     // talk to an NPC
    QUEST_SUBJECTTYPE_LEVEL,    // reach level SubjectValue
    QUEST_SUBJECTTYPE_DUNGEON,  // clear a dungeon
    QUEST_SUBJECTTYPE_POSITION, // reach the quest spot (FieldId, PosX, PosZ)
    QUEST_SUBJECTTYPE_AGENT,    // click the quest agent
}

/// <summary>Reward kinds of SQuestReward.Type.</summary>
public enum EQUEST_REWARDTYPE : byte
{
    EQUEST_REWARDTYPE_EXP = 1,      // ObjectId unused, Value = experience
    EQUEST_REWARDTYPE_POINT,        // ObjectId = EPOINT_TYPE
    EQUEST_REWARDTYPE_ITEM,         // ObjectId = item id
    EQUEST_REWARDTYPE_BOOTY,        // ObjectId = booty id
}

/// <summary>Quest marker an NPC shows over its head.</summary>
public enum ENPCQUEST_STATE
{
    NONE = 0,
    ENPCQUEST_QUESTRECV,        // the NPC has a quest to give
    ENPCQUEST_REWARDRECV,       // the NPC takes back a finished quest
}

/// <summary>
/// Tutorial guides (GuideDef Type column), in the order the guides run. The last guide of the
/// table is of type EGUIDE_TYPE_CLOSE_LEVEL and its Lev ends the guides.
/// </summary>
public enum EGUIDE_TYPE : byte
{
    NORMAL_FIRST = 1,
    ITEM_NORMAL_BACKPACK,
    ITEM_QUICKSLOT,
    NORMAL_SKILL,
    ITEM_ENHANCED,
    ITEM_DECOMPOSE,
    WING_EQUIP_TUTORIAL,
    TERRITORY_TUTORIAL,
    DUNGEON_ENTER_TUTORIAL,
    EVENT_DUNGEON_TUTORIAL,
    ASTRA_WINDOW_TUTORIAL,
    NPCSHOP_CRAFT_TUTORIAL,
    LINK_TRANS_BUTTON,
    LINK_LINK_BUTTON,
    LINK_MONSTER_COLLECT,
    LINK_PET,
    LINK_DESCENT,
    QUEST_NAVIGATION,

    EGUIDE_TYPE_CLOSE_LEVEL,
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SQuestDEF
{
    public ushort Id;
    public uint NameId;
    public uint QuestExplainId;
    public byte Type;
    public uint Attrib;             // bit 0: runs by itself
    public ushort OrderNpcId;
    public ushort PrevQuestId;
    public ushort MinLev;
    public ushort MaxLev;
    public ushort ProcessId;
    public ushort PostRewardId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SQuestProcess
{
    public ushort ProcessId;
    public byte SubjectType;
    public uint SubjectValue;
    public ushort FieldId;          // QUEST_SUBJECTTYPE_POSITION: field of the quest spot
    public float PosX;
    public float PosZ;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SQuestReward
{
    public ushort RewardId;
    public ushort Class;            // 0: every class
    public byte Type;
    public ushort ObjectId;
    public uint Value;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SAchieveDEF
{
    public ushort Id;
    public uint NameId;
    public ushort Type;
    public uint Attrib;
    public uint Category;
    public ushort Group;
    public byte InitType;
    public ushort ProcessId;
}

// AchieveProcess: steps of an achievement, chained by NextProcessId (0 ends).
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SAchieveProcess
{
    public ushort ProcessId;
    public ushort NextProcessId;
    public uint Progress;
    public uint Value;
    public ushort RewardId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SAchieveReward
{
    public ushort RewardId;
    public byte Type;
    public ushort ItemId;
    public uint Amount;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuideDef
{
    public ushort Id;
    public byte Type;
    public ushort Lev;
    public ushort StartQuestId;
    public ushort EndQuestId;
    public uint GameTextId0;
    public uint GameTextId1;
    public ushort ItemId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuideObjList
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCutSceneDef
{
    public ushort Id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SAttendDef
{
    public ushort Id;
    public uint Attrib;
}

// AttendRewardList: rows of one Id in Attend order 0..n.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SAttendReward
{
    public ushort Id;
    public ushort Attend;
    public byte Type;
    public ushort ItemId;
    public uint Amount;
    public byte TicketGrade;
    public float TicketBonus;       // shown as x(1 + bonus)
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuildLev
{
    public ushort Lev;
    public ushort SkillNum;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuildPermit
{
    public ushort Position;
    public byte AcceptJoin;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SCreateGuildDEF
{
    public ushort Lev;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuildEvent
{
    public ushort EventType;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuildContrib
{
    public ushort ContribType;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuildContribReward
{
    public ushort Lev;
    public ushort ContribType;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuildSkill
{
    public ushort SkillId;
    public ushort Lev;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SGuildBoss
{
    public ushort MonsterId;
    public uint ImageId;
    public byte PointType;
    public uint PointBalance;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SWingDEF
{
    public ushort Grade;
    public uint ModelId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SWingAbility
{
    public ushort Grade;
    public ushort Exp;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SInvenExpandDef
{
    public ushort SlotCnt;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
// ContentsLimitDef: one row per ECONTENTS_LIMIT_TYPE. The content opens at Lev (0: always open).
// ShowType says how a closed content is shown: 0 hidden, 1 shown locked.
public struct SContentsLimitDef
{
    public byte Type;
    public ushort Lev;
    public byte ShowType;
    public uint TextId;             // interface text shown when a closed content is used ({0} = Lev)
    public uint OpenTextId;         // interface text announced when it opens (0: none)
}

// FilterwordDef: Type 0 applies to every text; Filterword is a regular expression.
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SFilterwordDef
{
    public byte Type;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHAT_MSG_SIZE)]
    public string Filterword;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHAT_MSG_SIZE)]
    public string Changeword;
}
