// Test helper: the game server's stand-in (stubs/GameServer, built beside the tests) in a process of
// its own on a free loopback port, with GAME_HOST_MAP sending the game's requests to it. Served keeps
// its request log; Ask talks to it directly, as another device would. Dispose stops it, and the game
// plays offline again.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Fillword.Utils;
using SimpleJSON;
using Xunit;

namespace Tests
{
    public sealed class Server : IDisposable
    {
        public readonly int Port;
        public readonly List<string> Served = new List<string>();
        private readonly Process _process;

        public Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
            info.ArgumentList.Add(Port.ToString());
            _process = Process.Start(info);
            _process.ErrorDataReceived += (sender, line) => { lock (Served) { if (line.Data != null) Served.Add(line.Data); } };
            _process.BeginErrorReadLine();
            Assert.StartsWith("listening on", _process.StandardOutput.ReadLine());
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", "accounts.wordgame-server.example:8080=127.0.0.1:" + Port);
        }

        /// <summary>Answers the route's "response"; fields are name, value, name, value...</summary>
        public string Ask(string route, params string[] fields)
        {
            var url = "http://127.0.0.1:" + Port + "/api/v1.0/" + Consts.GameId + "/" + route + "/";
            var form = new Dictionary<string, string>();
            for (int i = 1; i < fields.Length; i += 2)
            {
                form[fields[i - 1]] = fields[i];
            }

            using (var client = new HttpClient())
            {
                var answer = route == "create" || route.EndsWith("/score") || route.StartsWith("link/") || (route == "data" && form.ContainsKey("data"))
                    ? client.PostAsync(url, new FormUrlEncodedContent(form)).Result
                    : client.GetAsync(url + "?" + new FormUrlEncodedContent(form).ReadAsStringAsync().Result).Result;
                return JSON.Parse(answer.Content.ReadAsStringAsync().Result)["response"].Value;
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", null);
            _process.Kill(true);
            _process.WaitForExit();
        }
    }
}
