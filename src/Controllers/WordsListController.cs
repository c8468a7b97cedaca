using System.Collections.Generic;
using System.Text;
using Fillwords.Models.Board;
using UnityEngine;

namespace Fillwords.Controllers
{
    /// <summary>
    /// The level's word list: one WordController row per word, made from wordPrefab under
    /// wordsContainer. Rows are kept between levels; extra ones are hidden.
    /// </summary>
    public class WordsListController : MonoBehaviour
    {
        public GameObject wordPrefab;
        public Transform wordsContainer;

        private readonly List<WordController> _rows = new List<WordController>();
        private readonly List<WordController> _words = new List<WordController>();

        public void Setup(List<WordInfo> wordInfos)
        {
            while (_rows.Count < wordInfos.Count)
            {
                var wordController = Instantiate(wordPrefab, Vector3.zero, Quaternion.identity).GetComponent<WordController>();
                wordController.transform.SetParent(wordsContainer, false);
                _rows.Add(wordController);
            }

            _words.Clear();
            for (var i = 0; i < _rows.Count; i++)
            {
                _rows[i].gameObject.SetActive(i < wordInfos.Count);
                if (i < wordInfos.Count)
                {
                    _rows[i].Setup(wordInfos[i]);
                    _words.Add(_rows[i]);
                }
            }
        }

        public bool HasAvailableHint()
        {
            foreach (var word in _words)
            {
                if (word.HasHiddenCharacter)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The first word not guessed yet, or null when all are.
        /// </summary>
        public string GetFirstUnguessedWord()
        {
            foreach (var word in _words)
            {
                if (!word.WordInfo.IsGuessed)
                {
                    return word.WordInfo.Word;
                }
            }

            return null;
        }

        public bool IsAllWordsGuessed()
        {
            return GetFirstUnguessedWord() == null;
        }

        /// <summary>
        /// The row of this entry, or null when it is guessed already.
        /// </summary>
        public WordController GetGuessWord(WordInfo wordInfo)
        {
            foreach (var word in _words)
            {
                if (word.WordInfo == wordInfo && !wordInfo.IsGuessed)
                {
                    return word;
                }
            }

            return null;
        }

        public void OnWordAlreadyFound(string foundWord)
        {
            foreach (var word in _words)
            {
                if (string.Compare(word.WordInfo.Word, foundWord, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    word.PlayAlreadyFoundAnimation();
                }
            }
        }

        /// <summary>
        /// "word;hintPosition;word;hintPosition", as GameController.LoadGameState reads it.
        /// </summary>
        public string GetWordsListState()
        {
            var sb = new StringBuilder();
            foreach (var word in _words)
            {
                if (sb.Length > 0)
                {
                    sb.Append(";");
                }

                sb.Append(word.WordInfo.Word).Append(";").Append(word.WordInfo.HintPosition);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reveals the next letter of the first unguessed word that still hides one; false when no
        /// word has a letter left to reveal.
        /// </summary>
        public bool ShowNextHint()
        {
            foreach (var word in _words)
            {
                if (word.ShowNextHint())
                {
                    return true;
                }
            }

            return false;
        }

        public void ShowAllHints()
        {
            foreach (var word in _words)
            {
                word.ShowAllHints();
            }
        }
    }
}
