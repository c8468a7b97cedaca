/*
 * Builds the scrolling pack list and keeps its cells and progress bar in step with the player's
 * progress. Awake sizes the scroll content for every pack, creates one PackItemView per pack and
 * marks each as locked or open. OnEnable refreshes the progress bar for the furthest unlocked
 * pack. ScrollToLastActivePack, which RouterController calls while the loading screen covers the
 * list, moves the content. It then runs OnScroll, which gives every cell its visible fraction
 * through UpdateVisiblePercentage.
 */
using Fillwords.Models;
using Fillwords.Utils;
using Fillwords.Views.Packs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers
{
	public class SelectPackController : Singleton<SelectPackController>
	{
		public PackProgressView packProgressView;

		public GameObject packItemViewPrefab;
		public float packItemHeight;
		public RectTransform scrollView;
		public VerticalLayoutGroup packsScrollContentView;

		private PacksInfo _packsInfo;
		private RectTransform _packsScrollContentRectTransform;
		private List<PackItemView> _packItemViews = new List<PackItemView>();

		private void Awake()
		{
			this._packsInfo = Singleton<PacksInfo>.Instance;

			// Выставляем высоту для промотки.
			this._packsScrollContentRectTransform = this.packsScrollContentView.GetComponent<RectTransform>();
			// Only the height is set: items plus gaps plus vertical padding. For example, 5 packs
			// of 100 with spacing 10 and padding 20 and 20 give 500 + 40 + 40 = 580.
			this._packsScrollContentRectTransform.sizeDelta = new Vector2(0,
				this.packItemHeight*this._packsInfo.PacksCount +
				this.packsScrollContentView.spacing*(this._packsInfo.PacksCount - 1) +
				this.packsScrollContentView.padding.top +
				this.packsScrollContentView.padding.bottom);

			// Создаем ячейки.
			for (var i = 0; i < this._packsInfo.PacksCount; i++)
			{
				// One cell per pack; _packItemViews index i matches pack id i, which the other
				// methods rely on.
				var packItemView =
					Instantiate(this.packItemViewPrefab, Vector3.zero, Quaternion.identity).GetComponent<PackItemView>();
				packItemView.transform.SetParent(this.packsScrollContentView.transform, false);
				this._packItemViews.Add(packItemView);
			}

			this.UpdatePackItems();
		}

		private void OnEnable()
		{
			var unlockedPackId = PlayerSettings.Instance.UnlockedPackId;
			// Multiplying by 1f forces float division, so level 3 of a 10-level pack gives 0.3
			// rather than 0.
			this.packProgressView.SetupView(
				unlockedPackId,
				1f*PlayerSettings.Instance.LastActiveLevelId(unlockedPackId)/Singleton<PacksInfo>.Instance.packLevelsCount[unlockedPackId]);
		}

		/// <summary>
		/// Прокручивает список в позицию открытого последним пака.
		/// </summary>
		public void ScrollToLastActivePack()
		{
			// Cell y positions grow negative downward, so Abs gives the distance from the top. A
			// cell at -330 with height 100 and top padding 20 moves the content to 210.
			this._packsScrollContentRectTransform.anchoredPosition =
				new Vector2(this._packsScrollContentRectTransform.anchoredPosition.x,
					Mathf.Abs(
						this._packItemViews[PlayerSettings.Instance.LastActivePackId].RectTransform.anchoredPosition.y) -
					this.packItemHeight -
					this.packsScrollContentView.padding.top);

			// The new position is applied directly rather than by dragging, so visibility is
			// recomputed by hand. The argument is ignored by OnScroll.
			this.OnScroll(Vector2.zero);
			this.UpdatePackItems();
		}

		public void OnMainMenuClick()
		{
			Singleton<SoundController>.Instance.PlayClickSound();
			Singleton<RouterController>.Instance.ShowMainMenuView(null, null);
		}

		/// <summary>
		/// Обработчик прокручивания списка.
		/// </summary>
		public void OnScroll(Vector2 position)
		{
			// Visible band in content coordinates: from the current scroll offset down by one
			// viewport height.
			var visibleSlotRange = new Vector2(this._packsScrollContentRectTransform.anchoredPosition.y,
				this._packsScrollContentRectTransform.anchoredPosition.y + this.scrollView.sizeDelta.y);

			for (var i = 0; i < this._packsInfo.PacksCount; i++)
			{
				var packY = Mathf.Abs(this._packItemViews[i].RectTransform.anchoredPosition.y);

				var visiblePercentage = 0f;
				// packY is treated as the cell's centre, so a cell counts as visible when any
				// half-height of it overlaps the band.
				if (packY + this.packItemHeight/2 >= visibleSlotRange.x &&
					packY - this.packItemHeight/2 <= visibleSlotRange.y)
				{
					// Fraction is the distance from the nearer band edge to the cell's far edge,
					// over the cell height. With a band of 200 to 700, height 100 and packY 180,
					// this gives min(30, 570)/100 = 0.3. Cells well inside the band exceed 1 and
					// are clamped; cells outside stay 0.
					visiblePercentage =
						Mathf.Min(Mathf.Abs(visibleSlotRange.x - packY - this.packItemHeight/2),
							Mathf.Abs(visibleSlotRange.y - packY + this.packItemHeight/2)) / this.packItemHeight;
				}
				this._packItemViews[i].UpdateVisiblePercentage(Mathf.Min(visiblePercentage , 1f));
			}
		}

		/// <summary>
		/// Выставляет состояние паков.
		/// </summary>
		private void UpdatePackItems()
		{
			var unlockedPackId = PlayerSettings.Instance.UnlockedPackId;
			for (var i = 0; i < this._packsInfo.PacksCount; i++)
			{
				// Packs above UnlockedPackId are locked. With UnlockedPackId 2, packs 0 to 2 are
				// open and 3 onward locked.
				this._packItemViews[i].Setup(i, i > unlockedPackId, PlayerSettings.Instance.UnlockedLevelId(i));
			}
		}
	}
}
