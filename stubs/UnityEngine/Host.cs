// Stand-in for the Unity engine: the runtime (lifecycle, frames, messages, coroutines, scenes, input) and
// the host hook through which player/ and tests/ register scenes and prefabs, run frames and move the pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host hook: what the Unity editor or player would do around the scripts.</summary>
    public static class Host
    {
        /// <summary>
        /// Every simulated frame lasts exactly 1/30 s, unlike Unity, where frame length varies.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        internal static bool buildingAsset;
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static int serial;
        internal static int NextSerial() => ++serial;

        /// <summary>Every printed line (Debug.Log, sounds, scene loads), in order.</summary>
        public static readonly List<string> Lines = new List<string>();
        /// <summary>Exceptions thrown by scripts; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Called once per frame after the scripts' Update (DOTween hooks in here).</summary>
        public static event Action AfterUpdate;
        /// <summary>Called when everything is torn down, so stand-ins can drop their static state.</summary>
        public static event Action OnReset;

        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static string activeScene = "";
        static string pendingScene;
        static AsyncOperation pendingOp;
        static int pendingFrames;

        public static void Print(string line)
        {
            Lines.Add(line);
            Output?.Invoke(line);
        }

        /// <summary>Logs an exception a script threw and goes on, as Unity does.</summary>
        public static void Report(Exception e) => ReportError(e);

        internal static void ReportError(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string text = e.GetType().Name + ": " + e.Message;
            // Only the top line of the stack trace is kept, unlike Unity's console, which logs the
            // whole trace.
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Errors.Add(text + " " + where);
            Print("Exception " + text + " " + where);
        }

        // ---------------------------------------------------------------- registration
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;

        /// <summary>Builds objects as a scene file would hold them: Awake runs once all are built.</summary>
        public static void Build(Action build)
        {
            bool outer = deferred == null;
            if (outer) deferred = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                if (outer)
                {
                    var list = deferred;
                    deferred = null;
                    foreach (var mb in list)
                        if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) AwakeAndEnable(mb);
                }
            }
        }

        /// <summary>
        /// A path with no registered prefab gives null for a GameObject load but a new Material for
        /// a plain Object load. Sprites, textures, clips and materials are made for any path at
        /// all, unlike Unity, whose Resources.Load returns null when nothing is at the path.
        /// </summary>
        internal static Object LoadAsset(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (assets.TryGetValue(key, out Object found) && !found.destroyed) return found;
            Object made = null;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                if (prefabBuilders.TryGetValue(path, out var build))
                {
                    buildingAsset = true;
                    try { made = build(); }
                    finally { buildingAsset = false; }
                }
                else if (type == typeof(Object)) made = new Material { name = path };
            }
            else if (type == typeof(Sprite)) made = Sprite.Placeholder(path);
            else if (type == typeof(Texture) || type == typeof(Texture2D)) made = Texture2D.Placeholder(path);
            else if (type == typeof(AudioClip)) made = new AudioClip { name = path };
            else if (type == typeof(Material)) made = new Material { name = path };
            if (made != null) assets[key] = made;
            return made;
        }

        // ---------------------------------------------------------------- reset, frames
        public static float Time { get; private set; }
        public static int FrameCount { get; private set; }

        /// <summary>Destroys every object and forgets the running state, as a fresh start of the game.</summary>
        public static void Reset()
        {
            // A second pass takes what OnDestroy made during the first (a lazy singleton asked for again).
            for (int pass = 0; pass < 2; pass++)
                foreach (var go in sceneObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            endOfFrame.Clear();
            assets.Clear();
            pendingScene = null;
            pendingOp = null;
            activeScene = "";
            Time = 0;
            FrameCount = 0;
            Input.ResetState();
            Physics2D.contacts.Clear();
            Errors.Clear();
            Lines.Clear();
            OnReset?.Invoke();
        }

        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            ProcessSceneLoad();
        }

        /// <summary>Runs simulated frames for the given seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Time += FrameTime;
            FrameCount++;
            Input.NextFrame();
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Call(mb, "Start", null) is IEnumerator e) StartCoroutine(mb, e);
            }
            Physics2D.Step();
            Input.SendMouseEvents();
            EventSystems.EventSystem.Process();
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null);
            RunInvokes();
            RunCoroutines(false);
            Safe(() => AfterUpdate?.Invoke());
            Animation.Tick();
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
            UI.LayoutGroup.LayoutAll();
            RunCoroutines(true);
            foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            ProcessSceneLoad();
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { ReportError(e); }
        }

        // ---------------------------------------------------------------- scenes
        internal static void RequestScene(string name, AsyncOperation op)
        {
            // An unknown scene throws here, unlike Unity, which logs an error and loads nothing.
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            pendingScene = name;
            pendingOp = op;
            // An asynchronous load takes one more frame, as Unity spreads it over frames.
            pendingFrames = op == null ? 0 : 1;
        }

        static void ProcessSceneLoad()
        {
            if (pendingScene == null) return;
            if (pendingFrames-- > 0) return;
            string name = pendingScene;
            AsyncOperation op = pendingOp;
            pendingScene = null;
            pendingOp = null;
            foreach (var go in sceneObjects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(go);
            activeScene = name;
            Print("[scene] " + name);
            Build(sceneBuilders[name]);
            if (op != null) op.isDone = true;
        }

        // ---------------------------------------------------------------- finding
        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (var go in sceneObjects)
            {
                if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        /// <summary>The objects at the top of the hierarchy, in the order they were made.</summary>
        public static GameObject[] Roots() => sceneObjects.Where(g => g.transform.parent == null).ToArray();

        internal static IEnumerable<Component> AllComponents() =>
            sceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed);

        // ---------------------------------------------------------------- lifecycle
        static List<MonoBehaviour> deferred;

        internal static void ComponentAdded(Component c)
        {
            InitSerialized(c, 0);
            if (c is Collider2D col) col.serial = NextSerial();
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            behaviours.Add(mb);
            if (deferred != null) deferred.Add(mb);
            else if (mb.gameObject.activeInHierarchy) AwakeAndEnable(mb);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (!mb.destroyed && mb.enabledValue && mb.gameObject.activeInHierarchy && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (var g in Hierarchy(c.gameObject)) yield return g;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            foreach (var g in Hierarchy(go).ToList())
            {
                if (nowActive && !g.activeInHierarchy) continue;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed) continue;
                    if (nowActive)
                    {
                        if (deferred != null) { if (!deferred.Contains(mb)) deferred.Add(mb); continue; }
                        if (!mb.awoken) AwakeAndEnable(mb);
                        else if (mb.enabledValue && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable", null); }
                    }
                    else
                    {
                        StopCoroutines(mb);
                        if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable", null); }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledValue && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable", null); }
            else if (!mb.enabledValue && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable", null); }
        }

        static readonly List<Object> pendingDestroy = new List<Object>();

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj is null || obj.destroyed) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (immediate || go == null || go.isAsset) { DestroyNow(obj); return; }
            if (obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go).ToList();
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>())
                        if (mb.onEnableCalled && !mb.destroyed) { mb.onEnableCalled = false; StopCoroutines(mb); Call(mb, "OnDisable", null); }
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>())
                        if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy", null);
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
                foreach (var g in all)
                {
                    foreach (var c in g.components) Kill(c);
                    g.destroyed = true;
                    sceneObjects.Remove(g);
                }
            }
            else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable", null); }
                    if (mb.awoken) Call(mb, "OnDestroy", null);
                }
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopCoroutines(mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
        }

        // ---------------------------------------------------------------- messages
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name with the given parameter count (-1: 0 or 1).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && !x.IsGenericMethodDefinition)
                     .Where(x => parameters < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == parameters)
                     .OrderBy(x => x.GetParameters().Length)
                     .FirstOrDefault();
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args?.Length ?? 0);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (Exception e) { ReportError(e); return null; }
        }

        internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, bool require = true)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool found = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, -1);
                if (m == null) continue;
                found = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null };
                try { m.Invoke(mb, args); }
                catch (Exception e) { ReportError(e); }
            }
            if (!found && require) ReportError(new MissingMethodException("SendMessage " + name + " has no receiver on " + go.name + "!"));
            return found;
        }

        // ---------------------------------------------------------------- invoke
        class Invocation { public MonoBehaviour owner; public string name; public float next, repeat; }
        static readonly List<Invocation> invokes = new List<Invocation>();

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat) =>
            invokes.Add(new Invocation { owner = mb, name = name, next = Time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.owner == mb && i.name == name);

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || inv.owner.destroyed || Time + 1e-4f < inv.next) continue;
                if (inv.repeat > 0) inv.next += inv.repeat; else invokes.Remove(inv);
                Call(inv.owner, inv.name, null);
            }
        }

        // ---------------------------------------------------------------- coroutines
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Coroutine> endOfFrame = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                ReportError(new InvalidOperationException("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"));
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines.Where(c => c.owner == mb).ToList()) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { ReportError(e); more = false; }
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            co.wait = co.routine.Current;
            co.frame = FrameCount;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time + w.seconds;
            else if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
            if (co.wait is WaitForEndOfFrame) endOfFrame.Add(co);
        }

        static void RunCoroutines(bool frameEnd)
        {
            if (frameEnd)
            {
                var list = endOfFrame.ToArray();
                endOfFrame.Clear();
                foreach (var co in list) if (!co.done && coroutines.Contains(co)) Advance(co);
                return;
            }
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co) || co.owner.destroyed) continue;
                object w = co.wait;
                bool ready = w is WaitForEndOfFrame ? false
                    : w is WaitForSeconds ? Time + 1e-4f >= co.resumeAt
                    : w is AsyncOperation op ? op.isDone
                    : w is Coroutine inner ? inner.done
                    : FrameCount > co.frame;
                if (ready) Advance(co);
            }
        }

        // ---------------------------------------------------------------- instantiate
        internal static Object Instantiate(Object original)
        {
            // Only GameObjects can be cloned, and any other Object throws, unlike Unity, which
            // also instantiates components, materials and other assets.
            if (original is GameObject go) return CloneGameObject(go);
            throw new NotSupportedException("Instantiate " + original.GetType().Name);
        }

        static GameObject CloneGameObject(GameObject go)
        {
            var map = new Dictionary<Object, Object>();
            bool wasAsset = buildingAsset;
            buildingAsset = false;
            GameObject root;
            try { root = CloneTree(go, null, map); }
            finally { buildingAsset = wasAsset; }
            root.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is Component comp) ComponentAdded(comp);
            return root;
        }

        static GameObject CloneTree(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(go.name, go.transform is RectTransform);
            clone.activeSelfValue = go.activeSelfValue;
            clone.layer = go.layer;
            clone.tag = go.tag;
            map[go] = clone;
            map[go.transform] = clone.transform;
            Transform ct = clone.transform, ot = go.transform;
            if (parent != null) { ct.parentValue = parent; parent.children.Add(ct); }
            if (ot is RectTransform orect)
            {
                var crect = (RectTransform)ct;
                crect.anchorMin = orect.anchorMin; crect.anchorMax = orect.anchorMax; crect.pivot = orect.pivot;
                crect.sizeDelta = orect.sizeDelta; crect.anchoredPosition3D = orect.anchoredPosition3D;
            }
            else ct.localPosition = ot.localPosition;
            ct.localRotation = ot.localRotation;
            ct.localScale = ot.localScale;
            foreach (var c in go.components.Skip(1).ToList())
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = clone;
                clone.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in ot.children.ToList())
                if (!child.destroyed) CloneTree(child.gameObject, ct, map);
            return clone;
        }

        static readonly Assembly engine = typeof(Object).Assembly;

        /// <summary>As Unity's serializer does, a script's serialized fields are never null: strings are
        /// empty, arrays and lists empty, events and serializable classes new.</summary>
        static void InitSerialized(object o, int depth)
        {
            // Nesting stops after depth 7, below Unity's serialization depth limit of 10.
            if (depth > 7) return;
            for (Type t = o.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(o) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    if (!Serializable(ft) || typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (!ft.IsValueType && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        object v = Activator.CreateInstance(ft, true);
                        if (!(v is IList) && !(v is Events.UnityEventBase)) InitSerialized(v, depth + 1);
                        f.SetValue(o, v);
                    }
                }
            }
        }
        static readonly HashSet<string> lifecycleFields = new HashSet<string> { "awoken", "started", "onEnableCalled", "destroyed", "pendingDestroy", "serial" };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || lifecycleFields.Contains(f.Name) || f.Name.Contains("<gameObject>")) continue;
                    bool engineField = t.Assembly == engine;
                    if (!engineField && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engineField && !Serializable(f.FieldType)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Structs count as serializable only when they come from the engine assembly, unlike
            // Unity, which also serializes structs marked [Serializable].
            if (t.IsValueType) return t.Assembly == engine;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // A list passes whenever its element type does, so lists of lists count as
            // serializable here, although Unity does not serialize them.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string s: return s;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case Events.UnityEventBase ev: return ev.CloneFor(x => Remap(x, map));
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var x in list) l.Add(Remap(x, map));
                    return l;
            }
            Type type = value.GetType();
            if (type.IsValueType || typeof(Delegate).IsAssignableFrom(type)) return value;
            if (type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
