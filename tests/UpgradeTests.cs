using System.IO;
using System.Linq;
using Xunit;

// J4: upgrades.
public class UpgradeTests
{
    [Fact]
    public void ABoughtPartIsChargedInstalledAndSavedAndOneBeyondTheCashIsNot()
    {
        string dir = HostSession.NewDirectory();
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            host.ShowUpgrades("ForcedInduction");
            var screen = host.Screen();
            Assert.Contains("screen Upgrade", screen);
            Assert.Contains("label UI Root/topHeader/cash: $5,000", screen);
            Assert.Contains("label UI Root/Upgrade/list/parentPanel/panelPrefab(Clone)/name: Stage 1 Blower", screen);
            Assert.Contains("label UI Root/Upgrade/list/parentPanel/panelPrefab(Clone)/cashCost: $3,500", screen);

            host.Send("click DisplayModification.Buy");   // the panel in view: Stage 1 Blower
            host.Send("frames 10");
            screen = host.Screen();
            Assert.Contains("label UI Root/messageScreen/messageLabel: Stage 1 Blower installed!", screen);
            Assert.Contains("label UI Root/topHeader/cash: $1,500", screen);
            Assert.Contains("label UI Root/Upgrade/list/parentPanel/panelPrefab(Clone)/buttonLabel: Installed", screen);

            host.Send("click UIController.HideMessage");
            host.Send("click ItemList.SlideLeft");        // Stage 2 Blower, $5,000
            host.Send("frames 60");
            host.Send("click DisplayModification.Buy");
            host.Send("frames 10");
            screen = host.Screen();
            Assert.Contains("screen BuyCoins", screen);
            Assert.Contains("label UI Root/messageScreen/messageLabel: Looks like you're out of cash! You can buy gold to continue", screen);
            Assert.Contains("label UI Root/topHeader/cash: $1,500", screen);
        }
        var prefs = HostSession.Prefs(dir);
        Assert.Equal("24,1", (string)prefs[(string)prefs["CurrentVehicleKey"] + "Modifications"]);   // the blower alone, installed
    }

    // The list keeps three panels for its parts: a tab with no parts for the car opens empty, and after two slides the panel
    // beside the part in view shows the next part.
    [Fact]
    public void ATabWithoutPartsOpensEmptyAndThePanelsBesideThePartInViewShowItsNeighbours()
    {
        using (var host = new HostSession())
        {
            host.BuyFirstCar();
            host.ShowUpgrades("Driveline");
            var screen = host.Screen();
            Assert.Contains("screen Upgrade", screen);
            Assert.DoesNotContain(screen, l => l.Contains("/panelPrefab(Clone)/name: "));
            foreach (var c in new[] { "click UpgradeListHandler.BackToMain", "click UpgradeListHandler.ShowStyleSubMenu", "click UpgradeListHandler.ApplyWheelsFilter",
                "frames 10", "click ItemList.SlideLeft", "click ItemList.SlideLeft", "frames 10" })
                host.Send(c);
            Assert.Equal(new[] { "Wheel 4", "Wheel 2", "Wheel 3" },
                host.Screen().Where(l => l.StartsWith("label UI Root/Upgrade/list/parentPanel/panelPrefab(Clone)/name: ")).Select(l => l.Split(": ")[1]));
        }
    }
}

// Reads the game's statics (PlayerPrefs) in this process, so it runs apart from the other in-process tests.
[Collection("In-process game")]
public class UpgradeRuleTests
{
    // What the panel saved in UpgradeTests, read back as the garage and races do: the blower adds its power and
    // works as a blower (not as the nitrous that the power-adder lookup falls back to).
    [Fact]
    public void ASavedBlowerRaisesThePowerAndIsTheCarsPowerAdder()
    {
        string key = "Backwoods-j4blowertest";
        Vehicle stock = Vehicle.GetByKey(key);
        DataStore.SetString(key + "Modifications", "24,1");
        Vehicle car = Vehicle.GetByKey(key);

        Assert.Equal(440f, stock.TotalPower);
        Assert.Equal(528f, car.TotalPower, 3);   // +20%
        Assert.True(car.hasBlower);
        Assert.Equal(PowerAdderType.Blower, car.PowerAdder.Type);
        Assert.Equal(1, car.PowerAdder.Stage);
    }
}
