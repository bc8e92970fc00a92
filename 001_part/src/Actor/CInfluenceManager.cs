using System;
using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>
/// Buffs and debuffs of the objects in view (Global.InfluenceMgr). An influence arrives with its
/// time left (ms), counts down here every frame and is removed, with its effect, when the time
/// runs out or the server deletes it. Influences without time last until deleted.
/// </summary>
public class CInfluenceManager : MonoBehaviour
{
    // Objects holding timed influences, and the ids of those influences.
    readonly Dictionary<CBaseObject, HashSet<ushort>> m_Timed = new Dictionary<CBaseObject, HashSet<ushort>>();

    /// <summary>Adds (or refreshes) an influence on Obj from its server record.</summary>
    public CInfluenceInfo AddInfluence(CBaseObject Obj, INFLUENCE_INFO Info)
    {
        return AddInfluence(Obj, Info.InfluenceId, Info.LeftTime, Info.Value);
    }

    /// <summary>Adds (or refreshes) influence Id on Obj: LeftTimeMs of time (0: lasting), Value.</summary>
    public CInfluenceInfo AddInfluence(CBaseObject Obj, ushort Id, float LeftTimeMs, float Value)
    {
        if (Obj == null)
            return null;
        CInfluenceInfo Info = Obj.ObjectInfluence.GetInfluenceInfo(Id);
        if (Info != null)
        {
            Obj.ObjectInfluence.UpdateInfluenceInfo(Id, LeftTimeMs, Value);
        }
        else
        {
            SInfluenceDEF? Def = IGlobal.DataMgr.GetInfluenceDef(Id);
            if (!Def.HasValue)
            {
                Debug.LogWarning("InfluenceDef not found Id:" + Id);
                return null;
            }
            Info = new CInfluenceInfo();
            Info.m_InfluenceDEF = Def;
            Info.m_ApplyTime = LeftTimeMs / 1000f;
            Info.m_Value = Value;
            Obj.ObjectInfluence.AddInfluenceInfo(Id, Info);
            Obj.ObjectInfluence.SyncApplyEffect();
        }

        HashSet<ushort> Ids;
        if (!m_Timed.TryGetValue(Obj, out Ids))
        {
            Ids = new HashSet<ushort>();
            m_Timed.Add(Obj, Ids);
        }
        if (Info.m_ApplyTime > 0f)
            Ids.Add(Id);
        else
            Ids.Remove(Id);
        UpdateHeroStateUI(Obj);
        return Info;
    }

    public void UpdateInfluence(CBaseObject Obj, ushort Id, float LeftTimeMs, float Value)
    {
        AddInfluence(Obj, Id, LeftTimeMs, Value);
    }

    /// <summary>Removes influence Id from Obj and ends its effect.</summary>
    public void DelInfluence(CBaseObject Obj, ushort Id)
    {
        if (Obj == null)
            return;
        CInfluenceInfo Info = Obj.ObjectInfluence.GetInfluenceInfo(Id);
        if (Info == null)
            return;
        if (Info.m_InfluenceEffect != null)
        {
            Info.m_InfluenceEffect.EffectEnd();
            Info.m_InfluenceEffect = null;
        }
        Obj.ObjectInfluence.DelInfluenceInfo(Id);
        HashSet<ushort> Ids;
        if (m_Timed.TryGetValue(Obj, out Ids))
            Ids.Remove(Id);
        UpdateHeroStateUI(Obj);
    }

    /// <summary>Every influence of Obj goes (the object left view or its model is rebuilt).</summary>
    public void ClearInfluence(CBaseObject Obj)
    {
        if (Obj == null)
            return;
        Obj.ObjectInfluence.Clear();
        m_Timed.Remove(Obj);
        UpdateHeroStateUI(Obj);
    }

    /// <summary>The hero's influences changed: the hero state window shows its buff icons again.</summary>
    static void UpdateHeroStateUI(CBaseObject Obj)
    {
        if (Obj != Global.HERO)
            return;
        CHeroStateWindow Win = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE);
        if (Win != null)
            Win.UpdateBuffIcon();
    }

    /// <summary>The effect of an influence (file list id), hung on the object's model.</summary>
    public void SetInfluenceEffect(uint FileListId, CBaseObject Obj, Action<CEffect> Complete)
    {
        if (Obj == null || Obj.Unit == null)
        {
            if (Complete != null)
                Complete(null);
            return;
        }
        Global.EffectMgr.CreateEffect(FileListId, Obj.Unit.AttachTransform, Complete);
    }

    void Update()
    {
        if (m_Timed.Count == 0)
            return;
        float dt = Time.deltaTime;
        List<KeyValuePair<CBaseObject, ushort>> Expired = null;
        foreach (KeyValuePair<CBaseObject, HashSet<ushort>> Entry in m_Timed)
        {
            foreach (ushort Id in Entry.Value)
            {
                CInfluenceInfo Info = Entry.Key.ObjectInfluence.GetInfluenceInfo(Id);
                if (Info == null)
                    continue;
                Info.m_ApplyTime -= dt;
                if (Info.m_ApplyTime <= 0f)
                {
                    Info.m_ApplyTime = 0f;
                    if (Expired == null)
                        Expired = new List<KeyValuePair<CBaseObject, ushort>>();
                    Expired.Add(new KeyValuePair<CBaseObject, ushort>(Entry.Key, Id));
                }
            }
        }
        if (Expired != null)
            foreach (KeyValuePair<CBaseObject, ushort> e in Expired)
                DelInfluence(e.Key, e.Value);
    }
}

