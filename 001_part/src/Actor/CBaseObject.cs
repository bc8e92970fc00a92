using System;
using UnityEngine;

/// <summary>
/// A world object (hero, other player, monster, NPC): its identity, info, state and status, its
/// buffs, its model (Unit, a CBaseModelControl) and its target. The object manager creates it,
/// calls Init, and builds the model; the model calls back CreateUnitComplete and
/// CreateModelComplete(V2) when it is loaded. Subclasses override what differs.
/// </summary>
public class CBaseObject
{
    protected CObjectIdentity m_ObjectIdentity = new CObjectIdentity();
    protected CObjectInfo m_ObjectInfo = new CObjectInfo();
    protected CObjectState m_ObjectState = new CObjectState();
    protected CObjectStatus m_ObjectStatus = new CObjectStatus();
    protected CObjectStatusEx m_ObjectStatusEx = new CObjectStatusEx();
    protected CInfluence m_ObjectInfluence;

    protected CBaseModelControl m_UnitControl = null;
    protected CSkillAction m_SkillAction = null;
    protected CEquipItemInfo m_EquipItemInfo = null;
    protected CBaseObject m_Target = null;
    protected CBaseObject m_BaseFixedTarget = null;

    // Offset added to approach points so that several objects do not stand on one spot.
    Vector2 m_RandPos = Vector2.zero;

    bool m_bNameEnable = false;

    public CBaseObject()
    {
        m_ObjectInfluence = new CInfluence(this);
    }

    public CObjectIdentity ObjectIdentity { get { return m_ObjectIdentity; } }
    public CObjectInfo ObjectInfo { get { return m_ObjectInfo; } }
    public CObjectState ObjectState { get { return m_ObjectState; } }
    public CObjectStatus ObjectStatus { get { return m_ObjectStatus; } }
    public CObjectStatusEx ObjectStatusEx { get { return m_ObjectStatusEx; } }
    public CInfluence ObjectInfluence { get { return m_ObjectInfluence; } }
    public CEquipItemInfo EquipItemInfo { get { return m_EquipItemInfo; } }

    /// <summary>The model of this object; null until the object manager builds it.</summary>
    public CBaseModelControl Unit
    {
        get { return m_UnitControl; }
        set { m_UnitControl = value; }
    }

    public CSkillAction SkillAct
    {
        get { return m_SkillAction; }
        set { m_SkillAction = value; }
    }

    public uint GetId() { return m_ObjectIdentity.m_Id; }
    public ulong GetIdx() { return m_ObjectIdentity.m_Idx; }
    public EOBJECT_TYPE GetObjectType() { return m_ObjectIdentity.m_Type; }

    // ------------------------------------------------------------------
    // Parts a subclass owns (characters); other objects have none.
    public virtual CTransformManager TransformMgr { get { return null; } }
    public virtual CWing Wing { get { return null; } }

    /// <summary>Only characters carry wings; other objects refuse one.</summary>
    public virtual void CreateWing()
    {
        Debug.LogWarning("CreateWing: object type " + GetObjectType() + " has no wing");
    }

    // ------------------------------------------------------------------
    // Life cycle
    public virtual void Init(ref CreateModelData ModelData)
    {
        ModelData.m_BaseObject = this;
        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
    }

    /// <summary>Called before the model is destroyed: buffs and skill data go with it.</summary>
    public virtual void ModelDestroy()
    {
        Global.InfluenceMgr.ClearInfluence(this);
        if (m_SkillAction != null)
            m_SkillAction.ClearData();
    }

    /// <summary>The unit (root object) exists; characters show their name plate here.</summary>
    public virtual void CreateUnitComplete()
    {
        SetNameEnable(true, false);
        SetName(m_ObjectIdentity.m_Name);
    }

    /// <summary>The model is loaded (monsters and NPCs).</summary>
    public virtual void CreateModelComplete()
    {
        UpdateObjectInfo();
        ObjectInfluence.Init();
    }

    /// <summary>The model is loaded (characters); Unload is true when it was rebuilt.</summary>
    public virtual void CreateModelCompleteV2(bool Unload)
    {
        CreateModelComplete();
    }

    /// <summary>Per frame, from the unit's Update.</summary>
    public virtual void Update()
    {
        CheckLoadModel();
    }

    // ------------------------------------------------------------------
    // Size and speed
    public virtual float ObjectScale() { return 1f; }
    public virtual float ObjectRadius() { return m_ObjectInfo.m_Size; }

    public virtual void SetObjectRadius(float Size)
    {
        m_ObjectInfo.m_Size = Size;
    }

