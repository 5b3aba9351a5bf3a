/*
 * Carries private messages between players over Photon Chat and turns them into game events. Start
 * builds the client and sets the static instance; Connect logs in with the player id, and
 * OnConnected subscribes to the backend channel, goes online and registers friends. Outgoing
 * operations are packed as colon-separated text by SendCommunication. Incoming private messages
 * are parsed into CommunicationPacket objects, dropped if already seen, answered with BUSY when
 * the sender is blocked or a race request arrives while busy, and otherwise raised through the
 * matching event. Update services the client at a rate counted in fixed steps.
 */
using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon;
using UnityEngine;
using System.Collections.Generic;
using System;

public class CommunicationHandler: MonoBehaviour, IChatClientListener {

    public static CommunicationHandler Instance;

    public ChatClient communicationClient;
    public bool paused = false;
    public bool debug = false;

    public MultiplayerRace currentPrivateRace;

    public int refreshDelay = 10;
    /// <summary>
    /// Counts fixed steps since the last Service call; it starts at 1.
    /// </summary>
    private int frameCount = 1;

    /// <summary>
    /// Ids of every message handled so far, checked to drop repeats; entries are never removed.
    /// </summary>
    private List<string> receivedMessageIds = new List<string>();

    public bool connected = false;

    public event PrivateRaceRequestHandler PrivateRaceRequest;
    public event PrivateRaceReadyHandler PrivateRaceReady;
    public event PrivateRaceDeniedHandler PrivateRaceDenied;
    public event PrivateRaceAcceptedHandler PrivateRaceAccepted;
    public event PrivateRaceCancelledHandler PrivateRaceCancelled;

    public event FriendAddedHandler FriendAdded;
    public event RepPointAddedHandler RepPointAdded;
    public event RepPointRemovedHandler RepPointRemoved;
    public event GoodRaceHandler GoodRace;

    public event FriendStatusHandler FriendStatus;

    public event BusyHandler Busy;
    public event IncorrectComboHandler IncorrectCombo;

    public event PrivateChatReceivedHandler PrivateChatReceived;
    public event NotAFriendHandler NotAFriendReceived;

    public event ChatConnectedHandler ChatConnected;
    public event ChatDisconnectedHandler ChatDisconnected;

    public void Start()
    {
        Instance = this;
        // UDP transport; the client reports back through this object's IChatClientListener
        // methods.
        communicationClient = new ChatClient(this, ConnectionProtocol.Udp);
        if (debug)
        {
            Debug.Log("Chat instance set!");
        }
    }

    void Update()
    {
        if (communicationClient == null)
        {
            return;
        }
        if (!paused)
        {
            // Service runs every 6 fixed steps normally and every 100 while GameState reports
            // busy, after which the counter resets.
            if ((frameCount % 6 == 0 && !GameState.IsBusy()) || (frameCount % 100 == 0 && GameState.IsBusy()))
            {
                communicationClient.Service();
                frameCount = 0;
            }
        }
        
    }

    void FixedUpdate()
    {
        if (!paused)
        {
            // Counting in FixedUpdate ties the service rate to physics steps rather than rendered
            // frames.
            frameCount++;
        }
    }

