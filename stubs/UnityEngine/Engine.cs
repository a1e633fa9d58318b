// Stand-in for the Unity player loop (Unity is not on this machine). Not a Unity API: Engine is the
// host's handle on the stand-in: frames, simulated time, posted actions, scenes, input, and the
// lifecycle calls (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) that Unity makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Simulated time moves by exactly this amount each frame whatever the wall clock does,
        /// whereas Unity's frame time follows real elapsed time.
        /// </summary>
        public static float FrameSeconds = 1f / 30f;
        public static bool Offline = Environment.GetEnvironmentVariable("PHOM_OFFLINE") == "1";
        /// <summary>Set by Application.Quit; the host stops reading commands.</summary>
        public static bool QuitRequested;

        internal static double now;
        internal static long frameCount;
        internal static bool inFrame;
        static int building;   // > 0: lifecycle calls held back (scene or clone being built)

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> all = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Queue<Action> posts = new Queue<Action>();
        static readonly object postLock = new object();

        class Timer { public double due; public long frame; public MonoBehaviour owner; public string method; public Object target; }
        class SceneEntry { public int index; public string name; public Action build; }
        static readonly List<SceneEntry> scenes = new List<SceneEntry>();
        static SceneEntry pendingLoad;
        static bool loading;
        internal static Scene activeScene = new Scene(-1, "");

        // ================= host API =================
        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame is not reentrant");
            inFrame = true;
            frameCount++;
            try
            {
                RunPosts();
                RunStarts();
                // Update is the only per-frame message this loop sends; FixedUpdate and
                // LateUpdate, which Unity also calls, are not sent here.
                foreach (Component c in all.ToArray())
                    if (c.live && c.started && !c.destroyed && c is MonoBehaviour) Message(c, "Update");
                RunTimers();
                Scheduler.Run(false);
                foreach (Component c in all.ToArray())
                    if (c.live && !c.destroyed) Hook(c.EngineTick);
                Scheduler.Run(true);
                ProcessDestroys();
                inFrame = false;
                ApplyPendingLoads();
            }
            finally
            {
                inFrame = false;
                now += FrameSeconds;
                Input.EndFrame();
                all.RemoveAll(c => c.destroyed);
            }
        }

        public static void Wait(float seconds)
        {
            double end = now + seconds - 1e-7;
            if (FrameSeconds <= 0f) { Frame(); return; }
            while (now < end) Frame();
        }

        public static void Post(Action action)
        {
            if (action == null) return;
            lock (postLock) posts.Enqueue(action);
        }

        public static void Reset()
        {
            foreach (GameObject r in roots.ToArray()) MarkDestroyed(r);
            foreach (Component c in all) if (!c.owner.isAsset) c.destroyed = true;
            roots.Clear();
            all.RemoveAll(c => c.destroyed);
            pendingStart.Clear(); timers.Clear(); destroyQueue.Clear();
            Scheduler.Clear();
            lock (postLock) posts.Clear();
            Input.Clear();
            now = 0; frameCount = 0; inFrame = false; building = 0; loading = false;
            pendingLoad = null;
            activeScene = new Scene(-1, "");
            SceneManager.ClearHandlers();
            AudioListener.level = 1f;
            AudioSource.PlayLog.Clear();
            Analytics.Analytics.Events.Clear();
            QuitRequested = false;
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes.RemoveAll(s => s.index == buildIndex);
            scenes.Add(new SceneEntry { index = buildIndex, name = name, build = build });
            scenes.Sort((a, b) => a.index.CompareTo(b.index));
        }

        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);
        public static void MouseDown(Vector3 p) { Input.mousePosition = p; Input.mouseDown = true; }
        public static void MouseUp(Vector3 p) { Input.mousePosition = p; Input.mouseUp = true; }

        public static List<GameObject> Roots() => roots.FindAll(r => !r.destroyed);

        // ================= scenes =================
        internal static void RequestLoad(int index, string name)
        {
            SceneEntry e = scenes.Find(s => name != null ? s.name == name : s.index == index);
            if (e == null)
            {
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingLoad = e;
            // Called outside a frame, the new scene is built at once; called inside one, it is
            // built at the end of that frame, while Unity finishes a LoadScene call on the next
            // frame.
            if (!inFrame) ApplyPendingLoads();
        }

        static void ApplyPendingLoads()
        {
            if (loading) return;
            loading = true;
            try
            {
                while (pendingLoad != null)
                {
                    SceneEntry e = pendingLoad;
                    pendingLoad = null;
                    foreach (GameObject r in roots.ToArray())
                        if (!r.destroyed && !r.keepOnLoad) DestroyNow(r);
                    destroyQueue.RemoveAll(o => o == null);
                    activeScene = new Scene(e.index, e.name);
                    building++;
                    try { e.build?.Invoke(); }
                    catch (Exception ex) { Debug.LogException(ex); }
                    finally { building--; }
                    foreach (Component c in all.ToArray()) ActivateComponent(c);
                    SceneManager.RaiseLoaded(activeScene, LoadSceneMode.Single);
                }
            }
            finally { loading = false; }
        }

        // ================= objects =================
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static int RootIndex(GameObject go) => roots.IndexOf(go);
        internal static void MoveRoot(GameObject go, int index)
        {
            if (!roots.Remove(go)) return;
            roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
        }

        internal static void BeginBuild() => building++;
        internal static void EndBuild() => building--;

        internal static Component AddComponentInternal(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type) && go.components.Count > 0) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            all.Add(c);
            return c;
        }

        internal static IEnumerable<Object> LiveSceneObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                var list = new List<Object>();
                foreach (GameObject r in Roots()) Collect(r, list);
                return list;
            }
            return all.FindAll(c => !c.destroyed && !c.owner.isAsset && type.IsInstanceOfType(c) && c.owner.activeInHierarchy);
        }
        static void Collect(GameObject go, List<Object> list)
        {
            if (!go.activeSelf) return;
            list.Add(go);
            foreach (Transform t in go.transform.children) Collect(t.gameObject, list);
        }

        // ================= lifecycle =================
        internal static void Activate(GameObject go)
        {
            if (building > 0 || go.isAsset || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) ActivateComponent(c);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Activate(t.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            if (building > 0 || c.destroyed || c.owner.isAsset || !c.owner.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Message(c, "Awake");
                if (c.destroyed || !c.owner.activeInHierarchy) return;
            }
            if (!c.live && (!(c is Behaviour b) || b.enabled)) EnableComponent(c);
        }

        internal static void EnableComponent(Component c)
        {
            if (c.live) return;
            c.live = true;
            Hook(c.EngineEnable);
            Message(c, "OnEnable");
            if (!c.started && c is MonoBehaviour && !pendingStart.Contains(c)) pendingStart.Add(c);
        }

        internal static void DisableComponent(Component c)
        {
            if (!c.live) return;
            c.live = false;
            Hook(c.EngineDisable);
            Message(c, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            Scheduler.StopAllOn(go);
            foreach (Component c in go.components.ToArray()) DisableComponent(c);
            foreach (Transform t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 1000 && pendingStart.Count > 0; guard++)
            {
                List<Component> ready = pendingStart.FindAll(c => c.destroyed || c.live);
                if (ready.Count == 0) break;
                foreach (Component c in ready) pendingStart.Remove(c);
                foreach (Component c in ready)
                {
                    if (c.destroyed || !c.live || c.started) continue;
                    c.started = true;
                    Message(c, "Start");
                }
            }
        }

        static void Hook(Action hook)
        {
            try { hook(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Runs what was posted before this frame; what those actions post waits for the next frame.
        static void RunPosts()
        {
            int n;
            lock (postLock) n = posts.Count;
            for (; n > 0; n--)
            {
                Action a;
                lock (postLock) a = posts.Dequeue();
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ================= invoke and destroy timers =================
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) =>
            timers.Add(new Timer { due = now + delay, frame = frameCount, owner = owner, method = method });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            timers.RemoveAll(t => (object)t.owner == owner && (method == null || t.method == method));

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (frameCount <= t.frame || now < t.due - 1e-7) continue;
                timers.Remove(t);
                if (t.owner == null)
                {
                    if (t.target != null) QueueDestroy(t.target, 0f);
                    continue;
                }
                MethodInfo m = FindMethod(t.owner.GetType(), t.method, null);
                if (m == null || m.GetParameters().Length > 0)
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Call(t.owner, m, null);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (delay > 0f) { timers.Add(new Timer { due = now + delay, frame = frameCount, target = obj }); return; }
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                var nodes = new List<GameObject>();
                Gather(go, nodes);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject n in nodes)
                    foreach (Component c in n.components.ToArray())
                        if (c.awoken && !c.destroyed) Message(c, "OnDestroy");
                foreach (GameObject n in nodes) { MarkDestroyed(n); }
                Transform p = go.transform.parentT;
                if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                DisableComponent(c);
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
                if (c is MonoBehaviour mb) { Scheduler.StopAll(mb); CancelInvoke(mb, null); }
            }
            else obj.destroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> nodes)
        {
            nodes.Add(go);
            foreach (Transform t in go.transform.children) Gather(t.gameObject, nodes);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            Scheduler.StopAllOn(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                c.live = false;
                if (c is MonoBehaviour mb) CancelInvoke(mb, null);
            }
            foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
        }

        // ================= reflection =================
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>A parameterless lifecycle method of any access, the most derived first.</summary>
        static void Message(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            Type type = c.GetType();
            if (!messageCache.TryGetValue((type, name), out MethodInfo m))
            {
                m = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messageCache[(type, name)] = m;
            }
            // The method's return value is dropped, so an IEnumerator Start never runs its body
            // here, whereas Unity starts such a Start as a coroutine.
            if (m != null) Call(c, m, null);
        }

        /// <summary>A method by name for Invoke/SendMessage: none or one parameter that takes arg.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            MethodInfo one = null;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 && arg == null) return m;
                    if (ps.Length == 1 && one == null && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
                    if (ps.Length == 0 && one == null) one = m;
                }
            }
            return one;
        }

        /// <summary>Calls a script method; its exception is printed as Unity's console does and the game goes on.</summary>
        internal static object Call(object target, MethodBase m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
    }
}
