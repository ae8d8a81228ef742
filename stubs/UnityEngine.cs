// Stand-in for the Unity engine: only the members that the plug-in uses, plus the host-side calls
// (SceneManager.LoadScene, Coroutine.RunAll, Object.Destroy) that the example and the tests use
// to play the engine. There is no renderer: textures and sprites hold nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Object
    {
        /// <summary>Destroys a GameObject at once: each of its components gets OnDestroy, as in the engine.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                foreach (Component c in go.components) Component.Send(c, "OnDestroy");
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        /// <summary>Creates the component and calls its Awake, as the engine does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            components.Add(component);
            Component.Send(component, "Awake");
            return component;
        }

        /// <summary>The stand-in has no child objects, so this searches the object's own components.</summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        internal static void Send(Component c, string message)
        {
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(c, null);
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return new Coroutine(routine); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> started = new List<Coroutine>();
        private static float time;
        private readonly IEnumerator routine;
        private float dueAt;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
            dueAt = time;
            started.Add(this);
        }

        /// <summary>
        /// Host side: steps the started coroutines on to their end, the one due first each time.
        /// A WaitForSeconds moves the clock on by its seconds; nothing really sleeps.
        /// </summary>
        public static void RunAll()
        {
            while (started.Count > 0)
            {
                Coroutine next = started.OrderBy(c => c.dueAt).First();
                started.Remove(next);
                time = Math.Max(time, next.dueAt);
                if (!next.routine.MoveNext()) continue;
                next.dueAt = time + ((next.routine.Current as WaitForSeconds)?.seconds ?? 0f);
                started.Add(next);
            }
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: loading a scene raises sceneLoaded with its name.</summary>
        public static void LoadScene(string sceneName)
        {
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
