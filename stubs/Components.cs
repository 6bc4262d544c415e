// Stand-in for Unity's built-in components, Time, Debug and Application: not the real engine, and no
// physics, rendering or sound; the components hold the state that this project's scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Rigidbody : Component
    {
        public CollisionDetectionMode collisionDetectionMode = CollisionDetectionMode.Discrete;
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public class Camera : Behaviour
    {
        // The enabled camera on an object tagged MainCamera.
        public static Camera main => Engine.Objects.Where(o => o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) => isPlaying = true;

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) =>
            isPlaying = false;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    // There is no sound device: a clip played is logged and kept in playedClips.
    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log($"{name} plays {clip.name}");
            playedClips.Add(clip);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message, Object context) => System.Console.WriteLine($"Warning: {message}");
    }

    public static class Application
    {
        public static void Quit() => Engine.Quit();
    }
}
