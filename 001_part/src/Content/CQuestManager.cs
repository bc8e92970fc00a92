using System.Collections.Generic;
using UnityEngine;

/// <summary>A quest the hero has received, with its table rows and the server's state.</summary>
public class CQuest
{
    public ushort m_QuestID;
    public SQuestDEF? m_QuestDef;
    public SQuestProcess? m_QuestProcess;
    public PacketDataDef.QUEST_INFO? m_QuestInfo;

    public CQuest(PacketDataDef.QUEST_INFO Info)
    {
        m_QuestID = Info.QuestId;
        m_QuestDef = IGlobal.DataMgr.GetQuestDef(Info.QuestId);
        if (m_QuestDef.HasValue)
            m_QuestProcess = IGlobal.DataMgr.GetQuestProcess(m_QuestDef.Value.ProcessId);
        m_QuestInfo = Info;
    }

    public EQUEST_STATE State
    {
        get { return m_QuestInfo.HasValue ? (EQUEST_STATE)m_QuestInfo.Value.State : EQUEST_STATE.QUEST_STATE_NONE; }
    }
}

/// <summary>A quest the hero can receive now (or, for rewarded quests, has finished).</summary>
public struct SCompleteQuest
{
    public ushort QuestId;
    public SQuestDEF? QuestDef;
}

/// <summary>The spot of a position quest on the current field; walking into it reports progress.</summary>
public class CQuestPos
{
    public ushort Id;               // quest id
    public Vector3 Pos;
    public bool bPick;              // the progress request was sent once already
    public CEffect Effect;
}

/// <summary>
/// Keeps the hero's quests: the received ones with their state (from the quest packets), the
/// rewarded ones, the list that can be received now, the NPC markers and the position spots.
/// </summary>
public class CQuestManager
{
    // Effect shown on a quest spot (a trigger on the QuestPlace layer).
    public const ushort QUEST_PLACE_EFFECT_ID = 73;

    Dictionary<ushort, CQuest> m_QuestList = new Dictionary<ushort, CQuest>();
    HashSet<ushort> m_CompleteList = new HashSet<ushort>();
    Dictionary<ushort, CQuestPos> m_QuestPos = new Dictionary<ushort, CQuestPos>();

    public void Init()
    {
        m_QuestList.Clear();
        m_CompleteList.Clear();
        ClearQuestPos();
    }

    /// <summary>Adds or updates a received quest (SYN_QUESTINFO, ANS_ADDQUEST, ANS_QUESTLIST).</summary>
    public void SetQuestInfo(PacketDataDef.QUEST_INFO Info)
    {
        CQuest Quest;
        if (m_QuestList.TryGetValue(Info.QuestId, out Quest))
            Quest.m_QuestInfo = Info;
        else
            m_QuestList.Add(Info.QuestId, new CQuest(Info));
        m_CompleteList.Remove(Info.QuestId);
        QuestChanged();
    }

    public void RemoveQuest(ushort QuestId)
    {
        m_QuestList.Remove(QuestId);
        RemoveQuestPos(QuestId);
        QuestChanged();
    }

    /// <summary>Records a rewarded quest (ANS_QUESTREWARD, ANS_QUESTLIST); it leaves the received list.</summary>
    public void SetCompleteQuest(ushort QuestId)
    {
        m_QuestList.Remove(QuestId);
        RemoveQuestPos(QuestId);
        m_CompleteList.Add(QuestId);
        QuestChanged();
    }

    /// <summary>A rewarded daily quest can be received again (ANS_CLEAR_DAILYQUEST).</summary>
    public void RemoveCompleteQuest(ushort QuestId)
    {
        m_CompleteList.Remove(QuestId);
        QuestChanged();
    }

    // The NPC quest markers and the mission badge follow the quest states.
    void QuestChanged()
    {
        Global.ObjectMgr.UpdateNpcQuestMark();
        Global.ContentsMgr.CheckNoticContents();
    }

    public CQuest GetQuest(ushort QuestId)
    {
        CQuest Quest;
        m_QuestList.TryGetValue(QuestId, out Quest);
        return Quest;
    }

    /// <summary>Received quests of a type, by id; never null.</summary>
    public List<CQuest> GetQuestList(EQUEST_TYPE Type)
    {
        List<CQuest> List = new List<CQuest>();
        foreach (CQuest Quest in m_QuestList.Values)
        {
            if (Quest.m_QuestDef.HasValue && Quest.m_QuestDef.Value.Type == (byte)Type)
                List.Add(Quest);
        }
        List.Sort((a, b) => a.m_QuestID.CompareTo(b.m_QuestID));
        return List;
    }

    /// <summary>Received and not yet finished.</summary>
    public bool IsActiveQuest(ushort QuestId)
    {
        CQuest Quest = GetQuest(QuestId);
        return Quest != null && Quest.State != EQUEST_STATE.QUEST_STATE_COMPLETE;
    }

    /// <summary>Finished, the reward waits to be claimed.</summary>
    public bool IsRewardStandby(ushort QuestId)
    {
        CQuest Quest = GetQuest(QuestId);
        return Quest != null && Quest.State == EQUEST_STATE.QUEST_STATE_COMPLETE;
    }

    /// <summary>Rewarded.</summary>
    public bool IsCompleteQuest(ushort QuestId)
    {
        return m_CompleteList.Contains(QuestId);
    }

