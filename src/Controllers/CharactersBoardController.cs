/*
 * Lays a puzzle's letters out on a circle and turns a mouse drag across them into a selected word.
 * Setup takes character cells from the pool and places each one by rotating a start vector around
 * the circle. While the button is held, Update stretches the drawn path to the cursor.
 * OnCharacterEnter, called by the cells, adds each new cell to the path, the used list and the
 * selected word. On release, Update asks the listener to judge the word, and ClearPath tints the
 * used cells with the result colour and empties the shared path state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using Fillword.Models.Pool;
using Fillwords.Controllers.SelectedWord;
using Fillwords.Models.Board;
using Fillwords.Models.Storage;
using Fillwords.Utils;
using Fillwords.Views.Game;
using BelreZa.Utils;
using UnityEngine;

namespace Fillwords.Controllers
{
    public class CharactersBoardController : MonoBehaviour
    {
        /// <summary>
        /// Anchored position of the first letter; its length sets the circle radius, and every
        /// later letter is this vector rotated further clockwise.
        /// </summary>
        public Vector2 initCharacterVector;
        public SelectedWordController selectedWordController;
        public PathDrawer pathDrawer;
        public RectTransform tutorialCursor;

        public ICharactersBoardListener CharactersBoardListener { get; set; }
        public bool IsInteractable { get { return _isInteractable; } }

        /// <summary>
        /// Stays null until the first Setup; it holds the board cells in placement order, which
        /// ShuffleCharacters uses to pair cells with shuffled positions.
        /// </summary>
        private List<BoardCharacterController> _characters;
        /// <summary>
        /// Cells picked in the current drag, in order; it stops a cell being picked twice, and its
        /// count chooses the select sound.
        /// </summary>
        private List<BoardCharacterController> _usedCharacters = new List<BoardCharacterController>();
        /// <summary>
        /// World positions of the picked cells, kept in step with _usedCharacters and passed to
        /// pathDrawer every frame while the button is held.
        /// </summary>
        private List<Vector3> _path = new List<Vector3>();
        private bool _isMoving;
        private bool _isInteractable;
        private TweenerCore<Vector3, Path, PathOptions> _tutorialAnimation;

        private void Awake()
        {
        }

        public void Setup(char[] characters, Action onComplete)
        {
            // A repeated Setup returns the previous cells to the pool and reuses the list, so old
            // cells don't stay on the board.
            if (_characters != null)
            {
                foreach (var boardCharacterController in _characters)
                {
                    Singleton<GameObjectPool>.Instance.Release(boardCharacterController);
                }

                _characters.Clear();
            }
            else
            {
                _characters = new List<BoardCharacterController>();
            }

            var characterVector = initCharacterVector;
            // Even spacing: five letters give 72°, so cells sit at the start vector rotated by 0°,
            // -72°, -144° and so on. An empty array skips the loop.
            var offsetAngle = 360f / characters.Length;
            foreach (var character in characters)
            {
                var boardCharacterController = Singleton<GameObjectPool>.Instance.Get(GameObjectPoolType.BoardCharacter, transform) as BoardCharacterController;
                boardCharacterController.SetupCharacterCell(this, character.ToString());
                boardCharacterController.RectTransform.anchoredPosition = characterVector;
                _characters.Add(boardCharacterController);
                // A negative z angle turns the vector clockwise for the next letter.
                characterVector = Quaternion.Euler(0, 0, -offsetAngle) * characterVector;
            }

            _isInteractable = true;
        }

        private void Update()
        {
            // Polled every frame; a held button means a drag is in progress.
            _isMoving = Input.GetMouseButton(0);
            if (_isMoving)
            {
                // Converted to world space so the loose end of the path is in the same space as
                // the cell positions stored in _path; z is dropped.
                var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                pathDrawer.UpdatePath(_path, new Vector3(mousePosition.x, mousePosition.y));
            }
            else
            {
                // This branch runs on every frame without the button. The listener is asked only
                // when letters were picked; otherwise the result stays None and ClearPath runs on
                // empty lists.
                var selectWordResult = SelectWordResult.None;
                if (CharactersBoardListener != null && selectedWordController.Characters.Count > 0)
                {
                    selectWordResult = CharactersBoardListener.OnWordSelected(selectedWordController);
                }

                ClearPath(selectWordResult);
            }
        }

        public void OnCharacterEnter(BoardCharacterController boardCharacterController)
        {
            // Cells report entry even without a press, so only a held button turns an entry into a
            // pick.
            _isMoving = Input.GetMouseButton(0);
            if (_isMoving && !_usedCharacters.Contains(boardCharacterController))
            {
                HideTutorial();
                boardCharacterController.PlaySelectAnimation();
                _usedCharacters.Add(boardCharacterController);
                // z is forced to 0 so every path point lies in one plane.
                _path.Add(new Vector3(boardCharacterController.transform.position.x, boardCharacterController.transform.position.y, 0));
                selectedWordController.AppendCharacter(boardCharacterController.Character);

                // Zero-based: the first letter plays sound 0, the second plays sound 1, and so on.
                Singleton<SoundController>.Instance.PlaySelectCharacterSound(_usedCharacters.Count - 1);
            }
        }

        public void OnCharacterExit(BoardCharacterController boardCharacterController)
        {
        }

        /// <summary>
        /// Moves every cell to the centre over 0.3 s, then sends each one to one of the old
        /// positions at random. Input is off during the move, and onComplete runs at the end.
        /// </summary>
        public void ShuffleCharacters(Action onComplete)
        {
            _isInteractable = false;
            // Drops any selection in progress before the cells move, using the neutral colour.
            ClearPath();

            var positions = new List<Vector2>();
            var sequence = DOTween.Sequence();
            foreach (var characterController in _characters)
            {
                positions.Add(characterController.RectTransform.anchoredPosition);
                // Inserting at time 0 makes all the collapse tweens run together.
                sequence.Insert(0, characterController.RectTransform.DOAnchorPos(Vector2.zero, 0.3f));
            }

            sequence.OnComplete(() =>
            {
                var seqInsert = DOTween.Sequence();
                var shuffled = positions.Shuffle(new System.Random());
                var i = 0;
                foreach (var position in shuffled)
                {
                    // _characters[i] gets shuffled[i]; the set of positions is unchanged, so the
                    // circle stays the same and only the letters swap places.
                    seqInsert.Insert(0, _characters[i++].RectTransform.DOAnchorPos(position, 0.3f));
                }

                seqInsert.OnComplete(() =>
                {
                    _isInteractable = true;

                    if (onComplete != null)
                        onComplete();
                });
            });
        }

        /// <summary>
        /// For each hint letter, takes the first board cell not yet taken that matches it, ignoring
        /// case; a letter with no free match is skipped. The cursor starts on the first matched
        /// cell and loops along a curve through the rest.
        /// </summary>
        public void ShowTutorial(string hintWord)
        {
            if (string.IsNullOrEmpty(hintWord))
            {
                HideTutorial();
                return;
            }

            // Kills earlier cursor tweens so repeated calls don't stack animations.
            DOTween.Kill(tutorialCursor);
            tutorialCursor.gameObject.SetActive(true);

            var usedCharacters = new List<BoardCharacterController>();
            foreach (var hintCharacter in hintWord)
            {
                var hintCharacterString = hintCharacter.ToString();
                foreach (var boardCharacter in _characters)
                {
                    if (String.Compare(boardCharacter.Character, hintCharacterString, StringComparison.OrdinalIgnoreCase) == 0 && !usedCharacters.Contains(boardCharacter))
                    {
                        usedCharacters.Add(boardCharacter);
                        break;
                    }
                }
            }

            // With fewer than two matches there is no path; the cursor stays active but is not
            // moved or animated.
            if (usedCharacters.Count < 2)
            {
                return;
            }

            tutorialCursor.transform.position = usedCharacters[0].transform.position;

            var localPath = new Vector3[usedCharacters.Count - 1];
            for (var i = 1; i < usedCharacters.Count; i++)
            {
                localPath[i - 1] = usedCharacters[i].transform.position;
            }

            // One second per segment: four matched cells give three path points and a three-second
            // loop.
            const float speed = 1f;
            tutorialCursor.DOPath(localPath, localPath.Length * speed, PathType.CatmullRom)
                .SetEase(Ease.InOutCubic)
                .SetLoops(-1);
        }

        public void HideTutorial()
        {
            DOTween.Kill(tutorialCursor);
            tutorialCursor.gameObject.SetActive(false);
        }

        /// <summary>
        /// The default None is used by ShuffleCharacters, so the cells revert with secondGameColor.
        /// </summary>
        private void ClearPath(SelectWordResult selectWordResult = SelectWordResult.None)
        {
            Color bgColor = ColorTheme.Instance.GetSelectWordResultColor(selectWordResult);
            foreach (var character in _usedCharacters)
            {
                character.PlayUnselectAnimation(bgColor);
            }

            pathDrawer.ClearPath();
            _path.Clear();
            _usedCharacters.Clear();
        }
    }
}
