using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// J10 career events and career races, J11 the tutorial.
public class CareerTests
{
    static readonly string[] BuyFirstCar =
    {
        "frames 30", "click UIController.PickNorth", "frames 5", "click UIController.ShowDealership", "frames 10",
        "click UIController.ShowModernStreet", "frames 10", "click UIController.BuyVehicleWithCash", "frames 60",
    };

    // Runs frames until the screen passes `done` (at most `seconds` of game time); returns that screen.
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
        return screen.Where(l => l.StartsWith(head)).Select(l => l.Substring(head.Length)).FirstOrDefault();
    }

    static bool MyTree(List<string> screen, string bulb) { return screen.Single(l => l.StartsWith("tree ") && l.Contains("(you)")).Contains(bulb); }

    static float Tach(List<string> screen)
    {
        string line = screen.Single(l => l.StartsWith("gauge UI Root/Play/normalTach/tachometer: "));
        return float.Parse(line.Substring(line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture);
    }

    // The run as a player drives it: burnout, roll to pre-stage, creep into stage, launch control held
    // to the green, a shift at 7500 rpm in each gear. `step` is told each stage the car reaches.
    static List<string> Drive(HostSession host, Action<string> step = null)
    {
        step = step ?? (s => { });
        host.Send("press Shift");
        host.Send("seconds 3.4");
        host.Send("release");
        host.Send("frames 1");
        step("burnout");
        Until(host, s => MyTree(s, "prestage"), 40, 10);
        host.Send("frames 1");
        step("prestaged");
        host.Send("press Shift");
        Until(host, s => Label(s, "Play/shiftLabel") == "Shift", 10);
        host.Send("release");
        step("staged");
        host.Send("press LaunchControl");
        Until(host, s => MyTree(s, "green"), 30);
        host.Send("release");
        host.Send("frames 1");
        step("launched");
        for (int shift = 0; shift < 5; shift++)
        {
            Until(host, s => Tach(s) >= 7500, 10);
            host.Send("press Shift"); host.Send("frames 1"); host.Send("release"); host.Send("frames 1");
        }
        return Until(host, s => !s.Contains("screen Play"), 60, 10);
    }

    // The award messages the player taps through.
    static List<string> CloseAwards(HostSession host)
    {
        var seen = new List<string>();
        for (var screen = host.Screen(); screen.Contains("panel awardWindow"); screen = host.Screen())
        {
            seen.Add(Label(screen, "awardWindow/awardMessage"));
            host.Send("click UIController.CloseAward");
        }
        return seen;
    }

    static List<string> Tags(List<string> screen)
    {
        return screen.Where(l => l.StartsWith("label UI Root/EventMap/") && l.Contains("/raceTagPrefab(Clone)/title: "))
            .Select(l => l.Substring(l.LastIndexOf(": ") + 2)).OrderBy(t => t).ToList();
    }

    [Fact]
    public void AFreshPlayerPassesTheLicenceTestForTheEventsAndAWonCareerRaceAdvancesProgress()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            using (var host = new HostSession(dir))
            {
                foreach (var c in BuyFirstCar) host.Send(c);
                host.Send("click UIController.LoadEventMap");
                host.Send("frames 10");
                var screen = host.Screen();
                Assert.Contains("screen EventMap", screen);
                Assert.Equal(new[] { "License Test" }, Tags(screen));

                host.Send("click raceTagPrefab(Clone)");
                host.Send("frames 10");
                screen = host.Screen();
                Assert.Contains("screen RaceInfo", screen);
                Assert.Equal("License Test", Label(screen, "RaceInfo/eventType"));
                Assert.Equal("Goal: 12.500 or quicker", Label(screen, "RaceInfo/goal"));
                Assert.Equal("$0", Label(screen, "RaceInfo/payout"));

                host.Send("click RaceInfoScreen.RaceNow");
                host.Send("frames 10");
                Assert.Contains("screen Play", host.Screen());
                screen = Drive(host);
                Assert.Contains("screen RaceOver", screen);
                Assert.Equal("You won!", Label(screen, "RaceOver/wonLost"));
                Assert.True(float.Parse(Label(screen, "RaceOver/Timeslip/quarterET0"), CultureInfo.InvariantCulture) <= 12.5f);
                Assert.Contains("You just earned your \\n Street license!", CloseAwards(host));
                Assert.Equal("Amateur Street", Label(host.Screen(), "topHeader/license"));

                // With the licence the map offers the Amateur Street events, one to a track of the home territory.
                host.Send("click UIController.LoadEventMap");
                host.Send("frames 10");
                Assert.Equal(new[] { "Championship", "Points Event", "Quick Race" }, Tags(host.Screen()));

                // The first career race of the City Championship, won, unlocks the next: the beaten one now pays half.
                foreach (var c in new[] { "click UIController.TestRunNow", "frames 10", "click RaceScreen.ShowScreen raceGroups", "frames 10",
                    "click RaceGroupDisplay.GoRacing", "frames 20" })
                    host.Send(c);
                screen = host.Screen();
                Assert.Equal("City Championship #1", Label(screen, "Race/careerRaces/parentPanel/panelPrefab(Clone)/name"));
                Assert.Equal("$250", Label(screen, "Race/careerRaces/parentPanel/panelPrefab(Clone)/payout"));
                host.Send("click DisplayRace.OnRaceNow");
                host.Send("frames 10");
                Assert.Equal("You won!", Label(Drive(host), "RaceOver/wonLost"));
                CloseAwards(host);
                foreach (var c in new[] { "click UIController.TestRunNow", "frames 10", "click RaceScreen.ShowScreen raceGroups", "frames 10",
                    "click RaceGroupDisplay.GoRacing", "frames 20" })
                    host.Send(c);
                Assert.Equal("$125", Label(host.Screen(), "Race/careerRaces/parentPanel/panelPrefab(Clone)/payout"));
            }
            var prefs = JObject.Parse(File.ReadAllText(Path.Combine(dir, "player.prefs")));
            Assert.Contains(1, JObject.Parse((string)prefs["PlayerProgress"])["Licenses"].Select(l => (int)l));   // PlayerLicense.AMATUER_STREET
            Assert.Equal(2, (int)prefs["CareerProgress"]);
            var events = JArray.Parse((string)prefs["Events_Street"]);
            Assert.Contains(events, e => (int)e["EventType"] == 2);   // RaceEventType.CHAMPIONSHIP_EVENT, saved
            Assert.DoesNotContain(events, e => (int)e["EventType"] == 4);   // no licence test left
        }
        finally { Directory.Delete(dir, true); }
    }

    // After the licence test (an event race), the tutorial race is a race of its own: not scored as the event's.
    [Fact]
    public void TheTutorialShowsItsStepsInOrderToTheLast()
    {
        string dir = HostSession.NewDirectory();
        try
        {
            using (var host = new HostSession(dir))
            {
                foreach (var c in BuyFirstCar) host.Send(c);
                foreach (var c in new[] { "click UIController.LoadEventMap", "frames 10", "click raceTagPrefab(Clone)", "frames 10", "click RaceInfoScreen.RaceNow", "frames 10" })
                    host.Send(c);
                Drive(host);
                CloseAwards(host);
                host.Send("click UIController.MainScreen");
                host.Send("click UIController.TutorialNow");
                host.Send("frames 20");
                string Shown() => Label(host.Screen(), "Play/tutorial/textBox");
                Assert.Equal(Tutorial.Steps[0], Shown());
                for (int i = 1; i <= 8; i++)
                {
                    host.Send("click Tutorial.Next");
                    host.Send("frames 5");
                    Assert.Equal(Tutorial.Steps[i], Shown());
                }
                var seen = new List<string>();
                var screen = Drive(host, stage =>
                {
                    // Pre-staged (told once the car has stopped at the beam) and staged are read with the race paused; Next goes on.
                    if (stage == "prestaged" || stage == "staged")
                    {
                        Until(host, s => Label(s, "Play/tutorial/textBox") != seen.Last(), 20, 5);
                        seen.Add(Shown());
                        host.Send("click Tutorial.Next");
                    }
                    seen.Add(Shown());
                });
                Assert.Equal(new[] { 9, 10, 11, 12, 13, 14 }.Select(i => Tutorial.Steps[i]), seen);
                Assert.Equal(Tutorial.Steps.Last(), seen.Last());
                // The tutorial race ends back in the garage, with the guide gone.
                Assert.Contains("screen Main", screen);
                Assert.Null(Label(screen, "Play/tutorial/textBox"));
            }
            var progress = JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "player.prefs")))["PlayerProgress"]);
            Assert.Equal(1, (int)progress["AmatuerStreetRacesWon"] + (int)progress["AmatuerStreetRacesLost"]);   // the licence test alone
        }
        finally { Directory.Delete(dir, true); }
    }
}
