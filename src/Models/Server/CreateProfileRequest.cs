/*
 * Creates a new server profile with a POST to "create", sending the platform name, and saves the
 * returned session code in PlayerSettings. An empty code, a parse exception or a transport failure
 * calls the failure callback. Every path calls onComplete. ServerRequestManager queues one of
 * these, with null callbacks, ahead of session requests while the player is not authorized.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Fillwords.Models.Server
{
	public class CreateProfileRequest : BaseRequest
	{
		private Action<string> 		_onSuccess;
		private Action 				_onFailure;

		public CreateProfileRequest(Action<string> onSuccess, Action onFailure)
		{
			_onSuccess 	= onSuccess;
			_onFailure 	= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			ServerRequestManager.Instance.DoRequest("create", "POST", new Dictionary<string, string>()
				{
					{ "platform", Application.platform.ToString() },
				}, (result) => {
					
					try
					{
						JSONNode json 		= JSON.Parse(result);
						// The session code is the plain "response" value; a missing or empty value
						// is treated as failure.
						string sessionCode 	= json["response"].Value;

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
			if (_onFailure != null)
			{
				_onFailure();
			}
		}
	}
}
