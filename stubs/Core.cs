// Stand-in for Unity's object model and player loop: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines, Time, scenes and the UnityHost that runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        // As in Unity, a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null)
            {
                return ((object)a == null || a.destroyed) && ((object)b == null || b.destroyed);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => id;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => UnityHost.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => UnityHost.Clone(original, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)UnityHost.Clone(original, null, null);

        // Done at the end of the frame.
        public static void Destroy(Object obj)
        {
            UnityHost.DestroyLater(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g == null)
            {
                return;
            }
            if (g.tr.parentT != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            g.keepOnLoad = true;
        }

        // The first one on an active object of the running scene, in creation order.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in UnityHost.objects)
            {
                if (g.activeInHierarchy)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is T t)
                        {
                            return t;
                        }
                    }
                }
            }
            return null;
        }

        internal Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool prefab;
        internal bool keepOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform { go = this };
            components.Add(tr);
            UnityHost.objects.Add(this);
        }

        /// <summary>
        /// Any string is kept as the tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored as the layer in this stub; Unity accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }

        public Transform transform => tr;

        public GameObject gameObject => this;

        public bool activeSelf => selfActive;

        public bool activeInHierarchy => !destroyed && selfActive && (tr.parentT == null ? !prefab : tr.parentT.go.activeInHierarchy);

        [Obsolete("Use activeSelf and SetActive instead.")]
        public bool active
        {
            get => activeSelf;
            set => SetActive(value);
        }

        public void SetActive(bool value)
        {
            if (selfActive == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            selfActive = value;
            UnityHost.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)UnityHost.Add(this, typeof(T));

        // Active objects only, this one first, then its children depth-first.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < tr.children.Count; i++)
            {
                found = tr.children[i].go.GetComponentInChildren<T>();
            }
            return found;
        }

        // Active objects only, this one first, then up the parents.
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT)
            {
                if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return default;
        }

        // An active object by name, or by path "a/b" (a leading '/' asks for a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in UnityHost.objects)
            {
                if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy)
                {
                    continue;
                }
                Transform t = g.tr;
                int k = parts.Length - 2;
                for (; k >= 0 && t.parentT != null && t.parentT.go.name == parts[k]; k--)
                {
                    t = t.parentT;
                }
                if (k < 0 && (!name.StartsWith("/") || t.parentT == null))
                {
                    return g;
                }
            }
            return null;
        }

        public void BroadcastMessage(string methodName)
        {
            if (!UnityHost.Broadcast(this, methodName))
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.tr;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        // A component's name is its object's.
        public override string name
        {
            get => go != null ? go.name : base.name;
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void BroadcastMessage(string methodName)
        {
            go.BroadcastMessage(methodName);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    UnityHost.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine) => UnityHost.StartRoutine(this, routine, null, null);

        public Coroutine StartCoroutine(string methodName) => UnityHost.StartRoutine(this, null, methodName, Array.Empty<object>());

        public Coroutine StartCoroutine(string methodName, object value) => UnityHost.StartRoutine(this, null, methodName, new[] { value });

        // Stops that enumerator instance if it runs here.
        public void StopCoroutine(IEnumerator routine)
        {
            UnityHost.StopRoutines(this, c => c.routine == routine);
        }

        // Stops every coroutine started here under that name.
        public void StopCoroutine(string methodName)
        {
            UnityHost.StopRoutines(this, c => c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            UnityHost.StopRoutines(this, c => true);
        }

        // Calls the method by name after that much game time.
        public void Invoke(string methodName, float time)
        {
            if (go != null)
            {
                UnityHost.invokes.Add(new UnityHost.Invocation { target = this, method = methodName, due = Time.now + time });
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// This stub treats it the same as yield null, so the coroutine waits for the next frame's
    /// coroutine pass; Unity resumes it at the end of the same frame, after rendering.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Yielding one of these waits only a frame in this stub, since Step treats every yielded value
    /// but WaitForSeconds alike; Unity suspends the outer coroutine until this one has finished.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal long frame;
        internal double resumeAt;
        internal bool done;
    }

    public static class Time
    {
        internal static double now;
        static float scale = 1;

        public static float time => (float)now;

        public static float deltaTime { get; internal set; }

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0 ? 0 : value;
        }
    }

    public static class Application
    {
        // The load happens at the end of the frame.
        [Obsolete("Use SceneManager.LoadScene instead.")]
        public static void LoadLevel(string name)
        {
            UnityHost.pendingScene = name;
        }

        [Obsolete("Use SceneManager.GetActiveScene instead.")]
        public static string loadedLevelName => UnityHost.SceneName;
    }

    // Runs the engine stand-in headless: scenes, frames, prefabs and the reset between runs.
    public static class UnityHost
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static string pendingScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool building;
        static long frame;

        public static string SceneName { get; private set; } = "";

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Loads at once: destroys what is not kept, runs the builder, then Awake and OnEnable.
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && g.tr.parentT == null && !g.keepOnLoad && !g.prefab)
                {
                    DestroyNow(g);
                }
            }
            objects.RemoveAll(g => g.destroyed);
            SceneName = name;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in Behaviours(g))
                    {
                        Wake(mb);
                    }
                }
            }
        }

        // One frame: the clock moves by realStep x timeScale, then Start, Update, coroutines,
        // Invokes, triggers, destroys and a requested scene load.
        public static void Frame(float realStep)
        {
            frame++;
            Time.deltaTime = realStep * Time.timeScale;
            Time.now += Time.deltaTime;
            GameObject[] snapshot = objects.ToArray();
            foreach (GameObject g in snapshot)
            {
                foreach (MonoBehaviour mb in Behaviours(g))
                {
                    if (mb.live && !mb.started)
                    {
                        mb.started = true;
                        // A Start declared to return IEnumerator is only invoked here and its
                        // result dropped, so its body never runs; Unity runs such a Start as a
                        // coroutine.
                        Send(mb, "Start");
                    }
                }
            }
            foreach (GameObject g in snapshot)
            {
                foreach (MonoBehaviour mb in Behaviours(g))
                {
                    if (mb.live && mb.started)
                    {
                        Send(mb, "Update");
                    }
                }
            }
            for (int i = 0; i < routines.Count; i++)
            {
                Coroutine c = routines[i];
                if (!c.done && c.frame < frame && Time.now >= c.resumeAt)
                {
                    Step(c);
                }
            }
            routines.RemoveAll(c => c.done);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due <= Time.now && invokes.Remove(inv) && !inv.target.destroyed)
                {
                    MethodInfo m = FindMethod(inv.target.GetType(), inv.method, 0);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                    }
                    else
                    {
                        Call(inv.target, m, null);
                    }
                }
            }
            // Trigger callbacks come once per frame here, after Update and coroutines; in Unity
            // they come from the fixed-timestep physics step, which runs before Update and may run
            // zero or several times in a frame.
            Triggers.Check(objects);
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        public static void Run(float seconds, float step = 1f / 30f)
        {
            if (step <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(step));
            }
            for (double elapsed = 0; elapsed < seconds - 1e-6; elapsed += step)
            {
                Frame(step);
            }
        }

        // The running scene's roots and the kept ones, in creation order; no prefabs.
        public static IReadOnlyList<GameObject> Roots => objects.FindAll(g => !g.destroyed && g.tr.parentT == null && !g.prefab);

        // Takes g out of the running scene: an original for Instantiate only.
        public static GameObject MakePrefab(GameObject g)
        {
            g.tr.SetParent(null);
            bool was = g.activeInHierarchy;
            g.prefab = true;
            ActiveChanged(g, was);
            return g;
        }

        public static void Reset(int seed = 1)
        {
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            foreach (GameObject g in objects)
            {
                Kill(g);
            }
            objects.Clear();
            Triggers.Clear();
            pendingScene = null;
            building = false;
            SceneName = "";
            frame = 0;
            Time.now = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            PlayerPrefs.Forget();
            Social.Clear();
            Random.InitState(seed);
        }

        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    yield return mb;
                }
            }
        }

        internal static Component Add(GameObject g, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(g.tr is RectTransform))
                {
                    // Replaces the plain Transform, keeping its pose, parent and children.
                    Transform old = g.tr;
                    RectTransform rt = new RectTransform { go = g, parentT = old.parentT, children = old.children };
                    rt.CopyPoseFrom(old);
                    if (old.parentT != null)
                    {
                        old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
                    }
                    foreach (Transform child in rt.children)
                    {
                        child.parentT = rt;
                    }
                    g.components[0] = rt;
                    g.tr = rt;
                    old.destroyed = true;
                }
                return g.tr;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb && !building)
            {
                Wake(mb);
            }
            return c;
        }

        // Awake once, then OnEnable, when the behaviour's object is active.
        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.live && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (was && !now)
            {
                Deactivate(g);
            }
            else if (!was && now && !building)
            {
                Activate(g);
            }
        }

        static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in Behaviours(g))
            {
                Wake(mb);
            }
            foreach (Transform child in g.tr.children.ToArray())
            {
                Activate(child.go);
            }
        }

        // OnDisable on it and its active children, whose coroutines end.
        static void Deactivate(GameObject g)
        {
            foreach (MonoBehaviour mb in Behaviours(g))
            {
                StopRoutines(mb, c => true);
                if (mb.live)
                {
                    mb.live = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in g.tr.children.ToArray())
            {
                if (child.go.selfActive)
                {
                    Deactivate(child.go);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.go != null)
            {
                if (mb.enabledFlag && mb.awoken && !building)
                {
                    Wake(mb);
                }
                else if (!mb.enabledFlag && mb.live)
                {
                    mb.live = false;
                    Send(mb, "OnDisable");
                }
            }
        }

        internal static void DestroyLater(Object o)
        {
            if (o != null && !toDestroy.Contains(o))
            {
                toDestroy.Add(o);
            }
        }

        /// <summary>
        /// No OnDestroy message is sent here, neither to a destroyed behaviour nor to the
        /// behaviours of a destroyed object or its children; Unity calls OnDestroy on each of them
        /// that has been awoken.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                if (g.activeInHierarchy)
                {
                    Deactivate(g);
                }
                g.tr.parentT?.children.Remove(g.tr);
                Kill(g);
            }
            else if (o is Transform t && t.go != null)
            {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
            }
            else if (o is Component c && c.go != null)
            {
                if (c is MonoBehaviour mb)
                {
                    StopRoutines(mb, r => true);
                    invokes.RemoveAll(inv => inv.target == mb);
                    if (mb.live)
                    {
                        mb.live = false;
                        Send(mb, "OnDisable");
                    }
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        // Marks it and its children destroyed, ending their coroutines and Invokes.
        static void Kill(GameObject g)
        {
            foreach (Transform child in g.tr.children)
            {
                Kill(child.go);
            }
            foreach (Component c in g.components)
            {
                if (c is MonoBehaviour mb)
                {
                    StopRoutines(mb, r => true);
                    invokes.RemoveAll(inv => inv.target == mb);
                }
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string methodName, object[] args)
        {
            if (mb.go == null || mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object is inactive");
                return null;
            }
            if (methodName != null)
            {
                MethodInfo m = FindMethod(mb.GetType(), methodName, args.Length);
                routine = m == null ? null : Call(mb, m, args) as IEnumerator;
                if (routine == null)
                {
                    Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                    return null;
                }
            }
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            Coroutine c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            routines.Add(c);
            Step(c);
            return c;
        }

        // Runs to the next yield; null and WaitForEndOfFrame resume next frame, WaitForSeconds
        // once that much game time has passed.
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            c.frame = frame;
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.now + w.seconds : double.NegativeInfinity;
        }

        internal static void StopRoutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in routines)
            {
                if (c.owner == mb && match(c))
                {
                    c.done = true;
                }
            }
        }

        // The method on the script's class or a base class, whatever its access.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, name, argCount)] = found;
            return found;
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException ?? e);
                return null;
            }
        }

        // Sends a message by name to the behaviours of g; true if one had it.
        internal static bool Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m != null)
            {
                Call(mb, m, args);
            }
            return m != null;
        }

        internal static bool Broadcast(GameObject g, string name)
        {
            bool received = false;
            foreach (MonoBehaviour mb in Behaviours(g))
            {
                received |= Send(mb, name);
            }
            foreach (Transform child in g.tr.children.ToArray())
            {
                if (child.go.activeInHierarchy)
                {
                    received |= Broadcast(child.go, name);
                }
            }
            return received;
        }

        // Copies g with its children and its components' fields, remapping references into the
        // copy; then runs Awake and OnEnable on it unless a scene is being built.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.tr.localPos = position ?? source.tr.position;
            copy.tr.localRot = rotation ?? source.tr.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            if (!building)
            {
                Activate(copy);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer, selfActive = source.selfActive };
            if (source.tr is RectTransform)
            {
                Add(g, typeof(RectTransform));
            }
            g.tr.CopyPoseFrom(source.tr);
            if (parent != null)
            {
                g.tr.parentT = parent.tr;
                parent.tr.children.Add(g.tr);
            }
            map[source] = g;
            map[source.tr] = g.tr;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = g;
                    g.components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.tr.children)
            {
                CopyTree(child.go, g, map);
            }
            return g;
        }

        // All instance fields, public and private, of the script's classes (the engine's own
        // classes keep theirs except those marked NonSerialized).
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            if (source is Behaviour b)
            {
                ((Behaviour)copy).enabledFlag = b.enabledFlag;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    // Private fields and the script's own NonSerialized fields are copied too, so
                    // a clone carries over runtime state; Unity's Instantiate copies only
                    // serialized fields, leaving the others at their initial values.
                    if (!(f.IsDefined(typeof(NonSerializedAttribute)) && t.Assembly == typeof(Object).Assembly))
                    {
                        f.SetValue(copy, Remap(f.GetValue(source), map));
                    }
                }
            }
        }

        // References into the copied hierarchy go to their copies; arrays and lists are copied.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other reference, such as an instance of a Serializable class held in a field,
            // array or list, ends up shared by original and clone here; Unity's Instantiate gives
            // the clone its own copy of such data.
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            UnityHost.pendingScene = sceneName;
        }
    }
}
