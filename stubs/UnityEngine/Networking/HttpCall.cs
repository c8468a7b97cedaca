// Stand-in for the Unity engine's HTTP transport (shared by UnityWebRequest and WWW): one real HTTP
// call made with HttpClient on a task. GAME_HOST_MAP (`host:port=host:port`, comma-separated) sends a
// request for a mapped host:port to the other address, in plain HTTP (the server stand-in listens on
// loopback and has no certificate); the host only reaches loopback addresses, so
// any other host fails at once as unresolvable. A file:// URL answers the file's bytes, or an error
// when it is missing.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpCall
    {
        /// <summary>How long a frame may block on a call that is still running (see IsDone).</summary>
        private static readonly TimeSpan FrameWait = TimeSpan.FromSeconds(15);

        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        private readonly Task _task;
        private volatile bool _done;

        public HttpCall(string method, string url, HttpContent content)
        {
            _task = Task.Run(() => Run(method, url, content));
        }

        /// <summary>Null when an answer came; the reason otherwise.</summary>
        public string Error { get; private set; }

        public long ResponseCode { get; private set; }

        public byte[] Body { get; private set; }

        /// <summary>
        /// Waits for a running call before answering, so that a request to the local server always
        /// completes on the frame after it was sent and runs do not depend on timing.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (!_done)
                {
                    _task.Wait(FrameWait);
                }

                return _done;
            }
        }

        private async Task Run(string method, string url, HttpContent content)
        {
            try
            {
                var uri = Map(new Uri(url));
                if (uri.IsFile)
                {
                    Body = File.ReadAllBytes(uri.LocalPath);
                    return;
                }

                if (!IsLoopback(uri))
                {
                    Error = "Cannot resolve destination host";
                    return;
                }

                using (var request = new HttpRequestMessage(new HttpMethod(method), uri) { Content = content })
                using (var response = await Client.SendAsync(request))
                {
                    ResponseCode = (long)response.StatusCode;
                    Body = await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception exception)
            {
                Error = exception is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            finally
            {
                _done = true;
            }
        }

        private static Uri Map(Uri uri)
        {
            var map = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
            if (string.IsNullOrEmpty(map))
            {
                return uri;
            }

            var key = uri.Host + ":" + uri.Port;
            foreach (var entry in map.Split(','))
            {
                var sides = entry.Trim().Split('=');
                if (sides.Length == 2 && string.Equals(sides[0].Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    var target = sides[1].Trim();
                    var colon = target.LastIndexOf(':');
                    return new UriBuilder(uri) { Scheme = "http", Host = target.Substring(0, colon), Port = int.Parse(target.Substring(colon + 1)) }.Uri;
                }
            }

            return uri;
        }

        private static bool IsLoopback(Uri uri)
        {
            return uri.IsLoopback || (IPAddress.TryParse(uri.Host, out var address) && IPAddress.IsLoopback(address));
        }
    }
}