/// <summary>
/// Pools of effect instances made from file-list prefabs (Global.DynamicPoolMgr). A pool is
/// added under a name (the file path), loads its prefab, keeps at most CullAbove instances shown
/// at once (0: that kind of effect is switched off) and takes ended instances back.
/// </summary>
public class CDynamicPoolManager
{
    class CPool
    {
        public string Name;
        public EDYNAMIC_POOL_TYPE Type;
        public int FileId;
        public EDYNAMIC_POOL_STATE State = EDYNAMIC_POOL_STATE.LoadAsset;
        public GameObject Prefab;
        public int InitCnt;
        public int AddCnt;
        public bool AddDestroy;         // instances above the cap are destroyed when ended
        public int SceneWaitCnt;
        public int CullAbove;
        public int CullAboveDefault;
        public float ShowSecs;
        public float RecycleSecs;
        public float LastUse;
        public readonly Stack<GameObject> Free = new Stack<GameObject>();
        public readonly HashSet<GameObject> Spawned = new HashSet<GameObject>();
        public readonly List<Action> Waiters = new List<Action>();
    }

    readonly Dictionary<string, CPool> m_Pools = new Dictionary<string, CPool>();
    readonly Dictionary<int, CPool> m_ByFileId = new Dictionary<int, CPool>();
    readonly Dictionary<GameObject, CPool> m_Owner = new Dictionary<GameObject, CPool>();
    readonly Dictionary<string, int> m_Cull = new Dictionary<string, int>();
    Transform m_Root;

    Transform Root
    {
        get
        {
            if (m_Root == null)
            {
                GameObject go = new GameObject("DynamicPool");
                UnityEngine.Object.DontDestroyOnLoad(go);
                m_Root = go.transform;
            }
            return m_Root;
        }
    }

    public EDYNAMIC_POOL_STATE GetPoolState(string Name)
    {
        CPool Pool;
        if (!m_Pools.TryGetValue(Name ?? string.Empty, out Pool))
            return EDYNAMIC_POOL_STATE.EmptyPool;
        return Pool.State;
    }

    public void AddPool(string Name, bool Preload, EDYNAMIC_POOL_TYPE Type, int FileId, int InitCnt, int AddCnt, bool AddDestroy, int SceneWaitCnt, bool CullOn, int CullAbove, float ShowSecs, float RecycleSecs)
    {
        Name = Name ?? string.Empty;
        if (m_Pools.ContainsKey(Name))
            return;
        CPool Pool = new CPool();
        Pool.Name = Name;
        Pool.Type = Type;
        Pool.FileId = FileId;
        Pool.InitCnt = Mathf.Max(InitCnt, Preload ? 1 : 0);
        Pool.AddCnt = AddCnt;
        Pool.AddDestroy = AddDestroy;
        Pool.SceneWaitCnt = SceneWaitCnt;
        Pool.CullAbove = CullOn ? CullAbove : int.MaxValue;
        Pool.CullAboveDefault = Pool.CullAbove;
        Pool.ShowSecs = ShowSecs;
        Pool.RecycleSecs = RecycleSecs;
        Pool.LastUse = Time.time;
        m_Pools.Add(Name, Pool);
        m_ByFileId[FileId] = Pool;
    }

