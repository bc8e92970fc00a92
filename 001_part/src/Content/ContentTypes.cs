using System;
using System.Collections.Generic;
using UnityEngine;

// Enums, list-cell data and small helpers of the content area: achievements, events, attendance,
// missions, dungeon/arena/guild lists and contents limits.

/// <summary>Bits of SAchieveDEF.Attrib.</summary>
[Flags]
public enum EACHIEVE_ATTRIB : uint
{
    NONE = 0,
    CASH = 0x01,                    // cash achievements, listed in the cash shop (left out of the hero tabs)
    EVENT = 0x02,                   // stages of an achievement event
    ACHIEVE_NO_NOTICE = 0x04,       // completion raises a system popup instead of an alarm
    POP_MESSEGE_BIT = 0x08,         // the claimed rewards are shown in a box
    DAILY_BIT = 0x10,               // progress notice 96 (daily) instead of 95
    ACHIEVE_ATTRIB_HIDE = 0x20,     // hidden from the lists once fully claimed
}

/// <summary>SAchieveDEF.Type: how progress is counted.</summary>
public enum EACHIEVE_TYPE : ushort
{
    ACHIEVE_TYPE_COUNT = 0,         // progress is added up
    ACHIEVE_TYPE_VALUE,             // progress is the reached value
}

/// <summary>SAchieveDEF.InitType: when the server resets the achievement.</summary>
public enum EACHIEVE_TIMEINIT : byte
{
    NONE = 0,
    DAILY,
    WEEK,
}

/// <summary>SAchieveDEF.Category; the hero tab's sub-tabs use the same numbers.</summary>
public enum EACHIEVE_CATEGORY : uint
{
    GROWTH = 0,
    COMBAT,
    EQUIP,
    COMMUNITY,
    EVENT,
}

/// <summary>SAchieveDEF.Group: the achievement window's main tabs.</summary>
public enum ACHIEVE_GROUP : ushort
{
    ACHIEVE_GRP_NORMAL = 0,         // hero achievements (by category)
    ACHIEVE_GRP_WEEK,
    ACHIEVE_GRP_DAILY,
}

/// <summary>Main tab of CAchieveWindow; the toggle index is the value minus 1.</summary>
public enum EACHIEVE_UI_TYPE
{
    UI_DAILY = 1,
    UI_WEEK,
    UI_HERO,
}

/// <summary>Sub-tab of the hero tab; the value is both the toggle index and the category.</summary>
public enum EACHIEVE_HERO_TYPE
{
    HEROACHV_GROWTH = (int)EACHIEVE_CATEGORY.GROWTH,
    HEROACHV_COMBAT = (int)EACHIEVE_CATEGORY.COMBAT,
    HEROACHV_EQUIP = (int)EACHIEVE_CATEGORY.EQUIP,
    HEROACHV_COMMUNITY = (int)EACHIEVE_CATEGORY.COMMUNITY,
    HEROACHV_EVENT = (int)EACHIEVE_CATEGORY.EVENT,
}

/// <summary>Attendance books (SAttendDef.Id).</summary>
public enum ATTENDANCE_TYPE : ushort
{
    ATTENDANCE_TYPE_MONTH = 1,
    ATTENDANCE_TYPE_WEEK = 2,
}

/// <summary>Tabs of the event window; the numeric order is the tab order.</summary>
public enum EEVENT_WIN_TYPE
{
    ATTENDANCE = 0,
    ATTENDANCE_WEEK,
    GIFT_EVENT_CASH,
    GIFT_EVENT_CASH_DOUBLE,
    ACHIEVE,
    COUPON,
}

/// <summary>Gift events (GIFT_INFO.Type).</summary>
public enum EGIFTEVENT : ushort
{
    GiftEvent_Cash_Buy = 1,         // a gift for a cash purchase
}

/// <summary>Server-wide bonus events (SERVEREVENT_INFO.Type).</summary>
public enum ESERVEREVENT_TYPE : byte
{
    ITEM = 1,                       // drop rate bonus
    EXP,                            // experience bonus
    BGEXP,                          // companion experience bonus
}

/// <summary>SCharacterEvent.Type.</summary>
public enum ECHARACTEREVENT_TYPE : byte
{
    NONE = 0,
    DISCOUNT_ITEM,                  // a cash shop discount for a limited time
}

/// <summary>Bits of SCharacterEvent.Attrib.</summary>
[Flags]
public enum ECHARACTEREVENT_ATTRIB : uint
{
    NONE = 0,
    VIP_ITEM = 0x01,
    ITEM_COUNTDOWN = 0x02,
}

/// <summary>Kinds of dungeon (SIndunDEF.Type).</summary>
public enum EINDUN_TYPE : ushort
{
    NONE = 0,
    NORMAL,
    HARD,
    CHAOS,
    CHALLENGE_NORMAL,           // challenge dungeons (PriceType TYPE_TIME: the timed tab)
    INDUN_MAPOPEN_NORMAL = NORMAL,  // field-opened dungeons of each difficulty: the same kinds as NORMAL, HARD, CHAOS
    INDUN_MAPOPEN_HARD = HARD,
    INDUN_MAPOPEN_CHAOS = CHAOS,
    GODRUNE = 8,
    SOLORAID,
    TEAMRAID,
    WORLD_BOSS,
    TOWER_OF_TRIAL,
    TOWER_OF_DEVIL,
    CONTROLTOWER,
    BOSSZONE,
    ARIES_TEMPLE,
    BLOOD_CASTLE,
    EVENT_DUNGEON,
    SIEGE_WAR,
    PVP_MODE,
    BATTLE_DUNGEON,
    GUILD_WAR,
}

