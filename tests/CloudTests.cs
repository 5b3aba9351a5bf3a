using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using CloudServerStandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J14: leaderboards and cloud data, as a player who has logged in before (PlayerId and Password in the prefs file).
public class CloudTests
{
    [Fact]
    public void ScoresSubmittedByTheGameShowOnTheirBoardInOrder()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            // Races are not driven here: the game's own CloudManager calls submit, in this process, to the stand-in.
            FirstStart(dir, "click UIController.ShowDealership", "frames 10", "click UIController.ShowModernStreet", "frames 10",
                "click UIController.BuyVehicleWithCash", "frames 60");
            int ace, bo;
            using (var server = new CloudServer(Path.Combine(dir, "cloud.json")))
            {
                server.Start();
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
                File.Copy(Path.Combine(dir, "player.prefs"), Path.Combine(dir, "submit.prefs"));   // the same player's saved game
                EngineHost.PrefsPath = Path.Combine(dir, "submit.prefs");
                var cloud = new GameObject("CloudManager", typeof(CloudManager)).GetComponent<CloudManager>();
                try
                {
                    ace = CreateRacer(cloud, "Ace", "Aces", "pw-ace");
                    bo = CreateRacer(cloud, "Bo", "", "pw-bo");
                    SubmitQuarterMile(cloud, ace, "pw-ace", 12.345f);
                    SubmitQuarterMile(cloud, bo, "pw-bo", 11.9f);
                }
                finally
                {
                    UnityEngine.Object.DestroyImmediate(cloud.gameObject);
                    EngineHost.PrefsPath = null;
                }
            }

            LogIn(dir, ace, "pw-ace");
            using (var host = new HostSession(dir))
            {
                host.Send("frames 30");
                host.Send("click UIController.ShowLeaderboards");
                host.Send("wait");
                host.Send("wait");   // each board asks for its leader
                var screen = host.Screen();
                Assert.Contains("screen Leaderboards", screen);
                Assert.Equal(13, screen.Count(l => l.Contains("leaderboardSummary(Clone)/nameLabel:")));
                Assert.Contains(screen, l => l.EndsWith("leaderboardSummary(Clone)/nameLabel: Quarter Mile ET"));
                Assert.Contains(screen, l => l.EndsWith("leaderboardSummary(Clone)/leaderLabel: Leader: Bo @ 11.9"));

                host.Send("click LeaderboardSummary.ShowScores");   // the first row: Quarter Mile ET, lowest first
                host.Send("wait");
                screen = host.Screen();
                Assert.Contains("label UI Root/Leaderboards/title: Quarter Mile ET", screen);
                var rows = screen.Where(l => l.Contains("leaderboardScore(Clone)/")).Select(l => l.Substring(l.IndexOf("(Clone)/") + 8)).ToList();
                Assert.Equal(new[]
                {
                    "racerNameLabel: Bo", "scoreLabel: 11.9", "rankLabel: 1)", "teamNameLabel: None",
                    "racerNameLabel: Ace", "scoreLabel: 12.345", "rankLabel: 2)", "teamNameLabel: Aces",
                }, rows);
                Assert.DoesNotContain(screen, l => l.Contains("leaderboardSummary(Clone)/"));

                host.Send("click LeaderboardScreen.ShowLeaderboards");   // back to the boards
                host.Send("frames 2");
                screen = host.Screen();
                Assert.Contains(screen, l => l.EndsWith("leaderboardSummary(Clone)/leaderLabel: Leader: Bo @ 11.9"));
                Assert.DoesNotContain(screen, l => l.Contains("leaderboardScore(Clone)/"));
            }
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void BalancesStoredInTheCloudAreRestored()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            File.WriteAllText(Path.Combine(dir, "cloud.json"),
                "{\"Players\":[{\"PlayerId\":1,\"DisplayName\":\"Ace\",\"PasswordHash\":\"" + Utility.MD5("pw-ace") + "\"}]}");
            FirstStart(dir);
            LogIn(dir, 1, "pw-ace");
            using (var host = new HostSession(dir))
            {
                host.Send("frames 30");
                // Nothing stored yet: the server's error reply is logged and the balances stay.
                host.Send("click UIController.SerializeData");
                host.Send("wait");
                Assert.Contains("No balance data stored.", host.Log);
                Assert.Contains("label UI Root/topHeader/cash: $25,000", host.Screen());

                host.Send("click UIController.SubmitBalanceData");
                host.Send("wait");
                foreach (var step in new[] { "click UIController.ShowDealership", "frames 10", "click UIController.ShowModernStreet", "frames 10",
                    "click UIController.BuyVehicleWithCash", "frames 60" })
                    host.Send(step);
                Assert.Contains("label UI Root/topHeader/cash: $5,000", host.Screen());

                host.Send("click UIController.SerializeData");
                host.Send("wait");
                var screen = host.Screen();
                Assert.Contains("label UI Root/topHeader/cash: $25,000", screen);
                Assert.Contains("label UI Root/topHeader/spinBalance: 1", screen);
            }
            Assert.Equal("25000", (string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "player.prefs")))["CashString"]);
        }
        finally { Directory.Delete(dir, true); }
    }

    // A first start: territory picked, then the given steps.
    static void FirstStart(string dir, params string[] steps)
    {
        using (var first = new HostSession(dir))
        {
            foreach (var step in new[] { "frames 30", "click UIController.PickNorth", "frames 5" }.Concat(steps)) first.Send(step);
        }
    }

    // The player has logged in before: PlayerId and Password in the prefs file.
    static void LogIn(string dir, int playerId, string password)
    {
        string path = Path.Combine(dir, "player.prefs");
        var prefs = JObject.Parse(File.ReadAllText(path));
        prefs["PlayerId"] = playerId;
        prefs["Password"] = password;
        File.WriteAllText(path, prefs.ToString());
    }

    static int CreateRacer(CloudManager cloud, string name, string team, string password)
    {
        GameState.PlayerId = 0;
        GameState.Password = null;
        CloudRequest reply = null;
        cloud.CreateNewRacer(name.ToLower() + "@example.org", name, Utility.MD5(password), team, r => reply = r);
        RunUntil(() => reply != null);
        return int.Parse(reply.Response[0]["PlayerId"].ToString());
    }

    static void SubmitQuarterMile(CloudManager cloud, int playerId, string password, float et)
    {
        GameState.PlayerId = playerId;
        GameState.Password = password;
        CloudRequest run = null;
        var slip = new Timeslip { reactionTime = 0.5f, sixtyFootTime = 1.6f, sixSixtyFootTime = et * 0.64f, finishTime = et, quarterMileTime = et, trap1320MPH = 110f };
        cloud.SubmitRun(slip, 0, 0, (int)RaceType.QUICK, false, 1320, "", r => run = r);
        RunUntil(() => run != null);
        Assert.False(run.HadError, run.ReturnData);
        cloud.SubmitScore(1, long.Parse(run.Response[0]["RunId"].ToString()), et);
        RunUntil(() => EngineHost.PendingRequests == 0);
    }

    static void RunUntil(Func<bool> done)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < until)
        {
            EngineHost.Frame();
            Thread.Sleep(2);
        }
        Assert.True(done());
    }
}
