using System;
using DG.Tweening;
using Fillword.Models.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers.SelectedWord
{
	/// <summary>
	/// Pooled letter of the word being selected. On release it hides (Step for an extra word, Drop
	/// otherwise) or flies into its cell of the guessed word.
	/// </summary>
	public class SelectedWordCharacterController : BaseCanvasPoolableObject
	{
		public enum HideAnimationType
		{
			Step,
			Drop
		}

		public Text characterText;
		public Image backgroundImage;
		public Color defaultColor;

		private string _character;

		public string Character
		{
			get { return this._character; }
		}

		public override GameObjectPoolType GameObjectPoolType
		{
			get { return GameObjectPoolType.SelectedWordCharacter; }
		}

		public void Setup(string character)
		{
			this._character = character;
			this.characterText.text = character.ToUpper();
			this.backgroundImage.color = this.defaultColor;
			this.CanvasGroup.alpha = 1f;
			this.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// The letter takes the result colour, then Step pops it up and fades it out, while Drop
		/// lets it fall and fade. onComplete runs when it is gone.
		/// </summary>
		public void PlayHideAnimation(HideAnimationType hideAnimationType, Color color, Action onComplete)
		{
			var rectTransform = GetComponent<RectTransform>();
			this.backgroundImage.color = color;

			var sequence = DOTween.Sequence();
			if (hideAnimationType == HideAnimationType.Step)
			{
				sequence.Append(this.transform.DOScale(1.3f, 0.3f))
					.Insert(0.2f, this.CanvasGroup.DOFade(0f, 0.3f));
			}
			else
			{
				sequence.Append(rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y - 200f, 0.5f).SetEase(Ease.InQuad))
					.Insert(0.2f, this.CanvasGroup.DOFade(0f, 0.3f));
			}

			sequence.OnComplete(() => onComplete());
		}

		/// <summary>
		/// After delay the letter, tinted with color, jumps to target (its cell in the word list).
		/// </summary>
		public void PlayAcceptAnimation(RectTransform target, Color color, Action onComplete, float delay)
		{
			this.backgroundImage.color = color;

			var sequence = DOTween.Sequence();
			sequence.SetDelay(delay);
			sequence.Append(this.transform.DOJump(target.position, 1f, 1, 0.4f))
				.Insert(0f, this.transform.DOScale(0.8f, 0.4f))
				.OnComplete(() => onComplete());
		}
	}
}
