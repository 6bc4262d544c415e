// Stand-in for the Unity host: the scene, its frames and the loading of scene objects, shared by the
// example and the tests. Not part of Unity's API; physics and UI are not rebuilt, so callers send
// OnTriggerEnter / OnTriggerExit and button messages with GameObject.SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static int frameCount;
        private static bool _quit;

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Loads one scene object: created inactive, T added, serialized fields set by name, then activated.
        public static T Spawn<T>(string name, params (string field, object value)[] fields) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            var component = gameObject.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                var info = Hierarchy(typeof(T)).Select(t => t.GetField(field, Members)).FirstOrDefault(f => f != null)
                    ?? throw new ArgumentException($"{typeof(T).Name} has no field {field}");
                info.SetValue(component, value);
            }
            gameObject.SetActive(true);
            return component;
        }

        // One frame: time advances, Update on every live behaviour, then due coroutines resume.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var behaviour in Objects.ToArray().SelectMany(o => o.components).OfType<MonoBehaviour>())
                if (behaviour.isActiveAndEnabled) Send(behaviour, "Update");
            foreach (var coroutine in Coroutines.ToArray())
                if (Coroutines.Contains(coroutine) && coroutine.due) coroutine.Step();
        }

        // Frames of 1/60 s for that long, or until Application.Quit.
        public static void Run(float seconds)
        {
            _quit = false;
            for (var i = 0; i < MathF.Round(seconds * 60f) && !_quit; i++) Frame(1f / 60f);
        }

        // Ends play as a player does: OnDisable, then OnDestroy, on every object; the scene is emptied.
        internal static void Quit()
        {
            _quit = true;
            var behaviours = Objects.SelectMany(o => o.components).OfType<Behaviour>().ToArray();
            foreach (var behaviour in behaviours) behaviour.Disable();
            foreach (var behaviour in behaviours) behaviour.Destroy();
            Objects.Clear();
            Coroutines.Clear();
        }

        // Calls a message by name, private ones too; false when the behaviour has no such method.
        internal static bool Send(Behaviour behaviour, string message, object value = null)
        {
            var method = Hierarchy(behaviour.GetType()).Select(t => t.GetMethod(message, Members)).FirstOrDefault(m => m != null);
            if (method == null) return false;
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        private static IEnumerable<Type> Hierarchy(Type type)
        {
            for (; type != null; type = type.BaseType) yield return type;
        }
    }
}
