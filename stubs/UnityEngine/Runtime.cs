// Stand-in for the Unity engine: Time, Input (fed by the host), Application, Debug and SystemInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        private static float s_TimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
        private static float s_LevelLoadTime;

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * s_TimeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void LevelLoaded() { s_LevelLoadTime = time; }
        internal static void ResetState()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
            s_TimeScale = 1f;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public TouchType type { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, LeftCommand = 310, LeftWindows = 311, RightCommand = 309, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];

        /// <summary>Host: presses or releases a key; a change gives a down or up for one frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key)) s_Down.Add(key);
            else if (!held && s_Held.Remove(key)) s_Up.Add(key);
        }

        /// <summary>Host: the touches of this frame. Ended/Canceled ones go after the frame; Began and Moved ones turn Stationary.</summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = touches != null ? (Touch[])touches.Clone() : new Touch[0]; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        public static bool anyKey { get { return s_Held.Count > 0 || s_Touches.Length > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0 || Array.Exists(s_Touches, t => t.phase == TouchPhase.Began); } }
        public static string inputString { get { return ""; } }

        private static KeyCode Parse(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
            }
            KeyCode k;
            return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
        }

        private static KeyCode[] Button(string name)
        {
            switch (name)
            {
                case "Cancel": return new[] { KeyCode.Escape, KeyCode.JoystickButton1 };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space, KeyCode.JoystickButton0 };
                case "Jump": return new[] { KeyCode.Space, KeyCode.JoystickButton3 };
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1, KeyCode.JoystickButton1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.JoystickButton2 };
                default: return new[] { Parse(name) };
            }
        }
        public static bool GetButton(string buttonName) { return Array.Exists(Button(buttonName), GetKey); }
        public static bool GetButtonDown(string buttonName) { return Array.Exists(Button(buttonName), GetKeyDown); }
        public static bool GetButtonUp(string buttonName) { return Array.Exists(Button(buttonName), GetKeyUp); }
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                default: return 0f;
            }
        }
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent { get { return true; } }
        public static Vector3 mousePosition { get { return s_Touches.Length > 0 ? (Vector3)s_Touches[0].position : Vector3.zero; } }
        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button) || (button == 0 && Array.Exists(s_Touches, t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled));
        }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button) || (button == 0 && Array.Exists(s_Touches, t => t.phase == TouchPhase.Began)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button) || (button == 0 && Array.Exists(s_Touches, t => t.phase == TouchPhase.Ended)); }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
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
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear();
            s_Touches = new Touch[0];
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", companyName, productName);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static bool isBatchMode { get { return Array.IndexOf(Environment.GetCommandLineArgs(), "-batchmode") >= 0; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "2017.4"; } }
        public static string productName { get { return "CubedSnake"; } }
        public static string companyName { get { return "LorvaZa"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    case "es": return SystemLanguage.Spanish;
                    case "it": return SystemLanguage.Italian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "nl": return SystemLanguage.Dutch;
                    case "ru": return SystemLanguage.Russian;
                    case "pl": return SystemLanguage.Polish;
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return SystemLanguage.Chinese;
                    case "ko": return SystemLanguage.Korean;
                    case "tr": return SystemLanguage.Turkish;
                    case "sv": return SystemLanguage.Swedish;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>Logs and raises Application.quitting; the process keeps running (the host decides).</summary>
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            Debug.Log("Application.Quit(" + exitCode + ")");
            quitting?.Invoke();
        }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }

    public interface ILogger { bool logEnabled { get; set; } LogType filterLogType { get; set; } }
    internal sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; public LogType filterLogType { get; set; } = LogType.Log; }

    public static class Debug
    {
        private static readonly ILogger s_Logger = new Logger();
        /// <summary>unityLogger.logEnabled = false silences the console output.</summary>
        public static ILogger unityLogger { get { return s_Logger; } }
        public static bool isDebugBuild { get { return true; } }

        private static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            if (s_Logger.logEnabled && type <= s_Logger.filterLogType)
                Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stack ?? "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string graphicsDeviceVersion { get { return "Null Device"; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
}