/// <summary>SIndunReward.Type.</summary>
public enum EINDUN_REWARDTYPE : byte
{
    ITEM = 1,
    BOOTY,
    POINT,
    EXP,
}

/// <summary>
/// Contents that open with the hero's level (ContentsLimitDef). 1 .. MAX-1 are the hero menu's
/// content buttons, in this order.
/// </summary>
public enum ECONTENTS_LIMIT_TYPE : byte
{
    NONE = 0,
    ENHANCED,
    REFORGE,
    CRAFT,
    POLISHING,
    DECOMPOSE,
    DESCENT,
    MONSTER_TRACE,
    GUILD,
    COSTUME_CRAFT,
    COSTUME_EXTRACT,
    PVP_ARENA,
    INDUN_WAR,
    TRANSFORM,
    WORLD_FIELD,
    WING,
    ASTRA,
    PET,
    TERRITORY,
    HAVEN,
    ALCHEMY,
    MARKET,
    GUILD_WAR,
    PVP,
    CON_REFORGE_WORKBENCH,
    MAX,

    CONTENTS_LIMIT_TRANSFORM = TRANSFORM,   // CBottomWindow's name for TRANSFORM
}

/// <summary>How a content is shown (CContentsManager.GetContentsLimtType).</summary>
public enum ECONTENTS_LIMIT_SUB_TYPE
{
    NONE = 0,                       // open
    LIMIT,                          // closed, shown locked
    OPEN,                           // closed, hidden until it opens

    ENABLE = NONE,                  // CBottomWindow's names for the same three states
    ENABLE_LOCK = LIMIT,
    DISABLE = OPEN,
}

/// <summary>The "new" badges of the hero menu and the right-top menu.</summary>
public enum ECONTENTS_NOTICE_TYPE
{
    ACHIEVE = 0,
    DAILY_MISSION,
    COLLECTION,
    SKILL_LEARN,
    GUILD,
    CASH_SHOP,
    EVENT,
    WORLDCHALLENGE,
    INDUNWAR,
    PVPARENA,
    POST,
    CASHI,
    altar,
    title,
    skill,
    stat,
    ride,
    constellation,
    AltarPromotion,
    Quest,
    Dungeon,
    MAX,
}

/// <summary>A timed character event: the table row and when it ends (Time.time seconds).</summary>
public struct SCharacterEventInfo
{
    public ushort EventId;
    public int InitTime;                    // seconds the event lasts from EventStartTime
    public SCharacterEvent? CharEventData;
    public float EventStartTime;
    public float EventEndTime;
}

/// <summary>A running server bonus event and its local start and end.</summary>
public struct ServerEventInfo
{
    public uint Idx;
    public PacketDataDef.SERVEREVENT_INFO ServerEvent;
    public DateTime StartDateTime;
    public DateTime EndDateTime;
}

/// <summary>Row of the hero and week achievement lists (CAchieveHeroListCell).</summary>
public class CAchieveHeroListdata : IReuseCellData
{
    public uint m_AchieveMaxExp;
    public uint m_AchieveCurExp;
    public ushort m_AchieveDefId;
    public ushort m_ProcessId;
    public string m_AchieveName = string.Empty;
    public byte m_bRecvUpdate;              // 1: the shown step can be claimed once reached
    public int Index { get; set; }
}

/// <summary>Row of the daily achievement list; shown by the same row cell as the hero list.</summary>
public class CAchieveDailyListData : CAchieveHeroListdata
{
}

public class CDungeonRewardCellData : IReuseCellData
{
    public SIndunReward? m_IndunReward;
    public int Index { get; set; }
}

public class CArenaRankCellData : IReuseCellData
{
    public int m_Id;                        // row number; the cell asks for the next page from it
    public PacketDataDef.ARENAEVENTRANK_INFO m_Info;
    public int Index { get; set; }
}

public class CArenaRewardCellData : IReuseCellData
{
    public SArenaEventRankingReward m_ArenaReward;
    public SIndunReward m_IndunReward;
    public int Index { get; set; }
}

public class CGuildBossCellData : IReuseCellData
{
    public SGuildBoss? m_GuildBossData;
    public bool m_bRewardRecv;
    public CGuildBossWindow m_GuildBossWin;
    public int Index { get; set; }
}

/// <summary>Interface text ids (InterfaceTextList) named by the code.</summary>
public static class InterfaceList
{
    public const uint ET_1500 = 1500;   // item drop event started: {0} bonus, {1} end time
    public const uint ET_1501 = 1501;   // experience event started
    public const uint ET_1502 = 1502;   // companion experience event started
    public const uint ET_1600 = 1600;   // item drop event ended
    public const uint ET_1601 = 1601;   // experience event ended
    public const uint ET_1602 = 1602;   // companion experience event ended
}

/// <summary>Ordinal rank texts: 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th, 21st; "-" for no rank (0), as the dungeon ranking shows it.</summary>
public static class CRankSuffix
{
    public static string DisplayWithSuffix(this long num)
    {
        if (num <= 0)
            return "-";
        long n = num % 100;
        if (n >= 11 && n <= 13)
            return num + "th";
        switch (num % 10)
        {
            case 1: return num + "st";
            case 2: return num + "nd";
            case 3: return num + "rd";
        }
        return num + "th";
    }

    public static string DisplayWithSuffix(this int num) { return ((long)num).DisplayWithSuffix(); }
    public static string DisplayWithSuffix(this uint num) { return ((long)num).DisplayWithSuffix(); }
    public static string DisplayWithSuffix(this ushort num) { return ((long)num).DisplayWithSuffix(); }
    public static string DisplayWithSuffix(this short num) { return ((long)num).DisplayWithSuffix(); }
    public static string DisplayWithSuffix(this byte num) { return ((long)num).DisplayWithSuffix(); }
}
