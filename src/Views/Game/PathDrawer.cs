/*
 * Draws a smooth line through a list of world points followed by the pointer position. UpdatePath
 * only stores the points, and each Update rebuilds the LineRenderer polyline from them, one cubic
 * Bézier segment per pair of neighbouring points. ExecuteInEditMode makes this also run in the
 * editor. Start must run before ClearPath, since ClearPath uses the renderer that Start fetches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fillwords.Views.Game
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(LineRenderer))]
    public class PathDrawer : MonoBehaviour
    {
        private LineRenderer _lineRenderer;
        public Color color = Color.white;
        public float width = 0.2f;
        public int numberOfPoints = 20;

        /// <summary>
        /// _path holds the last UpdatePath input, and _linePoints is cleared and refilled every
        /// frame.
        /// </summary>
        private readonly List<Vector3> _path = new List<Vector3>();
        private readonly List<Vector3> _linePoints = new List<Vector3>();

        void Start()
        {
            _lineRenderer = GetComponent<LineRenderer>();
            _lineRenderer.useWorldSpace = true;

            SetupLineRenderer();
        }

        public void ClearPath()
        {
            _path.Clear();
            _lineRenderer.positionCount = 0;
        }

        public void UpdatePath(List<Vector3> characters, Vector3 mousePosition)
        {
            _path.Clear();
            _path.AddRange(characters);
            _path.Add(mousePosition);
        }

        void Update()
        {
            // With fewer than two points there is no segment, and the renderer keeps whatever it
            // last showed.
            if (_lineRenderer == null || _path.Count < 2)
                return;

            // Colour and width are reapplied every frame, so changes to the public fields show on
            // the next frame.
            SetupLineRenderer();
            _linePoints.Clear();

            // The first segment's first control point sits on its start point, so the curve leaves
            // it along the segment.
            Vector3 prevAnchor = _path[0];

            for (int i = 0; i < _path.Count - 2; i++)
            {
                // The tangent at point i+1 follows the chord from point i to point i+2. Its two
                // control points lie one fifth of that chord behind and ahead of i+1, which keeps
                // neighbouring segments joined smoothly. For (0,0),(1,0),(2,0) the chord is 2,
                // giving anchors (0.6,0) and (1.4,0), with z forced to 0.
                Vector3 direction = _path[i + 2] - _path[i];
                float distance = direction.magnitude;

                Vector3 normalizedDirection = direction.normalized;
                Vector3 clockwiseNormal = new Vector3(-normalizedDirection.y, normalizedDirection.x, normalizedDirection.z);
                Vector3 counterclockwiseNormal = new Vector3(normalizedDirection.y, -normalizedDirection.x, normalizedDirection.z);

                float clockwiseAngle = Mathf.Atan2(clockwiseNormal.y, clockwiseNormal.x) + Mathf.PI / 2;
                float counterclockwiseAngle = Mathf.Atan2(counterclockwiseNormal.y, counterclockwiseNormal.x) + Mathf.PI / 2;

                Vector3 nextAnchor = new Vector3(_path[i + 1].x + Mathf.Cos(clockwiseAngle) * distance / 5,
                    _path[i + 1].y + Mathf.Sin(clockwiseAngle) * distance / 5,
                    0);

                DrawCubicBezierCurve(_path[i], prevAnchor, nextAnchor, _path[i + 1], _linePoints);

                prevAnchor = new Vector3(_path[i + 1].x + Mathf.Cos(counterclockwiseAngle) * distance / 5,
                    _path[i + 1].y + Mathf.Sin(counterclockwiseAngle) * distance / 5,
                    0);
            }

            // The final segment, to the pointer, uses the pointer as both of its last control
            // points, so it ends straight on it.
            DrawCubicBezierCurve(_path[_path.Count - 2], prevAnchor, _path[_path.Count - 1],
                _path[_path.Count - 1], _linePoints);

            // Each segment adds numberOfPoints samples, so shared end points appear twice.
            _lineRenderer.positionCount = _linePoints.Count;
            _lineRenderer.SetPositions(_linePoints.ToArray());
        }

        /// <summary>
        /// Samples the cubic Bézier from p0 to p3 at numberOfPoints evenly spaced t values from 0
        /// to 1 inclusive. It appends them to points, or to a new list when points is null, and
        /// returns that list. With the default of 20, t steps by 1/19.
        /// </summary>
        private List<Vector3> DrawCubicBezierCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3,
            List<Vector3> points = null)
        {
            if (points == null)
                points = new List<Vector3>();

            for (int i = 0; i < numberOfPoints; i++)
            {
                float t = i / (numberOfPoints - 1.0f);
                float oneMinusT = 1.0f - t;
                float tt = t * t;
                float oneMinusTOneMinusT = oneMinusT * oneMinusT;
                float cube = oneMinusTOneMinusT * oneMinusT;
                float ttCube = tt * t;

                Vector3 point = (p0 * cube) + (3 * oneMinusTOneMinusT * t * p1) + (3 * oneMinusT * tt * p2) +
                                (ttCube * p3);
                points.Add(point);
            }

            return points;
        }

        private void SetupLineRenderer()
        {
            _lineRenderer.startColor = color;
            _lineRenderer.endColor = color;
            _lineRenderer.startWidth = width;
            _lineRenderer.endWidth = width;
        }
    }
}
