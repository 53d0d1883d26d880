// Stand-in for Unity's player loop (scenes, Awake/Start/OnDisable, frames, coroutines, Invoke, tweens,
// deferred Destroy, Instantiate), plus the hooks a host uses to drive it: a plain replacement so the
// game's scripts run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Timed
        {
            internal readonly Object obj;
            internal readonly string method;
            internal readonly double at;
            internal readonly int frame;

            internal Timed(Object obj, string method, float delay)
            {
                this.obj = obj; this.method = method; at = now + delay; frame = frameCount + 1;
            }
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> pendingStarts = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timed> invokes = new List<Timed>();
        internal static readonly List<Timed> delayed = new List<Timed>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static double now;          // scaled game time
        internal static int frameCount;
        internal static bool building;       // inside a scene's build function: Awake waits for the scene pass
        internal static System.Random shake = new System.Random(1); // camera shake jitter, kept off the game's Random
        static int pendingLoad = -1;
        const double Eps = 1e-6;             // float time steps must not miss a due time by a rounding error

        // ---- host hooks ----

        public static int ActiveScene { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static IReadOnlyList<GameObject> Roots => roots.AsReadOnly();

        public static bool Pending => pendingStarts.Count > 0 || coroutines.Exists(c => !c.done) || tweens.Count > 0
            || invokes.Count > 0 || delayed.Count > 0 || toDestroy.Count > 0 || pendingLoad >= 0;

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        public static void RegisterResource(string path, Object obj)
        {
            resources[path] = obj;
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go is not null) MakeAsset(go);
        }

        public static void MakeAsset(GameObject go)
        {
            go = go.Root;
            roots.Remove(go);
            go.asset = true;
        }

        public static void LoadSceneNow(int buildIndex)
        {
            if (!scenes.TryGetValue(buildIndex, out var build))
                throw new ArgumentException("Scene with build index " + buildIndex + " is not registered");
            pendingLoad = -1;
            while (roots.Count > 0) DestroyNow(roots[0]);
            coroutines.Clear(); invokes.Clear(); delayed.Clear(); toDestroy.Clear(); pendingStarts.Clear();
            ActiveScene = buildIndex;
            building = true;
            try { build(); } finally { building = false; }
            foreach (var r in roots.ToArray()) Awaken(r);
        }

        /// <summary>
        /// A frame here never sends Update, LateUpdate or FixedUpdate to any component, unlike
        /// Unity's loop; it only starts queued components, then advances tweens, coroutines, Invoke
        /// calls and delayed destruction, and finally carries out a requested scene load.
        /// </summary>
        public static void Step(float dt)
        {
            now += dt * Time.timeScale;
            frameCount++;
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var c in batch)
                {
                    c.startQueued = false;
                    if (c.started || c.IsDead || !c.go.Live) continue; // an inactive one is queued again when activated
                    c.started = true;
                    Call(c, "Start");
                }
            }
            foreach (var t in tweens.ToArray()) if (t.Tick()) tweens.Remove(t);
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.IsDead || !c.owner.go.Live) c.done = true;
                else if (Due(c.at, c.frame)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (!Due(i.at, i.frame)) continue;
                invokes.Remove(i);
                if (i.obj && !Call((Component)i.obj, i.method))
                    Console.WriteLine("Trying to Invoke method: " + i.obj.GetType().Name + "." + i.method + " couldn't be called.");
            }
            foreach (var d in delayed.ToArray())
                if (Due(d.at, d.frame)) { delayed.Remove(d); toDestroy.Add(d.obj); }
            // end of frame
            while (toDestroy.Count > 0) { var o = toDestroy[0]; toDestroy.RemoveAt(0); DestroyNow(o); }
            if (pendingLoad >= 0) LoadSceneNow(pendingLoad);
        }

        public static float RunUntilIdle(float maxSeconds, float frame = 0.02f)
        {
            double run = 0;
            while (Pending && !QuitRequested && run < maxSeconds)
            {
                var before = now;
                Step(frame);
                run += now > before ? now - before : frame; // timeScale 0 still uses up the budget
            }
            return (float)run;
        }

        public static List<Component> FindActive(Type t)
        {
            var all = new List<Component>();
            foreach (var r in roots) all.AddRange(Walk(r));
            return all.FindAll(t.IsInstanceOfType);
        }

        public static List<T> FindActive<T>() => FindActive(typeof(T)).OfType<T>().ToList();

        public static bool Send(GameObject go, string method)
        {
            bool any = false;
            foreach (var c in go.comps.ToArray()) any |= Call(c, method);
            return any;
        }

        public static void Reset()
        {
            foreach (var r in roots) MarkDead(r);
            roots.Clear(); pendingStarts.Clear(); coroutines.Clear(); invokes.Clear(); delayed.Clear(); toDestroy.Clear();
            tweens.Clear(); scenes.Clear(); resources.Clear(); Errors.Clear();
            now = 0; frameCount = 0; building = false; pendingLoad = -1; ActiveScene = -1; QuitRequested = false;
            Time.timeScale = 1; Input.mousePosition = Vector3.zero; Screen.SetResolution(1920, 1080, true);
            shake = new System.Random(1);
        }

        // ---- internals used by the other stand-in classes ----

        internal static void RequestLoad(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex))
                throw new ArgumentException("Scene with build index " + buildIndex + " is not registered");
            pendingLoad = buildIndex;
        }

        static bool Due(double at, int frame) => frameCount >= frame && now + Eps >= at;

        public static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine("Exception: " + e);
            Errors.Add(e);
        }

        // Calls a parameterless method by name (any visibility, nearest declaration up the class chain).
        internal static bool Call(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                // Like Unity, an IEnumerator Start (or other message) runs as a coroutine.
                if (m.Invoke(c, null) is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        // Active-in-hierarchy components under g (g included), depth first.
        internal static List<Component> Walk(GameObject g)
        {
            var all = new List<Component>();
            Collect(g, all);
            return all;
        }

        static void Collect(GameObject g, List<Component> into)
        {
            if (!g.active || g.destroyed) return;
            into.AddRange(g.comps);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, into);
        }

        internal static void Awaken(GameObject g)
        {
            foreach (var c in Walk(g)) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (c is Transform || c.IsDead || !c.go.Live) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.started && !c.startQueued) { c.startQueued = true; pendingStarts.Add(c); }
        }

        // The components stop being active: their coroutines end, awake ones get OnDisable.
        internal static void Disable(List<Component> comps)
        {
            var set = new HashSet<Component>(comps, ReferenceEqualityComparer.Instance);
            foreach (var co in coroutines) if (set.Contains(co.owner)) co.done = true;
            foreach (var c in comps) if (c.awoken) Call(c, "OnDisable");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.go.Live)
            {
                Console.WriteLine("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; Report(e); return; }
            c.frame = frameCount + 1;
            // Only WaitForSeconds sets a due time; any other yielded value, a nested IEnumerator
            // or Coroutine included, resumes on the next frame, whereas Unity runs a yielded
            // IEnumerator as a nested coroutine and waits for it to finish.
            c.at = c.routine.Current is WaitForSeconds w ? now + w.seconds : 0;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            if (delay > 0) delayed.Add(new Timed(obj, null, delay));
            else toDestroy.Add(obj);
        }

        static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.IsDead) return;
            if (o is Transform t) o = t.go;
            if (o is GameObject g)
            {
                // Destruction sends only OnDisable to awoken components; OnDestroy is never called
                // here, whereas Unity calls it on destroyed scripts that were awoken.
                if (g.Live) Disable(Walk(g));
                if (g.transform.parentT is not null) g.transform.parentT.children.Remove(g.transform); else roots.Remove(g);
                MarkDead(g);
            }
            else if (o is Component c)
            {
                if (c.go.Live) Disable(new List<Component> { c });
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
            foreach (var co in coroutines) if (co.owner.IsDead) co.done = true;
        }

        static void MarkDead(GameObject g)
        {
            g.destroyed = true;
            foreach (var ch in g.transform.children) MarkDead(ch.gameObject);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var copy = original.RawClone();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var go = CopyTree(src, map);
            go.name = src.name + "(Clone)";
            foreach (var v in map.Values) if (v is Component c && !(c is Transform)) FixFields(c, map);
            if (parent is not null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            else
            {
                roots.Add(go);
                go.transform.localPosition = src.transform.position;
            }
            if (!building) Awaken(go);
            return original is GameObject ? go : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { active = src.active };
            g.transform.localPosition = src.transform.localPosition;
            g.transform.rotation = src.transform.rotation;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var k = (Component)c.RawClone();
                k.go = g; k.awoken = k.started = k.startQueued = false;
                g.comps.Add(k);
                map[c] = k;
            }
            foreach (var ch in src.transform.children)
            {
                var k = CopyTree(ch.gameObject, map).transform;
                k.parentT = g.transform;
                g.transform.children.Add(k);
            }
            return g;
        }

        // Every reference field of the clone (its class and bases, above Component) is re-pointed into the clone.
        static void FixFields(Component c, Dictionary<object, object> map)
        {
            var type = c.GetType();
            if (!fields.TryGetValue(type, out var fs))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fields[type] = fs = list.Where(f => !f.FieldType.IsValueType).ToArray();
            }
            // Every non-delegate reference field, private and unserialized ones included, ends up
            // holding the original's object or its clone, whereas Unity's Instantiate copies only
            // serialized fields and leaves the others at their initial values.
            foreach (var f in fs) f.SetValue(c, Remap(f.GetValue(c), map, true));
        }

        static object Remap(object v, Dictionary<object, object> map, bool copyCollections)
        {
            if (v == null || v is Delegate) return null;
            if (v is Object && map.TryGetValue(v, out var clone)) return clone;
            if (!copyCollections) return v;
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map, false), i);
                return n;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) n.Add(Remap(e, map, false));
                return n;
            }
            // Any other object, such as an instance of a plain serializable class, is shared with
            // the original, whereas Unity's Instantiate gives the clone its own copy.
            return v;
        }
    }
}
