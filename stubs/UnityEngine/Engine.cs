// Stand-in for the Unity player itself: the scene, the frame loop, coroutines, Invoke and the messages
// (Awake, OnEnable, Start, FixedUpdate, Update, OnDestroy), and the host's side that example/ and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public readonly Coroutine handle = new Coroutine();
            public Coroutine waitFor;
            public double until;
            public int steppedAt;
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double next, repeat;
        }

        /// <summary>
        /// Every frame advances the clock by exactly 1/60 s, however much real time passes, unlike
        /// Unity, where frame length follows the real clock.
        /// </summary>
        public const float FrameTime = 1f / 60, FixedTime = 0.02f;

        internal static bool loaded;
        internal static double now, fixedNow;
        internal static int frame;
        internal static Vector2? touch, queuedTouch;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), queuedKeys = new HashSet<KeyCode>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<FieldInfo, object> statics;

        /// <summary>Whether the device has a network (Application.internetReachability); web requests fail without it.</summary>
        public static bool Online = true;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions thrown by the game's code; the engine prints each and goes on, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Loads a scene built in code: Awake and OnEnable on each component of its active objects.</summary>
        public static void Load(params GameObject[] roots)
        {
            statics = statics ?? typeof(Engine).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters && t != typeof(Engine) && t.DeclaringType != typeof(Engine))
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && !f.IsLiteral)
                .ToDictionary(f => f, f => f.GetValue(null));
            loaded = true;
            foreach (GameObject root in roots)
                Mark(root);
            foreach (GameObject root in roots)
                if (root.activeInHierarchy)
                    WakeTree(root);
        }

        /// <summary>Starts afresh, as a new launch of the app: the old scene is destroyed and the statics are as they were at the first load.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            tickers.Clear();
            destroyQueue.Clear();
            keys.Clear();
            queuedKeys.Clear();
            Exceptions.Clear();
            touch = queuedTouch = null;
            now = fixedNow = 0;
            frame = 0;
            loaded = QuitRequested = false;
            Online = true;
            if (statics != null)
                foreach (KeyValuePair<FieldInfo, object> s in statics)
                    s.Key.SetValue(null, s.Value);
        }

        /// <summary>Runs frames until this much game time has passed, or the game quits.</summary>
        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now < end - 1e-6 && !QuitRequested)
                Frame();
        }

        /// <summary>Queues a touch at this screen point for the next frame.</summary>
        public static void Touch(Vector2 screenPoint)
        {
            queuedTouch = screenPoint;
        }

        /// <summary>Queues a key press for the next frame.</summary>
        public static void Key(KeyCode key)
        {
            queuedKeys.Add(key);
        }

        /// <summary>The scene's active objects, in scene order.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            return objects.Where(g => g.transform.parent == null).ToList().SelectMany(Walk);
        }

        public static IEnumerable<GameObject> Find(string name)
        {
            return Objects().Where(g => g.name == name);
        }

        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (!g.activeSelf || g.destroyed)
                return Enumerable.Empty<GameObject>();
            return new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Walk(c.gameObject)));
        }

        /// <summary>A tween or any other per-frame work: called each frame after Invoke until it returns false.</summary>
        public static void AddTicker(Func<bool> tick)
        {
            tickers.Add(tick);
        }

        public static void Frame()
        {
            touch = queuedTouch;
            queuedTouch = null;
            keys.Clear();
            keys.UnionWith(queuedKeys);
            queuedKeys.Clear();
            now += FrameTime;
            frame++;

            foreach (MonoBehaviour b in behaviours.ToList())
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator start)
                        StartCoroutine(b, start);
                }
            while (fixedNow + FixedTime <= now + 1e-6)
            {
                fixedNow += FixedTime;
                foreach (MonoBehaviour b in behaviours.ToList())
                    if (Live(b) && b.started)
                        Call(b, "FixedUpdate");
            }
            // Frame sends no LateUpdate, OnGUI or physics messages; Unity sends LateUpdate after
            // every Update pass.
            foreach (MonoBehaviour b in behaviours.ToList())
                if (Live(b) && b.started)
                    Call(b, "Update");

            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && r.steppedAt < frame && r.until <= now + 1e-6 && (r.waitFor == null || r.waitFor.done))
                {
                    r.waitFor = null;
                    Step(r);
                }

            foreach (Invocation i in invokes.ToList())
                if (invokes.Contains(i) && i.next <= now + 1e-6 && i.owner.gameObject.activeInHierarchy)
                {
                    if (i.repeat < 0)
                        invokes.Remove(i);
                    else
                        i.next += Math.Max(i.repeat, FrameTime);
                    Call(i.owner, i.method);
                }

            foreach (Func<bool> tick in tickers.ToList())
            {
                bool more;
                try
                {
                    more = tick();
                }
                catch (Exception e)
                {
                    Report(e);
                    more = false;
                }
                if (!more)
                    tickers.Remove(tick);
            }

            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                batch.ForEach(DestroyNow);
            }
            touch = null;
            keys.Clear();
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform)
                    DestroyNow(child.gameObject);
                g.components.ToList().ForEach(DestroyNow);
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is MonoBehaviour b)
            {
                // Only OnDestroy is sent; Unity also sends OnDisable first to an enabled behaviour
                // on an active object.
                if (b.awoken)
                    Call(b, "OnDestroy");
                behaviours.Remove(b);
                routines.RemoveAll(r => r.owner == (object)b);
                invokes.RemoveAll(i => i.owner == (object)b);
            }
            o.destroyed = true;
        }

        internal static void Enter(GameObject go)
        {
            Mark(go);
            if (go.activeInHierarchy)
                WakeTree(go);
        }

        static void Mark(GameObject go)
        {
            if (!go.inScene)
            {
                go.inScene = true;
                objects.Add(go);
            }
            foreach (Transform child in go.transform)
                Mark(child.gameObject);
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool active = go.activeInHierarchy;
            if (!go.inScene || was == active)
                return;
            if (active)
                WakeTree(go);
            else
                SleepTree(go);
        }

        static void WakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (go.activeInHierarchy && !c.destroyed)
                    Wake(c);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    WakeTree(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b))
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                // The behaviours list keeps wake order, and that order sets the order of Start,
                // FixedUpdate and Update in every frame; Unity makes no such promise unless a
                // script execution order is set.
                behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.enabled && Live(b))
                Call(b, "OnEnable");
        }

        static void SleepTree(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                routines.RemoveAll(r => r.owner == (object)b);
                if (b.awoken && b.enabled)
                    Call(b, "OnDisable");
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    SleepTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        // Runs a coroutine to its next yield: null, WaitForSeconds, a Coroutine or a nested IEnumerator
        // (a WWW among them); anything else, a finished web request too, waits for the next frame.
        static void Step(Routine r)
        {
            r.steppedAt = frame;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    r.stack.Clear();
                    break;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds wait)
                {
                    r.until = now + wait.seconds;
                    return;
                }
                if (current is Coroutine c)
                {
                    if (c.done)
                        continue;
                    r.waitFor = c;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                // In Unity a WaitForEndOfFrame resumes later in the same frame, and a
                // WaitForFixedUpdate resumes after the next fixed step; here both wait for the
                // next frame's coroutine pass.
                return;
            }
            r.handle.done = true;
            routines.Remove(r);
        }

        /// <summary>Calls a message (private too) by name, with one argument where the method takes one.</summary>
        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null)
                return null;
            ParameterInfo[] ps = m.GetParameters();
            return Invoke(m, b, ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }
    }
}
