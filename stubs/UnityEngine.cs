// A plain stand-in for the Unity engine, which is not on these machines: only the members that src/
// calls, and the frame loop (Engine) that the example drives.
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

        /// <summary>Copies a GameObject and its components into the scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            // Only the object's own components are copied, shallowly by MemberwiseClone; unlike
            // Unity's Instantiate, children are not copied.
            foreach (var component in source.components.Skip(1)) // its Transform is made anew
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);

        /// <summary>
        /// Destroy casts to GameObject, so only whole objects can go; Unity's Destroy also removes
        /// a single component.
        /// </summary>
        public static void DestroyObject(Object obj) => Destroy(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only this flag changes and no OnEnable or OnDisable runs; unlike Unity, children keep
        /// updating and the object's coroutines go on, since the loop checks each object's own
        /// activeSelf and drops routines only for destroyed objects.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>This object first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? Engine.objects.Where(o => o.transform.parent == transform && o.activeSelf)
                                               .Select(o => o.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : class =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        /// <summary>Calls every method of that name, public or not, on this object's components.</summary>
        public void SendMessage(string methodName, params object[] value)
        {
            bool received = false;
            foreach (var component in components.ToArray())
                received |= Engine.Call(component, methodName, value);
            if (!received)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, params object[] value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield now; the loop resumes it when its wait ends.</summary>
        public void StartCoroutine(IEnumerator routine) => new Engine.Routine { owner = this, steps = routine }.Next();
    }

    /// <summary>A position relative to the parent, so children move with it.</summary>
    public class Transform : Component
    {
        /// <summary>
        /// No scale, and rotation places nothing, unlike Unity, where a parent's rotation and scale
        /// also move its children.
        /// </summary>
        Vector3 local;
        Transform parentTransform;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set { var world = position; parentTransform = value; position = world; }
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
    }

    /// <summary>
    /// Colliders only carry enabled: in this stub no contacts or triggers are ever detected, unlike
    /// Unity.
    /// </summary>
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    /// <summary>An orthographic camera: orthographicSize world units from the centre to the top.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;

        public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera")?.GetComponent<Camera>();

        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        /// <summary>
        /// Orthographic mapping whatever orthographic holds, with the camera's rotation ignored;
        /// size 5 on the 720-pixel screen gives 72 pixels a unit.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var centre = transform.position;
            return new Vector3((point.x - centre.x) * PixelsPerUnit + Screen.width / 2f,
                               (point.y - centre.y) * PixelsPerUnit + Screen.height / 2f, point.z - centre.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            var centre = transform.position;
            return new Vector3((point.x - Screen.width / 2f) / PixelsPerUnit + centre.x,
                               (point.y - Screen.height / 2f) / PixelsPerUnit + centre.y, point.z + centre.z);
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>Input state that the example sets.</summary>
    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<string> buttons = new HashSet<string>();
        public static Vector3 mousePosition;
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        /// <summary>
        /// The value comes back as set, without the smoothing Unity applies to key-driven axes, and
        /// 0 when none was set.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key) => ints.TryGetValue(key, out var value) ? value : 0;
    }

    /// <summary>Waits scaled seconds.</summary>
    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute { }

    public struct Quaternion { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude == 0 ? this : this * (1 / magnitude);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
    }

    /// <summary>
    /// The live scene and the frame loop. Each frame: Start for behaviours that have none yet (objects
    /// made during a frame start in the next), FixedUpdate and the physics step every fixedStep of
    /// scaled time, Update, coroutines whose wait ended, then destroyed objects and a loaded scene.
    /// </summary>
    public static class Engine
    {
        public const float frame = 0.01f, fixedStep = 0.02f;
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        public static double time;
        internal static string pending;
        internal static HashSet<GameObject> destroyed = new HashSet<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static double fixedTime;

        /// <summary>Ends the current scene's objects and builds the named one now; its time starts at 0.</summary>
        public static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            destroyed.Clear();
            pending = null;
            time = fixedTime = 0;
            scene = name;
            scenes[name]();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frame); i++)
            {
                Time.deltaTime = frame * Time.timeScale;
                var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
                foreach (var b in behaviours.Where(b => !b.started && Ready(b)))
                {
                    b.started = true;
                    Call(b, "Start");
                }
                for (fixedTime += Time.deltaTime; fixedTime >= fixedStep; fixedTime -= fixedStep)
                {
                    foreach (var b in behaviours.Where(b => b.started && Ready(b)))
                        Call(b, "FixedUpdate");
                    // Bodies only move by velocity times fixedStep, with no gravity or collisions
                    // as in Unity's 2D physics.
                    foreach (var body in objects.Select(o => o.GetComponent<Rigidbody2D>()))
                        if (body != null && body.bodyType != RigidbodyType2D.Static)
                            body.transform.position += body.velocity * fixedStep;
                }
                foreach (var b in behaviours.Where(b => b.started && Ready(b)))
                    Call(b, "Update");
                time += Time.deltaTime;
                foreach (var routine in routines.Where(r => time >= r.until).ToArray())
                    routine.Next();
                objects.RemoveAll(destroyed.Contains);
                routines.RemoveAll(r => destroyed.Contains(r.owner.gameObject));
                destroyed.Clear();
                if (pending != null)
                    Load(pending);
            }
        }

        static bool Ready(Behaviour b) => b.enabled && b.gameObject.activeSelf;

        /// <summary>Calls the component's method of that name, public or not, if it has one.</summary>
        internal static bool Call(Component component, string method, params object[] args)
        {
            var m = component.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (m == null)
                return false;
            var types = m.GetParameters().Select(p => p.ParameterType).ToArray();
            m.Invoke(component, args.Select((a, i) => types[i].IsInstanceOfType(a) ? a : Convert.ChangeType(a, types[i])).ToArray());
            return true;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double until;

            public void Next()
            {
                routines.Remove(this);
                if (steps.MoveNext())
                {
                    // Any yield but WaitForSeconds waits 0, so a routine started in Start or
                    // Update resumes after Update in that same frame; Unity resumes a yield of
                    // null on the next frame.
                    until = time + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
                    routines.Add(this);
                }
            }
        }
    }
}
