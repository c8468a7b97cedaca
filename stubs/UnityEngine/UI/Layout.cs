// Stand-in for the Unity engine (UnityEngine.UI): RectOffset, LayoutGroup, GridLayoutGroup (holds its
// values) and VerticalLayoutGroup (places its active children top-down every frame).
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only VerticalLayoutGroup acts: it places children by their index order from a running
    /// offset, so inactive children leave no gap, while the other classes just hold serialized
    /// values.
    /// </summary>
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int _left;
        [SerializeField] private int _right;
        [SerializeField] private int _top;
        [SerializeField] private int _bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            _left = left;
            _right = right;
            _top = top;
            _bottom = bottom;
        }

        public int left { get { return _left; } }

        public int right { get { return _right; } }

        public int top { get { return _top; } }

        public int bottom { get { return _bottom; } }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] private RectOffset _padding = new RectOffset();

        public RectOffset padding
        {
            get { return _padding; }
            set { _padding = value; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Unity's enum also has FixedColumnCount = 1, which this stub leaves out.
        /// </summary>
        public enum Constraint
        {
            Flexible = 0,
            FixedRowCount = 2
        }

        [SerializeField] private Vector2 _cellSize = new Vector2(100, 100);
        [SerializeField] private Vector2 _spacing = Vector2.zero;
        [SerializeField] private Constraint _constraint = Constraint.Flexible;
        [SerializeField] private int _constraintCount = 2;

        public Vector2 cellSize { get { return _cellSize; } set { _cellSize = value; } }

        public Vector2 spacing { get { return _spacing; } }

        public Constraint constraint { get { return _constraint; } set { _constraint = value; } }

        public int constraintCount { get { return _constraintCount; } set { _constraintCount = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float _spacing;

        public float spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        /// <summary>
        /// Stacks the active children from padding.top down, each by its height (sizeDelta.y) plus
        /// spacing; a child's anchoredPosition.y is minus the distance from the top to its pivot.
        /// </summary>
        private void LateUpdate()
        {
            var offset = (float)padding.top;
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeSelf)
                {
                    continue;
                }

                var height = child.sizeDelta.y;
                child.anchoredPosition = new Vector2(child.anchoredPosition.x, -(offset + height * (1f - child.pivot.y)));
                offset += height + spacing;
            }
        }
    }
}
