/*
 * Shows a one-button tutorial message and runs an action given by the caller when the dialog
 * closes; SetupDialog stores the texts and the action, and CloseDialog invokes that action, when
 * set, before the base close, whichever way the dialog is closed.
 */
using System;

using Fillwords.Utils;

using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    public class TutorialInfoDialogController : BaseDialogController
    {
        public Text messageText;
        public Text buttonTitleText;

        private Action _onCloseDialogDelegate;

        public void SetupDialog(string message, string buttonTitle, Action onCloseDialogDelegate)
        {
            this.messageText.text = message;
            this.buttonTitleText.text = buttonTitle;
            this._onCloseDialogDelegate = onCloseDialogDelegate;
        }

        public void OnCloseButtonClick()
        {
            CloseDialog();
        }

        public override void CloseDialog()
        {
            if (_onCloseDialogDelegate != null)
            {
                _onCloseDialogDelegate();
            }

            base.CloseDialog();
        }
    } 
}
