// Stand-in engine: time, application and level loading, logging, the save (PlayerPrefs), input,
// screen, and the settings classes that only keep their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Fixed from targetFrameRate, falling back to 30 frames a second while it is -1 or 0, e.g.
        /// 60 gives 1/60; Unity measures each real frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { timeScale = 1; time = 0; frameCount = 0; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { IPhonePlayer, Android }
    public enum SystemLanguage { Japanese }

    public static class Application
    {
        /// <summary>
        /// Settable here, and PlayerPrefs reloads from the new path when it changes; in Unity it is
        /// read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        // what OpenURL was given, and whether Quit was called
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested { get; private set; }

        public static void LoadLevel(string name) { EngineLoop.LoadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { EngineLoop.LoadLevel(name, true); }
        /// <summary>
        /// Opens nothing; Unity hands the URL to the device.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only sets quitRequested; Unity closes the player.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        internal static void Reset()
        {
            loadedLevelName = ""; targetFrameRate = -1; openedURLs.Clear(); quitRequested = false; Caching.cleaned = false;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    // The save: a dictionary kept in a file in Application.persistentDataPath; Save() writes it
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string[]>();
                }
                return values;
            }
        }
        internal static void Unload() { values = null; }

        static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }
        public static void SetInt(string key, int value) { Values[key] = new[] { "i", value.ToString() }; }
        public static void SetFloat(string key, float value) { Values[key] = new[] { "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) }; }
        public static void SetString(string key, string value) { Values[key] = new[] { "s", value ?? "" }; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        // every key with its value as text, for the host to print
        public static SortedDictionary<string, string> Snapshot()
        {
            var all = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (var kv in Values) all[kv.Key] = kv.Value[1];
            return all;
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public enum KeyCode { Escape = 27, LeftArrow = 276 }

    // Mouse, keys and axes, set by the host before each frame
    public static class Input
    {
        static readonly bool[] buttons = new bool[3], previous = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), previousKeys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0 here, so there is never touch input; Unity counts the current touches.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static void SetMouseButton(int button, bool down) { buttons[button] = down; }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static bool GetMouseButton(int b) { return buttons[b]; }
        public static bool GetMouseButtonDown(int b) { return buttons[b] && !previous[b]; }
        public static bool GetMouseButtonUp(int b) { return !buttons[b] && previous[b]; }
        public static bool GetKeyUp(KeyCode k) { return !keys.Contains(k) && previousKeys.Contains(k); }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }

        internal static void EndFrame()
        {
            Array.Copy(buttons, previous, buttons.Length);
            previousKeys.Clear();
            previousKeys.UnionWith(keys);
        }
        internal static void Reset()
        {
            Array.Clear(buttons, 0, 3); Array.Clear(previous, 0, 3);
            keys.Clear(); previousKeys.Clear(); axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable directly here; Unity's Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    // The device's display: its native size, which the screen starts at
    public class Display
    {
        public static Display main = new Display();
        public int systemWidth { get { return 750; } }
        public int systemHeight { get { return 1334; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn"; } }
        public static string operatingSystem { get { return "Android OS 6.0 / API-23"; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
    }

    public struct Matrix4x4
    {
        /// <summary>
        /// Returns the default matrix with every element 0, unlike Unity, which builds the
        /// translation, rotation and scale matrix.
        /// </summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4(); }
    }

    public static class GL
    {
        public const int LINES = 1;
        /// <summary>
        /// Every GL call does nothing here; Unity draws immediate-mode geometry.
        /// </summary>
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
    }
}
