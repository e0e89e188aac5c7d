// Stand-in for the Unity engine (UnityEngine): time, input, player prefs, application, logging,
// device figures and resources. Written for this project; state is kept and acted on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Static engine services backed by shared state in Runtime and Engine, with input, prefs,
    /// logging and device values that the host sets or records. Time reads Runtime's clock, and the
    /// Input per-frame flags last until EndFrame clears them.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get { return Runtime.inFixedStep ? Runtime.fixedDeltaTime : Runtime.deltaTime; } }
        public static float fixedDeltaTime { get { return Runtime.fixedDeltaTime; } set { Runtime.fixedDeltaTime = value; } }
        public static float time { get { return Runtime.time; } }
        public static float timeSinceLevelLoad { get { return Runtime.time - Runtime.levelLoadTime; } }
        public static float timeScale { get { return Runtime.timeScale; } set { Runtime.timeScale = value; } }
        public static int frameCount { get { return Runtime.frameCount; } }
    }

    public enum KeyCode { Escape, LeftShift, H, P, T }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        internal static Vector3 mouse;
        internal static int touches;
        internal static Vector3 accel;

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld[button] || mouseDown[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static int touchCount { get { return touches; } }
        public static Vector3 acceleration { get { return accel; } }

        internal static void EndFrame()
        {
            down.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
        }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) mouseHeld[i] = false;
            mouse = Vector3.zero; touches = 0; accel = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? string.Empty; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            if (file == null) return;
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string val = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(val)).Append('\n');
            }
            File.WriteAllText(file, sb.ToString());
        }

        internal static void Load()
        {
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
                if (p[0] == "i") values[key] = int.Parse(val);
                else if (p[0] == "f") values[key] = float.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
                else values[key] = val;
            }
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor, Android }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback logCallback;
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static string dataPath;

        public static void LoadLevel(int index) { Runtime.RequestLoad(Runtime.Lookup(index), index.ToString(), false); }
        public static void LoadLevel(string name) { Runtime.RequestLoad(Runtime.Lookup(name), name, false); }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
        public static void LoadLevelAdditive(int index) { Runtime.RequestLoad(Runtime.Lookup(index), index.ToString(), true); }
        public static void LoadLevelAdditive(string name) { Runtime.RequestLoad(Runtime.Lookup(name), name, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { LoadLevelAdditive(name); return new AsyncOperation(); }
        public static int loadedLevel { get { return Runtime.loadedLevel; } }
        public static string loadedLevelName { get { return Runtime.loadedLevelName; } }

        /// <summary>
        /// Only records the URL in Engine.OpenedUrls; Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
        /// <summary>
        /// Does nothing, unlike Unity, where Quit closes the player.
        /// </summary>
        public static void Quit() { }
        public static NetworkReachability internetReachability { get { return reachability; } }
        /// <summary>
        /// Always Android here, whatever the host, unlike Unity, which reports the running
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// A new temporary folder for each process, unlike Unity's path, which stays the same for
        /// an app between runs.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "drivingschool-" + Environment.ProcessId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }
        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
    }

    public static class Debug
    {
        static bool inCallback;

        static void Write(LogType type, string message)
        {
            if (!Engine.Quiet) Console.WriteLine(message);
            if (inCallback) return;   // a log written by the callback does not call it again
            inCallback = true;
            // The callback always gets an empty stack trace, unlike Unity, which passes one.
            try { Application.logCallback?.Invoke(message, string.Empty, type); }
            finally { inCallback = false; }
        }
        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null"); }
        public static void LogError(object message) { Engine.Errors.Add(message?.ToString()); Write(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }

    public static class Screen
    {
        internal static int w = 1280;
        public static int width { get { return w; } }
    }

    public static class SystemInfo
    {
        internal static int memory = 2048;
        public static int systemMemorySize { get { return memory; } }
        /// <summary>
        /// string.GetHashCode is randomized for each process on .NET Core, so this value can change
        /// from one run to the next, unlike Unity's stable device ID.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName.GetHashCode().ToString("x8"); } }
    }

    public static class QualitySettings
    {
        internal static int level = 5;
        public static void SetQualityLevel(int index) { level = index; }
        /// <summary>
        /// applyExpensiveChanges is ignored.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }

    public static class Resources
    {
        /// <summary>
        /// Only reads .png or .jpg files from a Resources folder next to the program and returns a
        /// Texture2D; Unity loads any asset type built into the game.
        /// </summary>
        public static Object Load(string path)
        {
            foreach (string ext in new[] { ".png", ".jpg" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (!File.Exists(file)) continue;
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                tex.name = Path.GetFileName(path);
                return tex;
            }
            return null;
        }
    }
}
