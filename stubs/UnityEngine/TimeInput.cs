// Part of the engine stand-in for Unity: stands in for Time (driven by EngineHost.Frame), Input (nothing is
// pressed unless the host injects a key), KeyCode, Screen and SystemInfo.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); s_TimeScale = value; }
        }
        static float s_LevelLoadTime;

        internal static void Advance(float dt)
        {
            if (dt < 0f) dt = 0f;
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Grows by the frame steps the host passes in, not by the wall clock as Unity's does.
            realtimeSinceStartup += dt;
            // The host's step is not capped by a maximum delta, unlike Unity, which limits
            // deltaTime by Time.maximumDeltaTime.
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
        }
        internal static void MarkLevelLoad() { s_LevelLoadTime = time; }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = s_LevelLoadTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    // Keys injected by the host are down for exactly one frame: GetKeyDown, GetKey and GetKeyUp all read true
    // during the frame that follows the injection. A host tap moves the mouse position (where it stays) and
    // presses the left button for one frame; there are no touches.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Injected = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_ThisFrame = new HashSet<KeyCode>();

        static Vector3 s_MousePosition;
        internal static void Inject(KeyCode key) { lock (s_Injected) s_Injected.Add(key); }
        internal static void Touch(Vector3 screen) { s_MousePosition = screen; Inject(KeyCode.Mouse0); }
        internal static void BeginFrame()
        {
            s_ThisFrame.Clear();
            lock (s_Injected) { s_ThisFrame.UnionWith(s_Injected); s_Injected.Clear(); }
        }
        internal static void EndFrame() { s_ThisFrame.Clear(); }
        internal static void Reset() { s_ThisFrame.Clear(); lock (s_Injected) s_Injected.Clear(); s_MousePosition = Vector3.zero; }

        public static bool GetKeyDown(KeyCode key) { return s_ThisFrame.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_ThisFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_ThisFrame.Contains(key); }
        public static bool GetKeyDown(string name) { return s_ThisFrame.Contains(KeyFromName(name)); }
        public static bool GetKey(string name) { return s_ThisFrame.Contains(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return s_ThisFrame.Contains(KeyFromName(name)); }
        public static bool anyKeyDown { get { return s_ThisFrame.Count > 0; } }

        public static bool GetMouseButtonDown(int button) { return s_ThisFrame.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_ThisFrame.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        // Unity's key names: "a", "1", "escape", "return", "space", "up", "[1]" (keypad), "f1".
        internal static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            KeyCode k;
            if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A screen mode: size in pixels and refresh rate.</summary>
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    /// <summary>The screen: a 1280x720 display; SetResolution changes the size the game renders at.</summary>
    public static class Screen
    {
        static int s_Width = 1280, s_Height = 720;
        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        /// <summary>The display's own mode.</summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720, refreshRate = 60 }; } }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width <= 0 || height <= 0) return;
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }
        internal static void ResetState() { s_Width = 1280; s_Height = 720; }
        /// <summary>
        /// A fixed 320 here, where Unity reports the device's dpi, or 0 when it can't tell.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, RHalf = 15, RFloat = 14 }

    /// <summary>The quality levels of the project (Unity's default six) and the one in force.</summary>
    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int s_Level = 3;
        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int GetQualityLevel() { return s_Level; }
        internal static void ResetState() { s_Level = 3; }
        /// <summary>
        /// applyExpensiveChanges is ignored here; Unity uses it to decide whether costly changes
        /// such as anti-aliasing apply at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_Level = index < 0 ? 0 : index >= s_Names.Length ? s_Names.Length - 1 : index;
        }
    }

    public static class SystemInfo
    {
        /// <summary>No graphics device exists here, so no render texture format is supported.</summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return false; }
        /// <summary>
        /// Taken from the GC's total available memory, which a heap limit or container can make
        /// smaller than the physical RAM in megabytes that Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }
}