    public void Connect()
    {
        // Does nothing unless logged in. The chat user id is the player id, which is the sender id
        // other clients receive.
        if (GameState.LoggedIn)
        {
            AuthenticationValues authValues = new AuthenticationValues(GameState.PlayerId.ToString());
            //uses chat settings.
            communicationClient.Connect(MultiplayerManager.chatAppID, MultiplayerManager.multiplayerVersion, authValues);
            if (debug)
            {
                Debug.Log("Connecting to chat...");
            }
        }
    }

    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        if (debug)
        {
            Debug.Log("CHAT DEBUG: " + message);
        }
    }

    public void OnDisconnected()
    {
        connected = false;
        Debug.Log("DISCONNECTED FROM CHAT!");
        if (ChatDisconnected != null)
        {
            ChatDisconnected();
        }
    }

    void OnApplicationQuit() 
    {
       Debug.Log("Quitting app");
       if (communicationClient != null)
       {
           this.TurnOff();
       }
    }

    /// <summary>
    /// Leaves the backend channel and goes offline before disconnecting; it needs a client already
    /// built by Start.
    /// </summary>
    public void TurnOff()
    {
        
        communicationClient.Unsubscribe(new String[] { "backend" });
        communicationClient.SetOnlineStatus(ChatUserStatus.Offline);
        communicationClient.Disconnect();
    }

    public void OnConnected()
    {
        Debug.Log("CONNECTED TO CHAT!");
        connected = true;
        // Registering friends is what makes OnStatusUpdate report their presence.
        communicationClient.Subscribe(new String[] { "backend" });
        communicationClient.SetOnlineStatus(ChatUserStatus.Online);
        communicationClient.AddFriends(GameState.FriendIds);
        if (ChatConnected != null)
        {
            ChatConnected();
        }
    }

    public void OnChatStateChange(ChatState state)
    {

    }

    /// <summary>
    /// Channel messages are ignored; only private messages reach ProcessMessage.
    /// </summary>
    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {

    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        ProcessMessage(sender, message, channelName, true);
    }

    //MESSAGEID:OPERATION:SENDERPLAYERID:SENDERPLAYERNAME[:DATA]
    public CommunicationPacket MessageToPacket(string message)
    {
        // The split is limited to five pieces, so colons inside the data survive, and the data is
        // then split on '|'. For example "7-AbCdEf:PRIVATE_RACE_READY:7:Name:1234" gives operation
        // PRIVATE_RACE_READY and data ["1234"]. Fewer than four pieces returns a packet whose
        // properties are all null.
        string[] pieces = message.Split(new char[] { ':' }, 5);
        if (pieces.Length < 4)
        {
            Debug.Log("Message length doesn't match: " + message);
            return new CommunicationPacket();
        }

        CommunicationPacket returnPacket = null;

        if (pieces.Length > 4)
        {
            returnPacket = new CommunicationPacket(pieces[0], pieces[1], pieces[2], pieces[3], pieces[4].Split('|'));
        }
        else
        {
            returnPacket = new CommunicationPacket(pieces[0], pieces[1], pieces[2], pieces[3]);
        }

        return returnPacket;
    }

    public void ProcessMessage(string sender, object message, string channelName, bool wasPrivate)
    {
        // Private messages this client sent are delivered back to it as well; those are skipped.
        if (sender == GameState.PlayerId.ToString() && wasPrivate)
        {
            return;
        }
        CommunicationPacket packet = MessageToPacket((string) message);
        if (wasPrivate)
        {
            // For private messages, the chat sender replaces the id written in the text.
            packet.SourcePlayerId = sender;
        }
        // A malformed message has a null id; the first is recorded, so later malformed ones are
        // dropped here.
        if (receivedMessageIds.Contains(packet.MessageId))
        {
            Debug.Log("Duplicate message discarded");
            return;
        }

        receivedMessageIds.Add(packet.MessageId);

        // Blocked senders receive the same BUSY reply as when the player is busy, and no event is
        // raised.
        if (GameState.BlockedUsers.Contains(packet.SourcePlayerId))
        {
            SendBusy(packet.SourcePlayerId);
            return;
        }

        // Race requests arriving while busy are turned away the same way; other operations still
        // go through.
        if (packet.Operation == "PRIVATE_RACE_REQUEST" && GameState.IsBusy())
        {
            SendBusy(packet.SourcePlayerId);
            return;
        }

        // Each operation raises its event only if something has subscribed; unknown or null
        // operations fall through silently.
        switch (packet.Operation)
        {
            case "PRIVATE_RACE_REQUEST":
                if (PrivateRaceRequest != null)
                {
                    PrivateRaceRequest(packet);
                }
                break;
            case "PRIVATE_RACE_READY":
                if (PrivateRaceReady != null)
                {
                    // Expects at least one data item, the value passed to SendPrivateRaceReady.
                    PrivateRaceReady(packet, packet.Data[0]);
                }
                break;
            case "PRIVATE_RACE_DENIED":
                if (PrivateRaceDenied != null)
                {
                    PrivateRaceDenied(packet);
                }
                break;
            case "PRIVATE_RACE_ACCEPTED":
                if (PrivateRaceAccepted != null)
                {
                    PrivateRaceAccepted(packet);
                }
                break;
            case "PRIVATE_RACE_CANCELLED":
                if (PrivateRaceCancelled != null)
                {
                    PrivateRaceCancelled(packet);
                }
                break;
            case "FRIEND_ADDED":
                if(FriendAdded != null)
                {
                    FriendAdded(packet);
                }
                break;
            case "GOOD_RACE":
                if (GoodRace != null)
                {
                    GoodRace(packet);
                }
                break;
            case "REP_POINT_ADDED":
                if(RepPointAdded != null)
                {
                    RepPointAdded(packet);
                }
                break;
            case "REP_POINT_REMOVED":
                if(RepPointRemoved != null)
                {
                    RepPointRemoved(packet);
                }
                break;
            case "BUSY":
                if(Busy != null)
                {
                    Busy(packet);
                }
                break;
            case "INCORRECT_COMBO":
                if(IncorrectCombo != null)
                {
                    IncorrectCombo(packet);
                }
                break;
            case "PRIVATE_CHAT":
                if(PrivateChatReceived != null)
                {
                    PrivateChatReceived(packet);
                }
                break;
            case "NOT_A_FRIEND":
                if (NotAFriendReceived != null)
                {
                    NotAFriendReceived(packet);
                }
                break;
        }
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
        if (!debug)
        {
            return;
        }
        for (int i = 0; i < channels.Length; i++)
        {
            Debug.Log("Subscribed: " + channels[i] + " : " + results[i]);
        }
    }

    public void OnUnsubscribed(string[] channels)
    {
        if (!debug)
        {
            return;
        }
        for (int i = 0; i < channels.Length; i++)
        {
            Debug.Log("Unsubscribed: " + channels[i]);
        }
    }

    public void RemoveFriend(string playerId)
    {
        GameState.RemoveFriend(playerId, true);
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        if (debug)
        {
            Debug.Log("Status change for: " + user + " to: " + status);
        }
        if (FriendStatus != null)
        {
            // isOnline is true for Online or Playing.
            bool isOnline = (status == ChatUserStatus.Online || status == ChatUserStatus.Playing) ? true : false;
            FriendStatus(user, status, isOnline);
        }
    }

    public void SendPrivateRaceRequest(string recipientPlayerId, string raceDetails)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_REQUEST", raceDetails);
        // Also puts the UI into its waiting state for this recipient.
        CommunicationUIHandler.Instance.WaitForPrivateRaceRequest(recipientPlayerId);
    }

    public void SendPrivateRaceReady(string recipientPlayerId, string pin)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_READY", pin);
    }

    public void SendPrivateRaceDenied(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_DENIED");
    }

    public void SendNotAFriend(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "NOT_A_FRIEND");
    }

    public void SendPrivateRaceAccepted(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_ACCEPTED");
    }

    public void SendPrivateRaceCancelled(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_CANCELLED");
    }

    public void SendFriendAdded(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "FRIEND_ADDED");
    }

    public void SendGoodRace(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "GOOD_RACE");
    }

    public void SendRepPointAdded(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "REP_POINT_ADDED");
    }

    public void SendRepPointRemoved(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "REP_POINT_REMOVED");
    }

    public void SendIncorrectCombo(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "INCORRECT_COMBO");
    }

    public void SendBusy(string recipientPlayerId)
    {
        if (debug)
        {
            Debug.Log("I AM BUSY");
        }
        SendCommunication(recipientPlayerId, "BUSY");
    }

    public CommunicationPacket SendChat(string recipientPlayerId, string chatMessage)
    {
        return SendCommunication(recipientPlayerId, "PRIVATE_CHAT", chatMessage);
    }

    private CommunicationPacket SendCommunication(string recipientPlayerId, string operation, string data = "")
    {
        // The id is the sender's player id plus six random characters; the receiver uses it for
        // its duplicate check.
        string messageId = GameState.PlayerId + "-" + Utility.RandomString(6);
        // Colons are removed from the racer name so it cannot shift the fields; a '|' inside data
        // splits it into several items on arrival.
        string message = messageId + ":" + operation + ":" + GameState.PlayerId + ":" + GameState.RacerName.Replace(":", string.Empty);
        // Null or empty data is left off, giving a four-field message.
        if(data != null && data != string.Empty)
        {
            message += ":" + data;
        }
        communicationClient.SendPrivateMessage(recipientPlayerId, message);
        // Returns the packet parsed from the sent text, so callers such as SendChat can show their
        // own message locally.
        return MessageToPacket(message);
    }
}

/// <summary>
/// Parsed form of one chat message; Data holds the '|'-separated items after the fourth colon.
/// </summary>
public class CommunicationPacket
{
    /// <summary>
    /// Leaves every property null, Data included; MessageToPacket returns this for malformed text.
    /// </summary>
    public CommunicationPacket()
    {

    }
    public CommunicationPacket(string messageId, string operation, string sourcePlayerId, string sourcePlayerName, string[] data = null)
    {
        // A missing data array becomes an empty one, so Data is never null on packets built here.
        if (data == null)
        {
            data = new string[] { };
        }
        Operation = operation;
        SourcePlayerId = sourcePlayerId;
        SourcePlayerName = sourcePlayerName;
        Data = data;
        MessageId = messageId;
    }

    public string Operation
    {
        get;
        set;
    }

    public string SourcePlayerId
    {
        get;
        set;
    }

    public string SourcePlayerName
    {
        get;
        set;
    }

    public string MessageId
    {
        get;
        set;
    }

    public string[] Data
    {
        get;
        set;
    }
}
