using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>
/// State of the instance dungeons (Global.InDungeonMgr): whether the hero is inside one, the
/// matching in progress, entry counts, event dungeons announced by the server with their time
/// left and ranking, and the parts of the special instances: PvP, guild war, siege, battle and
/// the arena.
/// </summary>
public partial class CInDungeonManager
{
    public class CEventDungeon
    {
        public ushort IndunId;
        public int State;
        public float LeftTime;
    }

    readonly CPvp m_Pvp = new CPvp();
    readonly CGuildWar m_GuildWar = new CGuildWar();
    readonly CSiegeWar m_SiegeWar = new CSiegeWar();
    readonly CBattle m_Battle = new CBattle();
    readonly CArena m_Arena = new CArena();

    readonly Dictionary<ushort, CEventDungeon> m_EventDungeon = new Dictionary<ushort, CEventDungeon>();
    readonly Dictionary<ushort, uint> m_EnterCount = new Dictionary<ushort, uint>();
    readonly Dictionary<ushort, List<INDUNEVENTRANK_INFO>> m_Ranking = new Dictionary<ushort, List<INDUNEVENTRANK_INFO>>();
    readonly Dictionary<ushort, INDUNEVENTRANK_INFO> m_HeroRecord = new Dictionary<ushort, INDUNEVENTRANK_INFO>();
    readonly HashSet<ushort> m_RankingSyn = new HashSet<ushort>();

    bool m_IsInDun;

    public CPvp Pvp { get { return m_Pvp; } }
    public CGuildWar GuildWar { get { return m_GuildWar; } }
    public CSiegeWar SiegeWar { get { return m_SiegeWar; } }
    public CBattle Battle { get { return m_Battle; } }
    public CArena Arena { get { return m_Arena; } }

    public bool IsInDun { get { return m_IsInDun; } }

    public bool IsMatching;             // a dungeon matching is waiting for the server
    public ushort m_MatchingInDunId;
    public ushort InDunFieldId;
    public uint m_InDunServerToken;
    public bool IsReqIndunInfo;
    public bool IsBossIndunNotice;
    public bool IsDieNotice;            // the hero died inside; the revival notice is due
    public float InviteTime;            // when the pending dungeon invitation expires

    /// <summary>Logged in to an instance server: the hero is inside a dungeon.</summary>
    public void AnsLoginInDun()
    {
        m_IsInDun = true;
        IsMatching = false;
        IsDieNotice = false;
        if (IsArenaDungeon(CurIndunId))
            m_Arena.AnsLoginInDun();
        // The hop goes on like a login: the character list, then ANS_CHARACTERINFO.
        Global.NetworkMgr.ReqCharacterList(1);
    }

    /// <summary>Back on the session server: the dungeon and its special parts are over.</summary>
    public void AnsLoginSession()
    {
        LeaveDungeon();
        // The hop goes on like a login: the character list, then ANS_CHARACTERINFO.
        Global.NetworkMgr.ReqCharacterList(1);
    }

    void LeaveDungeon()
    {
        HidePlayerView();
        m_IsInDun = false;
        IsDieNotice = false;
        m_Pvp.IsPvp = false;
        m_GuildWar.IsGuildWar = false;
        m_SiegeWar.IsSiegeWar = false;
        m_Battle.IsBattle = false;
        m_Arena.AnsLoginSession();
    }

    /// <summary>The player chose to leave the dungeon (the back key's prompt): the server closes it (SYN_INDUNSTATE CLOSE) and ExitDungeon takes the hero back.</summary>
    public void EscapeGame()
    {
        if (!m_IsInDun)
            return;
        IsMatching = false;
        Global.NetworkMgr.ReqExitIndun();
    }

    /// <summary>Forgets the dungeon state (log out, back to the select screen).</summary>
    public void Reset()
    {
        m_IsInDun = false;
        IsMatching = false;
        m_MatchingInDunId = 0;
        InDunFieldId = 0;
        m_InDunServerToken = 0;
        IsReqIndunInfo = false;
        IsBossIndunNotice = false;
        IsDieNotice = false;
        InviteTime = 0f;
        m_EventDungeon.Clear();
        m_EnterCount.Clear();
        m_Ranking.Clear();
        m_HeroRecord.Clear();
        m_RankingSyn.Clear();
        m_Pvp.Clear();
        m_SiegeWar.Clear();
        m_GuildWar.IsGuildWar = false;
        m_Battle.IsBattle = false;
        m_Arena.Init();
    }

