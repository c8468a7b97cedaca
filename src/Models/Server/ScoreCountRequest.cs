/*
 * Asks the server for a score count in the current locale with a GET to "<locale>/score_count",
 * sending min_score. The result goes to the success callback, and a negative count, a parse
 * exception or a transport failure calls failure. Both flags are overridden to false, so the
 * manager sends it at once, outside the session queue and without a session code.
 */
using System;
using System.Collections.Generic;
using Fillwords.Utils.Localization;
using SimpleJSON;

namespace Fillwords.Models.Server
{
	public class ScoreCountRequest : BaseRequest
	{
		private int 				_minScore;
		private Action<int> 		_onSuccess;
		private Action 				_onFailure;

		public ScoreCountRequest(int minScore, Action<int> onSuccess, Action onFailure)
		{
			_minScore 		= minScore;
			_onSuccess 		= onSuccess;
			_onFailure 		= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			// The locale name becomes part of the path, so counts are kept separate for each
			// locale.
			var action 		= string.Format("{0}/{1}", LocalizationUtils.Instance.GetLocaleName(), "score_count");
			ServerRequestManager.Instance.DoRequest(action, "GET", new Dictionary<string, string>()
				{
					{ "min_score", _minScore.ToString() },
				}, (result) => {

					try
					{
						JSONNode json 		= JSON.Parse(result);

						int scoreCount		= json["response"].AsInt;
						// A negative count is treated as a failed reply.
						if (scoreCount < 0)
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
							_onSuccess(scoreCount);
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

		/// <summary>
		/// False makes ServerRequestManager send this immediately with a null onComplete, so it
		/// never waits behind or blocks queued requests.
		/// </summary>
		public override bool IsSessionRequest()
		{
			return false;
		}

		/// <summary>
		/// Never consulted while IsSessionRequest returns false, because the manager returns before
		/// it checks this flag.
		/// </summary>
		public override bool SingleInstance()
		{
			return false;
		}
	}
}
