// Part of the engine stand-in for Unity: stands in for the legacy Animation component, AnimationState and
// AnimationEvent. Nothing is drawn: playing a clip advances its state's time in Update, sends the clip's
// events to the object's scripts as playback passes them (as Unity does), and stops, loops or clamps at
// the end by its wrap mode. Models are blank placeholders with no authored clips, so, like the other art,
// a clip asked for by name that the component does not have is made on the spot as a blank clip of
// one second.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A call a clip makes on the animated object's scripts when playback reaches its time.</summary>
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public float floatParameter;
        public int intParameter;
        public string stringParameter = "";
        public Object objectReferenceParameter;

        /// <summary>The argument for a method with one parameter of the given type.</summary>
        internal object ArgumentFor(Type type)
        {
            if (type == typeof(AnimationEvent)) return this;
            if (type == typeof(string)) return stringParameter;
            if (type == typeof(int)) return intParameter;
            if (type == typeof(float)) return floatParameter;
            if (objectReferenceParameter != null && type.IsInstanceOfType(objectReferenceParameter)) return objectReferenceParameter;
            return null;
        }
    }

    /// <summary>The playback state of one clip of an Animation.</summary>
    public sealed class AnimationState
    {
        internal bool m_Enabled;
        WrapMode m_WrapMode;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            m_WrapMode = clip.wrapMode;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
        /// <summary>Seconds into the clip.</summary>
        public float time { get; set; }
        /// <summary>Playback speed: 1 is normal, 2 twice as fast.</summary>
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        /// <summary>Whether the clip is playing.</summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    /// <summary>
    /// The legacy animation component. It is updated each frame as a script is (the stand-in's frame loop
    /// runs MonoBehaviours).
    /// </summary>
    public class Animation : MonoBehaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] WrapMode m_WrapMode = WrapMode.Default;
        [SerializeField] bool m_PlayAutomatically = true;

        [NonSerialized] List<AnimationState> m_States;

        /// <summary>The default clip, played by Play() and on start when playAutomatically is set.</summary>
        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        /// <summary>Wrap mode of the clips whose own mode is Default.</summary>
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    if (m_Animation != null) AddState(m_Animation.name, m_Animation);
                    foreach (AnimationClip c in m_Animations)
                        if (c != null && Find(c.name) == null) AddState(c.name, c);
                }
                return m_States;
            }
        }

        AnimationState AddState(string name, AnimationClip c)
        {
            AnimationState s = new AnimationState(name, c);
            m_States.Add(s);
            return s;
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in States) if (s.name == name) return s;
            return null;
        }

        /// <summary>The state of the named clip; a name the placeholder model lacks gets a blank one-second clip.</summary>
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                AnimationState s = Find(name);
                if (s == null) s = AddState(name, new AnimationClip { name = name });
                return s;
            }
        }

        public int GetClipCount() { return States.Count; }

        public bool isPlaying { get { foreach (AnimationState s in States) if (s.m_Enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = Find(name); return s != null && s.m_Enabled; }

        /// <summary>Stops the other clips and plays this one from its start.</summary>
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in States) if (s != target) { s.m_Enabled = false; s.time = 0f; }
            target.time = 0f;
            target.m_Enabled = true;
            return true;
        }

        /// <summary>Fades to the clip; with nothing drawn there is no blend, so the clip plays at once. A clip
        /// already playing goes on from where it is, as a cross-fade to itself does.</summary>
        public void CrossFade(string animation)
        {
            if (IsPlaying(animation))
            {
                foreach (AnimationState s in States) if (s.name != animation) { s.m_Enabled = false; s.time = 0f; }
                return;
            }
            Play(animation);
        }

        public void Stop() { foreach (AnimationState s in States) { s.m_Enabled = false; s.time = 0f; } }

        void Start()
        {
            if (m_PlayAutomatically && m_Animation != null && !isPlaying) Play(m_Animation.name);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState s in States.ToArray())
                if (s.m_Enabled) Advance(s, dt);
        }

        void Advance(AnimationState s, float dt)
        {
            float length = s.length;
            float before = s.time;
            float after = before + dt * s.speed;
            WrapMode mode = s.wrapMode == WrapMode.Default ? m_WrapMode : s.wrapMode;

            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                if (length <= 0f) { s.time = 0f; return; }
                // Events fire again on every pass over them.
                while (after >= length && s.m_Enabled)
                {
                    SendEvents(s.clip, before, length);
                    before = 0f;
                    after -= length;
                }
                SendEvents(s.clip, before, after);
                s.time = after;
                return;
            }

            if (after >= length)
            {
                SendEvents(s.clip, before, length);
                if (mode == WrapMode.ClampForever) { s.time = length; return; }
                s.m_Enabled = false;
                s.time = 0f;
                return;
            }
            SendEvents(s.clip, before, after);
            s.time = after;
        }

        // Sends the events with before < time <= after (time 0 is sent by the first frame of a pass).
        void SendEvents(AnimationClip c, float before, float after)
        {
            foreach (AnimationEvent e in c.events)
                if ((e.time > before || (before == 0f && e.time <= 0f)) && e.time <= after) Send(e);
        }

        void Send(AnimationEvent e)
        {
            if (gameObject == null || !gameObject.activeInHierarchy || string.IsNullOrEmpty(e.functionName)) return;
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (mb == null || mb == this || !mb.enabled) continue;
                foreach (MethodInfo m in Messages.Candidates(mb.GetType(), e.functionName))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    try { m.Invoke(mb, ps.Length == 0 ? null : new[] { e.ArgumentFor(ps[0].ParameterType) }); }
                    catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
                    received = true;
                    break;
                }
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on object '" + name + "' has no receiver!");
        }
    }
}
