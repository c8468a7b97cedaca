/*
 * Passes the chosen language string to the delegate from SetupDialog, then closes itself.
 */
using System;

namespace Fillwords.Controllers.Dialogs
{
    public class SelectLanguageDialogController : BaseDialogController
    {
        private Action<string> _onLanguageSelectDelegate;

        public void SetupDialog(Action<string> onLanguageSelectDelegate)
        {
            _onLanguageSelectDelegate = onLanguageSelectDelegate;
        }

        /// <summary>
        /// Runs the delegate before closing; closing with the back key skips the delegate.
        /// </summary>
        public void OnLanguageSelect(string language)
        {
            if (_onLanguageSelectDelegate != null)
            {
                _onLanguageSelectDelegate(language);
            }

            CloseDialog();
        }
    }
}
