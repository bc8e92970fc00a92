// Part of the engine stand-in for Unity: stands in for UnityEngine.Object (the "destroyed object == null" rule,
// names, instance ids, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object. A destroyed object compares equal to null, and instance ids
    /// come from one counter shared by all objects. Instantiate passes to ObjectCloner. Destroy and
    /// DestroyImmediate turn away asset GameObjects unless allowed, then pass to EngineHost.
    /// FindObjectsOfType walks EngineHost's root GameObjects and returns the matching GameObjects
    /// and undestroyed components.
    /// </summary>
    public class Object
    {
        static int s_NextId;
        int m_InstanceID = NewId();
        string m_Name = "";
        internal bool m_Destroyed;

        static int NewId() { return System.Threading.Interlocked.Increment(ref s_NextId); }

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public int GetInstanceID() { return m_InstanceID; }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null) return false;
            return this == o;
        }
        public override int GetHashCode() { return m_InstanceID; }
        public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        // A shallow copy with its own identity; used to instantiate assets (textures, clips, text).
        internal Object CloneShallow()
        {
            Object c = (Object)MemberwiseClone();
            c.m_InstanceID = NewId();
            c.m_Destroyed = false;
            c.OnShallowCloned();
            return c;
        }
        internal virtual void OnShallowCloned() { }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return ObjectCloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent) { return ObjectCloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return ObjectCloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return ObjectCloner.Instantiate(original, null, true, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return ObjectCloner.Instantiate(original, parent, true, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (go != null && go.m_IsAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
                return;
            }
            EngineHost.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (go != null && go.m_IsAsset && !allowDestroyingAssets)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
                return;
            }
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go == null) return; // assets are never unloaded by a scene load
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] r = new T[all.Length];
            for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
            return r;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (GameObject root in EngineHost.RootsSnapshot())
            {
                foreach (GameObject go in root.SubtreeActive())
                {
                    if (type.IsInstanceOfType(go)) r.Add(go);
                    foreach (Component c in go.m_Components)
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
                }
            }
            return r.ToArray();
        }
    }
}
