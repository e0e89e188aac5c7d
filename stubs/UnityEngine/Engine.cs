// Stand-in for the Unity engine: the host's side. Unity itself loads scenes, runs frames and feeds
// input; here the example program and the tests do it through these stand-in-only members.
// Nothing in src/ calls them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public const float DefaultFrame = 1f / 30f;
        public const int FirstNamedSceneIndex = 261;   // after the levels "1" to "260"

        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool Quiet;
        internal static readonly List<Task> downloads = new List<Task>();

        // Raised once per frame, after input is set and before Update (for input-watching stand-ins).
        public static event Action PerFrame;
        internal static void RaisePerFrame() { PerFrame?.Invoke(); }

        // Clears every object, scene, PlayerPrefs key, input, log and clock.
        public static void Reset()
        {
            Runtime.Reset();
            PlayerPrefs.values.Clear();
            PlayerPrefs.file = null;
            Input.Reset();
            OpenedUrls.Clear(); Errors.Clear(); Exceptions.Clear();
            Application.logCallback = null;
            Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.dataPath = null;
            AudioListener.volume = 1f;
            Screen.w = 1280;
            SystemInfo.memory = 2048;
            QualitySettings.level = 5;
            Random.rng = new System.Random(1);
            downloads.Clear();
        }

        // What Unity reads from a scene file: the action creates the scene's objects.
        // Index: the first scene registered is 0, a scene named N is N, others the next free index.
        public static void RegisterScene(string name, Action build)
        {
            int index;
            if (Runtime.registry.Count == 0) index = 0;
            else if (!int.TryParse(name, out index))
            {
                index = FirstNamedSceneIndex;
                foreach (SceneEntry e in Runtime.registry.Values) if (e.index >= index) index = e.index + 1;
            }
            Runtime.registry[name] = new SceneEntry { name = name, index = index, build = build };
        }

        // Loads a scene at once in single mode, as the player does when it starts.
        public static void LoadScene(string name)
        {
            SceneEntry e = Runtime.Lookup(name);
            if (e == null) throw new ArgumentException("scene not registered: " + name);
            Runtime.LoadNow(e, false);
        }

        public static void Frame(float dt = DefaultFrame) { Runtime.Frame(dt); }

        public static void Run(float seconds, float dt = DefaultFrame)
        {
            for (float t = 0; t < seconds - 1e-5f; t += dt) Runtime.Frame(dt);
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = DefaultFrame)
        {
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (condition()) return true;
                if (downloads.Exists(d => !d.IsCompleted)) Task.WaitAny(downloads.FindAll(d => !d.IsCompleted).ToArray(), 5);
                Runtime.Frame(dt);
            }
            return condition();
        }

        // A prefab: an object kept out of every scene (not found, not updated, not destroyed by loads).
        // Objects created inside build are part of it.
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            Runtime.prefabDepth++;
            try
            {
                var go = new GameObject(name);
                build?.Invoke(go);
                return go;
            }
            finally { Runtime.prefabDepth--; }
        }

        public static Material NewMaterial(string name) { return new Material(name); }

        // Input, as the device would give it for the next frame.
        public static Vector3 MousePosition { get { return Input.mouse; } set { Input.mouse = value; } }
        public static void MouseDown(int button = 0) { Input.mouseHeld[button] = true; Input.mouseDown[button] = true; }
        public static void MouseUp(int button = 0) { Input.mouseHeld[button] = false; Input.mouseUp[button] = true; }
        public static void PressKey(KeyCode key) { Input.down.Add(key); }
        public static Vector3 Acceleration { get { return Input.accel; } set { Input.accel = value; } }

        public static bool Online
        {
            get { return Application.reachability != NetworkReachability.NotReachable; }
            set { Application.reachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        // A file that PlayerPrefs.Save writes and that is read back when it is named.
        public static string PlayerPrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.file = value; PlayerPrefs.Load(); } }
        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.dataPath = value; } }

        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in Runtime.behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeInHierarchy) Runtime.Call(mb, message, arg);
        }

        public static string AnimatorState(Animator animator) { return animator.state; }

        // Blocks until the WWW fetches in flight have ended (they run in real time).
        public static void WaitForDownloads(int timeoutMs = 10000)
        {
            Task.WaitAll(downloads.FindAll(d => !d.IsCompleted).ToArray(), timeoutMs);
        }
    }
}
