using System;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    /// <summary>
    /// Two-button prompt. Only the delegate of the pressed button runs, and both paths close the
    /// dialog.
    /// </summary>
    public class RequestDialogController : BaseDialogController
    {
        public Text titleText;
        public Text messageText;
        public Text acceptButtonText;

        private Action _onCloseDialogDelegate;
        private Action _onAcceptDialogDelegate;

        public void SetupDialog(string title, string message, string acceptButtonTitle, Action onAcceptDialogDelegate, Action onCloseDialogDelegate)
        {
            // A null or empty title hides the title text.
            if (string.IsNullOrEmpty(title))
            {
                titleText.gameObject.SetActive(false);
            }
            else
            {
                titleText.text = title;
            }

            messageText.text = message;
            acceptButtonText.text = acceptButtonTitle;

            _onCloseDialogDelegate = onCloseDialogDelegate;
            _onAcceptDialogDelegate = onAcceptDialogDelegate;
        }

        public void OnCloseButtonClick()
        {
            if (_onCloseDialogDelegate != null)
            {
                _onCloseDialogDelegate();
            }

            CloseDialog();
        }

        public void OnAcceptButtonClick()
        {
            if (_onAcceptDialogDelegate != null)
            {
                _onAcceptDialogDelegate();
            }

            CloseDialog();
        }
    }
}
