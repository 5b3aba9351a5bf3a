using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's statics (GameState, PlayerPrefs) used in this process: one test at a time.
[CollectionDefinition("In-process game", DisableParallelization = true)]
public class InProcessGameCollection { }

// J5 tune and J6 dyno.
[Collection("In-process game")]
public class TuneDynoTests
{
    [Fact]
    public void SavedTuneReadsBackOnTheCarAndTheDynoShowsItsMaximumHorsepower()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            using (var host = new HostSession(dir))
            {
                foreach (var c in new[] { "frames 30", "click UIController.PickNorth", "frames 5", "click UIController.ShowDealership", "frames 10",
                    "click UIController.ShowModernStreet", "frames 10", "click UIController.BuyVehicleWithCash", "frames 60",
                    "click UIController.ShowTune", "frames 10", "click TuneScreen.NextPage", "click TuneScreen.BuyLaunch" })
                    host.Send(c);
                var screen = host.Screen();
                Assert.Contains("label UI Root/Tune/currentLabel: Launch", screen);
                Assert.Contains("label UI Root/topHeader/cash: $3,000", screen);   // the Adjustable Computer lifts the launch block
                Assert.Contains("label UI Root/Tune/Launch/computer/launchRPM/valueLabel: 3500", screen);

                foreach (var c in new[] { "click launchRPM/Increase", "click launchRPM/Increase", "click revLimiter/Decrease" }) host.Send(c);
                for (int i = 0; i < 5; i++) host.Send("click TuneScreen.NextPage");
                host.Send("type tuneName Strip");
                host.Send("click TuneManagement.SaveTune");
                screen = host.Screen();
                Assert.Contains("label UI Root/messageScreen/messageLabel: Tune saved.", screen);
                Assert.Contains("label UI Root/Tune/Saved Tunes/tuneLineGrid/tuneLinePrefab(Clone)/tuneNameLabel: Strip", screen);
                host.Send("click TuneScreen.Close");

                // No runs and no gold: the dyno offers runs, and buying sends the player to the gold store.
                host.Send("click UIController.DynoNow");
                host.Send("frames 10");
                Assert.Contains("label UI Root/DynoRoom/buyRunsScreen/option1Cost: 100 Gold", host.Screen());
                host.Send("click DynoRoomScreen.BuyOption1");
                screen = host.Screen();
                Assert.Contains("screen BuyCoins", screen);
                Assert.Contains("label UI Root/messageScreen/messageLabel: You don't have enough gold. You can purchase some here.", screen);

                // The licence test opens the events; the day's first race of an event earns the daily dyno run.
                foreach (var c in new[] { "click UIController.LoadEventMap", "frames 10", "click raceTagPrefab(Clone)", "frames 10", "click RaceInfoScreen.RaceNow", "frames 10" })
                    host.Send(c);
                Drive(host);
                var awards = CloseAwards(host);
                Assert.Contains("You just earned your \\n Street license!", awards);
                Assert.DoesNotContain("You've earned your daily dyno run!", awards);   // not for the licence test
                host.Send("click UIController.LoadEventMap");
                host.Send("frames 10");
                string tag = host.Screen().Single(l => l.EndsWith("/raceTagPrefab(Clone)/title: Quick Race")).Split('/')[2];
                foreach (var c in new[] { "click " + tag + "/raceTagPrefab(Clone)", "frames 10", "click RaceInfoScreen.RaceNow", "frames 10" }) host.Send(c);
                Drive(host);
                Assert.Contains("You've earned your daily dyno run!", CloseAwards(host));
            }

