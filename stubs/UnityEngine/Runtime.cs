// Stand-in for the Unity engine: Time, Input (fed by the host), Application, Debug, SystemInfo and Screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Any step length is accepted as it is, unlike Unity, which caps deltaTime at
        /// Time.maximumDeltaTime.
        /// </summary>
        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
        internal static void ResetState()
        {
            time = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];

        /// <summary>Host: presses or releases a key; a press gives a down for one frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key)) s_Down.Add(key);
            else if (!held) s_Held.Remove(key);
        }

        /// <summary>Host: the touches from now on. After a frame, Ended/Canceled ones go and the others turn Stationary.</summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = touches != null ? (Touch[])touches.Clone() : new Touch[0]; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool anyKey { get { return s_Held.Count > 0 || s_Touches.Length > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0 || Began(); } }

        /// <summary>"Cancel" is Escape, "Submit" Return or Space (Unity's default input axes).</summary>
        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Cancel": return GetKeyDown(KeyCode.Escape);
                case "Submit": return GetKeyDown(KeyCode.Return) || GetKeyDown(KeyCode.KeypadEnter) || GetKeyDown(KeyCode.Space);
                // An unknown button name gives false in this stub, unlike Unity, which throws an
                // ArgumentException for an input axis that is not set up.
                default: return false;
            }
        }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        private static bool Began() { return Array.Exists(s_Touches, t => t.phase == TouchPhase.Began); }

        internal static void EndFrame()
        {
            s_Down.Clear();
            var kept = new List<Touch>();
            foreach (Touch t in s_Touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch n = t;
                n.phase = TouchPhase.Stationary;
                n.deltaPosition = Vector2.zero;
                kept.Add(n);
            }
            s_Touches = kept.ToArray();
        }

        internal static void ResetState()
        {
            s_Held.Clear(); s_Down.Clear();
            s_Touches = new Touch[0];
        }
    }

    public enum LogType { Error, Log = 3, Exception }
    public enum SystemLanguage { Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>Raised by Quit; the process keeps running (the host decides).</summary>
        public static event Action quitting;

        /// <summary>The setting PERSISTENT_DATA_PATH when set, else ~/.config/unity3d/LorvaZa/CubedSnake (created).</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "LorvaZa", "CubedSnake");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static bool isBatchMode { get { return Array.IndexOf(Environment.GetCommandLineArgs(), "-batchmode") >= 0; } }
        /// <summary>
        /// A fixed value here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                    if (CultureInfo.CurrentUICulture.EnglishName.StartsWith(l.ToString())) return l;
                return SystemLanguage.English;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }
        /// <summary>
        /// This stub only logs the address, while Unity hands it to the system to open, for example
        /// in a browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }

    public static class Debug
    {
        private static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text + (stack != null ? Environment.NewLine + stack : ""));
            Application.RaiseLog(text, stack ?? "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        /// <summary>
        /// A fixed text here; Unity reports the graphics API of the device in use.
        /// </summary>
        public static string graphicsDeviceVersion { get { return "Null Device"; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here, unlike Unity, which reports the current window or screen resolution.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }
}
