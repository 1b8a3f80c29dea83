// Stand-in for the game engine (UnityEngine): the host-facing Engine API and the player loop behind it —
// scene builders and loads, frames, lifecycle messages by reflection, coroutines, Invoke, deferred Destroy,
// Instantiate (hierarchy clone with serialized-field copy), touches, focus and quit. Also Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts 0.02 s of unscaled time and carries exactly one FixedUpdate; Unity's
        /// frames vary in length and may run zero or several fixed steps each.
        /// </summary>
        internal const float Step = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Touch> pendingTouches = new List<Touch>();
        internal static readonly List<Touch> touches = new List<Touch>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static bool building, hasQuit;
        internal static bool quitRequested;
        internal static int activeScene, frame;
        internal static double time;
        internal static float timeScale = 1f;

        class Invocation { public MonoBehaviour owner; public string method; public double due; public int stamp; }

        /// <summary>Raised at the end of Reset so stand-ins with static state can clear it.</summary>
        public static event Action Resetting;

        public static string DataPath { get; set; } = Directory.GetCurrentDirectory();

        public static bool HasQuit { get { return hasQuit; } }

        /// <summary>Root objects of the scene, then the DontDestroyOnLoad ones; never assets.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                List<GameObject> live = roots.Where(r => !r.destroyed && !r.asset).ToList();
                return live.Where(r => !r.keepOnLoad).Concat(live.Where(r => r.keepOnLoad)).ToList();
            }
        }

        public static void RegisterScene(int buildIndex, Action build) { builders[buildIndex] = build; }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, runs the builder with waking deferred, then wakes.</summary>
        public static void LoadScene(int buildIndex)
        {
            Action build;
            if (!builders.TryGetValue(buildIndex, out build)) { throw new ArgumentException("No scene registered for build index " + buildIndex); }
            DestroyObjects(roots.Where(r => !r.asset && !r.keepOnLoad).Cast<Object>().ToList());
            activeScene = buildIndex;
            building = true;
            try { build(); }
            finally { building = false; }
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject r in roots.ToList()) { if (!r.asset) { Subtree(r, all); } }
            Wake(all);
            FlushDestroys();
        }

        /// <summary>One frame: Start, FixedUpdate, fixed-step coroutines, Update, coroutines, Invoke, animators, end of frame.</summary>
        public static void Frame()
        {
            if (hasQuit) { return; }
            frame++;
            time += 0.02 * timeScale;
            foreach (AsyncOperation op in loads) { op.Advance(); }
            touches.Clear();
            touches.AddRange(pendingTouches);
            pendingTouches.Clear();

            behaviours.RemoveAll(b => b.destroyed || b.go.destroyed);
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) { StartCoroutine(mb, routine, "Start"); }
                }
            }
            // FixedUpdate runs once every frame whatever timeScale is: at timeScale 0.5 game time
            // advances 0.01 s a frame yet FixedUpdate still comes each frame, where Unity would
            // call it about every other frame, and at timeScale 0 not at all.
            foreach (MonoBehaviour mb in list) { if (Runs(mb) && mb.started) { Call(mb, "FixedUpdate"); } }
            RunCoroutines(true);
            foreach (MonoBehaviour mb in list) { if (Runs(mb) && mb.started) { Call(mb, "Update"); } }
            RunCoroutines(false);
            RunInvokes();
            Animator.EvaluateAll();

            FlushDestroys();
            foreach (AsyncOperation op in loads.ToList())
            {
                if (op.Ready)
                {
                    loads.Remove(op);
                    op.Finish();
                    LoadScene(op.sceneIndex);
                }
            }
            // Quitting destroys the objects with OnDisable and OnDestroy only; no
            // OnApplicationQuit message is sent, which Unity delivers to scripts before quitting.
            if (quitRequested)
            {
                DestroyObjects(roots.Where(r => !r.asset).Cast<Object>().ToList());
                FlushDestroys();
                hasQuit = true;
            }
            touches.Clear();
        }

        /// <summary>Runs ceil(seconds / 0.02) frames, at least one.</summary>
        public static void Wait(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / Step - 1e-3));
            for (int i = 0; i < n && !hasQuit; i++) { Frame(); }
        }

        /// <summary>A touch with phase Began, seen through Input during the next frame only.</summary>
        public static void Touch(Vector2 screenPos)
        {
            pendingTouches.Add(new Touch { position = screenPos, phase = TouchPhase.Began, fingerId = pendingTouches.Count });
        }

        /// <summary>Screen point of the object's sphere collider centre (or its position) through Camera.main.</summary>
        public static Vector2 ScreenPointOf(GameObject go)
        {
            Camera cam = Camera.main;
            if (cam == null) { throw new InvalidOperationException("No active camera"); }
            SphereCollider c = go.GetComponent<SphereCollider>();
            Vector3 p = c != null ? c.WorldCenter : go.transform.position;
            return cam.WorldToScreenPoint(p);
        }

        /// <summary>OnApplicationFocus(focused) on every enabled script of an active object.</summary>
        public static void Focus(bool focused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb)) { Call(mb, "OnApplicationFocus", focused); }
            }
        }

        /// <summary>Marks go and its hierarchy as a prefab asset: outside the scene, never wakes or updates, survives loads.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            if (go.tr.parentT != null) { go.tr.Attach(null); }
            bool was = go.activeInHierarchy;
            go.asset = true;
            if (was) { Deactivate(Subtree(go, new List<GameObject>())); }
            return go;
        }

        public static T Placeholder<T>(string name) where T : Object, new()
        {
            T o = new T();
            o.name = name;
            return o;
        }

        public static AudioClip Clip(string name, float seconds) { return new AudioClip { name = name, length = seconds }; }

        /// <summary>For tests: destroys everything without messages, clears builders, time, input, quit flag; reseeds Random.</summary>
        public static void Reset()
        {
            foreach (GameObject r in roots.ToList())
            {
                List<GameObject> all = Subtree(r, new List<GameObject>());
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) { c.destroyed = true; }
                }
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            loads.Clear();
            pendingTouches.Clear();
            touches.Clear();
            builders.Clear();
            building = hasQuit = quitRequested = false;
            activeScene = 0;
            frame = 0;
            time = 0;
            timeScale = 1f;
            Random.InitState(0);
            PlayerPrefs.DeleteAll();
            Animator.changed.Clear();
            if (Resetting != null) { Resetting(); }
        }

        // ---- objects and lifecycle ----

        static bool Runs(MonoBehaviour mb) { return mb.Alive && mb.isEnabled && mb.awoken && mb.go.activeInHierarchy; }

        internal static List<GameObject> Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.tr.children.ToArray()) { Subtree(c.go, into); }
            return into;
        }

        static List<MonoBehaviour> Scripts(GameObject go)
        {
            return go.components.OfType<MonoBehaviour>().ToList();
        }

        /// <summary>Awake on every not yet woken script of the active objects, then OnEnable.</summary>
        static void Wake(List<GameObject> gos)
        {
            // All Awake calls across the given objects come before any OnEnable; Unity calls each
            // script's OnEnable right after its own Awake, so here a script's OnEnable can already
            // see every other script awake.
            foreach (GameObject g in gos)
            {
                if (!g.activeInHierarchy) { continue; }
                foreach (MonoBehaviour mb in Scripts(g))
                {
                    if (!mb.awoken && mb.Alive) { mb.awoken = true; Call(mb, "Awake"); }
                }
            }
            foreach (GameObject g in gos)
            {
                if (!g.activeInHierarchy) { continue; }
                foreach (MonoBehaviour mb in Scripts(g))
                {
                    if (mb.awoken && mb.isEnabled && !mb.onEnabled && mb.Alive && g.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
                }
            }
        }

        static void Deactivate(List<GameObject> gos)
        {
            foreach (GameObject g in gos)
            {
                foreach (MonoBehaviour mb in Scripts(g))
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    StopCoroutines(mb, c => true);
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool wake)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.tr is RectTransform)) { SwapToRect(go); }
                return go.tr;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { throw new ArgumentException("AddComponent: " + type + " is not a component"); }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (wake && !building && go.activeInHierarchy)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                    if (mb.isEnabled && !mb.onEnabled && mb.Alive && go.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
                }
            }
            return c;
        }

        static void SwapToRect(GameObject go)
        {
            Transform old = go.tr;
            RectTransform r = new RectTransform();
            r.go = go;
            r.CopyLocal(old);
            r.parentT = old.parentT;
            if (old.parentT != null) { old.parentT.children[old.parentT.children.IndexOf(old)] = r; }
            foreach (Transform c in old.children) { c.parentT = r; r.children.Add(c); }
            go.components[go.components.IndexOf(old)] = r;
            go.tr = r;
            old.destroyed = true;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeFlag == value) { return; }
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            ActivationChanged(go, was);
        }

        static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) { return; }
            List<GameObject> all = Subtree(go, new List<GameObject>());
            if (!now) { Deactivate(all); }
            else if (!building) { Wake(all); }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.isEnabled == value) { return; }
            b.isEnabled = value;
            if (!(b is MonoBehaviour mb) || !mb.Alive || !mb.go.activeInHierarchy || building) { return; }
            if (value && mb.awoken && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!value && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(t.parentT, parent)) { return; }
            for (Transform p = parent; p != null; p = p.parentT)
            {
                if (ReferenceEquals(p, t)) { Debug.LogError("SetParent: a transform can't become its own descendant"); return; }
            }
            Vector3 wp = t.position, ws = t.lossyScale;
            Quaternion wr = t.rotation;
            bool was = t.go.activeInHierarchy;
            t.Attach(parent);
            if (worldPositionStays)
            {
                t.position = wp;
                t.rotation = wr;
                t.localScale = parent == null ? ws : Transform.Divide(ws, parent.lossyScale);
            }
            ActivationChanged(t.go, was);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) { return; }
            if (go.tr.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.keepOnLoad = true;
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            if (!obj) { return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (!destroyQueue.Contains(obj)) { destroyQueue.Add(obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            DestroyObjects(new List<Object> { obj });
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                DestroyObjects(batch);
            }
        }

        /// <summary>OnDisable on all, then OnDestroy on all that woke, then the objects are gone.</summary>
        static void DestroyObjects(List<Object> objs)
        {
            List<GameObject> gos = new List<GameObject>();
            List<Component> comps = new List<Component>();
            foreach (Object o in objs)
            {
                if (!o) { continue; }
                if (o is GameObject g)
                {
                    if (g.destroying) { continue; }
                    foreach (GameObject s in Subtree(g, new List<GameObject>()))
                    {
                        if (!s.destroying) { s.destroying = true; gos.Add(s); }
                    }
                }
                else if (o is Component c) { comps.Add(c); }
                else { o.destroyed = true; }
            }
            List<MonoBehaviour> scripts = gos.SelectMany(Scripts).Concat(comps.OfType<MonoBehaviour>()).Distinct().ToList();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            }
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.awoken) { Call(mb, "OnDestroy"); }
            }
            foreach (GameObject g in gos)
            {
                if (g.tr.parentT == null) { roots.Remove(g); }
                else if (!g.tr.parentT.go.destroying) { g.tr.parentT.children.Remove(g.tr); }
                g.destroyed = true;
                foreach (Component c in g.components) { c.destroyed = true; }
            }
            foreach (Component c in comps)
            {
                c.destroyed = true;
                if (c.go != null) { c.go.components.Remove(c); }
            }
            foreach (MonoBehaviour mb in scripts) { StopCoroutines(mb, c => true); }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original) { throw new ArgumentException("The Object you want to instantiate is null."); }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject root = CloneTree(src, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2)
            {
                CopyFields(pairs[i], pairs[i + 1], map, 0);
                if (pairs[i] is Behaviour b) { ((Behaviour)pairs[i + 1]).isEnabled = b.isEnabled; }
            }
            root.name = src.name + "(Clone)";
            if (placed)
            {
                if (parent != null) { root.tr.Attach(parent); }
                root.tr.position = position;
                root.tr.rotation = rotation;
            }
            else if (parent != null)
            {
                root.tr.Attach(parent);
                if (worldStays)
                {
                    root.tr.position = src.tr.position;
                    root.tr.rotation = src.tr.rotation;
                    root.tr.localScale = Transform.Divide(src.tr.lossyScale, parent.lossyScale);
                }
            }
            else
            {
                root.tr.localPosition = src.tr.position;
                root.tr.localRotation = src.tr.rotation;
            }
            if (!building && root.activeInHierarchy) { Wake(Subtree(root, new List<GameObject>())); }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject g = new GameObject(src.name, src.tr is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.activeFlag = src.activeFlag;
            g.tr.CopyLocal(src.tr);
            map[src] = g;
            map[src.tr] = g.tr;
            foreach (Component c in src.components)
            {
                if (c is Transform) { continue; }
                Component d = AddComponent(g, c.GetType(), false);
                map[c] = d;
                pairs.Add(c);
                pairs.Add(d);
            }
            foreach (Transform child in src.tr.children) { CloneTree(child.go, map, pairs).tr.Attach(g.tr); }
            return g;
        }

        static bool IsEngineType(Type t)
        {
            return t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        static bool IsEvent(Type t) { return typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t); }

        /// <summary>Copies what the engine serializes: for scripts the public and [SerializeField] fields of serializable
        /// types; for engine components their stored values. UnityEvents start empty.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) { continue; }
                    // A UnityEvent field of the copy keeps the event its initialiser made or gets
                    // a fresh empty one, so persistent listeners are not carried over, whereas
                    // Unity's Instantiate copies them.
                    if (IsEvent(f.FieldType))
                    {
                        if (f.GetValue(dst) == null) { f.SetValue(dst, Activator.CreateInstance(f.FieldType)); }
                        continue;
                    }
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) { continue; }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) { return t.GetArrayRank() == 1 && Element(t.GetElementType()); }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { return Element(t.GetGenericArguments()[0]); }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) { return true; }
            return t.IsSerializable && !t.IsGenericType && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool Element(Type t)
        {
            return Serializable(t) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) { return null; }
            if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) { return v; }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { n.SetValue(CopyValue(a.GetValue(i), map, depth), i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) { n.Add(CopyValue(item, map, depth)); }
                return n;
            }
            // Beyond seven nested levels, and for generic or System-namespace classes, the copy
            // shares the original object, so a change through one shows in the other; Unity's
            // serializer copies plain serializable classes by value.
            if (t.IsValueType || depth >= 7 || !t.IsSerializable || t.IsGenericType || (t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal)) { return v; }
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---- messages by reflection ----

        static MethodInfo Find(Type type, string name, int argc)
        {
            (Type, string, int) key = (type, name, argc);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) { return found; }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message if the script has it; an exception is logged with its stack and swallowed.</summary>
        static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            if (m == null) { return null; }
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static object CallMethod(MonoBehaviour mb, string name) { return Call(mb, name); }

        // ---- coroutines and Invoke ----

        internal static bool CanStartCoroutine(MonoBehaviour mb)
        {
            if (mb.Alive && mb.go.activeInHierarchy) { return true; }
            Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
            return false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); return null; }
            if (!CanStartCoroutine(mb)) { return null; }
            Coroutine c = new Coroutine { owner = mb, routine = routine, method = method };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            object current;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                current = c.routine.Current;
            }
            catch (Exception e) { Debug.LogException(e); c.done = true; return; }
            if (c.done) { return; }
            c.stamp = frame;
            c.inner = null;
            if (current is WaitForSeconds w) { c.wait = 1; c.resumeAt = time + w.seconds * 1.0; }
            else if (current is WaitForFixedUpdate) { c.wait = 2; }
            else if (current is Coroutine inner) { c.wait = 3; c.inner = inner; }
            else { c.wait = 0; }
        }

        static void RunCoroutines(bool fixedStep)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) { continue; }
                if (!c.owner.Alive || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.stamp >= frame) { continue; }
                bool ready = fixedStep ? c.wait == 2
                    : c.wait == 0 || (c.wait == 1 && time + 1e-6 >= c.resumeAt) || (c.wait == 3 && c.inner.done);
                if (ready) { Resume(c); }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines) { if (c.owner == (object)mb && which(c)) { c.done = true; } }
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay)
        {
            if (Find(mb.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = mb, method = method, due = time + delay, stamp = frame });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!i.owner.Alive) { invokes.Remove(i); continue; }
                if (i.stamp < frame && time + 1e-6 >= i.due)
                {
                    invokes.Remove(i);
                    Call(i.owner, i.method);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>0.02 s of game time per frame, times timeScale.</summary>
        public static float deltaTime { get { return Engine.Step * Engine.timeScale; } }
        /// <summary>
        /// Fixed at 0.02 and read-only here; Unity's Time.fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.Step; } }
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frame; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }
}
