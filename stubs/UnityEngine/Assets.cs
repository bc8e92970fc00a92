// Part of the engine stand-in for Unity: stands in for the audio and art types (AudioSource, AudioClip, Texture,
// Texture2D, Sprite, Material, Shader, Font, Renderer, Camera, Collider, BoxCollider, AnimationClip), the
// inspector attributes, and UnityEngine.UI.Text. Nothing is drawn or heard; what was played is recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---------------- attributes ----------------
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public string componentMenu { get; private set; }
        public int componentOrder { get; private set; }
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
    }
    /// <summary>AddComponent adds the listed component types first when they are missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
        internal Type[] Types { get { return new[] { m_Type0, m_Type1, m_Type2 }; } }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }

    // ---------------- audio ----------------
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        /// <summary>
        /// Placeholder clips are one second long here, while Unity derives a clip's length from its
        /// audio data.
        /// </summary>
        public float length { get; private set; } = 1f;
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 2;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // No argument is checked here, whereas Unity throws an ArgumentException for a
            // non-positive sample count, channel count or frequency. Here a frequency of zero
            // gives a length of 0, and stream is ignored.
            return new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    /// <summary>Plays nothing; Play and PlayOneShot record the clip (lastPlayedClip, playCount, EngineHost.PlayedClips).
    /// isPlaying is true after Play until the clip's length has passed (always, when looping) or Stop.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        bool m_Playing;
        float m_StartTime;

        public AudioClip clip { get { return m_Clip; } set { if (m_Clip != value) m_Playing = false; m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public AudioClip lastPlayedClip { get; private set; }
        public int playCount { get; private set; }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (!isActiveAndEnabled || m_Clip == null) { m_Playing = false; return false; }
                if (m_Loop) return true;
                float speed = Math.Abs(m_Pitch) < 1e-4f ? 1e-4f : Math.Abs(m_Pitch);
                if (Time.time - m_StartTime < m_Clip.length / speed) return true;
                m_Playing = false;
                return false;
            }
        }
        public float time { get { return isPlaying ? (Time.time - m_StartTime) * Math.Abs(m_Pitch) % Math.Max(m_Clip.length, 1e-4f) : 0f; } }

        void Record(AudioClip c)
        {
            lastPlayedClip = c;
            playCount++;
            EngineHost.PlayedClips.Add(c.name);
        }
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (m_Clip == null) return;
            m_Playing = true;
            m_StartTime = Time.time;
            Record(m_Clip);
        }
        /// <summary>
        /// The delay is ignored and playback starts at once. In Unity it postpones the start.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_Playing = false; }
        /// <summary>
        /// Pause acts like Stop here. Unity keeps the position for UnPause, but a later Play here
        /// restarts the clip's timing from the current time.
        /// </summary>
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            Record(clip);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // ---------------- textures and materials ----------------
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        internal int m_Width = 1, m_Height = 1;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_Width = width; m_Height = height; this.format = format; }
        public TextureFormat format { get; private set; }

        /// <summary>Takes the image size from PNG or JPEG bytes (other data keeps the size); true for any data.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            int w, h;
            if (ImageSize(data, out w, out h)) { m_Width = w; m_Height = h; }
            // markNonReadable is ignored and no pixels are decoded. Unity returns false for data
            // it cannot decode.
            return true;
        }
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; return true; }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        Shader() { }
        /// <summary>
        /// A fixed 2000 for every shader, whereas Unity takes the queue from the shader's code.
        /// </summary>
        public int renderQueue { get; set; } = 2000;
        /// <summary>Every shader name exists here: a blank shader with that name.</summary>
        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                Shader s;
                if (name == null) return null;
                // An unknown name creates a new blank shader instead of giving null as Unity does.
                // Later calls with that name get the same instance.
                if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            m_Props = new Dictionary<string, object>(source.m_Props);
        }
        Material() { }
        internal override void OnShallowCloned() { m_Props = new Dictionary<string, object>(m_Props); }
        public Shader shader { get; set; }
        /// <summary>
        /// The getter returns -1 until a queue is set. Unity reports the shader's queue for a
        /// material that does not override it.
        /// </summary>
        public int renderQueue { get; set; } = -1;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        T Get<T>(string n, T d) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : d; }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_Props[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        /// <summary>
        /// Always true here. In Unity this depends on how the font was imported.
        /// </summary>
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; } = 16;
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        [SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        /// <summary>The clip's events, in time order (a copy, as in Unity); set replaces them all.</summary>
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); foreach (AnimationEvent evt in value) AddEvent(evt); }
        }
        /// <summary>Adds an event; Animation sends it when playback passes its time.</summary>
        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) return;
            int i = m_Events.Count;
            while (i > 0 && m_Events[i - 1].time > evt.time) i--;
            m_Events.Insert(i, evt);
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    // ---------------- scene components ----------------
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool m_Instanced;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; m_Instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; m_Instanced = false; } }
        /// <summary>As in Unity, reading material gives this renderer its own copies of the shared materials.</summary>
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { m_Materials = value ?? new Material[0]; m_Instanced = true; } }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        /// <summary>The body the collider belongs to: a Rigidbody on its object or above.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>The world-space box the collider fills (what Physics tests); a point at the object here.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        /// <summary>World-space box: the centre through the transform, the size scaled by it (rotation ignored,
        /// which is exact for the upright boxes the game uses).</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 world = new Vector3(Mathf.Abs(m_Size.x * s.x), Mathf.Abs(m_Size.y * s.y), Mathf.Abs(m_Size.z * s.z));
                return new Bounds(transform.TransformPoint(m_Center), world);
            }
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_Near = 0.3f, m_Far = 1000f, m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] Color m_Background = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
        public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public int pixelWidth { get { return (int)(Screen.width * m_Rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * m_Rect.height); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> r = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled) r.Add((Camera)o);
                return r.ToArray();
            }
        }

        // ---- conversions: a plain fixed projection from the camera's transform and lens ----
        // Viewport space is 0..1 across the camera's rect, z the distance in front of the camera;
        // screen space is pixels from the bottom-left corner of the screen, z the same distance.

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfH, halfW;
            HalfSize(local.z, out halfW, out halfH);
            return new Vector3(local.x / halfW * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH, halfW;
            HalfSize(position.z, out halfW, out halfH);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(Screen.width * m_Rect.x + v.x * pixelWidth, Screen.height * m_Rect.y + v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = pixelWidth == 0 ? 1f : pixelWidth, h = pixelHeight == 0 ? 1f : pixelHeight;
            Vector3 v = new Vector3((position.x - Screen.width * m_Rect.x) / w, (position.y - Screen.height * m_Rect.y) / h, position.z);
            return ViewportToWorldPoint(v);
        }

        /// <summary>The ray from the camera through a screen point (pixels), starting on the near plane.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_Near));
            return new Ray(near, m_Orthographic ? transform.rotation * Vector3.forward : near - transform.position);
        }

        /// <summary>Half the width and height of the view at the given distance (never zero).</summary>
        void HalfSize(float distance, out float halfW, out float halfH)
        {
            halfH = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Abs(distance);
            if (halfH == 0f) halfH = 1e-6f;
            halfW = halfH * aspect;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A uGUI text element: holds its text (shown by EngineHost.Dump).</summary>
    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
