using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest list on the left of the HUD: the main quests in progress and the main quest waiting
/// to be received, one cell each, in a panel that slides open and shut. While a tutorial runs,
/// CGuideWindow hooks it (EnableGuide) and hears of cell clicks and of the panel toggling by the
/// method names it gave.
/// </summary>
public class CLeftQuestWindow : CWindow
{
    public UITweener m_WindowBack;          // slides the panel open (forward) or shut (reverse)
    public GameObject m_OnOffBtn;
    public Transform m_Grid;
    public GameObject m_CellPrefab;
    public float m_CellHeight = 60f;

    List<CLeftQuestCell> m_Cells = new List<CLeftQuestCell>();
    Vector3 m_GridStartPos;
    bool m_OnOff = true;

    MonoBehaviour m_GuideTarget = null;
    string m_GuideClickQuest = null;
    string m_GuideClickItem = null;
    string m_GuideClickOnOff = null;

    /// <summary>True while the panel is open.</summary>
    public bool OnOff { get { return m_OnOff; } }

    protected override void InitWindow()
    {
        base.InitWindow();
        if (m_Grid != null)
            m_GridStartPos = m_Grid.localPosition;
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateLeftQuest();
    }

    /// <summary>Rebuilds the cells from the quest manager.</summary>
    public void UpdateLeftQuest()
    {
        List<ushort> ids = new List<ushort>();
        List<string> states = new List<string>();

        foreach (CQuest quest in Global.QuestMgr.GetQuestList(EQUEST_TYPE.EQUEST_TYPE_MAIN))
        {
            ids.Add(quest.m_QuestID);
            states.Add(IGlobal.DataMgr.GetInterFaceText(quest.State == EQUEST_STATE.QUEST_STATE_COMPLETE ? QuestCompleteTextId : QuestDoingTextId));
        }
        if (ids.Count == 0)
        {
            foreach (SCompleteQuest will in Global.QuestMgr.GetWillRecvList())
            {
                if (will.QuestDef.HasValue && will.QuestDef.Value.Type == (byte)EQUEST_TYPE.EQUEST_TYPE_MAIN)
                {
                    ids.Add(will.QuestId);
                    states.Add(IGlobal.DataMgr.GetInterFaceText(QuestRecvTextId));
                    break;
                }
            }
        }

        while (m_Cells.Count > ids.Count)
        {
            Destroy(m_Cells[m_Cells.Count - 1].gameObject);
            m_Cells.RemoveAt(m_Cells.Count - 1);
        }
        while (m_Cells.Count < ids.Count && m_CellPrefab != null)
        {
            GameObject obj = NGUITools.AddChild(m_Grid != null ? m_Grid.gameObject : gameObject, m_CellPrefab);
            CLeftQuestCell cell = obj.GetComponent<CLeftQuestCell>();
            if (cell == null)
                cell = obj.AddComponent<CLeftQuestCell>();
            cell.m_Window = this;
            m_Cells.Add(cell);
        }

        for (int i = 0; i < m_Cells.Count; ++i)
        {
            SQuestDEF? def = IGlobal.DataMgr.GetQuestDef(ids[i]);
            string name = def.HasValue ? IGlobal.DataMgr.GetGameText(def.Value.NameId) : ids[i].ToString();
            m_Cells[i].SetQuest(ids[i], name, states[i]);
            m_Cells[i].transform.localPosition = new Vector3(0f, -m_CellHeight * i, 0f);
            m_Cells[i].gameObject.SetActive(true);
        }
    }

    /// <summary>Interface text shown on a finished quest (the reward waits), on a quest in progress and on a quest to receive.</summary>
    public const uint QuestCompleteTextId = (uint)ETEXT_ID.LEFT_QUEST_COMPLETE;
    public const uint QuestDoingTextId = (uint)ETEXT_ID.LEFT_QUEST_DOING;
    public const uint QuestRecvTextId = (uint)ETEXT_ID.LEFT_QUEST_RECV;

    CLeftQuestCell FindCell(ushort QuestId)
    {
        return m_Cells.Find(c => c != null && c.m_QuestIdx == QuestId);
    }

    #region Clicks
    /// <summary>The open/shut button.</summary>
    public void OnClickOnOff()
    {
        m_OnOff = !m_OnOff;
        if (m_WindowBack != null)
        {
            if (m_OnOff)
                m_WindowBack.PlayForward();
            else
                m_WindowBack.PlayReverse();
        }
        SendGuide(m_GuideClickOnOff, null);
    }

