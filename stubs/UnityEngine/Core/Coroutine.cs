// Stand-in for the Unity engine (UnityEngine): coroutines and what they can wait for. A yielded null
// waits a frame, an AsyncOperation until isDone, a CustomYieldInstruction while keepWaiting, a nested
// IEnumerator or a Coroutine until it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal bool Done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _waitFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (_wait)
                {
                    case AsyncOperation operation: return operation.isDone;
                    case Coroutine other: return other.Done;
                    default: return Time.frameCount > _waitFrame;
                }
            }
        }

        /// <summary>Runs the routine (and the routines it nests) up to its next wait.</summary>
        internal void Advance()
        {
            while (!Done)
            {
                var top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Done = true;
                    return;
                }

                if (!more)
                {
                    _stack.Pop();
                    Done = _stack.Count == 0;
                    continue;
                }

                if (top.Current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }

                _wait = top.Current;
                _waitFrame = Time.frameCount;
                return;
            }
        }
    }
}