    /// <summary>Move speed as a multiplier of the definition speed (1 = as defined).</summary>
    public virtual float MoveSpeed() { return 1f; }
    public virtual float AttackSpeed() { return 1f; }

    public virtual void SetMoveSpeed(float Speed)
    {
        m_ObjectInfo.m_MoveSpeed = Speed;
        if (m_UnitControl != null)
            m_UnitControl.SetMoveSpeed(Speed);
    }

    public virtual void SetAttackSpeed(float Speed)
    {
        m_ObjectInfo.m_AttackSpeed = Speed;
    }

    /// <summary>Scale of effects fitted to the model: the model height over a 2 m character.</summary>
    public float GetModelAutoScaleValue()
    {
        if (m_UnitControl == null || m_UnitControl.ModelHeight <= 0f)
            return 0f;
        return m_UnitControl.ModelHeight / 2f;
    }

    // ------------------------------------------------------------------
    // Equipment (characters override; the base keeps the slot data only)
    public virtual void CalcLoadModelCnt() { if (m_UnitControl != null) m_UnitControl.LoadModelCnt = 0; }
    public virtual void EquipItems(bool ItemRemove = false) { EquipWing(); }
    public virtual void EquipWing() { if (Wing != null) Wing.SetEquip(); }

    public virtual CPartsInfo GetPartsInfo(EITEM_EQUIP Type)
    {
        if (m_EquipItemInfo == null || m_EquipItemInfo[Type] == null)
            return null;
        return m_EquipItemInfo[Type].PartsInfo;
    }

    public virtual GameObject GetEquipmentGameObject(EITEM_EQUIP Type)
    {
        CPartsInfo Info = GetPartsInfo(Type);
        return Info != null ? Info.m_Go : null;
    }

    public virtual bool CheckItemNormal(EITEM_EQUIP Pos) { return true; }

    public virtual void ItemEquip(EITEM_EQUIP Type, bool bBasePartsActive, bool bAsync, bool bVisbile, byte Enhance, SItemDEF? ItemDef, bool ItemRemove)
    {
        if (m_EquipItemInfo != null)
            m_EquipItemInfo.SetItem(Type, Enhance, ItemDef, bBasePartsActive);
    }

    public virtual void ItemRemoveEquip(EITEM_EQUIP Type, bool Async, bool CheckCoustume = true)
    {
        if (m_EquipItemInfo != null)
            m_EquipItemInfo.SetItem(Type, 0);
    }

    public virtual void ItemRemoveEquipModel(EITEM_EQUIP Type)
    {
        CPartsInfo Info = GetPartsInfo(Type);
        if (Info != null && m_UnitControl != null && m_EquipItemInfo[Type].Def.HasValue)
            m_UnitControl.RemoveEquipment(m_EquipItemInfo[Type].Def.Value.ModelId, ref m_EquipItemInfo[Type].PartsInfo);
    }

    public virtual void ItemEquipLoadModel(EITEM_EQUIP Type)
    {
        if (m_EquipItemInfo != null && m_EquipItemInfo[Type] != null)
            ItemEquip(Type, m_EquipItemInfo[Type].bBasePartsActive, true, true, m_EquipItemInfo[Type].Enhance, m_EquipItemInfo[Type].Def, false);
    }

    public virtual void UnloadEquip(bool Release = true)
    {
        if (Release && m_EquipItemInfo != null)
            m_EquipItemInfo.ClearAll();
    }

    public virtual void WingEquip(bool bBasePartsActive, bool bAsync, bool bVisible) { EquipWing(); }
    public virtual void WingRemoveEquip(bool deleteObject = false, bool Unload = false) { if (deleteObject && Wing != null) Wing.Clear(); }

    public virtual void UpdateTransform()
    {
        if (TransformMgr != null && ObjectState.IsTransform)
            TransformMgr.Transform();
    }

    public virtual void TransformEquip(ECHAR_PARTS Type, uint ModelId) { TransformEquipProcess(Type, ModelId == 0); }

    public virtual void TransformEquipProcess(ECHAR_PARTS Type, bool bActive)
    {
        if (m_UnitControl != null && bActive)
            m_UnitControl.SetBasePartsActive(Type, true);
    }

    public virtual void TransformRemoveEquip(ECHAR_PARTS Type) { TransformEquipProcess(Type, true); }

