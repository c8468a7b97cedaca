// The host's scrolling list (the engine's scroll view, which the game's code doesn't name): a drag
// moves its content and reports the new normalized position to the handler wired to it, as Unity's
// ScrollRect does (y is 1 at the top of the content and 0 at its bottom; 0 too when it all fits).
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
            var viewport = ((RectTransform)transform).rect;
            var hiddenWidth = content.rect.width - viewport.width;
            var hiddenHeight = content.rect.height - viewport.height;
            onValueChanged.Invoke(new Vector2(hiddenWidth > 0 ? -position.x / hiddenWidth : 0,
                hiddenHeight > 0 ? 1 - position.y / hiddenHeight : 0));
        }
    }
}
