using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// J8, J9: a race driven as a player drives it, and its results.
public class RaceTests
{
    static readonly string[] BuyFirstCar =
    {
        "frames 30", "click UIController.PickNorth", "frames 5", "click UIController.ShowDealership", "frames 10",
        "click UIController.ShowModernStreet", "frames 10", "click UIController.BuyVehicleWithCash", "frames 60",
    };

    // Runs frames until a screen line passes `done` (at most `seconds` of game time); returns that screen.
    static List<string> Until(HostSession host, Func<List<string>, bool> done, float seconds, int step = 1)
    {
        for (int frames = 0; frames < seconds * 50; frames += step)
        {
            var screen = host.Screen();
            if (done(screen)) return screen;
            host.Send("frames " + step);
        }
        throw new TimeoutException("screen never showed what was waited for:\n" + string.Join("\n", host.Screen()));
    }

    static string Label(List<string> screen, string path)
    {
        string head = "label UI Root/" + path + ": ";
        return screen.Where(l => l.StartsWith(head)).Select(l => l.Substring(head.Length)).SingleOrDefault();
    }

    static string MyTree(List<string> screen) { return screen.Single(l => l.StartsWith("tree ") && l.Contains("(you)")); }

    static float Tach(List<string> screen)
    {
        string line = screen.Single(l => l.StartsWith("gauge UI Root/Play/normalTach/tachometer: "));
        return float.Parse(line.Substring(line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture);
    }

    static void Tap(HostSession host, string control) { host.Send("press " + control); host.Send("frames 1"); host.Send("release"); host.Send("frames 1"); }

    // The player's run: burnout, roll to pre-stage, creep into stage, launch control held until the tree
    // (green, or `releaseAt` for a jump start), then a shift at 7400 rpm in each gear (the engine of a stock car is good for 7500); returns the RaceOver screen.
    static List<string> Drive(HostSession host, out string board, string releaseAt = "green")
    {
        host.Send("press Shift");
        host.Send("seconds 3.4");   // tyre temperature about 50, where the grip is best
        host.Send("release");
        Until(host, s => MyTree(s).Contains("prestage"), 40, 10);
        host.Send("press Shift");   // pro street staging: creep while held
        Until(host, s => Label(s, "Play/shiftLabel") == "Shift", 10);
        host.Send("release");
        host.Send("press LaunchControl");
        Until(host, s => MyTree(s).Contains(releaseAt), 30);
        host.Send("release");
        for (int shift = 0; shift < 5; shift++)
        {
            Until(host, s => Tach(s) >= 7400, 10);
            Tap(host, "Shift");
        }
        // The timing board over the player's lane shows the time at the finish, before the results.
        string lane = MyTree(host.Screen()).StartsWith("tree left") ? "Play/leftTimingBoard" : "Play/rightTimingBoard";
        board = Label(Until(host, s => Label(s, lane) != "----", 60, 5), lane);
        return Until(host, s => s.Contains("screen RaceOver"), 10, 10);
    }

    static float Seconds(string label) { return float.Parse(label, CultureInfo.InvariantCulture); }

    [Fact]
    public void TestAndTuneRunsGiveACompleteSlipAndMorePowerRunsQuicker()
    {
        using (var host = new HostSession())
        {
            foreach (var c in BuyFirstCar) host.Send(c);
            host.Send("click UIController.TestRunNow");
            host.Send("frames 10");
            host.Send("click RaceScreen.TestAndTune");
            host.Send("frames 10");
            var play = host.Screen();
            Assert.Contains("screen Play", play);
            Assert.Equal("Burnout", Label(play, "Play/shiftLabel"));

            var slip = Drive(host, out string board);
            Assert.Equal("Nice run!", Label(slip, "RaceOver/wonLost"));
            foreach (var t in new[] { "rt0", "sixty0", "sixSixtyET0", "sixSixtyMPH0", "quarterET0", "quarterMPH0" })
                Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/" + t)) > 0, t + " on the slip");
            float stock = Seconds(Label(slip, "RaceOver/Timeslip/quarterET0"));
            Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/sixSixtyET0")) < stock);
            Assert.Equal(stock, Seconds(board), 3);

            // A Stage 1 blower (+20% power) from the upgrade shop, then the same run again.
            foreach (var c in new[] { "click UIController.ShowUpgrade", "frames 10", "click UpgradeListHandler.ApplyForcedInductionFilter", "frames 10",
                "click DisplayModification.Buy", "frames 10", "click UIController.TestRunNow", "frames 10", "click RaceScreen.TestAndTune", "frames 10" })
                host.Send(c);
            float blown = Seconds(Label(Drive(host, out board), "RaceOver/Timeslip/quarterET0"));
            Assert.True(blown < stock, "with the blower " + blown + " s, stock " + stock + " s");
        }
    }

    [Fact]
    public void ALaunchBeforeTheGreenAgainstTheAIIsARedLightAndLoses()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            using (var host = new HostSession(dir))
            {
                foreach (var c in BuyFirstCar.Concat(new[] { "click UIController.TestRunNow", "frames 10", "click RaceScreen.ShowScreen raceGroups",
                    "frames 10", "click RaceGroupDisplay.GoRacing", "frames 10" }))
                    host.Send(c);
                Assert.Contains("label UI Root/Race/careerRaces/parentPanel/panelPrefab(Clone)/name: City Championship #1", host.Screen());
                host.Send("click DisplayRace.OnRaceNow");
                host.Send("frames 10");

                var slip = Drive(host, out string board, "amber2");
                Assert.StartsWith("-", Label(slip, "RaceOver/Timeslip/rt0"));
                Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/rt1")) > 0);   // the AI left on the green and finished
                Assert.True(Seconds(Label(slip, "RaceOver/Timeslip/quarterET1")) > 0);
                Assert.Equal("Redlight", Label(slip, "RaceOver/Timeslip/margin"));
                Assert.Equal("You lost!", Label(slip, "RaceOver/wonLost"));
                Assert.Equal("$5,000", Label(slip, "topHeader/cash"));   // a lost career race pays nothing

                host.Send("click DisplayResults.NextScreen");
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
            var prefs = JObject.Parse(File.ReadAllText(Path.Combine(dir, "player.prefs")));
            var wear = JObject.Parse((string)prefs[(string)prefs["CurrentVehicleKey"] + "PartsWear"]);
            Assert.Equal(1, (int)wear["Engine"]["Runs"]);
            Assert.Equal(1, (int)wear["Tires"]["Runs"]);
        }
        finally { Directory.Delete(dir, true); }
    }
}
