using System.Collections.Generic;
using UnityEngine;

/// <summary>Row of the dungeon list of CDungeonEnterWindow.</summary>
public class CDungeonListCellData : IReuseCellData
{
    public SIndunDEF m_IndunDef;
    public bool m_Select;
    public CDungeonEnterWindow m_Win;
    public int Index { get; set; }
}

public class CDungeonListCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_LevLabel;
    public UISprite m_Select;

    CDungeonListCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CDungeonListCellData;
        if (m_Data == null)
            return;
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_IndunDef.NameId);
        m_LevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), m_Data.m_IndunDef.LevMin);
        GlobalUtill.GameObjectActive(m_Select.gameObject, m_Data.m_Select);
    }

    public void OnClick()
    {
        if (m_Data != null && m_Data.m_Win != null)
            m_Data.m_Win.SelectDungeon(m_Data.m_IndunDef);
    }
}

/// <summary>
/// The hero menu's dungeon screen: dungeon mode (normal, hard, chaos tabs) or challenge mode
/// (normal and timed tabs); a list of the tab's dungeons, the chosen one's rewards and the enter
/// button.
/// </summary>
public class CDungeonEnterWindow : CWindow
{
    public enum ETAB
    {
        NORMAL = 0,
        HARD,
        CHAOS,
        CHALLENGE_NORMAL,
        CHALLENGE_TIME,
    }

    public GameObject m_DungeonTabRoot;
    public GameObject m_ChallengeTabRoot;
    public UIToggle[] m_Tabs;               // indexed by ETAB
    public UIReuseGrid m_DungeonGrid;
    public UIReuseGrid m_RewardGrid;
    public UILabel m_NameLabel;
    public UILabel m_LevLabel;
    public UIButton m_EnterBtn;

    ETAB m_Tab = ETAB.NORMAL;
    SIndunDEF? m_SelectIndun;

    protected override void InitWindow()
    {
        base.InitWindow();
        m_DungeonGrid.InitData(null);
        m_RewardGrid.InitData(null);
    }

    public void SetDungeonMode()
    {
        GlobalUtill.GameObjectActive(m_DungeonTabRoot, true);
        GlobalUtill.GameObjectActive(m_ChallengeTabRoot, false);
        SetNormalTab();
    }

    public void SetChallengeMode()
    {
        GlobalUtill.GameObjectActive(m_DungeonTabRoot, false);
        GlobalUtill.GameObjectActive(m_ChallengeTabRoot, true);
        SetChallenge_NormalTab();
    }

    public void SetNormalTab() { SetTab(ETAB.NORMAL); }
    public void SetHardTab() { SetTab(ETAB.HARD); }
    public void SetChaosTab() { SetTab(ETAB.CHAOS); }
    public void SetChallenge_NormalTab() { SetTab(ETAB.CHALLENGE_NORMAL); }
    public void SetChallenge_TimeTab() { SetTab(ETAB.CHALLENGE_TIME); }

    bool IsTabDungeon(ETAB Tab, SIndunDEF Def)
    {
        switch (Tab)
        {
            case ETAB.NORMAL: return Def.Type == (ushort)EINDUN_TYPE.NORMAL;
            case ETAB.HARD: return Def.Type == (ushort)EINDUN_TYPE.HARD;
            case ETAB.CHAOS: return Def.Type == (ushort)EINDUN_TYPE.CHAOS;
            case ETAB.CHALLENGE_NORMAL: return Def.Type == (ushort)EINDUN_TYPE.CHALLENGE_NORMAL && Def.PriceType != (byte)PACKET.PRICE_TYPE.TYPE_TIME;
            case ETAB.CHALLENGE_TIME: return Def.Type == (ushort)EINDUN_TYPE.CHALLENGE_NORMAL && Def.PriceType == (byte)PACKET.PRICE_TYPE.TYPE_TIME;
        }
        return false;
    }

