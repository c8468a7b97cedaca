/*
 * Persists the player's progress, purchases, timers and flags in PlayerPrefs, one key per value,
 * and saves after most writes. Progress keys get the current locale name appended, and per-pack
 * ones also get the pack id, so each language keeps its own packs, levels and board states.
 * Changes to hints, unlocked packs or levels, and the no-ads flag start SyncPlayerSettings. That
 * method loads the server state, applies it only if its version is higher, then uploads a fresh
 * GameState. The hint count is stored as base64 of a salt followed by the number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Fillwords.Controllers;
using Fillwords.Models.Server;
using Fillwords.Models.Social;
using Fillwords.Utils;
using Fillwords.Utils.Localization;
using UnityEngine;

namespace Fillwords.Models
{
  public class PlayerSettings
  {
    /// <summary>
    /// Prefix that SetSecureInt writes before the number and that GetSecureInt requires on read.
    /// </summary>
    private const string CodeSalt = "<CODE_SALT>";

    /// <summary>
    /// Reported at full progress whenever the hint count is set to 200 or more.
    /// </summary>
    private const string HintsAchievementId = "<ACHIEVEMENT_HINTS_ID>";

    private const string SessionCodePropertyName = "_scode";

    private const string ApplicationOpensCountPropertyName = "_ApplicationOpensCount";
    private const string HintsAmountPropertyName = "_HintsAmount";
    private const string BonusHintsAimWordsAmountPropertyName = "_BonusHintsAimWordsAmount";
    private const string BonusHintsRemainWordsAmountPropertyName = "_BonusHintsRemainWordsAmount";
    private const string QuestProgressPropertyName = "_QuestProgressPropertyName";
    private const string SaleStartDatePropertyName = "_SaleStartDate";
    private const string IsSaleDialogShownPropertyName = "_IsSaleDialogShown";
    private const string CurrentSaleItemIndexPropertyName = "_CurrentSaleItemIndex";
    private const string MaxSoldSaleItemIndexPropertyName = "_MaxSoldSaleItemIndex";
    private const string BoardStatePropertyName = "_BoardState";
    private const string FriendsInfoPropertyName = "_FriendsInfo";
    private const string LastBotsSimulationDatePropertyName = "_LastBotsSimulationDate";
    private const string LastDailyLevelCompleteDatePropertyName = "_LastDailyLevelCompleteDate";
    private const string LastInstantSaleDatePropertyName = "_LastInstantSaleDatePropertyName";
    private const string LastSocialMessagePostDatePropertyName = "_LastSocialMessagePostDate";
    private const string IsReceiveSocialLoginBonusPropertyName = "_IsReceiveSocialLoginBonus";
    private const string IsReceiveSocialInviteFriendsBonusPropertyName = "IsReceiveSocialInviteFriendsBonus";
    
    /// <summary>
    /// These keys are stored per locale, and the unlocked and last active level keys also get the
    /// pack id appended, e.g. pack 2 uses "_UnlockedLevelId" + locale + "2".
    /// </summary>
    private const string LastActivePackIdPropertyName = "_LastActiveUnlockedPackId";
    private const string UnlockedPackIdPropertyName = "_UnlockedPackId";
    private const string UnlockedLevelIdPropertyName = "_UnlockedLevelId";
    private const string LastActiveLevelIdPropertyName = "_LastActiveLevelId";

    private const string IsHintsTutorialShownPropertyName = "_IsHintsTutorialShown";
    private const string IsDailyLevelTutorialShownPropertyName = "_IsDailyLevelTutorialShown";
    private const string IsDailyLevelTutorialDialogShownPropertyName = "_IsDailyLevelTutorialDialogShown";
    private const string IsExtraWordsTutorialShownPropertyName = "_IsExtraWordsTutorialShown";
    private const string NoAdsPropertyName = "_NoAds";
    private const string IsSocialNetworkLinkedPropertyName = "_IsSocialNetworkLinked";
    private const string IsSoundMutedPropertyName = "_IsSoundMuted";
    private const string LocaleNamePropertyName = "_LocaleName";
    private const string LastRewardedVideoViewedTimePropertyName = "_LastRewardedVideoViewedTime";
    private const string PlayingLevelTimePropertyName = "_PlayingLevelTime";

    private const string RewardedVideoDelayPropertyName = "_RewardedVideoDelay";
    private const string RewardedVideoDelayIndexPropertyName = "_RewardedVideoDelayIndex";
    private const string IsJoinedVkGroupPropertyName = "_IsJoinedVkGroup";
    private const string IsJoinedVkGamesGroupPropertyName = "_IsJoinedVkGamesGroup";

    /// <summary>
    /// Created once with the class, and the private constructor keeps it the only instance.
    /// </summary>
    private static readonly PlayerSettings _instance = new PlayerSettings();

    private PlayerSettings()
    {
    }

    public static PlayerSettings Instance
    {
      get
      {
        return _instance;
      }
    }

    /// <summary>
    /// Requests the server state and passes a reply through RestorePlayerSettings, which then calls
    /// onSuccess. onFailure goes to the request unchanged.
    /// </summary>
    public void LoadAndRestorePlayerSettings(Action onSuccess, Action onFailure)
    {
      ServerRequestManager.Instance.SendRequest(new DataRequest(gameState =>
      {
        this.RestorePlayerSettings(gameState, onSuccess);
      }, onFailure));
    }

    /// <summary>
    /// Applies the server state only when its Version is higher than that of a newly built
    /// GameState, then refreshes the active menus and the hint text. onSuccess runs in both cases,
    /// so SyncPlayerSettings uploads even when nothing was applied.
    /// </summary>
    public void RestorePlayerSettings(GameState gameState, Action onSuccess)
    {
      GameState curGameState = new GameState();

      if (gameState.Version > curGameState.Version)
      {
        gameState.SaveState();

        if (MainMenuController.Instance.gameObject.activeSelf)
        {
          MainMenuController.Instance.UpdatePackProgressView();
          MainMenuController.Instance.gameProgressArcView.UpdatePlayerInfos();
        }

        if (SelectPackController.Instance.gameObject.activeSelf)
        {
          SelectPackController.Instance.ScrollToLastActivePack();
        }

        // Runs whenever a newer state was applied, whichever menus are open.
        PurchasesController.UpdateAllHintsAmountText();
      }

      if (onSuccess != null)
      {
        onSuccess();
      }
    }  

    /// <summary>
    /// The upload happens only after a successful load, since the failure callback is null. The
    /// social save runs at once, without waiting for either request.
    /// </summary>
    public void SyncPlayerSettings()
    {
      LoadAndRestorePlayerSettings(
        () =>
        {
          ServerRequestManager.Instance.SendRequest(new SetDataRequest(new GameState(), null, null));
        }, null);

      SocialController.Instance.SaveGame();
    }
    /// <summary>
    /// Reads the unlocked pack and that pack's unlocked level for the locale, then flattens them
    /// with PacksInfo. E.g. with counts {10, 20}, pack 1 and level 5 give 15; with nothing stored,
    /// both are 0 and the score is 0.
    /// </summary>
    public int CurrentScore(string locale=null)
    {
      if (string.IsNullOrEmpty(locale))
      {
        locale = LocalizationUtils.Instance.GetLocaleName();
      }

      int unlockedPackId = PlayerPrefs.GetInt(UnlockedPackIdPropertyName + locale);
      return Singleton<PacksInfo>.Instance.LevelInfoToScore(
        new IntVector2(
          unlockedPackId, 
          PlayerPrefs.GetInt(UnlockedLevelIdPropertyName + locale + unlockedPackId, 0)));
    }

    public bool IsAuthorized
    {
      get
      {
        return !string.IsNullOrEmpty(SessionCode);
      }
    }
    /// <summary>
    /// Stored as plain text, and setting an empty string makes IsAuthorized false.
    /// </summary>
    public string SessionCode
    {
      get
      {
        return PlayerPrefs.GetString(SessionCodePropertyName, string.Empty);
      }
      set
      {
        PlayerPrefs.SetString(SessionCodePropertyName, value);
        PlayerPrefs.Save();
      }
    }
    public int ApplicationOpensCount
    {
      get
      {
        return PlayerPrefs.GetInt(ApplicationOpensCountPropertyName, 0);
      }
      set
      {
        PlayerPrefs.SetInt(ApplicationOpensCountPropertyName, value);
        PlayerPrefs.Save();
      }
    }
    public int HintsAmount
    {
      get
      {
        // A default of -1 marks a missing key, which yields InitHintAmount. A stored value without
        // the salt prefix reads as 0, not as the initial amount.
        int hintsAmount = GetSecureInt(HintsAmountPropertyName, -1);

        if (hintsAmount < 0)
        {
          hintsAmount = Fillword.Utils.Consts.InitHintAmount;
        }

        return hintsAmount;
      }
      set
      {        
        // Read before the write so that only a real change starts a sync, while the achievement is
        // reported even when the value is unchanged.
        int prevHints = HintsAmount;
        if (value >= 200)
        {
          UnityEngine.Social.ReportProgress(HintsAchievementId, 100, (bool result) => { });
        }
        SetSecureInt(HintsAmountPropertyName, value);     
        if (value != prevHints)
        {
          SyncPlayerSettings();
        }
      }
    }
    /// <summary>
    /// Writes the count without the achievement report or a sync, so it starts no server traffic.
    /// </summary>
    public void UpdateHints(int hintsCount)
    {
      SetSecureInt(HintsAmountPropertyName, hintsCount);
    }
    public int BonusHintsAimWordsAmount
    {
      get
      {
        // Reads as -1 until first set.
        return PlayerPrefs.GetInt(BonusHintsAimWordsAmountPropertyName, -1);
      }
      set
      {
        PlayerPrefs.SetInt(BonusHintsAimWordsAmountPropertyName, value);
        PlayerPrefs.Save();
      }
    }
    public int BonusHintsRemainWordsAmount
    {
      get
      {
        return PlayerPrefs.GetInt(BonusHintsRemainWordsAmountPropertyName, 0);
      }
      set
      {
        PlayerPrefs.SetInt(BonusHintsRemainWordsAmountPropertyName, value);
        PlayerPrefs.Save();
      }
    }
    public int QuestProgress
    {
      get
      {
        return PlayerPrefs.GetInt(QuestProgressPropertyName, 0);
      }
      set
      {
        PlayerPrefs.SetInt(QuestProgressPropertyName, value);
        PlayerPrefs.Save();
      }
    }
    public int LastActivePackId
    {
      get
      {
        // A stored negative pack id reads as 0.
        return Math.Max(0, PlayerPrefs.GetInt(LastActivePackIdPropertyName + LocalizationUtils.Instance.GetLocaleName(), 0));
      }
      set
      {
        PlayerPrefs.SetInt(LastActivePackIdPropertyName + LocalizationUtils.Instance.GetLocaleName(), value);
        PlayerPrefs.Save();
      }
    }
    public int UnlockedPackId
    {
      get
      {
        return PlayerPrefs.GetInt(UnlockedPackIdPropertyName + LocalizationUtils.Instance.GetLocaleName(), 0);
      }
      set
      {        
        // Never lowers the pack: newValue is the larger of the current and requested ids, and the
        // stored value is capped at the last pack. E.g. with 5 packs and pack 2 unlocked, setting
        // 7 stores 4 and syncs, while setting 1 keeps 2 and does not sync.
        int prevValue = this.UnlockedPackId;
        int newValue = Math.Max(this.UnlockedPackId, value);
        PlayerPrefs.SetInt(
          UnlockedPackIdPropertyName + LocalizationUtils.Instance.GetLocaleName(), 
          Math.Min(newValue, Singleton<PacksInfo>.Instance.PacksCount - 1));
        PlayerPrefs.Save();
        if (prevValue != newValue)
        {
          this.SyncPlayerSettings();
        }
      }
    }
    /// <summary>
    /// Same one-way rule per pack: the level only rises, and a sync runs only when it did.
    /// </summary>
    public void SetUnlockedLevelId(int packId, int levelId)
    {
      int prevValue = this.UnlockedLevelId(packId);
      int newValue = Math.Max(levelId, this.UnlockedLevelId(packId));
      PlayerPrefs.SetInt(UnlockedLevelIdPropertyName + LocalizationUtils.Instance.GetLocaleName() + packId, newValue);
      PlayerPrefs.Save();
      if (prevValue != newValue)
      {
        this.SyncPlayerSettings();
      }
    }
    public int UnlockedLevelId(int packId)
    {
      return PlayerPrefs.GetInt(UnlockedLevelIdPropertyName + LocalizationUtils.Instance.GetLocaleName() + packId, 0);
    }
    
    /// <summary>
    /// Rebuilds the given locale's progress from a flat score. Earlier packs get their full level
    /// count, board states up to the current pack are cleared, and the unlocked pack, its level and
    /// the last active pack are written directly, so unlike the setters this can lower progress.
    /// Nothing here calls Save or syncs. With {10, 20} and score 15, pack 0 gets 10, pack 1 gets
    /// level 5, and the last active level is 5.
    /// </summary>
    public void UpdateProgress(int score, string localeName)
    {
      IntVector2 levelInfo = Singleton<PacksInfo>.Instance.ScoreToLevelInfo(score);
      // A score at or past the total (pack -1) has finished the last pack.
      if (levelInfo.x < 0)
      {
        levelInfo = new IntVector2(Singleton<PacksInfo>.Instance.PacksCount - 1, Singleton<PacksInfo>.Instance.packLevelsCount[Singleton<PacksInfo>.Instance.PacksCount - 1]);
      }
      
      for (int i = 0; i < levelInfo.x; i++)
      {
        PlayerPrefs.SetInt(UnlockedLevelIdPropertyName + localeName + i, Singleton<PacksInfo>.Instance.packLevelsCount[i]);
      }
      // Includes the current pack, so its saved board is dropped as well.
      for (int i = 0; i <= levelInfo.x; i++)
      {
        PlayerPrefs.SetString(BoardStatePropertyName + localeName + i, string.Empty);
      }

      PlayerPrefs.SetInt(UnlockedPackIdPropertyName + localeName, levelInfo.x);
      PlayerPrefs.SetInt(UnlockedLevelIdPropertyName + localeName + levelInfo.x, levelInfo.y);
      PlayerPrefs.SetInt(LastActivePackIdPropertyName + localeName, levelInfo.x);
      // A finished last pack starts over at its first level, as GameController leaves it.
      PlayerPrefs.SetInt(LastActiveLevelIdPropertyName + localeName + levelInfo.x, levelInfo.y % Singleton<PacksInfo>.Instance.packLevelsCount[levelInfo.x]);
    }
    /// <summary>
    /// Written as given, with no range check.
    /// </summary>
    public void SetLastActiveLevelId(int packId, int levelId)
    {
      PlayerPrefs.SetInt(LastActiveLevelIdPropertyName + LocalizationUtils.Instance.GetLocaleName() + packId, levelId);
      PlayerPrefs.Save();
    }
    /// <summary>
    /// Reads as 0 when the pack has no stored level.
    /// </summary>
    public int LastActiveLevelId(int packId)
    {
      return PlayerPrefs.GetInt(LastActiveLevelIdPropertyName + LocalizationUtils.Instance.GetLocaleName() + packId, 0);
    }
    public DateTime SaleStartDate
    {
      get
      {
        // Stored as the string of DateTime.ToBinary, and a missing key reads as DateTime.MinValue.
        // A stored string that is not a number throws from Int64.Parse.
        var binary = PlayerPrefs.GetString(SaleStartDatePropertyName, string.Empty);
        return string.IsNullOrEmpty(binary) ? DateTime.MinValue : DateTime.FromBinary(Int64.Parse(binary));
      }
      set
      {
        PlayerPrefs.SetString(SaleStartDatePropertyName, value.ToBinary().ToString());
        PlayerPrefs.Save();
      }
    }
    public bool IsSaleDialogShown
    {
      get
      {
        // Booleans in this class are stored as 1 or 0, and any positive value reads as true.
        return PlayerPrefs.GetInt(IsSaleDialogShownPropertyName, 0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsSaleDialogShownPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public int CurrentSaleItemIndex
    {
      get
      {
        return PlayerPrefs.GetInt(CurrentSaleItemIndexPropertyName, 0);
      }
      set
      {
        // Capped at the last sale item index but not floored, so with an empty list the cap is -1.
        PlayerPrefs.SetInt(
          CurrentSaleItemIndexPropertyName,
          Math.Min(
            value, 
            Singleton<PurchasesController>.Instance.saleStoreItems.Count - 1));
        PlayerPrefs.Save();
      }
    }
    public int MaxSoldSaleItemIndex
    {
      get
      {
        // A value of -1 means nothing has been sold, and the setter keeps the larger of the stored
        // and new values, so the value never decreases.
        return PlayerPrefs.GetInt(MaxSoldSaleItemIndexPropertyName, -1);
      }
      set
      {
        PlayerPrefs.SetInt(MaxSoldSaleItemIndexPropertyName,
          Math.Max(this.MaxSoldSaleItemIndex, value)
          );
        PlayerPrefs.Save();
      }
    }
    public void SetBoardState(int packId, string boardState)
    {
      // Stored per locale and pack; UpdateProgress clears it with an empty string, which is also
      // the default.
      PlayerPrefs.SetString(BoardStatePropertyName + LocalizationUtils.Instance.GetLocaleName() + packId, boardState);
      PlayerPrefs.Save();
    }
    public string GetBoardState(int packId)
    {
      return PlayerPrefs.GetString(BoardStatePropertyName + LocalizationUtils.Instance.GetLocaleName() + packId, string.Empty);
    }
    public List<PlayerInfo> FriendsInfoList
    {
      get
      {
        // Splits on ';', skips blanks, and trims and parses each entry. Entries whose parse failed
        // (null id) are dropped, so one bad entry does not lose the rest.
        List<PlayerInfo> result = new List<PlayerInfo>();
        string[] infoList = PlayerPrefs.GetString(FriendsInfoPropertyName, string.Empty).Split(';');
        for (int i = 0; i < infoList.Length; i++)
        {
          if (string.IsNullOrEmpty(infoList[i]))
          {
            continue;
          }

          PlayerInfo playerInfo = new PlayerInfo(infoList[i].Trim());
          if (!string.IsNullOrEmpty(playerInfo.id))
            result.Add(playerInfo);
        }

        return result;
      }
      set
      {
        // each player separated by ";"
        StringBuilder builder = new StringBuilder();
        // Separators go only between entries, so an empty list stores an empty string, which reads
        // back as an empty list.
        for (int playerIndex = 0; playerIndex < value.Count; playerIndex++)
        {
          if (builder.Length > 0)
          {
            builder.Append(";");
          }
          builder.Append(value[playerIndex].Description());
        }

        PlayerPrefs.SetString(FriendsInfoPropertyName, builder.ToString());
        PlayerPrefs.Save();
      }
    }
    public DateTime LastBotsSimulationDate
    {
      get
      {
        var binary = PlayerPrefs.GetString(LastBotsSimulationDatePropertyName, string.Empty);
        
        // Unlike the other dates, a missing key reads as the current time, so on first read no
        // time has elapsed since it.
        return string.IsNullOrEmpty(binary) ? DateTime.Now : DateTime.FromBinary(Int64.Parse(binary));
      }
      set
      {
        PlayerPrefs.SetString(LastBotsSimulationDatePropertyName, value.ToBinary().ToString());
        PlayerPrefs.Save();
      }
    }
    public DateTime LastDailyLevelCompleteDate
    {
      get
      {
        // This and the next two dates use the same encoding as SaleStartDate and also default to
        // DateTime.MinValue.
        var binary = PlayerPrefs.GetString(LastDailyLevelCompleteDatePropertyName, string.Empty);
        return string.IsNullOrEmpty(binary) ? DateTime.MinValue : DateTime.FromBinary(Int64.Parse(binary));
      }
      set
      {
        PlayerPrefs.SetString(LastDailyLevelCompleteDatePropertyName, value.ToBinary().ToString());
        PlayerPrefs.Save();
      }
    }
    public DateTime LastInstantSaleDate
    {
      get
      {
        var binary = PlayerPrefs.GetString(LastInstantSaleDatePropertyName, string.Empty);
        return string.IsNullOrEmpty(binary) ? DateTime.MinValue : DateTime.FromBinary(Int64.Parse(binary));
      }
      set
      {
        PlayerPrefs.SetString(LastInstantSaleDatePropertyName, value.ToBinary().ToString());
        PlayerPrefs.Save();
      }
    }
    public DateTime LastSocialMessagePostDate
    {
      get
      {
        var binary = PlayerPrefs.GetString(LastSocialMessagePostDatePropertyName, string.Empty);
        return string.IsNullOrEmpty(binary) ? DateTime.MinValue : DateTime.FromBinary(Int64.Parse(binary));
      }
      set
      {
        PlayerPrefs.SetString(LastSocialMessagePostDatePropertyName, value.ToBinary().ToString());
        PlayerPrefs.Save();
      }
    }
    public bool IsReceiveSocialLoginBonus
    {
      get
      {
        return PlayerPrefs.GetInt(IsReceiveSocialLoginBonusPropertyName,0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsReceiveSocialLoginBonusPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public bool IsReceiveSocialInviteFriendsBonus
    {
      get
      {
        return PlayerPrefs.GetInt(IsReceiveSocialInviteFriendsBonusPropertyName,0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsReceiveSocialInviteFriendsBonusPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    
    public bool IsHintsTutorialShown
    {
      get
      {
        return PlayerPrefs.GetInt(IsHintsTutorialShownPropertyName,0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsHintsTutorialShownPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public bool IsExtraWordsTutorialShown
    {
      get
      {
        return PlayerPrefs.GetInt(IsExtraWordsTutorialShownPropertyName,0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsExtraWordsTutorialShownPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public bool IsDailyLevelTutorialShown
    {
      get
      {
        return PlayerPrefs.GetInt(IsDailyLevelTutorialShownPropertyName,0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsDailyLevelTutorialShownPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public bool IsDailyLevelTutorialDialogShown
    {
      get
      {
        return PlayerPrefs.GetInt(IsDailyLevelTutorialDialogShownPropertyName,0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsDailyLevelTutorialDialogShownPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public bool IsJoinedVkGroup
    {
      get
      {
        return PlayerPrefs.GetInt(IsJoinedVkGroupPropertyName, 0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsJoinedVkGroupPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public bool IsJoinedVkGamesGroup
    {
      get
      {
        return PlayerPrefs.GetInt(IsJoinedVkGamesGroupPropertyName, 0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsJoinedVkGamesGroupPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public bool NoAds
    {
      get
      {
        return PlayerPrefs.GetInt(NoAdsPropertyName, 0) > 0;
      }
      set
      {        
        // Read before the write so the comparison below sees the old flag.
        bool prevValue = this.NoAds;
        PlayerPrefs.SetInt(NoAdsPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();

        // Чтобы не создавать сетевой трафик при каждом обновлении рекламы
        if (value != prevValue)
        {
          this.SyncPlayerSettings();
        }
      }
    }
    /// <summary>
    /// Writes the raw number without syncing, and the getter treats any positive number as true and
    /// 0 or less as false.
    /// </summary>
    public void UpdateNoAds(int noAds)
    {
      PlayerPrefs.SetInt(NoAdsPropertyName, noAds);
      PlayerPrefs.Save();
    }
    public bool IsSocialNetworkLinked(SocialPlatform socialPlatform)
    {
      // One key per platform, with the platform's string value appended.
      return PlayerPrefs.GetInt(IsSocialNetworkLinkedPropertyName + SocialNetworkExtention.StringValue(socialPlatform), 0) > 0;
    }
    public void SetSocialNetworkLinked(SocialPlatform socialPlatform, bool isLinked)
    {
      PlayerPrefs.SetInt(IsSocialNetworkLinkedPropertyName + SocialNetworkExtention.StringValue(socialPlatform), isLinked ? 1 : 0);
      PlayerPrefs.Save();
    }
    public bool IsSoundMuted
    {
      get
      {
        return PlayerPrefs.GetInt(IsSoundMutedPropertyName, 0) > 0;
      }
      set
      {
        PlayerPrefs.SetInt(IsSoundMutedPropertyName, value ? 1 : 0);
        PlayerPrefs.Save();
      }
    }
    public string LocaleName
    {
      get
      {
        // Empty until set.
        return PlayerPrefs.GetString(LocaleNamePropertyName, string.Empty);
      }
      set
      {
        PlayerPrefs.SetString(LocaleNamePropertyName, value);
        PlayerPrefs.Save();
      }
    }
    public DateTime LastRewardedVideoViewedTime
    {
      get
      {
        var binary = PlayerPrefs.GetString(LastRewardedVideoViewedTimePropertyName, string.Empty);
        // Reads as DateTime.MinValue when missing, so the last view counts as long ago.
        return string.IsNullOrEmpty(binary) ? DateTime.MinValue : DateTime.FromBinary(Int64.Parse(binary));
      }
      set
      {
        PlayerPrefs.SetString(LastRewardedVideoViewedTimePropertyName, value.ToBinary().ToString());
        PlayerPrefs.Save();
      }
    }
    public int PlayingLevelTime
    {
      get
      {
        // Stored per locale, like the progress keys.
        return PlayerPrefs.GetInt(PlayingLevelTimePropertyName + LocalizationUtils.Instance.GetLocaleName(), 0);
      }
      set
      {
        PlayerPrefs.SetInt(PlayingLevelTimePropertyName + LocalizationUtils.Instance.GetLocaleName(), value);
        PlayerPrefs.Save();
      }
    }
    public int RewardedVideoDelay
    {
      get
      {
        // When the device locale is not Russian, the stored value is ignored and the last entry of
        // RewardedVideoDelayMinutes is always returned. Otherwise the getter returns the stored
        // value, or the first entry if none is stored.
        if (!LocalizationUtils.Instance.IsRussianDeviceLocale())
        {
          return Fillword.Utils.Consts.RewardedVideoDelayMinutes[Fillword.Utils.Consts.RewardedVideoDelayMinutes.Length - 1];
        }
        return PlayerPrefs.GetInt(RewardedVideoDelayPropertyName, Fillword.Utils.Consts.RewardedVideoDelayMinutes[0]);
      }
      set
      {
        PlayerPrefs.SetInt(RewardedVideoDelayPropertyName, value);
        PlayerPrefs.Save();
      }
    }
    public int RewardedVideoDelayIndex
    {
      get
      {
        // The getter caps at the last index and the setter wraps by the table length, e.g. with 3
        // entries, setting 4 stores 1.
        return Math.Min(PlayerPrefs.GetInt(RewardedVideoDelayIndexPropertyName, 0), Fillword.Utils.Consts.RewardedVideoDelayMinutes.Length - 1);
      }
      set
      {
        PlayerPrefs.SetInt(RewardedVideoDelayIndexPropertyName, value % Fillword.Utils.Consts.RewardedVideoDelayMinutes.Length);
        PlayerPrefs.Save();
      }
    }
    


    /// <summary>
    /// Undoes SetSecureInt: it base64-decodes, checks the salt prefix and parses the rest, e.g. the
    /// salt followed by "25" gives 25. A missing key returns defaultValue and a wrong prefix
    /// returns 0, while malformed base64 or digits throw to the caller.
    /// </summary>
    private int GetSecureInt(string key, int defaultValue = 0)
    {
      string hintsEncoded = PlayerPrefs.GetString(key, string.Empty);
      if (string.IsNullOrEmpty(hintsEncoded))
      {
        return defaultValue;
      }

      byte[] hintsEncodedBytes = Convert.FromBase64String(hintsEncoded);
      string hintsDecoded = System.Text.Encoding.UTF8.GetString(hintsEncodedBytes);
      if (!hintsDecoded.StartsWith(CodeSalt))
      {
        return 0;
      }

      return Int32.Parse(hintsDecoded.Substring(CodeSalt.Length));
    }

    /// <summary>
    /// Stores base64 of the UTF-8 salt plus the decimal number, and saves at once.
    /// </summary>
    private void SetSecureInt(string key, int intValue)
    {
      byte[] hintsBytes = System.Text.Encoding.UTF8.GetBytes(CodeSalt + intValue);
      string hintsStr = System.Convert.ToBase64String(hintsBytes);
      PlayerPrefs.SetString(key, hintsStr);
      PlayerPrefs.Save();
    }
  }
}
