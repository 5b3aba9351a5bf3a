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
        string limiter;
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            // The licence test (raced until won) opens the events; the day's first race of an event then earns the daily
            // dyno run.
            host.RaceFirstEvent();
            host.UntilWon(() => host.Race(), host.RaceFirstEvent);
            var awards = host.CloseAwards();
            Assert.Contains("You just earned your \\n Street license!", awards);
            Assert.DoesNotContain("You've earned your daily dyno run!", awards);   // not for the licence test

            host.FromGarage("ShowTune");
            foreach (var c in new[] { "frames 10", "click TuneScreen.NextPage", "click TuneScreen.BuyLaunch" })
                host.Send(c);
            var screen = host.Screen();
            Assert.Contains("label UI Root/Tune/currentLabel: Launch", screen);
            Assert.Contains("label UI Root/topHeader/cash: $3,000", screen);   // the Adjustable Computer lifts the launch block
            Assert.Contains("label UI Root/Tune/Launch/computer/launchRPM/valueLabel: 3500", screen);

            foreach (var c in new[] { "click launchRPM/Increase", "click launchRPM/Increase", "click revLimiter/Decrease" }) host.Send(c);
            const string Limiter = "label UI Root/Tune/Launch/computer/revLimiter/valueLabel: ";
            limiter = host.Screen().Single(l => l.StartsWith(Limiter)).Substring(Limiter.Length);
            for (int i = 0; i < 5; i++) host.Send("click TuneScreen.NextPage");
            Assert.Throws<InvalidOperationException>(() => host.Send("click TuneScreen.NextPage"));   // the last page has no next
            host.Send("type tuneName Strip");
            host.Send("click TuneManagement.SaveTune");
            screen = host.Screen();
            Assert.Contains("label UI Root/messageScreen/messageLabel: Tune saved.", screen);
            Assert.Contains("label UI Root/Tune/Saved Tunes/tuneLineGrid/tuneLinePrefab(Clone)/tuneNameLabel: Strip", screen);
            host.Send("click UIController.HideMessage");
            // A second tune, whose launch then goes a step higher (a change is kept in the tune in use); loading the first by its
            // row brings its launch back (read by the next start), and the second's row deletes it once confirmed.
            foreach (var c in new[] { "type tuneName Drag", "click TuneManagement.SaveTune", "click UIController.HideMessage" }) host.Send(c);
            for (int i = 0; i < 5; i++) host.Send("click TuneScreen.PreviousPage");
            host.Send("click launchRPM/Increase");
            for (int i = 0; i < 5; i++) host.Send("click TuneScreen.NextPage");
            foreach (var c in new[] { "frames 10", "click TuneManagementInstance.LoadTune#1", "frames 10", "click TuneManagementInstance.DeleteTune#2",
                "click yesButton", "frames 10" })
                host.Send(c);
            screen = host.Screen();
            Assert.Equal("Strip", HostSession.Label(screen, "Tune/Saved Tunes/tuneName"));
            Assert.Equal(new[] { "Strip" }, screen.Where(l => l.Contains("/tuneLinePrefab(Clone)/tuneNameLabel: ")).Select(l => l.Split(": ")[1]));
            host.Send("click TuneScreen.Close");

            // No runs and no gold: the dyno offers runs, and buying sends the player to the gold store.
            host.Send("click UIController.DynoNow");
            host.Send("frames 10");
            Assert.Contains("label UI Root/DynoRoom/buyRunsScreen/option1Cost: 100 Gold", host.Screen());
            host.Send("click DynoRoomScreen.BuyOption1");
            screen = host.Screen();
            Assert.Contains("screen BuyCoins", screen);
            Assert.Contains("label UI Root/messageScreen/messageLabel: You don't have enough gold. You can purchase some here.", screen);
            host.Send("click UIController.HideMessage");

            host.FromGarage("LoadEventMap");
            host.Send("frames 10");
            string tag = host.Screen().Single(l => l.EndsWith("/raceTagPrefab(Clone)/title: Quick Race")).Split('/')[2];
            foreach (var c in new[] { "click " + tag + "/raceTagPrefab(Clone)", "frames 10", "click RaceInfoScreen.RaceNow", "frames 10" }) host.Send(c);
            host.Race(7300);   // under the limiter, lowered a step above
            Assert.Contains("You've earned your daily dyno run!", host.CloseAwards());
        }

        string maxHP;
        using (var host = new HostSession(dir))
        {
            foreach (var c in new[] { "frames 30", "click UIController.ShowTune", "frames 10", "click TuneScreen.NextPage" }) host.Send(c);
            var screen = host.Screen();
            Assert.Contains("label UI Root/Tune/Launch/computer/launchRPM/valueLabel: 3700", screen);
            Assert.Contains("label UI Root/Tune/Launch/computer/revLimiter/valueLabel: " + limiter, screen);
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
            Assert.Equal(float.Parse(limiter, CultureInfo.InvariantCulture), car.tune.maxRPM, 0.5f);   // shown whole
            Assert.Equal("Strip", car.CurrentTune);
            Assert.Equal(3700, car.GetTunes().Single(t => t.tuneName == "Strip").launchRPM);

            float expected = car.PowerCalculation.MaxPowerHalved;   // readings carry up to 0.5% noise, shown whole
            Assert.InRange(float.Parse(maxHP, CultureInfo.InvariantCulture), expected * 0.995f - 0.5f, expected * 1.005f + 0.5f);
        });
    }


    // A save owning a Funny Car (nine tune pages) and a street car (seven): the Funny Car's last page reached, then the car
    // sold, the street car's tune opens on its own last page.
    [Fact]
    public void TheTuneOfACarWithFewerPagesOpensOnItsLastPage()
    {
        string dir = HostSession.NewSave("FunnyCar-1", "Backwoods-1|FunnyCar-1");
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            host.FromGarage("ShowTune");
            host.Send("frames 10");
            for (int i = 0; i < 8; i++) host.Send("click TuneScreen.NextPage");
            Assert.Equal("Data Log", HostSession.Label(host.Screen(), "Tune/currentLabel"));
            foreach (var c in new[] { "click TuneScreen.Close", "click UIController.ShowManageGarage", "click ManageGarageScreen.SellCar", "click yesButton",
                "frames 5", "click UIController.HideMessage" })
                host.Send(c);
            host.FromGarage("ShowTune");
            host.Send("frames 10");
            Assert.Equal("Saved Tunes", HostSession.Label(host.Screen(), "Tune/currentLabel"));
        }
    }

    // On a device whose decimal separator is a comma, the timing and fuel curves' defaults that a car never tuned reads for
    // its power curve (".5" each) are halves all the same.
    [Fact]
    public void TheCurvesDefaultsReadAsHalvesOnACommaDecimalDevice()
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(new[] { 0.5f, 0.5f, 0.5f }, Utility.StringToFloatArray(".5|.5|.5|"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    static void InGame(string prefs, Action act)
    {
        try { EngineHost.PrefsPath = prefs; act(); }
        finally { EngineHost.PrefsPath = null; }
    }
}