    /// <summary>
    /// Loads the prefab of the pool of FileId (file list asset); when it is in, the pool makes its
    /// first instances and Complete (and every queued waiter) runs.
    /// </summary>
    public void InitNullPrefabPool(int Count, int FileId, bool Preload, Action Complete)
    {
        CPool Pool;
        if (!m_ByFileId.TryGetValue(FileId, out Pool))
            return;
        if (Complete != null)
            Pool.Waiters.Add(Complete);
        if (Pool.Prefab != null)
            return;

        SFileList? FL = IGlobal.DataMgr.GetFileList((uint)FileId);
        if (!FL.HasValue || IGlobal.AssetBundleMgr == null)
        {
            Fail(Pool);
            return;
        }
        IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, (UnityEngine.Object Res) =>
        {
            GameObject Prefab = Res as GameObject;
            if (Prefab == null)
            {
                Fail(Pool);
                return;
            }
            Pool.Prefab = Prefab;
            Pool.State = EDYNAMIC_POOL_STATE.Complete;
            Fill(Pool, Mathf.Max(Pool.InitCnt, Count));
            List<Action> Waiters = new List<Action>(Pool.Waiters);
            Pool.Waiters.Clear();
            foreach (Action w in Waiters)
                w();
        });
    }

    void Fail(CPool Pool)
    {
        Debug.LogWarning("dynamic pool prefab not found: " + Pool.Name);
        m_Pools.Remove(Pool.Name);
        m_ByFileId.Remove(Pool.FileId);
        Pool.Waiters.Clear();
    }

    public void AddNullPrefabPoolEvent(int Count, int FileId, Action Complete)
    {
        CPool Pool;
        if (!m_ByFileId.TryGetValue(FileId, out Pool) || Complete == null)
            return;
        if (Pool.State == EDYNAMIC_POOL_STATE.Complete)
            Complete();
        else
            Pool.Waiters.Add(Complete);
    }

    public void PreloadPool(string Name, int Count)
    {
        CPool Pool;
        if (m_Pools.TryGetValue(Name ?? string.Empty, out Pool) && Pool.State == EDYNAMIC_POOL_STATE.Complete)
            Fill(Pool, Count);
    }

    /// <summary>A preloaded pool counts as used now, so its instances are kept their show time.</summary>
    public void PreloadPoolTime(string Name)
    {
        CPool Pool;
        if (m_Pools.TryGetValue(Name ?? string.Empty, out Pool))
            Pool.LastUse = Time.time;
    }

    void Fill(CPool Pool, int Count)
    {
        while (Pool.Free.Count + Pool.Spawned.Count < Count)
        {
            GameObject go = MakeInstance(Pool);
            go.SetActive(false);
            Pool.Free.Push(go);
        }
    }

    GameObject MakeInstance(CPool Pool)
    {
        GameObject go = UnityEngine.Object.Instantiate(Pool.Prefab, Root) as GameObject;
        go.name = Pool.Prefab.name;
        m_Owner[go] = Pool;
        return go;
    }

    /// <summary>An instance of the pool Name, shown; null when the pool is not ready or at its cap.</summary>
    public GameObject Spawn(string Name)
    {
        CPool Pool;
        Name = Name ?? string.Empty;
        if (!m_Pools.TryGetValue(Name, out Pool) || Pool.State != EDYNAMIC_POOL_STATE.Complete)
            return null;
        int Cap = Pool.CullAbove;
        int Cull;
        if (m_Cull.TryGetValue(Name, out Cull))
            Cap = Mathf.Min(Cap, Cull);
        // Instances destroyed with their parent (a unit that left) no longer count.
        Pool.Spawned.RemoveWhere(g => g == null);
        if (Pool.Spawned.Count >= Cap)
            return null;

        GameObject go = null;
        while (go == null && Pool.Free.Count > 0)
            go = Pool.Free.Pop();
        if (go == null)
            go = MakeInstance(Pool);
        Pool.Spawned.Add(go);
        Pool.LastUse = Time.time;
        go.SetActive(true);
        return go;
    }

    /// <summary>Takes an instance back (hidden under the pool); one this pool did not make is destroyed.</summary>
    public void Despawn(GameObject go)
    {
        if (go == null)
            return;
        CPool Pool;
        if (!m_Owner.TryGetValue(go, out Pool) || !Pool.Spawned.Remove(go))
        {
            if (Pool == null)
                UnityEngine.Object.Destroy(go);
            return;
        }
        if (Pool.AddDestroy && Pool.Free.Count + Pool.Spawned.Count >= Pool.InitCnt + Pool.AddCnt + Pool.SceneWaitCnt && Pool.Free.Count > 0)
        {
            m_Owner.Remove(go);
            UnityEngine.Object.Destroy(go);
            return;
        }
        go.SetActive(false);
        go.transform.parent = Root;
        Pool.Free.Push(go);
    }

    /// <summary>At most Count instances of the pool Name shown at once (an option).</summary>
    public void SetCull(string Name, int Count)
    {
        m_Cull[Name ?? string.Empty] = Count;
    }

    /// <summary>Recomputes every pool's cap from the current effect options.</summary>
    public void ResetPoolCullAbove()
    {
        foreach (CPool Pool in m_Pools.Values)
            Pool.CullAbove = Pool.Type == EDYNAMIC_POOL_TYPE.File ? Global.EffectMgr.GetCalcEffectCullAboveCnt(Pool.FileId) : Pool.CullAboveDefault;
    }
}
