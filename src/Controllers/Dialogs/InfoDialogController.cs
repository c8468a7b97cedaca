using System;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    /// <summary>
    /// Shows a message with an optional title. The callback runs before the dialog starts closing.
    /// </summary>
    public class InfoDialogController : BaseDialogController
    {
        public Text titleText;
        public Text messageText;

        private Action _onCloseDialogDelegate;

        public void SetupDialog(string title, string message, Action onCloseDialogDelegate)
        {
            // A null or empty title hides the title text instead of showing it blank.
            if (string.IsNullOrEmpty(title))
            {
                titleText.gameObject.SetActive(false);
            }
            else
            {
                titleText.text = title;
            }

            messageText.text = message;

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
