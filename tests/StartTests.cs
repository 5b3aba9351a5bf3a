/*
 * Drives the game through a HostSession twice over one saved directory. The first session checks
 * the starting cash, shows the territory picker, picks West and sees the welcome award; the stored
 * home territory is then read back from the prefs. The second session, on the same directory,
 * checks that the picker stays hidden and that the cash and the spin token come back unchanged.
 */
using System.IO;
using System.Linq;
using Xunit;

// J1: starting the game.
public class StartTests
{
    [Fact]
    public void FirstStartGrantsCashAndThePickedTerritoryIsStored()
    {
        // One directory is created and handed to both sessions, so the second start reads what the
        // first one saved.
        string dir = HostSession.NewDirectory();
        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            var screen = host.Screen();
            Assert.Contains("screen Main", screen);
            Assert.Contains("label UI Root/topHeader/cash: $25,000", screen);
            Assert.Contains("panel territoryPicker", screen);

            host.Send("click UIController.PickWest");
            host.Send("frames 5");
            screen = host.Screen();
            Assert.DoesNotContain("panel territoryPicker", screen);
            Assert.Contains(screen, l => l.StartsWith("label UI Root/awardWindow/awardMessage: Welcome to the WEST!"));
        }
        Assert.Equal(4, (int)HostSession.Prefs(dir)["HomeTerritory"]);   // Territory.WEST

        // The next start keeps the territory and the balances (the welcome spin token too): no picker, no new grant.
        using (var again = new HostSession(dir))
        {
            again.Send("frames 30");
            var screen = again.Screen();
            Assert.Contains("screen Main", screen);
            Assert.DoesNotContain("panel territoryPicker", screen);
            Assert.Contains("label UI Root/topHeader/cash: $25,000", screen);
            Assert.Contains("label UI Root/topHeader/spinBalance: 1", screen);
        }
    }
}
