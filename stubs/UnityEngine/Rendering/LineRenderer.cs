// Stand-in for the Unity engine (UnityEngine.LineRenderer): holds the line's points, colours and widths;
// nothing is drawn.
using System;

namespace UnityEngine
{
    public class LineRenderer : Component
    {
        private Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; }

        public Color startColor { get; set; }

        public Color endColor { get; set; }

        public float startWidth { get; set; }

        public float endWidth { get; set; }

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
    }
}
