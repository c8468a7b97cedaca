/*
 * Handles all server traffic. DoRequest builds "<ServerUri>/<Version>/<GameId>/<action>/" and runs
 * a UnityWebRequest coroutine. SendRequest schedules request objects: non-session requests go out
 * at once, and session requests join a first-in-first-out list whose head is the one in flight.
 * Each request's onComplete calls OnRequestComplete, which removes the head and sends the next.
 * While the player is not authorized, a CreateProfileRequest is queued first, and if it finishes
 * without authorizing, every waiting request is cancelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Fillword.Utils;
using Fillwords.Utils;
using UnityEngine;
using UnityEngine.Networking;

namespace Fillwords.Models.Server
{
	public class ServerRequestManager : Singleton<ServerRequestManager>
	{
		private static readonly string 		ServerUri 					= "https://accounts.wordgame-server.example:8080/api";
		private static readonly string 		Version 					= "v1.0";

		/// <summary>
		/// Whenever the list is non-empty, index 0 is the request currently in flight.
		/// </summary>
		private List<BaseRequest> 			_sessionRequestsQueue 		= new List<BaseRequest>();

		public void SendRequest(BaseRequest request)
		{
			if (!request.IsSessionRequest())
			{
				//Send not session requests without queuing.
				request.SendRequest(null);
				return;
			}

			if (request.SingleInstance())
			{
				//Cancel waiting requests of the same type.
				RemoveRequestsByType(request.GetType());
			}

			// Read before anything is added: an empty queue means nothing is in flight, so this
			// call has to start sending.
			bool noOtherRequestsInProgress = _sessionRequestsQueue.Count == 0;

			// Only one profile creation is queued at a time, and it goes before the new request.
			// From an empty queue with no authorization the queue becomes [CreateProfileRequest,
			// request], and profile creation is sent first.
			if (!PlayerSettings.Instance.IsAuthorized && !IsRequestsQueueContainRequestType(typeof(CreateProfileRequest)))
			{
				_sessionRequestsQueue.Add(new CreateProfileRequest(null, null));
			}
				
			_sessionRequestsQueue.Add(request);

			if (noOtherRequestsInProgress)
			{
				//Send the first one, others wait their turn.
				SendNextRequest();
			}
		}

		private void RemoveRequestsByType(Type requestType)
		{
			// Stops at index 1 so the head, which may already be in flight, is never cancelled or
			// removed; each removed request gets its failure callback.
			for (int i = _sessionRequestsQueue.Count - 1; i >= 1; i--)
			{
				if (_sessionRequestsQueue[i].GetType() == requestType)
				{
					_sessionRequestsQueue[i].CancelRequest();
					_sessionRequestsQueue.RemoveAt(i);
				}
			}
		}

		private bool IsRequestsQueueContainRequestType(Type requestType)
		{
			for (int i = 0; i < _sessionRequestsQueue.Count; i++)
			{
				if (_sessionRequestsQueue[i].GetType() == requestType)
				{
					return true;
				}
			}

			return false;
		}

		private void SendNextRequest()
		{
			if (_sessionRequestsQueue.Count == 0)
			{
				return;
			}

			// Each request must call onComplete exactly once, or the queue stalls with its head
			// never removed.
			_sessionRequestsQueue[0].SendRequest(() => {
				OnRequestComplete();
			});
		}

		private void OnRequestComplete()
		{
			if (_sessionRequestsQueue.Count == 0)
			{
				return;
			}

			var finishedRequest = _sessionRequestsQueue[0];
			// The head is removed only after it has finished, which keeps index 0 in step with the
			// request in flight.
			_sessionRequestsQueue.RemoveAt(0);

			if (finishedRequest.GetType() == typeof(CreateProfileRequest))
			{
				if (!PlayerSettings.Instance.IsAuthorized)
				{
					// Without authorization the requests waiting behind have no session, so they
					// are all cancelled with failure callbacks and dropped.
					for (int i = 0; i < _sessionRequestsQueue.Count; i++)
					{
						_sessionRequestsQueue[i].CancelRequest();
					}

					_sessionRequestsQueue.Clear();
				}
			}

			if (_sessionRequestsQueue.Count > 0)
			{
				SendNextRequest();
			}
		}

		public void DoRequest(string action, string method, Dictionary<string, string> parameters, Action<string> onSuccess, Action onFailure)
		{
			StartCoroutine(HttpRequest(action, method, parameters, onSuccess, onFailure));
		}

		private IEnumerator HttpRequest(string action, string method, Dictionary<string, string> parameters, Action<string> onSuccess, Action onFailure)
		{
			if (parameters == null)
			{
				parameters = new Dictionary<string, string>();
			}

			var uri = string.Format("{0}/{1}/{2}/{3}/", ServerUri, Version, Consts.GameId, action);

			UnityWebRequest www;
			// POST sends the parameters as form fields; any other method is sent as a GET with a
			// query string.
			if ("POST".Equals(method))
			{
				www = UnityWebRequest.Post(uri, parameters);
			}
			else
			{
				var builder 		= new StringBuilder();
				foreach (var param in parameters)
				{
					if (builder.Length > 0)
					{
						builder.Append("&");
					}

					// An empty key marks a value that is already encoded, as ScoreListRequest
					// passes its repeated ids.
					if (string.IsNullOrEmpty(param.Key))
					{
						builder.Append(param.Value);
					}
					else
					{
						builder.Append(WWW.EscapeURL(param.Key)).Append("=").Append(WWW.EscapeURL(param.Value));
					}
				}

				// For example {"scode": "abc"} adds "?scode=abc", and an empty dictionary adds no
				// "?" at all.
				uri += builder.Length == 0 ? string.Empty : "?" + builder;
				www = UnityWebRequest.Get(uri);
			}

			if (www == null)
			{
				if (onFailure != null)
				{
					onFailure();
				}
				yield break;
			}

			yield return www.Send();

			// Only transport errors take this branch; the body of any response that arrives goes
			// to onSuccess, where each request class checks the JSON error code.
			if (www.isError) 
			{
				Debug.Log("onFailure: " + www.error);
				if (onFailure != null)
				{
					onFailure();
				}
			} 
			else if (onSuccess != null)
			{
				onSuccess(www.downloadHandler.text);
			}

			// Disposed after the callbacks have run, so they can still read the downloaded text.
			www.Dispose();
		}
	}
}
