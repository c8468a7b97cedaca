using System.Collections.Generic;
using DG.Tweening;
using Fillwords.Models.Board;
using Fillwords.Views.Hints;
using UnityEngine;

namespace Fillwords.Controllers
{
    /// <summary>
    /// One row of the word list: a HintWordView with a cell per letter of its word. Hinted letters
    /// show at once; a guessed word's letters show as the selected letters fly into its cells.
    /// </summary>
    [RequireComponent(typeof(HintWordView))]
    public class WordController : MonoBehaviour
    {
        private HintWordView _hintWordView;

        public WordInfo WordInfo { get; private set; }

        /// <summary>
        /// The row's cells in letter order.
        /// </summary>
        public List<HintCharacterView> Characters
        {
            get { return _hintWordView.Characters; }
        }

        /// <summary>
        /// True while the word is unguessed and a hint can still reveal one of its letters.
        /// </summary>
        public bool HasHiddenCharacter
        {
            get { return !WordInfo.IsGuessed && WordInfo.HintPosition < WordInfo.Word.Length; }
        }

        public void Setup(WordInfo wordInfo)
        {
            WordInfo = wordInfo;
            _hintWordView = GetComponent<HintWordView>();
            _hintWordView.Initialize(wordInfo.Word.Length);

            // A guessed word shows all its letters, otherwise the ones hints revealed.
            var shownCount = wordInfo.IsGuessed ? wordInfo.Word.Length : wordInfo.HintPosition;
            for (var i = 0; i < wordInfo.Word.Length; i++)
            {
                Characters[i].Character = wordInfo.Word[i].ToString();
                if (i < shownCount)
                {
                    _hintWordView.SetCharacter(i, Characters[i].Character, false);
                }
            }
        }

        /// <summary>
        /// Marks the word guessed; its cells are filled by the letters flying in.
        /// </summary>
        public void OnGuess()
        {
            WordInfo.IsGuessed = true;
        }

        public bool ShowNextHint()
        {
            if (!HasHiddenCharacter)
            {
                return false;
            }

            _hintWordView.SetCharacter(WordInfo.HintPosition, Characters[WordInfo.HintPosition].Character);
            WordInfo.HintPosition++;

            return true;
        }

        public void ShowAllHints()
        {
            while (ShowNextHint())
            {
            }
        }

        /// <summary>
        /// The row pops to show where the word already found is.
        /// </summary>
        public void PlayAlreadyFoundAnimation()
        {
            transform.DOScale(1.1f, 0.15f).OnComplete(() =>
            {
                transform.DOScale(1f, 0.15f);
            });
        }
    }
}
