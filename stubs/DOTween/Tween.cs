// Stand-in for DOTween (DG.Tweening): the tween types, their clock, easing, and the manager that
// advances every running tween on the engine's frame (UnityEngine.Engine.FrameTicked).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        OutQuint
    }

    internal static class EaseFunctions
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutCubic: return 1f - (float)Math.Pow(1f - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
                default: return t;
            }
        }
    }

    /// <summary>
    /// A tween's clock: a delay, then `loops` rounds of `duration` seconds. Start values are read
    /// when the delay is over (for a tween in a sequence: when the sequence reaches it).
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal Sequence sequenceParent;
        internal bool killed;
        internal bool completed;
        private bool _started;
        private float _delayElapsed;
        private float _elapsed;

        internal Tween(object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // DOTween's safe mode: a tween whose target was destroyed is dropped without callbacks.
        internal bool IsTargetDestroyed
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        /// <summary>Advances a top-level tween by one frame.</summary>
        internal void Tick(float deltaTime)
        {
            if (_delayElapsed < delay)
            {
                _delayElapsed += deltaTime;
                if (_delayElapsed < delay)
                {
                    return;
                }

                deltaTime = _delayElapsed - delay;
            }

            _elapsed += deltaTime;
            Goto(_elapsed);
        }

        /// <summary>Shows the tween `elapsed` seconds after its delay (forward only).</summary>
        internal void Goto(float elapsed)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }

            var done = elapsed >= FullDuration || duration <= 0f;
            Render(elapsed, done);
            if (onUpdate != null)
            {
                onUpdate();
            }

            if (done && !completed)
            {
                completed = true;
                // A finished top-level tween is gone (auto-kill) before its OnComplete runs.
                killed |= sequenceParent == null;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        internal void Kill(bool complete)
        {
            if (complete && !completed)
            {
                if (loops < 0)
                {
                    loops = 1;
                }

                Goto(FullDuration);
            }

            killed = true;
        }

        internal abstract void Startup();

        internal abstract void Render(float elapsed, bool done);
    }

    /// <summary>A tween that changes one value from its start to its end value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration, Ease.OutQuad)
        {
        }

        internal override void Render(float elapsed, bool done)
        {
            int loop;
            float t;
            if (done)
            {
                t = 1f;
            }
            else
            {
                loop = (int)(elapsed / duration);
                t = elapsed / duration - loop;
            }

            Apply(EaseFunctions.Evaluate(ease, t));
        }

        internal abstract void Apply(float easedTime);
    }

    /// <summary>
    /// A timeline of tweens and callbacks. Its own ease (Linear unless set) maps its time onto the
    /// timeline; the tweens in it are driven by it only.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private struct Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastPosition = -1f;

        internal Sequence() : base(null, 0f, Ease.Linear)
        {
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            // The tween's delay becomes its place on the timeline; infinite loops play once.
            t.sequenceParent = this;
            atPosition += t.delay;
            t.delay = 0f;
            if (t.loops < 0)
            {
                t.loops = 1;
            }

            _items.Add(new Item { At = atPosition, Tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            _items.Add(new Item { At = atPosition, Callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float elapsed, bool done)
        {
            var position = done ? duration : duration * EaseFunctions.Evaluate(ease, elapsed / duration);
            var last = _lastPosition;
            _lastPosition = position;
            for (var i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                if (item.Callback != null)
                {
                    if (item.At > last && item.At <= position)
                    {
                        item.Callback();
                    }
                }
                else if (position >= item.At && !item.Tween.completed && !item.Tween.killed && !item.Tween.IsTargetDestroyed)
                {
                    item.Tween.Goto(position - item.At);
                }
            }
        }
    }

    /// <summary>Keeps the top-level tweens and advances them once a frame.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameTicked += Update;
            Engine.Resetting += () =>
            {
                foreach (var tween in _tweens)
                {
                    tween.killed = true;
                }

                _tweens.Clear();
            };
        }

        internal static void Add(Tween tween)
        {
            _tweens.Add(tween);
        }

        internal static int Kill(object target, bool complete)
        {
            var count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.killed && tween.sequenceParent == null && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }

            return count;
        }

        private static void Update(float deltaTime)
        {
            _tweens.RemoveAll(t => t.killed || t.sequenceParent != null);
            // Callbacks may create or kill tweens: iterate over a copy; new tweens start next frame.
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.killed || tween.sequenceParent != null)
                {
                    continue;
                }

                if (tween.IsTargetDestroyed)
                {
                    tween.killed = true;
                    continue;
                }

                tween.Tick(deltaTime);
            }
        }
    }
}
