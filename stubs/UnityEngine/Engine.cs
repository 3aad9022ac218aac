// Stand-in for Unity: the player loop that the Unity runtime would run. The example and the tests
// drive it: they register scenes and assets, set the input of the next frame and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static TextWriter Out = Console.Out;
        static string prefsPath = "playerprefs.txt";
        internal static bool building, makingPrefab, quit;
        internal static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static HashSet<Tuple<CircleCollider2D, CircleCollider2D>> touching = new HashSet<Tuple<CircleCollider2D, CircleCollider2D>>();
        static GameObject pressed;
        static int frame, requested = -1;
        static bool nextDown, nextUp, nextHeld;
        static Vector3 nextMouse;
        static KeyCode nextKey;

        public static string PrefsPath
        {
            get { return prefsPath; }
            set { prefsPath = value; PlayerPrefs.Reset(); }
        }

        public static bool Quitted { get { return quit; } }

        /// <summary>Forgets every scene, asset, object and setting, as a new start of the program.</summary>
        public static void Reset()
        {
            objects.Clear();
            scenes.Clear();
            assets.Clear();
            coroutines.Clear();
            doomed.Clear();
            touching.Clear();
            pressed = null;
            frame = 0;
            requested = -1;
            quit = nextDown = nextUp = nextHeld = false;
            nextKey = KeyCode.None;
            Input.down = Input.up = Input.held = false;
            Input.key = KeyCode.None;
            Time.time = 0;
            Time.timeScale = 1;
            PlayerPrefs.Reset();
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void Register(string path, params Object[] items)
        {
            if (!assets.ContainsKey(path))
                assets[path] = new List<Object>();
            assets[path].AddRange(items);
        }

        /// <summary>A GameObject outside the scene, as a prefab: it gets no messages until instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            makingPrefab = true;
            try { return new GameObject(name); }
            finally { makingPrefab = false; }
        }

        public static GameObject[] Objects() { return objects.ToArray(); }

        public static IEnumerable<KeyValuePair<string, int>> Values(Animator animator) { return animator.values; }

        internal static void Print(string line) { Out.WriteLine(line); }

        internal static void RequestScene(int index, string label)
        {
            if (index < 0 || index >= scenes.Count)
                Print("error scene " + label + " is not in the build");
            else
                requested = index;
        }

        internal static void RequestScene(string name)
        {
            RequestScene(scenes.FindIndex(s => s.Key == name), name);
        }

        /// <summary>Builds a scene at once, by build index or name; false when it is not in the build.</summary>
        public static bool LoadScene(string nameOrIndex)
        {
            int index = scenes.FindIndex(s => s.Key == nameOrIndex), number;
            if (index < 0 && int.TryParse(nameOrIndex, out number))
                index = number;
            if (index < 0 || index >= scenes.Count)
            {
                Print("error scene " + nameOrIndex + " is not in the build");
                return false;
            }
            Build(index);
            return true;
        }

        static void Build(int index)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.inScene = false;
            }
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            touching.Clear();
            pressed = null;
            requested = -1;
            Print("scene " + index + " " + scenes[index].Key);
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            foreach (GameObject go in Objects())
                if (go.activeInHierarchy)
                    AwakeComponents(go);
        }

        public static void MouseDown(float x, float y)
        {
            nextMouse = new Vector3(x, y, 0);
            nextDown = nextHeld = true;
        }

        public static void MouseMove(float x, float y)
        {
            nextMouse = new Vector3(x, y, 0);
        }

        public static void MouseUp(float x, float y)
        {
            nextMouse = new Vector3(x, y, 0);
            nextUp = true;
            nextHeld = false;
        }

        public static void KeyDown(KeyCode key) { nextKey = key; }

        /// <summary>Runs frames for this many seconds of real time, at least one.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < n && !quit; i++)
                Frame();
        }

        /// <summary>Runs one frame; ui, if given, runs where the UI's event system would, before Update.</summary>
        public static void Frame(Action ui = null)
        {
            if (quit)
                return;
            frame++;
            Time.time += Time.deltaTime;
            Input.mouse = nextMouse;
            Input.down = nextDown;
            Input.up = nextUp;
            Input.held = nextHeld;
            Input.key = nextKey;
            nextDown = nextUp = false;
            nextKey = KeyCode.None;

            foreach (MonoBehaviour b in Behaviours())
                if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    IEnumerator routine = Call(b, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(b, routine, "Start");
                }

            if (Input.down)
            {
                pressed = HitTest();
                Send(pressed, "OnMouseDown");
            }
            else if (Input.held)
                Send(pressed, "OnMouseDrag");
            if (Input.up)
            {
                Send(pressed, "OnMouseUp");
                pressed = null;
            }
            if (ui != null)
                ui();

            Physics();

            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, "Update");

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && frame >= co.resumeFrame && Time.time + 1e-4f >= co.resumeTime && (co.waitFor == null || co.waitFor.done))
                    Step(co);
            coroutines.RemoveAll(co => co.done);

            foreach (Object o in doomed.ToArray())
                Remove(o);
            doomed.Clear();

            if (requested >= 0 && !quit)
                Build(requested);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in Objects())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (!go.destroyed)
                        yield return b;
        }

        /// <summary>
        /// Only CircleCollider2D shapes can take a click here, and among several under the pointer
        /// the one with the lowest z wins, while Unity's OnMouseDown works with any collider type.
        /// </summary>
        static GameObject HitTest()
        {
            Camera cam = Camera.main;
            if (cam == null)
                return null;
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            GameObject best = null;
            foreach (GameObject go in objects)
            {
                CircleCollider2D c = go.GetComponent<CircleCollider2D>();
                if (c == null || !c.enabled || !go.activeInHierarchy)
                    continue;
                Vector3 at = go.transform.position;
                if (Flat(p, at) <= c.WorldRadius && (best == null || at.z < best.transform.position.z))
                    best = go;
            }
            return best;
        }

        /// <summary>Distance in the x-y plane, as 2D physics measures it.</summary>
        static float Flat(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, 0).magnitude; }

        static void Send(GameObject go, string message, params object[] args)
        {
            if (go == null || go.destroyed)
                return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabled)
                    Call(b, message, args);
        }

        /// <summary>
        /// Gravity and velocity are integrated once per frame with that frame's delta time, unlike
        /// Unity, which steps 2D physics at a fixed timestep separate from Update; nothing here
        /// pushes overlapping bodies apart.
        /// </summary>
        static void Physics()
        {
            float dt = Time.deltaTime;
            List<CircleCollider2D> colliders = new List<CircleCollider2D>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Rigidbody2D r = go.GetComponent<Rigidbody2D>();
                if (r != null && !r.isKinematic && !r.sleeping)
                {
                    r.velocity += new Vector2(0, -9.81f * r.gravityScale * dt);
                    go.transform.position += (Vector3)(r.velocity * dt);
                    Vector3 e = go.transform.eulerAngles;
                    go.transform.eulerAngles = new Vector3(e.x, e.y, e.z + r.angularVelocity * dt);
                }
                CircleCollider2D c = go.GetComponent<CircleCollider2D>();
                if (c != null && c.enabled)
                    colliders.Add(c);
            }
            HashSet<Tuple<CircleCollider2D, CircleCollider2D>> now = new HashSet<Tuple<CircleCollider2D, CircleCollider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.rigidbody2D == null && b.rigidbody2D == null)
                        continue;
                    // Any overlap of two enabled circles counts when at least one of them has a
                    // Rigidbody2D, whether or not either is a trigger, whereas Unity sends trigger
                    // messages only when one of the two colliders is a trigger.
                    if (Flat(a.transform.position, b.transform.position) < a.WorldRadius + b.WorldRadius)
                        now.Add(Tuple.Create(a, b));
                }
            HashSet<Tuple<CircleCollider2D, CircleCollider2D>> before = touching;
            touching = now;
            // Only the start of contact is reported: a pair that stops touching sends nothing,
            // unlike Unity, which also sends OnTriggerStay2D while pairs overlap and
            // OnTriggerExit2D when they part.
            foreach (Tuple<CircleCollider2D, CircleCollider2D> pair in now)
                if (!before.Contains(pair))
                {
                    Send(pair.Item1.gameObject, "OnTriggerEnter2D", pair.Item2);
                    Send(pair.Item2.gameObject, "OnTriggerEnter2D", pair.Item1);
                }
        }

        internal static MethodInfo Message(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!messages.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                messages[key] = m;
            }
            return m;
        }

        static object Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Message(b.GetType(), name);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
                return null;
            }
        }

        static void Error(Exception e)
        {
            Print("error " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        internal static void Join(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        /// <summary>Takes a hierarchy into the scene, or out of it into the prefabs.</summary>
        internal static void Move(GameObject go, bool intoScene)
        {
            foreach (GameObject g in Tree(go))
            {
                g.inScene = intoScene;
                objects.Remove(g);
                if (intoScene)
                    objects.Add(g);
            }
            if (intoScene && !building)
                AwakeTree(go);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject))
                    yield return g;
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy)
                return;
            foreach (GameObject g in Tree(go).ToArray())
                if (g.activeInHierarchy)
                    AwakeComponents(g);
        }

        static void AwakeComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (!c.awoken && go.activeInHierarchy)
                    AwakeComponent(c);
        }

        internal static void AwakeComponent(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour)
                Call((MonoBehaviour)c, "Awake");
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (GameObject g in Tree(go))
            {
                foreach (Coroutine co in coroutines)
                    if (co.owner.gameObject == g)
                        co.done = true;
                Rigidbody2D r = g.GetComponent<Rigidbody2D>();
                if (r != null)
                {
                    r.velocity = Vector2.zero;
                    r.angularVelocity = 0;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { owner = owner, name = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && co.name == name)
                    co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.resumeTime = 0;
            co.resumeFrame = frame + 1;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Error(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                    co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                co.waitFor = y as Coroutine;
                return;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null)
                doomed.Add(obj);
        }

        static void Remove(Object obj)
        {
            Component c = obj as Component;
            if (c != null && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                foreach (Coroutine co in coroutines)
                    if (co.owner == c)
                        co.done = true;
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null || go.destroyed)
                return;
            Deactivated(go);
            foreach (GameObject g in Tree(go).ToArray())
            {
                g.destroyed = true;
                g.inScene = false;
                objects.Remove(g);
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
        }

        internal static Object Clone(Object original, Pose? pose)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            makingPrefab = true;
            GameObject copy;
            try { copy = CopyTree(source, map); }
            finally { makingPrefab = false; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = pose.HasValue ? pose.Value.position : source.transform.position;
            copy.transform.rotation = pose.HasValue ? pose.Value.rotation : source.transform.rotation;
            Move(copy, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                    map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject g = CopyTree(child.gameObject, map);
                g.transform.Adopt(copy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool own = t.Assembly == engine;
                    // User types give up the fields Unity would serialize: public or
                    // SerializeField ones that are neither readonly nor NonSerialized. Unlike
                    // Unity, the private fields of the stub's own types are copied as well.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!own && !f.IsPublic && !f.IsDefined(typeof(SerializeField))))
                        continue;
                    if (own && (f.Name == "awoken" || f.Name == "started" || f.Name == "parentTransform"))
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        /// <summary>
        /// Arrays and generic lists are rebuilt element by element, and references into the copied
        /// tree point at the clones. Any other reference value, including a plain serializable
        /// class, is shared with the original, where Unity would give the clone its own deep copy.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null)
                return map.ContainsKey(o) ? map[o] : o;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
