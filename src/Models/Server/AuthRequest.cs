/*
 * Exchanges a social platform token for a session code through a GET to "oauth/<platform>". A
 * response carrying UserNotLinkedErrorCode counts as success with a null code. An empty "response"
 * value, a parse exception or a transport failure calls the failure callback. A non-empty code is
 * saved to PlayerSettings before the success callback runs. Every path ends with onComplete, which
 * ServerRequestManager needs to advance its queue.
 */
using System;
using System.Collections.Generic;
using Fillwords.Models.Social;
using SimpleJSON;

namespace Fillwords.Models.Server
{
	public class AuthRequest : BaseRequest
	{
		private SocialPlatform 		_socialPlatform;
		private string 				_token;
		private Action<string> 		_onSuccess;
		private Action 				_onFailure;

		public AuthRequest(SocialPlatform socialPlatform, string token, Action<string> onSuccess, Action onFailure)
		{
			_socialPlatform = socialPlatform;
			_token 			= token;
			_onSuccess 		= onSuccess;
			_onFailure 		= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			var action 		= string.Format("oauth/{0}", _socialPlatform.StringValue());
			ServerRequestManager.Instance.DoRequest(action, "GET", new Dictionary<string, string>()
				{
					{ "token", _token },
				}, (result) => {

					try
					{
						JSONNode json 	= JSON.Parse(result);
						var error 		= GetErrorCode(json);
						// Checked before the session code is read, so an unlinked account gives
						// the caller null instead of a failure.
						if (error == UserNotLinkedErrorCode)
						{
							if (_onSuccess != null)
							{
								_onSuccess(null);
							}

							if (onComplete != null)
							{
								onComplete();
							}
							return;
						}

						string sessionCode = json["response"].Value;
						if (string.IsNullOrEmpty(sessionCode))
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

						// Saved before the callbacks so the success handler and later queued
						// requests read the new code.
						PlayerSettings.Instance.SessionCode = sessionCode;
						if (_onSuccess != null)
						{
							_onSuccess(sessionCode);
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
			// Only the failure callback runs; onComplete is not called because the manager removes
			// cancelled requests from its queue itself.
			if (_onFailure != null)
			{
				_onFailure();
			}
		}
	}
}
