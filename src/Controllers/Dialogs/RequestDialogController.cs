using System;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    /// <summary>
    /// Two-button prompt. Only the delegate of the pressed button runs (back counts as close), and
    /// both paths close the dialog.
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
            CloseDialog();
        }

        public void OnAcceptButtonClick()
        {
            if (_onAcceptDialogDelegate != null)
            {
                _onAcceptDialogDelegate();
            }

            // The base close, so accepting doesn't also run the close delegate.
            base.CloseDialog();
        }

        /// <summary>
        /// The close button and the back key both close here, so the close delegate runs either way.
        /// </summary>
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
