using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of render objects made from the prefabs under Prefabs/. It registers itself as
/// IGlobal.PoolMgr when its object wakes; despawned objects wait inactive under BaseTransform.
/// </summary>
public class PoolManager : MonoBehaviour
{
    Dictionary<string, Stack<GameObject>> m_Free = new Dictionary<string, Stack<GameObject>>();
    Dictionary<GameObject, string> m_Spawned = new Dictionary<GameObject, string>();

    public Transform BaseTransform
    {
        get { return transform; }
    }

    void Awake()
    {
        if (IGlobal.PoolMgr == null)
            IGlobal.PoolMgr = this;
    }

    void OnDestroy()
    {
        if (IGlobal.PoolMgr == this)
            IGlobal.PoolMgr = null;
    }

    public GameObject Spawn(string PrefabName)
    {
        GameObject obj = null;
        Stack<GameObject> Free;
        while (obj == null && m_Free.TryGetValue(PrefabName, out Free) && Free.Count != 0)
            obj = Free.Pop();

        if (obj == null)
        {
            GameObject Prefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_PREFABS, PrefabName) as GameObject;
            if (Prefab == null)
                return null;

            obj = Instantiate(Prefab, BaseTransform) as GameObject;
            obj.name = PrefabName;
        }

        m_Spawned[obj] = PrefabName;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// An object this pool did not spawn is destroyed instead of kept.
    /// </summary>
    public void Despawn(GameObject obj)
    {
        string PrefabName;
        if (obj == null)
            return;

        if (!m_Spawned.TryGetValue(obj, out PrefabName))
        {
            Destroy(obj);
            return;
        }

        m_Spawned.Remove(obj);
        obj.SetActive(false);
        obj.transform.parent = BaseTransform;

        Stack<GameObject> Free;
        if (!m_Free.TryGetValue(PrefabName, out Free))
        {
            Free = new Stack<GameObject>();
            m_Free.Add(PrefabName, Free);
        }
        Free.Push(obj);
    }
}
