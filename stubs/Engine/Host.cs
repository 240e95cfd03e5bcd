// Stand-in for the engine's (UnityEngine's) player loop, scene loading and asset database. The host
// (the example, or a test) registers scenes and assets, loads a first scene and runs game time in
// fixed steps; each step runs the scripts' lifecycle methods, which it finds by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const double Step = 0.02;
        internal static int frame;
        internal static string sceneToLoad;
        internal static readonly List<GameObject> destroys = new List<GameObject>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string currentScene;
        static int building;
        static bool makingAsset;

        internal static double time => frame * Step;

        /// <summary>
        /// The root objects of the loaded scene, those kept across loads left out.
        /// </summary>
        public static IEnumerable<GameObject> SceneRoots => objects.Where(go => go.transform.parent == null && !go.kept).ToList();

        /// <summary>
        /// Starts afresh: every object is destroyed without callbacks, and the stand-ins are set
        /// back as they start.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.Concat(assets.Values.OfType<GameObject>()).ToList())
                Kill(go, false);
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            scenes.Clear();
            assets.Clear();
            frame = 0;
            sceneToLoad = currentScene = null;
            Screen.orientation = ScreenOrientation.Unknown;
            Input.touchCount = 0;
            Application.platform = Application.native;
            LeanTween.Reset();
            Firebase.Analytics.FirebaseAnalytics.Reset();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// What make builds stands outside every scene: it never wakes and is never found.
        /// </summary>
        public static void RegisterAsset(string path, Func<Object> make)
        {
            makingAsset = true;
            try
            {
                assets[path] = make();
            }
            finally
            {
                makingAsset = false;
            }
        }

        internal static Object Asset(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        /// <summary>
        /// Destroys the objects not kept across loads, builds the named scene, then wakes its objects.
        /// </summary>
        public static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it isn't there");
                return;
            }
            foreach (var go in objects.Where(go => go.transform.parent == null && !go.kept).ToList())
                Kill(go, true);
            currentScene = name;
            int first = objects.Count;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (var go in objects.Skip(first).Where(go => go.transform.parent == null).ToList())
                if (go.activeSelf)
                    Switched(go, true);
        }

        internal static void Unload(string name)
        {
            foreach (var go in objects.Where(go => go.transform.parent == null && !go.kept && go.scene == name))
                destroys.Add(go);
        }

        public static void Run(double seconds)
        {
            // Seconds become whole steps of 0.02 by rounding, so 0.1 runs 5 frames and 0.01 runs
            // none, since 0.5 rounds to the even 0. Game time moves only here, never with the real
            // clock as in Unity.
            for (int steps = (int)Math.Round(seconds / Step); steps > 0; steps--)
                Frame();
        }

        static void Frame()
        {
            frame++;
            var behaviours = Live().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.started && Active(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Each step is one frame and one fixed step at once, so FixedUpdate runs exactly once
            // before each Update; in Unity the number of FixedUpdate calls per frame varies with
            // frame time.
            foreach (var b in behaviours.Where(Active))
                Call(b, "FixedUpdate");
            foreach (var b in behaviours.Where(Active))
                Call(b, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && c.Due)
                    c.Advance();
            coroutines.RemoveAll(c => c.done);
            LeanTween.Tick();
            // A tap set by the host lasts a single frame, because touchCount is cleared after the
            // scripts run; Unity keeps a touch counted for as long as it is held.
            Input.touchCount = 0;
            while (destroys.Count > 0)
            {
                var go = destroys[0];
                destroys.RemoveAt(0);
                Kill(go, true);
            }
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }
        }

        static bool Active(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        internal static List<GameObject> Live() => objects.Where(go => go.activeInHierarchy).ToList();

        internal static void Created(GameObject go)
        {
            go.asset = makingAsset;
            go.scene = currentScene;
            if (!makingAsset)
                objects.Add(go);
        }

        internal static void Added(Component component)
        {
            if (building == 0 && !component.gameObject.asset && component.gameObject.activeInHierarchy && component is MonoBehaviour b)
                Wake(b);
        }

        /// <summary>
        /// The object went active or inactive in the hierarchy: its behaviours and those of its
        /// active children wake and enable, or disable and lose their coroutines.
        /// </summary>
        internal static void Switched(GameObject go, bool on)
        {
            if (building > 0 || go.asset)
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (on)
                    Wake(b);
                else if (b.awoken && b.enabled)
                {
                    Call(b, "OnDisable");
                    coroutines.ForEach(c => c.done |= ReferenceEquals(c.owner, b));
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Switched(child.gameObject, on);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled)
                Call(b, "OnEnable");
        }

        static void Kill(GameObject go, bool notify)
        {
            if (go.destroyed)
                return;
            if (notify)
            {
                if (go.activeInHierarchy)
                    Switched(go, false);
                foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.awoken))
                    Call(b, "OnDestroy");
            }
            foreach (var c in go.GetComponentsInChildren<Component>(true))
            {
                c.destroyed = c.gameObject.destroyed = true;
                objects.Remove(c.gameObject);
            }
            go.transform.parent = null;
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var copies = new Dictionary<Object, Object>();
            GameObject copy;
            building++;
            try
            {
                copy = Copy(original, copies);
                copy.transform.parent = parent;
                foreach (var pair in copies)
                    CopyFields(pair.Key, pair.Value, copies);
            }
            finally
            {
                building--;
            }
            if (building == 0 && copy.activeInHierarchy)
                Switched(copy, true);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            var t = copy.transform;
            t.localPosition = original.transform.localPosition;
            t.localRotation = original.transform.localRotation;
            t.localScale = original.transform.localScale;
            copies[original.transform] = t;
            foreach (var c in original.components.Where(c => !(c is Transform)))
                copies[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copies).transform.parent = t;
            copies[original] = copy;
            return copy;
        }

        /// <summary>
        /// Copies the public and [SerializeField] fields of the scripts; a reference into the copied
        /// hierarchy points at its copy.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
        {
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
            // Fields are copied only from types outside this stub's assembly. Of the engine's own
            // components, then, only the Transform's position, rotation and scale and
            // Behaviour.enabled carry over, whereas Unity's Instantiate copies each component's
            // serialized state.
            for (var type = from.GetType(); type.Assembly != typeof(Host).Assembly; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        var value = f.GetValue(from);
                        f.SetValue(to, value is Object o && copies.TryGetValue(o, out var copy) ? copy : value);
                    }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        static void Call(MonoBehaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out var method))
            {
                for (var type = b.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(b.GetType(), name)] = method;
            }
            if (method != null)
                Try(() => method.Invoke(b, null));
        }

        /// <summary>
        /// An exception thrown by a script goes to standard error, and the game goes on.
        /// </summary>
        internal static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException : e);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int since;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>
        /// WaitForSeconds waits for game time and WaitUntil polls its predicate each frame. Any
        /// other yielded value, a yielded Coroutine included, waits exactly one frame, while Unity
        /// waits for a yielded coroutine to finish.
        /// </summary>
        internal bool Due => routine.Current switch
        {
            WaitForSeconds _ => Host.time >= until - 1e-6,
            WaitUntil wait => wait.predicate(),
            _ => Host.frame > since,
        };

        internal void Advance()
        {
            done = true;
            Host.Try(() => done = !routine.MoveNext());
            since = Host.frame;
            if (!done && routine.Current is WaitForSeconds wait)
                until = Host.time + wait.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
