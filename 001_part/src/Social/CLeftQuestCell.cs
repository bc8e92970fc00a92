/*
 * Shows one quest of the list and reports clicks: SetQuest stores the id, fills whichever labels
 * are assigned and clears the selection mark, SetSelect toggles the mark, and OnClick passes this
 * cell to m_Window when one is set.
 */
using UnityEngine;

/// <summary>One quest of the left quest window: its name, its state and the selection mark.</summary>
public class CLeftQuestCell : MonoBehaviour
{
    public UILabel m_NameLabel;
    public UILabel m_StateLabel;
    public GameObject m_SelectSprite;
    public GameObject m_AgentBtn;

    /// <summary>
    /// Kept out of Unity serialization, so both are set only from code.
    /// </summary>
    [System.NonSerialized] public CLeftQuestWindow m_Window;
    [System.NonSerialized] public ushort m_QuestIdx;

    public void SetQuest(ushort QuestId, string Name, string State)
    {
        m_QuestIdx = QuestId;
        if (m_NameLabel != null)
            m_NameLabel.text = Name;
        if (m_StateLabel != null)
            m_StateLabel.text = State;
        SetSelect(false);
    }

    public void SetSelect(bool bSelect)
    {
        GlobalUtill.GameObjectActive(m_SelectSprite, bSelect);
    }

    public void OnClick()
    {
        if (m_Window != null)
            m_Window.OnClickQuest(this);
    }
}
