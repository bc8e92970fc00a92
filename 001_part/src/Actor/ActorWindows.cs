using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>
/// The frame of the hero's target (EWINDOW_ID.TARGET): name, level and HP of the selected
/// object; it closes itself when the target goes or dies.
/// </summary>
public class CTargetWindow : CWindow
{
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UISlider m_HpSlider;

    CBaseObject m_Target;

    public CBaseObject Target { get { return m_Target; } }

    public void SetTarget(CBaseObject Target)
    {
        m_Target = Target;
        if (Target == null)
        {
            SetActiveWindow(false);
            return;
        }
        m_NameLabel.text = Target.ObjectIdentity.m_Name;
        m_LevelLabel.text = Target.IsLevel() ? "Lv." + Target.ObjectInfo.m_Lev : string.Empty;
        UpdateHp();
    }

    void UpdateHp()
    {
        CObjectStatus Status = m_Target.ObjectStatus;
        m_HpSlider.value = Status.m_MaxHP > 0 ? Mathf.Clamp01((float)Status.m_HP / Status.m_MaxHP) : 1f;
    }

    void Update()
    {
        if (m_Target == null)
            return;
        if (m_Target.Unit == null || m_Target.ObjectState.IsDie)
        {
            SetTarget(null);
            return;
        }
        UpdateHp();
    }
}

/// <summary>
/// The revival window (EWINDOW_ID.RevivalWindow) shown when the hero dies: revive here or in
/// town; it remembers whether auto hunting was on so it resumes after the revival.
/// </summary>
public class CRevivalWindow : CWindow
{
    public const byte REVIVE_TOWN = 0;
    public const byte REVIVE_HERE = 1;

    public UIButton m_TownBtn;
    public UIButton m_HereBtn;

    public bool IsAutoHero;

    /// <summary>True while the revival window is up.</summary>
    public static bool IsOpen()
    {
        CRevivalWindow Wnd = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
        return Wnd != null && Wnd.IsActive();
    }

    public void OnTownBtn()
    {
        Revive(REVIVE_TOWN);
    }

    public void OnHereBtn()
    {
        Revive(REVIVE_HERE);
    }

    void Revive(byte Type)
    {
        Global.NetworkMgr.ReqRevive(Type);
    }
}

/// <summary>
/// The arena page of the hero menu (EWINDOW_ID.ARENA): the hero's rank and score, the ranking
/// rows received so far (page by page), the matching list and the ranking rewards. Opening it asks
/// for the hero's record, which brings the ranking's first page.
/// </summary>
public class CArenaWindow : CWindow
{
    public UILabel m_RankLabel;
    public UILabel m_ScoreLabel;
    public UILabel m_RecordLabel;
    public UIReuseGrid m_RankGrid;
    public UIReuseGrid m_MatchingGrid;
    public UIReuseGrid m_RewardGrid;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (!bActive)
            return;
        SetRewardInfo();
        Global.InDungeonMgr.Arena.ReqInfo();
    }

    /// <summary>The open arena's ranking rewards: a row for each reward of each rank range.</summary>
    public void SetRewardInfo()
    {
        m_RewardGrid.ClearItem(false);
        List<SArenaEventRankingReward> Ranks = IGlobal.DataMgr.GetArenaEventRankingReward(Global.InDungeonMgr.Arena.ArenaId);
        if (Ranks != null)
        {
            for (int i = 0; i < Ranks.Count; i++)
            {
                List<SIndunReward> Rewards = IGlobal.DataMgr.GetIndunRewardList(Ranks[i].RewardId);
                if (Rewards == null)
                    continue;
                for (int j = 0; j < Rewards.Count; j++)
                    m_RewardGrid.AddItem(new CArenaRewardCellData { m_ArenaReward = Ranks[i], m_IndunReward = Rewards[j] }, false);
            }
        }
        m_RewardGrid.UpdateAllCellData();
    }

    readonly List<ARENAEVENTRANK_INFO> m_Ranks = new List<ARENAEVENTRANK_INFO>();
    uint m_HeroRank, m_HeroRankRate, m_HeroScore, m_HeroWin, m_HeroTotal;

    public List<ARENAEVENTRANK_INFO> Ranks { get { return m_Ranks; } }
    public uint HeroRank { get { return m_HeroRank; } }
    public uint HeroScore { get { return m_HeroScore; } }

    public void AddRank(ARENAEVENTRANK_INFO Info)
    {
        m_Ranks.Add(Info);
    }

    public void SetHeroInfo(uint HeroRank, uint HeroRankRate, uint HeroScore, uint HeroWin, uint HeroTotal)
    {
        m_HeroRank = HeroRank;
        m_HeroRankRate = HeroRankRate;
        m_HeroScore = HeroScore;
        m_HeroWin = HeroWin;
        m_HeroTotal = HeroTotal;
        m_RankLabel.text = HeroRank > 0 ? HeroRank + " (" + HeroRankRate + "%)" : "-";
        m_ScoreLabel.text = HeroScore.ToString();
        m_RecordLabel.text = HeroWin + "/" + HeroTotal;
    }

    /// <summary>The ranking rows again, from the first one received.</summary>
    public void UpdateRankUI()
    {
        m_RankGrid.ClearItem(false);
        for (int i = 0; i < m_Ranks.Count; i++)
        {
            CArenaRankCellData Data = new CArenaRankCellData();
            Data.m_Id = i + 1;
            Data.m_Info = m_Ranks[i];
            m_RankGrid.AddItem(Data, i == m_Ranks.Count - 1);
        }
    }

    /// <summary>Forgets the rows (a new score request starts from page 1).</summary>
    public void Clear()
    {
        m_Ranks.Clear();
        m_RankGrid.ClearItem(true);
        Global.InDungeonMgr.Arena.CurPage = 0;
        Global.InDungeonMgr.Arena.IsMaxPage = false;
    }

    /// <summary>The opponents offered by the matching.</summary>
    public void SetMatchingInfo()
    {
        m_MatchingGrid.ClearItem(false);
        List<ARENAEVENTCHARACTER_INFO> List = Global.InDungeonMgr.Arena.MatchingList;
        if (List == null)
            return;
        for (int i = 0; i < List.Count; i++)
        {
            CArenaRankCellData Data = new CArenaRankCellData();
            Data.m_Id = i + 1;
            Data.m_Info.Idx = List[i].Idx;
            Data.m_Info.szName = List[i].szName;
            Data.m_Info.Race = List[i].Race;
            Data.m_Info.Class = List[i].Class;
            Data.m_Info.Gender = List[i].Gender;
            Data.m_Info.Country = List[i].Country;
            Data.m_Info.Lev = List[i].Lev;
            Data.m_Info.GearScore = List[i].GearScore;
            Data.m_Info.Score = List[i].Score;
            // the opponent's place, from the ranking rows received (the offer itself carries none)
            Data.m_Info.Rank = m_Ranks.Find(r => r.Idx == List[i].Idx).Rank;
            m_MatchingGrid.AddItem(Data, i == List.Count - 1);
        }
    }

    bool m_bMatchingAsked;

    public void OnBtnMatchingStart()
    {
        m_bMatchingAsked = Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON);
        Global.InDungeonMgr.Arena.ReqMatching();
    }

    void Update()
    {
        // a matching asked while the record and ranking were on their way (the return from a fight) goes out once they are in
        if (m_bMatchingAsked && !Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            m_bMatchingAsked = false;
            Global.InDungeonMgr.Arena.ReqMatching();
        }
    }

    public void OnBtnInfo()
    {
        Global.InDungeonMgr.Arena.ReqInfo();
    }
}