    /// <summary>Keeps (Save) or drops the death notice when the hero revives; the spectator view ends.</summary>
    public void SaveInfo(bool Save)
    {
        if (!Save)
            IsDieNotice = false;
        HidePlayerView();
    }

    const uint TEXT_PLAYERVIEW = 946;   // "You are down: the camera follows those still fighting."

    /// <summary>
    /// The hero died where no revival window is offered (PvP, the battle): while other players in
    /// view still fight, the spectator view (EWINDOW_28) follows them, its next button going from
    /// one to the next.
    /// </summary>
    public void ShowPlayerView()
    {
        List<ulong> Alive = new List<ulong>();
        foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER))
        {
            if (!Obj.ObjectState.IsDie)
                Alive.Add(Obj.ObjectIdentity.m_Idx);
        }
        if (Alive.Count == 0)
            return;
        CPlayerViewWindow View = Global.WindowMgr.GetDynamicWindow<CPlayerViewWindow>(EWINDOW_ID.EWINDOW_28);
        if (View == null)
            return;
        View.DeleteAll();
        for (int i = 0; i < Alive.Count; i++)
            View.AddView(Alive[i]);
        View.SetText(IGlobal.DataMgr.GetInterFaceText(TEXT_PLAYERVIEW));
        View.SetNextObjectView();
    }

    /// <summary>The hero lives again or left the dungeon: the spectator view closes.</summary>
    public void HidePlayerView()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_28);
    }

    // ------------------------------------------------------------------
    // Entry counts and event dungeons
    public uint GetEnterCount(ushort IndunId)
    {
        uint Count;
        return m_EnterCount.TryGetValue(IndunId, out Count) ? Count : 0;
    }

    public void SetEnterCount(ushort IndunId, uint Count)
    {
        m_EnterCount[IndunId] = Count;
    }

    public void AddEventDungeon(ushort IndunId, int State, float LeftTime)
    {
        CEventDungeon Event;
        if (!m_EventDungeon.TryGetValue(IndunId, out Event))
        {
            Event = new CEventDungeon();
            Event.IndunId = IndunId;
            m_EventDungeon.Add(IndunId, Event);
        }
        Event.State = State;
        Event.LeftTime = LeftTime;
    }

    public List<INDUNEVENTRANK_INFO> GetDungeonRanking(ushort IndunId)
    {
        List<INDUNEVENTRANK_INFO> List;
        m_Ranking.TryGetValue(IndunId, out List);
        return List;
    }

    /// <summary>True while the ranking of that dungeon matches the server (no request needed).</summary>
    public bool GetDungeonRankingSyn(ushort IndunId)
    {
        return m_RankingSyn.Contains(IndunId);
    }

    public INDUNEVENTRANK_INFO? GetHeroRecord(ushort IndunId)
    {
        INDUNEVENTRANK_INFO Info;
        if (m_HeroRecord.TryGetValue(IndunId, out Info))
            return Info;
        return null;
    }

    public void SetDungeonRanking(ushort IndunId, List<INDUNEVENTRANK_INFO> Ranking, INDUNEVENTRANK_INFO? HeroRecord)
    {
        m_Ranking[IndunId] = Ranking;
        if (HeroRecord.HasValue)
            m_HeroRecord[IndunId] = HeroRecord.Value;
        m_RankingSyn.Add(IndunId);
    }
}

/// <summary>The PvP instance: its teams and the hero's input pacing.</summary>
public partial class CPvp
{
    /// <summary>The team mark on name cards (the party mark of the icon atlas).</summary>
    public const uint TEAM_ICON_ID = 680;
    public static readonly Vector2 TEAM_ICON_SIZE = new Vector2(32f, 32f);

    readonly Dictionary<ulong, PVPTEAMMEMBER_INFO> m_Members = new Dictionary<ulong, PVPTEAMMEMBER_INFO>();

    public bool IsPvp;
    public bool IsPvpRequest;           // a PvP match was asked for and not answered yet
    public float PvpInputTime;          // Time.time of the hero's last input inside PvP

