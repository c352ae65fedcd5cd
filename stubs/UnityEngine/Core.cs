// Plain stand-in for Unity's Time, Debug, Application, Screen, Input, ScreenCapture and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Frame time; it advances only in EngineHost.RunFrame.</summary>
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get { return _timeScale; }
            set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); _timeScale = value; }
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * _timeScale;
            time += deltaTime;
        }
    }

    /// <summary>Kind of a log message.</summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Log messages go to the console (errors to the error stream).</summary>
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, Text(message), null); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception == null ? "Null exception" : exception.GetType().FullName + ": " + exception.Message, exception == null ? null : exception.StackTrace); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(LogType type, string text, string stack)
        {
            if (type == LogType.Log)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine(type + ": " + text);
                if (stack != null) Console.Error.WriteLine(stack);
            }
        }
    }

    /// <summary>Platform the game runs on.</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16
    }

    /// <summary>Network reachability of the device.</summary>
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    /// <summary>Language of the device.</summary>
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
        Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42
    }

    /// <summary>The application: data folder, platform, version, URLs opened.</summary>
    public static class Application
    {
        static readonly List<string> _openedUrls = new List<string>();

        /// <summary>The data folder given to EngineHost.Reset.</summary>
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "UnityStandIn");
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get { return "1.0.0"; } }
        public static bool runInBackground { get; set; }
        /// <summary>Reachable (the cloud and time stand-ins are local).</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Records the URL (nothing is opened); EngineHost.OpenedUrls lists them.</summary>
        public static void OpenURL(string url) { _openedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }

        internal static List<string> OpenedUrls { get { return _openedUrls; } }
    }

    /// <summary>A fixed portrait screen.</summary>
    public static class Screen
    {
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    /// <summary>Keys; only those the game asks for.</summary>
    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>
    /// The finger and the keys as the host's taps give them (EngineHost.Press, Release, PressKey):
    /// one touch, reported also as mouse button 0, at a screen point; a key down for one frame.
    /// </summary>
    public static class Input
    {
        static bool _press;
        static Vector3 _position;
        static KeyCode _key;
        static int _keyFrame;

        /// <summary>The last point pressed; it stays there after the release, as a pointer does.</summary>
        public static Vector3 mousePosition { get { return _position; } }
        public static int touchCount { get { return _press ? 1 : 0; } }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == _key && Time.frameCount == _keyFrame; }
        public static bool GetMouseButton(int button) { return button == 0 && _press; }

        internal static void Press(Vector2 point) { _press = true; _position = point; }
        internal static void Release() { _press = false; }
        /// <summary>Down in the next frame only.</summary>
        internal static void PressKey(KeyCode key) { _key = key; _keyFrame = Time.frameCount + 1; }

        internal static void Reset()
        {
            _press = false;
            _position = Vector3.zero;
            _key = KeyCode.None;
            _keyFrame = 0;
        }
    }

    /// <summary>Writes a blank PNG at the end of the frame (relative paths under persistentDataPath), as a capture would.</summary>
    public static class ScreenCapture
    {
        // A 1x1 transparent PNG.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            World.AtEndOfFrame(delegate
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, BlankPng);
            });
        }
    }
}
