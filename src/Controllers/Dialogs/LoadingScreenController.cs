using System;
using DG.Tweening;
using UnityEngine;

namespace Fillwords.Controllers.Dialogs
{
    /// <summary>
    /// A full-screen cover that fades in over the views, calls back once it covers them, and fades
    /// out again. It is inactive while hidden.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class LoadingScreenController : MonoBehaviour
    {
        public GameObject loadingView;
        public float fadeDuration = 0.3f;

        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        public void ShowLoadingScreen(bool animated, bool showLoadingView, Action onComplete)
        {
            // A hidden cover starts transparent; activating runs Awake the first time, so the
            // canvas group is known here.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                _canvasGroup.alpha = 0f;
            }

            loadingView.SetActive(showLoadingView);

            Fade(1f, animated, onComplete);
        }

        public void HideLoadingScreen(bool animated, Action onComplete)
        {
            Fade(0f, animated, () =>
            {
                gameObject.SetActive(false);

                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// A new fade completes the one running, so its callback still runs (a cut-short fade in
        /// still swaps the views); the fade out that callback starts is dropped, and a cover that
        /// a cut-short fade out hid is shown again for the new fade.
        /// </summary>
        private void Fade(float alpha, bool animated, Action onComplete)
        {
            _canvasGroup.DOKill(true);
            _canvasGroup.DOKill();
            gameObject.SetActive(true);

            if (animated)
            {
                _canvasGroup.DOFade(alpha, fadeDuration).OnComplete(() => onComplete?.Invoke());
            }
            else
            {
                _canvasGroup.alpha = alpha;

                onComplete?.Invoke();
            }
        }
    }
}
