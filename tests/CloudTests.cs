using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static HostSession;

// J14: leaderboards and cloud data, for a player logged in on the Settings screen.
public class CloudTests
{
    [Fact]
    public void ARaceSubmitsItsScoresAndTheBoardListsThemInOrder()
    {
        string dir = HostSession.NewDirectory();
        // Two other racers are on the Quarter Mile ET board already: Bo quicker, Cy slower.
        File.WriteAllText(Path.Combine(dir, "cloud.json"), @"{ ""Players"": [
            { ""PlayerId"": 1, ""DisplayName"": ""Ace"", ""TeamName"": ""Aces"", ""PasswordHash"": """ + Utility.MD5("pw-ace") + @""" },
            { ""PlayerId"": 2, ""DisplayName"": ""Bo"", ""PasswordHash"": ""-"" }, { ""PlayerId"": 3, ""DisplayName"": ""Cy"", ""PasswordHash"": ""-"" } ],
          ""Runs"": [ { ""RunId"": 1, ""PlayerId"": 2 }, { ""RunId"": 2, ""PlayerId"": 3 } ],
          ""Scores"": [ { ""ScoreId"": 1, ""LeaderboardId"": 1, ""PlayerId"": 2, ""RunId"": 1, ""Value"": 9.5 },
                        { ""ScoreId"": 2, ""LeaderboardId"": 1, ""PlayerId"": 3, ""RunId"": 2, ""Value"": 14.25 } ] }");
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            host.Account("LogIn", "Ace", "pw-ace");
            host.FromGarage("ShowLeaderboards");   // the first board's scores before the race
            foreach (var c in new[] { "wait", "wait", "click LeaderboardSummary.ShowScores", "wait" }) host.Send(c);
            host.StartTestAndTune();
            float et = float.Parse(Label(host.Race(), "RaceOver/Timeslip/quarterET0"), CultureInfo.InvariantCulture);
            host.Send("wait");
            host.Send("wait");   // the run's id comes back, then its scores go

            host.FromGarage("ShowLeaderboards");
            host.Send("wait");
            host.Send("wait");   // each board asks for its leader
            var screen = host.Screen();
            Assert.Contains(screen, l => l.EndsWith("leaderboardSummary(Clone)/leaderLabel: Leader: Bo @ 9.5"));

            host.Send("seconds 61");   // a minute on the boards: a board's scores are fetched afresh
            host.Send("click LeaderboardSummary.ShowScores");   // the first board: Quarter Mile ET, lowest first
            host.Send("wait");
            screen = host.Screen();
            Assert.Equal("Quarter Mile ET", Label(screen, "Leaderboards/title"));
            Assert.DoesNotContain(screen, l => l.Contains("leaderboardSummary(Clone)/"));
            var rows = screen.Where(l => l.Contains("leaderboardScore(Clone)/")).Select(l => l.Substring(l.IndexOf("(Clone)/") + 8)).ToList();
            Assert.Equal(12, rows.Count);
            Assert.Equal(new[] { "racerNameLabel: Bo", "rankLabel: 1)", "racerNameLabel: Ace", "rankLabel: 2)", "teamNameLabel: Aces", "racerNameLabel: Cy", "rankLabel: 3)" },
                rows.Where(r => r.StartsWith("racerName") || r.StartsWith("rank") || r == "teamNameLabel: Aces"));
            Assert.Equal(et, float.Parse(rows[5].Substring("scoreLabel: ".Length), CultureInfo.InvariantCulture), 3);

            host.Send("click LeaderboardScreen.ShowLeaderboards");   // back to the boards
            host.Send("frames 2");
            Assert.DoesNotContain(host.Screen(), l => l.Contains("leaderboardScore(Clone)/"));

