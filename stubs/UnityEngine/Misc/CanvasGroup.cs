// Stand-in for the Unity engine (UnityEngine.CanvasGroup): a group's alpha, held only.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;

        /// <summary>Clamped to 0..1, as Unity does.</summary>
        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }
    }
}
