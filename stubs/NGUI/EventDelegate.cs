// Stand-in for NGUI's EventDelegate: a callback stored either as a C# delegate or as a target
// MonoBehaviour plus a method name (the form a prefab serializes), and the list helpers that
// NGUI components use for their events (UIButton.onClick).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    [NonSerialized] Callback mCachedCallback;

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
        method.Invoke(mTarget, null);
        return true;
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (method != null)
                return method;
        }
        return null;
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
