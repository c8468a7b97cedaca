// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent with persistent
// listeners (the inspector's wiring, kept in a serialized list so that Instantiate copies and
// re-binds them). Host hooks: AddPersistentListener, Calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<Delegate> _persistentCalls = new List<Delegate>();
        [SerializeField] private List<string> _persistentArguments = new List<string>();

        /// <summary>The persistent listeners (the host reads which handler a control calls).</summary>
        public IEnumerable<Delegate> Calls
        {
            get { return _persistentCalls.ToArray(); }
        }

        protected void AddPersistent(Delegate call, string argument = null)
        {
            _persistentCalls.Add(call);
            _persistentArguments.Add(argument);
        }

        /// <summary>Host hook: the static argument a persistent call is wired with, or null.</summary>
        public string ArgumentOf(Delegate call)
        {
            var index = _persistentCalls.IndexOf(call);
            return index < 0 ? null : _persistentArguments[index];
        }

        protected void InvokeWithArgument(Delegate call)
        {
            var parameter = call.Method.GetParameters()[0].ParameterType;
            call.DynamicInvoke(Convert.ChangeType(ArgumentOf(call), parameter, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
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
        /// <summary>Host hook: a listener wired "in the inspector" that receives the event's value.</summary>
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls)
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
