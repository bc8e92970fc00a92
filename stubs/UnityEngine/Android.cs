// Part of the engine stand-in for Unity: stands in for AndroidJavaObject, AndroidJavaClass and AndroidJavaException.
// There is no Java VM: every call, field read and static call goes to AndroidJavaBridge, where the plug-in
// stand-ins (assembly "Plugins", loaded on first use) register handlers by Java method or field name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        readonly string m_JavaStackTrace;
        public AndroidJavaException(string message, string javaStackTrace) : base(message) { m_JavaStackTrace = javaStackTrace ?? ""; }
        public override string StackTrace { get { return m_JavaStackTrace + base.StackTrace; } }
    }

    /// <summary>The registry the Java side answers from. A handler registered under "name" answers every call
    /// (or field read/write) of that name; one registered under "full.class.Name.name" answers only that class
    /// and is tried first. Handlers get the call's arguments (a field write gets the value as its one argument).
    /// Unanswered calls return default values. Every call is recorded in Calls as "class.name(arg, ...)".</summary>
    public static class AndroidJavaBridge
    {
        static readonly Dictionary<string, Func<object[], object>> s_Handlers = new Dictionary<string, Func<object[], object>>();
        static readonly object s_Lock = new object();
        static bool s_PluginsTried;
        public static readonly List<string> Calls = new List<string>();

        public static void Register(string javaMethodName, Func<object[], object> handler)
        {
            lock (s_Lock) s_Handlers[javaMethodName] = handler;
        }

        /// <summary>What the device's UnitySendMessage does: SendMessage(method, message) to the active object with
        /// that name, on the frame loop at the start of the next frame.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            EngineHost.Post(() =>
            {
                GameObject go = GameObject.Find(gameObjectName);
                if (go == null) { Debug.LogWarning("UnitySendMessage: no active object named " + gameObjectName); return; }
                go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
            });
        }

        static void EnsurePlugins()
        {
            lock (s_Lock)
            {
                if (s_PluginsTried) return;
                s_PluginsTried = true;
            }
            try
            {
                Assembly a = Assembly.Load("Plugins");
                RuntimeHelpers.RunModuleConstructor(a.ManifestModule.ModuleHandle);
            }
            catch (Exception e) { Debug.Log("AndroidJavaBridge: no plug-in stand-ins (" + e.Message + ")"); }
        }

        internal static bool TryInvoke(string className, string name, object[] args, out object result)
        {
            EnsurePlugins();
            Func<object[], object> h;
            lock (s_Lock)
            {
                Calls.Add(className + "." + name + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
                if (!s_Handlers.TryGetValue(className + "." + name, out h)) s_Handlers.TryGetValue(name, out h);
            }
            result = null;
            if (h == null) return false;
            result = h(args ?? new object[0]);
            return true;
        }

        internal static T Convert<T>(object value)
        {
            if (value == null) return default(T);
            if (value is T) return (T)value;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            if (typeof(T) == typeof(string)) return (T)(object)value.ToString();
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;
        /// <summary>The plug-in side object this wraps, when a handler returned a non-Java value.</summary>
        public object Target { get; private set; }
        bool m_Disposed;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            object created;
            if (AndroidJavaBridge.TryInvoke(className, "<init>", args, out created)) Target = created;
        }
        internal AndroidJavaObject(object target) { m_ClassName = target == null ? "java.lang.Object" : target.GetType().Name; Target = target; }
        internal AndroidJavaObject(string className, bool noConstructorCall) { m_ClassName = className; }

        void Check() { if (m_Disposed) throw new ObjectDisposedException(m_ClassName); }

        public void Call(string methodName, params object[] args) { Check(); object r; AndroidJavaBridge.TryInvoke(m_ClassName, methodName, args, out r); }
        public T Call<T>(string methodName, params object[] args)
        {
            Check();
            object r;
            return AndroidJavaBridge.TryInvoke(m_ClassName, methodName, args, out r) ? AndroidJavaBridge.Convert<T>(r) : default(T);
        }
        public T Get<T>(string fieldName)
        {
            Check();
            object r;
            return AndroidJavaBridge.TryInvoke(m_ClassName, fieldName, null, out r) ? AndroidJavaBridge.Convert<T>(r) : default(T);
        }
        public void Set<T>(string fieldName, T val) { Check(); object r; AndroidJavaBridge.TryInvoke(m_ClassName, fieldName, new object[] { val }, out r); }
        /// <summary>"currentActivity" is the Unity player activity unless a handler answers for it.</summary>
        public T GetStatic<T>(string fieldName)
        {
            Check();
            object r;
            if (AndroidJavaBridge.TryInvoke(m_ClassName, fieldName, null, out r)) return AndroidJavaBridge.Convert<T>(r);
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", true);
            return default(T);
        }
        public void Dispose() { m_Disposed = true; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