    /// <summary>Lists the tab's dungeons by entry level and chooses the first.</summary>
    void SetTab(ETAB Tab)
    {
        m_Tab = Tab;
        for (int i = 0; i < m_Tabs.Length; i++)
            m_Tabs[i].value = (i == (int)Tab);

        List<SIndunDEF> List = new List<SIndunDEF>();
        foreach (SIndunDEF Def in IGlobal.DataMgr.GetIndunDef().Values)
        {
            if (IsTabDungeon(Tab, Def))
                List.Add(Def);
        }
        List.Sort((a, b) => a.LevMin != b.LevMin ? a.LevMin.CompareTo(b.LevMin) : a.Id.CompareTo(b.Id));

        m_DungeonGrid.ClearItem(false);
        for (int i = 0; i < List.Count; i++)
            m_DungeonGrid.AddItem(new CDungeonListCellData { m_IndunDef = List[i], m_Win = this }, false);

        if (List.Count > 0)
            SelectDungeon(List[0]);
        else
            SelectDungeon(null);
    }

    /// <summary>Shows a dungeon (its name, entry level and rewards) and marks it in the list.</summary>
    public void SelectDungeon(SIndunDEF? Def)
    {
        m_SelectIndun = Def;

        if (m_DungeonGrid.DataList != null)
        {
            for (int i = 0; i < m_DungeonGrid.DataList.Count; i++)
            {
                CDungeonListCellData Cell = m_DungeonGrid.DataList[i] as CDungeonListCellData;
                if (Cell != null)
                    Cell.m_Select = Def.HasValue && Cell.m_IndunDef.Id == Def.Value.Id;
            }
        }
        m_DungeonGrid.UpdateAllCellData();

        m_RewardGrid.ClearItem(false);
        // a tab without dungeons shows no name or level
        GlobalUtill.GameObjectActive(m_NameLabel.gameObject, Def.HasValue);
        GlobalUtill.GameObjectActive(m_LevLabel.gameObject, Def.HasValue);
        if (Def.HasValue)
        {
            m_NameLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
            m_LevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), Def.Value.LevMin);
            m_EnterBtn.isEnabled = Global.HERO != null && Global.HERO.ObjectInfo.m_Lev >= Def.Value.LevMin;

            List<SIndunReward> Rewards = IGlobal.DataMgr.GetIndunRewardList(Def.Value.Id);
            if (Rewards != null)
            {
                for (int i = 0; i < Rewards.Count; i++)
                    m_RewardGrid.AddItem(new CDungeonRewardCellData { m_IndunReward = Rewards[i] }, false);
            }
        }
        else
        {
            m_EnterBtn.isEnabled = false;
        }
        m_RewardGrid.UpdateAllCellData();
    }

    public void OnBtnEnter()
    {
        if (m_SelectIndun.HasValue == false)
            return;
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
            return;
        Global.NetworkMgr.ReqIndunEnter(m_SelectIndun.Value.Id);
    }

    /// <summary>The tutorial points at the enter button: the guide's callback runs on its click too.</summary>
    public void EnableGuide(EGUIDE_STEP Step, MonoBehaviour Target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        go = m_EnterBtn.gameObject;
        widget = m_EnterBtn.GetComponentInChildren<UIWidget>();
        m_EnterBtn.onClick.Add(new EventDelegate(Target, FunctionName));
        m_GuideStep = Step;
    }

    /// <summary>Removes the guide's callback added by EnableGuide for that step.</summary>
    public void DisableGuide(EGUIDE_STEP Step)
    {
        if (m_GuideStep.HasValue == false)
            return;
        // The button's own handler is first; the guide added the last one.
        if (m_EnterBtn.onClick.Count > 1)
            m_EnterBtn.onClick.RemoveAt(m_EnterBtn.onClick.Count - 1);
        m_GuideStep = null;
    }

    EGUIDE_STEP? m_GuideStep;
}

/// <summary>The in-dungeon HUD: the result panel and the exit prompt.</summary>
public class CDungeonWindow : CWindow
{
    public GameObject m_ResultObj;
    public GameObject m_ExitObj;

    /// <summary>True while the dungeon result is on screen (notices wait meanwhile).</summary>
    public bool bShowResult { get; private set; }

    public void ShowResult(bool bShow)
    {
        bShowResult = bShow;
        GlobalUtill.GameObjectActive(m_ResultObj, bShow);
    }

