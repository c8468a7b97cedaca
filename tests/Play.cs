// Test helper: starts the game in the host on a fresh data folder, as a player would, and keeps
// what the game logged. A test fails when the game logged an exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Play : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public GameHost Host;
        public readonly Options Options = new Options();

        public Play(SystemLanguage language = SystemLanguage.English, RuntimePlatform platform = RuntimePlatform.Android)
        {
            Options.Language = language;
            Options.Platform = platform;
            Options.DataPath = Path.Combine(Path.GetTempPath(), "fillwords-test-" + Guid.NewGuid().ToString("N"));
            Debug.Logged += Log.Add;
        }

        /// <summary>Starts (or restarts, keeping the data folder) the game.</summary>
        public Play Start()
        {
            Host = GameHost.Start(Options);
            return this;
        }

        /// <summary>Runs typed lines, one per line, and answers what the last one printed.</summary>
        public string Do(string lines)
        {
            var output = string.Empty;
            foreach (var line in lines.Split('\n'))
            {
                output = Host.Execute(line);
            }

            return output;
        }

        public bool Logged(string text)
        {
            return Log.Any(line => line.Contains(text));
        }

        public void Dispose()
        {
            Debug.Logged -= Log.Add;
            var errors = Log.Where(line => line.Contains("Exception")).ToList();
            try
            {
                Directory.Delete(Options.DataPath, true);
            }
            catch (IOException)
            {
            }

            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }
    }
}
