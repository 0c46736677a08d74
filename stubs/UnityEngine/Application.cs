// Stand-in for the Unity engine's device and app services: Application, Debug, Time, PlayerPrefs,
// SystemInfo, QualitySettings, Screen, Input and the attributes and enums the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
        Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, whereas Unity's HeaderAttribute keeps it in its header
        /// field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string persistentPath, dataFolder;

        /// <summary>Host: NotReachable makes pings go unanswered and web requests fail at once.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath { get { Directory.CreateDirectory(persistentPath); return persistentPath; } }

        public static string dataPath { get { Directory.CreateDirectory(dataFolder); return dataFolder; } }

        /// <summary>
        /// Always Android here, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>From the LANG setting, through its culture's English name; English otherwise.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).Split('.')[0].Split('_')[0];
                try
                {
                    string english = CultureInfo.GetCultureInfo(lang).EnglishName.Split(' ')[0];
                    return lang.Length > 1 && Enum.TryParse(english, out SystemLanguage found) ? found : SystemLanguage.English;
                }
                catch (CultureNotFoundException)
                {
                    return SystemLanguage.English;
                }
            }
        }

        /// <summary>Host: the device's folders are files/ (persistent data) and app/ (the install) under folder.</summary>
        internal static void SetDataFolder(string folder)
        {
            folder = folder ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
            persistentPath = Path.Combine(Path.GetFullPath(folder), "files");
            dataFolder = Path.Combine(Path.GetFullPath(folder), "app");
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Load();
        }

        internal static string PrefsFile { get { return persistentPath + ".prefs"; } }

        /// <summary>
        /// Only prints the URL here, whereas Unity opens it in the device's browser or matching
        /// app.
        /// </summary>
        public static void OpenURL(string url) { Player.Print("OpenURL: " + url); }

        public static void Quit()
        {
            // Only records the request in Player.quit here, whereas Unity closes the application.
            Player.Print("Application.Quit");
            Player.quit = true;
        }

        internal static void Log(string message, LogType type)
        {
            Player.Print((type == LogType.Log ? "Log: " : type == LogType.Warning ? "Warning: " : "Error: ") + message);
            logMessageReceived?.Invoke(message, string.Empty, type);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas in Unity it is false in release builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Error); }
    }

    public static class Time
    {
        static float levelLoad;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoad; } }

        internal static void Restart() { deltaTime = 0; time = 0; levelLoad = 0; }
        /// <summary>
        /// Time moves only when the host advances it, by the step it passes, unlike Unity, where
        /// deltaTime follows the real frame time.
        /// </summary>
        internal static void Advance(float seconds) { deltaTime = seconds; time += seconds; }
        internal static void LevelLoaded() { levelLoad = time; }
    }

    /// <summary>Kept in memory; Save writes them to a file beside the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Load()
        {
            lock (values)
            {
                values = File.Exists(Application.PrefsFile)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Application.PrefsFile))
                        .ToDictionary(p => p.Key, p => p.Value is long l ? (object)(int)l : p.Value)
                    : new Dictionary<string, object>();
            }
        }

        public static void Save()
        {
            lock (values) File.WriteAllText(Application.PrefsFile, JsonConvert.SerializeObject(values));
        }

        public static bool HasKey(string key) { lock (values) return values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (values) values.Remove(key); }
        public static void SetString(string key, string value) { lock (values) values[key] = value ?? string.Empty; }
        public static void SetInt(string key, int value) { lock (values) values[key] = value; }

        public static string GetString(string key)
        {
            lock (values) return values.TryGetValue(key, out object v) && v is string s ? s : string.Empty;
        }

        public static int GetInt(string key)
        {
            lock (values) return values.TryGetValue(key, out object v) && v is int i ? i : 0;
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Derived from the host machine here, rather than from the phone as in Unity.
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(id)).Select(b => b.ToString("x2")));
            }
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing = 2;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait = true;
        public static bool autorotateToPortraitUpsideDown = true;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
        /// <summary>
        /// A fixed 1080 by 1920 here, unlike Unity, which gives the actual screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] current = new Touch[0], next = new Touch[0];

        public static bool multiTouchEnabled = true;
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        /// <summary>Host: the touches of the next frame only.</summary>
        public static void SetNextTouches(params Touch[] touches) { next = touches; }

        internal static void NextFrame() { current = next; next = new Touch[0]; }
        internal static void Clear() { current = new Touch[0]; next = new Touch[0]; }
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing and returns the text unchanged, whereas Unity draws an editable area and
        /// returns the edited text.
        /// </summary>
        public static string TextArea(Rect position, string text) { return text; }
    }

    /// <summary>A proxy the Java side calls back; here nothing is Java, the device stand-in calls it.</summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
