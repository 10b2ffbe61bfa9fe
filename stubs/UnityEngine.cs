// Stand-in for the Unity engine: only the members src calls, plus Host, the frame loop a host
// runs. Time is simulated: each Host.Frame advances it by the frame's length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static decimal time;
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly Queue<string[]> messages = new Queue<string[]>();
        static readonly Dictionary<IEnumerator, decimal> coroutines = new Dictionary<IEnumerator, decimal>();

        // A began touch at (x, y) in the next frame.
        public static void Touch(float x, float y) => touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2 { x = x, y = y } });

        // One frame: time goes on, the Android side's messages arrive, Update runs, coroutines whose wait is over resume.
        public static void Frame(float length)
        {
            time += (decimal)length;
            while (messages.Count > 0)
            {
                string[] message = messages.Dequeue();
                GameObject.Find(message[0]).SendMessage(message[1], message[2]);
            }
            foreach (MonoBehaviour behaviour in GameObject.scene.ToArray().SelectMany(go => go.GetComponents<MonoBehaviour>()))
                Invoke(behaviour, "Update");
            foreach (IEnumerator routine in coroutines.Where(c => c.Value <= time).Select(c => c.Key).ToArray())
            {
                coroutines.Remove(routine);
                Step(routine);
            }
            touches.Clear();
        }

        // Calls the target's method of that name, if it has one.
        internal static object Invoke(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(target, info.GetParameters().Length == 0 ? null : args);
        }

        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines[routine] = time + (decimal)((routine.Current as WaitForSeconds)?.seconds ?? 0);
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// In this stub an Object is false only when null; Unity also gives false once the object
        /// has been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Unity's Instantiate copies the original's field values and children; this stub only adds
        /// fresh components of the same types, each running Awake anew.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            foreach (Component component in ((GameObject)original).GetComponents<Component>().Where(c => !(c is Transform)))
                copy.AddComponent(component.GetType());
            return copy;
        }

        /// <summary>
        /// Empty here; Unity keeps the object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public bool activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            scene.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        /// <summary>
        /// Unity's Find skips inactive objects and reads "/" as a path; this stub matches any
        /// object by exact name.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(go => go.name == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Host.Invoke(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() => GetComponents<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>
        /// Only sets the flag; unlike Unity, Frame still calls Update on components of an inactive
        /// object.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unity's default options log an error when no component has the method; here nothing
        /// happens.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                Host.Invoke(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Unity also detaches the transform from a former parent; this stub only appends it to the
        /// new parent's list.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(string methodName, object value = null) => Host.Step((IEnumerator)Host.Invoke(this, methodName, value));
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints, held in memory; Unity's PlayerPrefs also stores floats and strings and
        /// persists them.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => ints[key] = value;

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;
    }

    public static class Time
    {
        public static float realtimeSinceStartup => (float)Host.time;
    }

    public enum TouchPhase { Began }

    public struct Vector2 { public float x, y; }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static int touchCount => Host.touches.Count;
        public static Touch GetTouch(int index) => Host.touches[index];
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public static class GUI
    {
        // No one presses it here.
        public static bool Button(Rect position, string text) => false;
    }

    public static class Resources
    {
        // The game's prefab at path: a GameObject carrying the component class named by the path's last part.
        public static Object Load(string path)
        {
            Type type = typeof(Host).Assembly.GetType(path.Substring(path.LastIndexOf('/') + 1));
            if (type == null)
                return null;
            GameObject prefab = new GameObject(type.Name);
            prefab.AddComponent(type);
            return prefab;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly Type type;
        internal readonly object target;

        internal AndroidJavaObject(Type type, object target)
        {
            this.type = type;
            this.target = target;
        }

        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args));

        // Picks the method by name and argument count; an AndroidJavaObject goes on as the object it wraps.
        internal object Invoke(string methodName, object[] args)
        {
            object[] values = args.Select(a => a is AndroidJavaObject o ? o.target : a).ToArray();
            return type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == values.Length).Invoke(target, values);
        }

        internal static T Wrap<T>(object value) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value.GetType(), value) : (T)value;

        public void Dispose() { }
    }

    // Binds to the stand-in class whose full name is the Java class name.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(typeof(Host).Assembly.GetType(className, true), null) { }

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args));

        public T GetStatic<T>(string fieldName) => Wrap<T>(type.GetField(fieldName).GetValue(null));
    }
}

// src names this namespace and uses nothing in it.
namespace UnityEngine.SceneManagement { }
