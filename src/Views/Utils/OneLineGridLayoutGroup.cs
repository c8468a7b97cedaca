/*
 * Keeps a GridLayoutGroup in a single row and resizes its square cells so all children fit the
 * current width and height, in edit mode as well as play mode. Awake fixes the constraint to one
 * row; Update recalculates the cell size when the rect size or child count changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Utils
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(GridLayoutGroup))]
    [RequireComponent(typeof(RectTransform))]
    public class OneLineGridLayoutGroup : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private GridLayoutGroup _gridLayoutGroup;
        
        /// <summary>
        /// Last size used; starts at zero, so the first frame with children always recalculates.
        /// </summary>
        private Vector2 _gridLayoutGroupSize;
        /// <summary>
        /// Child count at the last recalculation.
        /// </summary>
        private int _gridLayoutGroupChildCount;
        
        #region LifeCycle

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _gridLayoutGroup = GetComponent<GridLayoutGroup>();
            
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            _gridLayoutGroup.constraintCount = 1;
        }

        private void Update()
        {
            var currentSize = _rectTransform.sizeDelta;

            // With no children nothing is computed, which also avoids dividing by zero.
            if (_gridLayoutGroup.transform.childCount > 0)
            {
                // Recomputes only when the size or the number of children changes, not every frame.
                if (Mathf.Abs(currentSize.x - _gridLayoutGroupSize.x) > Mathf.Epsilon ||
                    Mathf.Abs(currentSize.y - _gridLayoutGroupSize.y) > Mathf.Epsilon ||
                    _gridLayoutGroup.transform.childCount != _gridLayoutGroupChildCount)
                {
                    _gridLayoutGroupSize = currentSize;
                    
                    Debug.Log(_gridLayoutGroupSize);
                    var childCount = _gridLayoutGroupChildCount = _gridLayoutGroup.transform.childCount;

                    // Width per cell after padding and gaps, e.g. 300 wide, padding 10 and 10,
                    // spacing 10, 4 children gives (300 - 20 - 30) / 4 = 62.5.
                    var gridLayoutGroupAvailableWidth = (_gridLayoutGroupSize.x -
                                                         _gridLayoutGroup.padding.left -
                                                         _gridLayoutGroup.padding.right - _gridLayoutGroup.spacing.x *
                                                         (childCount - 1)) / childCount;

                    // Limited by height, so 62.5 in a 50-high row becomes 50.
                    var cellSize = Mathf.Min(gridLayoutGroupAvailableWidth, _gridLayoutGroupSize.y);
                    
                    _gridLayoutGroup.cellSize = new Vector2(cellSize, cellSize);
                }
            }
        }
        
        #endregion
    }
}
