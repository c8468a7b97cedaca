/*
 * Keeps one of three canvas groups (main menu, pack selection, game) on screen and swaps between
 * them behind the loading screen. Awake starts on the main menu. The Escape key goes through
 * OnBackPressed, which first tries to close a dialog and otherwise quits or hands off to the
 * current screen's own main-menu handler. Each Show method calls SwitchToView and logs a screen
 * event. SwitchToView makes the new view active but transparent, and only swaps the two views and
 * updates _activeView inside the loading-screen callback.
 */
using Fillwords.Controllers.Dialogs;
using Fillwords.Utils;
using BelreZa.Utils.GooglePlusOne;
using System;
using UnityEngine;

namespace Fillwords.Controllers
{
	public class RouterController : Singleton<RouterController>
	{
		public CanvasGroup mainMenuView;
		public CanvasGroup selectPacksView;
		public CanvasGroup gameView;

		/// <summary>
		/// View currently shown; it only changes inside the loading-screen callback of
		/// SwitchToView.
		/// </summary>
		private CanvasGroup _activeView;

		private SelectPackController _selectPackController;

		private void Awake()
		{
			this._activeView = this.mainMenuView;
			this.mainMenuView.gameObject.SetActive(true);
			this.selectPacksView.gameObject.SetActive(false);
			this.gameView.gameObject.SetActive(false);
			this._selectPackController = this.selectPacksView.GetComponent<SelectPackController>();
			Singleton<Analytics>.Instance.TrackEvent("main_menu_screen");
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.OnBackPressed();
			}
		}

		private void OnBackPressed()
		{
			// A back press that closed a dialog does nothing else, so the first Escape dismisses
			// an open dialog rather than leaving the screen.
			if (Singleton<DialogsManager>.Instance.CloseLastActiveDialog())
			{
				return;
			}
			if (this.mainMenuView.gameObject.activeSelf)
			{
				Application.Quit();
			}
			else if (this.selectPacksView.gameObject.activeSelf)
			{
				Singleton<SelectPackController>.Instance.OnMainMenuClick();
			}
			else if (this.gameView.gameObject.activeSelf)
			{
				Singleton<GameController>.Instance.OnMainMenuClick();
			}
		}

		public void ShowMainMenuView(Action onActiveViewHide, Action onViewSwitched)
		{
			// Any exception from the +1 button call is swallowed, so the view switch below still
			// runs.
			try
			{
				if (this.mainMenuView.gameObject.activeSelf)
				{
					GooglePlusOneButton.Instance.ShowGooglePlusOneButton();
				}
			}
			catch (Exception)
			{
			}
			this.SwitchToView(this.mainMenuView, onActiveViewHide, onViewSwitched);
			// The event is logged even when SwitchToView returns early without switching.
			Singleton<Analytics>.Instance.TrackEvent("main_menu_screen");
		}

		public void ShowSelectPackView(Action onActiveViewHide, Action onViewSwitched)
		{
			// Wraps the caller's hide callback so the pack list is scrolled while the loading
			// screen covers it, before the caller's own callback runs.
			this.SwitchToView(this.selectPacksView, delegate
			{
				this._selectPackController.ScrollToLastActivePack();
				if (onActiveViewHide != null)
				{
					onActiveViewHide();
				}
			}, onViewSwitched);
			Singleton<Analytics>.Instance.TrackEvent("select_pack_screen");
			GooglePlusOneButton.Instance.HideGooglePlusOneButton();
		}

		public void ShowGameView(Action onActiveViewHide, Action onViewSwitched = null)
		{
			this.SwitchToView(this.gameView, onActiveViewHide, onViewSwitched);
			Singleton<Analytics>.Instance.TrackEvent("game_screen");
			GooglePlusOneButton.Instance.HideGooglePlusOneButton();
		}

		private void SwitchToView(CanvasGroup newView, Action onActiveViewHide, Action onViewSwitched)
		{
			// The second check also drops a repeated request for a view whose switch is still
			// pending, because the new view is activated before the loading-screen callback fires.
			if (this._activeView == newView)
			{
				return;
			}
			if (newView.gameObject.activeSelf)
			{
				return;
			}
			// Keeps the current view visible under the loading screen, with the new view mounted
			// but invisible at alpha 0.
			this._activeView.alpha = 1f;
			this._activeView.gameObject.SetActive(true);
			newView.alpha = 0f;
			newView.gameObject.SetActive(true);
			Singleton<DialogsManager>.Instance.ShowLoadingScreen(true, false, delegate
			{
				if (onActiveViewHide != null)
				{
					onActiveViewHide();
				}
				// The old view is hidden only after the caller's hide callback, so that callback
				// still sees the previous screen.
				this._activeView.alpha = 0f;
				this._activeView.gameObject.SetActive(false);
				newView.alpha = 1f;
				newView.gameObject.SetActive(true);
				this._activeView = newView;
				// onViewSwitched runs only after the loading screen has finished hiding.
				Singleton<DialogsManager>.Instance.HideLoadingScreen(true, delegate
				{
					if (onViewSwitched != null)
					{
						onViewSwitched();
					}
				});
			});
		}
	}
}
