/*
 * Fetches the saved game state with a GET to "data" using the stored session code, and passes a
 * GameState built from the "response" string to the success callback. A nonzero error code, a
 * parse exception or a transport failure calls failure instead. onComplete runs on every path so
 * the manager's queue moves on.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Fillwords.Models.Server
{
	public class DataRequest : BaseRequest
	{
		private Action<GameState> 	_onSuccess;
		private Action 				_onFailure;

		public DataRequest(Action<GameState> onSuccess, Action onFailure)
		{
			_onSuccess 		= onSuccess;
			_onFailure 		= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			ServerRequestManager.Instance.DoRequest("data", "GET", new Dictionary<string, string>()
				{
					{ "scode", PlayerSettings.Instance.SessionCode },
				}, (result) => {

					try
					{
						JSONNode json = JSON.Parse(result);

						var error = GetErrorCode(json);
						// Any nonzero code counts as failure here, including
						// UserNotLinkedErrorCode.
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
							// The GameState constructor runs inside the try, so an exception from
							// it takes the failure path.
							_onSuccess(new GameState(json["response"].Value));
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
