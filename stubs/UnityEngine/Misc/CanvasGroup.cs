// Stand-in for the Unity engine (UnityEngine.CanvasGroup): a group's alpha and input flags, held only.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;
        [SerializeField] private bool _interactable = true;
        [SerializeField] private bool _blocksRaycasts = true;

        /// <summary>Clamped to 0..1, as Unity does.</summary>
        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return _blocksRaycasts; }
            set { _blocksRaycasts = value; }
        }
    }
}
