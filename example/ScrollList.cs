// The host's scrolling list (the engine's scroll view, which the game's code doesn't name): a drag
// moves its content and reports the new position to the handler wired to it, as a scroll view does.
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    public class ScrollList : MonoBehaviour
    {
        [System.Serializable]
        public class ScrollEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public void ScrollTo(Vector2 position)
        {
            content.anchoredPosition = position;
            onValueChanged.Invoke(position);
        }
    }
}
