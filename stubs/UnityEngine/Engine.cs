// Stand-in for the Unity engine's player loop, the part that the host (play, or a test) drives: the scene's
// objects, their life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, called by name
// as Unity does), Instantiate and Destroy, and one frame at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame here covers exactly this much play time, 1/30 s, so Run(1) steps 30 frames;
        /// a Unity frame instead lasts as long as the device takes to draw it.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Action> later = new List<Action>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool building;

        /// <summary>Exceptions thrown by scripts; each is printed and the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>The scene's objects and the kept ones, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Takes an object (and its children) out of the scene: a prefab that Instantiate copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var t in Tree(go.transform)) { t.gameObject.inWorld = false; objects.Remove(t.gameObject); }
            return go;
        }

        /// <summary>Runs frames for the given seconds of play.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Step();
        }

        /// <summary>One frame; events (the host's UI input) are handled after the Start calls, before Update.</summary>
        public static void Step(Action events = null)
        {
            // deltaTime comes from the fixed frame time scaled by timeScale, so a timeScale of 0.5
            // gives 1/60 s per frame, unlike Unity, where deltaTime measures the real frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            var answers = later.ToArray();
            later.Clear();
            foreach (var a in answers) a();

            foreach (var b in Behaviours())
            {
                if (b.Alive && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (Time.timeScale > 0) Physics.Step();
            events?.Invoke();
            var running = Behaviours().Where(b => b.started).ToList();
            foreach (var b in running) if (b.Alive && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var a in running.OfType<Animator>()) if (a.Alive && a.isActiveAndEnabled) a.Step();
            foreach (var b in running) if (b.Alive && b.isActiveAndEnabled) Call(b, "LateUpdate");

            var dead = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (var o in dead) DestroyNow(o);
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Destroys every object, kept ones too, and clears what the last run left: a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            later.Clear();
            toDestroy.Clear();
            errors.Clear();
            Physics.Clear();
            Input.Clear();
            Time.timeScale = 1;
        }

        internal static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.children.ToArray().SelectMany(Tree));

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in objects.ToArray())
                foreach (var c in go.components)
                    if (c is Behaviour b) list.Add(b);
            return list;
        }

        internal static void Wake(GameObject go)
        {
            if (building || !go.inWorld || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is not Behaviour b || !go.activeInHierarchy) continue;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (b.enabled && !b.onEnabled && go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
            }
            foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        static void Sleep(GameObject go)
        {
            foreach (var t in Tree(go.transform))
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToArray())
                    if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (building || !go.inWorld) return;
            bool now = go.activeInHierarchy;
            if (now && !was) Wake(go);
            if (was && !now) Sleep(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || !b.gameObject.inWorld || !b.gameObject.activeInHierarchy) return;
            if (b.enabled)
            {
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (!b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
            }
            else if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
        }

        internal static void DestroyLater(Object obj)
        {
            // Destroying any component other than the Transform here destroys its whole GameObject
            // at the end of the frame, unlike Unity, where Destroy on a component removes only
            // that component.
            if (obj is Component c && obj is not Transform) obj = c.gameObject;
            toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null || go.destroyed) return;
            foreach (var t in Tree(go.transform))
            {
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToArray())
                {
                    if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                }
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        /// <summary>Builds the scene through its builder (no life cycle calls meanwhile), then wakes it.</summary>
        internal static void Build(Action builder)
        {
            foreach (var go in objects.Where(o => !o.transform.root.gameObject.kept).ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            Physics.Clear();
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) Wake(go);
        }

        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            object Map(object o) => o != null && map.TryGetValue(o, out var m) ? m : o;
            foreach (var c in map.Values.OfType<Component>().Where(c => c is not Transform).ToArray())
            {
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        if (v is Object) f.SetValue(c, Map(v));
                        else if (v is Array a)
                        {
                            var n = (Array)a.Clone();
                            for (int i = 0; i < n.Length; i++) n.SetValue(Map(n.GetValue(i)), i);
                            f.SetValue(c, n);
                        }
                        else if (v is System.Collections.IList l && v.GetType().IsGenericType)
                        {
                            var n = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                            foreach (var item in l) n.Add(Map(item));
                            f.SetValue(c, n);
                        }
                    }
                }
                c.Cloned(Map);
            }
            Wake(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            if (!src.activeSelf) { bool b = building; building = true; dst.SetActive(false); building = b; }
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform r) ((RectTransform)dst.transform).sizeDelta = r.sizeDelta;
            if (parent != null) { dst.transform.parentField = parent; parent.children.Add(dst.transform); }
            foreach (var c in src.components.Where(c => c is not Transform))
            {
                var copy = c.Copy();
                copy.gameObject = dst;
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        /// <summary>Calls a script's method by name, with the argument when the method takes one.</summary>
        internal static void Call(Component target, string name, object arg = null)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name, arg != null), out var m))
            {
                // an overload that takes the argument when there is one, else one without
                for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                         .OrderBy(x => x.GetParameters().Length == (arg != null ? 1 : 0) ? 0 : 1).FirstOrDefault();
                methods[(type, name, arg != null)] = m;
            }
            if (m == null) return;
            var ps = m.GetParameters();
            var args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0]) };
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Console.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({type.Name}.{name})");
            }
        }

        static object Convert(object arg, ParameterInfo p)
        {
            var t = p.ParameterType;
            if (arg == null) return p.HasDefaultValue ? p.DefaultValue : (t.IsValueType ? Activator.CreateInstance(t) : null);
            if (arg is string s && t != typeof(string))
                return t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            return arg;
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToArray()) Call(c, name, arg);
        }
    }

    public static class Time
    {
        /// <summary>
        /// These are writable fields here, where Unity's Time.deltaTime is read-only; Engine.Step
        /// overwrites deltaTime at the start of every frame, so a value a script sets lasts only
        /// until the next frame.
        /// </summary>
        public static float deltaTime = Engine.FrameTime;
        public static float timeScale = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "", pending;

        /// <summary>The host's builder for a scene the scripts load by name.</summary>
        public static void Register(string sceneName, Action builder) => builders[sceneName] = builder;

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            if (!builders.TryGetValue(name, out var builder))
            {
                // An unknown scene is written to the log with Debug.Log and the current scene
                // stays, where Unity reports the failed load as an error.
                Debug.Log($"Scene '{name}' couldn't be loaded: no builder for it");
                return;
            }
            active = name;
            Engine.Build(builder);
        }
    }
}
