// Stand-in for NGUI's EventDelegate: a callback stored either as a C# delegate or as a target
// MonoBehaviour plus a method name (the form a prefab serializes), and the list helpers that
// NGUI components use for their events (UIButton.onClick). A named method may take arguments:
// `parameters` has one Parameter per argument (an object, or a field or property of it), which
// Execute passes to the method (a GameObject as its component of the argument's type).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    [SerializeField] Parameter[] mParameters;

    [NonSerialized] Callback mCachedCallback;

    /// <summary>
    /// One argument of a named method: the object itself, or its field or property named by
    /// `field`; or a plain value set through `value`.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public Object obj;
        public string field;

        /// <summary>
        /// The type the method's argument has.
        /// </summary>
        [NonSerialized] public Type expectedType = typeof(void);

        [NonSerialized] object mValue;
        [NonSerialized] bool mHasValue;

        public Parameter() { }
        public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { value = val; }

        /// <summary>
        /// The argument passed: a value set directly, else obj's member named by field, else obj.
        /// </summary>
        public object value
        {
            get
            {
                if (mHasValue) return mValue;
                if (!ReferenceEquals(obj, null) && obj == null) return null;
                if (obj == null || string.IsNullOrEmpty(this.field)) return obj;
                Type t = obj.GetType();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo prop = t.GetProperty(this.field, flags);
                if (prop != null) return prop.GetValue(obj, null);
                FieldInfo fi = t.GetField(this.field, flags);
                if (fi != null) return fi.GetValue(obj);
                return obj;
            }
            set
            {
                mValue = value;
                mHasValue = true;
            }
        }
    }

    /// <summary>
    /// The arguments of the named method, one per parameter it declares (empty for a method
    /// without parameters or a C# delegate).
    /// </summary>
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo method = mCachedCallback == null && !ReferenceEquals(mTarget, null) && !string.IsNullOrEmpty(mMethodName)
                    ? FindMethod(mTarget.GetType(), mMethodName) : null;
                ParameterInfo[] infos = method != null ? method.GetParameters() : new ParameterInfo[0];
                mParameters = new Parameter[infos.Length];
                for (int i = 0; i < infos.Length; i++)
                    mParameters[i] = new Parameter { expectedType = infos[i].ParameterType };
            }
            return mParameters;
        }
    }

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    void Set(Callback call)
    {
        mCachedCallback = call;
        mTarget = null;
        mMethodName = null;
        if (call != null)
        {
            // A method of a MonoBehaviour is also kept in its serializable form.
            MonoBehaviour mb = call.Target as MonoBehaviour;
            if (mb != null)
            {
                mTarget = mb;
                mMethodName = call.Method.Name;
            }
        }
    }

    void Set(MonoBehaviour target, string methodName)
    {
        mCachedCallback = null;
        mTarget = target;
        mMethodName = methodName;
        mParameters = null;
    }

    /// <summary>
    /// Runs the callback. A delegate whose target MonoBehaviour has been destroyed is not called.
    /// Returns whether something was called.
    /// </summary>
    public bool Execute()
    {
        bool hasTarget = !ReferenceEquals(mTarget, null);
        // Unity's null rule: a destroyed target compares equal to null.
        if (hasTarget && mTarget == null)
            return false;

        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }

        if (!hasTarget || string.IsNullOrEmpty(mMethodName))
            return false;

        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
        if (method == null)
        {
            Debug.LogError(string.Format("EventDelegate: {0} has no method {1}()", mTarget.GetType().Name, mMethodName));
            return false;
        }
        Parameter[] pars = parameters;
        ParameterInfo[] infos = method.GetParameters();
        object[] args = null;
        if (infos.Length > 0)
        {
            args = new object[infos.Length];
            for (int i = 0; i < infos.Length && i < pars.Length; i++)
                args[i] = Convert(pars[i] != null ? pars[i].value : null, infos[i].ParameterType);
        }
        try
        {
            method.Invoke(mTarget, args);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            // the handler's own exception (its type, message and stack), as a direct call throws it
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    /// <summary>
    /// An argument as the method takes it: a prefab reference to an object becomes the object's
    /// component of the wanted type, and a component reference its object when the method wants
    /// a GameObject.
    /// </summary>
    static object Convert(object value, Type wanted)
    {
        if (value == null || wanted.IsInstanceOfType(value))
            return value;
        GameObject go = value as GameObject;
        Component comp = value as Component;
        if (go == null && comp != null)
            go = comp.gameObject;
        if (go == null)
            return value;
        if (wanted == typeof(GameObject))
            return go;
        if (typeof(Component).IsAssignableFrom(wanted))
            return go.GetComponent(wanted);
        return value;
    }

    /// <summary>
    /// The method of that name on the type or a base type; one without parameters is preferred,
    /// as NGUI's inspector lists those first.
    /// </summary>
    static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        MethodInfo withArgs = null;
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(flags))
            {
                if (method.Name != name) continue;
                if (method.GetParameters().Length == 0) return method;
                if (withArgs == null) withArgs = method;
            }
        }
        return withArgs;
    }

    bool SameAs(EventDelegate other)
    {
        if (other == null)
            return false;
        if (mCachedCallback != null && other.mCachedCallback != null)
            return mCachedCallback.Equals(other.mCachedCallback);
        return mTarget == other.mTarget && mMethodName == other.mMethodName && mTarget != null;
    }

    /// <summary>
    /// Runs every delegate of the list in order.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;

        // A callback may change the list, so a snapshot is run.
        EventDelegate[] snapshot = list.ToArray();
        for (int i = 0; i < snapshot.Length; i++)
        {
            if (snapshot[i] != null)
                snapshot[i].Execute();
        }
    }

    /// <summary>
    /// Appends a callback unless the list already holds it. Returns the delegate in the list.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, new EventDelegate(callback));
    }

    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null)
        {
            Debug.LogWarning("EventDelegate.Add: list is null");
            return null;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].SameAs(ev))
                return list[i];
        }
        list.Add(ev);
        return ev;
    }

    /// <summary>
    /// Makes the callback the only entry of the list.
    /// </summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null)
            return;
        list.Clear();
        list.Add(del);
    }
}
