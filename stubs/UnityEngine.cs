// Stand-in for the Unity engine (UnityEngine): not Unity itself, only the members the game calls,
// holding their state so that the scripts run under the host in example/.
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
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this conversion treats a destroyed object as gone; == null still compares
        /// references here, unlike Unity, whose == also reports a destroyed object as null.
        /// </summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        // Takes effect at the end of the step, so the object is still found until then.
        public static void Destroy(GameObject obj) => Engine.destroyQueue.Add(obj);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => Engine.Loaded().SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>
        /// The rotation is ignored here; Unity applies it to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone(original, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            Engine.Awake(Engine.Tree(copy).ToList());
            return copy;
        }

        // Copies an object with its children; a behaviour gets only the fields Unity serializes.
        static GameObject Clone(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copy.transform.parent = parent;
            foreach (Component part in original.components)
            {
                Component clone = (Component)part.MemberwiseClone();
                if (part is MonoBehaviour)
                {
                    clone = (Component)Activator.CreateInstance(part.GetType());
                    for (Type type = part.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                        foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                            if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                                field.SetValue(clone, field.GetValue(part));
                }
                copy.Add(clone);
            }
            foreach (Transform child in original.transform)
                Clone(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new();
        internal bool kept;

        // A new object belongs to the loaded scene until Engine.Prefab takes it out.
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>
        /// The new behaviour's Awake waits for the end of the step, unlike Unity, where
        /// AddComponent wakes an active object's behaviour at once; RequireComponent is not
        /// enforced.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component part)
        {
            part.gameObject = this;
            components.Add(part);
            return part;
        }

        /// <summary>
        /// The Transform is not in the component list, so GetComponent&lt;Transform&gt; gives null
        /// here, unlike Unity.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // Looks in inactive children too.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public static GameObject Find(string name) => Engine.Loaded().FirstOrDefault(o => o.name == name);
        /// <summary>
        /// An undefined tag just gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Loaded().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    // position is the world position; moving a parent moves its children.
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        private Transform parentTransform;
        private Vector3 worldPosition;

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 shift = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                    child.position += shift;
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.timers.Add(new Coroutine { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });

        // Runs the routine up to its first yield at once, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.stopped = true;
    }

    // A running coroutine, or a pending Invoke when it has a method name.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator routine;
        internal float due, repeat;
        internal bool stopped;

        internal void Resume()
        {
            if (routine == null)
            {
                Engine.Send(owner, method);
                due += repeat;
                stopped = repeat <= 0;
            }
            else if (routine.MoveNext())
            {
                // Any other yielded value, a nested Coroutine included, resumes one step later;
                // Unity instead waits for a yielded Coroutine to finish.
                due = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime);
                if (!Engine.timers.Contains(this))
                    Engine.timers.Add(this);
            }
            else
                stopped = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new(0, 1);
        public static Vector2 right => new(1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? new(x / magnitude, y / magnitude) : default;
        public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed here, so Update also sees 0.02 s per step; in Unity, Update's deltaTime follows
        /// the frame rate.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode { W }

    public static class Input
    {
        static readonly HashSet<string> held = new();
        static HashSet<string> pressedBeforeStep = new(), pressedThisStep = new();

        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => pressedThisStep.Contains(key.ToString());
        /// <summary>
        /// Jumps straight to -1, 0 or 1, and to 0 when both sides are held, unlike Unity's
        /// Horizontal axis, which eases toward the pressed side.
        /// </summary>
        public static float GetAxis(string axisName) =>
            axisName != "Horizontal" ? 0 : (held.Contains("Right") ? 1 : 0) - (held.Contains("Left") ? 1 : 0);

        // For the host: a button, a key or a side of the Horizontal axis ("Left", "Right").
        public static void Press(string input)
        {
            held.Add(input);
            pressedBeforeStep.Add(input);
        }

        public static void Release(string input) => held.Remove(input);

        internal static void NextStep()
        {
            pressedThisStep = pressedBeforeStep;
            pressedBeforeStep = new();
        }

        internal static void Clear()
        {
            held.Clear();
            pressedBeforeStep.Clear();
            pressedThisStep.Clear();
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new();
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        // The setting PERSISTENT_DATA_PATH points it elsewhere; tests set it to a temporary folder.
        public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fenverio");
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }

    // Kept in a JSON file under persistentDataPath; every change is written at once.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        static void Change(Action<Dictionary<string, string>> change)
        {
            Dictionary<string, string> prefs = Read();
            change(prefs);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key) => Read().GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => Change(prefs => prefs[key] = value);
        public static int GetInt(string key) => int.Parse(Read().GetValueOrDefault(key, "0"));
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void DeleteKey(string key) => Change(prefs => prefs.Remove(key));
        public static void Save() { }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new();
        /// <summary>
        /// Always ignores: Unity's version takes a third argument that can turn collisions back on,
        /// and nothing here removes a pair.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) => ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
    }

    public enum ForceMode2D { Force, Impulse }

    // Moved by the engine each step while simulated; its position is its transform's.
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity and no collision response: the engine only adds velocity times the step to
        /// the position.
        /// </summary>
        public Vector2 linearVelocity;
        public bool simulated = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        // A mass of 1: an impulse adds itself to the velocity.
        public void AddForce(Vector2 force, ForceMode2D mode) =>
            linearVelocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) => gameObject = other;
        public GameObject gameObject { get; }
    }

    public class Collider2D : Component
    {
        public Collider2D(GameObject owner) => gameObject = owner;
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => isPlaying = true;
    }
}
