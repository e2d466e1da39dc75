// Stand-in for the Unity engine (UnityEngine), not the engine itself: it holds the members that the
// scripts in src/ call and runs them as Unity would (objects, messages, scenes, prefabs, time, input,
// circle colliders, animator states, saves), with nothing drawn and no sound played.
// Host, at the end of this file, is the player's side that the example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null);
        /// <summary>
        /// The rotation argument is ignored in this stub, which only places the copy at position;
        /// Unity also turns the copy to that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, position);
        /// <summary>
        /// Outside Host.Frame the object is removed at once in this stub; Unity always puts
        /// destruction off until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj) { if (Host.inFrame) Host.destroyQueue.Add(obj); else Host.Kill(obj); }
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, inScene = true;
        bool active = true;
        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Host.Changed(this, was);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!Host.building && inScene && activeInHierarchy) Host.Enable(c);
            if (c is Collider2D col) Host.colliders.Add(col);
            return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // Components without the method are skipped silently here. Unity's SendMessage, with
            // its default RequireReceiver option, logs an error when no component on the object
            // has the method.
            foreach (var c in components.ToList()) Host.Send(c, methodName, value);
        }
    }

    public class Component : Object
    {
        internal bool awoken, live, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled only stores the flag in this stub; Unity also sends OnEnable or
        /// OnDisable when the value changes on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Call { owner = this, method = methodName, due = Host.time + time, rate = repeatRate });
        public void CancelInvoke(string methodName)
        {
            foreach (var c in Host.invokes.Where(c => c.owner == this && c.method == methodName)) c.dead = true;
            Host.invokes.RemoveAll(c => c.dead);
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Coroutine { owner = this, routine = routine };
            Host.Step(r);
            if (!r.done) Host.routines.Add(r);
            return r;
        }
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float wakeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }
        /// <summary>
        /// Rotation is always identity here and does not follow eulerAngles, while in Unity both
        /// describe the same turn of the object.
        /// </summary>
        public Quaternion rotation => Quaternion.identity;
        public Transform parent => parentTransform;
        public int childCount => children.Count;

        public Vector3 position
        {
            // World position is the parent's position plus the local one, leaving out the parents'
            // rotation and scale, which Unity applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child with a matching name is found; Unity's Transform.Find also takes a
        /// path such as "a/b" through grandchildren.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void SetParent(Transform p)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = world;
            Host.Changed(gameObject, was);
        }
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d * (maxDistanceDelta / m);
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public class Camera : Behaviour
    {
        static Camera cached;
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                if (!cached || !cached.gameObject.activeInHierarchy || cached.tag != "MainCamera")
                    cached = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
                return cached;
            }
        }

        float Unit => 2 * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(transform.position.x + (p.x - Screen.width / 2f) * Unit,
            transform.position.y + (p.y - Screen.height / 2f) * Unit, transform.position.z + p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3((p.x - transform.position.x) / Unit + Screen.width / 2f,
            (p.y - transform.position.y) / Unit + Screen.height / 2f, p.z - transform.position.z);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode { None, D }

    public static class Input
    {
        public static Vector3 mousePosition => Host.mouse;
        /// <summary>
        /// Only button 0 can ever report down or up here; Unity also reports the right and middle
        /// buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.downFrame == Host.frame;
        public static bool GetMouseButtonUp(int button) => button == 0 && Host.upFrame == Host.frame;
        public static bool GetKeyDown(KeyCode key) => Host.keys.TryGetValue(key, out var f) && f == Host.frame;
    }

    public static class PlayerPrefs
    {
        internal static string file;
        static Dictionary<string, int> ints;

        static Dictionary<string, int> Ints => ints ??= file != null && File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Ints.TryGetValue(key, out var v) ? v : 0;
        /// <summary>
        /// Every SetInt and DeleteAll writes the file at once in this stub; Unity keeps changes in
        /// memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Ints[key] = value; Save(); }
        public static void DeleteAll() { Ints.Clear(); Save(); }

        static void Save()
        {
            if (file != null) File.WriteAllLines(file, ints.Select(p => p.Key + " " + p.Value));
        }

        internal static void Use(string path) { file = path; ints = null; }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        [Obsolete] public static int RandomRange(int min, int max) => Range(min, max);
        [Obsolete] public static float RandomRange(float min, float max) => Range(min, max);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Infinity = float.PositiveInfinity;
        public static float Asin(float f) => MathF.Asin(f);
        public static float Min(float a, float b) => MathF.Min(a, b);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever it runs on; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int loadedLevel => Host.loaded;
        public static void LoadLevel(int index) => Host.pending = index;
        public static void LoadLevel(string name) => LoadLevel(Host.scenes.FindIndex(s => s.name == name));
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// progress stays 0.9 here even once isDone is set; Unity's progress reaches 1 when the
        /// load is done.
        /// </summary>
        public float progress { get; internal set; } = 0.9f;
        public bool allowSceneActivation { get; set; } = true;
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop in this stub, and PlayOneShot does nothing. In Unity, a
        /// clip that does not loop turns isPlaying false when it ends, and PlayOneShot plays its
        /// clip.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>Each state is a looping clip of a length; a clip may carry one event, a method called on its object.</summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, (float length, float time, string method)> states = new();
        internal string first, current;
        float t;

        public string state => current;
        public AnimatorUpdateMode updateMode { get; set; }

        public void Play(string stateName)
        {
            if (stateName == current) return;
            current = stateName;
            t = 0;
        }

        void OnDisable() { current = first; t = 0; }

        void Update()
        {
            if (current == null || !states.TryGetValue(current, out var s)) return;
            string playing = current;
            float from = t, to = t + (updateMode == AnimatorUpdateMode.UnscaledTime ? Host.unscaled : Time.deltaTime);
            t = to >= s.length ? to - s.length : to;
            if (s.method != null && (from < s.time && s.time <= to || to - s.length >= s.time))
                gameObject.SendMessage(s.method);
        }
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        float left;
        public bool isPlaying => gameObject.activeInHierarchy && left > 0;
        void OnEnable() => left = duration;
        void Update() => left -= Time.deltaTime;
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static IEnumerable<CircleCollider2D> Live(int mask) => Host.colliders.OfType<CircleCollider2D>()
            .Where(c => c && c.enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy && (mask & 1 << c.gameObject.layer) != 0);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var best = (t: float.MaxValue, c: (Collider2D)null);
            foreach (var c in Live(layerMask))
            {
                var p = c.transform.position;
                // The chosen hit is the circle whose centre projects nearest along the ray, not
                // the one whose edge the ray enters first as in Unity, so two overlapping circles
                // can give a different collider.
                float t = len == 0 ? 0 : Math.Clamp(((p.x - origin.x) * direction.x + (p.y - origin.y) * direction.y) / len, 0, distance);
                var q = new Vector3(origin.x + (len == 0 ? 0 : direction.x / len * t), origin.y + (len == 0 ? 0 : direction.y / len * t));
                if (Vector3.Distance(q, new Vector3(p.x, p.y)) <= c.radius && t < best.t) best = (t, c);
            }
            return new RaycastHit2D { collider = best.c };
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Live(layerMask).Where(c => Vector3.Distance(new Vector3(c.transform.position.x, c.transform.position.y), point) <= c.radius + radius).ToArray();

        /// <summary>
        /// Every pair of overlapping live circles gets the messages, with no Rigidbody2D or
        /// isTrigger needed and no OnTriggerExit2D ever sent. Unity needs a Rigidbody2D and a
        /// trigger collider for trigger messages, sends Exit when contact ends and honours the
        /// layer collision matrix.
        /// </summary>
        internal static void Triggers()
        {
            var live = Live(~0).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    CircleCollider2D a = live[i], b = live[j];
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                    var pa = a.transform.position; var pb = b.transform.position;
                    if (Vector3.Distance(new Vector3(pa.x, pa.y), new Vector3(pb.x, pb.y)) > a.radius + b.radius) continue;
                    now.Add((a, b));
                    string message = Host.contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    foreach (var c in a.gameObject.components.ToList()) Host.Send(c, message, b);
                    foreach (var c in b.gameObject.components.ToList()) Host.Send(c, message, a);
                }
            Host.contacts = now;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Layers 1 to 7 have no name here, so NameToLayer gives -1 for "UI" or "Water"; Unity
        /// names its built-in layers 1, 2, 4 and 5.
        /// </summary>
        static readonly string[] layers = { "Default", "", "", "", "", "", "", "", "enemy", "Archer" };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>The player's side: scenes, prefabs, frames and input, as the example uses them.</summary>
    public static class Host
    {
        internal sealed class Call { public MonoBehaviour owner; public string method; public float due, rate; public bool dead; }

        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Collider2D> colliders = new();
        internal static readonly List<Object> destroyQueue = new();
        internal static readonly List<Call> invokes = new();
        internal static readonly List<Coroutine> routines = new();
        internal static readonly List<(string name, Action build)> scenes = new();
        internal static HashSet<(Collider2D, Collider2D)> contacts = new();
        internal static readonly Dictionary<KeyCode, int> keys = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        internal static bool building, inFrame;
        internal static int frame, downFrame = -1, upFrame = -1, loaded = -1, pending = -1;
        internal static float time, unscaled;
        internal static Vector3 mouse;
        static AsyncOperation loading;

        public static IEnumerable<GameObject> Objects => objects;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static void SaveFile(string path) => PlayerPrefs.Use(path);

        /// <summary>A prefab is a template outside the scene: it never wakes, and Instantiate copies it.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            foreach (var g in Tree(root)) { g.inScene = false; objects.Remove(g); }
            return root;
        }

        /// <summary>Gives an Animator a looping state; the first one given is where it starts.</summary>
        public static void Clip(Animator animator, string state, float length, float eventTime = 0, string method = null)
        {
            animator.states[state] = (length, eventTime, method);
            animator.first ??= state;
            animator.current ??= state;
        }

        public static void Press(Vector3 screen) { mouse = screen; downFrame = frame + 1; }
        /// <summary>The pointer moves to screen in the next frame, and the button goes up in the one after.</summary>
        public static void Release(Vector3 screen) { mouse = screen; upFrame = frame + 2; }
        public static void Key(KeyCode key) => keys[key] = frame + 1;

        /// <summary>Drags a UI object that takes raycasts and drops it on target with the pointer at screen.</summary>
        public static bool Drag(GameObject item, GameObject target, Vector3 screen)
        {
            if (item.GetComponent<UI.Image>()?.raycastTarget != true) return false;
            var data = new EventSystems.PointerEventData { position = screen };
            mouse = screen;
            foreach (var h in item.components.OfType<EventSystems.IBeginDragHandler>().ToList()) Try(() => h.OnBeginDrag(data));
            foreach (var h in item.components.OfType<EventSystems.IDragHandler>().ToList()) Try(() => h.OnDrag(data));
            foreach (var h in target.components.OfType<EventSystems.IDropHandler>().ToList()) Try(() => h.OnDrop(data));
            foreach (var h in item.components.OfType<EventSystems.IEndDragHandler>().ToList()) Try(() => h.OnEndDrag(data));
            return true;
        }

        public static void LoadScene(int index) => Load(index);

        internal static AsyncOperation LoadAsync(int index)
        {
            pending = index;
            return loading = new AsyncOperation { allowSceneActivation = true };
        }

        /// <summary>Runs one frame of the given length: triggers, Start, Update, invokes, coroutines, then destroys and loads.</summary>
        public static void Frame(float seconds)
        {
            // No FixedUpdate, LateUpdate or OnDestroy message is ever sent in this stub; Unity's
            // player loop also calls FixedUpdate on its fixed step and LateUpdate after Update.
            frame++;
            inFrame = true;
            unscaled = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            Physics2D.Triggers();
            var comps = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            foreach (var c in comps.Where(c => Runs(c) && !c.started).ToList()) { c.started = true; Send(c, "Start"); }
            foreach (var c in comps) if (Runs(c) && c.started) Send(c, "Update");
            foreach (var call in invokes.ToList())
            {
                if (call.dead || call.due > time) continue;
                if (!call.owner || !call.owner.gameObject.activeInHierarchy || call.rate < 0) call.dead = true;
                else call.due += call.rate;
                if (call.owner && call.owner.gameObject.activeInHierarchy) Send(call.owner, call.method);
            }
            invokes.RemoveAll(c => c.dead);
            foreach (var r in routines.ToList())
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) r.done = true;
                else if (frame >= r.frame && time >= r.wakeAt) Step(r);
            routines.RemoveAll(r => r.done);
            inFrame = false;
            foreach (var o in destroyQueue.ToList()) Kill(o);
            destroyQueue.Clear();
            if (pending >= 0 && (loading == null || loading.allowSceneActivation))
            {
                if (loading != null) loading.isDone = true;
                loading = null;
                Load(pending);
            }
        }

        /// <summary>Clears every object, call, save and setting, for a new start in the same process.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            colliders.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear(); scenes.Clear(); keys.Clear(); contacts.Clear();
            frame = 0; downFrame = upFrame = loaded = pending = -1; time = 0; loading = null; inFrame = building = false;
            Time.timeScale = 1;
            PlayerPrefs.Use(null);
        }

        static bool Runs(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled);

        static void Load(int index)
        {
            pending = -1;
            foreach (var g in objects.Where(g => !Root(g).kept).ToList()) Kill(g);
            loaded = index;
            Console.WriteLine($"Scene {index} \"{scenes[index].name}\" opens");
            int first = objects.Count;
            building = true;
            scenes[index].build();
            building = false;
            foreach (var g in objects.Skip(first).ToList())
                if (g.inScene && g.activeInHierarchy) foreach (var c in g.components.ToList()) Enable(c);
        }

        static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);
        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Enable(Component c)
        {
            if (c.live || c.destroyed) return;
            c.live = true;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c.live && (c is not Behaviour b || b.enabled)) Send(c, "OnEnable");
        }

        /// <summary>Called after an object's active state or parent changes: wakes or disables its tree as activeInHierarchy changed.</summary>
        internal static void Changed(GameObject g, bool was)
        {
            if (building || !g.inScene || g.destroyed || was == g.activeInHierarchy) return;
            bool now = g.activeInHierarchy;
            foreach (var o in Tree(g).Where(o => o.activeInHierarchy == now).ToList())
                foreach (var c in o.components.ToList())
                {
                    if (now) { Enable(c); continue; }
                    if (!c.live) continue;
                    c.live = false;
                    Send(c, "OnDisable");
                    invokes.RemoveAll(i => i.owner == c);
                    routines.RemoveAll(r => r.owner == c);
                }
        }

        internal static void Kill(Object o)
        {
            // Destroyed components and objects get no OnDisable or OnDestroy here; Unity sends
            // OnDisable to active ones and OnDestroy to awoken ones before removing them.
            if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); colliders.Remove(c as Collider2D); return; }
            var g = (GameObject)o;
            if (g.destroyed) return;
            g.transform.parent?.children.Remove(g.transform);
            foreach (var x in Tree(g).ToList())
            {
                x.destroyed = true; x.inScene = false;
                objects.Remove(x);
                foreach (var k in x.components) { k.destroyed = true; colliders.Remove(k as Collider2D); }
            }
        }

        internal static void Step(Coroutine r)
        {
            try
            {
                if (!r.routine.MoveNext()) { r.done = true; return; }
            }
            catch (Exception e) { Console.Error.WriteLine(e); r.done = true; return; }
            r.frame = frame + 1;
            r.wakeAt = r.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is not Transform && p.Key is Component))
                for (var t = pair.Key.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(pair.Value);
                        if (v is Object o && map.TryGetValue(o, out var m)) f.SetValue(pair.Value, m);
                        else if (v is Object[] a && a.Any(e => e is not null && map.ContainsKey(e)))
                        {
                            var b = (Object[])a.Clone();
                            for (int i = 0; i < b.Length; i++) if (b[i] is not null && map.TryGetValue(b[i], out var n)) b[i] = n;
                            f.SetValue(pair.Value, b);
                        }
                    }
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (!building && copy.activeInHierarchy) foreach (var g in Tree(copy).Where(g => g.activeInHierarchy).ToList()) foreach (var c in g.components.ToList()) Enable(c);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            map[source] = g;
            map[source.transform] = g.transform;
            g.SetActive(source.activeSelf);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => c is not Transform))
            {
                var k = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                k.gameObject = g; k.awoken = k.live = k.started = false;
                g.components.Add(k);
                if (k is Collider2D col) colliders.Add(col);
                map[c] = k;
            }
            foreach (var child in source.transform.children.ToList())
            {
                var x = Copy(child.gameObject, map);
                x.transform.SetParent(g.transform);
                x.transform.localPosition = child.localPosition;
            }
            return g;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            if (!methods.TryGetValue((c.GetType(), name), out var m))
            {
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(c.GetType(), name)] = m;
            }
            if (m != null && !c.destroyed) Try(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        static void Try(Action a)
        {
            try { a(); }
            catch (Exception e) { Console.Error.WriteLine(e is TargetInvocationException t ? t.InnerException : e); }
        }
    }
}