    public virtual void ToolEquip(uint ModelId) { Debug.LogWarning("ToolEquip: object type " + GetObjectType() + " carries no tool"); }
    public virtual void ToolRemoveEquip(bool bDelete, bool bEquipActive = true) { ToolSetActive(false, bEquipActive); }
    public virtual void ToolSetActive(bool Active, bool bEquipActive = true) { Debug.LogWarning("ToolSetActive: object type " + GetObjectType() + " carries no tool"); }

    // ------------------------------------------------------------------
    // Model checks
    float m_CheckLoadModelAt = 0f;

    /// <summary>Arms the check that shows the model at the latest 20 s after loading began.</summary>
    public virtual void SetCheckLoadModelTime()
    {
        m_CheckLoadModelAt = Time.time + 20f;
    }

    /// <summary>A model whose parts all arrived, or whose wait ran out, is shown.</summary>
    public virtual void CheckLoadModel()
    {
        if (m_UnitControl == null || !m_UnitControl.LoadModelComplete || m_UnitControl.IsVisible)
            return;
        if (m_UnitControl.LoadModelCnt == 0 || (m_CheckLoadModelAt > 0f && m_CheckLoadModelAt < Time.time))
        {
            m_CheckLoadModelAt = 0f;
            m_UnitControl.SetVisibleMeshRenderer(true, false);
        }
    }

