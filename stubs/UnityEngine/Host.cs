// Stand-in for the Unity engine: the player's frame loop, scenes, prefabs, lifecycle messages, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own driver (not a Unity API): it plays the Unity player's part for the example
    /// start program and the tests. All engine state is static: one engine per process.
    /// <list type="bullet">
    /// <item>RegisterScene(name, build) / LoadScene(name): a scene is code that creates GameObjects; they
    /// get Awake/OnEnable after the builder returns (objects it left inactive get nothing until activated).
    /// Application.LoadLevelAdditive queues a scene for the start of the next frame.</item>
    /// <item>RegisterPrefab(name, build): Resources.Load(name) runs the builder once, outside the scene
    /// (no callbacks, not found by Find*), and caches the root; Instantiate copies it into the scene.</item>
    /// <item>Step(dt): one frame: BeforeFrame hooks, queued scenes, Start, Update, animators, physics,
    /// coroutines, LateUpdate, destroys, then one-frame input is cleared.</item>
    /// <item>Input for the next frame: MousePosition, SetMouseButton, Touches (one frame), SetKey.</item>
    /// <item>Exceptions thrown by messages and coroutines are written to stderr and kept in Exceptions.</item>
    /// </list>
    /// </summary>
    public static class UnityHost
    {
        private static string s_persistent;

        public static string PersistentDataPath
        {
            get
            {
                // With no path set, this is an archery-duel folder under the local application
                // data folder, created on every read; Unity's persistentDataPath is a per-platform
                // folder built from the company and product names.
                var p = s_persistent ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "archery-duel");
                Directory.CreateDirectory(p);
                return p;
            }
            set => s_persistent = value;
        }
        public static string StreamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static RuntimePlatform Platform { get; } = RuntimePlatform.LinuxPlayer;
        public static bool QuitRequested { get; set; }
        public static List<Exception> Exceptions { get; } = new List<Exception>();
        /// <summary>Runs at the start of every frame (other stand-ins deliver queued callbacks here).</summary>
        public static event Action BeforeFrame;
        public static void Seed(int seed) => Random.InitState(seed);

        public static Vector3 MousePosition { get => Input.s_mouse; set => Input.s_mouse = value; }
        public static Touch[] Touches { get => Input.s_touches; set => Input.s_touches = value ?? new Touch[0]; }
        public static void SetMouseButton(int button, bool pressed) => Input.Set(Input.MouseKey(button), pressed);
        public static void SetKey(KeyCode key, bool pressed) => Input.Set(key, pressed);

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        private static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        private static readonly List<(string name, bool additive)> s_sceneQueue = new List<(string, bool)>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<(Object obj, float at)> s_timedDestroys = new List<(Object, float)>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), (MethodInfo, Type)> s_methods = new Dictionary<(Type, string), (MethodInfo, Type)>();
        private static List<GameObject> s_loadingNew;   // objects made while a scene builder runs
        private static int s_prefabMode;

        internal static bool IsLoading => s_loadingNew != null || s_sceneQueue.Count > 0;

        // ---- scenes and prefabs ----

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;
        public static void RegisterPrefab(string name, Func<GameObject> build) { s_prefabBuilders[name] = build; s_prefabs.Remove(name); }

        public static void LoadScene(string name)
        {
            if (!s_scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            var made = s_loadingNew = new List<GameObject>();
            try { build(); }
            catch (Exception e) { Report(e, "scene " + name); }
            finally { s_loadingNew = null; }
            foreach (var g in made) g._deferred = false;
            var set = new HashSet<GameObject>(made);
            foreach (var g in made)
            {
                var p = g._transform._parent;
                if (!g._destroyed && (p == null || !set.Contains(p._go))) ActivateTree(g);
            }
        }

        internal static void QueueScene(string name, bool additive) => s_sceneQueue.Add((name, additive));

        internal static GameObject LoadPrefab(string name)
        {
            if (s_prefabs.TryGetValue(name, out var p)) return p;
            if (!s_prefabBuilders.TryGetValue(name, out var build)) return null;
            s_prefabMode++;
            try { p = build(); }
            catch (Exception e) { Report(e, "prefab " + name); }
            finally { s_prefabMode--; }
            s_prefabs[name] = p;
            return p;
        }

        internal static void Register(GameObject go)
        {
            if (s_prefabMode > 0) return;
            go._inScene = true;
            s_objects.Add(go);
            if (s_loadingNew != null) { go._deferred = true; s_loadingNew.Add(go); }
            s_components.Add(go._transform);
        }

        internal static void RegisterComponent(Component c) { if (c._go._inScene) s_components.Add(c); }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject)) return s_objects.Where(g => !g._destroyed && g.activeInHierarchy).ToArray();
            return s_components.Where(c => !c._destroyed && type.IsInstanceOfType(c) && c._go.activeInHierarchy).ToArray();
        }

        // ---- the frame ----

        public static void Step(float deltaTime) => s_mainThread.Run(() => Frame(deltaTime));

        private static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            try { BeforeFrame?.Invoke(); } catch (Exception e) { Report(e, "BeforeFrame"); }
            while (s_sceneQueue.Count > 0)
            {
                var (name, additive) = s_sceneQueue[0];
                if (!additive)
                {
                    foreach (var g in s_objects.Where(g => !g._destroyed && g._transform._parent == null && !g._dontDestroy).ToArray()) DestroyNow(g);
                }
                LoadScene(name);
                s_sceneQueue.RemoveAt(0);
            }
            RunStarts();
            foreach (var mb in Behaviours()) if (mb._started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (var a in s_components.OfType<Animator>().ToArray()) if (a.isActiveAndEnabled) a.Advance(Time.deltaTime);
            // Physics advances once per frame here, after Update and the animators, by the frame's
            // deltaTime; Unity simulates physics in its fixed-timestep loop, which runs before
            // Update.
            Physics.Step(Time.deltaTime);
            RunCoroutines();
            foreach (var mb in Behaviours()) if (mb._started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            ProcessDestroys();
            Input.EndFrame();
        }

        private static MonoBehaviour[] Behaviours() => s_components.OfType<MonoBehaviour>().ToArray();

        private static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in s_pendingStart.ToArray())
                {
                    if (mb._destroyed || mb._started) { s_pendingStart.Remove(mb); continue; }
                    if (!mb._go.Live || !mb.isActiveAndEnabled) continue;
                    mb._started = true;
                    s_pendingStart.Remove(mb);
                    Call(mb, "Start");
                    any = true;
                }
            }
        }

        // ---- lifecycle ----

        internal static void ActivateComponent(Component c)
        {
            var go = c._go;
            if (c._destroyed || !go.Live || !go.activeInHierarchy) return;
            if (c is MonoBehaviour mb && !mb._awoken)
            {
                mb._awoken = true;
                s_pendingStart.Add(mb);
                Call(mb, "Awake");
                if (c._destroyed || !go.activeInHierarchy) return;
            }
            if (c is Behaviour b && b._enabled && !b._onEnabled)
            {
                b._onEnabled = true;
                if (b is MonoBehaviour m) Call(m, "OnEnable");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.Live || !go.activeInHierarchy) return;
            foreach (var c in go._components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            foreach (var child in go._transform._children.ToArray()) ActivateTree(child._go);
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is Behaviour b && b._onEnabled)
                {
                    b._onEnabled = false;
                    if (b is MonoBehaviour m) Call(m, "OnDisable");
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var child in go._transform._children.ToArray())
            {
                if (!child._go.activeInHierarchy) DeactivateTree(child._go);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go.Live) return;
            var now = go.activeInHierarchy;
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        /// <summary>Calls a message (public or not, base classes too); false when there is none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var (m, pt) = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            object[] args = pt == null ? null : new[] { arg };
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e, mb.GetType().Name + "." + name); }
            catch (Exception e) { Report(e, mb.GetType().Name + "." + name); }
            return true;
        }

        private static (MethodInfo, Type) FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo m = null;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(flags).Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            return s_methods[(type, name)] = (m, m?.GetParameters().FirstOrDefault()?.ParameterType);
        }

        internal static void Report(Exception e, string where)
        {
            Console.Error.WriteLine("Exception in " + where + ": " + e);
            Exceptions.Add(e);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0) s_timedDestroys.Add((obj, Time.time + t));
            else s_destroyQueue.Add(obj);
        }

        private static void ProcessDestroys()
        {
            foreach (var d in s_timedDestroys.Where(d => d.at <= Time.time).ToArray())
            {
                s_timedDestroys.Remove(d);
                s_destroyQueue.Add(d.obj);
            }
            while (s_destroyQueue.Count > 0)
            {
                var o = s_destroyQueue[0];
                s_destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Transform t) Debug.LogError("Can't destroy the Transform of '" + t.name + "'; destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj._destroyed = true;
        }

        private static void DestroyObject(GameObject go)
        {
            if (go.Live && go.activeInHierarchy)
            {
                go._activeSelf = false;   // so the pass sees the tree as inactive
                DeactivateTree(go);
                go._activeSelf = true;
            }
            var tree = new List<GameObject>();
            void Walk(GameObject g) { tree.Add(g); foreach (var ch in g._transform._children) Walk(ch._go); }
            Walk(go);
            foreach (var g in tree)
            {
                if (!g.Live) continue;
                foreach (var mb in g._components.OfType<MonoBehaviour>().ToArray()) if (mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
            }
            foreach (var g in tree)
            {
                foreach (var c in g._components) c._destroyed = true;
                g._destroyed = true;
            }
            go._transform._parent?._children.Remove(go._transform);
            go._transform._parent = null;
            s_objects.RemoveAll(g => g._destroyed);
            s_components.RemoveAll(c => c._destroyed);
        }

        private static void DestroyComponent(Component c)
        {
            if (c._go.Live)
            {
                if (c is Behaviour b && b._onEnabled)
                {
                    b._onEnabled = false;
                    if (b is MonoBehaviour m) Call(m, "OnDisable");
                }
                if (c is MonoBehaviour mb && mb._awoken) Call(mb, "OnDestroy");
            }
            c._destroyed = true;
            c._go._components.Remove(c);
            s_components.Remove(c);
        }

        // ---- coroutines ----

        /// <summary>
        /// The player's main thread: frames, and coroutines started from outside a frame, run as its tasks,
        /// so the continuations that game code chains on tasks (ContinueWith) run on it as well, right after,
        /// instead of on the thread pool beside the frames.
        /// </summary>
        private sealed class MainThread : TaskScheduler
        {
            private readonly Queue<Task> _queue = new Queue<Task>();
            protected override void QueueTask(Task task) { lock (_queue) _queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
            protected override IEnumerable<Task> GetScheduledTasks() { lock (_queue) return _queue.ToArray(); }

            public void Run(Action action)
            {
                if (Current == this) { action(); return; }
                var task = Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, this);
                while (true)
                {
                    Task next;
                    lock (_queue) { if (_queue.Count == 0) break; next = _queue.Dequeue(); }
                    TryExecuteTask(next);
                }
                task.GetAwaiter().GetResult();
            }
        }

        private static readonly MainThread s_mainThread = new MainThread();

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            Coroutine started = null;
            s_mainThread.Run(() => started = Start(mb, routine));
            return started;
        }

        private static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb._destroyed || !mb._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = mb, _routine = routine };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            co._lastFrame = Time.frameCount;
            try
            {
                if (!co._routine.MoveNext()) { co._done = true; return; }
            }
            catch (Exception e)
            {
                co._done = true;
                Report(e, co._owner.GetType().Name + " coroutine " + co._routine.GetType().Name);
                return;
            }
            var cur = co._routine.Current;
            co._wait = cur;
            if (cur is WaitForSeconds w) co._resumeAt = Time.time + w._seconds;
        }

        private static bool Ready(Coroutine co)
        {
            if (co._lastFrame >= Time.frameCount) return false;
            switch (co._wait)
            {
                case WaitForSeconds _: return Time.time >= co._resumeAt;
                case WWW www: return www.isDone;
                // Any other yielded value, such as a Coroutine or a nested IEnumerator, resumes on
                // the next frame; Unity instead waits for a yielded Coroutine or IEnumerator to
                // finish.
                default: return true;
            }
        }

        private static void RunCoroutines()
        {
            var stepped = new HashSet<Coroutine>();
            for (bool progress = true; progress;)
            {
                progress = false;
                foreach (var co in s_coroutines.ToArray())
                {
                    if (co._done || stepped.Contains(co)) continue;
                    if (co._owner._destroyed || !co._owner._go.activeInHierarchy) { co._done = true; continue; }
                    if (!Ready(co)) continue;
                    stepped.Add(co);
                    Advance(co);
                    progress = true;
                }
            }
            s_coroutines.RemoveAll(c => c._done);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in s_coroutines) if (co._owner == (object)mb) co._done = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original._destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? (original as Component)?.gameObject;
            var root = CloneTree(src, null, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            }
            root.name = src.name + "(Clone)";
            root._transform.localPosition = position ?? src._transform.position;
            root._transform.localRotation = rotation ?? src._transform.rotation;
            if (root.Live) ActivateTree(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            g._activeSelf = src._activeSelf;
            g._transform.CopyLocal(src._transform);
            map[src] = g;
            map[src._transform] = g._transform;
            if (parent != null) { g._transform._parent = parent; parent._children.Add(g._transform); }
            foreach (var c in src._components.ToArray())
            {
                if (!(c is Transform) && !c._destroyed) map[c] = g.AddRaw(c.GetType());
            }
            foreach (var child in src._transform._children.ToArray()) CloneTree(child._go, g._transform, map);
            return g;
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// The fields Instantiate copies: Unity's serialized ones for game classes; every field of the
        /// stand-ins' own classes (their state), apart from the engine's bookkeeping.
        /// </summary>
        private static FieldInfo[] SerializedFields(Type t)
        {
            if (s_fields.TryGetValue(t, out var fields)) return fields;
            var all = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType));
            if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform)) all = Enumerable.Empty<FieldInfo>();
            else if (t == typeof(Behaviour)) all = all.Where(f => f.Name == "_enabled");
            else if (t.Assembly != typeof(Object).Assembly)
            {
                all = all.Where(f => !f.IsInitOnly && (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), true))
                    && (!f.FieldType.IsGenericType || f.FieldType.GetGenericTypeDefinition() == typeof(List<>)));
            }
            return s_fields[t] = all.ToArray();
        }

        private static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in SerializedFields(t)) f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var b = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < b.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
                    return b;
            }
            var type = v.GetType();
            // A non-generic reference value that is not a UnityEngine.Object comes back as the
            // same instance, so the clone shares it with the original, whereas Unity's Instantiate
            // gives the clone its own copy of a serializable class field.
            if (!type.IsGenericType) return v;
            var def = type.GetGenericTypeDefinition();
            if (def == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) list.Add(Remap(x, map));
                return list;
            }
            if (def == typeof(Dictionary<,>) || def == typeof(HashSet<>)) return Activator.CreateInstance(type, v);
            return v;
        }
    }
}