            string maxHP;
            using (var host = new HostSession(dir))
            {
                foreach (var c in new[] { "frames 30", "click UIController.ShowTune", "frames 10", "click TuneScreen.NextPage" }) host.Send(c);
                var screen = host.Screen();
                Assert.Contains("label UI Root/Tune/Launch/computer/launchRPM/valueLabel: 3700", screen);
                Assert.Contains("label UI Root/Tune/Launch/computer/revLimiter/valueLabel: 7400", screen);
                host.Send("click TuneScreen.Close");

                foreach (var c in new[] { "click UIController.DynoNow", "frames 10", "click DynoRoomScreen.RunNow", "seconds 15" }) host.Send(c);
                screen = host.Screen();
                Assert.Contains("label UI Root/DynoRoom/results/runsLeft: You have 0 runs left.", screen);
                maxHP = screen.Single(l => l.StartsWith("label UI Root/DynoRoom/results/maxHP: ")).Split(": ")[1];
            }

            // What the next race's RaceSetup reads (the car reloaded from its saved data), and its power curve.
            string copy = Path.Combine(dir, "after.prefs");
            File.Copy(Path.Combine(dir, "player.prefs"), copy);
            InGame(copy, () =>
            {
                Vehicle car = GameState.CurrentVehicle;
                car.LoadUserData(GameState.CurrentVehicleKey);
                Assert.Equal(3700, car.tune.launchRPM);
                Assert.Equal(7400f, car.tune.maxRPM, 0.01f);
                Assert.Equal("Strip", car.CurrentTune);
                Assert.Equal(3700, car.GetTunes().Single(t => t.tuneName == "Strip").launchRPM);

                float expected = car.PowerCalculation.MaxPowerHalved;   // readings carry up to 0.5% noise, shown whole
                Assert.InRange(float.Parse(maxHP, CultureInfo.InvariantCulture), expected * 0.995f - 0.5f, expected * 1.005f + 0.5f);
            });
        }
        finally { Directory.Delete(dir, true); }
    }

    static List<string> Until(HostSession host, Func<List<string>, bool> done, float seconds, int step = 1)
    {
        for (int frames = 0; frames < seconds * 50; frames += step)
        {
            var screen = host.Screen();
            if (done(screen)) return screen;
            host.Send("frames " + step);
        }
        throw new TimeoutException("never shown:\n" + string.Join("\n", host.Screen()));
    }

    static string Mine(List<string> screen) => screen.Single(l => l.StartsWith("tree ") && l.Contains("(you)"));

    static float Rpm(List<string> screen) =>
        float.Parse(screen.Single(l => l.StartsWith("gauge UI Root/Play/normalTach/tachometer: ")).Split(' ').Last(), CultureInfo.InvariantCulture);

    // The race as CareerTests drives it: burnout, stage, launch control to the green, a shift near the limiter (7400) in each gear.
    static void Drive(HostSession host)
    {
        foreach (var c in new[] { "press Shift", "seconds 3.4", "release" }) host.Send(c);
        Until(host, s => Mine(s).Contains("prestage"), 40, 10);
        host.Send("press Shift");
        Until(host, s => s.Contains("label UI Root/Play/shiftLabel: Shift"), 10);
        host.Send("release");
        host.Send("press LaunchControl");
        Until(host, s => Mine(s).Contains("green"), 30);
        host.Send("release");
        for (int gear = 0; gear < 5; gear++)
        {
            Until(host, s => Rpm(s) >= 7300, 10);
            foreach (var c in new[] { "press Shift", "frames 1", "release", "frames 1" }) host.Send(c);
        }
        Until(host, s => s.Contains("screen RaceOver"), 60, 10);
    }

    // The award messages the player taps through.
    static List<string> CloseAwards(HostSession host)
    {
        var seen = new List<string>();
        for (var screen = host.Screen(); screen.Contains("panel awardWindow"); screen = host.Screen())
        {
            seen.Add(screen.Single(l => l.StartsWith("label UI Root/awardWindow/awardMessage: ")).Split(": ", 2)[1]);
            host.Send("click UIController.CloseAward");
        }
        return seen;
    }

    static void InGame(string prefs, Action act)
    {
        try { EngineHost.PrefsPath = prefs; act(); }
        finally { EngineHost.PrefsPath = null; }
    }
}
