using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// J19: settings and the in-race controls; J20: reset progress.
public class SettingsTests
{
    static JObject Saved(string dir) => JObject.Parse(File.ReadAllText(Path.Combine(dir, "player.prefs")));

    [Fact]
    public void SettingsAreSavedAndAppliedAtTheNextStartAndAResetClearsThemWithTheCarsAndProgress()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            using (var host = new HostSession(dir))
            {
                host.Send("frames 30");
                host.Send("click UIController.PickNorth");
                host.Send("frames 5");
                host.Send("click UIController.ShowSettings");
                host.Send("frames 5");
                Assert.Contains("audio music on, sound on", host.Screen());
                host.Send("click musicToggle");
                host.Send("click soundToggle");
                host.Send("frames 5");
                var screen = host.Screen();
                Assert.Contains("screen Settings", screen);
                Assert.Contains("audio music off, sound off", screen);
            }
            var saved = Saved(dir);
            Assert.Equal(0, (int)saved["EnableMusic"]);
            Assert.Equal(0, (int)saved["EnableSound"]);

            using (var host = new HostSession(dir))
            {
                host.Send("frames 30");
                Assert.Contains("audio music off, sound off", host.Screen());   // LoadSettings applies them at start
                host.Send("click UIController.ShowDealership");
                host.Send("frames 10");
                host.Send("click UIController.BuyVehicleWithCash");
                host.Send("frames 60");
                host.Send("click UIController.LoadEventMap");
                host.Send("frames 30");
                Assert.Contains("screen EventMap", host.Screen());
                saved = Saved(dir);
                Assert.NotEqual("", (string)saved["OwnedVehicles"]);
                Assert.NotNull(saved["Events_Street"]);

                host.Send("click EventMap.ResetProgress");
                host.Send("seconds 1.5");   // ReloadGame after a second, then Loading loads the main scene
                var screen = host.Screen();
                Assert.Contains("screen Main", screen);
                Assert.Contains("panel territoryPicker", screen);
                Assert.Contains("audio music on, sound on", screen);
                Assert.Contains("label UI Root/topHeader/cash: $0", screen);   // FirstLoad 0: no new grant
                host.Send("click UIController.PickNorth");
                host.Send("frames 5");
                host.Send("click UIController.LoadEventMap");
                host.Send("frames 5");
                Assert.Contains("label UI Root/messageScreen/messageLabel: You need to buy a car first. \\n\\nVisit the dealership!", host.Screen());
            }
            saved = Saved(dir);
            foreach (var key in new[] { "OwnedVehicles", "CurrentVehicleKey", "Events_Street", "PlayerProgress", "EnableMusic", "EnableSound" })
                Assert.Null(saved[key]);
            Assert.DoesNotContain(saved.Properties(), p => p.Name.Contains("-"));   // no key of the old car
            Assert.Equal(1, (int)saved["BUL"]);
        }
        finally { Directory.Delete(dir, true); }
    }

    static string Label(List<string> screen, string path)
    {
        string head = "label UI Root/" + path + ": ";
        return screen.Where(l => l.StartsWith(head)).Select(l => l.Substring(head.Length)).SingleOrDefault();
    }

    static string MyTree(List<string> screen) => screen.Single(l => l.StartsWith("tree ") && l.Contains("(you)"));

    static float Tach(List<string> screen) =>
        float.Parse(screen.Single(l => l.StartsWith("gauge UI Root/Play/normalTach/tachometer: ")).Split(' ').Last(), CultureInfo.InvariantCulture);

    // Runs a frame at a time until `done`; returns the screen and counts the frames run.
    static List<string> Until(HostSession host, Func<List<string>, bool> done, ref int frames, int most = 3000)
    {
        for (int i = 0; i < most; i++, frames++)
        {
            var screen = host.Screen();
            if (done(screen)) return screen;
            host.Send("frames 1");
        }
        throw new TimeoutException(string.Join("\n", host.Screen()));
    }

    [Fact]
    public void InARaceTheViewCyclesPauseStopsTheClockAndExitRefundsTheStakedWager()
    {
        using (var host = new HostSession())
        {
            foreach (var c in new[] { "frames 30", "click UIController.PickNorth", "frames 5", "click UIController.ShowDealership", "frames 10",
                "click UIController.BuyVehicleWithCash", "frames 60", "click UIController.TestRunNow", "frames 10", "click RaceScreen.TestAndTune", "frames 10" })
                host.Send(c);
            Assert.Contains("screen Play", host.Screen());
            host.Send("click UIController.ChangeView");
            Assert.Equal(1, (int)Saved(host.Directory)["Camera"]);
            for (int i = 0; i < 6; i++) host.Send("click UIController.ChangeView");
            Assert.Equal(0, (int)Saved(host.Directory)["Camera"]);   // the seventh view wraps to the first

            // Burnout, stage, launch on green; a second into the run, a pause of five seconds.
            int frames = 0;   // counted from the launch
            host.Send("press Shift");
            host.Send("seconds 3.4");
            host.Send("release");
            Until(host, s => MyTree(s).Contains("prestage"), ref frames);
            host.Send("press Shift");
            Until(host, s => Label(s, "Play/shiftLabel") == "Shift", ref frames);
            host.Send("release");
            host.Send("press LaunchControl");
            Until(host, s => MyTree(s).Contains("green"), ref frames);
            host.Send("release");
            frames = 0;
            host.Send("frames 50");
            frames += 50;
            var before = host.Screen();
            host.Send("click UIController.PauseGame");
            host.Send("seconds 5");
            var paused = host.Screen();
            Assert.Contains("panel pauseScreen", paused);
            Assert.Contains("audio music off, sound off", paused);
            foreach (var still in new[] { "Play/normalTach/speed", "Play/normalTach/gear", "Play/leftTimingBoard", "Play/rightTimingBoard" })
                Assert.Equal(Label(before, still), Label(paused, still));
            Assert.Equal(Tach(before), Tach(paused));
            host.Send("click UIController.PauseGame");
            Assert.DoesNotContain("panel pauseScreen", host.Screen());

            // The run goes on from where it stopped: its time leaves the pause out.
            string lane = MyTree(before).StartsWith("tree left") ? "Play/leftTimingBoard" : "Play/rightTimingBoard";
            for (int shift = 0; shift < 5; shift++)
            {
                Until(host, s => Tach(s) >= 7500 || Label(s, lane) != "----", ref frames);
                host.Send("press Shift"); host.Send("frames 1"); host.Send("release"); frames++;
            }
            var finish = Until(host, s => Label(s, lane) != "----", ref frames);
            float et = float.Parse(Label(finish, lane), CultureInfo.InvariantCulture), run = frames * 0.02f;
            Assert.InRange(et, run - 1f, run);

            Until(host, s => s.Contains("screen RaceOver"), ref frames);
            host.Send("click DisplayResults.NextScreen");
            host.Send("click DisplayResults.NextScreen");
            Assert.Equal("$0", Label(host.Screen(), "RaceOver/Vehicle/repairCost"));   // the state percentages are always full
            host.Send("click DisplayResults.Repair");
            Assert.Equal("100%", Label(host.Screen(), "RaceOver/Vehicle/engineState"));
            Assert.Equal("5000", (string)Saved(host.Directory)["CashString"]);   // a free repair charges nothing

            // A hosted heads-up race stakes its $200 wager; leaving it through the pause screen pays it back.
            foreach (var c in new[] { "click UIController.LoadEventMap", "frames 10", "click EventMap.ShowMultiplayer", "frames 60",
                "click Lobby.HostRace", "frames 10", "click HostScreen.IncrementWager", "click HostScreen.HostNowPending", "frames 5" })
                host.Send(c);
            Assert.Contains("screen Play", host.Screen());
            Assert.Equal("4800", (string)Saved(host.Directory)["CashString"]);
            host.Send("click UIController.PauseGame");
            host.Send("click UIController.ExitGame");
            host.Send("frames 10");
            var main = host.Screen();
            Assert.Contains("screen Main", main);
            Assert.DoesNotContain("panel pauseScreen", main);
            Assert.Contains("audio music on, sound on", main);
            Assert.Contains("label UI Root/topHeader/cash: $5,000", main);
        }
    }
}
