using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;
using static HostSession;

// J19: settings and the in-race controls; J20: reset progress.
public class SettingsTests
{
    [Fact]
    public void SettingsAreSavedAndAppliedAtTheNextStartAndAResetClearsThemWithTheCarsAndProgress()
    {
        string dir = HostSession.NewDirectory(), oldCar;
        using (var host = new HostSession(dir))
        {
            host.FirstStart();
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
        var saved = Prefs(dir);
        Assert.Equal(0, (int)saved["EnableMusic"]);
        Assert.Equal(0, (int)saved["EnableSound"]);

        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            Assert.Contains("audio music off, sound off", host.Screen());   // LoadSettings applies them at start
            host.BuyCar();
            host.Send("click UIController.LoadEventMap");
            host.Send("frames 30");
            Assert.Contains("screen EventMap", host.Screen());
            saved = Prefs(dir);
            oldCar = (string)saved["OwnedVehicles"];
            Assert.NotEqual("", oldCar);
            Assert.NotNull(saved["Events_Street"]);

            host.CloseAwards();   // the map's hint
            host.Send("click EventMap.ResetProgress");
            host.Send("seconds 1.5");   // ReloadGame after a second, then Loading loads the main scene
            var screen = host.Screen();
            Assert.Contains("screen Main", screen);
            Assert.Contains("panel territoryPicker", screen);
            Assert.Contains("audio music on, sound on", screen);
            // As a first start: the $25,000 grant, no gold, no spin token yet.
            foreach (var balance in new[] { "cash: $25,000", "gold: Gold: 0", "spinBalance: 0" })
                Assert.Contains("label UI Root/topHeader/" + balance, screen);
            host.Send("click UIController.PickNorth");
            host.Send("frames 5");
            host.CloseAwards();
            host.Send("click UIController.LoadEventMap");
            host.Send("frames 5");
            Assert.Contains("label UI Root/messageScreen/messageLabel: You need to buy a car first. \\n\\nVisit the dealership!", host.Screen());
            host.Send("click UIController.HideMessage");
            host.BuyCar();
            Assert.Contains("label UI Root/topHeader/cash: $5,000", host.Screen());
        }
        saved = Prefs(dir);
        foreach (var key in new[] { "Events_Street", "PlayerProgress", "EnableMusic", "EnableSound" })
            Assert.Null(saved[key]);
        Assert.Equal((string)saved["CurrentVehicleKey"], (string)saved["OwnedVehicles"]);   // the car bought after the reset alone
        Assert.DoesNotContain(saved.Properties(), p => p.Name.StartsWith(oldCar));
        Assert.Equal(1, (int)saved["BUL"]);
    }

    [Fact]
    public void InARaceTheViewCyclesAndPauseStopsTheClock()
    {
        using (var host = new HostSession())
        {
            host.BuyFirstCar();
            host.StartTestAndTune();
            Assert.Contains("screen Play", host.Screen());
            host.Send("click UIController.ChangeView");
            Assert.Equal(1, (int)host.Prefs()["Camera"]);
            for (int i = 0; i < 6; i++) host.Send("click UIController.ChangeView");
            Assert.Equal(0, (int)host.Prefs()["Camera"]);   // the seventh view wraps to the first

            // Burnout, stage (pre-stage looked for each frame), launch on green; a second into the run, a pause of five seconds.
            host.Launch(prestagePoll: 1);
            int frames = 0;   // counted from the launch
            // Runs a frame at a time until `done`, counting the frames run; returns the screen.
            List<string> Until(Func<List<string>, bool> done) => host.Until(s =>
            {
                if (done(s)) return true;
                frames++;
                return false;
            }, 60);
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
            string lane = MyTimingBoard(before);
            for (int shift = 0; shift < 5; shift++)
            {
                Until(s => Tach(s) >= 7500 || Label(s, lane) != "----");
                host.Send("press Shift"); host.Send("frames 1"); host.Send("release"); frames++;
            }
            var finish = Until(s => Label(s, lane) != "----");
            float et = float.Parse(Label(finish, lane), CultureInfo.InvariantCulture), run = frames * 0.02f;
            Assert.InRange(et, run - 1f, run);
        }
    }
}
