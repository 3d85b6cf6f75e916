// Stand-in for the Unity engine's player loop: scene load, messages (Awake, Start, Update, OnMouseOver),
// coroutines, game time, mouse input and the log. Not Unity; nothing is drawn and no sound plays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static int frame;
        internal static double time;

        public static int RunningCoroutines => coroutines.Count;

        /// <summary>
        /// Destroys the last scene's objects, then builds the new one. Its objects wake when the load
        /// ends, after their fields are set, as a scene file's would.
        /// </summary>
        public static void LoadScene(Action build)
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            coroutines.Clear();
            destroyQueue.Clear();
            EventSystem.over = null;
            Input.mousePosition = new Vector3(-100, -100, 0);
            Input.EndFrame();
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var go in objects.ToList()) Wake(go);
        }

        /// <summary>
        /// One frame: OnMouseOver on the object under the pointer, Start, Update, the coroutines that
        /// are due, then the objects destroyed during the frame.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            if (EventSystem.over == null && Camera.main != null
                && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity))
            {
                foreach (var behaviour in hit.transform.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Send(behaviour, "OnMouseOver");
            }
            var behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                if (!IsRunning(behaviour)) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
            {
                if (IsRunning(behaviour)) Send(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutines.Contains(coroutine) || coroutine.frame >= frame || time < coroutine.resumeAt) continue;
                if (coroutine.owner && coroutine.owner.gameObject.activeInHierarchy) Step(coroutine);
                else coroutines.Remove(coroutine);
            }
            foreach (var obj in destroyQueue.ToList()) DestroyNow(obj);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static bool IsRunning(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        // Runs to the next yield; null and WaitForEndOfFrame resume next frame, WaitForSeconds after that much game time.
        static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = frame;
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds - 1e-6 : 0;
        }

        /// <summary>
        /// Sends Awake to the components of an active object, and of its children, that have not had it.
        /// During a scene load this waits for the load to end.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var component in go.components) component.destroyed = true;
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double resumeAt;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        public static float deltaTime => 0.05f;
    }

    public static class Input
    {
        static readonly bool[] buttonsDown = new bool[3];

        /// <summary>The pointer, in screen coordinates; the start moves it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => buttonsDown[button];

        /// <summary>A click of that button, held for the next frame only.</summary>
        public static void Click(int button) => buttonsDown[button] = true;

        internal static void EndFrame() => Array.Clear(buttonsDown);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
