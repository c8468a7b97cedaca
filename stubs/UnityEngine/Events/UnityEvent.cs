// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent with runtime
// listeners, plus persistent listeners (the inspector's wiring, kept in a serialized list so that
// Instantiate copies and re-binds them). Host hooks: AddPersistentListener, Calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<Delegate> _persistentCalls = new List<Delegate>();
        [SerializeField] private List<string> _persistentArguments = new List<string>();
        private List<Delegate> _runtimeCalls;

        /// <summary>Persistent listeners, then runtime ones (the host reads which handler a control calls).</summary>
        public IEnumerable<Delegate> Calls
        {
            get { return Persistent.Concat(Runtime).ToArray(); }
        }

        private List<Delegate> Persistent
        {
            get { return _persistentCalls ?? (_persistentCalls = new List<Delegate>()); }
        }

        private List<Delegate> Runtime
        {
            get { return _runtimeCalls ?? (_runtimeCalls = new List<Delegate>()); }
        }

        protected void AddPersistent(Delegate call, string argument = null)
        {
            Persistent.Add(call);
            _persistentArguments.Add(argument);
        }

        /// <summary>Host hook: the static argument a persistent call is wired with, or null.</summary>
        public string ArgumentOf(Delegate call)
        {
            var index = Persistent.IndexOf(call);
            return index < 0 ? null : _persistentArguments[index];
        }

        protected void InvokeWithArgument(Delegate call)
        {
            var parameter = call.Method.GetParameters()[0].ParameterType;
            call.DynamicInvoke(Convert.ChangeType(ArgumentOf(call), parameter, System.Globalization.CultureInfo.InvariantCulture));
        }

        protected void AddRuntime(Delegate call)
        {
            Runtime.Add(call);
        }

        protected void RemoveRuntime(Delegate call)
        {
            Runtime.Remove(call);
        }

        /// <summary>Removes the runtime listeners; the persistent ones stay, as in Unity.</summary>
        public void RemoveAllListeners()
        {
            Runtime.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddRuntime(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveRuntime(call);
        }

        /// <summary>Host hook: a listener wired "in the inspector" (serialized, copied by Instantiate).</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call);
        }

        /// <summary>Host hook: a listener wired "in the inspector" with a static argument, as a button calling BuyItem(2).</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            AddPersistent(call, Convert.ToString(argument, System.Globalization.CultureInfo.InvariantCulture));
        }

        public void Invoke()
        {
            foreach (var call in Calls)
            {
                if (call is UnityAction action)
                {
                    action();
                }
                else
                {
                    InvokeWithArgument(call);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddRuntime(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveRuntime(call);
        }

        /// <summary>Host hook: a listener wired "in the inspector" that receives the event's value.</summary>
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call);
        }

        /// <summary>Host hook: a listener wired "in the inspector" to a method without parameters.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls)
            {
                if (call is UnityAction<T0> action)
                {
                    action(arg0);
                }
                else
                {
                    ((UnityAction)call)();
                }
            }
        }
    }
}
