/*
 * One shared instance is created on first use. It caches each locale's parsed levels file and a
 * lower-cased word set. Level and IsWordInDictionary both go through Load, which parses a locale
 * only on its first request.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Fillwords.Models.Storage
{
    /// <summary>
    /// Reads Levels/&lt;locale&gt; from Resources once per locale:
    /// {"packs": [[level, ...], ...], "daily": [level, ...], "dictionary": [word, ...]}.
    /// </summary>
    public class LevelsStorage
    {
        private static LevelsStorage _instance;

        private readonly Dictionary<string, JSONNode> _levels = new Dictionary<string, JSONNode>();
        private readonly Dictionary<string, HashSet<string>> _dictionaries = new Dictionary<string, HashSet<string>>();

        public static LevelsStorage Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LevelsStorage();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Pack -1 is the daily list.
        /// </summary>
        public JSONNode Level(string localeName, int packId, int levelId)
        {
            var levels = Load(localeName);

            // e.g. pack 0, level 3 reads packs[0][3], while pack -1, level 3 reads daily[3].
            return packId < 0 ? levels["daily"][levelId] : levels["packs"][packId][levelId];
        }

        public bool IsWordInDictionary(string localeName, string word)
        {
            Load(localeName);

            // The stored words and the query are both lower-cased, so the check ignores case, e.g.
            // "Cat" matches a stored "CAT".
            return _dictionaries[localeName].Contains(word.ToLower());
        }

        private JSONNode Load(string localeName)
        {
            JSONNode levels;
            // Both caches are filled together on a miss, so a cached levels entry means its word
            // set exists, which IsWordInDictionary relies on.
            if (!_levels.TryGetValue(localeName, out levels))
            {
                levels = JSON.Parse((Resources.Load("Levels/" + localeName) as TextAsset).text);
                _levels[localeName] = levels;

                var dictionary = new HashSet<string>();
                foreach (JSONNode word in levels["dictionary"].AsArray)
                {
                    dictionary.Add(word.Value.ToLower());
                }
                _dictionaries[localeName] = dictionary;
            }

            return levels;
        }
    }
}
