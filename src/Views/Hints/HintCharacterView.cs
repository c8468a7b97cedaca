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
        /// Clears only the letter; any scale tween in progress keeps running.
        /// </summary>
        public void Reset()
        {
            characterText.text = string.Empty;
        }
    }
}
