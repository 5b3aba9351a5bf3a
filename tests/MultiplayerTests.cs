using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Xunit;

// J15 and J16: hosting a race and the PIN pad; the friends panel, its chat and a friend challenge.
// The network service is in-process, so this player is alone on it: no one joins, and the only friend who can be online
// is the player's own account.
public class MultiplayerTests
{
    [Fact]
    public void HostingAPrivateRaceShowsItsPinAndStakesTheWagerOnTheChosenTreeAnUnknownPinIsNotFoundAndABracketRaceTakesTheDial()
    {
        using (var host = new HostSession())
        {
            host.BuyFirstCar();
            host.ShowMultiplayer();
            Assert.Contains("label UI Root/Multiplayer/raceCount: 0 races", host.Screen());

            host.Send("click Lobby.HostRace");
            host.Send("frames 10");
            host.Send("click HostScreen.IncrementWager");
            host.Send("click treeTypeButton");
            host.Send("click HostScreen.SetPrivate");
            var screen = host.Screen();
            Assert.Contains("label UI Root/Host/title: Host Heads Up Race", screen);
            Assert.Contains("label UI Root/Host/wager: $200", screen);
            Assert.Contains("label UI Root/Host/treeTypeButton: Pro Tree", screen);

            host.Send("click HostScreen.HostNowPending");
            host.Send("frames 5");
            screen = host.Screen();
            Assert.Contains("screen Play", screen);
            Assert.Contains("label UI Root/Play/proTreeLabel: Pro Tree", screen);
            Assert.Contains(screen, l => Regex.IsMatch(l, @"^label UI Root/infoBox/waitingLabel: Waiting for competitor to join\.\\nRace PIN: \d{6}$"));
            Assert.Equal("4800", (string)host.Prefs()["CashString"]);   // the $200 wager is staked

            host.Send("click UIController.PauseGame");
            host.Send("click UIController.ExitGame");
            host.Send("frames 30");
            Assert.Contains("label UI Root/topHeader/cash: $5,000", host.Screen());   // leaving through the pause screen refunds the wager
            host.ShowMultiplayer();
            host.Send("click Lobby.JoinPrivate");
            foreach (var digit in "4321") host.Send("click EnterPINScreen.Entry " + digit);
            host.Send("click EnterPINScreen.Done");
            screen = host.Screen();
            Assert.Contains("panel messageScreen", screen);
            Assert.Contains("label UI Root/messageScreen/messageLabel: Race not found!", screen);

            // A Bracket race asks for the dial first; the room is made with the dial entered, shown over the player's lane.
            foreach (var c in new[] { "click UIController.HideMessage", "click EnterPINScreen.Cancel", "click Lobby.HostRace", "frames 10",
                "click HostScreen.ChooseBracket", "click HostScreen.HostNowPending", "frames 5" })
                host.Send(c);
            Assert.Contains("panel enterDialIn", host.Screen());
            host.Send("click MultiplayerManager.DialInComplete 10.5");
            host.Send("frames 5");
            screen = host.Screen();
            Assert.Contains("screen Play", screen);
            Assert.Contains(screen, l => Regex.IsMatch(l, @"^label UI Root/Play/dialLabel/(left|right)Dial: 10\.500$"));
        }
    }

