// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system the game raycasts
// through, pointer event data, raycast results and the pointer handler interfaces. Host hook:
// EventSystem.PointerTarget is the object under the host's current touch.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        private static readonly EventSystem _current = new EventSystem();

        static EventSystem()
        {
            Engine.Resetting += () => PointerTarget = null;
        }

        /// <summary>Never null: the one event system of the host.</summary>
        public static EventSystem current
        {
            get { return _current; }
        }

        /// <summary>Host hook: the object a raycast hits (the object under the touch), or null.</summary>
        public static GameObject PointerTarget { get; set; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (PointerTarget != null && PointerTarget.activeInHierarchy)
            {
                raycastResults.Add(new RaycastResult { gameObject = PointerTarget });
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
