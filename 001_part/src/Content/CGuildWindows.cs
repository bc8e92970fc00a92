using System.Text;
using UnityEngine;

/// <summary>
/// The guild screen of the hero menu: one panel per tab, each shown by its toggle: 0 the
/// guild's record, 1 its members and those waiting to join, 2 the guild bosses (the guild boss
/// window over this one).
/// </summary>
public class CGuildWindow : CWindow
{
    const int TAB_BOSS = 2;
    const uint TEXT_GUILD = 3080;           // "{0}  Lv.{1}  Rank {2}"
    const uint TEXT_MASTER = 3081;          // "Master {0}  Members {1}/{2}"
    const uint TEXT_NO_GUILD = 3082;        // "You are not in a guild."
    const uint TEXT_MEMBER = 3083;          // "{0}  Lv.{1}  {2}" (name, level, on line or not)
    const uint TEXT_ONLINE = 3084;
    const uint TEXT_OFFLINE = 3085;
    const uint TEXT_WAITING = 3086;         // "Waiting to join: {0}"

    public UIToggle[] m_Toggle;
    public GameObject[] m_TabObj;           // the panel of each toggle
    public UILabel m_InfoLabel;             // on the guild panel
    public UILabel m_MemberLabel;           // on the member panel

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            UpdateUI();
            SetToggle(0);
        }
        else
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_32);
        }
    }

    /// <summary>A tab's toggle was checked: its panel opens.</summary>
    public void OnToggleChange()
    {
        int Idx = System.Array.IndexOf(m_Toggle, UIToggle.current);
        if (Idx >= 0 && UIToggle.current.value)
            SetToggle(Idx);
    }

    /// <summary>Opens the tab Idx and hides the other panels; the boss tab opens the guild boss window.</summary>
    public void SetToggle(int Idx)
    {
        for (int i = 0; i < m_Toggle.Length; i++)
            m_Toggle[i].Set(i == Idx);
        for (int i = 0; i < m_TabObj.Length; i++)
            GlobalUtill.GameObjectActive(m_TabObj[i], i == Idx);

        if (Idx == TAB_BOSS)
            Global.WindowMgr.ShowWindow(EWINDOW_ID.EWINDOW_32);
        else
            Global.WindowMgr.HideWindow(EWINDOW_ID.EWINDOW_32);
    }

    /// <summary>The guild's record and its members as the guild manager keeps them.</summary>
    public void UpdateUI()
    {
        CGuildManager Guild = Global.GuildMgr;
        if (Guild.IsGuild == false || Guild.GuildInfo.HasValue == false)
        {
            m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(TEXT_NO_GUILD);
            m_MemberLabel.text = string.Empty;
            return;
        }
        PacketDataDef.GUILD_INFO Info = Guild.GuildInfo.Value;
        StringBuilder Str = new StringBuilder();
        Str.AppendFormat(IGlobal.DataMgr.GetInterFaceText(TEXT_GUILD), Info.szName, Guild.Lev, Guild.Ranking).AppendLine();
        Str.AppendFormat(IGlobal.DataMgr.GetInterFaceText(TEXT_MASTER), Info.szMasterName, Info.MemberNum, Info.MaxMemberNum);
        if (string.IsNullOrEmpty(Info.szNotice) == false)
            Str.AppendLine().Append(Info.szNotice);
        m_InfoLabel.text = Str.ToString();

        Str.Length = 0;
        foreach (CGuildMember Member in Guild.MemberList)
        {
            if (Str.Length > 0)
                Str.AppendLine();
            Str.AppendFormat(IGlobal.DataMgr.GetInterFaceText(TEXT_MEMBER), Member.Name, Member.Lev, IGlobal.DataMgr.GetInterFaceText(Member.bConnect ? TEXT_ONLINE : TEXT_OFFLINE));
        }
        for (int i = 0; i < Guild.WaitList.Count; i++)
            Str.AppendLine().AppendFormat(IGlobal.DataMgr.GetInterFaceText(TEXT_WAITING), Guild.WaitList[i].szName);
        m_MemberLabel.text = Str.ToString();
    }
}

/// <summary>
/// The guild boss list (EWINDOW_ID.EWINDOW_32, the guild window's boss tab): the bosses of this
/// period the server listed, each marked once the guild got its reward; choosing a boss
/// (CGuildBossCell) marks it and arms the recall button.
/// </summary>
public class CGuildBossWindow : CWindow
{
    public UIReuseGrid m_BossGrid;
    public UIButton m_RecallBtn;

    SGuildBoss? m_SelectBoss;
    UISprite m_SelectSprite;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateBossList();
    }

    /// <summary>The bosses of the guild manager's list that the boss table knows; nothing is chosen.</summary>
    public void UpdateBossList()
    {
        OnSelectBoss(null, null, false);
        m_BossGrid.ClearItem(false);
        foreach (System.Collections.Generic.KeyValuePair<ushort, bool> Boss in Global.GuildMgr.BossRewardRecv)
        {
            SGuildBoss? Def = IGlobal.DataMgr.GetGuildBoss(Boss.Key);
            if (Def.HasValue)
                m_BossGrid.AddItem(new CGuildBossCellData { m_GuildBossData = Def, m_bRewardRecv = Boss.Value, m_GuildBossWin = this }, false);
        }
        m_BossGrid.UpdateAllCellData();
    }

    public void OnSelectBoss(SGuildBoss? BossData, UISprite SelectSprite, bool bRewardRecv)
    {
        if (m_SelectSprite != null && m_SelectSprite != SelectSprite)
            GlobalUtill.GameObjectActive(m_SelectSprite.gameObject, false);

        m_SelectBoss = BossData;
        m_SelectSprite = SelectSprite;
        if (m_SelectSprite != null)
            GlobalUtill.GameObjectActive(m_SelectSprite.gameObject, true);

        // A boss whose reward was already received cannot be recalled again.
        m_RecallBtn.isEnabled = BossData.HasValue && bRewardRecv == false;
    }

    public void OnBtnRecall()
    {
        if (m_SelectBoss.HasValue == false)
            return;
        Global.NetworkMgr.ReqRecallGuildBoss(m_SelectBoss.Value.MonsterId);
    }
}

/// <summary>The quest screen of the hero menu: the received quests with their progress.</summary>
public class CQuestWindow : CWindow
{
    public UILabel m_ListLabel;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateUI();
    }

    public void UpdateUI()
    {
        StringBuilder Str = new StringBuilder();
        foreach (EQUEST_TYPE Type in System.Enum.GetValues(typeof(EQUEST_TYPE)))
        {
            foreach (CQuest Quest in Global.QuestMgr.GetQuestList(Type))
            {
                if (Quest.m_QuestDef.HasValue == false)
                    continue;
                if (Str.Length > 0)
                    Str.AppendLine();
                Str.Append(IGlobal.DataMgr.GetGameText(Quest.m_QuestDef.Value.NameId));
                if (Quest.m_QuestProcess.HasValue && Quest.m_QuestInfo.HasValue)
                    Str.AppendFormat("  {0:n0} / {1:n0}", Quest.m_QuestInfo.Value.Progress, Quest.m_QuestProcess.Value.SubjectValue);
            }
        }
        m_ListLabel.text = Str.ToString();
    }
}

/// <summary>The achievement-complete popup; the claimed rewards' box opens over it.</summary>
public class CAchieveNotifyWindow : CWindow
{
}
