/*
 * Shows two bonus hint figures from PlayerSettings: the words still needed, and the aim word count
 * divided by Consts.BonusWordsForHintRate. UpdateView swaps in fresh values halfway through a pop,
 * scaling to 1.3 over 0.15 s and then back to 1 over 0.15 s. OnEnable refreshes the texts without
 * the pop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Hints
{
    public class BonusHintsButtonView : MonoBehaviour
    {
        public Text bonusInfoText;
        public Text bonusHintsAmountText;

        private void Awake()
        {
            UpdateView(false);
        }

        private void OnEnable()
        {
            UpdateBonusAmountTexts();
        }

        public void UpdateView(bool animated = true)
        {
            if (!animated)
                UpdateBonusAmountTexts();

            transform.DOScale(1.3f, 0.15f).OnComplete(() =>
            {
                UpdateBonusAmountTexts();
                transform.DOScale(1f, 0.15f);
            });
        }

        private void UpdateBonusAmountTexts()
        {
            bonusInfoText.text = Fillwords.Models.PlayerSettings.Instance.BonusHintsRemainWordsAmount.ToString();
            bonusHintsAmountText.text = (Fillwords.Models.PlayerSettings.Instance.BonusHintsAimWordsAmount / Fillword.Utils.Consts.BonusWordsForHintRate).ToString();
        }
    }
}
