using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Hints
{
    /// <summary>
    /// One letter revealed by a hint.
    /// </summary>
    public class HintCharacterView : MonoBehaviour
    {
        public Text characterText;
        public RectTransform contentView;

        /// <summary>
        /// The letter this cell shows when its word is guessed.
        /// </summary>
        public string Character { get; set; }

        public RectTransform RectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        /// <summary>
        /// character must not be null; it is shown in upper case. The pop is played only when
        /// animated.
        /// </summary>
        public void SetCharacter(string character, bool animated = true)
        {
            characterText.text = character.ToUpper();

            if (animated)
            {
                contentView.DOScale(1.3f, 0.3f).OnComplete(() =>
                {
                    contentView.DOScale(1f, 0.3f);
                });
            }
        }

        /// <summary>
        /// Shows Character after delay; its text flashes color, then fades back to its own colour.
        /// </summary>
        public void PlayShowCharacterAnimation(Color color, float delay, bool animated)
        {
            DOTween.Sequence().InsertCallback(delay, () =>
            {
                SetCharacter(Character, animated);

                var textColor = characterText.color;
                characterText.color = color;
                characterText.DOColor(textColor, 1f);
            });
        }

        /// <summary>
        /// Clears only the letter; any scale tween in progress keeps running.
        /// </summary>
        public void Reset()
        {
            characterText.text = string.Empty;
        }
    }
}
