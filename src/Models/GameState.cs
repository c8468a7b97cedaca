using System.Collections.Generic;
using System.Text;
using Fillwords.Utils.Localization;
using SimpleJSON;

namespace Fillwords.Models
{
    /// <summary>
    /// The state kept on the server and in the cloud save: hints, no-ads and each locale's score.
    /// Its string form is JSON, e.g. {"hints":12,"noAds":0,"scores":{"en":3,"ru":0,...}}.
    /// </summary>
    public class GameState
    {
        private const string HintsKey = "hints";
        private const string NoAdsKey = "noAds";
        private const string ScoresKey = "scores";

        private int _hints;
        private bool _noAds;
        private Dictionary<string, int> _scores = new Dictionary<string, int>();

        /// <summary>
        /// The current local state.
        /// </summary>
        public GameState()
        {
            _hints = PlayerSettings.Instance.HintsAmount;
            _noAds = PlayerSettings.Instance.NoAds;
            foreach (var locale in LocalizationUtils.Instance.LocaleNames)
            {
                _scores[locale] = PlayerSettings.Instance.CurrentScore(locale);
            }
        }

        /// <summary>
        /// Reads the string form back. A profile that never stored a state answers an empty
        /// string, which gives an empty state of Version 0. Locales missing from it are left alone
        /// by SaveState.
        /// </summary>
        public GameState(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                return;
            }

            JSONNode json = JSON.Parse(state);
            _hints = json[HintsKey].AsInt;
            _noAds = json[NoAdsKey].AsInt > 0;
            foreach (var locale in LocalizationUtils.Instance.LocaleNames)
            {
                if (!string.IsNullOrEmpty(json[ScoresKey][locale].Value))
                {
                    _scores[locale] = json[ScoresKey][locale].AsInt;
                }
            }
        }

        /// <summary>
        /// The sum of the locale scores: a state with more progress is the newer one.
        /// </summary>
        public int Version
        {
            get
            {
                int version = 0;
                foreach (var score in _scores.Values)
                {
                    version += score;
                }
                return version;
            }
        }

        /// <summary>
        /// Writes this state into PlayerSettings through the setters that start no sync. Only the
        /// locales whose score differs are rewritten, since UpdateProgress also clears boards.
        /// </summary>
        public void SaveState()
        {
            foreach (var score in _scores)
            {
                if (score.Value != PlayerSettings.Instance.CurrentScore(score.Key))
                {
                    PlayerSettings.Instance.UpdateProgress(score.Value, score.Key);
                }
            }
            PlayerSettings.Instance.UpdateHints(_hints);
            PlayerSettings.Instance.UpdateNoAds(_noAds ? 1 : 0);
        }

        /// <summary>
        /// The string sent as the server's data parameter.
        /// </summary>
        public string GetParametersString()
        {
            return ToString();
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("{\"").Append(HintsKey).Append("\":").Append(_hints)
                .Append(",\"").Append(NoAdsKey).Append("\":").Append(_noAds ? 1 : 0)
                .Append(",\"").Append(ScoresKey).Append("\":{");
            bool first = true;
            foreach (var score in _scores)
            {
                if (!first)
                {
                    builder.Append(",");
                }
                builder.Append("\"").Append(score.Key).Append("\":").Append(score.Value);
                first = false;
            }
            return builder.Append("}}").ToString();
        }
    }
}
