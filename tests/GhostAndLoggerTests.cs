using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static HostSession;

// J12: the test and tune ghost, driven as a player: the first run with the ghost on is saved, the retry
// races the saved run as a ghost car in the other lane, which stops where the saved run ended.
public class GhostAndLoggerTests
{
    [Fact]
    public void WithTheGhostOnTheNextTestAndTuneRunRacesThePreviousRun()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            using (var host = new HostSession(dir))
            {
                host.BuyFirstCar();
                foreach (var c in new[] { "click UIController.TestRunNow", "frames 10", "click RaceScreen.ToggleGhost" })
                    host.Send(c);
                Assert.Contains("label UI Root/Race/ghostLabel: Ghost: ON", host.Screen());
                host.Send("click RaceScreen.TestAndTune");
                host.Send("frames 10");
                Drive(host, s => Assert.DoesNotContain(s, l => l.StartsWith("car ghost")));

                var prefs = Prefs(dir);
                string key = (string)prefs["CurrentVehicleKey"];
                string[] saved = ((string)prefs[key.Substring(0, key.IndexOf('-')) + "_Replay"]).Split(';');
                Assert.True(saved.Length > 400);   // a step each 0.02 s from the launch to the finish
                float finish = float.Parse(saved.Last().Split(',')[2], CultureInfo.InvariantCulture);

                host.Send("click DisplayResults.RetryRace");
                host.Send("frames 10");
                var gaps = new List<float>();
                var end = Drive(host, s =>
                {
                    string ghost = s.FirstOrDefault(l => l.StartsWith("car ghost at z "));
                    if (ghost != null && !Finished(s)) gaps.Add(Z(ghost) - Z(s.Single(l => l.StartsWith("car you at z "))));
                });
                Assert.True(gaps.Count > 100);
                Assert.All(gaps, g => Assert.InRange(g, -0.15f, 0.15f));   // the same driving: level
                Assert.Equal(finish, Z(end.Single(l => l.StartsWith("car ghost at z "))), 1);
            }
        }
        finally { Directory.Delete(dir, true); }
    }

    // The timing board over a lane shows the time once its car is past the finish.
    static bool Finished(List<string> s) { return Label(s, "Play/leftTimingBoard") != "----" || Label(s, "Play/rightTimingBoard") != "----"; }

    static float Z(string line) { return float.Parse(line.Substring(line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture); }

    // A shift at 7500 rpm in each gear; the screen at the finish.
    static List<string> Drive(HostSession host, Action<List<string>> seen)
    {
        host.DriveRace(7500, seen: seen);
        var finished = host.Until(Finished, 60, 5, seen);
        host.Until(s => s.Contains("screen RaceOver"), 10, 10);
        return finished;
    }
}

// The ghost's recording and the data logger's clutch timers on the game's classes, in this process.
[Collection("In-process game")]
public class GhostAndLoggerRuleTests
{
    // The recorder follows the player's car step by step and saves the run by name; the next run loads it and
    // moves the ghost through the same positions, pinned to the other lane.
    [Fact]
    public void ARecordedRunReplaysTheSamePositionsInTheOtherLane()
    {
        InGame(false, () =>
        {
            var recorder = new GameObject("replayManager", typeof(Replay)).GetComponent<Replay>();
            var player = new GameObject("player");
            recorder.recordTarget = player.transform;
            recorder.StartRecording();
            var path = Enumerable.Range(0, 40).Select(i => new Vector3(-1.8f, 0.35f + 0.001f * i, -75.9f + 0.05f * i * i)).ToArray();
            foreach (var p in path)
            {
                player.transform.position = p;
                recorder.SendMessage("FixedUpdate");   // a physics step
            }
            recorder.StopRecording();
            recorder.Save("Backwoods_Replay");

            var replay = new GameObject("replayManagerReplay", typeof(Replay)).GetComponent<Replay>();
            var ghost = new GameObject("ghost");
            ghost.SetActive(false);
            replay.Load("Backwoods_Replay");
            Assert.True(replay.replayLoaded);
            replay.replayTarget = ghost.transform;
            replay.overridePositions = new Vector3(1, 0, 0);
            replay.positionOverrideValue = new Vector3(1.8f, 0, 0);
            replay.StartReplay();   // at the launch: shown at once at the first step
            Assert.True(ghost.activeSelf);
            for (int i = 0; i < path.Length; i++)
            {
                if (i > 0) replay.SendMessage("FixedUpdate");
                var p = path[i];
                Assert.Equal(1.8f, ghost.transform.position.x);
                Assert.Equal(p.y, ghost.transform.position.y, 3);
                Assert.Equal(p.z, ghost.transform.position.z, 3);
            }
            replay.SendMessage("FixedUpdate");
            Assert.False(replay.replaying);
            Assert.Equal(path.Last().z, ghost.transform.position.z, 3);
        });
    }

