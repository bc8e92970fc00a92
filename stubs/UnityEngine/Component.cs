// Part of the engine stand-in for Unity: stands in for Component, Behaviour and MonoBehaviour (coroutines,
// Invoke, SendMessage delivery by method name through reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_GameObject.GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_GameObject.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return m_GameObject.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.OnEnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by the frame loop.
        internal bool m_Awoken, m_Started, m_OnEnableCalled, m_StartQueued;
        internal Action m_Update, m_LateUpdate, m_FixedUpdate;

        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            // This overload starts the routine even when the object is inactive, unlike Unity,
            // which logs the "is inactive" error for StartCoroutine(IEnumerator) too and does not
            // run the routine.
            return Coroutines.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.FindCoroutineMethod(GetType(), methodName, value);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return Coroutine.Finished();
            }
            if (!gameObject.InScene || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the the game object '" + name + "' is inactive!");
                return Coroutine.Finished();
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, s => s.Name == methodName); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, s => ReferenceEquals(s.Root, routine)); }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null || routine.State == null) return;
            Coroutines.Stop(this, s => ReferenceEquals(s, routine.State));
        }
        public void StopAllCoroutines() { Coroutines.Stop(this, s => true); }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }
    }

    // SendMessage and name-based lookups: instance methods of any visibility, declared anywhere in the
    // type's hierarchy; a one-parameter method takes the value, a zero-parameter method ignores it.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Candidates(Type type, string name)
        {
            lock (s_Cache)
            {
                MethodInfo[] found;
                if (s_Cache.TryGetValue((type, name), out found)) return found;
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                found = list.ToArray();
                s_Cache[(type, name)] = found;
                return found;
            }
        }

        internal static MethodInfo Pick(Type type, string name, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in Candidates(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; continue; }
                Type pt = ps[0].ParameterType;
                bool fits = value == null ? !pt.IsValueType : pt.IsInstanceOfType(value);
                if (fits && one == null) one = m;
            }
            if (value != null) return one ?? zero;
            return zero ?? one;
        }

        internal static MethodInfo FindCoroutineMethod(Type type, string name, object value)
        {
            MethodInfo m = Pick(type, name, value);
            return m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) ? m : null;
        }

        // Calls the method on every MonoBehaviour of an active object; true when any had it.
        internal static bool Deliver(GameObject go, string methodName, object value)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = Pick(mb.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                try
                {
                    object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                    IEnumerator e = r as IEnumerator;
                    if (e != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) mb.StartCoroutine(e);
                }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
            }
            return received;
        }
    }
}
