// Stand-in for the Unity engine (UnityEngine.GameObject): a named, activatable holder of components
// whose first component is always its RectTransform. `new GameObject(name)` is a scene object;
// GameObject.CreatePrefab(name) makes a prefab asset (host hook), which never gets lifecycle calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        private readonly Transform _transform;

        public GameObject(string name)
        {
            _name = name;
            // Every object gets a RectTransform here, whereas a GameObject made with new in Unity
            // gets a plain Transform.
            _transform = new RectTransform();
            AttachComponent(_transform);
        }

        /// <summary>Host hook: a prefab asset root. Objects parented under it become part of the asset.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { _isAsset = true };
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
        }

        /// <summary>False for prefab assets and everything under them.</summary>
        internal bool InScene
        {
            get { return _transform._parent == null ? !_isAsset : _transform._parent.gameObject.InScene; }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        internal void AttachComponent(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            Engine.Components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var type in require.Types)
                {
                    if (GetComponent(type) == null) AddComponent(type);
                }
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            component.Refresh();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
            {
                if (c is T t) return t;
            }

            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }

            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go._components)
            {
                if (c is T t) list.Add(t);
            }

            foreach (var child in go._transform._children) Collect(child.gameObject, includeInactive, list);
        }
    }
}
