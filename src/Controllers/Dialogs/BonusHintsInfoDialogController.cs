/*
 * Fills an info dialog's texts from localized format strings: the words goal just reached, the
 * hints it gave, and the next goal with its bonus.
 */
using Fillwords.Utils.Localization;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    public class BonusHintsInfoDialogController : BaseDialogController
    {
        public Text titleText;
        public Text bonusDoneMessageText;
        public Text bonusHintsAmountText;
        public Text newBonusMessageText;

        /// <summary>
        /// prevWordsAim and prevHintsBonus each fill {0} of their message; wordsAmount and
        /// hintsBonus fill {0} and {1} of the new-bonus message.
        /// </summary>
        public void SetupDialog(int prevWordsAim, int prevHintsBonus, int wordsAmount, int hintsBonus)
        {
            titleText.text = LocalizedStringHelper.Instance.LocalizedString("BonusHints.DoneInfo.Title");
            bonusDoneMessageText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("BonusHints.DoneInfo.DoneMessage"), prevWordsAim);
            bonusHintsAmountText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("BonusHints.DoneInfo.BonusHintsAmount"), prevHintsBonus);
            newBonusMessageText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("BonusHints.DoneInfo.NewBonusMessage"), wordsAmount, hintsBonus);
        }
    }
}