/// <summary>The result of an arena match (EWINDOW_ID.ARENARESULT): win or loss, score and rewards.</summary>
public class CArenaResultWindow : CWindow
{
    public GameObject m_WinObj;
    public GameObject m_LoseObj;
    public UILabel m_ScoreLabel;
    public UILabel m_TimeLabel;

    float m_CloseAt;

    /// <summary>Shows the result; the window closes by itself after TimeOut seconds.</summary>
    public void ShowResult(bool Result, float TimeOut, INDUNREWARD_INFO[] Info, uint Score)
    {
        m_CloseAt = Time.time + TimeOut;
        GlobalUtill.GameObjectActive(m_WinObj, Result);
        GlobalUtill.GameObjectActive(m_LoseObj, !Result);
        m_ScoreLabel.text = Score.ToString();
    }

    void Update()
    {
        if (m_CloseAt <= 0f)
            return;
        float Left = m_CloseAt - Time.time;
        m_TimeLabel.text = Mathf.CeilToInt(Mathf.Max(Left, 0f)).ToString();
        if (Left <= 0f)
        {
            m_CloseAt = 0f;
            SetActiveWindow(false);
        }
    }
}

/// <summary>A countdown on the HUD (EWINDOW_ID.TIMER), e.g. the time left in a dungeon.</summary>
public class CTimerWindow : CWindow
{
    public UILabel m_TimeLabel;

    ETIMERWIN_TYPE m_Type = ETIMERWIN_TYPE.NONE;
    float m_EndTime;

    public float LeftTime { get { return m_Type == ETIMERWIN_TYPE.NONE ? 0f : Mathf.Max(0f, m_EndTime - Time.time); } }

    public void SetTime(ETIMERWIN_TYPE Type, float Seconds)
    {
        m_Type = Type;
        m_EndTime = Time.time + Seconds;
        if (!IsActive())
            SetActiveWindow(true);
        Show();
    }

    public void StopTime()
    {
        m_Type = ETIMERWIN_TYPE.NONE;
        SetActiveWindow(false);
    }

    void Show()
    {
        int Left = Mathf.CeilToInt(LeftTime);
        m_TimeLabel.text = string.Format("{0:00}:{1:00}", Left / 60, Left % 60);
    }

    void Update()
    {
        if (m_Type == ETIMERWIN_TYPE.NONE)
            return;
        Show();
        if (LeftTime <= 0f)
            m_Type = ETIMERWIN_TYPE.NONE;
    }
}
