// Stand-in for Unity's core object model (UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour,
// coroutine handles, Time): a plain replacement so the game's scripts run without the engine.
// The frame loop and lifecycle calls live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public Object() { }

        internal virtual bool IsDead => destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.IsDead;

        // Like Unity: a destroyed object compares equal to null and converts to false. (Inside the stand-in,
        // engine bookkeeping uses `is null` so a destroyed object is still seen as an object.)
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (Dead(a) && Dead(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override int GetHashCode() => base.GetHashCode();

        internal Object RawClone() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
        public static Object Instantiate(Object original) => Engine.Clone(original, null);

        // Deferred to the end of the frame; with a delay, to the frame where the scaled delay has passed.
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0);
        public static void Destroy(Object obj, float delay) => Engine.QueueDestroy(obj, delay);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true;
        internal bool asset;

        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool sceneRoot)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            if (sceneRoot) Engine.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Root
        {
            get { var t = transform; while (t.parent is not null) t = t.parent; return t.gameObject; }
        }

        // Takes part in the game: alive, active in hierarchy and not an asset.
        internal bool Live => !destroyed && activeInHierarchy && !Root.asset;

        public void SetActive(bool value)
        {
            if (value == active) return;
            if (value)
            {
                active = true;
                if (!Engine.building) Engine.Awaken(this);
            }
            else
            {
                var was = Live ? Engine.Walk(this) : null;
                active = false;
                if (was != null) Engine.Disable(was);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (var c in Engine.Walk(this)) if (c is T t) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            comps.Add(c);
            if (!Engine.building) Engine.Awaken(c);
            return c;
        }
    }

    public class Component : Object
    {
        // Engine bookkeeping, reset on clones.
        internal GameObject go;
        internal bool awoken, started, startQueued;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;

        public override string name
        {
            get => go?.name;
            set { if (go is not null) go.name = value; }
        }

        internal override bool IsDead => destroyed || (go is not null && go.destroyed);

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    // Positions only: world position = parent world position + localPosition (no rotation or scale).
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; }
        public Transform parent => parentT;
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT is null ? value : value - parentT.position;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var world = position;
            var was = go.Live ? Engine.Walk(go) : null;
            if (parentT is not null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = parent;
            if (parent is not null) parent.children.Add(this); else if (!go.asset) Engine.roots.Add(go);
            if (worldPositionStays) position = world;
            if (was != null && !go.Live) Engine.Disable(was);
            else if (was == null && !Engine.building) Engine.Awaken(go);
        }
    }

    public class MonoBehaviour : Component
    {
        // Runs the iterator to its first yield at once; refused (with an error line) on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        // Calls the parameterless method of that name (any visibility) once the scaled delay has passed.
        public void Invoke(string methodName, float delay) => Engine.invokes.Add(new Engine.Timed(this, methodName, delay));
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double at;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)Engine.now;
    }
}
