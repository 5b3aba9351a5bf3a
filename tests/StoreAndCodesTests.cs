/*
 * Drives the slot machine, the store, membership expiry and the code screen through HostSession,
 * and compares the rendered UI lines and the saved prefs with expected values. Cash and gold are
 * read from header label lines and rebuilt with the same formatting for exact matching. Some tests
 * edit the prefs between sessions or start with --require-key to set up a state. Clicks that the
 * player cannot make are expected to throw InvalidOperationException from Send.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;
using static HostSession;

// J13 slot machine, J17 store and membership, J18 codes and the beta lock.
public class StoreAndCodesTests
{
    /// <summary>
    /// These are prefixes of the header label lines. The tests append the expected amount, so each
    /// whole-line match checks the exact value.
    /// </summary>
    const string Cash = "label UI Root/topHeader/cash: ", Gold = "label UI Root/topHeader/gold: Gold: ";

    /// <summary>
    /// Matches the header's cash format under the invariant culture, so the thousands separator is
    /// a comma on any machine: 25000 gives $25,000.
    /// </summary>
    static string Money(long n) { return n.ToString("$#,0", CultureInfo.InvariantCulture); }

    [Fact]
    public void SpinSpendsOneTokenAndPaysThePrizeTheReelStoppedOn()
    {
        using (var host = new HostSession())
        {
            host.FirstStart();
            host.Send("click UIController.ShowSpinScreen");
            host.Send("frames 2");
            Assert.Contains("label UI Root/spinScreen/spinBalanceLabel: 1", host.Screen());

            host.Send("click SlotMachine.Spin");
            host.Send("seconds 20");
            var screen = host.Screen();
            Assert.Contains("label UI Root/spinScreen/spinBalanceLabel: 0", screen);
            // The row in the reel's window, at the arrows.
            string prize = screen.Single(l => l.StartsWith("label UI Root/spinScreen/gamePanel/")).Split(": ")[1];
            // The prize row holds either a dollar amount or a number followed by " Gold". Only the
            // matching balance grows and the other stays at its start: a $5,000 prize would expect
            // cash $30,000 and gold 0.
            if (prize.StartsWith("$"))
            {
                Assert.Contains(Cash + Money(25000 + Amount(prize)), screen);
                Assert.Contains(Gold + "0", screen);
            }
            else
            {
                Assert.Contains(Gold + prize.Replace(" Gold", ""), screen);
                Assert.Contains(Cash + "$25,000", screen);
            }
            // The cash after the prize is kept, so the bought spin can be checked as exactly
            // $10,000 less.
            long cash = Amount(screen.Single(l => l.StartsWith(Cash)).Substring(Cash.Length));

            // Out of tokens: the reel offers one more for $10,000 of in-game cash.
            host.Send("click SlotMachine.Spin");
            screen = host.Screen();
            Assert.Contains("label UI Root/yesNoBox/yesNoBoxLabel: You are out of spins! You can buy an extra for $10,000.", screen);
            // Accepting the offer charges the cash and restores one token, both visible without
            // sending any frames.
            host.Send("click yesButton");
            screen = host.Screen();
            Assert.Contains(Cash + Money(cash - 10000), screen);
            Assert.Contains("label UI Root/spinScreen/spinBalanceLabel: 1", screen);
        }
    }

    [Fact]
    public void ExpiredVipEndsMembershipAndNoStorePurchaseGrantsAnything()
    {
        string dir = HostSession.NewDirectory();
        using (var host = new HostSession(dir)) host.FirstStart();
        // A Gold VIP member whose pass ran out yesterday, saved as the game saves it (plain values).
        HostSession.EditPrefs(dir, vip =>
        {
            // UsedKeys lists each stored key with its type, using "}" and "|" as separators. The
            // three new keys are appended so the game reads them with those types.
            vip["UsedKeys"] = (string)vip["UsedKeys"] + "IsMember}int|ML}int|VED}long|";
            vip["IsMember"] = 1;
            vip["ML"] = (int)MemberLevel.Gold;
            // The expiry is a tick count one day before now, stored as a string, so the next start
            // finds the pass already past.
            vip["VED"] = DateTime.Now.AddDays(-1).Ticks.ToString();
        });

        using (var host = new HostSession(dir))
        {
            host.Send("frames 30");
            Assert.Contains("label UI Root/yesNoBox/yesNoBoxLabel: Your VIP pass is expired! Renew now?", host.Screen());

            host.Send("click yesButton");   // Renew: the store answers unpaid
            host.Send("frames 2");
            Assert.Contains("label UI Root/messageScreen/messageLabel: Purchase failed. Maybe try again later?", host.Screen());
            host.Send("click UIController.HideMessage");
            // A store callback is not a button: the player cannot call it.
            Assert.Throws<InvalidOperationException>(() => host.Send("click UIController.BuyPrestigeVehicleComplete Shark"));

            host.Send("click UIController.BuyGold");
            host.Send("frames 2");
            // The gold pack is bought directly by item id through the store proxy, and, like the
            // renewal, it comes back failed.
            host.Send("click UnibillProxy.PurchaseItem com.rendavo.proseries.100gold");
            host.Send("frames 2");
            Assert.Contains("label UI Root/messageScreen/messageLabel: Purchase failed. Maybe try again later?", host.Screen());
            host.Send("click UIController.HideMessage");
            // Restoring purchases grants nothing either: gold stays 0 and cash stays $25,000.
            host.Send("click UIController.RestorePurchases");
            host.Send("frames 2");
            var screen = host.Screen();
            Assert.Contains("screen BuyCoins", screen);
            Assert.Contains(Gold + "0", screen);
            Assert.Contains(Cash + "$25,000", screen);
        }
        // Once the session has closed, the membership fields hold their reset values: not a
        // member, no level, and "-1" as the expiry.
        var prefs = HostSession.Prefs(dir);
        Assert.Equal(0, (int)prefs["IsMember"]);
        Assert.Equal((int)MemberLevel.None, (int)prefs["ML"]);
        Assert.Equal("-1", (string)prefs["VED"]);
        Assert.Equal(0, (int)prefs["Gold"]);
    }

    [Fact]
    public void RemoteCodeIsRefusedAndTheLockedGameStaysLocked()
    {
        string dir = HostSession.NewDirectory();
        // Three taps on the friends panel's Settings tab open the code screen; the remote check refuses.
        using (var host = new HostSession(dir))
        {
            host.FirstStart();
            host.Send("click UIController.ShowFriendsList");
            // The taps all go to the Settings tab, and it takes all three to open the code screen.
            for (int i = 0; i < 3; i++) host.Send("click FriendsListScreen.ShowSettings");
            // Backspace removes the 3, so the entered code reads 129.
            foreach (var c in new[] { "Entry 1", "Entry 2", "Entry 3", "Backspace", "Entry 9" }) host.Send("click EnterPINScreen." + c);
            Assert.Contains("label UI Root/enterCode/current: 129", host.Screen());
            host.Send("click EnterPINScreen.Done");
            // The wait lets the remote check answer before the screen is read.
            host.Send("wait");
            var screen = host.Screen();
            Assert.Contains("panel enterCode", screen);
            Assert.Contains(Cash + "$25,000", screen);
            Assert.Contains(Gold + "0", screen);
            host.Send("click enterCode/cancelButton");   // unlocked, the code screen can be left
        }

        // With the lock on, the game opens on the code screen with no way out, and a beta PIN is refused.
        for (int start = 0; start < 2; start++)
            using (var host = new HostSession(dir, "--require-key"))
            {
                host.Send("frames 30");
                Assert.Contains("panel enterCode", host.Screen());
                // Under the lock, neither cancel path nor any other screen can be clicked.
                Assert.Throws<InvalidOperationException>(() => host.Send("click enterCode/cancelButton"));
                Assert.Throws<InvalidOperationException>(() => host.Send("click EnterPINScreen.Cancel"));
                Assert.Throws<InvalidOperationException>(() => host.Send("click UIController.ShowDealership"));   // under the lock
                // The second start only confirms that the lock still holds after a refused PIN, so
                // it stops before entering one.
                if (start == 1) break;
                host.Send("click EnterPINScreen.Entry 7");
                host.Send("click EnterPINScreen.Done");
                host.Send("wait");
                var screen = host.Screen();
                Assert.Contains("label UI Root/messageScreen/messageLabel: Invalid BETA PIN.", screen);
                Assert.Contains("panel enterCode", screen);
            }
        // BUL stays unset because neither session had a code accepted.
        Assert.Null(HostSession.Prefs(dir)["BUL"]);
    }
}
