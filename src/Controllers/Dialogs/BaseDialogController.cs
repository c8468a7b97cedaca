/*
 * Base for modal dialogs: on show it fades the background to half alpha and slides the content up
 * from below, and on close it reverses both and then destroys itself. Components are cached in
 * Awake, with lazy getters as a fallback. CloseDialog also tells DialogsManager, so the dialog
 * leaves the back-key list. Subclasses override CloseDialog to add callbacks and IsCancelable to
 * refuse back-key closing.
 */
using DG.Tweening;
using Fillwords.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    public class BaseDialogController : MonoBehaviour
    {
        public GameObject _content;

        public bool IsDialogOpen { get { return _isDialogOpen; } }

        /// <summary>
        /// The lazy lookups let the properties work even if Awake has not run.
        /// </summary>
        public Image BackgroundImage
        {
            get
            {
                if (_backgroundImage == null)
                {
                    _backgroundImage = GetComponent<Image>();
                }

                return _backgroundImage;
            }
        }

        public CanvasGroup ContentCanvasGroup
        {
            get
            {
                if (_contentCanvasGroup == null)
                {
                    _contentCanvasGroup = _content.GetComponent<CanvasGroup>();
                }

                return _contentCanvasGroup;
            }
        }

        public RectTransform ContentRectTransform
        {
            get
            {
                if (_contentRectTransform == null)
                {
                    _contentRectTransform = _content.GetComponent<RectTransform>();
                }

                return _contentRectTransform;
            }
        }

        /// <summary>
        /// Off-screen y for showing and hiding: 1200 below, plus half the content height, so
        /// 600-high content hides at -1500.
        /// </summary>
        public float HideYOffset { get { return -1200f - ContentRectTransform.sizeDelta.y / 2; } }

        private Image _backgroundImage;
        private CanvasGroup _contentCanvasGroup;
        private RectTransform _contentRectTransform;
        private bool _isDialogOpen;

        private void Awake()
        {
            _backgroundImage = GetComponent<Image>();
            _contentCanvasGroup = _content.GetComponent<CanvasGroup>();
            _contentRectTransform = _content.GetComponent<RectTransform>();
        }

        public virtual void ShowDialog()
        {
            // Set first so that IsDialogOpen checks in subclasses see the dialog as open.
            _isDialogOpen = true;

            BackgroundImage.color = new Color(BackgroundImage.color.r, BackgroundImage.color.g, BackgroundImage.color.b, 0f);
            ContentCanvasGroup.alpha = 0f;

            BackgroundImage.DOFade(0.5f, 0.5f);
            ContentCanvasGroup.DOFade(1f, 0.5f).SetEase(Ease.OutQuint);
            ContentRectTransform.anchoredPosition = new Vector2(0, HideYOffset);
            ContentRectTransform.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutCubic);
        }

        public virtual void CloseDialog()
        {
            _isDialogOpen = false;
            Singleton<SoundController>.Instance.PlayClickSound();
            // Removed from the manager at the start of the close, so a back press goes to the next
            // dialog while this one is still fading.
            Singleton<DialogsManager>.Instance.OnDialogClose(this);

            ContentRectTransform.DOAnchorPosY(HideYOffset, 0.3f);
            ContentCanvasGroup.DOFade(0f, 0.3f);
            // Only the background tween destroys the object; all three tweens last 0.3 s.
            BackgroundImage
                .DOFade(0, 0.3f)
                .OnComplete(() => Destroy(gameObject));
        }

        /// <summary>
        /// The manager checks this; returning false makes a back press close nothing.
        /// </summary>
        public virtual bool IsCancelable()
        {
            return true;
        }
    }
}
