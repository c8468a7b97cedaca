// Stand-in for the Unity engine (UnityEngine): coroutines and what they can wait for. A yielded null
// waits a frame, WaitForSeconds frame time, an AsyncOperation until isDone, a CustomYieldInstruction
// while keepWaiting, a nested IEnumerator or a Coroutine until it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected set; }

        public virtual float progress
        {
            get { return isDone ? 1f : 0f; }
        }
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
        internal readonly IEnumerator Routine;
        internal bool Done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _waitFrame;
        private double _resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (_wait)
                {
                    case WaitForSeconds _: return Engine.Now >= _resumeAt - 1e-6;
                    case WaitForEndOfFrame _: return true;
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
                if (_wait is WaitForSeconds wait) _resumeAt = Engine.Now + wait.Seconds;
                return;
            }
        }
    }
}
