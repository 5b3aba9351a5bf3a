using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using static HostSession;

// J7: the body shop.
public class BodyShopTests
{
    static readonly string Invoice = "label UI Root/BodyShopInvoice/invoice/invoiceLabel: ";

    // Paint (matte, yellow) and wheels 03 chosen in the shop, back on its main buttons with the invoice.
    static void ChooseMatteYellowAndWheels(HostSession host)
    {
        foreach (var c in new[] { "click UIController.ShowCustomize", "frames 30", "click BodyShop.ShowPaint", "click BodyShop.MattePaint",
            "click Yellow", "click BodyShop.Back", "click BodyShop.ShowWheels", "click wheelTiles/Wheels03", "click BodyShop.Back", "frames 2" })
            host.Send(c);
    }

    [Fact]
    public void WithoutGoldNothingPaidInstallsAndThePaintStaysAfterAReloadAndACustomColourGoesOnTheCar()
    {
        string dir = HostSession.NewDirectory();
        string key;
        using (var host = new HostSession(dir))
        {
            host.BuyFirstCar();
            ChooseMatteYellowAndWheels(host);
            var screen = host.Screen();
            Assert.Contains(Invoice + @"Matte Paint: 100\nWheels: 100\n--------------\nTotal: 200", screen);

            // Leaving with unsaved mods asks first.
            host.Send("click BodyShop.Back");
            Assert.Contains("panel yesNoBox", host.Screen());
            host.Send("click noButton");

            // A fresh player has no gold: the install sends them to buy gold and installs nothing paid.
            host.Send("click BodyShop.ApplyStyleMods");
            host.Send("frames 30");
            screen = host.Screen();
            Assert.Contains("screen BuyCoins", screen);
            Assert.Contains("label UI Root/topHeader/gold: Gold: 0", screen);
            key = (string)Prefs(dir)["CurrentVehicleKey"];
            Assert.Equal("", (string)Prefs(dir)[key + "Modifications"]);
            Assert.Equal("", (string)Prefs(dir)[key + "Wheelset"]);
        }

        // The free yellow paint went on; the paid matte finish and wheels did not (gold is only sold by the
        // store, which answers unpaid, so a player here cannot pay the invoice).
        Assert.Equal("1|0.92156863|0.015686275", (string)Prefs(dir)[key + "Color"]);

        // After a reload the garage's car shows the yellow. A custom colour picked on the picker shows on the shop's car,
        // and the install, though the custom paint's gold is refused, saves it on the car in the garage.
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            Assert.Contains("car paint 1.00 0.92 0.02", host.Screen());
            foreach (var c in new[] { "click UIController.ShowCustomize", "frames 30", "click BodyShop.ShowPaint", "click Custom",
                "pick colorPicker 0.2 0.4 0.6", "frames 2" })
                host.Send(c);
            Assert.Contains("car paint 0.20 0.40 0.60", host.Screen());
            host.Send("click BodyShop.Back");
            Assert.Contains(Invoice + @"Custom Paint: 100\n--------------\nTotal: 100", host.Screen());
            foreach (var c in new[] { "click BodyShop.ApplyStyleMods", "frames 30", "click UIController.HideMessage", "click UIController.MainScreen", "frames 30" })
                host.Send(c);
            var screen = host.Screen();
            Assert.Contains("screen Main", screen);
            Assert.Contains("car paint 0.20 0.40 0.60", screen);
            Assert.Contains("label UI Root/topHeader/gold: Gold: 0", screen);
        }
        var prefs = Prefs(dir);
        Assert.Equal("", (string)prefs[key + "Modifications"]);
        Assert.Equal("0.2|0.4|0.6", (string)prefs[key + "Color"]);
    }

    // A save whose car has wheels 2, zoomies, chrome paint and the scoop hood installed (with the wheel set and hood that
    // a save of them writes). Without gold, matte paint alone is refused and the shop stays (no garage as if bought); then
    // matte, wheels 3, side exits and the cowl hood are refused too, and what was installed stays installed.
    [Fact]
    public void ARefusedInstallStaysInTheShopAndKeepsWhatWasInstalled()
    {
        const string Installed = "58,1|66,1|70,1|55,1";
        string dir = HostSession.NewSave("Backwoods-1", "Backwoods-1",
            new JObject { ["Backwoods-1Wheelset"] = "3", ["Backwoods-1Hood"] = "Scoop", ["Backwoods-1Modifications"] = Installed });
        using (var host = new HostSession(dir))
        {
            foreach (var c in new[] { "frames 30", "click UIController.ShowCustomize", "frames 30", "click BodyShop.ShowPaint", "click BodyShop.MattePaint",
                "click BodyShop.Back", "click BodyShop.ApplyStyleMods", "frames 30" })
                host.Send(c);
            var screen = host.Screen();
            Assert.Contains("screen BuyCoins", screen);
            Assert.DoesNotContain("screen Main", screen);

            foreach (var c in new[] { "click UIController.HideMessage", "click UIController.MainScreen", "click UIController.ShowCustomize", "frames 30",
                "click BodyShop.ShowPaint", "click BodyShop.MattePaint", "click BodyShop.Back", "click BodyShop.ShowWheels", "click wheelTiles/Wheels04",
                "click BodyShop.Back", "click BodyShop.ShowBody", "click SideExit", "click CowlHood", "click BodyShop.Back", "frames 2" })
                host.Send(c);
            Assert.Contains(Invoice + @"Matte Paint: 100\nWheels: 100\nCowl Hood: 30\nSide Exits: 100\n--------------\nTotal: 330", host.Screen());
            host.Send("click BodyShop.ApplyStyleMods");
            host.Send("frames 30");
            Assert.Contains("screen BuyCoins", host.Screen());
        }
        Assert.Equal(Installed, (string)Prefs(dir)["Backwoods-1Modifications"]);
    }
}
