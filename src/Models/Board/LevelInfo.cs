/*
 * The constructor reads the whole level from the locale's stored JSON. The letters become a char
 * array, the tutorial flag is read, and each listed word becomes a lower-cased WordInfo.
 * Dictionary lookups go to LevelsStorage with the same locale.
 */
using System.Collections.Generic;
using Fillwords.Models.Storage;
using Fillwords.Utils.Localization;
using SimpleJSON;

namespace Fillwords.Models.Board
{
    /// <summary>
    /// A level of the current locale read from LevelsStorage; pack -1 is the daily list.
    /// </summary>
    public class LevelInfo
    {
        private readonly string _localeName;

        public int PackId { get; private set; }
        public int LevelId { get; private set; }
        public char[] Characters { get; private set; }
        public List<WordInfo> Words { get; private set; }
        public bool IsTutorialLevel { get; private set; }

        public LevelInfo(int packId, int levelId)
        {
            PackId = packId;
            LevelId = levelId;
            // The locale is captured once, so IsWordInDictionary checks the locale the level was
            // built with even if the locale changes later.
            _localeName = LocalizationUtils.Instance.GetLocaleName();

            var level = LevelsStorage.Instance.Level(_localeName, packId, levelId);
            Characters = level["letters"].Value.ToCharArray();
            IsTutorialLevel = level["tutorial"].AsBool;
            Words = new List<WordInfo>();
            foreach (JSONNode word in level["words"].AsArray)
            {
                Words.Add(new WordInfo(word.Value.ToLower()));
            }
        }

        public bool IsWordInDictionary(string word)
        {
            return LevelsStorage.Instance.IsWordInDictionary(_localeName, word);
        }
    }
}
