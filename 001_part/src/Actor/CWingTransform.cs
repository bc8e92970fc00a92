using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>
/// The wing of a character: its grade definition, the costume shown over it, the loaded part
/// (m_PartsInfo[0], hung on Back_Dummy) and the model id that part was loaded from.
/// </summary>
public class CWing
{
    CCharacter m_Owner;

    public CPartsInfo[] m_PartsInfo = new CPartsInfo[1];
    public uint m_EquipModelID;                 // model of the part now loaded (0: none)
    public SWingDEF? m_WingDef;
    public EWING_STATE State = EWING_STATE.NONE;
    public bool IsEquipLoadingLock;             // a wing part is loading
    public ushort m_PreviewCostumeID;           // costume and grade the wing window previews
    public ushort m_PreviewWingGrade;

    ushort m_CostumeID;                         // booty id of the costume (0: none)
    bool m_bActive = true;

    public CWing(CCharacter Owner)
    {
        m_Owner = Owner;
    }

    public ushort CostumeID { get { return m_CostumeID; } set { m_CostumeID = value; } }
    public bool IsCostume { get { return m_CostumeID != 0; } }
    public bool IsActive { get { return m_bActive; } }

    /// <summary>The wing record of the server: grade, costume and whether it is worn.</summary>
    public void SetWing(WING_INFO Info)
    {
        m_WingDef = IGlobal.DataMgr.GetWing(Info.Lev);
        m_CostumeID = Info.CostumeId;
        State = (Info.bEquip != 0 && m_WingDef.HasValue) ? EWING_STATE.Wing_Exist : EWING_STATE.NONE;
    }

    /// <summary>Hangs the wing (or its costume) on the owner's model.</summary>
    public void SetEquip(bool bAsync = true, bool bVisible = true)
    {
        if (State != EWING_STATE.Wing_Exist || !m_WingDef.HasValue || m_Owner == null)
            return;
        bool bBasePartsActive = IGlobal.DataMgr.GetModelBasePartsActive(m_WingDef.Value.ModelId, ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL);
        IsEquipLoadingLock = true;
        m_Owner.WingEquip(bBasePartsActive, bAsync, bVisible);
    }

    public void SetActive(bool Active)
    {
        m_bActive = Active;
        if (m_PartsInfo[0] != null)
            GlobalUtill.GameObjectActive(m_PartsInfo[0].m_Go, Active);
    }

    /// <summary>The wing is gone (taken off): no grade, no costume, no part.</summary>
    public void Clear()
    {
        m_WingDef = null;
        State = EWING_STATE.NONE;
        m_CostumeID = 0;
        m_EquipModelID = 0;
        m_PartsInfo[0] = null;
        IsEquipLoadingLock = false;
    }

    public void RemoveCostumeID()
    {
        m_CostumeID = 0;
    }
}

/// <summary>
/// The transform (shape change) of a character: the transform definition and, per body part,
/// the transform part model loaded over it. While transformed the equipment of those parts is
/// hidden; untransforming removes the transform parts and shows the equipment again.
/// </summary>
public class CTransformManager
{
    public class CTransformParts
    {
        public uint ModelId;
        public CPartsInfo PartsInfo;
    }

    static readonly ECHAR_PARTS[] s_BodyParts = { ECHAR_PARTS.hair, ECHAR_PARTS.body, ECHAR_PARTS.hand, ECHAR_PARTS.foot, ECHAR_PARTS.R_Weapon_Dummy, ECHAR_PARTS.foot_Dummy };

    CBaseObject m_Owner;
    readonly Dictionary<ECHAR_PARTS, CTransformParts> m_Parts = new Dictionary<ECHAR_PARTS, CTransformParts>();

    public STransformDEF? TransformDef;
    float m_EndTime;                    // Time.time the transform runs out (0: no limit known)

    /// <summary>Seconds the transform still lasts (0 when unknown or over).</summary>
    public float LeftTime { get { return m_EndTime > 0f ? Mathf.Max(0f, m_EndTime - Time.time) : 0f; } }

    public CTransformManager(CBaseObject Owner)
    {
        m_Owner = Owner;
        foreach (ECHAR_PARTS Part in s_BodyParts)
            m_Parts.Add(Part, new CTransformParts());
    }

    /// <summary>The transform part on that body part (null for parts a transform never covers).</summary>
    public CTransformParts this[ECHAR_PARTS Parts]
    {
        get
        {
            CTransformParts p;
            m_Parts.TryGetValue(Parts, out p);
            return p;
        }
    }

    public void SetTransform(STransformDEF? Def)
    {
        TransformDef = Def;
    }

    /// <summary>
    /// Takes the transformed shape: the equipment of every body part is hidden. bStart marks a
    /// transform that begins now (the server's answer), lasting LeftTime seconds; a shape
    /// restored with the model keeps its time.
    /// </summary>
    public void Transform(bool bStart = false, float LeftTime = 0f)
    {
        if (!TransformDef.HasValue)
            return;
        if (bStart)
            m_EndTime = LeftTime > 0f ? Time.time + LeftTime : 0f;
        m_Owner.ObjectState.IsTransform = true;
        foreach (ECHAR_PARTS Part in s_BodyParts)
            m_Owner.TransformEquipProcess(Part, false);
        if (m_Owner.Wing != null)
            m_Owner.Wing.SetActive(false);
        HideTransformEquip();
    }

    /// <summary>Back to the own shape: transform parts go, equipment shows again.</summary>
    public void UnTransform()
    {
        m_Owner.ObjectState.IsTransform = false;
        foreach (ECHAR_PARTS Part in s_BodyParts)
        {
            if (m_Parts[Part].PartsInfo != null)
                m_Owner.TransformRemoveEquip(Part);
            m_Parts[Part].ModelId = 0;
            m_Owner.TransformEquipProcess(Part, true);
        }
        if (m_Owner.Wing != null)
            m_Owner.Wing.SetActive(true);
        TransformDef = null;
        m_EndTime = 0f;
    }

    /// <summary>
    /// While transformed, the equipment under each loaded transform part stays hidden and the
    /// transform part decides whether the base body part shows.
    /// </summary>
    public void HideTransformEquip()
    {
        if (!m_Owner.ObjectState.IsTransform)
            return;
        foreach (KeyValuePair<ECHAR_PARTS, CTransformParts> p in m_Parts)
        {
            m_Owner.TransformEquipProcess(p.Key, false);
            if (p.Value.PartsInfo != null && m_Owner.Unit != null)
            {
                GlobalUtill.GameObjectActive(p.Value.PartsInfo.m_Go, true);
                m_Owner.Unit.SetBasePartsActive(p.Key, p.Value.PartsInfo.m_bBasePartsActive);
            }
        }
    }
}
