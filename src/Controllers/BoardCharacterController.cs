/*
 * A pooled letter cell on the board that shows one character and forwards pointer presses, enters
 * and exits to its owning board controller, which decides selection. SetupCharacterCell must be
 * called before input arrives, because it stores that controller. The board drives the select and
 * unselect animations, which use DOTween tweens on the cell's scale and background colour.
 */
using DG.Tweening;
using Fillword.Models.Pool;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fillwords.Controllers
{
    public class BoardCharacterController : BasePoolableMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Text characterText;
        public Image backgroundImage;
        public Color defaultColor;

        private bool _isSelected;
        private string _character;
        private RectTransform _rectTransform;
        private CharactersBoardController _charactersBoardController;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
        }

        public string Character
        {
            get
            {
                return _character;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                // The transform is fetched lazily, so the property works even if it is read before
                // Awake has run.
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        public void SetupCharacterCell(CharactersBoardController charactersBoardController, string character)
        {
            _charactersBoardController = charactersBoardController;
            _character = character;
            _isSelected = false;
            characterText.text = character.ToUpper();
            backgroundImage.color = defaultColor;
            
            gameObject.SetActive(true);
            // Moving the cell to the end of its siblings makes it draw above the others under the
            // same parent.
            RectTransform.SetAsLastSibling();
        }

        public void PlaySelectAnimation()
        {
            ResetAnimations();
            // The cell grows to 120% over 0.3 seconds. ResetAnimations runs first so that any
            // running scale or colour tween cannot fight this one.
            _rectTransform.DOScale(1.2f, 0.3f);
        }

        public void PlayUnselectAnimation(Color color)
        {
            ResetAnimations();

            // The background jumps to the given colour, then fades back to the default over one
            // second while the scale returns to normal.
            backgroundImage.color = color;
            _rectTransform.DOScale(1f, 0.3f);
            backgroundImage.DOColor(defaultColor, 1f);
        }

        private void ResetAnimations()
        {
            // Tweens are killed without completing, so they stop where they are and do not jump to
            // their end values. The colour is then reset explicitly.
            DOTween.Kill(_rectTransform, false);
            DOTween.Kill(backgroundImage, false);

            backgroundImage.color = defaultColor;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press and a drag into the cell both report an enter, so the cell under the finger
            // counts whether the gesture starts here or passes through.
            _charactersBoardController.OnCharacterEnter(this);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _charactersBoardController.OnCharacterEnter(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _charactersBoardController.OnCharacterExit(this);
        }

        public override GameObjectPoolType GameObjectPoolType
        {
            get
            {
                return GameObjectPoolType.BoardCharacter;
            }
        }
    }
}