            // The boards reload on the next visit; the board shows the scores fetched last, the race's among them.
            host.FromGarage("ShowLeaderboards");
            foreach (var c in new[] { "wait", "wait", "click LeaderboardSummary.ShowScores", "frames 2" }) host.Send(c);
            Assert.Contains(host.Screen(), l => l.EndsWith("leaderboardScore(Clone)/racerNameLabel: Ace"));
        }
        // A stock street car on street tyres: the boards DisplayResults chose for the run.
        var scores = JObject.Parse(File.ReadAllText(Path.Combine(dir, "cloud.json")))["Scores"].Where(s => (int)s["PlayerId"] == 1);
        Assert.Equal(new[] { 1, 2, 3, 4, 11, 12 }, scores.Select(s => (int)s["LeaderboardId"]).OrderBy(b => b));
    }

    // An account created in one save, its balances stored in the cloud; a wrong password refused on a new save, then the
    // login there restores them.
    [Fact]
    public void AnAccountCreatedInOneSaveLogsInOnAnotherAndRestoresItsBalances()
    {
        string dir = HostSession.NewDirectory(), other = HostSession.NewDirectory();
        using (var host = new HostSession(dir))
        {
            host.FirstStart();
            host.Account("CreateAccount", "Ace", "pw-ace", "Aces");
            Assert.Equal("Ace", (string)host.Prefs()["RacerName"]);
            // Nothing stored yet: the balances stay.
            host.Send("click UIController.SerializeData");
            host.Send("wait");
            Assert.Contains("label UI Root/topHeader/cash: $25,000", host.Screen());
            host.Send("click UIController.SubmitBalanceData");
            host.Send("wait");
        }
        File.Copy(Path.Combine(dir, "cloud.json"), Path.Combine(other, "cloud.json"));

        using (var host = new HostSession(other))
        {
            host.FirstStart();
            host.BuyCar();
            Assert.Contains("label UI Root/topHeader/cash: $5,000", host.Screen());
            host.Account("LogIn", "Ace", "wrong");
            Assert.Contains("label UI Root/messageScreen/messageLabel: Invalid password.", host.Screen());
            Assert.Null(host.Prefs()["PlayerId"]);
            host.Send("click UIController.HideMessage");
            host.Account("LogIn", "Ace", "pw-ace");
            Assert.Equal("Aces", (string)host.Prefs()["TeamName"]);
            Assert.DoesNotContain("pw-ace", File.ReadAllText(host.PrefsPath));   // the save keeps no password

            host.Send("click UIController.SerializeData");
            host.Send("wait");
            var screen = host.Screen();
            Assert.Contains("label UI Root/topHeader/cash: $25,000", screen);
            Assert.Contains("label UI Root/topHeader/spinBalance: 1", screen);
        }
        Assert.Equal("25000", (string)Prefs(other)["CashString"]);
    }
}

[Collection("In-process game")]
public class CloudRequestTests
{
    // Replies the cloud stand-in never gives, so called directly: an unreadable reply is an error, and a board whose scores
    // come back as an error goes back to the boards.
    [Fact]
    public void AnUnreadableReplyIsAnErrorAndABoardWhoseScoresFailGoesBackToTheBoards()
    {
        Assert.True(new CloudRequest { ReturnData = "<html>Service Unavailable</html>" }.HadError);

        var boards = new GameObject("Leaderboards").AddComponent<LeaderboardScreen>();
        boards.waitingIcon = new GameObject("waitingIcon");
        boards.leaderboardsMain = new GameObject("leaderboardsMain");
        boards.scoresMain = boards.backButton = new GameObject("scoresMain");
        boards.title = new GameObject("title").AddComponent<UILabel>();
        boards.leaderboardsGrid = new GameObject("grid").AddComponent<UIGrid>();
        boards.leaderboardsMain.SetActive(false);   // as ShowScores leaves it while the scores load
        boards.HandleScoresResult(new CloudRequest { ReturnData = @"[{""ERROR"": ""Leaderboard not found.""}]" });
        Assert.False(boards.waitingIcon.activeSelf);
        Assert.True(boards.leaderboardsMain.activeSelf);
    }

}
