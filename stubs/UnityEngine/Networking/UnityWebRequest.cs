// Stand-in for the Unity engine (UnityEngine.Networking.UnityWebRequest): GET and form POST requests made
// for real (see HttpCall); Send() gives an AsyncOperation a coroutine waits on. isError means no answer
// came (an HTTP error status is still an answer, with its body in downloadHandler).
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly string _method;
        private readonly HttpContent _content;
        private HttpCall _call;

        private UnityWebRequest(string url, string method, HttpContent content)
        {
            this.url = url;
            _method = method;
            _content = content;
            downloadHandler = new DownloadHandler(this);
        }

        public string url { get; private set; }

        public DownloadHandler downloadHandler { get; private set; }

        public bool isDone
        {
            get { return _call != null && _call.IsDone; }
        }

        public bool isError
        {
            get { return isDone && _call.Error != null; }
        }

        public string error
        {
            get { return isDone ? _call.Error : null; }
        }

        internal byte[] Body
        {
            get { return isDone ? _call.Body : null; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", null);
        }

        /// <summary>Sends the fields as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(uri, "POST", new FormUrlEncodedContent(formFields));
        }

        public UnityWebRequestAsyncOperation Send()
        {
            _call = new HttpCall(_method, url, _content);
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>The call holds no native resources here: nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }
    }

    public class DownloadHandler
    {
        private readonly UnityWebRequest _request;

        internal DownloadHandler(UnityWebRequest request)
        {
            _request = request;
        }

        public string text
        {
            get { return _request.Body == null ? null : Encoding.UTF8.GetString(_request.Body); }
        }
    }
}
