// Stand-in for the Unity engine's object model and player loop (UnityEngine.Object, GameObject,
// Component, Transform, MonoBehaviour, coroutines, Invoke, scenes). Not Unity: a plain runner that
// calls the game's scripts in Unity's order, in game time that advances only when the host steps it.
// As in Unity, the loop's thread is the main thread: its SynchronizationContext runs posted work on the
// next frame, and an object's GameObject can't be reached from another thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object obj) => Engine.KeepOnLoad(obj);
        /// <summary>
        /// worldPositionStays is ignored here, while Unity uses it to keep or reset the copy's
        /// world position under the new parent. The copy also keeps the original's name, since
        /// CloneTree passes source.name, whereas Unity adds "(Clone)" to the name.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Engine.Clone(original, parent);
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) => (a is null || a.destroyed) ? (b is null || b.destroyed) : !(b is null || b.destroyed) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, where Unity's Object.ToString adds the type in parentheses after
        /// it.
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, and CloneTree depends on this when it
            // casts. In Unity, a new GameObject gets a plain Transform.
            transform = new RectTransform { gameObject = this, name = name };
            components.Add(transform);
            if (parent != null) transform.SetParent(parent);
            else Engine.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.HierarchyChanged(this, !was);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => Engine.Subtree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            // The name is copied only once, so renaming the GameObject later leaves its
            // components' names unchanged. In Unity, a component's name is always its GameObject's
            // name.
            c.name = name;
            components.Add(c);
            if (!Engine.loading && activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
            return c;
        }
    }

    public class Component : Object
    {
        GameObject owner;
        public GameObject gameObject { get { Engine.MainThreadOnly("get_gameObject"); return owner; } internal set => owner = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only the child lists and roots change. Unlike Unity, moving under an inactive parent, or
        /// back out, sends no OnEnable or OnDisable, and localPosition is not adjusted to keep the
        /// world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            if (parent == null) Engine.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            else Engine.roots.Add(gameObject);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        internal UI.ScrollRect scrolledBy;
        Vector2 position;
        /// <summary>Moving the content of a ScrollRect raises the ScrollRect's onValueChanged, as Unity does.</summary>
        public Vector2 anchoredPosition
        {
            get => position;
            set
            {
                bool moved = value.x != position.x || value.y != position.y;
                position = value;
                if (moved && scrolledBy) scrolledBy.onValueChanged.Invoke(value);
            }
        }
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 offsetMin, offsetMax;
    }

    public class Behaviour : Component
    {
        bool enabledSelf = true;
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Engine.Message(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Func<bool> ready = () => true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Engine.Find(GetType(), methodName);
            if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.routines.Where(c => c.owner == this && c.methodName == methodName)) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.routines.Where(c => c.owner == this)) c.done = true;
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    /// <summary>The host side of the stand-in: scenes, the frame loop and game time.</summary>
    public static class Engine
    {
        public static float frameTime = 0.05f;
        public static bool quit;
        internal static bool loading;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(float due, Action action)> posted = new List<(float, Action)>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static float fixedAccumulator;
        public static string activeScene { get; private set; }
        static readonly LoopContext context = new LoopContext();
        static Thread mainThread;

        public static void RegisterScene(string sceneName, Action build) => builders[sceneName] = build;
        public static IEnumerable<GameObject> Roots => roots.ToList();

        /// <summary>Clears every object, routine and clock, as a fresh start of the player.</summary>
        public static void Reset()
        {
            mainThread = Thread.CurrentThread;
            foreach (var go in roots.ToList().SelectMany(Subtree)) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            roots.Clear(); routines.Clear(); invokes.Clear(); builders.Clear();
            lock (posted) posted.Clear();
            pendingScene = null; activeScene = null; quit = false; fixedAccumulator = 0;
            Time.time = Time.levelStart = 0; Input.pressed.Clear();
            PlayerPrefs.Reload();
            PhotonServer.Reset();
        }

        /// <summary>Runs an action on the frame loop, the main thread, with the loop's SynchronizationContext.</summary>
        public static void OnLoop(Action action)
        {
            mainThread = Thread.CurrentThread;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        internal static void MainThreadOnly(string member)
        {
            if (mainThread != null && Thread.CurrentThread != mainThread) throw new InvalidOperationException(member + " can only be called from the main thread.");
        }

        public static void LoadScene(string sceneName) => OnLoop(() => SwitchScene(sceneName));

        internal static void RequestScene(string sceneName) => pendingScene = sceneName;

        static void SwitchScene(string sceneName)
        {
            foreach (var go in roots.Where(g => !g.keep).ToList()) DestroyNow(go);
            activeScene = sceneName;
            Time.levelStart = Time.time;
            loading = true;
            builders[sceneName]();
            loading = false;
            foreach (var go in roots.Where(g => !g.keep).ToList()) HierarchyChanged(go, true);
        }

        /// <summary>Posts an action to run on a later frame, after the given delay in game seconds.</summary>
        public static void Post(Action action, float delay = 0f) { lock (posted) posted.Add((Time.time + delay, action)); }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds - frameTime / 2;
            while (Time.time < end && !quit) Step();
        }

        public static void Step() => OnLoop(Frame);

        static void Frame()
        {
            Time.time += frameTime;
            Time.deltaTime = frameTime;
            List<(float due, Action action)> due;
            lock (posted) { due = posted.Where(p => p.due <= Time.time).ToList(); foreach (var p in due) posted.Remove(p); }
            foreach (var p in due) Guard(p.action);
            var behaviours = Behaviours().ToList();
            foreach (var mb in behaviours.Where(b => !b.started && Live(b))) { mb.started = true; Message(mb, "Start"); }
            fixedAccumulator += frameTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var mb in behaviours.Where(b => b.started && Live(b))) Message(mb, "FixedUpdate");
                Time.deltaTime = frameTime;
            }
            // No LateUpdate pass follows. Unlike Unity, this frame loop never calls LateUpdate
            // methods.
            foreach (var mb in behaviours.Where(b => b.started && Live(b))) Message(mb, "Update");
            foreach (var c in routines.ToList())
            {
                // Only the GameObject's activity stops a routine here. Destroying just the owning
                // component leaves its routines running, whereas Unity stops a MonoBehaviour's
                // coroutines when it is destroyed.
                if (c.done || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.ready()) Advance(c);
            }
            routines.RemoveAll(c => c.done);
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.target.destroyed) Guard(() => Find(inv.target.GetType(), inv.method).Invoke(inv.target, null));
            }
            Input.pressed.Clear();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; SwitchScene(s); }
        }

        static bool Live(MonoBehaviour mb) => mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;

        public static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(t => Subtree(t.gameObject)));

        /// <summary>The object and those below it that are active themselves, down to the first inactive one.</summary>
        static IEnumerable<GameObject> ActiveSubtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.Where(t => t.gameObject.activeSelf).ToList().SelectMany(t => ActiveSubtree(t.gameObject)));

        public static IEnumerable<T> FindAll<T>() => roots.ToList().SelectMany(Subtree).SelectMany(g => g.components.OfType<T>());

        static IEnumerable<MonoBehaviour> Behaviours() => FindAll<MonoBehaviour>();

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Message(mb, "OnEnable");
        }

        internal static void HierarchyChanged(GameObject go, bool nowActive)
        {
            foreach (var mb in ActiveSubtree(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (nowActive) { if (mb.gameObject.activeInHierarchy) Wake(mb); }
                else
                {
                    if (mb.awoken && mb.enabled) Message(mb, "OnDisable");
                    foreach (var c in routines.Where(c => c.owner == mb)) c.done = true;
                }
            }
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static void Message(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Guard(() => m.Invoke(mb, null));
        }

        /// <summary>Calls a Unity message such as OnApplicationQuit on every live script.</summary>
        public static void Broadcast(string name) { foreach (var mb in Behaviours().Where(Live).ToList()) Message(mb, name); }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more || c.done) { c.done = true; return; }
            switch (c.routine.Current)
            {
                case WaitForSeconds w: float due = Time.time + w.seconds; c.ready = () => Time.time >= due - 1e-4f; break;
                case AsyncOperation op: c.ready = () => op.isDone; break;
                case Coroutine inner: c.ready = () => inner.done; break;
                // Any other yielded value resumes on the next frame, such as WaitForEndOfFrame,
                // WaitForFixedUpdate, WaitUntil or a nested IEnumerator. Unity would first wait
                // for that condition, or run the nested enumerator to its end.
                default: c.ready = () => true; break;
            }
        }

        internal static void Destroy(Object obj)
        {
            // The object goes only when the posted action runs at the start of the next frame, not
            // at the end of the current frame's update loop as in Unity. Until then it still
            // compares unequal to null.
            if (obj is GameObject go) Post(() => DestroyNow(go));
            else if (obj is Component comp) Post(() => { Detach(comp); comp.gameObject.components.Remove(comp); });
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var g in Subtree(go).Reverse()) foreach (var c in g.components) Detach(c);
            foreach (var g in Subtree(go)) g.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        static void Detach(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                Message(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void KeepOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.keep = true;
        }

        /// <summary>Takes an object out of the scene, as a prefab asset that Instantiate copies.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            var go = obj as GameObject ?? ((Component)(object)obj).gameObject;
            roots.Remove(go);
            return obj;
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, parent, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (var f in Fields(pair.Value.GetType()))
                    if (f.GetValue(pair.Value) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(pair.Value, mapped);
            if (!loading && copy.activeInHierarchy) HierarchyChanged(copy, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, parent);
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            var st = (RectTransform)source.transform; var gt = (RectTransform)go.transform;
            gt.localScale = st.localScale; gt.localPosition = st.localPosition; gt.pivot = st.pivot;
            gt.anchoredPosition = st.anchoredPosition; gt.sizeDelta = st.sizeDelta;
            map[st] = gt;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                // Every instance field is copied, private and non-serialized ones too. Unity's
                // Instantiate copies only serialized fields and leaves the rest as a fresh
                // instance has them.
                foreach (var f in Fields(c.GetType())) f.SetValue(copy, f.GetValue(c));
                copy.gameObject = go; copy.destroyed = false;
                if (copy is MonoBehaviour mb) { mb.awoken = mb.started = false; }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Work posted to the main thread runs on the next frame, as with Unity's UnitySynchronizationContext.</summary>
        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Engine.Post(() => d(state));
        }
    }
}
