// Stand-in for the Unity engine (UnityEngine): the frame loop the host drives (Engine, a host API that
// Unity does not have) and Time. A frame runs Start/Update, coroutines, FrameTicked (tweens),
// LateUpdate, then the objects Destroy queued are removed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 45f;

        /// <summary>Every component made so far and not destroyed (prefab assets included), in creation order.</summary>
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static double Now;

        public static event Action Resetting;
        public static event Action<float> FrameTicked;

        public static bool QuitRequested { get; internal set; }

        public static string ResourcesPath { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Drops every scene object at once (no callbacks; references to them compare equal to
        /// null afterwards), clears coroutines, the destroy queue, time and input, sets the
        /// application's data path, language and platform, then raises Resetting.</summary>
        public static void Reset(string dataPath, SystemLanguage language = SystemLanguage.English, RuntimePlatform platform = RuntimePlatform.Android)
        {
            foreach (var c in Components)
            {
                if (c._gameObject.InScene)
                {
                    c._destroyed = true;
                    c._gameObject._destroyed = true;
                }
            }

            Components.RemoveAll(c => c._destroyed);
            Coroutines.Clear();
            _destroyQueue.Clear();
            Now = 0;
            Time.frameCount = 0;
            Time.deltaTime = FrameTime;
            Input.Clear();
            Application.persistentDataPath = dataPath;
            Application.systemLanguage = language;
            Application.platform = platform;
            QuitRequested = false;
            Resetting?.Invoke();
        }

        public static void Step()
        {
            Time.deltaTime = FrameTime;
            Now += FrameTime;
            Time.frameCount++;

            // As in Unity, every newly enabled script starts before any Update of the frame.
            foreach (var c in Components.ToArray())
            {
                if (c._live && !c._started)
                {
                    c._started = true;
                    c.Call(c.Hooks.Start);
                }
            }

            foreach (var c in Components.ToArray())
            {
                if (c._live && c._started) c.Call(c.Hooks.Update);
            }

            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine.Done && coroutine.Ready) coroutine.Advance();
            }

            Coroutines.RemoveAll(c => c.Done);
            FrameTicked?.Invoke(FrameTime);

            foreach (var c in Components.ToArray())
            {
                if (c._live && c._started) c.Call(c.Hooks.LateUpdate);
            }

            for (var i = _destroyQueue.FindIndex(Due); i >= 0; i = _destroyQueue.FindIndex(Due))
            {
                var obj = _destroyQueue[i].Key;
                _destroyQueue.RemoveAt(i);
                DestroyNow(obj);
            }

            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            var end = Now + seconds - 1e-6;
            while (Now < end) Step();
        }

        private static bool Due(KeyValuePair<Object, double> entry)
        {
            return entry.Value <= Now + 1e-6;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(new KeyValuePair<Object, double>(obj, Now + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go);
                    go.transform._parent?._children.Remove(go.transform);
                    break;
                case Transform _:
                    return;
                case Component c:
                    Kill(c);
                    c._gameObject._components.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    return;
            }

            Components.RemoveAll(c => c._destroyed);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray()) Kill(c);
            foreach (var child in go.transform._children.ToArray()) DestroyTree(child.gameObject);
            go._destroyed = true;
        }

        private static void Kill(Component c)
        {
            if (c._destroyed) return;
            if (c._live)
            {
                c._live = false;
                c.Call(c.Hooks.OnDisable);
            }

            StopCoroutines(c);
            if (c._awoken) c.Call(c.Hooks.OnDestroy);
            c._destroyed = true;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var coroutine in Coroutines)
            {
                if (ReferenceEquals(coroutine.Owner, owner)) coroutine.Done = true;
            }
        }

        /// <summary>Lifecycle calls for a subtree whose activity may have changed: parents before
        /// children, components in order.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go._destroyed) return;
            foreach (var c in go._components.ToArray()) c.Refresh();
            foreach (var child in go.transform._children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>Scene components of a type, in creation order; active ones only unless asked.</summary>
        internal static IEnumerable<Component> Found(Type type, bool includeInactive)
        {
            foreach (var c in Components.ToArray())
            {
                if (!c._destroyed && type.IsInstanceOfType(c) && c._gameObject.InScene && (includeInactive || c._gameObject.activeInHierarchy))
                {
                    yield return c;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float timeSinceLevelLoad { get { return (float)Engine.Now; } }
        public static int frameCount { get; internal set; }
    }
}
