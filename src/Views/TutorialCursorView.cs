/*
 * Bounces the tutorial cursor up and down in a loop while it is enabled: it snaps to
 * yStartPosition, waits 0.2 s, moves to yFinishPosition in 0.3 s and back in 0.3 s, and repeats.
 * The _animated flag is checked at each step so disabling stops the chain, and OnEnable kills
 * leftover tweens so only one loop runs.
 */
using DG.Tweening;
using UnityEngine;

namespace Fillwords.Views
{
	public class TutorialCursorView : MonoBehaviour 
	{
		public float yStartPosition;
		public float yFinishPosition;
			
		private RectTransform _rectTransform;

		/// <summary>
		/// True while enabled; each tween callback checks it before continuing.
		/// </summary>
		private bool _animated;

        #region LifeCycle

		private void Awake()
		{
		    _rectTransform = GetComponent<RectTransform>();
		}
		
		private void OnEnable()
		{
			// Kills tweens left from an earlier enable so loops do not stack.
			_rectTransform.DOKill();
		    
		    _animated = true;	
		    
			MoveAnimation();
		}

		private void OnDisable()
		{
            _animated = false;
		    
			// Clears the flag first so the callbacks of the killed tweens cannot restart the loop.
			_rectTransform.DOKill();
		}
		
        #endregion
        
        #region Private
        
        private void MoveAnimation()
		{
			if (!_animated)
			{
				return;
			}
			
			// Only y is animated; the cursor's x is left as placed.
			_rectTransform.anchoredPosition = new Vector2(_rectTransform.anchoredPosition.x, yStartPosition);

			_rectTransform.DOAnchorPosY(yFinishPosition, 0.3f).SetDelay(0.2f).OnComplete(() =>
			{
				if (_animated)
				{
					_rectTransform.DOAnchorPosY(yStartPosition, 0.3f).OnComplete(() =>
					{
						if (_animated)
						{
							MoveAnimation();	
						}
					});
				}
			});
		}

        #endregion
	}
}
