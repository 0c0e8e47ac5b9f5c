// Stand-in for the Unity engine (namespace UnityEngine): its object model and the engine loop.
// Objects, components, scenes, coroutines, Invoke and messages by method name behave as the
// game's scripts expect; Engine is this stand-in's own handle for the host program that drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return o is null || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original)
        {
            var component = original as Component;
            if (component == null)
                return Engine.Clone((GameObject)original, null);
            return Engine.Clone(component.gameObject, null).GetComponent(component.GetType());
        }

        public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.Find(type); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, prefab;
        public Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public T AddComponent<T>() where T : Component { return (T)Engine.Add(this, (Component)Activator.CreateInstance(typeof(T))); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponentsInChildren<T>()
        {
            var list = components.Where(c => !c.destroyed).OfType<T>().ToList();
            foreach (Transform child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return list.ToArray();
        }
        public void SendMessage(string method, object value)
        {
            // A message with no receiver is silently dropped here; Unity's SendMessage by default
            // logs an error when nothing receives it.
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(c, method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        internal Component CloneTo(GameObject go)
        {
            // Every field is copied shallowly, so the clone shares arrays, lists and references
            // with the original, even references to objects inside the copied hierarchy. Unity
            // copies serialized fields by value and points references within the hierarchy at the
            // new copies.
            var c = (Component)MemberwiseClone();
            c.gameObject = go;
            if (c is MonoBehaviour mb) mb.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            // Only OnDisable is sent here, and OnEnable is never sent anywhere, whereas Unity
            // calls OnEnable on enabling and after Awake.
            set { if (_enabled && !value && this is MonoBehaviour) Engine.Call(this, "OnDisable"); _enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void Invoke(string method, float time) { Engine.invokes.Add(Tuple.Create(Time.time + time, this, method)); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                position = p; rotation = r;
            }
        }
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float wake;
        internal object waitFor;
        internal bool done;

        internal bool Ready
        {
            get
            {
                // Only AsyncOperation and WaitForSeconds are waited on. Anything else yielded,
                // including a Coroutine or WWW, resumes on the next frame, while Unity waits for a
                // yielded Coroutine or WWW to finish.
                if (waitFor is AsyncOperation op) return op.isDone;
                return Time.time >= wake;
            }
        }

        internal void Step()
        {
            waitFor = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; stack.Clear(); break; }
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                wake = current is WaitForSeconds w ? Time.time + w.seconds : Time.time + Time.deltaTime / 2;
                waitFor = current;
                return;
            }
            done = true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone;
        /// <summary>
        /// Ignored here, so the level still loads at the end of the frame; in Unity, setting it to
        /// false holds the load at 90 percent.
        /// </summary>
        public bool allowSceneActivation;
    }

    /// <summary>The stand-in's own loop: the host builds scenes through it and runs its frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Tuple<float, MonoBehaviour, string>> invokes = new List<Tuple<float, MonoBehaviour, string>>();
        static List<Component> awakeQueue;
        static int pendingLevel = -1;
        static AsyncOperation pendingOperation;

        /// <summary>Builders of the scenes by index, as the host registers them.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        /// <summary>Runs once a frame, before the scripts (the network stand-in's service).</summary>
        public static event Action Service;

        /// <summary>Runs build as a scene's content is loaded: Awake comes after all of it is made.</summary>
        public static void Build(Action build)
        {
            awakeQueue = new List<Component>();
            build();
            var queue = awakeQueue;
            awakeQueue = null;
            foreach (var c in queue)
                if (!c.gameObject.prefab) Call(c, "Awake");
            FlushDestroy();
        }

        /// <summary>
        /// Loads a scene now: Awake, then OnLevelWasLoaded to all (notify is false for the first
        /// scene, as Unity sends none for it), then Start of the new scripts, as Unity orders them.
        /// </summary>
        public static void LoadLevel(int level, bool notify = true)
        {
            foreach (var go in objects.ToArray())
                if (!Root(go).keep) DestroyNow(go);
            Application.loadedLevel = level;
            Build(scenes[level]);
            if (notify) Broadcast("OnLevelWasLoaded", level);
            StartPending();
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingOperation = null;
        }

        /// <summary>Destroys every object, kept ones too, and clears the loop (a new run).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) DestroyNow(go);
            destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); Input.axes.Clear();
            pendingLevel = -1;
            Time.time = 0;
        }

        public static void Frame(float deltaTime = 1 / 30f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (Service != null) Service();
            StartPending();
            // Only Update is sent here; FixedUpdate, LateUpdate and OnGUI never run, unlike in
            // Unity.
            foreach (var mb in Behaviours())
                if (mb && mb.enabled) Call(mb, "Update");
            foreach (var co in coroutines.ToArray())
            {
                if (!co.owner) co.done = true;
                else if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var invoke in invokes.Where(i => i.Item1 <= Time.time).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.Item2) Call(invoke.Item2, invoke.Item3);
            }
            FlushDestroy();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
            }
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += 1 / 30f) Frame();
        }

        internal static AsyncOperation RequestLevel(int level)
        {
            pendingLevel = level;
            return pendingOperation = new AsyncOperation();
        }

        static void StartPending()
        {
            foreach (var mb in Behaviours())
                if (mb && mb.enabled && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        static MonoBehaviour[] Behaviours()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
        }

        internal static GameObject Root(GameObject go)
        {
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            return go;
        }

        internal static Component Add(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (awakeQueue != null) awakeQueue.Add(c);
            else if (!go.prefab) Call(c, "Awake");
            return c;
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var go = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            go.transform.parent = parent;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            foreach (var c in original.components.Where(c => !(c is Transform)))
                go.components.Add(c.CloneTo(go));
            foreach (Transform child in original.transform) Clone(child.gameObject, go.transform);
            if (parent == null)
                foreach (var c in go.GetComponentsInChildren<MonoBehaviour>()) Call(c, "Awake");
            return go;
        }

        internal static Object Find(Type type)
        {
            return objects.SelectMany(o => o.components).FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        internal static IEnumerable<T> All<T>() where T : Component
        {
            return objects.SelectMany(o => o.components).OfType<T>().Where(c => !c.destroyed);
        }

        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is MonoBehaviour mb && mb.enabled) Call(mb, "OnDisable");
                    if (c is MonoBehaviour) Call(c, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled) Call(mb, "OnDisable");
                if (c is MonoBehaviour) Call(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        /// <summary>Sends a message to every behaviour in the scene, as the Photon callbacks are sent.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var mb in Behaviours()) Call(mb, method, args);
        }

        internal static MethodInfo Method(Type type, string method, int argCount)
        {
            for (; type != null; type = type.BaseType)
            {
                var found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == method)
                    .OrderByDescending(m => m.GetParameters().Length == argCount)
                    .FirstOrDefault(m => m.GetParameters().Length == argCount || m.GetParameters().Length == 0);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Calls a method by name, as Unity's messages do; an exception is logged, not thrown.</summary>
        internal static void Call(Component target, string method, params object[] args)
        {
            if (target.destroyed) return;
            MethodInfo m = Method(target.GetType(), method, args.Length);
            // A message method returning IEnumerator, such as IEnumerator Start, is called but its
            // result is dropped, so none of its body runs; Unity starts it as a coroutine.
            if (m != null) Invoke(m, target, m.GetParameters().Length == 0 ? null : args);
        }

        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public static class Application
    {
        static string _persistentDataPath = "data";
        public static int loadedLevel;
        public static bool isPlaying = true;
        public static string persistentDataPath
        {
            // Settable here and relative to the working directory, with the folder created on each
            // read; Unity's is read-only and points at a platform folder.
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            set { _persistentDataPath = value; }
        }
        public static void LoadLevel(int level) { Engine.RequestLevel(level); }
        public static AsyncOperation LoadLevelAsync(int level) { return Engine.RequestLevel(level); }
    }

    public static class Time
    {
        public static float deltaTime = 1 / 30f;
        public static float time;
        /// <summary>
        /// The same as time here; in Unity it is wall-clock time since startup, independent of time
        /// scale.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The host registers a prefab under its path; it leaves the scene and is only copied.</summary>
        public static void Register(string path, GameObject prefab)
        {
            foreach (var t in prefab.GetComponentsInChildren<Transform>())
            {
                t.gameObject.prefab = true;
                Engine.objects.Remove(t.gameObject);
            }
            prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                // Only a .txt file under Assets/Resources, relative to the working directory, is
                // found; Unity also loads text assets with other extensions, such as .json or
                // .bytes, from the built assets.
                string file = Path.Combine("Assets", "Resources", path + ".txt");
                return File.Exists(file) ? (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            GameObject prefab;
            return prefabs.TryGetValue(path, out prefab) ? (T)(Object)prefab : null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values here; in Unity Screen.width and height are read-only and report the actual
        /// window size.
        /// </summary>
        public static int width = 800;
        public static int height = 600;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    /// <summary>Input state is set by the host (a tap sets mousePosition; axes by name).</summary>
    public static class Input
    {
        /// <summary>
        /// Assignable here; Unity's Input.mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis never set reads as 0 here, whereas Unity throws an ArgumentException for an axis
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axis) { float value; return axes.TryGetValue(axis, out value) ? value : 0; }
    }
}
