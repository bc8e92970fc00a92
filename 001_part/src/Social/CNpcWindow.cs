using UnityEngine;

/// <summary>
/// The NPC talk window: the NPC's name, its job and the quest button the tutorial arrow points
/// at. NpcWinType tells whether it was opened for an NPC or for an item (emblem).
/// </summary>
public class CNpcWindow : CWindow
{
    public UILabel m_NameLabel;
    public UILabel m_JobLabel;
    public GameObject m_QuestBtn;

    ENPC_WIN_TYPE m_NpcWinType = ENPC_WIN_TYPE.NONE;
    ushort m_NpcId = 0;

    public ENPC_WIN_TYPE NpcWinType { get { return m_NpcWinType; } }
    public ushort NpcId { get { return m_NpcId; } }

    /// <summary>Shows the window for an NPC.</summary>
    public void SetNpc(ushort NpcId, ENPC_WIN_TYPE Type)
    {
        m_NpcId = NpcId;
        m_NpcWinType = Type;
        SNpcDEF? def = IGlobal.DataMgr.GetNpcDef(NpcId);
        m_NameLabel.text = def.HasValue ? IGlobal.DataMgr.GetNameText(def.Value.NameId) : string.Empty;
        m_JobLabel.text = def.HasValue ? IGlobal.DataMgr.GetNameText(def.Value.JobNameId) : string.Empty;
    }

    /// <summary>Where the tutorial arrow points: the quest button, in UI root space.</summary>
    public Vector3 GetGuideUIPos()
    {
        Transform target = m_QuestBtn != null ? m_QuestBtn.transform : transform;
        return transform.root.InverseTransformPoint(target.position);
    }
}
