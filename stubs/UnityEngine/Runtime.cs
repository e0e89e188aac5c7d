// Stand-in for the Unity engine (UnityEngine): the player loop that Unity runs for the scripts
// (life cycle, invokes, coroutines, destroys, scene loads). Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's player loop with static lists shared by all scripts. Frame runs pending
    /// Starts, the fixed steps, Update, Invoke calls, coroutine resumes and LateUpdate, then
    /// EndOfFrame applies due destroys and queued scene loads. While deferDepth or prefabDepth is
    /// raised, as during a scene build or an Instantiate, new behaviours get no Awake or OnEnable.
    /// Once that ends, Refresh or RefreshTree catches them up. Reset clears the lists and timers
    /// between runs.
    /// </summary>
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex = -1;
        public bool loaded;
        public SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    internal sealed class SceneEntry
    {
        public string name;
        public int index;
        public Action build;
    }

    internal sealed class InvokeItem
    {
        public MonoBehaviour owner;
        public string method;
        public float due;
        public float rate;
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<InvokeItem> invokes = new List<InvokeItem>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static readonly Dictionary<string, SceneEntry> registry = new Dictionary<string, SceneEntry>();
        internal static readonly List<KeyValuePair<SceneEntry, bool>> pendingLoads = new List<KeyValuePair<SceneEntry, bool>>();
        internal static SceneData ddolScene = new SceneData("DontDestroyOnLoad", -1);
        internal static SceneData activeScene;
        internal static SceneData loadingScene;
        internal static int deferDepth, prefabDepth;
        internal static int loadedLevel;
        internal static string loadedLevelName = string.Empty;

        // time
        internal static float time, deltaTime, levelLoadTime, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static float fixedAccumulator;
        internal static bool inFixedStep;
        internal static int frameCount;

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) go.destroyed = true;
            foreach (MonoBehaviour mb in behaviours) mb.destroyed = true;
            objects.Clear(); behaviours.Clear(); pendingStarts.Clear(); invokes.Clear(); coroutines.Clear();
            pendingDestroys.Clear(); loadedScenes.Clear(); registry.Clear(); pendingLoads.Clear();
            ddolScene = new SceneData("DontDestroyOnLoad", -1);
            activeScene = null; loadingScene = null; deferDepth = 0; prefabDepth = 0;
            loadedLevel = 0; loadedLevelName = string.Empty;
            time = deltaTime = levelLoadTime = fixedAccumulator = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; inFixedStep = false;
            Physics.Reset();
        }

        // ---------------- objects ----------------
        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0) { go.isPrefab = true; return; }
            go.ownScene = loadingScene ?? activeScene ?? EnsureActiveScene();
            objects.Add(go);
        }

        static SceneData EnsureActiveScene()
        {
            activeScene = new SceneData("Untitled", -1) { loaded = true };
            loadedScenes.Add(activeScene);
            return activeScene;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
                if (!objects[i].destroyed) yield return objects[i];
        }

        internal static SceneData SceneOf(GameObject go) { return go.transform.root.go.ownScene; }

        internal static void MoveToScene(GameObject root, SceneData scene) { root.ownScene = scene; }

        internal static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform c in go.transform.children) MarkPrefab(c.go);
        }

        static bool IsUI(Type t)
        {
            return typeof(UI.Graphic).IsAssignableFrom(t) || typeof(UI.Selectable).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t) || t == typeof(RectTransform);
        }

        internal static void EnsureRectTransform(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform) return;
            var rt = new RectTransform { go = go, localPos = old.localPos, localRot = old.localRot, localScl = old.localScl, parentT = old.parentT };
            rt.children.AddRange(old.children);
            foreach (Transform c in rt.children) c.parentT = rt;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            go.components[0] = rt;
            old.destroyed = true;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (IsUI(type)) EnsureRectTransform(go);
            if (type == typeof(RectTransform) || type == typeof(Transform)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            Serializer.ApplyInspectorDefaults(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
            return c;
        }

        static bool Deferred(GameObject go) { return deferDepth > 0 || go.isPrefab || go.destroyed; }

        internal static void Refresh(GameObject go)
        {
            if (Deferred(go)) return;
            RefreshTree(go);
        }

        static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) RefreshBehaviour(mb);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.go);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.go;
            if (Deferred(go) || mb.destroyed) return;
            if (go.activeInHierarchy)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                    if (mb.destroyed || !go.activeInHierarchy) return;
                }
                if (mb.enabledFlag && !mb.enableCalled)
                {
                    mb.enableCalled = true;
                    if (!mb.started && !mb.startPending) { mb.startPending = true; pendingStarts.Add(mb); }
                    Call(mb, "OnEnable");
                }
                else if (!mb.enabledFlag && mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Call(mb, "OnDisable");
                }
            }
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                StopCoroutines(mb, c => true);
                invokes.RemoveAll(i => i.owner == (object)mb);
                Call(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.go);
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                    DetachComponent(c);
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.go);
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                DetachComponent(comp);
                comp.go?.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DetachComponent(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.owner == (object)mb);
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in LiveObjects().ToList())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject) || type == typeof(Object)) { yield return go; if (type == typeof(GameObject)) continue; }
                foreach (Component c in go.components)
                {
                    if (c.destroyed || !type.IsInstanceOfType(c)) continue;
                    if (c is Behaviour b && !b.enabledFlag) continue;
                    yield return c;
                }
            }
        }

        static List<T> ToList<T>(this IEnumerable<T> e) { return new List<T>(e); }

        // ---------------- messages ----------------
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            m = null;
            for (Type cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(object); cur = cur.BaseType)
            {
                foreach (MethodInfo mi in cur.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) { m = mi; break; }
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        internal static bool HasMethod(MonoBehaviour mb, string name) { return FindMethod(mb.GetType(), name, 0) != null; }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e, null);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return null;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Invoke(mb, m, null);
        }

        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m != null) Invoke(mb, m, new[] { arg });
        }

        internal static object CallByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, value == null ? 1 : 0);
            if (m == null) { Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " that does not exist."); return null; }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 1);
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    received = true; Invoke(mb, m, new[] { value }); continue;
                }
                m = FindMethod(mb.GetType(), name, 0);
                if (m != null) { received = true; Invoke(mb, m, null); }
            }
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---------------- invokes ----------------
        internal static void AddInvoke(MonoBehaviour mb, string method, float t, float rate)
        {
            invokes.Add(new InvokeItem { owner = mb, method = method, due = time + t, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)mb && i.method == method);
        }

        static void RunInvokes()
        {
            while (true)
            {
                InvokeItem next = null;
                foreach (InvokeItem i in invokes)
                    if (i.due <= time && (next == null || i.due < next.due)) next = i;
                if (next == null) return;
                if (next.rate > 0) next.due += next.rate; else invokes.Remove(next);
                MonoBehaviour mb = next.owner;
                if (mb.destroyed || !mb.go.activeInHierarchy) { invokes.Remove(next); continue; }
                CallByName(mb, next.method, null);
            }
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            if (mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)mb && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; break; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.resumeFrame = frameCount + 1;
                co.resumeTime = y is WaitForSeconds w ? time + w.seconds : 0f;
                return;
            }
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            if (frameCount < co.resumeFrame) return false;
            object w = co.wait;
            if (w is WaitForSeconds) return time >= co.resumeTime;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co)) Step(co);
            }
        }

        // ---------------- instantiate ----------------
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An Object that is neither a GameObject nor a component is copied member by
                // member here, so its arrays, lists and other reference fields stay shared with
                // the original; Unity copies such an object through serialization, giving the
                // clone its own arrays and lists.
                var copy = (Object)Serializer.ShallowClone(original);
                copy.instanceId = ++Object.nextId;
                copy.objectName = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            deferDepth++;
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, null, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component sc) Serializer.CopyFields(sc, (Component)pair.Value, map);
                clone.objectName = srcGo.name + "(Clone)";
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { deferDepth--; }
            Refresh(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.tagName = src.tagName;
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                go.components.Add(nc);
                if (nc is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.go, go.transform, map);
            return go;
        }

        // ---------------- scenes ----------------
        internal static SceneEntry Lookup(string name)
        {
            registry.TryGetValue(name ?? string.Empty, out SceneEntry e);
            return e;
        }

        internal static SceneEntry Lookup(int index)
        {
            foreach (SceneEntry e in registry.Values) if (e.index == index) return e;
            return null;
        }

        internal static bool RequestLoad(SceneEntry entry, string requested, bool additive)
        {
            if (entry == null)
            {
                Debug.LogError("Scene '" + requested + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            pendingLoads.Add(new KeyValuePair<SceneEntry, bool>(entry, additive));
            return true;
        }

        internal static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var next = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(next.Key, next.Value);
            }
        }

        internal static void LoadNow(SceneEntry entry, bool additive)
        {
            List<GameObject> survivors = null;
            if (!additive)
            {
                foreach (GameObject go in new List<GameObject>(objects))
                    if (!go.destroyed && go.transform.parentT == null && go.ownScene != ddolScene) DestroyNow(go);
                loadedScenes.Clear();
                survivors = new List<GameObject>(LiveObjects());
            }
            var scene = new SceneData(entry.name, entry.index) { loaded = true };
            loadedScenes.Add(scene);
            if (!additive)
            {
                activeScene = scene;
                loadedLevel = entry.index;
                loadedLevelName = entry.name;
                levelLoadTime = time;
            }
            int before = objects.Count;
            loadingScene = scene;
            deferDepth++;
            try { entry.build?.Invoke(); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { deferDepth--; loadingScene = null; }
            foreach (GameObject go in objects.GetRange(before, objects.Count - before))
                if (!go.destroyed && go.transform.parentT == null) RefreshTree(go);
            if (survivors != null)
                foreach (GameObject go in survivors)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Call(mb, "OnLevelWasLoaded", entry.index);
        }

        internal static bool Unload(SceneData scene)
        {
            // This stub also unloads the last loaded scene and then leaves activeScene null; Unity
            // refuses to unload the last loaded scene.
            if (scene == null || !loadedScenes.Contains(scene)) return false;
            foreach (GameObject go in new List<GameObject>(objects))
                if (!go.destroyed && go.transform.parentT == null && go.ownScene == scene) DestroyNow(go);
            loadedScenes.Remove(scene);
            scene.loaded = false;
            if (activeScene == scene) activeScene = loadedScenes.Count > 0 ? loadedScenes[0] : null;
            return true;
        }

        // ---------------- frames ----------------
        internal static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = new List<MonoBehaviour>(pendingStarts);
                pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startPending = false;
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.isActiveAndEnabled) { continue; }
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enabledFlag || !mb.go.activeInHierarchy) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 0);
                if (m != null) Invoke(mb, m, null);
            }
        }

        internal static void Frame(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            RunStarts();
            fixedAccumulator += deltaTime;
            // Unlike Unity, which caps a long frame through Time.maximumDeltaTime, nothing here
            // limits how many fixed steps one large dt runs: dt 1 at timeScale 1 with
            // fixedDeltaTime 0.02 puts 1 in the accumulator and runs about 50 FixedUpdate and
            // Physics.Step passes before Update.
            while (fixedAccumulator >= fixedDeltaTime - 1e-6f && fixedDeltaTime > 0)
            {
                fixedAccumulator -= fixedDeltaTime;
                inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics.Step(fixedDeltaTime);
                }
                finally { inFixedStep = false; }
            }
            Engine.RaisePerFrame();
            CallAll("Update");
            RunInvokes();
            RunCoroutines();
            CallAll("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
            frameCount++;
        }

        internal static void EndOfFrame()
        {
            foreach (var d in pendingDestroys.ToArray())
            {
                if (d.Value > time) continue;
                pendingDestroys.Remove(d);
                if (!d.Key.destroyed) DestroyNow(d.Key);
            }
            ProcessLoads();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation starts out done here, so a coroutine yielding one resumes on the next
        /// frame and progress reads 1; in Unity an asynchronous scene load reports isDone false and
        /// progress below 1 until it finishes.
        /// </summary>
        internal bool done = true;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
    }
}