    /// <summary>After the dungeon ended: the result goes, the exit prompt shows.</summary>
    public void ShowExitDungeon()
    {
        if (IsActive() == false)
            SetActiveWindow(true);
        ShowResult(false);
        GlobalUtill.GameObjectActive(m_ExitObj, true);
    }

    public void OnBtnExit()
    {
        GlobalUtill.GameObjectActive(m_ExitObj, false);
        Global.NetworkMgr.ReqExitIndun();
    }
}

/// <summary>Ranking popup of an event dungeon, opened from its event icon.</summary>
public class CBossRankingWindow : CWindow
{
    public Transform m_Body;
    public UILabel[] m_RankLabels;          // one line per shown rank
    public UILabel m_HeroRecordLabel;
    public UIButton m_DungeonBtn;

    ushort m_IndunId;
    readonly List<string> m_RankingList = new List<string>();

    public ushort IndunId { get { return m_IndunId; } }

    /// <summary>Places the popup at a screen point.</summary>
    public void SetPosition(Vector2 ScreenPos)
    {
        Camera Cam = UICamera.currentCamera;
        if (Cam == null)
            return;
        Vector3 World = Cam.ScreenToWorldPoint(new Vector3(ScreenPos.x, ScreenPos.y, 0f));
        m_Body.position = new Vector3(World.x, World.y, m_Body.position.z);
    }

    /// <summary>Starts the popup for a dungeon: the old ranking is cleared.</summary>
    public void SetIndunId(ushort IndunId)
    {
        m_IndunId = IndunId;
        m_RankingList.Clear();
        m_HeroRecordLabel.text = string.Empty;
    }

    public void SetDungeonButton(bool bEnable)
    {
        m_DungeonBtn.isEnabled = bEnable;
    }

    public void HeroRecord(long Rank, long Score)
    {
        m_HeroRecordLabel.text = string.Format("{0} {1:n0}", Rank > 0 ? Rank.DisplayWithSuffix() : "-", Score);
    }

    public void AddRanking(long Rank, string Name, long Score)
    {
        m_RankingList.Add(string.Format("{0} {1} {2:n0}", Rank.DisplayWithSuffix(), Name, Score));
    }

    /// <summary>Writes the collected ranks into the lines; lines without a rank are emptied.</summary>
    public void UpdateUI()
    {
        for (int i = 0; i < m_RankLabels.Length; i++)
            m_RankLabels[i].text = i < m_RankingList.Count ? m_RankingList[i] : string.Empty;
    }

    public void OnBtnDungeon()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
            return;
        Global.NetworkMgr.ReqIndunEnter(m_IndunId);
        SetActiveWindow(false);
    }
}

/// <summary>
/// The siege war screen over the field: the siege dungeon's name and entry level, the apply button
/// and the close button. Shown, it stands on the back-key history (SIEGE_POPUP); hidden, it leaves
/// it and is destroyed, so the event icon builds it afresh.
/// </summary>
public class CSiegeWindow : CWindow
{
    public UILabel m_NameLabel;
    public UILabel m_LevLabel;
    public UIButton m_ApplyBtn;

    ushort m_IndunId;

    public void SetSiegeInfo(ushort IndunId)
    {
        m_IndunId = IndunId;
        SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(IndunId);
        if (Def.HasValue == false)
        {
            m_NameLabel.text = string.Empty;
            m_LevLabel.text = string.Empty;
            m_ApplyBtn.isEnabled = false;
            return;
        }
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
        m_LevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), Def.Value.LevMin);
        // Only a guild member can apply.
        m_ApplyBtn.isEnabled = Global.GuildMgr.IsGuild;
    }

    public void OnBtnApply()
    {
        if (m_IndunId == 0 || Global.GuildMgr.IsGuild == false)
            return;
        Global.NetworkMgr.ReqSiegeWarEventMatchingState(m_IndunId);
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);
        if (bActive)
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.SIEGE_POPUP, this);
        else
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.SIEGE_POPUP);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive == false)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SIEGE);
    }

    public void OnBtnClose()
    {
        SetActiveWindow(false);
    }
}
