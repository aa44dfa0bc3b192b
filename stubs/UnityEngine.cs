// Stand-in for the Unity engine, which no registry serves: only the members that LittleChef and its
// example host call. Game time passes only when the host calls Engine.Pass; no art ships, so every
// sprite is a blank placeholder.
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
        public virtual string name { get; set; }

        /// <summary>Copies a GameObject with its components and its child objects; the copy has no parent.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform)
            {
                Instantiate(child.gameObject).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Takes the object out of its parent, and so out of the scene.</summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.SetParent(null, false);
        }
    }

    public class GameObject : Object
    {
        // The first component is always the Transform.
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        // As in Unity, a component's name is its GameObject's name.
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parent;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        // Walks a copy of the children, so a loop may destroy the ones it walks over.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    /// <summary>Stand-in only: Unity's player loop, driven by the host.</summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(double at, IEnumerator routine)> waiting = new List<(double, IEnumerator)>();
        static double now, pending;

        /// <summary>Starts a new scene: no behaviour or coroutine of the old one is left.</summary>
        public static void LoadScene()
        {
            behaviours.Clear();
            started.Clear();
            waiting.Clear();
            pending = 0;
        }

        /// <summary>
        /// Lets the given game time pass in fixed steps of Time.deltaTime: each step starts the new
        /// behaviours of active GameObjects, calls their FixedUpdate, then goes on with the coroutines
        /// whose wait is over. Time short of a step is kept for the next call.
        /// </summary>
        public static void Pass(double seconds)
        {
            for (pending += seconds; pending > Time.deltaTime - 1e-6; pending -= Time.deltaTime)
            {
                now += Time.deltaTime;
                foreach (var behaviour in behaviours.Where(b => b.gameObject.activeSelf).ToArray())
                {
                    if (started.Add(behaviour))
                    {
                        Call(behaviour, "Start");
                    }
                    Call(behaviour, "FixedUpdate");
                }
                foreach (var wait in waiting.Where(w => w.at <= now + 1e-6).ToArray())
                {
                    waiting.Remove(wait);
                    Resume(wait.routine);
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);

        // Runs a coroutine up to its next yield; a WaitForSeconds holds it that long, anything else a step.
        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                waiting.Add((now + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Random
    {
        // The upper bound is exclusive, as in Unity's int overload.
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        // No art ships: a blank placeholder named after the last part of the path.
        public static T Load<T>(string path) where T : Object, new() => new T { name = Path.GetFileName(path) };
    }

    public enum RuntimePlatform { Android, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Directory.CreateDirectory(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "LittleChef")).FullName;

        // The game is built for Android unless the host sets another platform.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>Stand-in only: the last address OpenURL was given, as there is no browser to open it.</summary>
        public static string openedURL { get; private set; }

        public static event Action quitting;

        public static void OpenURL(string url)
        {
            Console.WriteLine("Opens " + url);
            openedURL = url;
        }

        public static void Quit() => quitting?.Invoke();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), fields);

        // A text that does not parse throws ArgumentException, as Unity's does.
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, fields);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }
    }
}
