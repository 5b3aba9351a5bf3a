using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static HostSession;

// J10 career events and career races, J11 the tutorial.
public class CareerTests
{

    // The career races listed, by name: their payouts.
    static Dictionary<string, string> Payouts(List<string> screen)
    {
        const string row = "label UI Root/Race/careerRaces/parentPanel/panelPrefab(Clone)/";
        var names = screen.Where(l => l.StartsWith(row + "name: ")).Select(l => l.Substring(l.IndexOf(": ") + 2));
        var payouts = screen.Where(l => l.StartsWith(row + "payout: ")).Select(l => l.Substring(l.IndexOf(": ") + 2));
        return names.Zip(payouts, (n, p) => (n, p)).ToDictionary(r => r.n, r => r.p);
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
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            host.Send("click UIController.LoadEventMap");
            host.Send("frames 10");
            var screen = host.Screen();
            Assert.Contains("screen EventMap", screen);
            Assert.Equal(new[] { "License Test" }, Tags(screen));
            host.CloseAwards();   // the map's hint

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
            screen = host.UntilWon(() => host.Race(), host.RaceFirstEvent);
            Assert.Contains("screen RaceOver", screen);
            Assert.Equal("You won!", Label(screen, "RaceOver/wonLost"));
            Assert.True(float.Parse(Label(screen, "RaceOver/Timeslip/quarterET0"), CultureInfo.InvariantCulture) <= 12.5f);
            Assert.Contains("You just earned your \\n Street license!", host.CloseAwards());
            Assert.Equal("Amateur Street", Label(host.Screen(), "topHeader/license"));

            // With the licence the map offers the Amateur Street events, one to a track of the home territory.
            host.FromGarage("LoadEventMap");
            host.Send("frames 10");
            Assert.Equal(new[] { "Championship", "Points Event", "Quick Race" }, Tags(host.Screen()));

            // The first career race of the City Championship, won, unlocks the next, which the list then shows: the
            // beaten one now pays half, and Race Now races the next for its payout.
            host.ShowCareerRaces(20);
            Assert.Equal("$250", Payouts(host.Screen())["City Championship #1"]);
            host.Send("click DisplayRace.OnRaceNow");
            host.Send("frames 10");
            Assert.Equal("You won!", Label(host.UntilWon(() => host.Race(), host.Retry), "RaceOver/wonLost"));
            host.CloseAwards();
            host.ShowCareerRaces(60);
            var payouts = Payouts(host.Screen());
            Assert.Equal("$125", payouts["City Championship #1"]);
            long cash = Amount(Label(host.Screen(), "topHeader/cash"));
            host.Send("click DisplayRace.OnRaceNow");
            host.Send("frames 10");
            Assert.Equal("You won!", Label(host.UntilWon(() => host.Race(), host.Retry), "RaceOver/wonLost"));
            host.Send("click DisplayResults.NextScreen");
            screen = host.Screen();
            Assert.Equal(payouts["City Championship #2"], Label(screen, "RaceOver/Winnings/totalWinnings"));
            Assert.Equal(cash + Amount(payouts["City Championship #2"]), Amount(Label(screen, "topHeader/cash")));
        }
        var prefs = Prefs(dir);
        Assert.Contains(1, JObject.Parse((string)prefs["PlayerProgress"])["Licenses"].Select(l => (int)l));   // PlayerLicense.AMATUER_STREET
        Assert.Equal(3, (int)prefs["CareerProgress"]);
        var events = JArray.Parse((string)prefs["Events_Street"]);
        Assert.Contains(events, e => (int)e["EventType"] == 2);   // RaceEventType.CHAMPIONSHIP_EVENT, saved
        Assert.DoesNotContain(events, e => (int)e["EventType"] == 4);   // no licence test left
    }

    // After the licence test (an event race), the tutorial race is a race of its own: not scored as the event's.
    [Fact]
    public void TheTutorialShowsItsStepsInOrderToTheLast()
    {
        string dir = HostSession.NewDirectory();
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            host.RaceFirstEvent();
            host.Race();
            host.CloseAwards();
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
            Assert.Throws<InvalidOperationException>(() => host.Send("click Tutorial.Next"));   // step 8 has no Next: the burnout moves on
            var seen = new List<string>();
            var screen = host.Race(stage: stage =>
            {
                // Each stage is read a frame after the car gets there (at once when staged). Pre-staged (told once the car has
                // stopped at the beam) and staged are read with the race paused; Next goes on.
                if (stage != "staged") host.Send("frames 1");
                if (stage == "prestaged" || stage == "staged")
                {
                    host.Until(s => Label(s, "Play/tutorial/textBox") != seen.Last(), 20, 5);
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
        var progress = JObject.Parse((string)Prefs(dir)["PlayerProgress"]);
        Assert.Equal(1, (int)progress["AmatuerStreetRacesWon"] + (int)progress["AmatuerStreetRacesLost"]);   // the licence test alone
    }
}
