/*
 * Shows the letters the player is currently selecting as a row of pooled character views in a
 * grid. AppendCharacter takes a view from GameObjectPool and adds it. ReleaseCharacters and
 * AcceptWord move every view out of the grid, animate it, and return it to the pool when its
 * animation completes. After each change Layout recomputes square cells from the number of
 * children left, and SelectedWord joins the letters into the current string.
 */
using Fillword.Models.Pool;
using Fillwords.Models.Board;
using Fillwords.Utils;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers.SelectedWord
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(GridLayoutGroup))]
	public class SelectedWordController : MonoBehaviour
	{
		private RectTransform _rectTransform;
		private GridLayoutGroup _gridLayout;

		private int _layoutedChildCount;
		private List<SelectedWordCharacterController> _characters;

		public List<SelectedWordCharacterController> Characters
		{
			get { return this._characters; }
		}

		public void AppendCharacter(string character)
		{
			var characterController =
				(SelectedWordCharacterController) Singleton<GameObjectPool>.Instance.Get(
					GameObjectPoolType.SelectedWordCharacter, transform);
			// _characters keeps selection order, which SelectedWord and the index pairing in
			// AcceptWord both depend on.
			this._characters.Add(characterController);
			characterController.Setup(character);
			this.Layout();
		}

		public void ReleaseCharacters(SelectWordResult selectWordResult, Color color)
		{
			foreach (var characterController in this._characters)
			{
				// Reparenting to the pool first takes the view out of the grid at once, so Layout
				// below counts only remaining children while the animation plays.
				characterController.transform.SetParent(Singleton<GameObjectPool>.Instance.transform);
				// An extra word plays the step animation; any other result plays the drop
				// animation.
				characterController.PlayHideAnimation(
					selectWordResult == SelectWordResult.ExtraWord
						? SelectedWordCharacterController.HideAnimationType.Step
						: SelectedWordCharacterController.HideAnimationType.Drop, color, delegate
						{
							// Each callback captures its own loop variable, so every view is
							// released only after its own animation.
							Singleton<GameObjectPool>.Instance.Release(characterController);
						});
			}
			this._characters.Clear();
			this.Layout();
		}

		public void AcceptWord(WordController wordController, Color color)
		{
			for (var i = 0; i < this._characters.Count; i++)
			{
				var characterController = this._characters[i];
				// Pairs the i-th selected letter with the i-th letter of the target word, so the
				// word must have at least as many characters as the selection.
				var acceptCharacterController = wordController.Characters[i];
				characterController.transform.SetParent(Singleton<GameObjectPool>.Instance.transform);
				characterController.PlayAcceptAnimation(acceptCharacterController.RectTransform, color, () =>
				{
					// The target letter is revealed only when the flying letter arrives, and then
					// the flying view goes back to the pool.
					acceptCharacterController.PlayShowCharacterAnimation(color, 0, true);
					Singleton<GameObjectPool>.Instance.Release(characterController);
				}, 0.3f);
			}
			this._characters.Clear();
			this.Layout();
		}

		public string SelectedWord()
		{
			var selectedWord = new StringBuilder();
			foreach (var characterController in this._characters)
			{
				selectedWord.Append(characterController.Character);
			}
			return selectedWord.ToString();
		}

		private void Awake()
		{
			this._characters = new List<SelectedWordCharacterController>();
			this._rectTransform = GetComponent<RectTransform>();
			this._gridLayout = GetComponent<GridLayoutGroup>();
		}

		private void Layout()
		{
			// Cells are square: the smaller of the padded row height and an equal share of the
			// padded width after gaps. For example, width 500, padding 10 and 10, spacing 5 and 4
			// letters give (480 − 15)/4 = 116.25; with a height of 100 the cell is 100.
			var cellSizeY = this._rectTransform.rect.height - this._gridLayout.padding.top - this._gridLayout.padding.bottom;
			var cellSizeX = (this._rectTransform.rect.width - this._gridLayout.padding.left - this._gridLayout.padding.right - (this.transform.childCount - 1)*this._gridLayout.spacing.x)/this.transform.childCount;
			var cellSize = Mathf.Min(cellSizeX, cellSizeY);
			this._gridLayout.cellSize = new Vector2(cellSize, cellSize);
		}
	}
}
