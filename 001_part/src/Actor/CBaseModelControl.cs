using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An equipment part attached to a model: its object, whether the base body part under it stays
/// visible, and where it hangs.
/// </summary>
public class CPartsInfo
{
    public GameObject m_Go;
    public bool m_bBasePartsActive;
    public ECHAR_PARTS m_Parts;
    public uint m_ModelId;
}

/// <summary>
/// The unit of a world object: the root object that stands in the world, the loaded model under
/// it with its CAniControl, the equipment parts, the shadow, the name card and the path finder
/// that walks it. The object manager creates it (Create) and the model file loads through the
/// asset bundle manager; when it is in, the object's CreateModelComplete(V2) runs.
/// </summary>
public class CBaseModelControl : MonoBehaviour
{
    public EMODEL_TYPE m_Model_TYPE;
    public CAniControl m_AniContorl;
    public Transform m_ModelTransform;

    CBaseObject m_BaseObject;
    CNameCard m_NameCard;
    GameObject m_Shadow;
    Navigation.CPathFinder m_PathFinder = new Navigation.CPathFinder();

    bool m_bLoadModelComplete;
    bool m_bDestroyModel;
    bool m_bVisible = true;
    bool m_bWasMoving;
    ushort m_LoadModelCnt;
    Vector3 m_DefaultScale = Vector3.one;
    Vector3? m_PendingScale;            // a model scale set before the model was in
    float m_ModelHeight = 2f;
    float m_ModelCenter = 0f;
    string m_ModelFile;

    // Part loads still in flight: (gender, model id) -> cancelled when ClearAsync drops them.
    readonly List<KeyValuePair<ECHARACTER_GENDER, uint>> m_AsyncLoads = new List<KeyValuePair<ECHARACTER_GENDER, uint>>();

    public ESHADOW_ATTACH_TYPE ShadowAttachType = ESHADOW_ATTACH_TYPE.Default;

    public CBaseObject BaseObject { get { return m_BaseObject; } }
    public CNameCard NameCard { get { return m_NameCard; } }
    public bool LoadModelComplete { get { return m_bLoadModelComplete; } }
    /// <summary>True once the model is being destroyed; late loads must not attach to it.</summary>
    public bool IsDestroyModel { get { return m_bDestroyModel; } }

    /// <summary>
    /// Drops the model because a bundle it was built from is gone (the asset bundle manager calls
    /// it for every unit wearing an equipment model of that bundle).
    /// </summary>
    public void DestroyModel()
    {
        Release();
    }
    public bool IsVisible { get { return m_bVisible; } }

    /// <summary>Equipment parts still expected before the model counts as complete.</summary>
    public ushort LoadModelCnt
    {
        get { return m_LoadModelCnt; }
        set { m_LoadModelCnt = value; }
    }

    public int AssetModelLoadListCnt { get { return m_AsyncLoads.Count; } }

    public Transform UnitTransform { get { return transform; } }

    /// <summary>Where effects hang: the model when it is loaded, else the unit.</summary>
    public Transform AttachTransform { get { return m_ModelTransform != null ? m_ModelTransform : transform; } }

    public float ModelHeight { get { return m_ModelHeight; } set { m_ModelHeight = value; } }
    public float ModelCenter { get { return m_ModelCenter; } set { m_ModelCenter = value; } }

    // ------------------------------------------------------------------
    // Creation
    /// <summary>
    /// Makes the unit of BaseObject at Data.m_Pos and starts loading its model file (model list
    /// id and gender from Data). CreateUnitComplete runs at once; the model-complete call follows
    /// when the file is in.
    /// </summary>
    public static CBaseModelControl Create(CBaseObject BaseObject, CreateModelData Data, string Layer)
    {
        GameObject go = new GameObject(BaseObject.GetObjectType() + "_" + BaseObject.GetId());
        int layer = LayerMask.NameToLayer(Layer);
        if (layer >= 0)
            go.layer = layer;

        CBaseModelControl Unit = Data.m_ModelType == EMODEL_TYPE.MODEL_PLAYER ? go.AddComponent<CCharacterModelControl>() : go.AddComponent<CBaseModelControl>();
        Unit.m_BaseObject = BaseObject;
        Unit.m_Model_TYPE = Data.m_ModelType;
        BaseObject.Unit = Unit;

        // The unit's body: a trigger box around the model on a kinematic rigid body, so that units
        // touch one another, drops and quest spots (OnTriggerEnter).
        BoxCollider Body = go.AddComponent<BoxCollider>();
        Body.isTrigger = true;
        Body.center = new Vector3(0f, Unit.m_ModelHeight * 0.5f, 0f);
        Body.size = new Vector3(BaseObject.ObjectRadius() * 2f, Unit.m_ModelHeight, BaseObject.ObjectRadius() * 2f);
        Rigidbody Rigid = go.AddComponent<Rigidbody>();
        Rigid.isKinematic = true;
        Rigid.useGravity = false;

        GameObject card = new GameObject("NameCard");
        card.transform.parent = go.transform;
        Unit.m_NameCard = card.AddComponent<CNameCard>();
        Unit.SetNameHeight(Unit.m_ModelHeight);

        Unit.SetPosition(Data.m_Pos);
        if (Data.m_Dir.sqrMagnitude > 0f)
            Unit.LookAt(Data.m_Dir);

        BaseObject.CreateUnitComplete();
        Unit.LoadModel(Data.m_ModelId, Data.m_Gender);
        return Unit;
    }

