// Not Unity API: the host side of the engine stand-in (what Unity's player does): frames, life cycle, scenes, assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace StandIn
{
    public static partial class Host
    {
        // A loaded scene; "live" once its objects have been activated.
        internal sealed class SceneData
        {
            internal string name;
            internal bool live;
        }

        // Game seconds per frame.
        public const float Step = 1f / 60f;
        // Frames a scene load or unload takes.
        const int OpFrames = 4;

        // Frames run since the last Reset.
        public static int FrameCount { get; private set; }
        // The Resources root: the game's data folder.
        public static string DataFolder { get; set; } = "Resources";
        // Lines the game logged (Debug.*), oldest first.
        public static readonly List<string> Log = new List<string>();
        // Whether logged lines are also written to standard output at once.
        public static bool Echo = true;
        // URLs the game asked to open.
        public static readonly List<string> OpenedUrls = new List<string>();
        // Set when the game calls Application.Quit.
        public static bool QuitRequested { get; set; }
        // Raised each frame before Start and Update.
        public static event Action BeforeUpdate;
        // Raised each frame after LateUpdate, before end-of-frame coroutines and destruction.
        public static event Action AfterLateUpdate;
        // Raised by Reset, after the engine's own state is cleared, for the other stand-in parts.
        public static event Action Resetting;

        static string persistent;
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static SceneData ActiveScene;
        static readonly SceneData limbo = new SceneData { name = "Prefabs" };
        static readonly SceneData kept = new SceneData { name = "DontDestroyOnLoad", live = true };
        static SceneData building;
        static List<GameObject> made;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<UnityEngine.Coroutine> coroutines = new List<UnityEngine.Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(string name, bool load, AsyncOperation op)> sceneOps = new List<(string, bool, AsyncOperation)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool atEndOfFrame;

        static Host()
        {
            Init();
        }

        // Application.persistentDataPath; the folder is created when set.
        public static string PersistentDataPath
        {
            get { return persistent; }
            set { Directory.CreateDirectory(value); persistent = value; }
        }

        // Registers the builder of a scene: it makes the scene's objects and wires their fields.
        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        // Registers the builder of a prefab that Resources.Load finds under that path.
        public static void RegisterPrefab(string resourcePath, Func<GameObject> builder)
        {
            prefabBuilders[resourcePath] = builder;
        }

        // Builds a scene at once, makes it the active scene and activates it (the player's first scene).
        public static void LoadScene(string name)
        {
            BuildScene(name, true);
        }

        // Runs one frame: scene loads, Start, Update, coroutines, LateUpdate, end of frame, destruction.
        public static void Frame()
        {
            FrameCount++;
            Time.now += Step;
            // A scene operation takes OpFrames frames, its progress rising before it is done.
            foreach (var (name, load, op) in sceneOps.ToArray())
            {
                op.progress += 1f / OpFrames;
                if (op.progress < 1f)
                    continue;
                sceneOps.RemoveAll(o => o.op == op);
                if (load)
                    BuildScene(name, false);
                else
                    UnloadScene(name);
                op.progress = 1f;
                op.isDone = true;
            }
            BeforeUpdate?.Invoke();
            foreach (var b in behaviours.ToArray())
                if (b.enableSent && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e)
                        StartCoroutine(b, e, "Start");
                }
            // No FixedUpdate is sent and no physics or rendering runs in the frame, unlike Unity's
            // player loop.
            Message("Update");
            RunCoroutines();
            Message("LateUpdate");
            AfterLateUpdate?.Invoke();
            atEndOfFrame = true;
            RunCoroutines();
            atEndOfFrame = false;
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list)
                    DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // Runs frames for that many game seconds.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / Step - 1e-4); i > 0; i--)
                Frame();
        }

        // Sends OnApplicationQuit to every active behaviour, as the player does when it closes.
        public static void Quit()
        {
            Message("OnApplicationQuit");
        }

        // Returns the lines logged since the last call, and forgets them.
        public static string[] TakeLog()
        {
            var lines = Log.ToArray();
            Log.Clear();
            return lines;
        }

        // Destroys every object (with their OnDisable/OnDestroy) and clears all state, for a fresh start.
        public static void Reset()
        {
            foreach (var g in objects.Where(g => !g.destroyed && g.tf.parentTf == null).ToArray())
                DestroyNow(g);
            Init();
            Resetting?.Invoke();
        }

        static void Init()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            sceneOps.Clear();
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            assets.Clear();
            prefabs.Clear();
            Scenes.Clear();
            Log.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            FrameCount = 0;
            Time.now = 0;
            // Seed 0 on each start and Reset makes every run draw the same numbers, whereas Unity
            // seeds Random differently at each launch.
            Random.InitState(0);
            SceneManager.ClearEvents();
            Application.ClearEvents();
            building = null;
            made = null;
            ActiveScene = new SceneData { name = "", live = true };
            Scenes.Add(ActiveScene);
        }

        internal static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            var line = type == LogType.Log ? text : type + ": " + text;
            Log.Add(line);
            if (Echo)
                Console.WriteLine(line);
            // Log handlers get an empty stack trace here, where Unity passes the call stack.
            Application.Logged(text, "", type);
        }

        // ---- objects and the life cycle ----

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(g => !g.destroyed);
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            g.scene = building ?? ActiveScene;
            made?.Add(g);
        }

        // Adds the component to the object; a RectTransform takes the place of the plain Transform.
        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            var old = g.tf;
            if (c is Transform t && old != null)
            {
                t.parentTf = old.parentTf;
                if (old.parentTf != null)
                    old.parentTf.children[old.parentTf.children.IndexOf(old)] = t;
                t.children.AddRange(old.children);
                foreach (var child in t.children)
                    child.parentTf = t;
                t.localRotation = old.localRotation;
                t.localScale = old.localScale;
                g.components[0] = t;
                g.tf = t;
                old.destroyed = true;
                return;
            }
            if (c is Transform first)
                g.tf = first;
            g.components.Add(c);
            if (c is MonoBehaviour b)
                behaviours.Add(b);
        }

        internal static void Walk(GameObject g, Action<GameObject> action)
        {
            action(g);
            foreach (var child in g.tf.children.ToArray())
                Walk(child.gameObject, action);
        }

        internal static void Refresh(GameObject g)
        {
            Walk(g, o => { foreach (var c in o.components.ToArray()) Refresh(c); });
        }

        // Brings a component's messages up to date with its object's activity: Awake, OnEnable, OnDisable.
        internal static void Refresh(Component c)
        {
            if (c.destroyed)
                return;
            var g = c.gameObject;
            var mb = c as MonoBehaviour;
            if (!c.awoken && g.activeInHierarchy)
            {
                c.awoken = true;
                if (mb != null)
                    Send(mb, "Awake");
            }
            if (c is Behaviour b)
            {
                bool on = b.enabled && g.activeInHierarchy && c.awoken;
                if (on && !b.enableSent)
                {
                    b.enableSent = true;
                    if (mb != null)
                        Send(mb, "OnEnable");
                }
                else if (!on && b.enableSent)
                {
                    b.enableSent = false;
                    if (mb != null)
                        Send(mb, "OnDisable");
                }
            }
            if (mb != null && !g.activeInHierarchy)
                StopCoroutines(mb, co => true);
        }

        internal static void Reparent(Transform t, Transform p, bool worldPositionStays)
        {
            if (p == t.parentTf)
                return;
            Walk(t.gameObject, g => { foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Send(b, "OnBeforeTransformParentChanged"); });
            Vector3 position = t.position, scale = t.lossyScale;
            var rotation = t.rotation;
            var scene = t.root.gameObject.scene;
            t.parentTf?.children.Remove(t);
            t.parentTf = p;
            if (p != null)
                p.children.Add(t);
            else
                t.gameObject.scene = scene;
            if (worldPositionStays)
            {
                t.position = position;
                t.rotation = rotation;
                var ps = p == null ? Vector3.one : p.lossyScale;
                t.localScale = new Vector3(Transform.Div(scale.x, ps.x), Transform.Div(scale.y, ps.y), Transform.Div(scale.z, ps.z));
            }
            // Only OnBeforeTransformParentChanged is sent; unlike Unity, no
            // OnTransformParentChanged follows the change.
            Refresh(t.gameObject);
        }

        internal static void DimensionsChanged(RectTransform r)
        {
            if (r.go != null && r.gameObject.activeInHierarchy)
                Walk(r.gameObject, g => { foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) if (g.activeInHierarchy) Send(b, "OnRectTransformDimensionsChange"); });
        }

        internal static void Destroy(Object o)
        {
            if (Object.Alive(o) && !doomed.Contains(o))
                doomed.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            // A Transform passed alone falls through every branch and is left as it is, with
            // nothing logged, where Unity refuses with an error.
            if (o is GameObject g)
            {
                g.dying = true;
                Refresh(g);
                Walk(g, x => { foreach (var b in x.components.OfType<MonoBehaviour>().ToArray()) if (b.awoken) Send(b, "OnDestroy"); });
                g.tf.parentTf?.children.Remove(g.tf);
                Walk(g, x => { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; });
            }
            else if (o is Component c && !(c is Transform))
            {
                var mb = c as MonoBehaviour;
                if (c is Behaviour b && b.enableSent)
                {
                    b.enableSent = false;
                    if (mb != null)
                        Send(mb, "OnDisable");
                }
                if (mb != null)
                {
                    StopCoroutines(mb, co => true);
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(o is Component))
                o.destroyed = true;
        }

        internal static void KeepOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.gameObject;
            if (!Object.Alive(g))
                return;
            // A child object moves its whole root hierarchy to the kept scene, where Unity warns
            // that DontDestroyOnLoad only works for root objects.
            g = g.transform.root.gameObject;
            g.scene = kept;
            Refresh(g);
        }

        // ---- messages ----

        // The most derived method of that name and argument count, whatever its access.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var m))
                return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return methods[key] = m;
        }

        // Calls the message on the behaviour if it has it; an exception is logged, as Unity does.
        internal static object Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Length);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Write(LogType.Exception, e.InnerException);
                return null;
            }
        }

        static void Message(string name, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (b.enableSent && !b.destroyed && (b.started || name != "Update" && name != "LateUpdate"))
                    Send(b, name, args);
        }

        // ---- coroutines ----

        internal static UnityEngine.Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                Write(LogType.Error, "Coroutine couldn't be started on '" + owner.name + "': " + (routine == null ? "routine is null" : "the game object is inactive"));
                return null;
            }
            var co = new UnityEngine.Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<UnityEngine.Coroutine, bool> which)
        {
            foreach (var co in coroutines)
                if (co.owner == owner && which(co))
                    co.done = true;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Advance(UnityEngine.Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    foreach (var waiting in coroutines.ToArray())
                        if (!waiting.done && waiting.wait == co)
                            Advance(waiting);
                    return;
                }
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Write(LogType.Exception, e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = top.Current;
                co.frame = co.wait is WaitForEndOfFrame && !atEndOfFrame ? FrameCount - 1 : FrameCount;
                co.since = Time.now;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && (co.wait is WaitForEndOfFrame) == atEndOfFrame && Ready(co))
                    Advance(co);
        }

        static bool Ready(UnityEngine.Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds w:
                    // Accepts game time up to 1e-4 seconds short of the wait, where Unity waits
                    // the full time.
                    return FrameCount > co.frame && Time.now >= co.since + w.seconds - 1e-4;
                case UnityEngine.Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return FrameCount > co.frame;
            }
        }

        // ---- scenes ----

        internal static AsyncOperation QueueScene(string name, bool load)
        {
            var op = new AsyncOperation();
            sceneOps.Add((name, load, op));
            return op;
        }

        static void BuildScene(string name, bool makeActive)
        {
            if (!sceneBuilders.TryGetValue(name, out var builder))
            {
                Write(LogType.Error, "Scene '" + name + "' couldn't be loaded: no builder is registered for it");
                return;
            }
            var scene = new SceneData { name = name };
            Scenes.Add(scene);
            Build(scene, () => { builder(); return null; });
            if (makeActive)
                ActiveScene = scene;
            scene.live = true;
            foreach (var g in Roots(scene))
                Refresh(g);
        }

        static void UnloadScene(string name)
        {
            var scene = Scenes.Find(s => s.name == name);
            if (scene == null)
            {
                Write(LogType.Error, "Scene '" + name + "' is not loaded");
                return;
            }
            foreach (var g in Roots(scene))
                DestroyNow(g);
            Scenes.Remove(scene);
            scene.live = false;
            if (ActiveScene == scene && Scenes.Count > 0)
                SceneManager.SetActiveScene(new Scene { data = Scenes[Scenes.Count - 1] });
        }

        static GameObject[] Roots(SceneData scene)
        {
            return objects.Where(g => !g.destroyed && g.scene == scene && g.tf.parentTf == null).ToArray();
        }

        // Runs a builder with its new objects put in that scene, then gives their empty serialized fields blanks.
        static GameObject Build(SceneData scene, Func<GameObject> builder)
        {
            var saved = (building, made);
            building = scene;
            made = new List<GameObject>();
            var list = made;
            try
            {
                var root = builder();
                FillBlanks(list);
                return root;
            }
            finally
            {
                (building, made) = saved;
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var saved = building;
            building = limbo;
            var root = CopyTree(source, map);
            building = saved;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map, 0);
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.tf.parentTf = parent;
                parent.children.Add(root.tf);
            }
            else
            {
                root.scene = building ?? ActiveScene;
                if (!placed)
                {
                    root.tf.position = source.transform.position;
                    root.tf.rotation = source.transform.rotation;
                }
            }
            if (placed)
            {
                root.tf.position = position.Value;
                root.tf.rotation = rotation.Value;
            }
            Refresh(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag };
            g.SetActive(source.activeSelf);
            map[source] = g;
            foreach (var c in source.components)
            {
                var copy = c is RectTransform ? g.AddComponent<RectTransform>() : c is Transform ? g.tf : (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Transform t)
                    g.tf.CopyFrom(t);
                else
                    Attach(g, copy);
                if (c is Behaviour b)
                    ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in source.tf.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.tf.parentTf = g.tf;
                g.tf.children.Add(cg.tf);
            }
            return g;
        }

        static readonly object Skip = new object();
        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        // The fields Unity would serialize: the game's public or [SerializeField] fields; every field of a stand-in type.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (coreTypes.Contains(t))
                    continue;
                bool stub = t.Assembly == typeof(Host).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (stub || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                        yield return f;
            }
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                var v = CopyValue(f.GetValue(source), map, depth);
                if (v != Skip)
                    f.SetValue(target, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (IsList(t))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v)
                    r.Add(CopyValue(e, map, depth));
                return r;
            }
            if (IsSerializable(t) && depth < 10)
            {
                var r = Activator.CreateInstance(t, true);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return Skip;
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsSerializable(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && !t.FullName.StartsWith("System.") && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
        }

        // ---- blank art ----

        static void FillBlanks(List<GameObject> list)
        {
            var work = new Queue<Component>(list.Where(g => !g.destroyed).SelectMany(g => g.components).ToArray());
            while (work.Count > 0)
            {
                var c = work.Dequeue();
                FillFields(c, c.gameObject, work, 0);
            }
        }

        static void FillFields(object target, GameObject owner, Queue<Component> work, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
                if (f.DeclaringType.Assembly != typeof(Host).Assembly && f.GetValue(target) == null)
                {
                    var v = Blank(f.FieldType, f.Name, owner, work, depth);
                    if (v != null)
                        f.SetValue(target, v);
                }
        }

        // A placeholder for an empty serialized field, as Unity's loader leaves it: a child with a widget, an empty asset or value.
        static object Blank(Type t, string name, GameObject owner, Queue<Component> work, int depth)
        {
            // Strings, arrays, lists and serializable classes become empty values as in Unity; but
            // where Unity leaves an unassigned GameObject, widget component or asset reference
            // null, this makes a new GameObject, a child holding the component, or an empty asset.
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t))
                return Activator.CreateInstance(t);
            if (t == typeof(GameObject))
            {
                var saved = building;
                building = limbo;
                var prefab = new GameObject(name);
                building = saved;
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract || !IsWidget(t))
                    return null;
                var child = new GameObject(name);
                child.tf.parentTf = owner.tf;
                owner.tf.children.Add(child.tf);
                var c = t == typeof(Transform) ? child.tf : child.AddComponent(t);
                foreach (var x in child.components)
                    work.Enqueue(x);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(t))
                    return null;
                var asset = NewAsset(t);
                asset.name = name;
                return asset;
            }
            if (IsSerializable(t) && depth < 7)
            {
                var value = Activator.CreateInstance(t, true);
                FillFields(value, owner, work, depth + 1);
                return value;
            }
            return null;
        }

        // An empty asset of that type, made without a constructor when it has no parameterless one.
        static Object NewAsset(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? (Object)Activator.CreateInstance(t, true) : (Object)RuntimeHelpers.GetUninitializedObject(t);
        }

        // An engine widget: a stand-in component type, or a game class built on one (not on MonoBehaviour itself).
        static bool IsWidget(Type t)
        {
            while (t.Assembly != typeof(Host).Assembly)
                t = t.BaseType;
            return t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component);
        }

        // ---- Resources ----

        // Loads an asset: a registered prefab, a text asset, an object filled from a JSON file of its fields, or blank art.
        internal static Object LoadAsset(string path, Type type)
        {
            var key = path + "|" + type.FullName;
            if (assets.TryGetValue(key, out var cached))
                return cached;
            Object asset = null;
            var file = FindFile(path);
            if (prefabBuilders.TryGetValue(path, out var builder))
            {
                if (!prefabs.TryGetValue(path, out var root))
                    prefabs[path] = root = Build(limbo, builder);
                asset = type.IsAssignableFrom(typeof(GameObject)) ? root : typeof(Component).IsAssignableFrom(type) ? root.GetComponent(type) : null;
            }
            else if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                asset = new TextAsset(File.ReadAllText(file));
            else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract)
                asset = null;
            else if (file != null)
                asset = (Object)ReadJson(JsonDocument.Parse(File.ReadAllText(file)).RootElement, type);
            else if (!typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(TextAsset))
                asset = NewAsset(type);
            if (asset is TextAsset || asset != null && !(asset is GameObject) && !(asset is Component))
                asset.name = Path.GetFileName(path);
            return assets[key] = asset;
        }

        static string FindFile(string path)
        {
            var dir = Path.Combine(DataFolder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
                return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        // The resource paths directly in a folder: its files (without extension) and registered prefabs.
        internal static IEnumerable<string> AssetPaths(string folder)
        {
            var dir = Path.Combine(DataFolder, folder);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir).Select(f => folder + "/" + Path.GetFileNameWithoutExtension(f)) : new string[0];
            return files.Concat(prefabBuilders.Keys.Where(k => Path.GetDirectoryName(k) == folder))
                .Distinct().OrderBy(p => p, StringComparer.Ordinal);
        }

        // A value of that type from JSON, with objects filled field by field (serialized fields, by name).
        static object ReadJson(JsonElement e, Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) && e.ValueKind == JsonValueKind.String)
                return LoadAsset(e.GetString(), t); // an asset field holds the asset's resource path
            if (e.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(t) && e.ValueKind != JsonValueKind.Object)
                return null;
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => ReadJson(x, et)).ToArray();
                var array = Array.CreateInstance(et, items.Length);
                Array.Copy(items, array, items.Length);
                return t.IsArray ? array : Activator.CreateInstance(t, array);
            }
            if (t.IsEnum && e.ValueKind == JsonValueKind.String)
                return Enum.Parse(t, e.GetString());
            if (e.ValueKind != JsonValueKind.Object)
                return JsonSerializer.Deserialize(e.GetRawText(), t);
            var value = Activator.CreateInstance(t, true);
            var fields = SerializedFields(t).ToArray();
            foreach (var p in e.EnumerateObject())
            {
                var f = fields.FirstOrDefault(x => x.Name == p.Name || x.Name == "<" + p.Name + ">k__BackingField");
                if (f != null)
                    f.SetValue(value, ReadJson(p.Value, f.FieldType));
            }
            return value;
        }
    }
}
