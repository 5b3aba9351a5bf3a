using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using static HostSession;

// J8, J9: a race driven as a player drives it, and its results.
public class RaceTests
{
    static JObject Wear(JObject prefs) => JObject.Parse((string)prefs[(string)prefs["CurrentVehicleKey"] + "PartsWear"]);

    static float Seconds(string label) { return float.Parse(label, CultureInfo.InvariantCulture); }

    [Fact]
    public void ATestAndTuneRunGivesACompleteSlipAndItsTimeOnTheBoard()
    {
        using (var host = new HostSession())
        {
            host.BuyFirstCar();
            host.StartTestAndTune();
            var play = host.Screen();
            Assert.Contains("screen Play", play);
            Assert.Equal("Burnout", Label(play, "Play/shiftLabel"));

            // The timing board over the player's lane shows the time once past the finish, before the results.
            string board = null;
            var slip = host.Race(seen: s => { if (s.Contains("screen Play")) board = Label(s, MyTimingBoard(s)); });
            Assert.Equal("Nice run!", Label(slip, "RaceOver/wonLost"));
            foreach (var t in new[] { "rt0", "sixty0", "sixSixtyET0", "sixSixtyMPH0", "quarterET0", "quarterMPH0" })
                Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/" + t)) > 0, t + " on the slip");
            float stock = Seconds(Label(slip, "RaceOver/Timeslip/quarterET0"));
            Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/sixSixtyET0")) < stock);
            Assert.Equal(stock, Seconds(board), 3);
        }
    }

    [Fact]
    public void ALaunchBeforeTheGreenAgainstTheAIIsARedLightAndLosesWithNothingWonAndATwentiethRaceOffersMembership()
    {
        string dir = HostSession.NewDirectory();
        JObject worn;
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            host.ShowCareerRaces(10);
            Assert.Contains("label UI Root/Race/careerRaces/parentPanel/panelPrefab(Clone)/name: City Championship #1", host.Screen());
            host.Send("click DisplayRace.OnRaceNow");
            host.Send("frames 10");
            // City Championship #1 won (its $250 shown in the winnings), then #2 jumped.
            host.UntilWon(() => host.Race(), host.Retry);
            host.Send("click DisplayResults.NextScreen");
            Assert.Equal("$250", Label(host.Screen(), "RaceOver/Winnings/totalWinnings"));
            host.ShowCareerRaces(60);
            host.Send("click DisplayRace.OnRaceNow");
            host.Send("frames 10");
            worn = Wear(host.Prefs());

            var slip = host.Race(releaseAt: "amber2");
            Assert.StartsWith("-", Label(slip, "RaceOver/Timeslip/rt0"));
            Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/rt1")) > 0);   // the AI left on the green and finished
            Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/quarterET1")) > 0);
            Assert.Equal("Redlight", Label(slip, "RaceOver/Timeslip/margin"));
            Assert.Equal("You lost!", Label(slip, "RaceOver/wonLost"));
            Assert.Equal("$5,250", Label(slip, "topHeader/cash"));   // a lost career race pays nothing

            host.Send("click DisplayResults.NextScreen");
            Assert.Equal("---", Label(host.Screen(), "RaceOver/Winnings/totalWinnings"));
            host.Send("click DisplayResults.NextScreen");
            var car = host.Screen();
            Assert.Equal("Vehicle", Label(car, "RaceOver/currentScreen"));
            Assert.Equal("$0", Label(car, "RaceOver/Vehicle/repairCost"));

            host.Send("click DisplayResults.RetryRace");   // the same race again, from the start
            host.Send("frames 10");
            var again = host.Screen();
            Assert.Contains("screen Play", again);
            Assert.Equal("Burnout", Label(again, "Play/shiftLabel"));
            Assert.Contains(again, l => l.StartsWith("tree ") && l.EndsWith("(you): dark"));
        }
        // The finished race wore each part by a run, saved with the car.
        var wear = Wear(Prefs(dir));
        Assert.Equal((int)worn["Engine"]["Runs"] + 1, (int)wear["Engine"]["Runs"]);
        Assert.Equal((int)worn["Tires"]["Runs"] + 1, (int)wear["Tires"]["Runs"]);

