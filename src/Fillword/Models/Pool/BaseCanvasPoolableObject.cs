using UnityEngine;

namespace Fillword.Models.Pool
{
  /// <summary>
  /// A pooled object faded through its CanvasGroup (energy, hint and sparks effects).
  /// </summary>
  [RequireComponent(typeof(CanvasGroup))]
  public class BaseCanvasPoolableObject : BasePoolableMonoBehaviour
  {
    private CanvasGroup _canvasGroup;

    public CanvasGroup CanvasGroup
    {
      get
      {
        // Fetched lazily, so it works before Awake has run.
        if (_canvasGroup == null)
        {
          _canvasGroup = GetComponent<CanvasGroup>();
        }

        return _canvasGroup;
      }
    }
  }
}