    // No Funny Car or Top Fuel car can be bought with a fresh player's $25,000 (they cost $180,000 and
    // $220,000), so the clutch editor of the data logger is driven here on the game's classes: the second
    // timer is opened, both sliders moved, and Done saves it on the car, where the next run's clutch reads it.
    [Fact]
    public void AClutchTimerChangedOnTheDataLoggerIsSavedOnTheCarAndReadBack()
    {
        InGame(true, () =>
        {
            GameState.CurrentVehicleKey = "FunnyCar-j12clutchtest";
            var logger = new GameObject("DataLogger", typeof(DataLoggerScreen)).GetComponent<DataLoggerScreen>();
            logger.timersPanel = new GameObject("timersPanel");
            logger.changeTimer = new GameObject("changeTimer");
            logger.changeTimerLockup = Slider("changeTimerLockup", 0f, 1f, 0.01f);
            logger.changeTimerTiming = Slider("changeTimerTiming", 0f, 5f, 0.05f);
            logger.timerModifier = new GameObject("timerModifier", typeof(ClutchTimerSettings));
            var modifier = logger.timerModifier.GetComponent<ClutchTimerSettings>();
            foreach (var f in new[] { "timerTitle", "lockup", "timing" })
            {
                var label = new GameObject(f, typeof(UILabel));
                label.transform.SetParent(modifier.transform, false);
                typeof(ClutchTimerSettings).GetField(f).SetValue(modifier, label.GetComponent<UILabel>());
            }
            DataLoggerScreen.Instance = logger;

            logger.LoadClutchTimers();
            Assert.Equal(new[] { "0.18", "0.22", "0.35", "1.00" }, Labels(logger, s => s.lockup));
            Assert.Equal(new[] { "0.00", "0.60", "1.00", "2.70" }, Labels(logger, s => s.timing));

            logger.currentTimerModifiers[1].GetComponent<ClutchTimerSettings>().ModifyTimer();
            Assert.True(logger.changeTimer.activeSelf);
            Assert.Equal(0.22f, logger.changeTimerLockup.Value, 3);
            Assert.Equal(0.60f, logger.changeTimerTiming.Value, 3);
            for (int i = 0; i < 8; i++) logger.changeTimerLockup.Increase();
            for (int i = 0; i < 2; i++) logger.changeTimerTiming.Increase();
            logger.DoneModifyingTimer();

            Assert.False(logger.changeTimer.activeSelf);
            Assert.Equal(new[] { "0.18", "0.30", "0.35", "1.00" }, Labels(logger, s => s.lockup));
            Assert.Equal(new[] { "0.00", "0.70", "1.00", "2.70" }, Labels(logger, s => s.timing));
            Vehicle car = Vehicle.GetByKey(GameState.CurrentVehicleKey);
            Assert.Equal(new[] { 0.18f, 0.30f, 0.35f, 1f }, car.GetClutchLockup());
            Assert.Equal(new[] { 0f, 0.70f, 1f, 2.7f }, car.GetClutchTiming());

            // The car's clutch in the next run: halfway to the changed timer, halfway to its lockup.
            var clutch = new GameObject("car", typeof(ClutchDynamics)).GetComponent<ClutchDynamics>();
            clutch.UpdateTune();
            Assert.Equal(0.24f, clutch.CurrentLockupPercentage(0.35f), 3);
            Assert.Equal(0.30f, clutch.CurrentLockupPercentage(0.70f), 3);
        });
    }

    static TuningSlider Slider(string name, float min, float max, float step)
    {
        var s = new GameObject(name, typeof(TuningSlider), typeof(UISlider)).GetComponent<TuningSlider>();
        s.mySlider = s.GetComponent<UISlider>();
        s.minRatio = min; s.maxRatio = max; s.step = step;
        return s;
    }

    static string[] Labels(DataLoggerScreen logger, Func<ClutchTimerSettings, UILabel> label)
    {
        return logger.currentTimerModifiers.Select(g => label(g.GetComponent<ClutchTimerSettings>()).text).ToArray();
    }

    // The game's classes in this process on a saved game of its own (of a player who has started once, when
    // `started`: GameState needs one); the objects made are removed afterwards.
    static void InGame(bool started, Action act)
    {
        string dir = HostSession.NewDirectory();
        var before = new HashSet<GameObject>(EngineHost.AllSceneObjects());
        try
        {
            if (started)
                using (var host = new HostSession(dir)) host.FirstStart(frames: 0);
            EngineHost.PrefsPath = Path.Combine(dir, "player.prefs");
            act();
        }
        finally
        {
            foreach (var g in EngineHost.AllSceneObjects().Where(g => !before.Contains(g)).ToList()) UnityEngine.Object.DestroyImmediate(g);
            EngineHost.PrefsPath = null;
            Directory.Delete(dir, true);
        }
    }
}