    /// <summary>A new scene was loaded: the object returns to the idle clip and drops its target.</summary>
    public void CheckChangeScene()
    {
        SetTarget(null);
        if (m_UnitControl != null && m_UnitControl.m_AniContorl != null && !ObjectState.IsDie)
            m_UnitControl.m_AniContorl.CrossFade(m_UnitControl.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    // ------------------------------------------------------------------
    // Name card
    public void SetNameEnable(bool Enable, bool Force)
    {
        m_bNameEnable = Enable;
        if (m_UnitControl != null)
            m_UnitControl.SetNameEnable(Enable, Force);
    }

    public virtual void SetName(string Name)
    {
        m_ObjectIdentity.m_Name = Name;
        if (m_UnitControl != null && m_bNameEnable)
            m_UnitControl.NameCard.SetName(Name);
    }

    /// <summary>Name card back at the model's own height (after a mount hid it higher).</summary>
    public void UpdateNameCard()
    {
        if (m_UnitControl == null)
            return;
        m_UnitControl.SetNameHeight(m_UnitControl.ModelHeight);
        m_UnitControl.NameCard.SetName(m_ObjectIdentity.m_Name);
    }

    /// <summary>Size, speed and HP applied to the model after (re)loading.</summary>
    public void UpdateObjectInfo()
    {
        if (m_ObjectInfo.m_Size > 0f)
            SetObjectRadius(m_ObjectInfo.m_Size);
        SetMoveSpeed(m_ObjectInfo.m_MoveSpeed);
        SetAttackSpeed(m_ObjectInfo.m_AttackSpeed);
        UpdateHp(m_ObjectStatus.m_HP, 0);
    }

    // ------------------------------------------------------------------
    // Status
    public virtual void UpdateHp(int Hp, byte Rtn)
    {
        m_ObjectStatus.m_HP = Hp;
        if (m_UnitControl != null && m_ObjectStatus.m_MaxHP > 0)
            m_UnitControl.NameCard.SetHp((float)m_ObjectStatus.m_HP / m_ObjectStatus.m_MaxHP);
    }

    public virtual void SetRestric(uint Restric)
    {
        m_ObjectState.SetRestric(Restric);
        if (m_ObjectState.IsMoveStop && IsMove())
            m_UnitControl.MoveStop();
    }

    /// <summary>Shows the restriction state; a stun cuts the skill in progress.</summary>
    public virtual void SynRestricEff()
    {
        if (ObjectState.IsStun && m_SkillAction != null)
            m_SkillAction.StopEffect();
    }
    public virtual void UpdateAniAccordingToRestrictStun(bool stun)
    {
        if (stun && m_UnitControl != null && m_UnitControl.m_AniContorl != null)
            m_UnitControl.m_AniContorl.Play(m_UnitControl.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    public virtual void Die()
    {
        m_ObjectState.IsDie = true;
        m_ObjectState.IsAttack = false;
        if (IsMove())
            m_UnitControl.MoveStop();
        if (m_SkillAction != null)
            m_SkillAction.StopEffect();
    }

    public virtual void PlayHitAnimation()
    {
        if (m_UnitControl == null || m_UnitControl.m_AniContorl == null || ObjectState.IsDie || ObjectState.IsAttack)
            return;
        m_UnitControl.m_AniContorl.Play(m_UnitControl.m_AniContorl[EAnimationType.Hit], WrapMode.Once, true);
        m_UnitControl.m_AniContorl.StartWaitingAnimation();
    }

    public virtual bool IsLevel() { return true; }
    public virtual uint GetHurtSoundID() { return 0; }
    public virtual bool IsParent(ulong ParentIdx) { return false; }

    // ------------------------------------------------------------------
    // Target
    public virtual void SetTarget(CBaseObject BaseObject)
    {
        m_Target = BaseObject;
    }

    public CBaseObject GetTarget()
    {
        return m_Target;
    }

    public virtual CBaseObject FixedTarget
    {
        get { return m_BaseFixedTarget; }
        set { m_BaseFixedTarget = value; }
    }

    public virtual bool RecoveryFixedTarget()
    {
        if (FixedTarget == null || FixedTarget.ObjectState.IsDie)
            return false;
        SetTarget(FixedTarget);
        return true;
    }

    /// <summary>The model touched a trigger; only the hero reacts (drops, quest places, NPCs).</summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other != null && m_Target != null && m_Target.Unit != null && other.gameObject == m_Target.Unit.gameObject && ObjectState.IsAttackFollow && IsMove())
            MoveStop();
    }

    /// <summary>An effect by file id at the model's attach point, ended when it finishes.</summary>
    public void SetAttachEffect(uint FileId)
    {
        if (m_UnitControl == null)
            return;
        Global.EffectMgr.CreateEffect(FileId, m_UnitControl.AttachTransform, (CEffect eff) =>
        {
            if (eff == null)
                return;
            if (m_UnitControl == null)
            {
                eff.EffectEnd();
                return;
            }
            eff.transform.localRotation = m_UnitControl.GetModelLocalRotation();
            eff.Play();
        });
    }

    // ------------------------------------------------------------------
    // Movement (through the model's path finder)
    /// <summary>True when the server's cell index is on this object's walkable field.</summary>
    public bool IsCell(int CellIdx)
    {
        return m_UnitControl != null && m_UnitControl.IsPathFinderCell(CellIdx);
    }

    public bool IsMove()
    {
        return m_UnitControl != null && m_UnitControl.IsMove();
    }

    /// <summary>True when Pos can be reached: on the navigation plane and not closer than Threshold.</summary>
    public bool TryMoveToPosition(Vector3 Pos, float Threshold)
    {
        if (m_UnitControl == null || ObjectState.IsDie)
            return false;
        return m_UnitControl.TryMoveToPosition(Pos, Threshold);
    }

    public virtual bool MoveToPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack = null)
    {
        if (m_UnitControl == null)
            return false;
        return m_UnitControl.MoveToPosition(MovePos, -1, false, MoveToPositionCallBack);
    }

    public virtual bool MoveToLineofSightPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack = null)
    {
        if (m_UnitControl == null)
            return false;
        return m_UnitControl.MoveToPosition(MovePos, -1, true, MoveToPositionCallBack);
    }

    public virtual bool MoveToPosition(Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;
        return m_UnitControl.MoveToPosition(MovePos, CellIdx, false, MoveToPositionCallBack);
    }

    public virtual bool MoveToLineofSightPosition(Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;
        return m_UnitControl.MoveToPosition(MovePos, CellIdx, true, MoveToPositionCallBack);
    }

    /// <summary>
    /// A move the server reported: the model is put at SrcPos and walks to DestPos. The cell
    /// indices are the server's; a null cell index keeps the current one.
    /// </summary>
    public bool MoveToPositionEx(Vector3 SrcPos, Vector3 DestPos, int? CellIdx, int? DestCellIdx, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;
        if ((SrcPos - m_UnitControl.GetPathFinderPos()).sqrMagnitude > Navigation.CPathFinder._MOVEMENT_THRESHOLD * Navigation.CPathFinder._MOVEMENT_THRESHOLD)
            m_UnitControl.SetPosition(SrcPos);
        return m_UnitControl.MoveToPosition(DestPos, DestCellIdx.HasValue ? DestCellIdx.Value : -1, true, MoveToPositionCallBack);
    }

    public virtual bool MoveStop()
    {
        if (m_UnitControl == null)
            return false;
        return m_UnitControl.MoveStop();
    }

    /// <summary>Pos moved by this object's own approach offset.</summary>
    public Vector2 GetRandPos(Vector2 Pos)
    {
        return Pos + m_RandPos;
    }

    /// <summary>Picks a new approach offset of up to a quarter of the object's radius.</summary>
    public void SetRandPos()
    {
        float r = ObjectRadius() * 0.25f;
        m_RandPos = new Vector2(UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r));
    }
}
