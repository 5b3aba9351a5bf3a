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
}
