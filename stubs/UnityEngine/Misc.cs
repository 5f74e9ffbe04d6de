// Stand-in for Unity's Time, Input, KeyCode, TextAnchor, Screen, PlayerPrefs, Application, SystemLanguage,
// Debug and the attributes SerializeField and RequireComponent (engine host, not rebuilt). The host
// sets time, input and the screen through UnityEngine.Host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static bool s_InFixedUpdate;
        private static float s_DeltaTime;
        private static float s_UnscaledDeltaTime;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;

        public static float unscaledTime => (float)s_UnscaledTime;
        public static float deltaTime => s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => s_FrameCount;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * s_TimeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += dt;
            s_FrameCount++;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Input
    {
        internal static Vector3 s_PendingMouse;
        internal static readonly bool[] s_PendingButtons = new bool[3];
        internal static readonly HashSet<KeyCode> s_PendingHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_PendingPressed = new HashSet<KeyCode>();

        private static Vector3 s_Mouse;
        private static readonly bool[] s_Buttons = new bool[3];
        private static readonly bool[] s_PrevButtons = new bool[3];
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => s_Mouse;

        public static bool GetMouseButtonDown(int button) => s_Buttons[button] && !s_PrevButtons[button];

        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PrevKeys.Contains(key);

        // Applies what the host set for this frame.
        internal static void NextFrame()
        {
            s_Mouse = s_PendingMouse;
            for (int i = 0; i < s_Buttons.Length; i++)
            {
                s_PrevButtons[i] = s_Buttons[i];
                s_Buttons[i] = s_PendingButtons[i];
            }
            s_PrevKeys.Clear();
            s_PrevKeys.UnionWith(s_Keys);
            s_Keys.Clear();
            s_Keys.UnionWith(s_PendingHeld);
            s_Keys.UnionWith(s_PendingPressed);
            s_PendingPressed.Clear();
        }

        internal static void Reset()
        {
            s_PendingMouse = s_Mouse = Vector3.zero;
            Array.Clear(s_PendingButtons, 0, 3);
            Array.Clear(s_Buttons, 0, 3);
            Array.Clear(s_PrevButtons, 0, 3);
            s_PendingHeld.Clear();
            s_PendingPressed.Clear();
            s_Keys.Clear();
            s_PrevKeys.Clear();
        }
    }

    public enum KeyCode
    {
        Escape = 27, Q = 113, W = 119,
    }

    public enum TextAnchor
    {
        LowerCenter = 7,
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height start at a fixed 720 by 1280 and change only through SetResolution,
        /// unlike Unity, where they report the real window or display size.
        /// </summary>
        private static int s_Width = 720;
        private static int s_Height = 1280;

        public static int width => s_Width;
        public static int height => s_Height;

        /// <summary>
        /// The fullscreen argument is ignored here, and the new size shows in width and height at
        /// once. Unity switches the display mode as asked and applies the change at the end of the
        /// current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }
    }

    // In memory only.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => s_Values[key] = value;
        public static void SetString(string key, string value) => s_Values[key] = value ?? string.Empty;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void DeleteAll() => s_Values.Clear();
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage => Host.SystemLanguage;

        // Recorded in Host.QuitRequested; the process keeps running.
        public static void Quit() => Host.QuitRequested = true;
    }

    public enum SystemLanguage
    {
        English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28,
        Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41,
    }

    // Writes to the console.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    // ---- attributes (no effect here except RequireComponent, which AddComponent honours) ----

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
