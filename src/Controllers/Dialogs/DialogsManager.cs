/*
 * Singleton kept across scenes that creates dialogs from prefabs, parents them under itself and
 * keeps the open ones in opening order. Each typed Show method goes through ShowDialog, which
 * starts the show animation and records the dialog, and then passes the caller's arguments to the
 * dialog's setup. Dialogs leave the list through OnDialogClose when they close.
 * CloseLastActiveDialog handles a back press by closing the newest one. Loading-screen calls are
 * passed to LoadingScreenController.
 */
using System;
using System.Collections.Generic;
using Fillwords.Models.Store;
using Fillwords.Utils;
using UnityEngine;

namespace Fillwords.Controllers.Dialogs
{
    public class DialogsManager : Singleton<DialogsManager>
    {
        public LoadingScreenController LoadingScreenController;

        /// <summary>
        /// Each prefab needs the matching BaseDialogController subclass on its root; otherwise the
        /// as-cast in its Show method gives null and the setup call fails.
        /// </summary>
        public GameObject InfoDialogPrefab;
        public GameObject RequestDialogPrefab;
        public GameObject BonusHintsInfoDialogPrefab;
        public GameObject StoreDialogPrefab;
        public GameObject SaleDialogPrefab;
        public GameObject RateAppDialogPrefab;
        public GameObject ReceiveHintsDialogPrefab;
        public GameObject TutorialInfoDialogPrefab;
        public GameObject DailyLevelTutorialDialogPrefab;
        public GameObject SettingsDialogPrefab;
        public GameObject SelectLanguageDialogPrefab;
        public GameObject AppInviteDialogPrefab;
        public GameObject VkPostHintBonusDialogPrefab;

        /// <summary>
        /// Open dialogs, oldest first; the last entry is the one on top.
        /// </summary>
        private List<BaseDialogController> _activeDialogs = new List<BaseDialogController>();

        private void Awake()
        {
            // Keeps the manager, and the dialogs parented under it, alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        public InfoDialogController ShowInfoDialog(string title, string message, Action onCloseDelegate = null)
        {
            // Setup follows ShowDialog in the same call, so the texts are set before any frame
            // draws the dialog.
            var dialog = ShowDialog(InfoDialogPrefab) as InfoDialogController;
            dialog.SetupDialog(title, message, onCloseDelegate);

            return dialog;
        }

        public RequestDialogController ShowRequestDialog(string title, string message, string acceptButtonTitle, Action onAcceptDialogDelegate, Action onCloseDialogDelegate)
        {
            var dialog = ShowDialog(RequestDialogPrefab) as RequestDialogController;
            dialog.SetupDialog(title, message, acceptButtonTitle, onAcceptDialogDelegate, onCloseDialogDelegate);

            return dialog;
        }

        public BonusHintsInfoDialogController ShowBonusHintsInfoDialog(int prevWordsAim, int prevHintsBonus, int wordsAmount, int hintsBonus)
        {
            var dialog = ShowDialog(BonusHintsInfoDialogPrefab) as BonusHintsInfoDialogController;
            dialog.SetupDialog(prevWordsAim, prevHintsBonus, wordsAmount, hintsBonus);

            return dialog;
        }

        public StoreDialogController ShowStoreDialog()
        {
            return ShowDialog(StoreDialogPrefab) as StoreDialogController;
        }

        public SaleDialogController ShowSaleDialog(StoreItem saleItem, int saleTimer)
        {
            var dialog = ShowDialog(SaleDialogPrefab) as SaleDialogController;
            dialog.SetupDialogViews(saleItem, saleTimer);

            return dialog;
        }

        public RateAppDialogController ShowRateAppDialog()
        {
            return ShowDialog(RateAppDialogPrefab) as RateAppDialogController;
        }

        public ReceiveHintsDialogController ShowReceiveHintsDialog(int hintsAmount, Action onCloseDelegate = null)
        {
            var receiveHintsDialog = ShowDialog(ReceiveHintsDialogPrefab) as ReceiveHintsDialogController;
            receiveHintsDialog.SetupDialog(hintsAmount, onCloseDelegate);
            return receiveHintsDialog;
        }

        public TutorialInfoDialogController ShowTutorialInfoDialog(string message, string buttonTitle, Action onCloseDelegate)
        {
            var dialog = ShowDialog(TutorialInfoDialogPrefab) as TutorialInfoDialogController;
            dialog.SetupDialog(message, buttonTitle, onCloseDelegate);

            return dialog;
        }

        /// <summary>
        /// Needs no setup, so the base type is returned.
        /// </summary>
        public BaseDialogController ShowDailyLevelTutorialDialog()
        {
            return ShowDialog(DailyLevelTutorialDialogPrefab);
        }

        public SettingsDialogController ShowSettingsDialog()
        {
            return ShowDialog(SettingsDialogPrefab) as SettingsDialogController;
        }

        public SelectLanguageDialogController ShowSelectLanguageDialog(Action<string> onLanguageSelectDelegate)
        {
            var selectLanguageDialog = ShowDialog(SelectLanguageDialogPrefab) as SelectLanguageDialogController;
            selectLanguageDialog.SetupDialog(onLanguageSelectDelegate);

            return selectLanguageDialog;
        }

        public AppInviteDialogController ShowAppInviteDialog(Action<bool> onInviteCompleteDelegate)
        {
            var inviteDialog = ShowDialog(AppInviteDialogPrefab) as AppInviteDialogController;
            inviteDialog.SetupDialog(onInviteCompleteDelegate);

            return inviteDialog;
        }

        public VkPostHintBonusDialogController ShowVkPostHintBonusDialog()
        {
            return ShowDialog(VkPostHintBonusDialogPrefab) as VkPostHintBonusDialogController;
        }

        private BaseDialogController ShowDialog(GameObject dialogPrefab)
        {
            // Created at the origin, then parented with worldPositionStays false so the prefab's
            // local layout applies under this transform.
            var dialog = Instantiate(dialogPrefab, Vector3.zero, Quaternion.identity).GetComponent<BaseDialogController>();
            dialog.transform.SetParent(transform, false);
            dialog.ShowDialog();
            // Added only after ShowDialog, so the list holds only dialogs that have been shown.
            _activeDialogs.Add(dialog);

            return dialog;
        }

        public void ShowLoadingScreen(bool animated = true, bool showLoadingView = false, Action onComplete = null)
        {
            LoadingScreenController.ShowLoadingScreen(animated, showLoadingView, onComplete);
        }

        public void HideLoadingScreen(bool animated = true, Action onComplete = null)
        {
            LoadingScreenController.HideLoadingScreen(animated, onComplete);
        }

        public void OnDialogClose(BaseDialogController dialogController)
        {
            _activeDialogs.Remove(dialogController);
        }

        /// <summary>
        /// Returns true whenever any dialog is open, even one that refuses to close, so the caller
        /// treats the back press as used; it returns false only when the list is empty.
        /// </summary>
        public bool CloseLastActiveDialog()
        {
            if (_activeDialogs.Count == 0) return false;

            var dialog = _activeDialogs[_activeDialogs.Count - 1];

            if (dialog.IsCancelable())
            {
                // CloseDialog calls back into OnDialogClose, which removes this dialog from the
                // list.
                dialog.CloseDialog();
            }

            return true;
        }
    }
}
