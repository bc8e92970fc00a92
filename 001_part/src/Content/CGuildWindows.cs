using System.Text;
using UnityEngine;

/// <summary>The guild screen of the hero menu: one panel per tab (0 guild, 1 guild war, ...).</summary>
public class CGuildWindow : CWindow
{
    public UIToggle[] m_Toggle;
    public GameObject[] m_TabObj;           // the panel of each toggle

    /// <summary>Opens the tab Idx and hides the other panels.</summary>
    public void SetToggle(int Idx)
    {
        for (int i = 0; i < m_Toggle.Length; i++)
            m_Toggle[i].Set(i == Idx);
        for (int i = 0; i < m_TabObj.Length; i++)
            GlobalUtill.GameObjectActive(m_TabObj[i], i == Idx);
    }
}

/// <summary>The guild boss list: choosing a boss (CGuildBossCell) marks it and arms the recall button.</summary>
public class CGuildBossWindow : CWindow
{
    public UIButton m_RecallBtn;

    SGuildBoss? m_SelectBoss;
    UISprite m_SelectSprite;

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
