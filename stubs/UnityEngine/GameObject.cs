// Part of the engine stand-in for Unity: stands in for UnityEngine.GameObject (components, activation,
// GetComponent family, SendMessage/BroadcastMessage by method name, GameObject.Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        readonly Transform m_Transform;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        internal bool m_IsAsset;            // a prefab template or placeholder: never in the scene, no callbacks
        internal bool m_Suspended;          // a copy being built by Instantiate: callbacks wait until it is complete
        internal bool m_DontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        GameObject(string name, bool asset, bool suspended)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Suspended = suspended;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset && !suspended) EngineHost.AddRoot(this);
        }

        internal static GameObject CreateAsset(string name) { return new GameObject(name, true, false); }
        internal static GameObject CreateSuspended(string name) { return new GameObject(name, false, true); }

        internal bool InScene { get { return !m_IsAsset && !m_Suspended && !m_Destroyed; } }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any non-empty string is stored, and null or empty becomes Untagged. Unity throws for a
        /// tag that is not defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
        /// <summary>
        /// Any int is stored here. Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false. Unity logs an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        [Obsolete("use activeSelf / SetActive")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        internal void SetActiveRaw(bool value) { m_ActiveSelf = value; }
        public void SetActive(bool value)
        {
            // On a destroyed object this returns quietly and does nothing. Unity throws
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            EngineHost.SyncHierarchy(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) throw new MissingReferenceException("The GameObject has been destroyed but you are still trying to access it.");
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: " + componentType + " is not a Component type");
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType.IsAbstract || componentType.IsGenericTypeDefinition)
                throw new ArgumentException("Cannot add component of type " + componentType.Name + " because it is abstract.");
            // Only RequireComponent is honoured here. DisallowMultipleComponent is never checked,
            // so a second instance gets added where Unity refuses and logs an error.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in req.Types)
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            Component c = AddComponentRaw(componentType);
            EngineHost.OnComponentAdded(c);
            return c;
        }
        internal Component AddComponentRaw(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        /// <summary>The first component whose class has that name (simple or full), as Unity's string form finds it.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { List<T> r = new List<T>(); GetComponents(r); return r.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (c is T) results.Add((T)(object)c);
        }
        public Component[] GetComponents(Type type)
        {
            List<Component> r = new List<Component>();
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in Subtree(includeInactive))
                foreach (Component c in go.m_Components) if (c is T) return (T)(object)c;
            return default(T);
        }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in Subtree(includeInactive))
            {
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> r = new List<T>(); GetComponentsInChildren(includeInactive, r); return r.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (GameObject go in Subtree(includeInactive))
                foreach (Component c in go.m_Components) if (c is T) results.Add((T)(object)c);
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> r = new List<Component>();
            foreach (GameObject go in Subtree(includeInactive))
                foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy && !m_IsAsset) continue;
                foreach (Component c in t.gameObject.m_Components) if (c is T) return (T)(object)c;
            }
            return default(T);
        }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy && !m_IsAsset) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> r = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !m_IsAsset) continue;
                foreach (Component c in t.gameObject.m_Components) if (c is T) r.Add((T)(object)c);
            }
            return r.ToArray();
        }

        // Depth-first: this object, then its children in order. Without includeInactive, an inactive
        // object and everything under it is skipped (templates count their own activeSelf flags).
        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (GameObject g in child.gameObject.Subtree(includeInactive))
                    yield return g;
        }
        internal IEnumerable<GameObject> SubtreeActive() { return Subtree(false); }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject go in Subtree(false)) any |= Messages.Deliver(go, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent) any |= Messages.Deliver(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // ---- find ----
        // "name" finds any active object with that name; "a/b/c" finds an active object whose path ends
        // with those names; "/a/b" must start at a root object.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            string path = name.Trim('/');
            string[] parts = path.Split('/');
            foreach (GameObject root in EngineHost.RootsSnapshot())
            {
                IEnumerable<GameObject> starts = fromRoot ? new[] { root } : root.Subtree(false);
                foreach (GameObject start in starts)
                {
                    if (!start.activeInHierarchy || start.name != parts[0]) continue;
                    Transform t = parts.Length == 1 ? start.transform : start.transform.Find(path.Substring(parts[0].Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
