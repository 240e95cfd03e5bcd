// Stand-in for the engine (UnityEngine): its objects, components, behaviours and transforms, only
// the members that the game's scripts call. Host.cs runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// As in the engine, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Takes effect at the end of the frame; only game objects are destroyed.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                Host.destroys.Add(go);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static Object Instantiate(Object original) => Host.Clone(original as GameObject, null);

        public static Object Instantiate(Object original, Transform parent) => Host.Clone(original as GameObject, parent);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live().SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, asset;
        internal string scene;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = Attach(new Transform());
            Host.Created(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Host.Switched(this, value);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            Host.Added(component);
            return component;
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Names are compared whole here, so a name containing a slash is never read as a path
        /// through the hierarchy, unlike Unity, where GameObject.Find treats the slashes as a path.
        /// </summary>
        public static GameObject Find(string name) => Host.Live().FirstOrDefault(go => go.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal float enabledAt = Time.time;

        public bool enabled
        {
            get => on;
            // In this stub, changing enabled only stores the flag and restarts enabledAt. Unity
            // would also call OnEnable or OnDisable on a MonoBehaviour when the value changes.
            set
            {
                if (value && !on)
                    enabledAt = Time.time;
                on = value;
            }
        }
    }

    /// <summary>
    /// The host finds a script's Awake, OnEnable, Start, FixedUpdate, Update, OnDisable and
    /// OnDestroy by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting the parent keeps the local values.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position, rotation and scale. This stub keeps
            // only the local values, so the object moves along with its new parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root => parent == null ? this : parent.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        Vector3 TransformPoint(Vector3 point)
        {
            var scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            var local = localPosition + localRotation * scaled;
            return parent == null ? local : parent.TransformPoint(local);
        }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }
    }
}
