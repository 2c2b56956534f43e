// Stand-in for the Unity engine, not Unity: objects, components and a simulated frame loop that the
// host drives (EngineLoop). Only the members that the game's scripts or the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a is null || a.destroyed ? null : a, b is null || b.destroyed ? null : b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Destruction takes effect at once here. Unity defers it until after the current frame's
        /// updates.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                gameObject.Remove();
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
            if (obj is object)
                obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            ((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;
        }

        /// <summary>
        /// Builds a fresh copy of a prefab from Resources, so its references point into the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            bool loading = GameObject.loading;
            GameObject.loading = true;
            var copy = Resources.Build(((GameObject)(Object)original).source, parent);
            GameObject.loading = loading;
            if (!loading)
                copy.Wake();
            return (T)(Object)copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        /// <summary>While a scene or a prefab is built, Awake waits until its fields are set.</summary>
        internal static bool loading;
        internal readonly List<Component> components = new List<Component>();
        internal System.Text.Json.JsonElement source;
        internal bool kept;

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (inScene)
                all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (!loading)
                Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>
        /// Only Awake is run here on activation. Unity also calls OnEnable and OnDisable when
        /// SetActive changes the state.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        /// <summary>Calls the named method on every component that has it, as Unity's messages do.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToList())
                EngineLoop.Call(component, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        internal void Wake()
        {
            if (!activeInHierarchy)
                return;
            foreach (var behaviour in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                EngineLoop.Call(behaviour, "Awake");
            }
            foreach (var child in transform.children.ToList())
                child.gameObject.Wake();
        }

        internal void Remove()
        {
            foreach (var child in transform.children.ToList())
                Destroy(child.gameObject);
            foreach (var component in components)
                component.destroyed = true;
            transform.parent = null;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield at once, the rest from the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        /// <summary>Setting it keeps the world position, as Unity does.</summary>
        public Transform parent
        {
            get { return parent_; }
            set
            {
                var world = position;
                parent_?.children.Remove(this);
                parent_ = value;
                value?.children.Add(this);
                position = world;
            }
        }

        /// <summary>
        /// Only the parent's position is added here, ignoring its rotation and scale. Unity applies
        /// all three.
        /// </summary>
        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.position + localPosition; }
            set { localPosition = parent_ == null ? value : value - parent_.position; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A child by its path of names; "." is this transform.</summary>
        public Transform Find(string path)
        {
            return path.Split('/').Aggregate(this, (t, name) => name == "." ? t : t?.children.FirstOrDefault(c => c.gameObject.name == name));
        }

        public void Rotate(float x, float y, float z)
        {
            rotation = rotation * Quaternion.Euler(x, y, z);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float wakeAt;

        internal void Step()
        {
            frame = Time.frameCount;
            done = !routine.MoveNext();
            wakeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>Fixed: the frame loop is simulated, never the wall clock.</summary>
        public const float deltaTime = 0.02f;

        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return frameCount * deltaTime; }
        }
    }

    /// <summary>What Unity's player loop does, for the host: frames, quitting, pausing, a fresh start.</summary>
    public static class EngineLoop
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// A frame here runs only Start, Update and coroutines. Unity also calls FixedUpdate and
        /// LateUpdate.
        /// </summary>
        public static void Frame()
        {
            SceneManager.LoadPending();
            Time.frameCount++;
            foreach (var behaviour in Behaviours().Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.enabled && b.started))
                Call(behaviour, "Update");
            // Coroutines go on while their behaviour is disabled, not while its object is inactive.
            foreach (var behaviour in Behaviours())
                foreach (var coroutine in behaviour.coroutines.ToList())
                    if (coroutine.frame < Time.frameCount && Time.time >= coroutine.wakeAt && behaviour.coroutines.Contains(coroutine))
                    {
                        coroutine.Step();
                        if (coroutine.done)
                            behaviour.coroutines.Remove(coroutine);
                    }
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
        }

        public static void Pause()
        {
            Broadcast("OnApplicationPause", true);
        }

        /// <summary>As a new start of the program: no objects, time 0, default seed.</summary>
        public static void Reset()
        {
            foreach (var gameObject in GameObject.all.ToList())
                Object.Destroy(gameObject);
            Time.frameCount = 0;
            Random.InitState(0);
            Resources.cache.Clear();
            SceneManager.Reset();
        }

        static void Broadcast(string methodName, object value)
        {
            foreach (var gameObject in GameObject.all.ToList())
                gameObject.SendMessage(methodName, value);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().ToList();
        }

        internal static void Call(Component component, string methodName, object value = null)
        {
            var key = (component.GetType(), methodName);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null && !component.destroyed)
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }
}
