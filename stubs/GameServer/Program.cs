// Stand-in for the game's server (not the real server): keeps profiles in memory and answers the
// routes under /api/v1.0/<GameId>/ that src/Models/Server's requests call, on 127.0.0.1 only.
// Answers are {"response": ...} or {"error": {"code": N, "message": "..."}}; code 7 = social account
// linked to no profile. A stand-in token names its account: "token:<id>".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    public static class Program
    {
        private const int BadRequestCode = 1;
        private const int UnknownSessionCode = 2;
        private const int NotLinkedCode = 7;

        private sealed class Profile
        {
            public string SessionCode;
            public string Data = string.Empty;
            public string LastLocale;
            public readonly Dictionary<string, int> Scores = new Dictionary<string, int>();
        }

        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly object Lock = new object();
        private static readonly Dictionary<string, Profile> Profiles = new Dictionary<string, Profile>();
        // "<net>:<social id>" -> profile
        private static readonly Dictionary<string, Profile> Links = new Dictionary<string, Profile>();

        public static void Main(string[] args)
        {
            var prefix = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening on " + prefix);

            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => Serve(context));
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            int status = 200;
            string answer;
            try
            {
                // /api/v1.0/<GameId>/<route...>/
                var path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                var fields = HttpUtility.ParseQueryString(request.Url.Query);
                if (request.HttpMethod == "POST")
                {
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                    }
                }

                if (path.Length >= 4 && path[0] == "api" && path[1] == "v1.0")
                {
                    lock (Lock)
                    {
                        answer = Route(request.HttpMethod, path.Skip(3).ToArray(), fields);
                    }
                }
                else
                {
                    answer = null;
                }

                if (answer == null)
                {
                    status = 404;
                    answer = Error(BadRequestCode, "unknown route");
                }
            }
            catch (Exception exception)
            {
                status = 500;
                answer = Error(BadRequestCode, exception.Message);
            }

            Console.Error.WriteLine("server: " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + answer);
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>The answer for a route, or null when there is no such route.</summary>
        private static string Route(string method, string[] route, NameValueCollection fields)
        {
            var first = route[0];
            var second = route.Length > 1 ? route[1] : null;
            bool get = method == "GET";
            bool post = method == "POST";

            if (route.Length == 1 && first == "create" && post)
            {
                var profile = new Profile { SessionCode = NewSessionCode() };
                Profiles[profile.SessionCode] = profile;
                return Response(profile.SessionCode);
            }

            if (route.Length == 1 && first == "data" && (get || post))
            {
                if (!Profiles.TryGetValue(fields["scode"] ?? string.Empty, out var profile))
                {
                    return Error(UnknownSessionCode, "unknown session");
                }

                if (get)
                {
                    return Response(profile.Data);
                }

                if (fields["data"] == null)
                {
                    return Error(BadRequestCode, "no data");
                }

                profile.Data = fields["data"];
                return Response(true);
            }

            if (route.Length != 2)
            {
                return null;
            }

            bool social = second == "fb" || second == "vk";

            if (first == "oauth" && social && get)
            {
                var socialId = TokenId(fields["token"]);
                if (socialId == null)
                {
                    return Error(BadRequestCode, "bad token");
                }

                return Links.TryGetValue(second + ":" + socialId, out var linked)
                    ? Response(linked.SessionCode)
                    : Error(NotLinkedCode, "user is not linked");
            }

            if (first == "link" && social && post)
            {
                if (!Profiles.TryGetValue(fields["scode"] ?? string.Empty, out var profile))
                {
                    return Error(UnknownSessionCode, "unknown session");
                }

                var socialId = TokenId(fields["token"]);
                if (socialId == null)
                {
                    return Error(BadRequestCode, "bad token");
                }

                Links[second + ":" + socialId] = profile;
                return Response(true);
            }

            if (first == "score_list" && social && get)
            {
                // No locale is sent: a friend's score is the one of the locale it last reported (0 if none).
                var list = new List<object>();
                foreach (var socialId in (fields.GetValues("ids") ?? new string[0]).Distinct())
                {
                    if (Links.TryGetValue(second + ":" + socialId, out var profile))
                    {
                        var score = profile.LastLocale == null ? 0 : profile.Scores[profile.LastLocale];
                        list.Add(new Dictionary<string, object> { { "id", socialId }, { "score", score } });
                    }
                }

                return Response(list);
            }

            if (second == "score" && post)
            {
                if (!Profiles.TryGetValue(fields["scode"] ?? string.Empty, out var profile))
                {
                    return Error(UnknownSessionCode, "unknown session");
                }

                if (!int.TryParse(fields["score"], out var score))
                {
                    return Error(BadRequestCode, "bad score");
                }

                profile.Scores[first] = score;
                profile.LastLocale = first;
                return Response(true);
            }

            if (second == "score_count" && get)
            {
                if (!int.TryParse(fields["min_score"], out var minScore))
                {
                    return Error(BadRequestCode, "bad min_score");
                }

                // How many profiles reached at least min_score in this locale.
                return Response(Profiles.Values.Count(p => p.Scores.TryGetValue(first, out var score) && score >= minScore));
            }

            return null;
        }

        /// <summary>The id a stand-in token names ("token:<id>"), or null.</summary>
        private static string TokenId(string token)
        {
            const string Prefix = "token:";
            return token != null && token.StartsWith(Prefix) && token.Length > Prefix.Length ? token.Substring(Prefix.Length) : null;
        }

        private static string NewSessionCode()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }

        private static string Response(object value)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "response", value } }, Json);
        }

        private static string Error(int code, string message)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "error", new Dictionary<string, object> { { "code", code }, { "message", message } } }
            }, Json);
        }
    }
}
