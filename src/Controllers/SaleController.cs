/*
 * Runs a recurring timed sale whose start date is saved in PlayerSettings. On Start it schedules
 * the first sale firstSaleDelayHours ahead when no date is stored. It starts a new sale right away
 * once the previous sale and the pause after it have both passed. It shows the sale dialog if the
 * sale window is open, then refreshes every StoreIconView. GetSaleTimeLeftSeconds is the shared
 * test for whether a sale is running.
 */
using System;
using Fillwords.Controllers.Dialogs;
using Fillwords.Models;
using Fillwords.Utils;
using Fillwords.Views.Store;

namespace Fillwords.Controllers
{
	public class SaleController : Singleton<SaleController>
	{
		public double saleDurationHours = 12;
		public double firstSaleDelayHours = 48;
		public double saleDelayHours = 48;

		private DateTime _saleStartDate;
		
		private void Start()
		{
			this._saleStartDate = PlayerSettings.Instance.SaleStartDate;
			// DateTime.MinValue is the value for a player who has never had a sale scheduled.
			if (this._saleStartDate == DateTime.MinValue)
			{
				this.ScheduleSale(DateTime.Now.AddHours(this.firstSaleDelayHours));
			}

			// With 12-hour sales and a 48-hour pause, a sale that started at T is replaced once
			// the clock passes T+60h. A freshly scheduled future sale never passes this test.
			if (this._saleStartDate.AddHours(this.saleDurationHours + this.saleDelayHours) < DateTime.Now)
			{
				this.ScheduleSale(DateTime.Now);
			}

			if (this.GetSaleTimeLeftSeconds() > 0)
			{
				this.ShowSaleDialog();
			}

			var storeIconViews = FindObjectsOfType<StoreIconView>();
			foreach (var storeIconView in storeIconViews)
			{
				storeIconView.UpdateView();
			}
		}

		private void ScheduleSale(DateTime saleStartDateTime)
		{
			this._saleStartDate = saleStartDateTime;
			PlayerSettings.Instance.SaleStartDate = this._saleStartDate;
			PlayerSettings.Instance.IsSaleDialogShown = false;
			// Each new sale offers the item after the highest one already sold. ShowSaleDialog
			// uses this value as an index into saleStoreItems.
			PlayerSettings.Instance.CurrentSaleItemIndex = PlayerSettings.Instance.MaxSoldSaleItemIndex + 1;
			Notifications.Instance.UpdateSaleNotification();
		}

		private void ShowSaleDialog()
		{
			// The dialog is shown at most once per scheduled sale; ScheduleSale resets the flag.
			if (!PlayerSettings.Instance.IsSaleDialogShown)
			{
				PlayerSettings.Instance.IsSaleDialogShown = true;
				Singleton<DialogsManager>.Instance.ShowSaleDialog(
					Singleton<PurchasesController>.Instance.saleStoreItems[PlayerSettings.Instance.CurrentSaleItemIndex],
					this.GetSaleTimeLeftSeconds());
			}
		}

		/// <summary>
		/// Возвращает количество секунд до конца акции, если акция проводится сейчас. Иначе -1.
		/// </summary>
		public int GetSaleTimeLeftSeconds()
		{
			var saleEndDateTime = this._saleStartDate.AddHours(this.saleDurationHours);
			if (DateTime.Now >= this._saleStartDate && DateTime.Now <= saleEndDateTime)
			{
				// The cast drops fractional seconds. For example, a 12-hour sale that started 10
				// hours ago returns 7200, and exactly at the end it returns 0.
				return (int) saleEndDateTime.Subtract(DateTime.Now).TotalSeconds;
			}
			return -1;
		}
	}
}
