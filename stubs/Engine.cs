// Stand-in for the Unity engine's player loop: the host builds scenes, sends messages and runs
// steps of 0.02 s through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The build settings: each scene's name and the code that builds its objects.
        public static (string name, Action build)[] scenes;
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<GameObject> destroyQueue = new();
        internal static readonly List<Coroutine> timers = new();
        internal static int activeScene = -1, pendingScene = -1;
        static int step;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();

        public static IEnumerable<GameObject> Loaded() => objects.Where(o => o.activeInHierarchy);

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            root.transform.children.SelectMany(child => Tree(child.gameObject)).Prepend(root);

        static List<MonoBehaviour> Behaviours() => Loaded().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // Takes an object and its children out of the scene, as a prefab.
        public static GameObject Prefab(GameObject original)
        {
            foreach (GameObject part in Tree(original))
                objects.Remove(part);
            return original;
        }

        // Calls a message by name, private ones too, on the most derived type first. What it
        // throws is logged. Returns false when the behaviour has no such method.
        public static bool Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            if (method == null)
                return false;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{target.GetType().Name}.{message}: {e.InnerException.Message}");
            }
            return true;
        }

        internal static void Awake(List<GameObject> parts)
        {
            foreach (MonoBehaviour behaviour in parts.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
        }

        static void StartPending()
        {
            Awake(objects.ToList());
            foreach (MonoBehaviour behaviour in Behaviours())
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
        }

        // Behaviours added before it have already started: every command and step ends in EndStep.
        public static void Step()
        {
            Time.time = ++step * Time.deltaTime;
            Input.NextStep();
            foreach (MonoBehaviour behaviour in Behaviours())
                Send(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in Behaviours())
                Send(behaviour, "Update");
            foreach (Coroutine due in timers.ToList())
                if (!due.stopped && !due.owner.destroyed && due.due <= Time.time + 1e-4f)
                    due.Resume();
            timers.RemoveAll(c => c.stopped || c.owner.destroyed);
            foreach (Rigidbody2D body in Loaded().SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
                if (body.simulated)
                    body.position += body.linearVelocity * Time.deltaTime;
            EndStep();
        }

        // The end of a step: destroys take effect, then a pending scene load; new behaviours start.
        public static void EndStep()
        {
            while (destroyQueue.Count > 0 || pendingScene >= 0)
            {
                GameObject[] doomed = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (GameObject obj in doomed)
                    DestroyNow(obj);
                if (destroyQueue.Count == 0 && pendingScene >= 0)
                    Load();
            }
            StartPending();
        }

        static void DestroyNow(GameObject root)
        {
            if (root.destroyed)
                return;
            List<GameObject> parts = Tree(root).ToList();
            foreach (MonoBehaviour behaviour in parts.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (behaviour.awoken)
                    Send(behaviour, "OnDestroy");
            foreach (GameObject part in parts)
            {
                part.destroyed = true;
                part.components.ForEach(c => c.destroyed = true);
                objects.Remove(part);
            }
            root.transform.parent = null;
        }

        // Every object not kept by DontDestroyOnLoad goes, then the new scene is built and woken.
        static void Load()
        {
            foreach (GameObject obj in objects.Where(o => o.transform.parent is null && !o.kept).ToList())
                DestroyNow(obj);
            activeScene = pendingScene;
            pendingScene = -1;
            scenes[activeScene].build();
            Awake(objects.ToList());
        }

        // A fresh start, as a new run of the host: no objects, time 0, no input, no ignored layers.
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            timers.Clear();
            Physics2D.ignored.Clear();
            Input.Clear();
            step = 0;
            Time.time = 0;
            activeScene = pendingScene = -1;
            Application.quitRequested = false;
        }
    }
}
