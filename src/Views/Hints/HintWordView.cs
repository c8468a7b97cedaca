/*
 * Lays out one hint word as a row of letter cells taken from a reusable pool of HintCharacterView
 * instances. Awake fills the pool in advance; Initialize then returns the previous word's cells to
 * the pool, sizes the grid cells so the requested count fits the width, and draws that many cells
 * back out in order. SetCharacter fills one cell by index, so Initialize must run first for the
 * word's length. Cells are only deactivated and re-pooled, never destroyed.
 */
using System.Collections.Generic;
using Fillwords.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Hints
{
    public class HintWordView : MonoBehaviour
    {
        /// <summary>
        /// Prefab cloned for each new cell; it must carry a HintCharacterView component.
        /// </summary>
        public GameObject characterHintViewPrefab;
        public CanvasGroup canvasGroup;
        /// <summary>
        /// Upper bound on a cell's side, so short words do not get oversized letters.
        /// </summary>
        public float maxCharacterViewSize = 100;
        /// <summary>
        /// Number of cells created up front in Awake before any word is shown.
        /// </summary>
        public int initCharacterHintPoolSize = 20;
        
        /// <summary>
        /// Cached in Awake; its width is the space Initialize divides among the cells.
        /// </summary>
        private RectTransform _rectTransform;
        private GridLayoutGroup _gridLayoutGroup;
        private readonly List<HintCharacterView> _hintCharacters = new List<HintCharacterView>();
        /// <summary>
        /// Inactive cells waiting for reuse, used as a stack (last in, first out).
        /// </summary>
        private readonly List<HintCharacterView> _hintCharactersPool = new List<HintCharacterView>();

        #region LifeCycle

        private void Awake()
        {
            // Overwrites any CanvasGroup assigned in the inspector with the one on this object.
            canvasGroup = GetComponent<CanvasGroup>();
            _rectTransform = GetComponent<RectTransform>();
            _gridLayoutGroup = GetComponent<GridLayoutGroup>();

            for (var i = 0; i < initCharacterHintPoolSize; i++)
            {
                InstantiateHintCharacterView();
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// The cells of the current word, in letter order.
        /// </summary>
        public List<HintCharacterView> Characters
        {
            get { return _hintCharacters; }
        }

        public void Initialize(int charactersCount)
        {
            for (int i = 0; i < _hintCharacters.Count; i++)
            {
                ReleaseHintCharacterView(_hintCharacters[i]);
            }
            
            _hintCharacters.Clear();
            
            // Width left after padding and the gaps between cells, split evenly, e.g. width 500,
            // padding 10 and 10, spacing 5 and 5 letters gives (500 - 20 - 20) / 5 = 92.
            var characterViewSize = (_rectTransform.sizeDelta.x - _gridLayoutGroup.padding.left - _gridLayoutGroup.padding.right - (charactersCount - 1) * _gridLayoutGroup.spacing.x) / charactersCount;
            
            // Cells stay square; with the example above the side is min(92, 100) = 92.
            _gridLayoutGroup.cellSize = new Vector2(Mathf.Min(characterViewSize, maxCharacterViewSize), Mathf.Min(characterViewSize, maxCharacterViewSize));
            
            for (var i = 0; i < charactersCount; i++)
            {
                _hintCharacters.Add(GetHintCharacterView());
            }
        }
        
        /// <summary>
        /// Index must be below the count last passed to Initialize.
        /// </summary>
        public void SetCharacter(int characterIndex, string character, bool animated = true)
        {
            _hintCharacters[characterIndex].SetCharacter(character, animated);
        }

        #endregion

        #region Private

        private HintCharacterView GetHintCharacterView()
        {
            // Grows the pool by one when it is empty, so any word length can be served.
            if (_hintCharactersPool.Count == 0)
            {
                InstantiateHintCharacterView();
            }
            
            var hintCharacterView = _hintCharactersPool[_hintCharactersPool.Count - 1];
            _hintCharactersPool.RemoveAt(_hintCharactersPool.Count - 1);
            
            // Clears what the cell showed for a previous word before it is reused.
            hintCharacterView.Reset();
            hintCharacterView.gameObject.SetActive(true);
            // Moves the cell to the end of the sibling order so the grid lays cells out in the
            // same order as the list.
            hintCharacterView.transform.SetAsLastSibling();
            
            return hintCharacterView;
        }

        private void ReleaseHintCharacterView(HintCharacterView hintCharacterView)
        {
            hintCharacterView.gameObject.SetActive(false);
            
            _hintCharactersPool.Add(hintCharacterView);
        }
        
        private void InstantiateHintCharacterView()
        {
            var hintCharacterView = Instantiate(characterHintViewPrefab, Vector3.zero, Quaternion.identity).GetComponent<HintCharacterView>();
            // Passing false keeps the prefab's local layout values instead of converting them to
            // world space.
            hintCharacterView.transform.SetParent(transform, false);
            hintCharacterView.gameObject.SetActive(false);
            
            _hintCharactersPool.Add(hintCharacterView);
        }

        #endregion
    }
}