        // A non-member's 20th race offers membership over the results; closed, the results' Tune opens the car's tune.
        EditPrefs(dir, prefs => prefs["RaceCount"] = 19);
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            host.StartTestAndTune();
            Assert.Contains("panel memberPrompt", host.Race());
            host.Send("click UIController.HideMemberPrompt");
            host.Send("click DisplayResults.Tune");
            var tune = host.Screen();
            Assert.Contains("screen Tune", tune);
            Assert.DoesNotContain("panel memberPrompt", tune);
        }
    }

    // The tree of a race (J8): the opponent's expected green on a pro tree, a tree type not kept from an earlier race, a mile's finish.
    [Fact]
    public void TheOpponentOfAProTreeCareerRaceLeavesOnTheGreen()
    {
        string dir = NewDirectory();
        using (var host = new HostSession(dir)) host.BuyFirstCar();
        EditPrefs(dir, prefs => prefs["CareerProgress"] = 47);   // the National Championship (the fifth group, a pro tree) open
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            host.FromGarage("TestRunNow");
            foreach (var c in new[] { "frames 10", "click RaceScreen.ShowScreen raceGroups", "frames 10" }) host.Send(c);
            for (int i = 0; i < 4; i++) host.Send("click ItemList.SlideLeft#2");
            foreach (var c in new[] { "frames 30", "click RaceGroupDisplay.GoRacing", "frames 60" }) host.Send(c);
            Assert.Equal("Pro Tree", Label(host.Screen(), "Race/careerRaces/parentPanel/panelPrefab(Clone)/treeType", true));
            host.Send("click DisplayRace.OnRaceNow");
            host.Send("frames 10");
            Assert.True(Seconds(Label(host.Race(), "RaceOver/Timeslip/rt1")) > 0);
        }
    }

    [Fact]
    public void AfterAnInstantTreeRaceATestAndTuneTreeWaitsItsFullDelay()
    {
        using (var host = new HostSession())
        {
            host.BuyFirstCar();
            host.ShowMultiplayer();
            foreach (var c in new[] { "click Lobby.HostRace", "frames 10", "click treeTypeButton", "click treeTypeButton", "click HostScreen.HostNowPending",
                "frames 5", "click UIController.PauseGame", "click UIController.ExitGame", "frames 30" })
                host.Send(c);
            host.StartTestAndTune();
            int frames = 0, staged = -1, amber = -1;
            host.Launch(stage: s => { if (s == "staged") staged = frames; },
                seen: s => { frames++; if (amber < 0 && MyTree(s).Contains("amber1")) amber = frames; });
            Assert.True(amber - staged > 250);   // 5 s from staging to the trigger, then the first amber half a second on
        }
    }

    [Fact]
    public void AMileRaceFinishesWithItsTimeOnTheBoard()
    {
        string dir = NewDirectory();
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            host.FromGarage("LoadEventMap");
            host.Send("frames 10");
        }
        // The licence test made a mile long.
        EditPrefs(dir, prefs =>
        {
            var events = JArray.Parse((string)prefs["Events_Street"]);
            events[0]["Distance"] = events[0]["GoalDistance"] = 5280;
            events[0]["Races"][0]["distance"] = 1609.344;
            prefs["Events_Street"] = events.ToString();
        });
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            host.RaceFirstEvent();
            string board = null;
            host.Race(seen: s => { if (s.Contains("screen Play")) board = Label(s, MyTimingBoard(s)); });
            Assert.True(Seconds(board) > 0);
        }
    }

    // An engine held past its limit in first gear blows, and its warning blinks: on and off in turn.
    [Fact]
    public void ABlownEnginesWarningBlinks()
    {
        using (var host = new HostSession())
        {
            host.BuyFirstCar();
            host.StartTestAndTune();
            host.Launch();
            host.Until(s => s.Contains("panel blownEngine"), 20, 5);
            var shown = new HashSet<bool>();
            for (int i = 0; i < 6; i++)
            {
                host.Send("frames 25");
                shown.Add(host.Screen().Contains("panel blownEngine"));
            }
            Assert.Equal(2, shown.Count);
        }
    }
}
