/*
 * Holds game-wide tuning values as static readonly fields: hint amounts, retry limits, delays in
 * hours or minutes, and the store page address. They are set once when the class is first used, so
 * changing them means editing these initializers rather than writing at runtime.
 */
using Fillwords.Models;
using UnityEngine;

namespace Fillword.Utils
{
    public class Consts
    {
        public static readonly string GameId = "YOUR_GAME_ID";
        public static readonly int InitHintAmount = 10;
        public static readonly int RateAppDialogMinPassedLevelsCount = 10;
        public static readonly int BonusHintsMinWordsAmount = 36;
        public static readonly int BonusHintsMaxWordsAmount = 72;
        public static readonly int BonusWordsForHintRate = 12;
        public static readonly int MaxTryWrongWordCount = 1;
        public static readonly int MaxTryWrongWordLengthCount = 2;
        public static readonly int HintsTutorialMaxTryWrongWordCount = 3;
        public static readonly int MaxBotsCount = 10;
        public static readonly int DailyLevelDelayHours = 24;
        public static readonly int DailyLevelHintsBonus = 5;
        public static readonly int SocialLoginBonusHintsCount = 10;
        public static readonly int SocialInviteFriendsBonusHintsCount = 10;
        public static readonly int ProgressArcMaxFriendsCount = 30;
        /// <summary>
        /// Readonly guards only the array reference; its elements can still be overwritten, so
        /// treat them as read-only by convention.
        /// </summary>
        public static readonly int[] RewardedVideoDelayMinutes = {1, 5, 10, 30, 120, 240};
        public static readonly IntVector2 InstantSaleTimeSecond = new IntVector2(40, 60);
        public static readonly int InstantSaleDelayHours = 24;
        public static readonly int SocialPostMessageBonusHintsCount = 10;
        public static readonly int SocialPostDelayHours = 12;
        public static readonly int MinExtraWordLength = 3;
        /// <summary>
        /// Evaluated once at type initialization, appending whatever Application.identifier returns
        /// at that moment.
        /// </summary>
        public static readonly string StoreLink = "https://play.google.com/store/apps/details?id=" + Application.identifier;
    }
}
