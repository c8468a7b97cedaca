// Stand-in for DOTween (DG.Tweening.Core, .Plugins.Options, .Plugins.Core.PathCore): the value
// tweener, its options types and the path a DOPath tween follows.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>Tweens a T1 read by getter and written by setter towards a T2 end value.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly Func<T1> _getter;
        private readonly Action<T1> _setter;
        private readonly T2 _endValue;
        private readonly Func<T1, T2, float, T1> _evaluate;
        private T1 _startValue;

        internal TweenerCore(object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> evaluate)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _evaluate = evaluate;
        }

        internal override void Startup()
        {
            _startValue = _getter();
        }

        internal override void Apply(float easedTime)
        {
            _setter(_evaluate(_startValue, _endValue, easedTime));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
    }

    /// <summary>
    /// Internal here, so code outside this assembly cannot name TweenerCore with NoOptions, as
    /// DOTween's public struct allows.
    /// </summary>
    internal struct NoOptions
    {
    }
}

namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>
    /// DOTween's PathMode also has Ignore and the 2D modes; only Full3D exists here.
    /// </summary>
    public enum PathMode
    {
        Full3D
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// Waypoints from the tween's start position; CatmullRom curves are sampled into short
    /// segments. A position is found by distance along the path.
    /// </summary>
    public class Path
    {
        private const int Resolution = 10;
        private readonly Vector3[] _waypoints;
        private readonly PathType _type;
        private List<Vector3> _points;
        private List<float> _distances;

        internal Path(Vector3[] waypoints, PathType type)
        {
            _waypoints = waypoints;
            _type = type;
        }

        internal Vector3 Evaluate(Vector3 start, float t)
        {
            if (_points == null)
            {
                Build(start);
            }

            var distance = t * _distances[_distances.Count - 1];
            for (var i = 1; i < _points.Count; i++)
            {
                if (distance <= _distances[i] || i == _points.Count - 1)
                {
                    var length = _distances[i] - _distances[i - 1];
                    var f = length > 0f ? (distance - _distances[i - 1]) / length : 1f;
                    return _points[i - 1] + (_points[i] - _points[i - 1]) * f;
                }
            }

            return _points[0];
        }

        private void Build(Vector3 start)
        {
            var p = new List<Vector3> { start };
            p.AddRange(_waypoints);
            _points = new List<Vector3> { start };
            for (var i = 0; i < p.Count - 1; i++)
            {
                if (_type == PathType.Linear)
                {
                    _points.Add(p[i + 1]);
                    continue;
                }

                // At the path ends the neighbouring control point is the end waypoint itself, e.g.
                // for the first segment p0 is the start position.
                var p0 = p[Math.Max(i - 1, 0)];
                var p3 = p[Math.Min(i + 2, p.Count - 1)];
                for (var s = 1; s <= Resolution; s++)
                {
                    _points.Add(CatmullRom(p0, p[i], p[i + 1], p3, s / (float)Resolution));
                }
            }

            _distances = new List<float> { 0f };
            for (var i = 1; i < _points.Count; i++)
            {
                _distances.Add(_distances[i - 1] + (_points[i] - _points[i - 1]).magnitude);
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }
    }
}
