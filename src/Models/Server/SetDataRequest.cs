/*
 * Uploads the game state with a POST to "data", sending the session code and the state's parameter
 * string. A nonzero error code, a parse exception or a transport failure calls failure. onComplete
 * runs on every path.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Fillwords.Models.Server
{
	public class SetDataRequest : BaseRequest
	{
		private Action 				_onSuccess;
		private Action 				_onFailure;
		private GameState 			_gameState;

		public SetDataRequest(GameState gameState, Action onSuccess, Action onFailure)
		{
			_gameState 		= gameState;
			_onSuccess 		= onSuccess;
			_onFailure 		= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			ServerRequestManager.Instance.DoRequest("data", "POST", new Dictionary<string, string>()
				{
					{ "scode", PlayerSettings.Instance.SessionCode },
					{ "data", _gameState.GetParametersString() },
				}, (result) => {

					try
					{
						JSONNode json = JSON.Parse(result);

						var error = GetErrorCode(json);
						// Any nonzero code counts as a failed save.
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
