/*
 * Fetches scores for a list of social user ids with a GET to "score_list/<platform>" and turns the
 * "response" array into PlayerInfo entries, capped at Consts.ProgressArcMaxFriendsCount. The ids
 * are encoded ahead of time as a repeated "ids=" query string. A nonzero error code, a parse
 * exception or a transport failure calls failure. onComplete runs on every path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Fillword.Utils;
using Fillwords.Models.Social;
using SimpleJSON;
using UnityEngine;

namespace Fillwords.Models.Server
{
	public class ScoreListRequest : BaseRequest
	{
		private SocialPlatform 				_socialPlatform;
		private List<string> 				_userIds;
		private Action<List<PlayerInfo>>	_onSuccess;
		private Action 						_onFailure;

		public ScoreListRequest(SocialPlatform socialPlatform, List<string> userIds, Action<List<PlayerInfo>> onSuccess, Action onFailure)
		{
			_socialPlatform 	= socialPlatform;
			_userIds 			= userIds;
			_onSuccess 			= onSuccess;
			_onFailure 			= onFailure;
		}

		public override void SendRequest(Action onComplete)
		{
			var action 		= string.Format("score_list/{0}", _socialPlatform.StringValue());

			// Builds repeated keys, since a dictionary cannot hold them: ids "12" and "34" become
			// "ids=12&ids=34", and each id is escaped on its own.
			var idsBuilder = new StringBuilder();
			for (int i = 0; i < _userIds.Count; i++)
			{
				if (idsBuilder.Length > 0)
				{
					idsBuilder.Append("&");
				}

				idsBuilder.Append("ids").Append("=").Append(WWW.EscapeURL(_userIds[i]));
			}

			ServerRequestManager.Instance.DoRequest(action, "GET", new Dictionary<string, string>()
				{
					{ string.Empty, idsBuilder.ToString() },
				}, (result) => {

					try
					{
						JSONNode json 		= JSON.Parse(result);
						var error 			= GetErrorCode(json);
						if (error == 0)
						{
							List<PlayerInfo> playerInfos = new List<PlayerInfo>();

							var responses = json["response"].AsArray;
							for (int i = 0; i < responses.Count; i++)
							{
								// Entries after the cap are ignored; with a cap of 5 and 8 entries
								// returned, only the first 5 are kept.
								if (playerInfos.Count >= Consts.ProgressArcMaxFriendsCount)
								{
									break;
								}

								playerInfos.Add(new PlayerInfo(responses[i]["id"].Value, responses[i]["score"].AsInt, false, 100));
							}

							if (_onSuccess != null)
							{
								_onSuccess(playerInfos);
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
			if (_onFailure != null)
			{
				_onFailure();
			}
		}
	}
}