    [Fact]
    public void ChatIsKeptPerFriendABadWordBlocksItAFriendChallengeSendsOneRequestAndARemovedFriendLeavesTheList()
    {
        string dir = HostSession.NewDirectory();
        // Logged in with a new account (Jessie). Alone on the chat service, the one friend who can be online is the
        // player's own account, which the service reports online: the save holds it as a friend.
        using (var first = new HostSession(dir))
        {
            first.BuyFirstCar();
            first.Account("CreateAccount", "Jessie", "pw-jessie");
        }
        string me = (string)HostSession.Prefs(dir)["PlayerId"];
        HostSession.EditPrefs(dir, prefs => prefs["Friends"] = me + "#Jessie");

        using (var host = new HostSession(dir))
        {
            const string friend = "label FriendsList/Friends/friendSlider/grid/friendLine(Clone)/nameLabel: Jessie";
            const string bubble = "label FriendsList/Friends/chatPanel/chatConversationPanel/chatBubble(Clone)/label: ";
            host.Send("frames 30");
            host.Send("click UIController.ShowFriendsList");
            host.Send("frames 10");
            Assert.Contains(friend, host.Screen());
            host.Send("click FriendsListScreen.ShowLeaderboard");
            Assert.DoesNotContain(friend, host.Screen());
            host.Send("click FriendsListScreen.ShowChat");
            Assert.Contains(friend, host.Screen());

            host.Send("click FriendLine.ChatNow");
            host.Send("type chatContent hello Jessie");
            host.Send("click FriendsListScreen.SendChat");
            host.Send("frames 10");
            host.Send("type chatContent you bastard");
            host.Send("click FriendsListScreen.SendChat");
            host.Send("frames 10");
            var screen = host.Screen();
            Assert.Contains("label UI Root/messageScreen/messageLabel: Please do not use badwords in chat!", screen);
            Assert.Contains("label FriendsList/Friends/chatPanel/chatContent: you bastard", screen);
            Assert.Equal(new[] { bubble + "hello Jessie" }, screen.Where(l => l.StartsWith(bubble)));
            host.Send("click UIController.HideMessage");

            host.Send("click FriendsListScreen.ShowFriends");
            host.Send("click FriendLine.ChatNow");
            host.Send("frames 10");
            Assert.Equal(new[] { bubble + "hello Jessie" }, host.Screen().Where(l => l.StartsWith(bubble)));

            host.Send("click FriendsListScreen.ShowFriends");
            host.Send("click FriendLine.RaceNow");
            host.Send("frames 10");
            Assert.Contains("label UI Root/Host/title: Host Heads Up Race", host.Screen());
            host.Send("click HostScreen.HostNowPending");
            host.Send("frames 10");
            Assert.Contains("panel waitBox", host.Screen());
            // The game logs the challenge's details as it sends it.
            var sent = Regex.Matches(host.Log, @"RACE DETAILS: (.*)").Select(m => m.Groups[1].Value.Trim()).ToList();
            Assert.Matches(@"^\$100\|[^|]+\|Street Tires\|FULL\|1/4\|City\|HEADS_UP$", Assert.Single(sent));

            // The wait box's cancel (shown after 20 s) cancels the challenge; a second challenge, cancelled, cancels it alone.
            for (int challenge = 0; challenge < 2; challenge++)
            {
                if (challenge > 0)
                    foreach (var c in new[] { "click FriendLine.RaceNow", "frames 10", "click HostScreen.HostNowPending", "frames 10" }) host.Send(c);
                host.Send("seconds 21");
                host.Send("click waitBox/cancelButton");
                host.Send("frames 2");
            }
            Assert.DoesNotContain("panel waitBox", host.Screen());
            Assert.Equal(2, Regex.Matches(host.Log, "chat service: private message to " + me + ": [^:]+:PRIVATE_RACE_CANCELLED:").Count);

            // A friend's row removes the friend from the list and the save.
            foreach (var c in new[] { "click FriendLine.Remove", "frames 10" }) host.Send(c);
            Assert.DoesNotContain(friend, host.Screen());
        }
        Assert.Equal("", (string)HostSession.Prefs(dir)["Friends"]);
    }
}

[Collection("In-process game")]
public class FriendsMessageTests
{
    // What only another player's messages reach (this player is alone on the service), called directly: the friends panel
    // opened before the chat handler exists, a rep point taken away, a race request blocked.
    [Fact]
    public void TheFriendsPanelWaitsForTheChatARemovedRepPointIsReportedAndBlockingARequestEndsTheBusyState()
    {
        // The scene's header and boxes, which the game's first load and its messages use.
        var ui = new GameObject("UI Root").AddComponent<UIController>();
        ui.cash = ui.gold = ui.xp = ui.spinBalance = ui.license = ui.messageLabel = new GameObject("label").AddComponent<UILabel>();
        ui.memberTag = new GameObject("memberTag").AddComponent<UITexture>();
        ui.yesNoBox = ui.infoBox = ui.waitBox = ui.messageScreen = new GameObject("box");
        UIController.Instance = ui;
        CommunicationHandler.Instance = null;
        var friends = new GameObject("FriendsList").AddComponent<FriendsListScreen>();
        friends.loadingLabel = new GameObject("loadingLabel").AddComponent<UILabel>();
        friends.loadingPanel = new GameObject("loadingPanel");
        friends.grid = new GameObject("grid").AddComponent<UIGrid>();
        friends.LoadFriends();
        Assert.False(friends.grid.gameObject.activeSelf);

        var chat = new GameObject("CommunicationHandler").AddComponent<CommunicationHandler>();
        chat.communicationClient = new ChatClient(chat, ConnectionProtocol.Udp);
        CommunicationHandler.Instance = chat;
        var takenBy = new List<string>();
        chat.RepPointRemoved += packet => takenBy.Add(packet.SourcePlayerName);
        chat.ProcessMessage("9", "9-123456:REP_POINT_REMOVED:9:Bo", null, true);
        Assert.Equal(new[] { "Bo" }, takenBy);

        GameState.Busy();   // as Bo's race request leaves it
        new GameObject("chatUI").AddComponent<CommunicationUIHandler>().BlockUser(new CommunicationPacket("9-654321", "PRIVATE_RACE_REQUEST", "9", "Bo"));
        Assert.False(GameState.IsBusy());
    }
}
