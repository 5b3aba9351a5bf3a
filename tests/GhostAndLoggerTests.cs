using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;
using static HostSession;

// J12: the test and tune ghost, driven as a player: the first run with the ghost on is saved, the retry
// races the saved run as a ghost car in the other lane, which stops where the saved run ended. The data
// logger's clutch timers, on a Funny Car's tune.
public class GhostAndLoggerTests
{
    [Fact]
    public void WithTheGhostOnTheNextTestAndTuneRunRacesThePreviousRun()
    {
        string dir = HostSession.NewDirectory();
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            foreach (var c in new[] { "click UIController.TestRunNow", "frames 10", "click RaceScreen.ToggleGhost" })
                host.Send(c);
            Assert.Contains("label UI Root/Race/ghostLabel: Ghost: ON", host.Screen());
            host.Send("click RaceScreen.TestAndTune");
            host.Send("frames 10");
            host.Race(seen: s => Assert.DoesNotContain(s, l => l.StartsWith("car ghost")));

            var prefs = Prefs(dir);
            string key = (string)prefs["CurrentVehicleKey"];
            string[] saved = ((string)prefs[key.Substring(0, key.IndexOf('-')) + "_Replay"]).Split(';');
            Assert.True(saved.Length > 400);   // a step each 0.02 s from the launch to the finish
            float finish = float.Parse(saved.Last().Split(',')[2], CultureInfo.InvariantCulture);

            host.Send("click DisplayResults.RetryRace");
            host.Send("frames 10");
            var gaps = new List<float>();
            float last = 0;
            host.Race(seen: s =>
            {
                string ghost = s.FirstOrDefault(l => l.StartsWith("car ghost at z "));
                if (ghost == null) return;
                last = Z(ghost);
                if (!Finished(s)) gaps.Add(last - Z(s.Single(l => l.StartsWith("car you at z "))));
            });
            Assert.True(gaps.Count > 100);
            Assert.All(gaps, g => Assert.InRange(g, -0.15f, 0.15f));   // the same driving: level
            Assert.Equal(finish, last, 1);
        }
    }

    // A save that owns a Funny Car (no Funny Car can be bought with a fresh player's $25,000): on the tune's Clutch Setup
    // page the second timer is opened, both its sliders moved, and Done saves it on the car.
    [Fact]
    public void AClutchTimerChangedOnTheDataLoggerIsSavedOnTheCar()
    {
        string dir = HostSession.NewSave("FunnyCar-1", "FunnyCar-1");
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            host.FromGarage("ShowTune");
            host.Send("frames 10");
            for (int i = 0; i < 7; i++) host.Send("click TuneScreen.NextPage");
            host.Send("frames 2");
            var screen = host.Screen();
            Assert.Equal("Clutch Setup", Label(screen, "Tune/currentLabel"));
            Assert.Equal(new[] { "0.18", "0.22", "0.35", "1.00" }, Timers(screen, "lockup"));
            Assert.Equal(new[] { "0.00", "0.60", "1.00", "2.70" }, Timers(screen, "timing"));

            host.Send("click ClutchTimerSettings.ModifyTimer#2");
            Assert.Equal("0.22", Label(host.Screen(), "DataLogger/clutchTuning/changeTimer/changeTimerLockup/valueLabel"));
            for (int i = 0; i < 8; i++) host.Send("click changeTimerLockup/Increase");
            for (int i = 0; i < 2; i++) host.Send("click changeTimerTiming/Increase");
            host.Send("click DataLoggerScreen.DoneModifyingTimer");
            host.Send("frames 2");
            screen = host.Screen();
            Assert.Null(Label(screen, "DataLogger/clutchTuning/changeTimer/changeTimerLockup/valueLabel"));
            Assert.Equal(new[] { "0.18", "0.30", "0.35", "1.00" }, Timers(screen, "lockup"));
            Assert.Equal(new[] { "0.00", "0.70", "1.00", "2.70" }, Timers(screen, "timing"));
        }
        Assert.Equal("0.00,0.18,0.70,0.30,1.00,0.35,2.70,1.00", (string)Prefs(dir)["FunnyCar-1ClutchSetup"]);
    }

    // The clutch timers' values shown, in timer order.
    static string[] Timers(List<string> screen, string value)
    {
        string head = "label UI Root/DataLogger/clutchTuning/timersPanel/timerModifier(Clone)/" + value + ": ";
        return screen.Where(l => l.StartsWith(head)).Select(l => l.Substring(head.Length)).ToArray();
    }

    // The timing board over a lane shows the time once its car is past the finish.
    static bool Finished(List<string> s) { return Label(s, "Play/leftTimingBoard") != "----" || Label(s, "Play/rightTimingBoard") != "----"; }

    static float Z(string line) { return float.Parse(line.Substring(line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture); }
}
