// Stand-in for the Unity player's part: it registers scene builders, loads scenes, runs the
// object lifecycle on a 0.02 s frame clock, clones prefabs, holds resources and feeds input.
// Not Unity API: the example and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;
        const string Kept = "DontDestroyOnLoad";
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> scenes = new List<string>();
        static readonly List<(string scene, int mode)> pending = new List<(string, int)>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene, building;
        static bool inPrefab;

        public static int frameCount { get; private set; }
        public static bool QuitCalled { get; internal set; }
        public static readonly List<Exception> Errors = new List<Exception>();
        public static Selectable Selected => Selectable.current;
        public static IEnumerable<string> Scenes => scenes.Concat(objects.Any(o => o.scene == Kept) ? new[] { Kept } : new string[0]);

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary> Runs the [RuntimeInitializeOnLoadMethod] methods, then loads the first scene. </summary>
        public static void Start(string firstScene)
        {
            var inits = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityStubs"))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
            foreach (var m in inits)
                m.Invoke(null, null);
            Load(firstScene, 0);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitCalled; i--)
                Frame();
        }

        /// <summary> Sets serialized fields by name, as the inspector does: name, value, name, value... </summary>
        public static T Set<T>(T target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                var name = (string)namesAndValues[i];
                var value = namesAndValues[i + 1];
                FieldInfo f = null;
                for (var t = target.GetType(); f == null && t != null; t = t.BaseType)
                    f = t.GetField(name, All);
                if (f == null)
                    throw new MissingFieldException(target.GetType().Name, name);
                f.SetValue(target, f.FieldType.IsPrimitive && value is IConvertible ? Convert.ChangeType(value, f.FieldType) : value);
            }
            return target;
        }

        /// <summary> An object in no scene that never wakes; Instantiate deep-clones it. </summary>
        public static GameObject Prefab(string name, Action<GameObject> fill)
        {
            inPrefab = true;
            try
            {
                var prefab = new GameObject(name);
                fill(prefab);
                return prefab;
            }
            finally
            {
                inPrefab = false;
            }
        }

        public static void AddResource(string path, Object asset) => resources[path] = asset;

        /// <summary> A button action is a press then a release; other actions carry their value. </summary>
        public static void Send(InputDevice device, string action, object value = null)
        {
            if (value != null)
            {
                PlayerInput.Route(device, action, value);
                return;
            }
            PlayerInput.Route(device, action, 1f);
            PlayerInput.Route(device, action, 0f);
        }

        /// <summary> The key reads as pressed during the next frame. </summary>
        public static void PressKey(KeyControl key) => key.pressFrame = frameCount + 1;

        public static void Seed(int seed) => Random.InitState(seed);

        public static List<GameObject> Roots(string scene) =>
            objects.Where(o => o.tf.parentTf == null && o.scene == scene && !o.destroyed).ToList();

        /// <summary> Destroys every object and forgets scenes, resources and tweens. </summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(o => o.tf.parentTf == null).ToList())
                DestroyNow(g);
            objects.Clear();
            resources.Clear();
            builders.Clear();
            scenes.Clear();
            pending.Clear();
            doomed.Clear();
            Errors.Clear();
            DOTween.Clear();
            activeScene = building = null;
            Selectable.current = null;
            QuitCalled = false;
        }

        static void Frame()
        {
            frameCount++;
            var ops = pending.ToArray();
            pending.Clear();
            foreach (var (scene, mode) in ops)
                Load(scene, mode);
            foreach (var b in Live<Behaviour>(false).Where(b => b.awoken && b.enabled && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Each frame runs FixedUpdate exactly once, then Update once. Unity can run
            // FixedUpdate zero or several times in one frame.
            Each("FixedUpdate");
            foreach (var rb in Live<Rigidbody>(false).Where(r => !r.isKinematic))
                rb.go.tf.position += rb.velocity * FrameTime;
            Each("Update");
            DOTween.Step(FrameTime);
            foreach (var source in Live<AudioSource>(false))
                source.Advance(FrameTime);
            foreach (var g in doomed.ToArray().Where(g => !g.destroyed))
                DestroyNow(g);
            doomed.Clear();
        }

        static void Each(string message)
        {
            foreach (var b in Live<Behaviour>(false).Where(b => b.enabled && b.started))
                Call(b, message);
        }

        /// <summary> Components of active objects in loaded scenes, in creation order. </summary>
        internal static IEnumerable<T> Live<T>(bool withDoomed)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.root.scene != null && g.activeInHierarchy && (withDoomed || !g.pendingDestroy))
                    foreach (var c in g.components.ToArray())
                        if (c is T t && !c.destroyed)
                            yield return t;
        }

        internal static void Queue(string scene, int mode) => pending.Add((scene, mode));

        /// <summary> mode 0: single, 1: additive, 2: unload. </summary>
        static void Load(string scene, int mode)
        {
            if (mode == 2)
            {
                Roots(scene).ForEach(DestroyNow);
                scenes.Remove(scene);
                return;
            }
            if (!builders.TryGetValue(scene, out var build))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded: it is not registered");
                return;
            }
            if (mode == 0)
            {
                objects.Where(o => o.tf.parentTf == null && o.scene != null && o.scene != Kept).ToList().ForEach(DestroyNow);
                scenes.Clear();
                activeScene = scene;
            }
            scenes.Add(scene);
            building = scene;
            try
            {
                build();
            }
            finally
            {
                building = null;
            }
            Roots(scene).ForEach(Sync);
        }

        internal static void Register(GameObject g)
        {
            g.scene = inPrefab ? null : building ?? activeScene;
            objects.Add(g);
        }

        /// <summary> Wakes (Awake, OnEnable) or disables the object and its children as their state asks. </summary>
        internal static void Sync(GameObject g)
        {
            if (building != null || g.root.scene == null || g.destroyed)
                return;
            foreach (var b in g.components.ToArray().OfType<Behaviour>())
            {
                if (!b.awoken && !b.destroyed && g.activeInHierarchy && !g.dying)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                Refresh(b);
            }
            foreach (var child in g.tf.children.ToArray())
                Sync(child.go);
        }

        internal static void Refresh(Behaviour b)
        {
            bool on = b.awoken && b.enabled && !b.destroyed && !b.go.dying && b.go.activeInHierarchy;
            if (on == b.enabledState)
                return;
            b.enabledState = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object obj)
        {
            // Unity's Object.Destroy also takes components and assets. This stub throws for
            // anything but a GameObject.
            var g = obj as GameObject ?? throw new NotSupportedException("Only GameObjects are destroyed here");
            if (g.destroyed || g.pendingDestroy)
                return;
            foreach (var o in Tree(g))
                o.pendingDestroy = true;
            doomed.Add(g);
        }

        static void DestroyNow(GameObject g)
        {
            var tree = Tree(g).ToList();
            tree.ForEach(o => o.dying = true);
            var behaviours = tree.SelectMany(o => o.components.OfType<Behaviour>()).ToList();
            behaviours.ForEach(Refresh);
            foreach (var b in behaviours.Where(b => b.awoken))
                Call(b, "OnDestroy");
            foreach (var o in tree)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
            g.tf.parentTf?.children.Remove(g.tf);
        }

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.tf.children.SelectMany(c => Tree(c.go)));

        internal static void Keep(Object target)
        {
            var g = target as GameObject ?? ((Component)target).go;
            g.root.scene = Kept;
        }

        internal static void Check(Object o)
        {
            if (o.destroyed)
                throw new MissingReferenceException("The object of type '" + o.GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        /// <summary> Calls a message method by name; an exception is logged and the game goes on, as in Unity. </summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(All).FirstOrDefault(x => x.Name == name);
                methods[key] = m;
            }
            try
            {
                m?.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary> Deep-clones the object's GameObject tree; references inside it point at the clone. </summary>
        internal static T Clone<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component))
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(All).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        f.SetValue(pair.Value, CloneValue(f.GetValue(pair.Key), map));
            Sync(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name + (parent == null ? "(Clone)" : ""), source.tf.GetType());
            g.tag = source.tag;
            g.layer = source.layer;
            g.active = source.active;
            map[source] = g;
            map[source.tf] = g.tf;
            foreach (var c in source.components.Where(c => c != source.tf))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(clone);
                map[c] = clone;
            }
            if (parent != null)
            {
                g.tf.parentTf = parent;
                parent.children.Add(g.tf);
            }
            foreach (var child in source.tf.children)
                CloneTree(child.go, g.tf, map);
            return g;
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var mapped):
                    return mapped;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        newList.Add(CloneValue(item, map));
                    return newList;
                default:
                    // Any other reference, such as an instance of a plain serializable class,
                    // stays shared between original and clone. Unity's Instantiate copies
                    // serialized fields of such classes by value.
                    return value;
            }
        }
    }
}
