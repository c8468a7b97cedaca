/*
 * Submits the player's current score for the current locale with a POST to "<locale>/score" along
 * with the session code. A nonzero error code, a parse exception or a transport failure calls
 * failure. onComplete runs on every path so the session queue advances.
 */
using System;
using System.Collections.Generic;
using Fillwords.Utils.Localization;
using SimpleJSON;

namespace Fillwords.Models.Server
{
	public class SetScoreRequest : BaseRequest
	{
		private Action 				_onSuccess;
		private Action 				_onFailure;

		public SetScoreRequest(Action onSuccess, Action onFailure)
		{
			_onSuccess 		= onSuccess;
			_onFailure 		= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			var action 		= string.Format("{0}/{1}", LocalizationUtils.Instance.GetLocaleName(), "score");
			// Read when the queue sends the request, which may be after earlier requests finish,
			// so the value sent can differ from the score at construction.
			int score 		= PlayerSettings.Instance.CurrentScore();
			ServerRequestManager.Instance.DoRequest(action, "POST", new Dictionary<string, string>()
				{
					{ "scode", PlayerSettings.Instance.SessionCode },
					{ "score", score.ToString() },
				}, (result) => {

					try
					{
						JSONNode json 		= JSON.Parse(result);

						var error			= GetErrorCode(json);
						// Any nonzero code, including UserNotLinkedErrorCode, is reported as
						// failure.
						if (error != 0)
						{
							if (_onFailure != null)
							{
								_onFailure();
							}

							if (onComplete != null)
							{
								onComplete();
							}
							return;
						}

						if (_onSuccess != null)
						{
							_onSuccess();
						}

						if (onComplete != null)
						{
							onComplete();
						}

					}
					catch(Exception)
					{
						if (_onFailure != null)
						{
							_onFailure();
						}

						if (onComplete != null)
						{
							onComplete();
						}
					}
				}, () => {
					if (_onFailure != null)
					{
						_onFailure();
					}

					if (onComplete != null)
					{
						onComplete();
					}
				});
		}

		public override void CancelRequest()
		{
			if (_onFailure != null)
			{
				_onFailure();
			}
		}
	}
}