    /// <summary>
    /// Loads the model file ModelFileId of Gender: from its bundle set when the file list names
    /// one (the asset inside it), else from the bundle of its own name. False when it is unknown.
    /// </summary>
    public static bool LoadModelAsset(uint ModelFileId, ECHARACTER_GENDER Gender, Action<UnityEngine.Object> CallBack)
    {
        if (IGlobal.AssetBundleMgr == null)
            return false;
        string BundleName, AssetName;
        IGlobal.DataMgr.GetModelFileAssetSetName(ModelFileId, Gender, out BundleName, out AssetName);
        if (string.IsNullOrEmpty(AssetName))
            return false;
        // Inside a set the asset is asked for by its name (the file list keeps its folder).
        if (BundleName != null)
            IGlobal.AssetBundleMgr.LoadSetCache(BundleName, System.IO.Path.GetFileNameWithoutExtension(AssetName), CallBack);
        else
            IGlobal.AssetBundleMgr.LoadCache(AssetName, CallBack);
        return true;
    }

    /// <summary>The base model of the object: ModelId is a model list id (its first file), or a file id.</summary>
    void LoadModel(uint ModelId, ECHARACTER_GENDER Gender)
    {
        List<SModelList> List = IGlobal.DataMgr.GetModelList(ModelId);
        uint FileId = (List != null && List.Count > 0) ? List[0].ModelFileId : ModelId;
        m_ModelFile = FileId + "/" + Gender;
        if (!LoadModelAsset(FileId, Gender, OnModelLoaded))
            Debug.LogWarning("model file not found ModelId:" + ModelId);
    }

    void OnModelLoaded(UnityEngine.Object Res)
    {
        if (this == null || m_bDestroyModel || m_BaseObject == null)
            return;
        if (Res == null)
        {
            Debug.LogWarning("model load failed: " + m_ModelFile);
            return;
        }

        GameObject Model = UnityEngine.Object.Instantiate(Res) as GameObject;
        Model.transform.parent = transform;
        Model.transform.localPosition = Vector3.zero;
        Model.transform.localRotation = Quaternion.identity;
        m_ModelTransform = Model.transform;
        m_DefaultScale = Model.transform.localScale;
        if (m_PendingScale.HasValue)
            Model.transform.localScale = m_PendingScale.Value;
        m_PendingScale = null;

        if (Model.GetComponent<Animation>() == null)
            Model.AddComponent<Animation>();
        m_AniContorl = Model.GetComponent<CAniControl>();
        if (m_AniContorl == null)
            m_AniContorl = Model.AddComponent<CAniControl>();
        m_AniContorl.Init(this);

        m_bLoadModelComplete = true;
        m_BaseObject.CalcLoadModelCnt();
        SetVisibleMeshRenderer(m_LoadModelCnt == 0, false);

        if (m_Model_TYPE == EMODEL_TYPE.MODEL_PLAYER)
        {
            m_BaseObject.SetCheckLoadModelTime();
            m_BaseObject.CreateModelCompleteV2(false);
        }
        else
        {
            m_BaseObject.CreateModelComplete();
        }

        if (!m_BaseObject.ObjectState.IsDie && m_AniContorl.PlayAnimationID == 0)
            m_AniContorl.Play(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    /// <summary>Destroys the unit after telling the object (buffs, parts and effects go first).</summary>
    public void Release()
    {
        if (m_bDestroyModel)
            return;
        m_bDestroyModel = true;
        if (m_BaseObject != null)
        {
            m_BaseObject.ModelDestroy();
            m_BaseObject.Unit = null;
        }
        SetShadow(false);
        Destroy(gameObject);
    }

    // ------------------------------------------------------------------
    // Frame
    void Update()
    {
        if (m_BaseObject == null || m_bDestroyModel)
            return;

        bool Moving = !UpdateForcedMove() && m_PathFinder.Update(Time.deltaTime);
        Vector3 Pos = m_PathFinder.Pos;
        transform.position = Pos;
        if (Moving)
        {
            Vector3 Dir = m_PathFinder.MovePos - Pos;
            Dir.y = 0f;
            if (Dir.sqrMagnitude > 0f)
                LookAt(Dir);
        }
        if (Moving != m_bWasMoving)
        {
            m_bWasMoving = Moving;
            if (Moving) OnMoveStart(); else OnMoveEnd();
        }

        m_BaseObject.Update();
    }

    void OnMoveStart()
    {
        CCharacter Character = m_BaseObject as CCharacter;
        if (Character != null && Character.Vehicle.IsVehicle && Character.Vehicle.MoveStartCall())
            return;
        if (m_AniContorl != null && !m_BaseObject.ObjectState.IsDie && !m_BaseObject.ObjectState.IsAttack)
            m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Run], WrapMode.Loop);
    }

