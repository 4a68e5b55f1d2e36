// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only the members that the game's scripts call,
// plus what host/ and the tests need to play the engine's part. No rendering, physics or audio.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
    }

    public class MonoBehaviour : Component
    {
        private static readonly List<(float time, MonoBehaviour target, string method)> invokes = new();
        internal bool awoken;

        public void Invoke(string methodName, float time) => invokes.Add((Time.time + time, this, methodName));

        /// <summary>Player loop: runs the Invoke calls that are due by Time.time.</summary>
        public static void RunDueInvokes()
        {
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                GameObject.Call(due.target, due.method);
            }
        }
    }

    public class GameObject
    {
        private readonly List<Component> components = new();
        public string name;
        public string tag = "Untagged";
        private bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; }
        public Transform transform { get; }

        /// <summary>On an active object the new behaviour wakes at once: Awake, then OnEnable.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf && component is MonoBehaviour behaviour)
            {
                Enable(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (destroyed)
            {
                throw new InvalidOperationException(name + " has been destroyed");
            }
            if (value == activeSelf)
            {
                return;
            }
            activeSelf = value;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                if (value)
                {
                    Enable(behaviour);
                }
                else
                {
                    Call(behaviour, "OnDisable");
                }
            }
        }

        /// <summary>Destroys the object: OnDisable, then OnDestroy; a destroyed object throws on SetActive.</summary>
        public static void Destroy(GameObject obj)
        {
            // Destruction happens at once here, unlike Unity, which finishes it after the current
            // frame's updates; OnDestroy also reaches behaviours of objects that were never
            // active, which Unity skips.
            obj.SetActive(false);
            obj.SendMessage("OnDestroy");
            obj.destroyed = true;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the named method, private ones too, on every behaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently, unlike Unity's default
            // SendMessage, which logs an error when there is no receiver.
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                Call(behaviour, methodName, value);
            }
        }

        private static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            Call(behaviour, "OnEnable");
        }

        /// <summary>Calls a method by name, private ones too, as the player loop and messages do.</summary>
        public static void Call(object target, string methodName, object value = null)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    /// <summary>The host sets the screen size.</summary>
    public static class Screen
    {
        /// <summary>
        /// These are plain fields that the host assigns, unlike Unity, where Screen.width and
        /// Screen.height are read-only.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    /// <summary>The host advances the time.</summary>
    public static class Time
    {
        /// <summary>
        /// These are writable fields here; in Unity all three are read-only.
        /// </summary>
        public static float time, deltaTime, realtimeSinceStartup;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public static float Atan(float f) => MathF.Atan(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Max(float a, float b) => MathF.Max(a, b);
    }

    public static class Application
    {
        /// <summary>
        /// This is the program's own folder here, unlike Unity's per-application data folder, so
        /// saved data lands beside the binaries.
        /// </summary>
        public static string persistentDataPath => AppContext.BaseDirectory;
    }

    /// <summary>Saves public and [SerializeField] fields, as Unity's JsonUtility does; System.Text.Json writes the text.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonSerializer.Serialize(Fields(obj).ToDictionary(f => f.Name, f => f.GetValue(obj)));

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument document = JsonDocument.Parse(json);
            foreach (FieldInfo field in Fields(objectToOverwrite))
            {
                if (document.RootElement.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(objectToOverwrite, value.Deserialize(field.FieldType));
                }
            }
        }

        private static IEnumerable<FieldInfo> Fields(object obj) =>
            obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}
