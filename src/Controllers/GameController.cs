/*
 * Runs one level of the word game and moves the player on to the next. StartGame builds the board
 * and word list, restoring guesses and hints saved for the pack. The characters board passes each
 * traced word to OnWordSelected, and CheckSelectedWord sorts it into found, already found, extra
 * or not found. Found and extra words go into _alreadyFoundWords and are saved with the word
 * list's hint state, so a level can be resumed. When every word is guessed, OnLevelComplete
 * advances and stores the pack and level ids, reports score and analytics, then fades into the
 * next level or leaves the game view. Pack id -1 marks the daily level, which grants hints and
 * returns to the main menu instead.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Models.Server;
using Fillwords.Utils;
using Fillwords.Utils.Localization;
using Fillwords.Utils.Share;
using UnityEngine;

namespace Fillwords.Controllers
{
    /// <summary>
    /// Registered in StartGame as the characters board's listener, so OnWordSelected receives every
    /// traced word.
    /// </summary>
    public class GameController : Singleton<GameController>, ICharactersBoardListener
    {
        public CharactersBoardController charactersBoardController;
        public WordsListController wordsListController;
        public GameProgressController gameProgressController;

        public CanvasGroup headerView;
        public CanvasGroup boardView;

        public UnityEngine.UI.Text statisticText;

        public Models.HintButtonView hintButtonView;
        public Views.Hints.BonusHintsButtonView bonusHintsButtonView;

        public Views.TutorialCursorView hintTutorialCursorView;

        public Views.Game.Quest.QuestProgressView questProgressView;

        public UnityEngine.UI.Button skipLevelButton;

        /// <summary>
        /// Path colour cycle: CheckSelectedWord advances the index after each found word and wraps
        /// it by the array length. StartGame reads it directly, so the array must not be empty.
        /// </summary>
        public Color[] wordColors;

        /// <summary>
        /// -1 while the daily level is played; otherwise an index into the pack level counts.
        /// </summary>
        private int _packId;
        private int _levelId;

        /// <summary>
        /// True for the daily level, or when the level is exactly the furthest unlocked one. A
        /// replayed earlier level is not scoring. This gates time tracking, level analytics and
        /// quest energy.
        /// </summary>
        private bool _isScoringLevel;

        private Models.Board.LevelInfo _levelInfo;

        /// <summary>
        /// Seconds counted by Update; it is moved into the stored total and reset on completion or
        /// disable.
        /// </summary>
        private float _playingLevelTime;

        private int _currentWordColorId;

        /// <summary>
        /// Lower-cased texts of level words and extra words found so far. Any repeat is reported as
        /// AlreadyFound, and this list becomes the first line of the saved board state.
        /// </summary>
        private List<string> _alreadyFoundWords;

        /// <summary>
        /// Together with _lastTriedWordCount, this catches the same wrong word traced repeatedly in
        /// a row. Any accepted or repeated word resets both.
        /// </summary>
        private string _lastTriedWord = string.Empty;
        private int _lastTriedWordCount;
        /// <summary>
        /// Wrong words since the last accepted one; at a threshold it reveals the hint tutorial
        /// cursor.
        /// </summary>
        private int _triesWordCount;

        /// <summary>
        /// Set as soon as the last word is guessed, before the delayed OnLevelComplete runs, so
        /// OnMainMenuClick ignores clicks in between.
        /// </summary>
        private bool _levelComplete;

        private void Awake()
        {
            _alreadyFoundWords = new List<string>();
        }

        private void Start()
        {
            // A negative goal means no bonus goal was ever generated, so a smaller first goal is
            // made.
            if (PlayerSettings.Instance.BonusHintsAimWordsAmount < 0)
            {
                GenerateBonusHints(true);
            }
        }

        private void OnEnable()
        {
            headerView.alpha = 1;
            boardView.alpha = 1;
            headerView.gameObject.SetActive(true);
            boardView.gameObject.SetActive(true);

            statisticText.text = string.Empty;
            hintTutorialCursorView.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // Time played is only added up for scoring levels in normal packs. It is added to the
            // stored total here so a session left mid-level still counts, and only once.
            if (_isScoringLevel && _packId >= 0)
            {
                PlayerSettings.Instance.PlayingLevelTime += (int)_playingLevelTime;
                _playingLevelTime = 0;
            }
        }

        private void Update()
        {
            // Time only runs while the component is enabled, and only on scoring levels outside
            // the daily pack.
            if (_isScoringLevel && _packId >= 0)
            {
                _playingLevelTime += Time.deltaTime;
            }
        }

        public void OnLevelComplete()
        {
            // Runs with every word guessed: it clears the saved board, finishes time tracking,
            // then either handles the daily level or advances pack and level.
            _levelComplete = true;

            statisticText.text = string.Empty;

            DOTween.Sequence().InsertCallback(0.1f, () => { Singleton<SoundController>.Instance.PlayLevelCompleteSound(); });

            hintTutorialCursorView.gameObject.SetActive(false);
            // Clearing the pack's saved state keeps the finished level from being restored by the
            // next StartGame.
            PlayerSettings.Instance.SetBoardState(_packId, string.Empty);

            if (_isScoringLevel && _packId >= 0)
            {
                // Local time is added, reported, then both the stored total and the local counter
                // are zeroed, so OnDisable has nothing left to add twice.
                PlayerSettings.Instance.PlayingLevelTime += (int)_playingLevelTime;
                Singleton<Analytics>.Instance.TrackPlayingLevelTime(Singleton<Models.PacksInfo>.Instance.LevelInfoToScore(new Models.IntVector2(_packId, _levelId)), PlayerSettings.Instance.PlayingLevelTime);
                PlayerSettings.Instance.PlayingLevelTime = 0;
                _playingLevelTime = 0;
                Singleton<Analytics>.Instance.TrackLevelProgress(false, _packId, _levelId);
            }

            if (_packId == -1)
            {
                // Daily level: the bonus is added, and closing the dialog fades out the game and
                // opens the main menu.
                PlayerSettings.Instance.HintsAmount += Fillword.Utils.Consts.DailyLevelHintsBonus;
                PurchasesController.UpdateAllHintsAmountText();

                Singleton<DialogsManager>.Instance.ShowReceiveHintsDialog(Fillword.Utils.Consts.DailyLevelHintsBonus,
                    () => { HideGameViews(() => { Singleton<RouterController>.Instance.ShowMainMenuView(null, null); }); });

                // Daily levels wrap around. For example, with 30 daily levels, finishing level 29
                // gives (29 + 1) % 30 = 0.
                _levelId = (_levelId + 1) % Singleton<Models.PacksInfo>.Instance.dailyLevelsCount;
                PlayerSettings.Instance.SetUnlockedLevelId(_packId, _levelId);
                PlayerSettings.Instance.SetLastActiveLevelId(_packId, _levelId);
                PlayerSettings.Instance.LastDailyLevelCompleteDate = System.DateTime.Now;
                Notifications.Instance.UpdateDailyLevelNotification();

                Singleton<Analytics>.Instance.TrackEvent("complete_daily_level");
                Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, Fillword.Utils.Consts.DailyLevelHintsBonus, "reward", "daily_level");
                // Returning here skips pack progression, score reporting and achievements below.
                return;
            }

            // Read before the unlock values change, so a rise in score can be detected afterwards.
            var previousScore = PlayerSettings.Instance.CurrentScore(null);
            var boardPackComplete = false;
            var isPackComplete = false;

            // Example: a pack of 10 levels finished at level 9 gives 10 >= 10. The old pack's last
            // active level is reset to 0 and its unlocked level set to 10, then the next pack is
            // entered.
            _levelId++;
            if (_levelId >= Singleton<Models.PacksInfo>.Instance.packLevelsCount[_packId])
            {
                isPackComplete = true;

                PlayerSettings.Instance.SetLastActiveLevelId(_packId, 0);
                PlayerSettings.Instance.SetUnlockedLevelId(_packId, _levelId);

                _packId++;
                // Past the last pack the ids wrap to pack 0, and boardPackComplete sends the
                // player out of the game view below.
                if (_packId >= Singleton<Models.PacksInfo>.Instance.PacksCount)
                {
                    boardPackComplete = true;
                    _packId = 0;
                }

                // Entering the furthest unlocked pack resumes at its unlocked level. Any other
                // pack starts at level 0 with its saved board cleared.
                if (_packId == PlayerSettings.Instance.UnlockedPackId)
                {
                    _levelId = PlayerSettings.Instance.UnlockedLevelId(_packId);
                }
                else
                {
                    _levelId = 0;
                    PlayerSettings.Instance.SetBoardState(_packId, string.Empty);
                }
            }

            PlayerSettings.Instance.LastActivePackId = _packId;
            PlayerSettings.Instance.SetLastActiveLevelId(_packId, _levelId);

            // Math.Max keeps unlocks from ever moving back when an earlier level is replayed.
            PlayerSettings.Instance.UnlockedPackId = Math.Max(PlayerSettings.Instance.UnlockedPackId, _packId);
            PlayerSettings.Instance.SetUnlockedLevelId(_packId, Math.Max(PlayerSettings.Instance.UnlockedLevelId(_packId), _levelId));

            // The server is only asked to store the score when completing this level raised it.
            if (PlayerSettings.Instance.CurrentScore(null) > previousScore)
            {
                Singleton<ServerRequestManager>.Instance.SendRequest(new SetScoreRequest(null, null));
            }

            UnityEngine.Social.ReportScore(PlayerSettings.Instance.CurrentScore(null), "YOUR_LEADERBOARD_ID", result => { });

            // Reports the achievement at index _packId - 1 at 100 percent on every completion
            // while in a pack past the first.
            if (_packId > 0)
            {
                UnityEngine.Social.ReportProgress(GPGSIds.Achievements[_packId - 1], 100d, result => { });
            }

            // After the last pack, _packId is already 0 and the report above was skipped, so the
            // last pack's achievement is reported here.
            if (boardPackComplete)
            {
                // OnMainMenuClick ignores clicks while _levelComplete is set, so it is cleared first.
                _levelComplete = false;
                OnMainMenuClick();

                UnityEngine.Social.ReportProgress(GPGSIds.Achievements[Singleton<Models.PacksInfo>.Instance.PacksCount - 1], 100d, result => { });
            }
            else
            {
                // Fades out, plays the progress animation, then ShowGameViews starts the level
                // whose ids were just stored.
                HideGameViews(() => { gameProgressController.PlayLevelCompleteAnimation(isPackComplete, ShowGameViews); });
            }
        }

        /// <summary>
        /// Rebuilds the level from stored ids. It is called again by ShowGameViews after each
        /// completed non-daily level.
        /// </summary>
        public void StartGame(bool dailyLevel = false, bool continueGame = false)
        {
            _levelComplete = false;
            // Must be cleared before LoadGameState, which appends the restored found words to this
            // list.
            _alreadyFoundWords.Clear();

            Singleton<SoundController>.Instance.PlayStartLevelSound();
            Singleton<AdsController>.Instance.ShowBannerAd();

            hintTutorialCursorView.gameObject.SetActive(false);

            _packId = dailyLevel ? -1 : PlayerSettings.Instance.LastActivePackId;
            _levelId = PlayerSettings.Instance.LastActiveLevelId(_packId);

            // Scoring needs the active pack and level to match the furthest unlocked pair exactly.
            _isScoringLevel = dailyLevel || (PlayerSettings.Instance.UnlockedPackId == _packId && PlayerSettings.Instance.UnlockedLevelId(PlayerSettings.Instance.UnlockedPackId) == _levelId);

            _levelInfo = new Models.Board.LevelInfo(_packId, _levelId);
            charactersBoardController.Setup(_levelInfo.Characters, () => {});
            charactersBoardController.CharactersBoardListener = this;
            charactersBoardController.pathDrawer.color = wordColors[_currentWordColorId];

            // LoadGameState relies on _packId being set, since saved state is kept per pack. It
            // returns the level words with their restored guessed and hint state.
            wordsListController.Setup(LoadGameState(_levelInfo.Words));

            // The skip button shows only while the word list still has a hint to reveal; it is
            // re-checked after every hint.
            skipLevelButton.gameObject.SetActive(wordsListController.HasAvailableHint());
            hintButtonView.UpdateState();

            statisticText.text = string.Empty;

            if (!dailyLevel)
            {
                // Asks the server for a count tied to the next score index. Counts under 10 are
                // printed plainly, because the "0,0" pattern would pad them: 5 would become "05",
                // while 12345 becomes "12,345". On failure the text is cleared.
                Singleton<ServerRequestManager>.Instance.SendRequest(new ScoreCountRequest(Singleton<Models.PacksInfo>.Instance.LevelInfoToScore(new Models.IntVector2(_packId, _levelId)) + 1, count => { statisticText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Game.Statistic", string.Empty), count < 10 ? count.ToString() : count.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture)); }, () => { statisticText.text = string.Empty; }));
            }

            // The first two levels of pack 0 show an explanation dialog first. The traced tutorial
            // path appears only after it is dismissed, and only if the level is marked as a
            // tutorial.
            if (_packId == 0 && _levelId == 0)
            {
                Singleton<DialogsManager>.Instance.ShowTutorialInfoDialog(LocalizedStringHelper.Instance.LocalizedString("Tutorial.Game.OneWord", string.Empty), LocalizedStringHelper.Instance.LocalizedString("Tutorial.Play", string.Empty), () => { if (_levelInfo.IsTutorialLevel) charactersBoardController.ShowTutorial(wordsListController.GetFirstUnguessedWord()); });
            }
            else if (_packId == 0 && _levelId == 1)
            {
                Singleton<DialogsManager>.Instance.ShowTutorialInfoDialog(LocalizedStringHelper.Instance.LocalizedString("Tutorial.Game.TwoWord", string.Empty), LocalizedStringHelper.Instance.LocalizedString("Tutorial.Play", string.Empty), () => { if (_levelInfo.IsTutorialLevel) charactersBoardController.ShowTutorial(wordsListController.GetFirstUnguessedWord()); });
            }
            else if (_levelInfo.IsTutorialLevel)
            {
                charactersBoardController.ShowTutorial(wordsListController.GetFirstUnguessedWord());
            }

            // The rate dialog is considered from pack 2 onward, or once the level id reaches the
            // minimum count in any pack.
            if (_packId > 1 || _levelId >= Fillword.Utils.Consts.RateAppDialogMinPassedLevelsCount)
            {
                if (RateAppDialogController.IsDialogAvailable())
                {
                    Singleton<DialogsManager>.Instance.ShowRateAppDialog();
                }
            }

            if (_isScoringLevel && _packId >= 0)
            {
                Singleton<Analytics>.Instance.TrackLevelProgress(true, _packId, _levelId);
            }

            // If the restored state already marks every word guessed, the level completes straight
            // away.
            if (wordsListController.IsAllWordsGuessed())
            {
                Singleton<AdsController>.Instance.HideBannerAd();

                OnLevelComplete();
            }
        }

        public void OnMainMenuClick()
        {
            // Clicks during level completion are ignored so the completion flow is not
            // interrupted.
            if (_levelComplete)
            {
                return;
            }

            Singleton<SoundController>.Instance.PlayClickSound();
            charactersBoardController.HideTutorial();

            Singleton<AdsController>.Instance.HideBannerAd();
            Singleton<RouterController>.Instance.ShowSelectPackView(null, null);
            Singleton<AdsController>.Instance.ShowInterstitialAd(true);
        }

        public void OnHintClick()
        {
            // This is the flat score index of the level, used only as an analytics label.
            var levelId = Models.PacksInfo.Instance.LevelInfoToScore(new Models.IntVector2(_levelInfo.PackId, _levelInfo.LevelId));

            Singleton<SoundController>.Instance.PlayClickSound();
            hintTutorialCursorView.gameObject.SetActive(false);
            PlayerSettings.Instance.IsHintsTutorialShown = true;

            // With no hints, the player is sent to a social post offer or the store. The post
            // offer needs a Russian device locale and enough hours since the last post.
            if (PlayerSettings.Instance.HintsAmount == 0)
            {
                if (LocalizationUtils.Instance.IsRussianDeviceLocale() && (System.DateTime.Now - PlayerSettings.Instance.LastSocialMessagePostDate).TotalHours > Fillword.Utils.Consts.SocialPostDelayHours)
                {
                    Singleton<DialogsManager>.Instance.ShowVkPostHintBonusDialog();
                }
                else
                {
                    Singleton<PurchasesController>.Instance.OpenStore();
                }

                Singleton<Analytics>.Instance.TrackEvent("click_hint_without_hints", "level_id", levelId);
            }
            else
            {
                // A hint is spent only when the word list actually revealed one. The state is then
                // saved, so the revealed letter survives a restart.
                if (wordsListController.ShowNextHint())
                {
                    PlayerSettings.Instance.HintsAmount--;

                    hintButtonView.UpdateState();
                    SaveGameState();

                    Singleton<Analytics>.Instance.TrackEvent("click_hint", "level_id", levelId);
                    Singleton<Analytics>.Instance.TrackHintsAmountChanges(false, 1, "use_hint", "level_" + levelId);

                    skipLevelButton.gameObject.SetActive(wordsListController.HasAvailableHint());
                }
            }
        }

        public void OnSkipLevelClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();

            // Only the accept button starts the purchase; both choices and the click itself are
            // tracked.
            Singleton<DialogsManager>.Instance.ShowRequestDialog(
                LocalizedStringHelper.Instance.LocalizedString("Dialog.Warning.Title", string.Empty),
                LocalizedStringHelper.Instance.LocalizedString("Dialog.SkipLevel.Message", string.Empty),
                LocalizedStringHelper.Instance.LocalizedString("Dialog.SkipLevel.AcceptButton", string.Empty),
                () =>
                {
                    Singleton<Analytics>.Instance.TrackEvent("skip_level_bought_start");
                    Singleton<PurchasesController>.Instance.BuySkipLevel();
                },
                () => { Singleton<Analytics>.Instance.TrackEvent("skip_level_bought_cancel"); });

            Singleton<Analytics>.Instance.TrackEvent("skip_level_bought_click");
        }

        public void OnSkipLevelBought()
        {
            // Reveals all hints and saves them, so the skip also holds after the level is
            // reloaded.
            wordsListController.ShowAllHints();

            SaveGameState();

            var levelId = Models.PacksInfo.Instance.LevelInfoToScore(new Models.IntVector2(_levelInfo.PackId, _levelInfo.LevelId));
            Singleton<Analytics>.Instance.TrackEvent("skip_level_bought_complete", "level_id", levelId);

            skipLevelButton.gameObject.SetActive(wordsListController.HasAvailableHint());
        }

        public void OnBonusHintsInfoClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();

            // The message shows words remaining and hints per goal. For example, a goal of 30 with
            // a rate of 10 shows 3 hints.
            Singleton<DialogsManager>.Instance.ShowInfoDialog(
                    LocalizedStringHelper.Instance.LocalizedString("BonusHints.Info.Title", string.Empty),
                    string.Format(LocalizedStringHelper.Instance.LocalizedString("BonusHints.Info.Message", string.Empty), PlayerSettings.Instance.BonusHintsRemainWordsAmount, PlayerSettings.Instance.BonusHintsAimWordsAmount / Fillword.Utils.Consts.BonusWordsForHintRate));

            Singleton<Analytics>.Instance.TrackEvent("click_bonus_hints_info");
        }

        public void OnShuffleCharactersClick()
        {
            // Shuffling only runs while the board accepts input. The tutorial path is hidden first
            // and rebuilt in the shuffle callback, because character positions change.
            if (charactersBoardController.IsInteractable)
            {
                charactersBoardController.HideTutorial();

                charactersBoardController.ShuffleCharacters(() => { if (_levelInfo.IsTutorialLevel) charactersBoardController.ShowTutorial(wordsListController.GetFirstUnguessedWord()); });
                Singleton<SoundController>.Instance.PlayShuffleSound();
            }
            else
            {
                Singleton<SoundController>.Instance.PlayClickSound();
            }
        }

        /// <summary>
        /// The goal is min + k * rate, with k drawn from 0 to (max - min) / rate. The +1 is needed
        /// because Random.Range excludes its integer maximum. Example: min 20, max 50, rate 10
        /// gives a goal of 20, 30, 40 or 50. The first goal uses a third of both bounds.
        /// </summary>
        private void GenerateBonusHints(bool firstGeneration = false)
        {
            var minWordsAmount = firstGeneration ? (Fillword.Utils.Consts.BonusHintsMinWordsAmount / 3) : Fillword.Utils.Consts.BonusHintsMinWordsAmount;
            var maxWordsAmount = firstGeneration ? (Fillword.Utils.Consts.BonusHintsMaxWordsAmount / 3) : Fillword.Utils.Consts.BonusHintsMaxWordsAmount;

            PlayerSettings.Instance.BonusHintsAimWordsAmount = minWordsAmount + UnityEngine.Random.Range(0, (maxWordsAmount - minWordsAmount) / Fillword.Utils.Consts.BonusWordsForHintRate + 1) * Fillword.Utils.Consts.BonusWordsForHintRate;
            // The countdown restarts at the full goal; CheckSelectedWord decrements it for each
            // new extra word.
            PlayerSettings.Instance.BonusHintsRemainWordsAmount = PlayerSettings.Instance.BonusHintsAimWordsAmount;

            bonusHintsButtonView.UpdateView(!firstGeneration);
        }

        public void OnAskFriendsClick()
        {
            Singleton<SoundController>.Instance.PlayClickSound();
            ShareManager.Instance.AskFriends();

            Singleton<Analytics>.Instance.TrackEvent("click_ask_friends");
        }

        /// <summary>
        /// Fades the header and board out together over 0.3 s, deactivates them, then calls
        /// onComplete.
        /// </summary>
        private void HideGameViews(System.Action onComplete)
        {
            DOTween.Sequence()
                .Insert(0, headerView.DOFade(0, 0.3f))
                .Insert(0, boardView.DOFade(0, 0.3f))
                .OnComplete(() =>
                {
                    headerView.gameObject.SetActive(false);
                    boardView.gameObject.SetActive(false);

                    onComplete?.Invoke();
                });
        }

        /// <summary>
        /// Undoes HideGameViews and starts the level stored by OnLevelComplete.
        /// </summary>
        private void ShowGameViews()
        {
            headerView.gameObject.SetActive(true);
            boardView.gameObject.SetActive(true);

            headerView.DOFade(1, 0.3f);
            boardView.DOFade(1, 0.3f);

            StartGame(false, true);
        }

        /// <summary>
        /// CheckSelectedWord makes the state changes and visual release. This method updates the
        /// wrong-try counters, the hint cursor and the sounds, then returns the result to the
        /// board.
        /// </summary>
        public Models.Board.SelectWordResult OnWordSelected(Controllers.SelectedWord.SelectedWordController selectedWordController)
        {
            var selectedWord = selectedWordController.SelectedWord();

            var selectWordResult = CheckSelectedWord(selectedWordController);

            // The tutorial path is rebuilt after every attempt so it points at the first word
            // still unguessed.
            if (_levelInfo.IsTutorialLevel)
            {
                charactersBoardController.ShowTutorial(wordsListController.GetFirstUnguessedWord());
            }

            switch (selectWordResult)
            {
                case Models.Board.SelectWordResult.None:
                    break;

                case Models.Board.SelectWordResult.Found:
                    _lastTriedWord = string.Empty;
                    _lastTriedWordCount = 0;
                    _triesWordCount = 0;

                    hintTutorialCursorView.gameObject.SetActive(false);

                    Singleton<SoundController>.Instance.PlaySelectWordSuccessSound();
                    break;

                case Models.Board.SelectWordResult.NotFound:
                    _triesWordCount++;

                    // The hint cursor appears after enough wrong words in a row, until a hint
                    // click marks the hints tutorial shown.
                    if (_triesWordCount >= Fillword.Utils.Consts.HintsTutorialMaxTryWrongWordCount && !PlayerSettings.Instance.IsHintsTutorialShown)
                    {
                        _triesWordCount = 0;
                        hintTutorialCursorView.gameObject.SetActive(true);
                    }

                    // Compared in lower case, so the same word traced in another case still counts
                    // as a repeat.
                    if (_lastTriedWord.Equals(selectedWord.ToLower()))
                    {
                        _lastTriedWordCount++;
                    }
                    else
                    {
                        _lastTriedWord = selectedWord.ToLower();
                        _lastTriedWordCount = 1;
                    }

                    // Example: with a limit of 2, the third identical wrong word in a row shows
                    // the no-such-word dialog. The counter then restarts.
                    if (_lastTriedWordCount > Fillword.Utils.Consts.MaxTryWrongWordCount)
                    {
                        Singleton<DialogsManager>.Instance.ShowInfoDialog(
                            LocalizedStringHelper.Instance.LocalizedString("Dialog.Warning.Title", string.Empty),
                            string.Format(LocalizedStringHelper.Instance.LocalizedString("Game.NoWord", string.Empty), selectedWord.ToUpper()));

                        _lastTriedWord = string.Empty;
                        _lastTriedWordCount = 0;
                    }

                    Singleton<SoundController>.Instance.PlaySelectWordFailedSound();
                    break;

                case Models.Board.SelectWordResult.AlreadyFound:
                    _lastTriedWord = string.Empty;
                    _lastTriedWordCount = 0;
                    _triesWordCount = 0;

                    wordsListController.OnWordAlreadyFound(selectedWord);

                    Singleton<SoundController>.Instance.PlaySelectWordAlreadyFoundSound();
                    break;

                case Models.Board.SelectWordResult.ExtraWord:
                    _lastTriedWord = string.Empty;
                    _lastTriedWordCount = 0;
                    _triesWordCount = 0;

                    Singleton<SoundController>.Instance.PlaySelectWordSuccessSound();
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            return selectWordResult;
        }

        /// <summary>
        /// Checks in order: repeats, then level words, then dictionary extra words, and otherwise
        /// not found. Each branch releases or accepts the selection itself.
        /// </summary>
        private Models.Board.SelectWordResult CheckSelectedWord(Controllers.SelectedWord.SelectedWordController selectedWordController)
        {
            var selectedWord = selectedWordController.SelectedWord().ToLower();

            // The text is lower-cased above, matching how words are stored in the found list.
            if (_alreadyFoundWords.Contains(selectedWord))
            {
                selectedWordController.ReleaseCharacters(Models.Board.SelectWordResult.AlreadyFound, ColorTheme.Instance.GetSelectWordResultColor(Models.Board.SelectWordResult.AlreadyFound));
                return Models.Board.SelectWordResult.AlreadyFound;
            }

            foreach (var word in _levelInfo.Words)
            {
                if (string.Compare(word.Word, selectedWord, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var wordController = wordsListController.GetGuessWord(word);
                    // With no controller from the word list, the loop moves on to further entries
                    // with the same text.
                    if (wordController == null)
                    {
                        continue;
                    }

                    wordController.OnGuess();

                    // _levelComplete is set at once, while completion itself runs 0.3 s later
                    // through the action below.
                    if (wordsListController.IsAllWordsGuessed())
                    {
                        _levelComplete = true;
                        Singleton<AdsController>.Instance.HideBannerAd();
                    }

                    System.Action action = () =>
                    {
                        DOTween.Sequence().InsertCallback(0.3f, OnLevelComplete);
                    };

                    // On scoring levels, the completion action is handed to the quest energy
                    // animation instead of being invoked here. Otherwise it runs directly once all
                    // words are guessed.
                    if (_isScoringLevel)
                    {
                        questProgressView.CollectEnergy(Views.Game.Quest.QuestProgressView.EnergySource.GuessedWord, charactersBoardController.selectedWordController.transform.position, wordsListController.IsAllWordsGuessed() ? action : null, 0f);
                    }
                    else if (wordsListController.IsAllWordsGuessed())
                    {
                        action.Invoke();
                    }

                    _currentWordColorId = (_currentWordColorId + 1) % wordColors.Length;
                    charactersBoardController.pathDrawer.color = wordColors[_currentWordColorId];

                    _alreadyFoundWords.Add(selectedWord);

                    selectedWordController.AcceptWord(wordController, ColorTheme.Instance.GetSelectWordResultColor(Models.Board.SelectWordResult.Found));
                    // Saved after each found word, so the board state matches the list that was
                    // just updated.
                    SaveGameState();

                    return Models.Board.SelectWordResult.Found;
                }
            }

            // Extra words must reach the minimum length and be in the level dictionary. Adding
            // them to the found list makes later repeats return AlreadyFound.
            if (selectedWord.Length >= Fillword.Utils.Consts.MinExtraWordLength && _levelInfo.IsWordInDictionary(selectedWord))
            {
                _alreadyFoundWords.Add(selectedWord);

                // Each new extra word counts the bonus goal down; at zero it gives its hints and a
                // new goal.
                if (--PlayerSettings.Instance.BonusHintsRemainWordsAmount <= 0)
                {
                    // Example: a goal of 30 with a rate of 10 grants 3 hints. GenerateBonusHints
                    // then sets a new goal, and the dialog shows both the old and new goal.
                    var prevAim = PlayerSettings.Instance.BonusHintsAimWordsAmount;
                    PlayerSettings.Instance.HintsAmount += prevAim / Fillword.Utils.Consts.BonusWordsForHintRate;
                    PurchasesController.UpdateAllHintsAmountText();
                    GenerateBonusHints();
                    Singleton<DialogsManager>.Instance.ShowBonusHintsInfoDialog(prevAim, prevAim / Fillword.Utils.Consts.BonusWordsForHintRate, PlayerSettings.Instance.BonusHintsAimWordsAmount, PlayerSettings.Instance.BonusHintsAimWordsAmount / Fillword.Utils.Consts.BonusWordsForHintRate);
                }
                else
                {
                    bonusHintsButtonView.UpdateView();
                }

                System.Action extraWordAction = () =>
                {
                    if (_isScoringLevel)
                    {
                        questProgressView.CollectEnergy(Views.Game.Quest.QuestProgressView.EnergySource.ExtraWord, charactersBoardController.selectedWordController.transform.position, null, 0.6f);
                    }

                    selectedWordController.ReleaseCharacters(Models.Board.SelectWordResult.ExtraWord, ColorTheme.Instance.GetSelectWordResultColor(Models.Board.SelectWordResult.ExtraWord));
                };

                // The first extra word ever shows a tutorial, and the energy and release wait for
                // its callback. After that they run immediately.
                if (!PlayerSettings.Instance.IsExtraWordsTutorialShown)
                {
                    PlayerSettings.Instance.IsExtraWordsTutorialShown = true;
                    Singleton<DialogsManager>.Instance.ShowTutorialInfoDialog(LocalizedStringHelper.Instance.LocalizedString("Tutorial.Game.ExtraWord", string.Empty), LocalizedStringHelper.Instance.LocalizedString("Tutorial.Continue", string.Empty), extraWordAction);
                }
                else
                {
                    extraWordAction();
                }

                SaveGameState();

                return Models.Board.SelectWordResult.ExtraWord;
            }

            selectedWordController.ReleaseCharacters(Models.Board.SelectWordResult.NotFound, ColorTheme.Instance.GetSelectWordResultColor(Models.Board.SelectWordResult.NotFound));

            return Models.Board.SelectWordResult.NotFound;
        }

        /// <summary>
        /// Writes "found1;found2" then a newline, then the word list's own state string. It is
        /// stored per pack id, so each pack keeps one board at a time.
        /// </summary>
        private void SaveGameState()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (var word in _alreadyFoundWords)
            {
                if (sb.Length > 0)
                {
                    sb.Append(";");
                }

                sb.Append(word);
            }

            sb.Append("\n").Append(wordsListController.GetWordsListState());

            PlayerSettings.Instance.SetBoardState(_packId, sb.ToString());
        }

        /// <summary>
        /// Returns a new list over the given entries, with guessed flags and hint positions applied
        /// from the saved state.
        /// </summary>
        private List<Models.Board.WordInfo> LoadGameState(List<Models.Board.WordInfo> wordInfos)
        {
            var copyWordInfos = new List<Models.Board.WordInfo>(wordInfos);
            var boardStateLines = PlayerSettings.Instance.GetBoardState(_packId).Split('\n');
            // Anything other than exactly two lines, such as a cleared state, leaves the words as
            // given.
            if (boardStateLines.Length != 2)
            {
                return copyWordInfos;
            }

            _alreadyFoundWords.AddRange(boardStateLines[0].Split(';'));

            // The second line alternates word and hint position. For example, "cat;2;dog;0" sets
            // cat to 2 and dog to 0. int.Parse throws if a position is not an integer.
            var words = boardStateLines[1].Split(';');
            for (var i = 0; i < words.Length; i += 2)
            {
                var word = words[i];
                var hintPosition = int.Parse(words[i + 1]);

                Models.Board.WordInfo wordInfo = null;

                foreach (var copyWordInfo in copyWordInfos)
                {
                    if (string.Compare(word, copyWordInfo.Word, System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        wordInfo = copyWordInfo;
                        break;
                    }
                }

                // Saved words that do not belong to this level are skipped.
                if (wordInfo == null)
                {
                    continue;
                }

                // A word counts as guessed when its saved text appears in the restored found list.
                wordInfo.IsGuessed = _alreadyFoundWords.Contains(word);
                wordInfo.HintPosition = hintPosition;
            }

            return copyWordInfos;
        }
    }
}