    /// <summary>A cell was clicked: it becomes the selected quest, and the hero goes to the quest's NPC when one is waiting.</summary>
    public void OnClickQuest(CLeftQuestCell Cell)
    {
        AllSelectSpriteOff();
        if (Cell == null)
            return;
        Cell.SetSelect(true);
        // the move starts first: the tutorial reads whether it crosses fields (QuestMapMove)
        MoveToQuestNpc(Cell.m_QuestIdx);
        SendGuide(m_GuideClickQuest, Cell);
        SendGuide(m_GuideClickItem, Cell);
    }

    /// <summary>A quest to take or to hand in: the hero walks to its giver and talks to it.</summary>
    void MoveToQuestNpc(ushort QuestId)
    {
        SQuestDEF? Def = IGlobal.DataMgr.GetQuestDef(QuestId);
        CQuest Quest = Global.QuestMgr.GetQuest(QuestId);
        if (Global.HERO == null || Def.HasValue == false)
            return;
        if (Quest == null || Quest.State == EQUEST_STATE.QUEST_STATE_COMPLETE)
            Global.HERO.AutoManager.MoveToNPC(Def.Value.OrderNpcId, Global.SceneMgr.CurrentFieldID);
    }

    /// <summary>Clicks the cell of a quest, as the tutorial does for the player.</summary>
    public void GuideClickQuest(ushort QuestId)
    {
        CLeftQuestCell cell = FindCell(QuestId);
        if (cell != null)
            OnClickQuest(cell);
    }

    public void AllSelectSpriteOff()
    {
        for (int i = 0; i < m_Cells.Count; ++i)
        {
            if (m_Cells[i] != null)
                m_Cells[i].SetSelect(false);
        }
    }
    #endregion

    #region Guide
    void SendGuide(string Method, object Value)
    {
        if (m_GuideTarget == null || string.IsNullOrEmpty(Method))
            return;
        m_GuideTarget.SendMessage(Method, Value, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The tutorial hooks the window: the named methods of Target hear cell clicks and the toggle.</summary>
    public void EnableGuide(MonoBehaviour Target, string ClickQuest, string ClickItem, string ClickOnOff)
    {
        m_GuideTarget = Target;
        m_GuideClickQuest = ClickQuest;
        m_GuideClickItem = ClickItem;
        m_GuideClickOnOff = ClickOnOff;
    }

    /// <summary>Gives the tutorial the cell of a quest to copy onto its overlay; false when the quest has no cell.</summary>
    public bool EnableGuide(EGUIDE_STEP Step, ushort QuestId, MonoBehaviour Target, out GameObject Go, out UIWidget Widget)
    {
        Go = null;
        Widget = null;
        CLeftQuestCell cell = FindCell(QuestId);
        if (cell == null || cell.gameObject.activeInHierarchy == false)
            return false;
        Go = cell.gameObject;
        Widget = cell.GetComponent<UIWidget>();
        return Widget != null;
    }

    public void DisableGuide()
    {
        m_GuideTarget = null;
        m_GuideClickQuest = null;
        m_GuideClickItem = null;
        m_GuideClickOnOff = null;
    }

    /// <summary>Where the arrow points for a quest's cell (or its agent button), in UI root space.</summary>
    public Vector3 GetGuideUIPos(ushort QuestId, bool bAgent)
    {
        CLeftQuestCell cell = FindCell(QuestId);
        if (cell == null)
            return Vector3.zero;
        Transform target = bAgent && cell.m_AgentBtn != null ? cell.m_AgentBtn.transform : cell.transform;
        return transform.root.InverseTransformPoint(target.position);
    }

    /// <summary>Where the arrow points for the open/shut button, in UI root space.</summary>
    public Vector3 GetGuideUIPosOnOff()
    {
        if (m_OnOffBtn == null)
            return Vector3.zero;
        return transform.root.InverseTransformPoint(m_OnOffBtn.transform.position);
    }

    /// <summary>Scrolls the list back to its first cell.</summary>
    public void RecoveryQuestGridPos()
    {
        if (m_Grid != null)
            m_Grid.localPosition = m_GridStartPos;
    }
    #endregion
}
