using System;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Utils;
using Fillwords.Views;
using Fillwords.Views.Packs;
using UnityEngine;

namespace Fillwords.Controllers
{
    /// <summary>
    /// The main menu: the ring of the unlocked pack (a tap on it starts the game), the progress arc,
    /// and the buttons to the pack list, the daily level and the settings.
    /// </summary>
    public class MainMenuController : Singleton<MainMenuController>
    {
        public PackProgressView packProgressView;
        public GameProgressArcView gameProgressArcView;
        public TutorialCursorView dailyLevelTutorialCursorView;

        #region LifeCycle

        private void OnEnable()
        {
            UpdatePackProgressView();

            dailyLevelTutorialCursorView.gameObject.SetActive(!PlayerSettings.Instance.IsDailyLevelTutorialShown);
        }

        #endregion

        #region Public

        public void UpdatePackProgressView()
        {
            var unlockedPackId = PlayerSettings.Instance.UnlockedPackId;
            var levelsCount = Singleton<PacksInfo>.Instance.packLevelsCount[unlockedPackId];
            var passedLevelsCount = PlayerSettings.Instance.UnlockedLevelId(unlockedPackId);

            packProgressView.SetupView(unlockedPackId, 1f * passedLevelsCount / levelsCount);
        }

        #endregion

        #region Events

        public void OnSelectPackClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();
            Singleton<RouterController>.Instance.ShowSelectPackView(null, null);
        }

        /// <summary>
        /// Starts the daily level once DailyLevelDelayHours have passed since the last one was
        /// completed; before that the tap does nothing but the click sound.
        /// </summary>
        public void OnDailyLevelClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();

            PlayerSettings.Instance.IsDailyLevelTutorialShown = true;
            dailyLevelTutorialCursorView.gameObject.SetActive(false);

            if (DailyLevelSecondsLeft() > 0 || Singleton<RouterController>.Instance.gameView.gameObject.activeSelf)
            {
                return;
            }

            Singleton<RouterController>.Instance.ShowGameView(() =>
            {
                Singleton<GameController>.Instance.StartGame(true);

                // The first daily level is explained over the game view, once.
                if (!PlayerSettings.Instance.IsDailyLevelTutorialDialogShown)
                {
                    PlayerSettings.Instance.IsDailyLevelTutorialDialogShown = true;
                    Singleton<DialogsManager>.Instance.ShowDailyLevelTutorialDialog();
                }
            }, null);
        }

        public void OnSettingsClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();
            Singleton<DialogsManager>.Instance.ShowSettingsDialog();
        }

        #endregion

        #region Private

        private int DailyLevelSecondsLeft()
        {
            var passedSeconds = (DateTime.Now - PlayerSettings.Instance.LastDailyLevelCompleteDate).TotalSeconds;

            return (int)Math.Ceiling(Math.Max(0, Fillword.Utils.Consts.DailyLevelDelayHours * 3600 - passedSeconds));
        }

        #endregion
    }
}
