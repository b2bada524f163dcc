// Stand-in for the Unity engine: the members the scripts call, a plain scene, its frame loop and the
// delivery of touches and triggers. No physics, drawing, composed transforms or quaternion maths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>
        /// Takes effect at once and leaves child objects in the scene, unlike Unity, which destroys
        /// at the end of the frame and takes the children too.
        /// </summary>
        public static void Destroy(Object o)
        {
            o.destroyed = true;
            if (o is Component c) c.gameObject.components.Remove(c);
            else Engine.scene.Remove((GameObject)o);
        }

        public static T FindObjectOfType<T>() => Engine.scene.Where(g => g.activeSelf).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool isStatic;
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public GameObject gameObject => this;
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, adding a component here calls no Awake or OnEnable, and SetActive
            // calls no OnEnable or OnDisable.
            var component = new T { name = name, gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the named method, private ones too, on the object's scripts, as the engine's physics does.
        public void SendMessage(string methodName, object value)
        {
            // A message that no script receives is skipped silently, unlike Unity's default, which
            // logs an error.
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) script.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Setting parent only records it: a child's position does not follow its parent's, unlike
        /// Unity.
        /// </summary>
        public Transform parent;
        public Vector3 position, localEulerAngles, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Vector3 eulerAngles => localEulerAngles;

        IEnumerable<Transform> Children => Engine.scene.Select(g => g.transform).Where(t => t.parent == this);
        public int childCount => Children.Count();
        public Transform GetChild(int index) => Children.ElementAt(index);
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Console.WriteLine(message);
        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);

        internal void Call(string methodName, params object[] values) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, values);
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider { }
    public class Rigidbody : Component { }

    public class Collision { public GameObject gameObject; }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed for every frame, unlike Unity, where it varies.
        /// </summary>
        public static float deltaTime => 0.01f;
    }

    // The engine's own part: the scene's objects and the frame loop that runs their scripts.
    public static class Engine
    {
        public static readonly List<GameObject> scene = new();
        static readonly List<(IEnumerator routine, float resumeAt)> waiting = new();

        // Runs after the scripts' Update each frame; DOTween steps its tweens here.
        public static event Action Updated;

        public static int WaitingCoroutines => waiting.Count;

        public static void Load()
        {
            scene.Clear();
            waiting.Clear();
        }

        // Runs a coroutine up to its next wait.
        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext()) waiting.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (var script in scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(s => s.enabled).ToList())
            {
                script.Call("Update");
            }
            Updated?.Invoke();
            foreach (var ready in waiting.Where(w => Time.time >= w.resumeAt).ToList())
            {
                waiting.Remove(ready);
                Run(ready.routine);
            }
        }
    }
}
