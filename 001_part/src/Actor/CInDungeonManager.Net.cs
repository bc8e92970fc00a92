using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>The state of a running dungeon as SYN_INDUNSTATE sends it.</summary>
public enum EINDUN_STATE : byte
{
    WAIT = 0,       // the members are gathering; input is held
    BEGIN,          // the count-down before the fight
    RUN,            // the fight runs for its time
    END,            // cleared or failed; the result is shown
    CLOSE,          // the dungeon closes: back to the session server
}

/// <summary>The matching of a dungeon as SYN_MATCHINGINDUN sends it.</summary>
public enum EINDUN_MATCHING_STATE : byte
{
    CANCEL = 0,     // the group broke up (someone was not ready)
    WAIT,           // queued, waiting for a group
    COMPLETE,       // the dungeon is ready on a dungeon server
}

/// <summary>A dungeon mission's state.</summary>
public enum EINDUN_MISSION_STATE : byte
{
    DOING = 0,
    COMPLETE,       // done, the reward can be claimed
    REWARDED,
}

// What the dungeon handlers (CRecvParser_InDun) keep of a running dungeon: its state and
// progress, stage, waves, missions, scores and the reward of the last clear, and the hop to the
// dungeon server.
public partial class CInDungeonManager
{
    const float READY_WAIT_TIME = 10f;     // seconds the ready check of a found group stays open

    readonly Dictionary<ushort, INDUNMISSION_INFO> m_Missions = new Dictionary<ushort, INDUNMISSION_INFO>();
    readonly Dictionary<byte, uint> m_TeamScore = new Dictionary<byte, uint>();
    readonly Dictionary<ulong, INDUNMEMBERSCORE_INFO> m_MemberScore = new Dictionary<ulong, INDUNMEMBERSCORE_INFO>();
    readonly Dictionary<uint, byte> m_ObjectState = new Dictionary<uint, byte>();

    public ushort CurIndunId;
    public EINDUN_STATE IndunState;
    public float StateTime;             // seconds the current state lasts
    public uint Progress;
    public uint MaxProgress;
    public float LeftTime;
    public ushort SceneId;
    public ushort Wave;
    public ushort MaxWave;
    public bool LastClear;
    public uint LastScore;
    public INDUNREWARD_INFO[] LastReward;   // the rewards of the last end, until claimed

    public float ReadyWaitTime { get { return READY_WAIT_TIME; } }

    /// <summary>Starts (or ends) the matching wait for IndunId; the matching button of the HUD follows.</summary>
    public void SetMatching(ushort IndunId, bool bMatching)
    {
        IsMatching = bMatching;
        m_MatchingInDunId = bMatching ? IndunId : (ushort)0;
        if (!bMatching)
            m_Pvp.IsPvpRequest = false;
        CRightTopWIndow RightTop = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        if (RightTop != null)
            RightTop.SetDungeonMatching(bMatching);
        if (!bMatching)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LOGINDUNGEON);
    }

    /// <summary>The dungeon is ready on Server: the hero logs out here and in there (ANS_LOGIN then AnsLoginInDun).</summary>
    public void EnterDungeon(ushort IndunId, PacketDef.INDUNSERVER_INFO Server)
    {
        SetMatching(0, false);
        CurIndunId = IndunId;
        m_InDunServerToken = Server.Token;
        InDunFieldId = Server.FieldId;
        ClearDungeonState();
        Global.ChannelMgr.SessionToInDun(Server.ServerInfo);
    }

    /// <summary>The dungeon closed: back to the session server the hero came from.</summary>
    public void ExitDungeon()
    {
        if (!m_IsInDun)
            return;
        Global.ChannelMgr.InDunToSession();
    }

    /// <summary>True when IndunId is the event arena (its fights run through CArena).</summary>
    public bool IsArenaDungeon(ushort IndunId)
    {
        return IndunId != 0 && IndunId == m_Arena.ArenaId;
    }

    /// <summary>The dungeon IndunId runs: the special part of its type (PvP, guild war, siege, battle) is on.</summary>
    public void SetDungeonType(ushort IndunId)
    {
        CurIndunId = IndunId;
        SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(IndunId);
        EINDUN_TYPE Type = Def.HasValue ? (EINDUN_TYPE)Def.Value.Type : EINDUN_TYPE.NONE;
        m_Pvp.IsPvp = Type == EINDUN_TYPE.PVP_MODE;
        m_GuildWar.IsGuildWar = Type == EINDUN_TYPE.GUILD_WAR;
        m_SiegeWar.IsSiegeWar = Type == EINDUN_TYPE.SIEGE_WAR;
        if (m_SiegeWar.IsSiegeWar)
            m_SiegeWar.SiegeWarIndunId = IndunId;
        m_Battle.IsBattle = Type == EINDUN_TYPE.BATTLE_DUNGEON;
    }

    public void ClearDungeonState()
    {
        IndunState = EINDUN_STATE.WAIT;
        StateTime = 0f;
        Progress = 0;
        MaxProgress = 0;
        LeftTime = 0f;
        SceneId = 0;
        Wave = 0;
        MaxWave = 0;
        m_Missions.Clear();
        m_TeamScore.Clear();
        m_MemberScore.Clear();
        m_ObjectState.Clear();
    }

    public void SetEndResult(bool bClear, uint Score, INDUNREWARD_INFO[] Reward)
    {
        LastClear = bClear;
        LastScore = Score;
        LastReward = Reward;
        if (bClear && CurIndunId != 0)
            SetEnterCount(CurIndunId, GetEnterCount(CurIndunId) + 1);
    }

    // ------------------------------------------------------------------
    // Missions
    public void SetMission(INDUNMISSION_INFO Info) { m_Missions[Info.MissionId] = Info; }

    public void ClearMission() { m_Missions.Clear(); }

    public IEnumerable<INDUNMISSION_INFO> Missions { get { return m_Missions.Values; } }

    // ------------------------------------------------------------------
    // Scores and objects
    public void SetTeamScore(byte Team, uint Score) { m_TeamScore[Team] = Score; }

    public void SetMemberScore(INDUNMEMBERSCORE_INFO Info) { m_MemberScore[Info.Idx] = Info; }

    public void SetObjectState(uint Id, byte State) { m_ObjectState[Id] = State; }
}

public partial class CPvp
{
    public void RemoveTeamMember(ulong Idx)
    {
        m_Members.Remove(Idx);
    }
}

public partial class CSiegeWar
{
    readonly Dictionary<ushort, string> m_OwnerGuildName = new Dictionary<ushort, string>();

    public void SetOwnerGuildName(ushort IndunId, string Name) { m_OwnerGuildName[IndunId] = Name; }
}
