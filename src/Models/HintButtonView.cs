/*
 * Mirrors the stored hint count onto a button badge. It reads the count once on Awake and again
 * each time UpdateState is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Models
{
    public class HintButtonView : MonoBehaviour
    {
        public Text titleText;

        public RectTransform hintsCountBadgeView;
        public Text hintsCountText;

        private void Awake() {
            UpdateState();
        }

        public void UpdateState()
        {
            var hintAmount = PlayerSettings.Instance.HintsAmount;

            hintsCountText.text = hintAmount.ToString();
            // When there are zero hints, the whole badge is hidden, text included.
            hintsCountBadgeView.gameObject.SetActive(hintAmount > 0);
        }
    }
}
