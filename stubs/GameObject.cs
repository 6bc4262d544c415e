// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// not the real engine, only what this project's scripts call, with Unity's message rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// == here is plain reference equality, whereas Unity's Object overloads it so that destroyed
    /// objects compare equal to null.
    /// </summary>
    public class Object
    {
        private string _name;
        public virtual string name { get => _name; set => _name = value; }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, where assigning a tag that is not
        /// defined in the project's tag list raises an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<Component> components => _components.ToArray();

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Refresh();
        }

        // Brings every behaviour here and below in line with the active state: Awake, OnEnable, OnDisable.
        internal void Refresh()
        {
            foreach (var behaviour in components.OfType<Behaviour>()) behaviour.Refresh();
            foreach (var child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!_components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);

            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            (component as Behaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            return transform.children.Select(c => c.gameObject.GetComponentInChildren<T>(includeInactive))
                .FirstOrDefault(found => found != null);
        }

        public void SendMessage(string methodName, object value = null)
        {
            var received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>())
                received |= Engine.Send(behaviour, methodName, value);
            // Throws when no behaviour has the method, whereas Unity's SendMessage logs an error
            // and carries on.
            if (!received) throw new MissingMethodException($"SendMessage {methodName} has no receiver on {name}");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        private bool _awake;
        private bool _live;

        public bool enabled
        {
            get => _enabled;
            set { _enabled = value; Refresh(); }
        }

        // True from OnEnable until OnDisable, so it is false inside Awake and OnDisable, as in Unity.
        public bool isActiveAndEnabled => _live;

        internal void Refresh()
        {
            if (gameObject.activeInHierarchy && !_awake)
            {
                _awake = true;
                Engine.Send(this, "Awake");
            }
            var active = gameObject.activeInHierarchy;
            // Deactivating the object, not disabling the behaviour, stops its coroutines.
            if (!active) Engine.Coroutines.RemoveAll(c => c.owner == this);

            var live = active && _enabled;
            if (live == _live) return;
            _live = live;
            Engine.Send(this, live ? "OnEnable" : "OnDisable");
        }

        // Quitting: OnDisable for a live behaviour, then OnDestroy for every one that woke.
        internal void Disable()
        {
            if (!_live) return;
            _live = false;
            Engine.Send(this, "OnDisable");
        }

        internal void Destroy()
        {
            if (_awake) Engine.Send(this, "OnDestroy");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.Coroutines.Remove(routine);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator _routine;
        private int _frame;
        private float _resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
        }

        internal bool due => Engine.frameCount > _frame && Time.time >= _resumeAt;

        // Runs to the next yield: null waits one frame, WaitForSeconds that much game time.
        internal void Step()
        {
            if (!_routine.MoveNext())
            {
                Engine.Coroutines.Remove(this);
                return;
            }
            _frame = Engine.frameCount;
            _resumeAt = Time.time + (_routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
