// Stand-in for the Unity engine (UnityEngine.WWW): a GET made for real (see HttpCall) that a coroutine
// waits on; its bytes as a texture (size read from a PNG header, else Unity's 8x8 stand-in image), and
// EscapeURL.
using System.Web;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly HttpCall _call;

        public WWW(string url)
        {
            _call = new HttpCall("GET", url, null);
        }

        public bool isDone
        {
            get { return _call.IsDone; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>Null on success; the reason when no answer came or the status is an error.</summary>
        public string error
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }

                return _call.Error ?? (_call.ResponseCode >= 400 ? _call.ResponseCode.ToString() : null);
            }
        }

        public byte[] bytes
        {
            get { return isDone && _call.Body != null ? _call.Body : new byte[0]; }
        }

        public Texture2D texture
        {
            get
            {
                if (!Png.TryReadSize(bytes, out var width, out var height))
                {
                    width = height = 8;
                }

                return new Texture2D(width, height);
            }
        }

        /// <summary>The call holds no native resources here: nothing to release.</summary>
        public void Dispose()
        {
        }

        /// <summary>URL-encodes with '+' for spaces and lower-case escapes, as Unity does.</summary>
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }
    }
}