    void OnMoveEnd()
    {
        CCharacter Character = m_BaseObject as CCharacter;
        if (Character != null && Character.Vehicle.IsVehicle && Character.Vehicle.MoveEndCall())
            return;
        if (m_AniContorl != null && !m_BaseObject.ObjectState.IsDie && !m_BaseObject.ObjectState.IsAttack)
            m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    void OnTriggerEnter(Collider other)
    {
        if (m_BaseObject != null)
            m_BaseObject.OnTriggerEnter(other);
    }

    // ------------------------------------------------------------------
    // Path finder
    public void SetPathFinder()
    {
        m_PathFinder.SetPosition(transform.position);
    }

    public void SetMoveSpeed(float Speed)
    {
        m_PathFinder.Speed = Speed;
    }

    public void SetPosition(Vector3 Pos)
    {
        m_PathFinder.SetPosition(Pos);
        transform.position = Pos;
    }

    public Vector3 GetPathFinderPos() { return m_PathFinder.Pos; }
    public Vector3 GetPathFinderMovePos() { return m_PathFinder.MovePos; }
    public Navigation.CNaviCell GetPathFinderCell() { return m_PathFinder.Cell; }
    public Navigation.CNaviCell GetPathFinderMoveCell() { return m_PathFinder.MoveCell; }
    /// <summary>Holds the walk, or with no argument lets it go on (the hero may move again).</summary>
    public void PathFinderUpdatePause(bool Pause = false) { m_PathFinder.UpdatePause(Pause); }
    public bool IsPathFinderCell(int CellIdx) { return m_PathFinder.FindCellByIndex(CellIdx) != null; }
    public void AttachPathFinderMoveCallBack(Action<bool> CallBack) { m_PathFinder.AttachMoveCallBack(CallBack); }
    public Action<bool> DetachPathFinderMoveCallBack() { return m_PathFinder.DetachMoveCallBack(); }

    public bool IsMove() { return m_PathFinder.IsMove; }

    /// <summary>Moved by force (a dash, a push or a pull) — no walk can be ordered meanwhile.</summary>
    public bool IsMoveState()
    {
        return m_ForcedTime > 0f;
    }

    public bool TryMoveToPosition(Vector3 Pos, float Threshold)
    {
        return m_PathFinder.CanMoveTo(Pos, Threshold);
    }

    public bool MoveToPosition(Vector3 Pos, int CellIdx, bool LineOfSight, Action<bool> CallBack)
    {
        if (m_BaseObject.ObjectState.IsDie || m_BaseObject.ObjectState.IsMoveStop)
            return false;
        return m_PathFinder.MoveTo(Pos, CallBack);
    }

    public bool MoveStop()
    {
        bool Stopped = m_PathFinder.Stop();
        transform.position = m_PathFinder.Pos;
        return Stopped;
    }

    public const float FORCED_MOVE_TIME = 0.2f;

    Vector3 m_ForcedFrom;
    Vector3 m_ForcedTo;
    float m_ForcedStart;
    float m_ForcedTime;

    /// <summary>A dash: the unit slides to Pos in FORCED_MOVE_TIME, facing it.</summary>
    public void SetDash(Vector3 Pos)
    {
        LookAt(Pos - m_PathFinder.Pos);
        ForcedMove(Pos);
    }

    /// <summary>Pushed or pulled by a skill to Pos; with KeepDirection it keeps facing as it was.</summary>
    public void PushPull(Vector3 Pos, bool KeepDirection)
    {
        if (!KeepDirection)
            LookAt(Pos - m_PathFinder.Pos);
        ForcedMove(Pos);
    }

    void ForcedMove(Vector3 Pos)
    {
        m_PathFinder.Stop();
        m_ForcedFrom = m_PathFinder.Pos;
        m_ForcedTo = Pos;
        m_ForcedStart = Time.time;
        m_ForcedTime = FORCED_MOVE_TIME;
    }

    /// <summary>Advances a forced move; true while it lasts.</summary>
    bool UpdateForcedMove()
    {
        if (m_ForcedTime <= 0f)
            return false;
        float t = Mathf.Clamp01((Time.time - m_ForcedStart) / m_ForcedTime);
        m_PathFinder.SetPosition(Vector3.Lerp(m_ForcedFrom, m_ForcedTo, t));
        if (t >= 1f)
            m_ForcedTime = 0f;
        return true;
    }

    public void LookAt(Vector3 Dir)
    {
        Dir.y = 0f;
        if (Dir.sqrMagnitude <= 0f)
            return;
        transform.rotation = Quaternion.LookRotation(Dir.normalized);
    }

    /// <summary>Faces one of eight directions (0 north, clockwise by 45 degrees).</summary>
    public void LookAt(byte Direction)
    {
        transform.rotation = Quaternion.Euler(0f, (Direction % 8) * 45f, 0f);
    }

    public Quaternion GetModelLocalRotation()
    {
        return m_ModelTransform != null ? m_ModelTransform.localRotation : Quaternion.identity;
    }

    // ------------------------------------------------------------------
    // Look
    public Vector3 GetDefultScale() { return m_DefaultScale; }

    public void SetScale(Vector3 Scale, bool bModel)
    {
        if (!bModel)
            transform.localScale = Scale;
        else if (m_ModelTransform != null)
            m_ModelTransform.localScale = Scale;
        else
            m_PendingScale = Scale;
    }

    public void SetShadow(bool Active)
    {
        if (m_Shadow != null)
        {
            GlobalUtill.GameObjectActive(m_Shadow, Active);
            if (!Active && IGlobal.PoolMgr != null)
            {
                IGlobal.PoolMgr.Despawn(m_Shadow);
                m_Shadow = null;
            }
            return;
        }
        if (!Active || IGlobal.PoolMgr == null)
            return;
        m_Shadow = IGlobal.PoolMgr.Spawn("Shadow");
        if (m_Shadow != null)
        {
            m_Shadow.transform.parent = transform;
            m_Shadow.transform.localPosition = Vector3.zero;
            m_Shadow.transform.localEulerAngles = new Vector3(270, 0, 0);
            m_Shadow.layer = gameObject.layer;
        }
    }

    /// <summary>Shows or hides the model (and with Force the parts too).</summary>
    public void SetVisibleMeshRenderer(bool Visible, bool Force)
    {
        m_bVisible = Visible;
        if (m_ModelTransform == null)
            return;
        foreach (Renderer r in m_ModelTransform.GetComponentsInChildren<Renderer>(true))
            r.enabled = Visible;
    }

    public void SetNameEnable(bool Enable, bool Force)
    {
        if (m_NameCard != null)
            m_NameCard.SetEnable(Enable);
    }

    public void SetNameHeight(float Height)
    {
        if (m_NameCard != null)
        {
            m_NameCard.Height = Height;
            m_NameCard.transform.localPosition = new Vector3(0f, Height, 0f);
        }
    }

    // ------------------------------------------------------------------
    // Base parts and equipment
    /// <summary>The child of the model named after Parts (an attach dummy or a body part).</summary>
    public GameObject GetBaseParts(ECHAR_PARTS Parts)
    {
        if (m_ModelTransform == null || Parts == ECHAR_PARTS.NONE)
            return null;
        Transform t = FindDeep(m_ModelTransform, Parts.ToString());
        return t != null ? t.gameObject : null;
    }

    static Transform FindDeep(Transform Root, string Name)
    {
        foreach (Transform Child in Root)
        {
            if (Child.name == Name)
                return Child;
            Transform Found = FindDeep(Child, Name);
            if (Found != null)
                return Found;
        }
        return null;
    }

    public void SetBasePartsActive(ECHAR_PARTS Parts, bool Active)
    {
        GameObject Go = GetBaseParts(Parts);
        if (Go != null)
        {
            foreach (Renderer r in Go.GetComponents<Renderer>())
                r.enabled = Active;
        }
    }

    /// <summary>
    /// Loads the part model ModelId (of Gender) and hangs it on Parts; CallBack gets the part, or
    /// null when the load failed. A load that ClearAsync dropped meanwhile never calls back.
    /// </summary>
    public void AddEquipment(uint ModelId, ECHARACTER_GENDER Gender, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, bool bPriority, Action<CPartsInfo> CallBack)
    {
        KeyValuePair<ECHARACTER_GENDER, uint> Key = new KeyValuePair<ECHARACTER_GENDER, uint>(Gender, ModelId);
        m_AsyncLoads.Add(Key);
        bool Started = LoadModelAsset(ModelId, Gender, (UnityEngine.Object Res) =>
        {
            if (!m_AsyncLoads.Remove(Key) || this == null || m_bDestroyModel)
                return;
            if (m_LoadModelCnt > 0)
                m_LoadModelCnt--;

            if (Res == null)
            {
                if (CallBack != null)
                    CallBack(null);
                return;
            }

            GameObject Go = UnityEngine.Object.Instantiate(Res) as GameObject;
            GameObject Attach = GetBaseParts(Parts);
            Go.transform.parent = Attach != null ? Attach.transform : AttachTransform;
            Go.transform.localPosition = Vector3.zero;
            Go.transform.localRotation = Quaternion.identity;
            Go.layer = gameObject.layer;
            foreach (Renderer r in Go.GetComponentsInChildren<Renderer>(true))
                r.enabled = bVisible;

            SetBasePartsActive(Parts, bBasePartsActive);

            CPartsInfo Info = new CPartsInfo();
            Info.m_Go = Go;
            Info.m_bBasePartsActive = bBasePartsActive;
            Info.m_Parts = Parts;
            Info.m_ModelId = ModelId;
            if (CallBack != null)
                CallBack(Info);

            // The last awaited part is in: the whole model shows.
            if (m_LoadModelCnt == 0 && m_bLoadModelComplete && !m_bVisible)
                SetVisibleMeshRenderer(true, false);
        });
        if (!Started)
        {
            m_AsyncLoads.Remove(Key);
            if (m_LoadModelCnt > 0)
                m_LoadModelCnt--;
            if (CallBack != null)
                CallBack(null);
        }
    }

    /// <summary>Takes the part off: its object goes and the body part under it shows again.</summary>
    public void RemoveEquipment(uint ModelId, ref CPartsInfo PartsInfo)
    {
        if (PartsInfo == null)
            return;
        if (PartsInfo.m_Go != null)
            Destroy(PartsInfo.m_Go);
        SetBasePartsActive(PartsInfo.m_Parts, true);
        PartsInfo = null;
    }

    /// <summary>Drops the pending loads of that part model; their callbacks never run.</summary>
    public void ClearAsync(ECHARACTER_GENDER Gender, uint ModelId)
    {
        int Removed = m_AsyncLoads.RemoveAll(k => k.Key == Gender && k.Value == ModelId);
        m_LoadModelCnt = (ushort)Math.Max(0, m_LoadModelCnt - Removed);
    }

    void OnDestroy()
    {
        if (m_Shadow != null && IGlobal.PoolMgr != null)
            IGlobal.PoolMgr.Despawn(m_Shadow);
        m_Shadow = null;
    }
}

/// <summary>
/// The unit of a character: besides the model it keeps the default look (race, class, gender,
/// face and hair) that shows where no equipment covers the body.
/// </summary>
public class CCharacterModelControl : CBaseModelControl
{
    public ECHARACTER_RACE Race;
    public ECHARACTER_CLASS Class;
    public ECHARACTER_GENDER Gender;
    public byte Face;
    public byte Hair;

    /// <summary>The default look changed (race, class or appearance): the body parts show again.</summary>
    public void SetDefaultParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, byte Face, byte Hair)
    {
        this.Race = Race;
        this.Class = Class;
        this.Gender = Gender;
        this.Face = Face;
        this.Hair = Hair;
        foreach (ECHAR_PARTS Part in new[] { ECHAR_PARTS.hair, ECHAR_PARTS.face, ECHAR_PARTS.body, ECHAR_PARTS.hand, ECHAR_PARTS.foot })
            SetBasePartsActive(Part, true);
    }
}
