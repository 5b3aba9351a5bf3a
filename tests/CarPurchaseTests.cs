using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// J2, J3: buying a car at the dealership, the garage pages, selling a car.
public class CarPurchaseTests
{
    [Fact]
    public void BuyingWithCashChargesAndOwnsTheCarABuyWithoutFundsOwnsNothingAndSellingPaysAndRemovesIt()
    {
        using (var host = new HostSession())
        {
            host.FirstStart();
            host.Send("click UIController.ShowDealership");
            host.Send("frames 30");
            var screen = host.Screen();
            Assert.Contains("screen CarList", screen);
            Assert.Contains("label UI Root/CarList/bottomHolderNormal/costCash: $20,000.00", screen);
            Assert.Contains("label UI Root/CarList/bottomHolderNormal/costGold: 200", screen);
            Assert.Contains("bar UI Root/CarList/rightHolderNormal/powerBar: 95/100", screen);

            // A fresh player has no gold: nothing is bought, the store says so.
            host.Send("click UIController.BuyVehicleWithGold");
            host.Send("frames 60");
            screen = host.Screen();
            Assert.Contains("screen BuyCoins", screen);
            Assert.Contains("label UI Root/messageScreen/messageLabel: Looks like you're out of cash! You can buy gold to continue", screen);
            Assert.Contains("label UI Root/topHeader/cash: $25,000", screen);
            Assert.Equal("", (string)host.Prefs()["OwnedVehicles"] ?? "");
            host.Send("click UIController.HideMessage");

            host.BuyCar(shown: 30);
            screen = host.Screen();
            Assert.Contains("screen Main", screen);
            Assert.Contains("label UI Root/topHeader/cash: $5,000", screen);
            var saved = host.Prefs();
            string key = (string)saved["OwnedVehicles"];
            Assert.Matches("^[A-Za-z0-9]+-[0-9]+$", key);
            Assert.Equal(key, (string)saved["CurrentVehicleKey"]);
            Assert.NotNull(saved[key + "Tune"]);

            // $5,000 left: a second car for cash is refused and owns nothing more.
            host.BuyCar("ShowModernStreet", shown: 30);
            Assert.Contains("label UI Root/messageScreen/messageLabel: Looks like you're out of cash! You can buy gold to continue", host.Screen());
            Assert.Equal(key, (string)host.Prefs()["OwnedVehicles"]);

            host.Send("click UIController.HideMessage");
            host.Send("click UIController.MainScreen");
            host.Send("frames 30");
            host.Send("click UIController.ShowManageGarage");
            host.Send("frames 5");
            Assert.Contains("label UI Root/manageGarageScreen/sellCarLabel: Sell current car for: $15,000", host.Screen());
            host.Send("click ManageGarageScreen.SellCar");
            host.Send("frames 5");
            Assert.Contains("label UI Root/yesNoBox/yesNoBoxLabel: Are you sure you want to sell your car? You will get $15,000 for it.", host.Screen());
            host.Send("click yesButton");
            host.Send("frames 30");
            screen = host.Screen();
            Assert.Contains("label UI Root/topHeader/cash: $20,000", screen);
            Assert.Contains("label UI Root/messageScreen/messageLabel: Vehicle has been sold!", screen);
            Assert.DoesNotContain("panel manageGarageScreen", screen);
            saved = host.Prefs();
            Assert.Equal("", (string)saved["OwnedVehicles"]);
            Assert.Equal("", (string)saved["CurrentVehicleKey"]);

            // With no car again the dealership lists what the cash buys; once that car is bought, Modern Street lists its own.
            host.Send("click UIController.HideMessage");
            host.BuyCar(shown: 30);
            host.FromGarage("ShowDealership");
            foreach (var c in new[] { "frames 10", "click UIController.ShowModernStreet", "frames 30" }) host.Send(c);
            Assert.Contains("label UI Root/CarList/bottomHolderNormal/costCash: $30,000.00", host.Screen());
        }
    }

    // A save with two full garages (twelve cars): the garage shows the current car in its own paint (not the last one made),
    // the garages page by six, and a further car asks for a new garage, which a player without gold cannot buy. Two cars sold
    // pay for one model bought in this session and again in the next: two cars, each saved under its own key.
    [Fact]
    public void GaragesPageBySixAndAFullGarageOffersANewOneAndOneModelBoughtTwiceIsTwoCars()
    {
        string dir = HostSession.NewSave("Bite-1", string.Join("|", Enumerable.Range(1, 12).Select(i => "Bite-" + i)),
            new JObject { ["GarageCount"] = 2, ["Bite-1Color"] = "0|1|0" });
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            Assert.Contains("car paint 0.00 1.00 0.00", host.Screen());
            Assert.Contains("label UI Root/Main/nextGarageLabels0: GARAGE 2", host.Screen());
            host.Send("click UIController.NextGarage");
            host.Send("frames 5");
            Assert.Contains("label UI Root/Main/previousGarageLabels0: MAIN GARAGE", host.Screen());
            Assert.Equal("Bite-7", (string)host.Prefs()["CurrentVehicleKey"]);
            host.Send("click UIController.NextGarage");   // no third garage
            host.Send("click UIController.PreviousGarage");
            host.Send("frames 5");
            Assert.Contains("label UI Root/Main/nextGarageLabels0: GARAGE 2", host.Screen());
            Assert.Equal("Bite-6", (string)host.Prefs()["CurrentVehicleKey"]);

            host.BuyCar("ShowRetroStreet", shown: 30, after: 5);
            var screen = host.Screen();
            Assert.Contains("panel buyGaragePopup", screen);
            Assert.Contains("label UI Root/buyGaragePopup/garageCostLabel: 200", screen);
            host.Send("click UIController.PurchaseNewGarage");
            host.Send("frames 5");
            screen = host.Screen();
            Assert.Contains("screen BuyCoins", screen);
            Assert.Contains("label UI Root/messageScreen/messageLabel: Looks like you don't have enough gold to buy a new garage. Purchase some here!", screen);
            Assert.Equal(2, (int)host.Prefs()["GarageCount"]);
            Assert.Equal(12, ((string)host.Prefs()["OwnedVehicles"]).Split('|').Length);

            host.Send("click UIController.HideMessage");
            for (int i = 0; i < 2; i++)
                foreach (var c in new[] { "click UIController.MainScreen", "click UIController.ShowManageGarage", "click ManageGarageScreen.SellCar", "click yesButton", "frames 5", "click UIController.HideMessage" })
                    host.Send(c);
            host.BuyCar("ShowRetroStreet", shown: 30);
        }
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            host.BuyCar("ShowRetroStreet", shown: 30);
        }
        var prefs = HostSession.Prefs(dir);
        var bought = ((string)prefs["OwnedVehicles"]).Split('|').Where(k => k.StartsWith("Backwoods-")).ToList();
        Assert.Equal(2, bought.Distinct().Count());
        Assert.All(bought, k => Assert.NotNull(prefs[k + "Tune"]));
    }
}
