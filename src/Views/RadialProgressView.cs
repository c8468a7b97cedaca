/*
 * Circular progress indicator: fills a radial Image, shows an optional percentage and moves a pin
 * around the circle to the fill's end. SetProgressValue sets the value at once or tweens it with
 * DOTween, and each path redraws through UpdateViews and then runs the optional callback. Progress
 * is a fraction, where 1 is a full circle.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views
{
    [RequireComponent(typeof(CanvasGroup))]
    public class RadialProgressView: MonoBehaviour
    {
        public Image radialProgressImage;
        public Text progressValueText;
        public RectTransform progressPin;
        /// <summary>
        /// Distance of the pin from the centre, measured along the y axis at zero progress.
        /// </summary>
        public float progressPinYOffest;

        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Current fraction shown; starts at 0 and Awake draws that state.
        /// </summary>
        private float _progressValue;
        private Vector2 _progressPinPosition;

        #region LifeCycle

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _progressPinPosition = new Vector2(0, progressPinYOffest);

            UpdateViews();
        }
        
        #endregion
        
        #region Getters/Setters

        public CanvasGroup CanvasGroup
        {
            get
            {
                // Fetched lazily because other views may ask for it before Awake has run.
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                
                return _canvasGroup;
            }
        }

        #endregion
        
        #region Public

        public void SetProgressValue(float progressValue, Action onComplete = null, bool animated = false, float speed = 10f, float maxDuration = 1f)
        {
            if (!animated)
            {
                // The instant path calls onComplete synchronously, before returning.
                _progressValue = progressValue;
                
                UpdateViews();
                
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            else
            {
                var startValue = _progressValue;
                // Distance to travel, the same for rising and falling progress.
                var progressAmount = Mathf.Abs(_progressValue - progressValue);
                
                // Duration is distance times speed, capped, e.g. 0.2 to 0.5 at speed 10 gives
                // min(3, 1) = 1 s; any change above 0.1 hits the cap.
                DOVirtual.Float(0, progressAmount, Mathf.Min(progressAmount * speed, maxDuration), lifetimePercentage =>
                {
                    // Converts tween progress into a 0..1 fraction and interpolates linearly; a
                    // zero distance uses 1 to avoid dividing by zero.
                    _progressValue = DOVirtual.EasedValue(startValue, progressValue, progressAmount > 0f ? lifetimePercentage / progressAmount : 1f, Ease.Linear);
                    
                    UpdateViews();
                }).OnComplete(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            }
        }
        
        #endregion
        
        #region Private

        private void UpdateViews()
        {
            if (progressValueText != null)
            {
                // Truncates rather than rounds, e.g. 0.999 shows 99%.
                progressValueText.text = (int)(_progressValue * 100f) + "%";
            }
            
            radialProgressImage.fillAmount = _progressValue;

            // Rotates the pin's start point clockwise by the fill angle, e.g. 0.25 turns (0,
            // offset) into (offset, 0).
            progressPin.anchoredPosition = Quaternion.Euler(0, 0, -360 * _progressValue) * _progressPinPosition;
        }
        
        #endregion
    }
}
