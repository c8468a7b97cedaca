using System;
using Fillwords.Utils.Localization;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    /// <summary>
    /// Tells the player how many hints they received and runs the optional callback on close.
    /// </summary>
    public class ReceiveHintsDialogController : BaseDialogController
    {
        public Text messageText;

        private Action _onCloseDialogDelegate;

        public void SetupDialog(int hintsAmount, Action onCloseDialogDelegate)
        {
            messageText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Dialog.ReceiveHints.Message"), hintsAmount);
            _onCloseDialogDelegate = onCloseDialogDelegate;
        }
        
        public void OnCloseButtonClick()
        {
            CloseDialog();
        }

        /// <summary>
        /// The button and the back key both close here, so the callback runs either way, and only
        /// once while the dialog closes.
        /// </summary>
        public override void CloseDialog()
        {
            if (!IsDialogOpen)
            {
                return;
            }

            if (_onCloseDialogDelegate != null)
            {
                _onCloseDialogDelegate();
            }

            base.CloseDialog();
        }
    }
}
