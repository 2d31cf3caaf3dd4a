// Stand-in for the Unity engine (UnityEngine): objects, components and their messages, scenes,
// prefabs, input, time, the player's data and the log. It plays Unity's part so that the scripts
// of src/ run unchanged; only the members the scripts call, plus the host-facing EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.All)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.All)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    public class Object
    {
        string objName;
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        internal virtual bool Gone => destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Gone, bNull = b is null || b.Gone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null, null, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, position, rotation, parent);

        /// <summary>Destroys at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is queued; passing a component does nothing here, where Unity
            // removes that component at the end of the frame.
            if (obj is GameObject go) Engine.toDestroy.Add(go);
        }

        /// <summary>
        /// The cast throws for a component here, where Unity accepts a component and keeps its
        /// GameObject. Only a root's flag is read on scene load, so keeping a child keeps nothing
        /// unless its root is kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        public static T FindObjectOfType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find<T>().ToArray();
        public static T FindAnyObjectByType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true, asset, keep;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);
        internal bool IsAsset => asset || (transform.parentT is not null && transform.parentT.gameObject.IsAsset);

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            Serializer.FillNulls(c, 0);
            Attach(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Itself first, then active children, depth first.</summary>
        public T GetComponentInChildren<T>() => Below<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => activeInHierarchy ? Below<T>().ToArray() : new T[0];

        /// <summary>
        /// Tests each child's own active flag but never the object's own, so GetComponentInChildren
        /// on an inactive object still returns a component found there. Unity returns components
        /// only from active objects.
        /// </summary>
        IEnumerable<T> Below<T>()
        {
            var found = components.OfType<T>();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.selfActive) found = found.Concat(child.gameObject.Below<T>());
            return found;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parentT)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Gone => destroyed || gameObject is null || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b) Engine.Sync(b);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        /// <summary>Calls the method after time seconds of game time, unless the object is destroyed by then.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable is sent here, where Unity calls both on a new ScriptableObject.
            var o = Activator.CreateInstance<T>();
            o.name = "";
            Serializer.FillNulls(o, 0);
            return o;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent { get => parentT; set => SetParent(value, true); }

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        internal Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right => rotation * Vector3.right;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Matrix4x4 worldToLocalMatrix => Matrix4x4.InverseTRS(position, rotation, lossyScale);

        /// <summary>Rotates in local space.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t is not null; t = t.parentT)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        internal void SetParent(Transform p, bool keepWorld)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (keepWorld)
            {
                position = pos;
                rotation = rot;
                localScale = p is null ? scale : Divide(scale, p.lossyScale);
            }
            Engine.Refresh(gameObject);
        }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public int GetInt(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetInt(string name, int value) => ints[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    /// <summary>
    /// Empty here: it only marks which colliders take part in trigger messages, and nothing falls
    /// or moves as under Unity's physics.
    /// </summary>
    public class Rigidbody : Component { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Adds the force straight to velocity, ignoring mass and time step, and nothing moves the
        /// object by that velocity. Unity's default force mode scales by mass and the physics step,
        /// and its simulation moves the body.
        /// </summary>
        public void AddForce(Vector2 force) => velocity = velocity + force;
    }

    public enum KeyCode { A, D, E, I, Q, S, W, Tab, Space, Escape, Mouse0, Mouse1 }

    public static class Input
    {
        internal static HashSet<KeyCode> hostHeld = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Vector3 mouse;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static Vector3 mousePosition => mouse;

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(hostHeld.Except(held));
            up = new HashSet<KeyCode>(held.Except(hostHeld));
            held = new HashSet<KeyCode>(hostHeld);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 s, where Unity's varies with each frame's real duration.
        /// </summary>
        public static float deltaTime => 1f / 30;
        public static float time { get; internal set; }
    }

    public static class Cursor { public static bool visible { get; set; } = true; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800x600, where Unity reports the actual window or screen size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// Only raises quitting here, where Unity also shuts the player down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>Kept in a file in persistentDataPath, a key=value a line.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l[..l.IndexOf('=')], l => l[(l.IndexOf('=') + 1)..])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Load().ContainsKey(key);
        public static string GetString(string key) => Load().TryGetValue(key, out string v) ? v : "";

        public static void SetString(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            // Writes the whole file on every set, where Unity writes to disk on Save or on
            // quitting.
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>Public and [SerializeField] fields, handed on to Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Serializer.Fields(t).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }

            // The type's constructor is not called, as in Unity.
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                c.DefaultCreatorNonPublic = false;
                return c;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json)
        {
            try { return JsonConvert.DeserializeObject<T>(json, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("LOG " + message);
        public static void LogWarning(object message, Object context = null) => Console.Out.WriteLine("WARNING " + message);
        public static void LogError(object message) => Console.Out.WriteLine("ERROR " + message);
        // Editor only: nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    /// <summary>Editor only: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Unity's serializer: which fields it keeps, filling the null ones and copying them.</summary>
    static class Serializer
    {
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            var all = new List<FieldInfo>();
            // Readonly fields pass this filter here, where Unity's serializer skips them.
            for (; t is not null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                all.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && IsSerializable(f.FieldType)));
            return all;
        }

        static bool IsSerializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Namespace is not null && t.Namespace.StartsWith("System")) return false;
            // Accepts any struct outside System namespaces even without [Serializable], where
            // Unity serializes a custom struct only when it carries that attribute.
            return t.IsValueType || t.IsSerializable;
        }

        /// <summary>Unity's serializer never leaves a serialized field null, except object references.</summary>
        internal static void FillNulls(object o, int depth)
        {
            if (depth > 7 || o.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.GetValue(o) is not null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsValueType)
                {
                    object v = Activator.CreateInstance(t);
                    FillNulls(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        /// <summary>Copies serialized fields; references into the copied hierarchy go to the copy.</summary>
        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
            IEnumerable<FieldInfo> fields = from.GetType().Assembly == typeof(Object).Assembly
                ? OwnStandInFields(from.GetType())
                : Fields(from.GetType());
            foreach (var f in fields) f.SetValue(to, Map(f.GetValue(from), map));
        }

        static IEnumerable<FieldInfo> OwnStandInFields(Type t)
        {
            for (; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Map(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Map(e, map));
                    return list;
            }
            if (v.GetType().IsValueType) return v;
            object clone = Activator.CreateInstance(v.GetType());
            Copy(v, clone, map);
            return clone;
        }
    }

    /// <summary>The engine's state and its frame: messages, prefabs, destroy, find, scenes, triggers.</summary>
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeScene;
        internal static int? sceneToLoad;
        static int quiet;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static bool Quiet(GameObject go) => quiet > 0 || go.destroyed || go.IsAsset;

        internal static void Refresh(GameObject go)
        {
            if (Quiet(go)) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Sync(b);
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        /// <summary>Awake once the object is active, then OnEnable or OnDisable as its state changes.</summary>
        internal static void Sync(MonoBehaviour b)
        {
            if (Quiet(b.gameObject) || b.Gone) return;
            if (b.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool want = b.gameObject.activeInHierarchy && b.on && !b.Gone;
            if (want && !b.live)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
            else if (!want && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>Messages are found by name on the class and its bases, private or public.</summary>
        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (Type t = type; m is null && t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        /// <summary>An exception inside a message is one ERROR line, and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = Method(b.GetType(), name, arg is null ? 0 : 1);
            if (m is null) return;
            try { m.Invoke(b, arg is null ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                var x = e.InnerException;
                Console.Out.WriteLine($"ERROR {x.GetType().Name}: {x.Message} ({b.GetType().Name}.{name})");
            }
        }

        internal static IEnumerable<T> Find<T>() => objects
            .Where(o => !o.destroyed && !o.IsAsset && o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<T>()).ToList();

        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            quiet++;
            GameObject copy;
            try
            {
                copy = CloneTree(original, map);
                copy.name = original.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c && c is not Transform) Serializer.Copy(c, pair.Value, map);
                copy.transform.localPosition = original.transform.position;
                copy.transform.localRotation = original.transform.rotation;
                if (parent is not null) copy.transform.SetParent(parent, true);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { quiet--; }
            Refresh(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject from, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name) { tag = from.tag, layer = from.layer, selfActive = from.selfActive };
            map[from] = go;
            map[from.transform] = go.transform;
            go.transform.localPosition = from.transform.localPosition;
            go.transform.localRotation = from.transform.localRotation;
            go.transform.localScale = from.transform.localScale;
            foreach (var c in from.components.Where(c => c is not Transform))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in from.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static IEnumerable<MonoBehaviour> Live() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.live).ToList();

        internal static void Frame()
        {
            Input.BeginFrame();
            foreach (var b in Live())
                if (b.live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            // Only Start and Update are sent each frame. Unity also sends FixedUpdate and
            // LateUpdate, which no script receives here.
            foreach (var b in Live())
                if (b.live && b.started) Send(b, "Update");

            foreach (var call in invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(call);
                if (!call.target.Gone) Send(call.target, call.method);
            }

            Triggers();

            foreach (var go in toDestroy.ToList()) DestroyNow(go);
            toDestroy.Clear();

            if (sceneToLoad.HasValue)
            {
                int index = sceneToLoad.Value;
                sceneToLoad = null;
                var leaving = objects.Where(o => !o.destroyed && !o.keep && o.transform.parentT is null).ToList();
                foreach (var go in leaving) Disable(go);
                foreach (var go in objects.Where(o => !RootOf(o).keep).ToList()) Kill(go);
                invokes.Clear();
                Build(index);
            }
            Time.time += Time.deltaTime;
        }

        static GameObject RootOf(GameObject go) => go.transform.parentT is null ? go : RootOf(go.transform.parentT.gameObject);

        static void Disable(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.live).ToList())
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            foreach (var child in go.transform.children.ToList()) Disable(child.gameObject);
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children.ToList()) Kill(child.gameObject);
            objects.Remove(go);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            Disable(go);
            go.transform.parentT?.children.Remove(go.transform);
            Kill(go);
        }

        /// <summary>Builds a scene with no messages, then Awake and OnEnable object by object.</summary>
        internal static void Build(int index)
        {
            quiet++;
            try { scenes[index](); }
            finally { quiet--; }
            activeScene = index;
            touching.Clear();
            foreach (var go in objects.ToList())
                if (!Quiet(go))
                    foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Sync(b);
        }

        internal static void Reset()
        {
            foreach (var go in objects.ToList()) Kill(go);
            toDestroy.Clear();
            invokes.Clear();
            touching.Clear();
            sceneToLoad = null;
            Input.hostHeld.Clear();
            Input.BeginFrame();
            Input.mouse = Vector3.zero;
            Time.time = 0;
        }

        /// <summary>
        /// Trigger messages: a trigger and another collider, one of them on a Rigidbody (or under
        /// one), send OnTriggerEnter when they start to overlap and OnTriggerExit when they stop.
        /// </summary>
        static void Triggers()
        {
            var colliders = Physics.Active(~0).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in colliders)
            {
                var body = a.GetComponentInParent<Rigidbody>();
                if (body is null) continue;
                foreach (var b in colliders)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger) || ReferenceEquals(b.GetComponentInParent<Rigidbody>(), body)) continue;
                    var key = RuntimeHelpers.GetHashCode(a) < RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
                    if (!now.Contains(key) && a.Overlaps(b)) now.Add(key);
                }
            }
            // Only enter and exit are sent. Unity also sends OnTriggerStay while a pair overlaps,
            // which never arrives here.
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) Pair(a, b, "OnTriggerEnter");
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToList())
                Pair(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Pair(Collider a, Collider b, string message)
        {
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, message, b);
            foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, message, a);
        }
    }

    /// <summary>Not Unity API: what the host program calls to play the engine's part.</summary>
    public static class EngineHost
    {
        /// <summary>The code that builds the scene with this build index.</summary>
        public static void RegisterScene(int buildIndex, Action build) => Engine.scenes[buildIndex] = build;

        /// <summary>Clears everything and builds the first scene.</summary>
        public static void LoadFirstScene(int buildIndex)
        {
            Engine.Reset();
            Engine.Build(buildIndex);
        }

        /// <summary>One frame of 1/30 s.</summary>
        public static void RunFrame() => Engine.Frame();

        /// <summary>The key reads as down on the next frame and stays held until released.</summary>
        public static void Press(KeyCode key) => Input.hostHeld.Add(key);
        public static void Release(KeyCode key) => Input.hostHeld.Remove(key);
        public static void SetMouse(Vector3 pixel) => Input.mouse = pixel;

        /// <summary>A prefab: outside the scene, no messages, not found.</summary>
        public static void MarkAsset(GameObject go) => go.asset = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame; objects not kept by DontDestroyOnLoad are destroyed.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
