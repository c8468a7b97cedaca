/*
 * Links the current session to a social account by POSTing the session code and platform token to
 * "link/<platform>". The success callback runs only when GetErrorCode returns 0. Any other code, a
 * parse exception or a transport failure calls failure. onComplete follows on every path.
 */
using System;
using System.Collections.Generic;
using Fillwords.Models.Social;
using SimpleJSON;

namespace Fillwords.Models.Server
{
	public class LinkRequest : BaseRequest
	{
		private SocialPlatform 		_socialPlatform;
		private string 				_token;
		private Action 				_onSuccess;
		private Action 				_onFailure;

		public LinkRequest(SocialPlatform socialPlatform, string token, Action onSuccess, Action onFailure)
		{
			_socialPlatform = socialPlatform;
			_token 			= token;
			_onSuccess 		= onSuccess;
			_onFailure 		= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			var action 		= string.Format("link/{0}", _socialPlatform.StringValue());
			ServerRequestManager.Instance.DoRequest(action, "POST", new Dictionary<string, string>()
				{
					{ "scode", PlayerSettings.Instance.SessionCode },
					{ "token", _token },
				}, (result) => {

					try
					{
						JSONNode json 	= JSON.Parse(result);
						var error 		= GetErrorCode(json);
						// Because GetErrorCode also returns 0 when the error code cannot be read,
						// a response without an error field counts as a successful link.
						if (error == 0)
						{
							if (_onSuccess != null)
							{
								_onSuccess();
							}

							if (onComplete != null)
							{
								onComplete();
							}
						}
						else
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
			// Only reports failure; taking the request out of the queue is the manager's job.
			if (_onFailure != null)
			{
				_onFailure();
			}
		}
	}
}