    /// <summary>
    /// Quests the hero can receive now: not received, not rewarded, the previous quest rewarded and
    /// the hero's level inside MinLev..MaxLev (MaxLev 0: no upper limit). Ordered by id; never null.
    /// </summary>
    public List<SCompleteQuest> GetWillRecvList()
    {
        List<SCompleteQuest> List = new List<SCompleteQuest>();
        int Lev = Global.HERO != null ? (int)Global.HERO.ObjectInfo.m_Lev : 0;
        foreach (SQuestDEF Def in IGlobal.DataMgr.GetQuestDef().Values)
        {
            if (m_QuestList.ContainsKey(Def.Id) || m_CompleteList.Contains(Def.Id))
                continue;
            if (Def.PrevQuestId != 0 && m_CompleteList.Contains(Def.PrevQuestId) == false)
                continue;
            if (Lev < Def.MinLev || (Def.MaxLev != 0 && Lev > Def.MaxLev))
                continue;
            List.Add(new SCompleteQuest { QuestId = Def.Id, QuestDef = Def });
        }
        List.Sort((a, b) => a.QuestId.CompareTo(b.QuestId));
        return List;
    }

    /// <summary>
    /// The marker of an NPC: a finished quest to hand in wins over a quest to give. QuestId gets the
    /// quest the marker is for.
    /// </summary>
    public ENPCQUEST_STATE NpcQuestState(ushort NpcId, ref ushort QuestId)
    {
        foreach (CQuest Quest in m_QuestList.Values)
        {
            if (Quest.m_QuestDef.HasValue && Quest.m_QuestDef.Value.OrderNpcId == NpcId && Quest.State == EQUEST_STATE.QUEST_STATE_COMPLETE)
            {
                QuestId = Quest.m_QuestID;
                return ENPCQUEST_STATE.ENPCQUEST_REWARDRECV;
            }
        }

        List<SCompleteQuest> WillRecv = GetWillRecvList();
        for (int i = 0; i < WillRecv.Count; i++)
        {
            if (WillRecv[i].QuestDef.Value.OrderNpcId == NpcId)
            {
                QuestId = WillRecv[i].QuestId;
                return ENPCQUEST_STATE.ENPCQUEST_QUESTRECV;
            }
        }

        QuestId = 0;
        return ENPCQUEST_STATE.NONE;
    }

    /// <summary>Asks the server for the receivable quests that start by themselves (Attrib bit 0).</summary>
    public void AutoQuestReq()
    {
        List<SCompleteQuest> WillRecv = GetWillRecvList();
        for (int i = 0; i < WillRecv.Count; i++)
        {
            if ((WillRecv[i].QuestDef.Value.Attrib & 1) != 0)
                Global.NetworkMgr.ReqAddQuest(WillRecv[i].QuestId);
        }
    }

    #region Quest spots
    /// <summary>
    /// Rebuilds the spots of the position quests in progress on the current field, each with its
    /// trigger effect (called after entering a map).
    /// </summary>
    public void CheckQuestPos()
    {
        ClearQuestPos();
        if (Global.HERO == null)
            return;

        ushort FieldId = (ushort)Global.SceneMgr.CurrentFieldID;
        foreach (CQuest Quest in m_QuestList.Values)
        {
            if (Quest.State != EQUEST_STATE.QUEST_STATE_DOING || Quest.m_QuestProcess.HasValue == false)
                continue;
            SQuestProcess Process = Quest.m_QuestProcess.Value;
            if (Process.SubjectType != (byte)EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_POSITION || Process.FieldId != FieldId)
                continue;

            CQuestPos QuestPos = new CQuestPos { Id = Quest.m_QuestID, Pos = new Vector3(Process.PosX, 0f, Process.PosZ) };
            m_QuestPos.Add(QuestPos.Id, QuestPos);
            Global.EffectMgr.CreateEffect(QUEST_PLACE_EFFECT_ID, QuestPos.Pos, delegate (CEffect eff)
            {
                if (eff == null)
                    return;
                // The spot may be gone (quest finished or map left) before the effect loaded.
                if (m_QuestPos.ContainsKey(QuestPos.Id) == false || m_QuestPos[QuestPos.Id] != QuestPos)
                {
                    eff.EffectEnd();
                    return;
                }
                eff.gameObject.layer = LayerMask.NameToLayer(ELayerName.QuestPlace.ToString());
                eff.SetEffectEndCallBack(QuestPosEnd, QuestPos.Id);
                QuestPos.Effect = eff;
            });
        }
    }

    public CQuestPos GetQuestPos(ushort QuestId)
    {
        CQuestPos QuestPos;
        m_QuestPos.TryGetValue(QuestId, out QuestPos);
        return QuestPos;
    }

    void QuestPosEnd(object CallBackRtn)
    {
        ushort QuestId = (ushort)CallBackRtn;
        CQuestPos QuestPos;
        if (m_QuestPos.TryGetValue(QuestId, out QuestPos))
            QuestPos.Effect = null;
    }

    void RemoveQuestPos(ushort QuestId)
    {
        CQuestPos QuestPos;
        if (m_QuestPos.TryGetValue(QuestId, out QuestPos))
        {
            m_QuestPos.Remove(QuestId);
            if (QuestPos.Effect != null)
                QuestPos.Effect.EffectEnd();
        }
    }

    void ClearQuestPos()
    {
        foreach (CQuestPos QuestPos in m_QuestPos.Values)
        {
            if (QuestPos.Effect != null)
                QuestPos.Effect.EffectEnd();
        }
        m_QuestPos.Clear();
    }
    #endregion
}
