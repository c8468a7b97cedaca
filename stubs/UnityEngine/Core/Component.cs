// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour with Unity's
// lifecycle. Awake/OnEnable/OnDisable/Start/Update/LateUpdate/OnDestroy are found by name (private
// too) and called as a scene object's activity changes; MonoBehaviour runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _live; // OnEnable called and OnDisable not yet
        internal bool _started;
        private Hooks _hooks;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        internal Hooks Hooks
        {
            get { return _hooks ?? (_hooks = Hooks.Of(GetType())); }
        }

        private bool Active
        {
            get { return !_destroyed && _gameObject.activeInHierarchy && _gameObject.InScene; }
        }

        /// <summary>Brings the callbacks in line with the object's state: Awake on first activity, then
        /// OnEnable; OnDisable when it is no longer active and enabled. Safe to repeat.</summary>
        internal void Refresh()
        {
            if (_destroyed) return;
            if (Active)
            {
                if (!_awoken)
                {
                    _awoken = true;
                    Call(Hooks.Awake);
                }

                if (!_live && IsEnabled && Active)
                {
                    _live = true;
                    Call(Hooks.OnEnable);
                }
            }
            else
            {
                Engine.StopCoroutines(this);
            }

            if (_live && !(IsEnabled && Active))
            {
                _live = false;
                Call(Hooks.OnDisable);
            }
        }

        internal void Call(MethodInfo method)
        {
            if (method == null) return;
            try
            {
                // Any of these hooks that returns an IEnumerator is started as a coroutine here,
                // whereas in Unity, among these hooks, only Start may be a coroutine.
                if (method.Invoke(this, null) is IEnumerator routine && this is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    /// <summary>The message methods a component type declares (cached per type).</summary>
    internal sealed class Hooks
    {
        private static readonly Dictionary<Type, Hooks> _cache = new Dictionary<Type, Hooks>();

        internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnDestroy;

        internal static Hooks Of(Type type)
        {
            if (_cache.TryGetValue(type, out var hooks)) return hooks;
            return _cache[type] = new Hooks
            {
                Awake = Find(type, "Awake"), OnEnable = Find(type, "OnEnable"), OnDisable = Find(type, "OnDisable"),
                Start = Find(type, "Start"), Update = Find(type, "Update"), LateUpdate = Find(type, "LateUpdate"),
                OnDestroy = Find(type, "OnDestroy"),
            };
        }

        private static MethodInfo Find(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                var method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (method != null) return method;
            }

            return null;
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Refresh();
            }
        }

        internal override bool IsEnabled
        {
            get { return _enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }
    }
}
