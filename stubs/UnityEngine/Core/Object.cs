// Stand-in for the Unity engine (UnityEngine.Object): names, Unity's "destroyed is null"
// comparison, Destroy (at the end of the frame), Find*, and Instantiate, which copies a hierarchy the
// way Unity's serializer does: serialized fields are deep-copied, references into the copied
// hierarchy are pointed at the copies, everything else starts as in a new component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;

        internal string _name;
        internal bool _destroyed;
        private int _id;

        public Object()
        {
            _id = ++_nextId;
        }

        public string name
        {
            get { return this is Component c ? c.gameObject._name : _name; }
            set
            {
                if (this is Component c) c.gameObject._name = value;
                else _name = value;
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && _destroyed;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a._destroyed;
            var bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!(obj is null)) Engine.QueueDestroy(obj, t);
        }

        /// <summary>
        /// Does nothing in this stub; in Unity the target object is kept alive when a new scene is
        /// loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (var c in Engine.Found(type, includeInactive)) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var c in Engine.Found(typeof(T), includeInactive)) list.Add((T)(Object)c);
            return list.ToArray();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }

        #region Cloning

        private static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy._id = ++_nextId;
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(source, map);
            root._name = source._name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                    if (from is Behaviour b) ((Behaviour)pair.Value)._enabled = b._enabled;
                }
            }

            root.transform.position = position;
            root.transform.rotation = rotation;

            Engine.Refresh(root);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source._name);
            go._activeSelf = source._activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            ((RectTransform)go.transform).CopyFrom((RectTransform)source.transform);
            foreach (var c in source._components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }

            foreach (var child in source.transform._children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform._parent = go.transform;
                go.transform._children.Add(childCopy.transform);
            }

            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> _serializedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of a serializable type, base classes included
        /// (the engine's own Object/Component/Behaviour/MonoBehaviour bookkeeping excluded).</summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (_serializedFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; IsUserType(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            }

            return _serializedFields[type] = list.ToArray();
        }

        /// <summary>Classes whose fields follow the serializer's rules: all but the core classes that
        /// keep the engine's own state.</summary>
        private static bool IsUserType(Type t)
        {
            return t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                   && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ValueType);
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            // Delegate fields count as serialized here, so Instantiate copies them and re-binds
            // them to the copies; Unity's serializer does not serialize delegate fields, so in
            // Unity a clone's delegate starts as in a new component.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            // Every struct counts as serialized here; Unity serializes a custom struct only when
            // it is marked [Serializable].
            if (t.IsValueType) return true;
            return t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(type))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Delegate d:
                    return Rebind(d, map);
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
                }
                case IList list:
                {
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
                }
            }

            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsValueType)
            {
                // 'value' is a fresh box (FieldInfo/Array.GetValue); only references inside need mapping.
                if (Array.Exists(SerializedFields(type), f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum))
                {
                    CopyFields(value, value, type, map);
                }

                return value;
            }

            var instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, type, map);
            return instance;
        }

        private static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            var calls = d.GetInvocationList();
            if (calls.Length > 1)
            {
                Delegate combined = null;
                foreach (var call in calls) combined = Delegate.Combine(combined, Rebind(call, map));
                return combined;
            }

            return d.Target is Object target && map.TryGetValue(target, out var copy)
                ? Delegate.CreateDelegate(d.GetType(), copy, d.Method)
                : d;
        }

        #endregion
    }
}