    public void Clear()
    {
        IsPvp = false;
        IsPvpRequest = false;
        m_Members.Clear();
    }

    public PVPTEAMMEMBER_INFO? GetPvpMember(ulong Idx)
    {
        PVPTEAMMEMBER_INFO Info;
        if (m_Members.TryGetValue(Idx, out Info))
            return Info;
        return null;
    }

    public void UpdateTeamMember(PVPTEAMMEMBER_INFO Info)
    {
        m_Members[Info.Idx] = Info;
    }

    public bool IsTeamMember(CBaseObject Obj)
    {
        return Obj != null && m_Members.ContainsKey(Obj.ObjectIdentity.m_Idx);
    }

    /// <summary>Team members get the team mark on their name card.</summary>
    public void SetPvpTeamIcon(CCharacter Character, bool Show)
    {
        if (Character == null || Character.Unit == null || Character.Unit.NameCard == null)
            return;
        Character.Unit.NameCard.SetIcon(CPvp.TEAM_ICON_ID, Show && IsTeamMember(Character), CPvp.TEAM_ICON_SIZE);
    }

    /// <summary>Refreshes the team marks of every character in view.</summary>
    public void UIReset()
    {
        foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER))
            SetPvpTeamIcon(Obj as CCharacter, IsPvp);
    }

    /// <summary>Any hero input inside PvP counts as activity (the server kicks idle players).</summary>
    public void CheckPvpInput()
    {
        if (Input.anyKeyDown || Input.GetMouseButtonDown(0) || Global.InputMgr.IsJoystick())
            PvpInputTime = Time.time;
    }

    /// <summary>The hero died inside PvP: auto hunting stops until the revival; the hero watches the others.</summary>
    public void SetHeroDie()
    {
        if (Global.HERO != null && Global.HERO.AutoManager != null)
            Global.HERO.AutoManager.StopAutoHunting();
        Global.InDungeonMgr.ShowPlayerView();
    }
}

/// <summary>The guild war instance.</summary>
public class CGuildWar
{
    public bool IsGuildWar;

    /// <summary>A member of the hero's guild gets the guild mark on its name card.</summary>
    public void UpdateGuildWarIndunMemberState(CCharacter Character, bool Remove)
    {
        if (Character == null || Character.Unit == null || Global.HERO == null)
            return;
        bool Member = !Remove && Character.ObjectIdentity.m_GuildId != 0 && Character.ObjectIdentity.m_GuildId == Global.HERO.ObjectIdentity.m_GuildId;
        Character.Unit.NameCard.SetIcon(CPvp.TEAM_ICON_ID, Member, CPvp.TEAM_ICON_SIZE);
    }
}

/// <summary>The siege war: the instance in play, each siege's owner guild and tax rate.</summary>
public partial class CSiegeWar
{
    readonly Dictionary<ushort, ulong> m_OwnerGuild = new Dictionary<ushort, ulong>();
    readonly Dictionary<ushort, int> m_TaxRate = new Dictionary<ushort, int>();

    public bool IsSiegeWar;
    public ushort SiegeWarIndunId;

    public void Clear()
    {
        IsSiegeWar = false;
        SiegeWarIndunId = 0;
        m_OwnerGuild.Clear();
        m_TaxRate.Clear();
    }

    public ulong GetOwnerGuildId(ushort IndunId)
    {
        ulong Guild;
        return m_OwnerGuild.TryGetValue(IndunId, out Guild) ? Guild : 0;
    }

    public void SetOwnerGuildId(ushort IndunId, ulong GuildIdx)
    {
        m_OwnerGuild[IndunId] = GuildIdx;
    }

    public void AddTaxRate(ushort IndunId, int TaxRate)
    {
        m_TaxRate[IndunId] = TaxRate;
    }
}

/// <summary>The battle field instance.</summary>
public class CBattle
{
    public bool IsBattle;

    /// <summary>The hero died in the battle: auto hunting stops until the revival; the hero watches the others.</summary>
    public void SetHeroDie()
    {
        if (Global.HERO != null && Global.HERO.AutoManager != null)
            Global.HERO.AutoManager.StopAutoHunting();
        Global.InDungeonMgr.ShowPlayerView();
    }
}
