/*
 * Sets the contract for server requests: SendRequest must call onComplete once it finishes, and
 * the two virtual flags tell ServerRequestManager whether to queue the request and drop
 * duplicates.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace Fillwords.Models.Server
{
	public abstract class BaseRequest
	{
		protected static readonly int 	UserNotLinkedErrorCode = 7;

		public abstract void SendRequest(Action onComplete);
		public abstract void CancelRequest();

		public virtual bool IsSessionRequest()
		{
			return true;
		}

		public virtual bool SingleInstance()
		{
			return true;
		}

		/// <summary>
		/// Returns 0 when reading the code throws, and callers treat 0 as no error.
		/// </summary>
		public int GetErrorCode(JSONNode json)
		{
			try
			{
				return json["error"]["code"].AsInt;
			}
			catch(Exception)
			{
				return 0;
			}
		}
	}
}
