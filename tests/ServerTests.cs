/*
 * Drives the game against a local server process and checks which requests it sends, how it merges
 * server state and how the level statistic is counted. Each test starts a Server, which routes the
 * game's requests to it, then plays scripted levels through Play. The tests read the server's
 * request log through SessionRequests and query the server through Ask. One test also runs with no
 * server, then starts one part-way through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Fillwords.Models;
using Xunit;

namespace Tests
{
    /// <summary>The profile, the synced game state and the scores, against the server stand-in.</summary>
    public class ServerTests
    {
        /// <summary>
        /// Each script is a newline-separated command list for Play.Do. FirstLevel opens the first
        /// level from the menu and solves it; SecondLevel and ThirdLevel solve the next two levels.
        /// Each script ends in a wait so the level can finish before the next commands run.
        /// </summary>
        private const string FirstLevel = "touch PackProgressView\nwait 1\ntap TutorialInfoDialogController.OnCloseButtonClick\nswipe cat\nwait 6";
        private const string SecondLevel = "tap TutorialInfoDialogController.OnCloseButtonClick\nswipe top\nswipe pot\nwait 8";
        private const string ThirdLevel = "swipe eat\nswipe tea\nwait 8";

        /// <summary>The session requests the server got, as "METHOD route" (score counts left out).</summary>
        private static List<string> SessionRequests(Server server)
        {
            // The server's log lines arrive on an asynchronous stderr handler, so the pause lets
            // the last requests reach Served before it is read.
            Thread.Sleep(300);
            // The stderr handler adds to Served under this same lock, so the list is not read
            // while it is being changed.
            lock (server.Served)
            {
                // In each log line the second word is the method and the third is the path. The
                // query is cut off and the first three path segments (api, version, game id) are
                // dropped, so "/api/v1.0/<id>/en/score/?x" becomes "POST en/score".
                return server.Served.Select(line => line.Split(' ')).Where(words => !words[2].Contains("score_count"))
                    .Select(words => words[1] + " " + string.Join("/", words[2].Split('?')[0].Split('/', StringSplitOptions.RemoveEmptyEntries).Skip(3)))
                    .ToList();
            }
        }

        /// <summary>
        /// Two levels with a fresh profile: the expected list shows one create, then per level a
        /// fetch, a score and an upload.
        /// </summary>
        [Fact]
        public void OneProfileIsMadeForEveryRequestAndRequestsGoInTurn()
        {
            using (var server = new Server())
            using (var play = new Play().Start())
            {
                play.Do(FirstLevel + "\n" + SecondLevel);

                // The second level's two syncs fetch twice but upload once: the waiting upload is replaced.
                Assert.Equal(new[] { "POST create", "GET data", "POST en/score", "POST data", "GET data", "GET data", "POST en/score", "POST data" },
                    SessionRequests(server));
                // Three log lines carry this session code, and after two solved levels the stored
                // data holds an "en" score of 2.
                var code = PlayerSettings.Instance.SessionCode;
                Assert.Equal(3, server.Served.Count(line => line.Contains("scode=" + code)));
                Assert.Contains("\"en\":2", server.Ask("data", "scode", code));
            }
        }

        /// <summary>
        /// After the first level the local score is 1. Server scores 4 and 14 are newer, so server
        /// state replaces local state; a score of 0 is not, so the local state stays.
        /// </summary>
        [Theory]
        [InlineData(4, true)]
        [InlineData(14, true)]
        [InlineData(0, false)]
        public void TheServerStateIsTakenOnlyWhenNewer(int serverScore, bool taken)
        {
            using (var server = new Server())
            using (var play = new Play().Start())
            {
                // The profile is made and filled through Ask, as another device would. The data
                // call carries a "data" field, so Ask sends it as a POST.
                var code = server.Ask("create", "platform", "Android");
                server.Ask("data", "scode", code, "data", "{\"hints\":25,\"noAds\":1,\"scores\":{\"en\":" + serverScore + "}}");
                // A fresh install of the same profile (as after a sign-in) finishes its first level.
                PlayerSettings.Instance.SessionCode = code;
                var screen = play.Do(FirstLevel + "\nscreen");

                // Worked case serverScore = 4: the score becomes 4, hints 25 and no-ads on. With
                // 0, the local values stay: score 1, 10 hints and ads on.
                Assert.Equal(taken ? serverScore : 1, PlayerSettings.Instance.CurrentScore());
                Assert.Equal(taken ? 25 : 10, PlayerSettings.Instance.HintsAmount);
                Assert.Equal(taken, PlayerSettings.Instance.NoAds);
                Assert.Contains("Badge/Count: " + (taken ? 25 : 10), screen);
                // The local state goes back up after the fetch.
                var stored = server.Ask("data", "scode", code);
                Assert.Contains("\"hints\":" + (taken ? 25 : 10), stored);
                Assert.Contains("\"en\":" + (taken ? serverScore : 1), stored);
            }
        }

        /// <summary>
        /// Another profile posts an "en" score of 3 before this player finishes anything.
        /// </summary>
        [Fact]
        public void TheScoreIsSentAndPlayersAheadAreCounted()
        {
            using (var server = new Server())
            using (var play = new Play().Start())
            {
                var other = server.Ask("create", "platform", "Android");
                server.Ask("en/score", "scode", other, "score", "3");

                // Before this player's first level, the statistic counts only the other profile.
                Assert.Contains("Statistic: Players who passed this level: 1", play.Do("touch PackProgressView\nwait 1\nscreen"));
                Assert.Equal("1", server.Ask("en/score_count", "min_score", "1"));

                // Finishing the first level posts this player's score, so the count for min_score
                // 1 rises to 2. The "ru" count stays 0 because scores are kept per language.
                play.Do("tap TutorialInfoDialogController.OnCloseButtonClick\nswipe cat\nwait 6");

                Assert.Equal("2", server.Ask("en/score_count", "min_score", "1"));
                Assert.Equal("0", server.Ask("ru/score_count", "min_score", "1"));
                // The on-screen statistic still reads 1 after the level, although the server now
                // counts two.
                Assert.Contains("Statistic: Players who passed this level: 1", play.Do("screen"));
            }
        }

        /// <summary>
        /// Plays two levels with no server, then starts a server before the third level.
        /// </summary>
        [Fact]
        public void WithNoServerPlayGoesOnAndALaterServerGetsTheProfile()
        {
            // With no host map the game's requests are not sent to any test server, so every
            // request fails.
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", null);
            using (var play = new Play().Start())
            {
                var screen = play.Do(FirstLevel + "\n" + SecondLevel + "\nscreen");

                // Progress still counts offline: two levels give a score of 2, and no statistic is
                // shown because no count arrived.
                Assert.Equal(2, PlayerSettings.Instance.CurrentScore());
                Assert.False(PlayerSettings.Instance.IsAuthorized);
                Assert.DoesNotContain("Statistic:", screen);
                // Three score counts and one profile try per level: the requests waiting behind it are dropped.
                Assert.Equal(5, play.Log.Count(line => line.StartsWith("onFailure")));

                // The server starts part-way through the session, and the next level's requests go
                // to it.
                using (var server = new Server())
                {
                    play.Do(ThirdLevel);

                    // The later server gets the whole profile flow from the start: a create, a
                    // fetch, the score and an upload.
                    Assert.Equal(new[] { "POST create", "GET data", "POST en/score", "POST data" }, SessionRequests(server));
                    // Exactly one profile on the new server has a score of 3 or more: this
                    // player's, after three levels.
                    Assert.Equal("1", server.Ask("en/score_count", "min_score", "3"));
                }
            }
        }
    }
}
