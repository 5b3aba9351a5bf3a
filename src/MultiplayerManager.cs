/*
 * Runs two-player drag races over Photon: it connects, creates or joins a two-seat room whose
 * custom properties describe the race, reads the lobby room list back into MultiplayerRace
 * objects, and relays in-race events by RPC. A host goes CreateRace → DialInComplete → CreateRoom,
 * and a joiner goes JoinRace → DialInComplete or JoinRoom; bracket races stop at the dial-in
 * screen first. Photon then calls OnJoinedRoom, which picks the lane, broadcasts the dial-in,
 * vehicle string and player id, and starts the race. The opponent's vehicle string arrives in
 * ReceiveVehicle and waits in networkCarStyle until HaveNetworkCar applies it to networkCar. State
 * is shared through the static Instance, GameState.currentRace and the fields isHost,
 * opponentPlayerId and currentRoomOptions, so isHost must be set before DialInComplete runs.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using ClassLibraryMAD;
using System;
using System.Collections.Generic;
using System.Globalization;

using ExitGames.Client.Photon.Chat;

public class MultiplayerManager : Photon.MonoBehaviour
{
    public static string chatAppID = "YOUR_CHAT_APP_ID";

    /// <summary>
    /// Opponent's car in the scene; the purge, throttle, RPM and burnout handlers skip their action
    /// while it is null.
    /// </summary>
    public MobileCarControllerProxy networkCar;
    /// <summary>
    /// Pipe-separated vehicle string received from the opponent; DialInComplete and JoinRace clear
    /// it and HaveNetworkCar parses it.
    /// </summary>
    public string networkCarStyle =  string.Empty;
    /// <summary>
    /// Set when a player connects, then overwritten in HaveNetworkCar with the other player's name
    /// or "Guest".
    /// </summary>
    public string networkPlayerName = string.Empty;
    /// <summary>
    /// Assigned in Start; the rest of the code reaches the manager through it, so calls made before
    /// Start find it unset.
    /// </summary>
    public static MultiplayerManager Instance;
    //The version number of the game that must match the online version.
    public static string multiplayerVersion = "25.00";
    /// <summary>
    /// Compared in JoinRaceByPIN against the "password" property of each listed room.
    /// </summary>
    public string raceToJoinPIN = string.Empty;

    public static ChatClient chatClient;

    public MultiplayerRace currentRace;
    /// <summary>
    /// Holds the room name from OnJoinedRoom until LeaveRace resets it to null.
    /// </summary>
    public string currentRoom;
    public bool requestWaiting;
    /// <summary>
    /// True only after CreateRace, and JoinRace sets it back to false; it decides lane choice,
    /// raceId generation and whether DialInComplete creates or joins a room.
    /// </summary>
    public bool isHost;
    /// <summary>
    /// Built by DialInComplete when hosting; if the client was still in a room, OnJoinedLobby later
    /// creates the room from these options and then clears them.
    /// </summary>
    public RoomOptions currentRoomOptions;
    /// <summary>
    /// Set to true by HaveNetworkCar.
    /// </summary>
    public bool hadNetworkedCar;
    /// <summary>
    /// Invited opponent's id from CreateRace; OnJoinedRoom uses it only when it is neither null nor
    /// "0", and clears it otherwise.
    /// </summary>
    private string opponentPlayerId;

    public void Start()
    {
        Instance = this;
        Debug.Log("Current send rate: " + PhotonNetwork.sendRate);
    }

    //Connect to the Photon service.
    public void Connect()
    {
        // With auto-join on, connecting leads to OnJoinedLobby, which loads the race list and
        // creates any room that is still pending.
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.ConnectUsingSettings(multiplayerVersion);
    }

    #region NetworkCallbacks

    public virtual void OnConnectedToMaster()
    {
    }

    public virtual void OnConnectedToPhoton()
    {
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
    }

    public virtual void OnConnectionFail(DisconnectCause cause)
    {
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        networkPlayerName = player.name;
    }

    public void OnPhotonCreateRoomFailed()
    {
        UIController.Instance.PopMessage("Could not create race right now. Please try back - sorry!", true);
    }

    public void OnPhotonJoinRoomFailed()
    {
        UIController.Instance.PopMessage("Could not join that race. It was either already full, or the host gave up.", true);
        UIController.Instance.HideWaiting();
        // Any exception from reloading the list, such as one from a null
        // MultiplayerScreen.Instance, is swallowed so the failure message still stands.
        try
        {
            MultiplayerScreen.Instance.LoadRaces();
        }
        catch { }
    }

    public void OnJoinedRoom()
    {
        // Runs for host and joiner alike once Photon has placed this client in the room.
        UIController.Instance.enterDialIn.SetActive(false);
        currentRoom = PhotonNetwork.room.name;
        // The host wrote this property from race.hostLane in DialInComplete; the cast assumes it
        // was stored as an int.
        int hostLane = (int)PhotonNetwork.room.customProperties["lane"];

        if (isHost) UIController.Instance.ShowWaiting(false);

        if (isHost)
        {
            Debug.Log("I am the host.");
        }
        else
        {
            // The joiner is the second player, so the room is hidden and closed so that it no
            // longer appears in GetRaces and no one else can join.
            PhotonNetwork.room.visible = false;
            PhotonNetwork.room.open = false;
        }

        //The joining player takes the opposite lane.
        int lane = (isHost) ? hostLane : (hostLane == 0) ? 1 : 0;

        // Bracket and index races show dials; for index races the dial is the fixed value set in
        // DialInComplete, for example 10.5 for INDEX1050.
        if (((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.BRACKET 
            || ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX1050
            || ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX590
            || ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX890)
        {
            //Set the dial-in to all other clients.
            Instance.SetDialIn(GameState.CurrentVehicle.dialIn);
            UIController.Instance.dialLabel.SetActive(true);
            // Lane 0 uses the left label and lane 1 the right one; a dial of 10.5 displays as
            // "10.500".
            if (lane == 0)
            {
                UIController.Instance.leftDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
            }
            else
            {
                UIController.Instance.rightDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
            }
        }
        else
        {
            UIController.Instance.dialLabel.SetActive(false);
        }

        //Send instructions to other clients to load the car with network features, and set all of the data from the setup.
        Instance.SendVehicle(PhotonNetwork.playerName + "|" + GameState.CurrentVehicle.dialIn + "|" + GameState.CurrentVehicle.Serialized());
        // Sends this client's own GameState.PlayerId; the receiver stores it as its race's
        // opponentPlayerId. The vehicle string sent just before is "name|dial|serialized vehicle",
        // and HaveNetworkCar reads field 1 as the dial.
        Instance.SetOpponentPlayerId(GameState.PlayerId);
        UIController.Instance.StartRace(lane, false);
        // Only a host that created the race for a specific invited player sends the ready notice
        // with the race PIN; clearing the id otherwise keeps a later race from resending it.
        if (isHost && opponentPlayerId != null && opponentPlayerId != "0")
        {
            CommunicationHandler.Instance.SendPrivateRaceReady(opponentPlayerId, ((MultiplayerRace)GameState.currentRace).password);
            UIController.Instance.HideWaitBox();
        }
        else
        {
            opponentPlayerId = null;
        }
    }

    public virtual void OnJoinedLobby()
    {
        //If the Lobby menu is initialized, be sure the lobby races are loaded.
        if (MultiplayerScreen.Instance != null)
        {
            // Invoke calls LoadRaces on this component by name after a one-second delay.
            Invoke("LoadRaces", 1f);   
        }
        // The racer name is set before any room is created, so other players see it.
        PhotonNetwork.playerName = GameState.RacerName;
        if(currentRoomOptions != null)
        {
            PhotonNetwork.CreateRoom(null, currentRoomOptions, null);
        }
        // Cleared so the pending room is created once, not on every later lobby join.
        currentRoomOptions = null;
    }

    #endregion

    //Called from the Lobby selection.
    public void LoadRaces()
    {
        MultiplayerScreen.Instance.LoadRaces();
    }

    //Called from the Lobby - Create race menu.
    public void CreateRace(MultiplayerRace race, string playerId)
    {
        // Host path: this stores the race and its track, marks this client as host, then opens the
        // dial-in screen for bracket races or calls DialInComplete at once with a fixed index
        // dial; all other types use a dial of 0.
        GameState.currentEvent = null;
        GameState.currentRace = race;
        GameState.CurrentTrack = race.trackScene;
        // Null or "0" for an open race; OnJoinedRoom only notifies a real id.
        opponentPlayerId = playerId;
        isHost = true;

        if (race.multiplayerRaceType == MultiplayerRaceType.BRACKET)
        {
            UIController.Instance.enterDialIn.SetActive(true);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX1050)
        {
            DialInComplete(10.5f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX590)
        {
            DialInComplete(5.9f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX890)
        {
            DialInComplete(8.9f);
        }
        else
        {
            DialInComplete(0);
        }
    }

    //Called from the Dial In screen.
    public void DialInComplete(float value)
    {
        //Reset the network car style.
        networkCarStyle = string.Empty;

        // Shared by host and joiner after the dial is known; the host builds and creates a room,
        // and the joiner joins the room named in race.name.
        MultiplayerRace race = (MultiplayerRace)GameState.currentRace;
        Debug.Log("Tree type in mm: " + race.treeType);

        // Only the host makes a new raceId; it is published as the "raceId" room property and
        // GetRaces reads it back.
        if (isHost) race.raceId = int.Parse(Utility.RandomString(6));

        // Same lane rule as OnJoinedRoom: with hostLane 0 the host races in lane 0 and the joiner
        // in lane 1.
        int myLane = (isHost) ? race.hostLane : (race.hostLane == 0) ? 1 : 0;

        // The dial goes into the timing slot for this client's lane and is saved on the vehicle,
        // so a bracket dial persists with the car.
        UIController.Instance.timing.dialIn[myLane] = value;
        GameState.CurrentVehicle.dialIn = value;
        GameState.CurrentVehicle.Save();
        //If the player is joining the race
        if (!isHost)
        {
            UIController.Instance.PopInfo("Joining race...");
            PhotonNetwork.JoinRoom(race.name);
        }
        //If the player is creating the race
        else
        {
            UIController.Instance.PopInfo("Creating race...");

            //Create the room options from the Multiplayer Race object.
            currentRoomOptions = new RoomOptions();

            // A non-empty password shorter than 10 characters is replaced by a fresh 6-character
            // PIN, while one of 10 or more characters is kept; JoinRace treats passwords longer
            // than 6 characters as invitation races.
            if (race.password != null && race.password != string.Empty && race.password.Length < 10)
            {
                string pin = string.Empty;
                bool isValid = false;

                // The loop redraws until no room in the client's current lobby list carries the
                // same PIN, so uniqueness holds only against rooms known at this moment.
                while (!isValid)
                {
                    pin = Utility.RandomString(6);
                    isValid = true;

                    foreach (RoomInfo info in PhotonNetwork.GetRoomList()) {
                        string password = (string)info.customProperties["password"];
                        if (password == pin)
                        {
                            isValid = false;
                        }
                    }
                }

                race.password = pin;
            }

            // The team name is appended in parentheses, so racer "Racer" on team "Blue" appears as
            // "Racer (Blue)".
            string team = string.Empty;
            if (GameState.TeamName != null && GameState.TeamName != string.Empty)
            {
                team = " (" + GameState.TeamName + ")";
            }

            // GetRaces reads these values back with hard casts, so each type written here (int,
            // float, string, bool) must match the cast there. Color goes out as invariant-culture
            // "r,g,b" so decimal commas cannot break the split.
            currentRoomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable() {  { "racerName", GameState.RacerName + team }, { "password", race.password }, 
                                                                                                    { "type", (int)race.multiplayerRaceType }, { "wager", race.payout }, 
                                                                                                    { "powerAdder", GameState.CurrentVehicle.PowerAdderString }, 
                                                                                                    { "tires", GameState.CurrentVehicle.tires }, { "dial", value }, 
                                                                                                    { "treeType", (int)race.treeType }, { "lane", race.hostLane }, { "isMember", (int)GameState.MemberLevel },
                { "color", GameState.CurrentVehicle.color.r.ToString(CultureInfo.InvariantCulture) + "," + GameState.CurrentVehicle.color.g.ToString(CultureInfo.InvariantCulture) + "," + GameState.CurrentVehicle.color.b.ToString(CultureInfo.InvariantCulture)},
                { "wheelieBars", GameState.CurrentVehicle.hasWheelieBar },{ "location", race.locationID },{ "distance", race.DistanceInFeet() },
                { "tireType", race.tireType }, { "comboType", race.comboType }, { "blockType", race.blockType }, { "playerId", GameState.PlayerId }, { "raceId", race.raceId }, { "playerRep", GameState.Rep },
                { "playerXP", GameState.XP}, {"territory", (int)GameState.HomeTerritory}, { "opponentTeam", GameState.TeamName },
                { "opponentTeamRestriction", race.opponentTeamRestriction },{ "vehicleClass", Utility.VehicleClassName(GameState.CurrentVehicle.Class, GameState.CurrentVehicle.isPrestige) }, 
                { "vehicleClassRestriction", race.vehicleClassRestriction }, { "playerBlock", GameState.CurrentVehicle.BlockType() },
                { "trackScene", race.trackScene }};

            // Two seats, host and one opponent; GetRaces also lists only rooms holding exactly one
            // player.
            currentRoomOptions.maxPlayers = 2;
            // Only keys named here reach lobby clients through RoomInfo, and GetRaces reads every
            // one of them.
            currentRoomOptions.customRoomPropertiesForLobby = new string[] { "racerName", "password", "type", "wager", "powerAdder", "tires", "dial", "treeType", "lane", "isMember", "location", "color",
            "wheelieBars", "distance", "tireType", "comboType", "blockType", "playerId", "raceId", "playerRep", "playerXP", "territory", "opponentTeam", "opponentTeamRestriction", "vehicleClass", "vehicleClassRestriction", "playerBlock", "trackScene"};

            // While still in a room, leaving defers creation to OnJoinedLobby through
            // currentRoomOptions; otherwise the room is created at once.
            if (PhotonNetwork.inRoom) {
                PhotonNetwork.LeaveRoom();
            } else {
                PhotonNetwork.CreateRoom(null, currentRoomOptions, null);
            }
        }
    }

    /// <summary>
    /// Builds the list of joinable races from Photon's cached lobby room list as it stands when
    /// called. It first leaves any room and joins the lobby only when asked; that join completes
    /// later, so this call still uses the current list.
    /// </summary>
    public MultiplayerRace[] GetRaces(bool joinLobby = false)
    {
        Debug.Log("Getting races");
        MultiplayerRace[] races = new MultiplayerRace[0];

        if (PhotonNetwork.inRoom) PhotonNetwork.LeaveRoom();

        if (!PhotonNetwork.insideLobby && joinLobby) {
            Debug.Log("Wasn't in the lobby");
            PhotonNetwork.JoinLobby();
        } 

        foreach (RoomInfo info in PhotonNetwork.GetRoomList()) {
            // Open rooms with one player are hosts still waiting for an opponent.
            if (info.open && info.playerCount == 1)
            {
                //The name of the Multiplayer Race is the name given by the game creator.
                string racerName = (string)info.customProperties["racerName"];

                //Get properties that are common to all race types
                string password = (string)info.customProperties["password"];
                // These keys are always written by DialInComplete; a room missing one makes the
                // cast throw, because unboxing null to a value type fails.
                MultiplayerRaceType type = (MultiplayerRaceType)info.customProperties["type"];
                int wager = (int)info.customProperties["wager"];
                string powerAdder = (string)info.customProperties["powerAdder"];
                string tires = (string)info.customProperties["tires"];
                float dial = (float)info.customProperties["dial"];
                TreeType treeType = (TreeType)info.customProperties["treeType"];
                int lane = (int)info.customProperties["lane"];
                int distanceInFeet = (int)info.customProperties["distance"];
                int comboType = (int)info.customProperties["comboType"];
                int tireType = (int)info.customProperties["tireType"];
                int blockType = (int)info.customProperties["blockType"];
                int playerBlock = (int)info.customProperties["playerBlock"];
                int playerRep = (int)info.customProperties["playerRep"];
                int playerXP = (int)info.customProperties["playerXP"];
                string opponentTeam = (string)info.customProperties["opponentTeam"];
                string opponentTeamRestriction = (string)info.customProperties["opponentTeamRestriction"];
                string vehicleClass = (string)info.customProperties["vehicleClass"];
                string vehicleClassRestriction = (string)info.customProperties["vehicleClassRestriction"];
                string trackScene = (string)info.customProperties["trackScene"];

                // Optional keys get defaults: player and race id 0, location 1 and no wheelie
                // bars.
                int playerId = 0;
                int raceId = 0;
                Territory territory = (Territory)(int) info.customProperties["territory"];
                bool wheelieBars = false;

                int location = 1;
                if (info.customProperties["location"] != null)
                {
                    location = (int)info.customProperties["location"];
                }
				
				if(info.customProperties["wheelieBars"] != null) wheelieBars = (bool)info.customProperties["wheelieBars"];
                if (info.customProperties["playerId"] != null)
                {
                    playerId = (int)info.customProperties["playerId"];
                }

                if (info.customProperties["raceId"] != null)
                {
                    // Parsing the text form accepts the raceId whether it was stored as an int or
                    // as a string.
                    raceId = int.Parse(info.customProperties["raceId"].ToString());
                }

                MultiplayerRace race = new MultiplayerRace(racerName, dial, wager, powerAdder, tires, type, password, treeType, lane, tireType, comboType, blockType, playerRep);
                race.SetDistanceInFeet(distanceInFeet);
                race.locationID = location;
                race.opponentPlayerId = playerId;
                race.raceId = raceId;
                race.opponentXP = playerXP;
                race.opponentTerritory = territory;
                race.opponentBlockType = playerBlock;
                race.trackScene = trackScene;
                race.opponentTeam = opponentTeam;
                race.opponentTeamRestriction = opponentTeamRestriction;
                race.vehicleClass = vehicleClass;
                race.vehicleClassRestriction = vehicleClassRestriction;

                // If the host is a saved friend under a different name, the friend entry is
                // re-added under the current name and saved; a null Key means no friend was found.
                if (race.opponentPlayerId != 0)
                {
                    KeyValuePair<string, string> friend = GameState.FindFriendById(race.opponentPlayerId.ToString());
                    if (friend.Key != null && friend.Value != race.opponentName)
                    {
                        GameState.AddFriend(race.opponentPlayerId.ToString(), race.opponentName, false);
                        GameState.SaveFriends();
                    }
                }

                race.hostedByMember = (int)info.customProperties["isMember"];
                try
                {
                    // Rebuilds the host's "r,g,b" colour; for example "1,0.5,0" becomes Color(1,
                    // 0.5, 0).
                    string colorString = (string)info.customProperties["color"];
                    if (colorString != null)
                    {
                        string[] colors = colorString.Split(',');
                        race.opponentColor = new Color(float.Parse(colors[0], CultureInfo.InvariantCulture), float.Parse(colors[1], CultureInfo.InvariantCulture), float.Parse(colors[2], CultureInfo.InvariantCulture));
                    }
                } catch (UnityException) { }

                // The room name is kept as the race name because JoinRace passes it to
                // PhotonNetwork.JoinRoom.
                race.name = info.name;

                races = Utility.AddToMultiplayerRaceArray(race, races);
            }
        }

        return races;
    }

    public bool JoinRaceByPIN()
    {
        Debug.Log("JoinRaceByPIN: " + raceToJoinPIN);
        bool foundPIN = false;
        // Passing true leaves any room and joins the lobby if needed before the list is read.
        MultiplayerRace[] races = Instance.GetRaces(true);
        foreach (MultiplayerRace race in races)
        {
            // Empty passwords never match, so open races cannot be joined by PIN.
            if (race.password != null && race.password != string.Empty && race.password == raceToJoinPIN)
            {
                foundPIN = true;

                // Joining is refused only when both cash and its gold equivalent fall short; with
                // a payout of 500 and 300 cash, the gold cost of 500 is compared to the gold held.
                if (race.payout > GameState.Cash && Utility.CashCostToGoldCost(race.payout) > GameState.Gold)
                {
                    UIController.Instance.BuyGold("You don't have enough cash for that wager. You can buy gold to continue.");
                }
                else
                {
                    Instance.JoinRace(race);
                }
            }
        }

        // True whenever a PIN matched, even if the wager check stopped the join.
        return foundPIN;
    }

    //Join the specified Multiplayer Race
    public void JoinRace(MultiplayerRace race)
    {
		// Leaving first also rejoins the lobby and clears the displayed cars.
		if (PhotonNetwork.inRoom) 
            LeaveRace ();

        //Reset the network car style.
        networkCarStyle = string.Empty;

        // Cleared before DialInComplete can run, so it joins the room instead of creating one.
        isHost = false;
        // The message lists only combo and tire requirements, and each line is added only when the
        // race sets a nonzero type that the current car lacks.
        if (!race.CurrentCarValidForRace())
        {
            string reqs = "Your car isn't configured for this race. This race requires you to have the following: \n";
            if (race.comboType != 0 && race.comboType != GameState.CurrentVehicle.ComboType())
            {
                reqs += race.RequiredCombo() + "\n";
            }
            if (race.tireType != 0 && race.tireType != GameState.CurrentVehicle.TireType())
            {
                reqs += race.RequiredTire() + "\n";
            }
            
            UIController.Instance.PopMessage(reqs, true);
            // Only non-PIN passwords longer than 6 characters notify the host of the wrong combo
            // and mark the player not busy.
            if (race.password != null && race.password.Length > 6)
            {
                CommunicationHandler.Instance.SendIncorrectCombo(race.opponentPlayerId.ToString());
                GameState.NotBusy();
           }
            return;
        }
        
        // The race becomes the current one only after validation passes, so a rejected race leaves
        // GameState untouched.
        GameState.currentEvent = null;
        GameState.currentRace = race;
        GameState.CurrentTrack = race.trackScene;

        //If the player needs to dial-in, enter the screen to enter a dial. Otherwise, join the game.
        if (race.multiplayerRaceType == MultiplayerRaceType.BRACKET)
        {
            UIController.Instance.enterDialIn.SetActive(true);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX1050)
        {
            DialInComplete(10.5f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX590)
        {
            DialInComplete(5.9f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX890)
        {
            DialInComplete(8.9f);
        }
        else
        {
            // Non-dial races join directly without DialInComplete, so the stored dial and saved
            // vehicle keep their values.
            UIController.Instance.PopInfo("Joining race...");
            PhotonNetwork.JoinRoom(race.name);
        }
    }

    //Leave the current room
    public void LeaveRace()
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        //If we're supposed to be in a lobby, join that lobby.
        if (!PhotonNetwork.insideLobby)
        {
            // Rejoining the lobby keeps the room list current for the next GetRaces call.
            PhotonNetwork.JoinLobby();
        }

        currentRoom = null;
        UIController.Instance.ClearCars();
    }

    //Called when the client needs to load a car that has network abilities.
    public void HaveNetworkCar()
    {
        // Parses networkCarStyle field by field: 1 dial, 2 colour, 3 supercharger flag, 6 wheelie
        // bar, 7 tires, 8 combo text, 9 to 13 hood, wheels, spoiler, zoomies and side exit, and 14
        // block. Fields after that are read only when the string is long enough, so shorter
        // strings still apply.
        Instance.hadNetworkedCar = true;
        string combo = string.Empty;
        float dial = 0;

        //We're going to cheat our way through the typical loading screen UI at this point and just apply the car style here.
        try
        {
            // The opponent car's physics is switched off: its Rigidbody is made kinematic and any
            // Axles component is disabled, so the car is not simulated locally.
            if (networkCar != null)
            {
                string[] style = networkCarStyle.Split('|');

                //Apply properties from the network car data.
                networkCar.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                //Check to see if the Axles component exists
                Axles axles = networkCar.gameObject.GetComponent<Axles>();
                if (axles != null)
                {
                    axles.enabled = false;
                }

                ApplyVehicleStyle sceneStyleScript = networkCar.gameObject.GetComponent<ApplyVehicleStyle>();
                if (sceneStyleScript != null && style.Length > 5)
                {
                    Style localStyle = new Style();
                    localStyle.HasWheelieBar = Boolean.Parse(style[6]);
                    string[] mainColor = style[2].Split(',');
                    localStyle.Color = new Color(float.Parse(mainColor[0], CultureInfo.InvariantCulture), float.Parse(mainColor[1], CultureInfo.InvariantCulture), float.Parse(mainColor[2], CultureInfo.InvariantCulture));
                    // Tire text is compared in upper case, so "Full Slicks" matches.
                    if (style[7].ToUpper() == "FULL SLICKS")
                    {
                        localStyle.hasSlicks = true;
                    }
                    // With more than 11 fields, explicit hood, wheels and spoiler are used;
                    // otherwise the hood follows the supercharger flag and the spoiler is "Stock".
                    if (style.Length > 11)
                    {
                        localStyle.Hood = style[9];
                        localStyle.Wheels = style[10];
                        localStyle.Spoiler = style[11];
                        localStyle.HasZoomies = bool.Parse(style[12]);
                        localStyle.HasSideExit = bool.Parse(style[13]);
                    }
                    else
                    {
                        //Force the hood and spoiler to this vehicle.
                        localStyle.Wheels = null;
                        if (bool.Parse(style[3]))
                        {
                            localStyle.Hood = "Supercharger";
                        }
                        else
                        {
                            localStyle.Hood = null;
                        }
                        localStyle.Spoiler = "Stock";
                    }

                    // Each length test requires the index to exist; for example, at least 16
                    // fields are needed to read index 15.
                    if (style.Length >= 16)
                    {
                        localStyle.HasParachutes = Boolean.Parse(style[15]);
                    }

                    if (style.Length >= 18)
                    {
                        localStyle.HasDoublePurge = Boolean.Parse(style[17]);
                    }

                    if (style.Length >= 19)
                    {
                        localStyle.HasSingleWheelieBar = Boolean.Parse(style[18]);
                    }

                    if (style.Length >= 20)
                    {
                        localStyle.wrapData = style[19];
                    }

                    if(style.Length >= 21)
                    {
                        localStyle.HasBlackWheels = Boolean.Parse(style[20]);
                        sceneStyleScript.isBlackWheels = Boolean.Parse(style[20]);
                    }

                    if(style.Length >= 22)
                    {
                        localStyle.isMatte = bool.Parse(style[21]);
                    }

                    if(style.Length >= 23)
                    {
                        localStyle.isExtraGloss = bool.Parse(style[22]);
                    }

                    // An empty colour name means none, and the matching flag stays unset.
                    if (style.Length >= 24 && style[23] != null && style[23] != string.Empty)
                    {
                        localStyle.hasBeadLocks = true;
                        localStyle.beadLockColor = Utility.GetColorFromName(style[23]);
                    }

                    if (style.Length >= 25 && style[24] != null && style[24] != string.Empty)
                    {
                        localStyle.hasColoredFronts = true;
                        localStyle.frontWheelColor = Utility.GetColorFromName(style[24]);
                    }

                    if (style.Length >= 26 && style[25] != null && style[25] != string.Empty)
                    {
                        localStyle.hasColoredRears = true;
                        localStyle.rearWheelColor = Utility.GetColorFromName(style[25]);
                    }

                    if(style.Length >= 27 && style[26] != null)
                    {
                        localStyle.newWheels = style[26];
                    }
                    
                    // The alternative material is chosen before the accessories are applied.
                    sceneStyleScript.useAlternativeMaterial = true;
                    sceneStyleScript.SetAccessories(localStyle);
                    networkCar.doublePurge = localStyle.HasDoublePurge;

                    //Describe the opponent's combination.
                    string block = "Big Block";
                    // Block code "1" gives "Small Block" and anything else "Big Block"; for
                    // example, fields 8 "Blown" and 7 "Full Slicks" make "Blown Small Block on
                    // Full Slicks".
                    if (style[14] == "1")
                    {
                        block = "Small Block";
                    }
                    combo = style[8] + " " + block + " on " + style[7];
                    // If parsing fails, TryParse leaves the dial at 0, and the dial line below is
                    // then omitted.
                    float.TryParse(style[1], out dial);
                }
                else
                {
                    Debug.Log("Network style was null");
                }
            }
            else
            {
                Debug.Log("Network car was null when trying to set style");
            }

        }
        catch (UnityException e)
        {
            Debug.Log("Could not set network style: " + e.Message);
        }

        //Set the text of who we're racing.
        if (PhotonNetwork.otherPlayers.Length >= 1 && PhotonNetwork.otherPlayers[0].name != string.Empty)
        {
            // Uses the first other player's name, or "Guest" when there is none or it is empty.
            networkPlayerName = PhotonNetwork.otherPlayers[0].name;
        }
        else
        {
            networkPlayerName = "Guest";
        }

        string vsText = "Now racing: " + networkPlayerName;
        if (combo != string.Empty)
        {
            vsText += "\r\n" + combo;
            GameState.currentRace.opponentComboString = combo;
            // The opponent class comes from substrings of the car's object name, tested in order,
            // and the first match wins; any other name counts as "Street".
            if (networkCar.gameObject.name.ToUpper().Contains("TF_"))
            {
                GameState.currentRace.opponentClass = "Top Fuel";
            }
            else if (networkCar.gameObject.name.ToUpper().Contains("FUNNYCAR"))
            {
                GameState.currentRace.opponentClass = "Funny Car";
            }
            else if (networkCar.gameObject.name.ToUpper().Contains("PROMOD"))
            {
                GameState.currentRace.opponentClass = "Pro Mod";
            }
            else
            {
                GameState.currentRace.opponentClass = "Street";
            }
        }

        // The dial is shown only when it parsed above zero and the timing is in bracket mode.
        if (dial > 0 && RaceTiming.Instance.isBracket)
        {
            vsText += "\r\nDial: " + dial.ToString();
        }

        UIController.Instance.PopMessage(vsText, true);
    }

    #region send messages

    public void SetBaseDelay(float baseDelay)
    {
        // The base delay is buffered like the dial-in, so a player who joins later still receives
        // it.
        photonView.RPC("ReceiveBaseDelay", PhotonTargets.OthersBuffered, baseDelay);
    }

    public void SetDialIn(float dialIn)
    {
        // With OthersBuffered, Photon keeps the call in the room and replays it to players who
        // join later, so the dial reaches the opponent whether they join before or after it was
        // sent.
        photonView.RPC("ReceiveDialIn", PhotonTargets.OthersBuffered, dialIn);
    }

    public void SetOpponentPlayerId(int opponentPlayerId)
    {
        photonView.RPC("ReceiveOpponentPlayerId", PhotonTargets.OthersBuffered, opponentPlayerId);
    }

    public void RunComplete(int laneIndex, Timeslip timeslip)
    {
        Debug.Log(timeslip.Serialize());
        // These per-run messages are not buffered and reach only players already in the room.
        photonView.RPC("ReceiveRunComplete", PhotonTargets.Others, laneIndex, timeslip.Serialize());
    }

    //forced ints here to try to make the data sync issues go away.
    public void UpdateStatus(TreeStatus treeStatus, RunStage runStage, Timeslip timeslip, int laneIndex)
    {
        // The timeslip travels as its serialized string and ReceiveUpdate rebuilds it with new
        // Timeslip(string); the enum ints are cast back there.
        photonView.RPC("ReceiveUpdate", PhotonTargets.Others, (int)treeStatus, (int)runStage, timeslip.Serialize(), laneIndex);
    }

    public void SignalLeaveRace()
    {
        photonView.RPC("ReceiveLeaveRace", PhotonTargets.Others);
    }

    public void PurgeOn()
    {
        photonView.RPC("ReceivePurgeOn", PhotonTargets.Others);
    }

    public void PurgeOff()
    {
        photonView.RPC("ReceivePurgeOff", PhotonTargets.Others);
    }

    public void PullParachutes()
    {
        photonView.RPC("ReceivePullParachutes", PhotonTargets.Others);
    }

    public void SendRep()
    {
        // The receiving client adds 1 rep to its own GameState.
        photonView.RPC("ReceiveRep", PhotonTargets.Others);
    }

    public void SendRPM(int rpm)
    {
        photonView.RPC("ReceiveRPM", PhotonTargets.Others, rpm);
    }

    public void SendBurnoutState(int state)
    {
        photonView.RPC("ReceiveBurnoutState", PhotonTargets.Others, state);
    }

    public void SendThrottle(bool full)
    {
        photonView.RPC("ReceiveThrottle", PhotonTargets.Others, full);
    }

    public void SendRedlighted(int laneIndex)
    {
        photonView.RPC("ReceiveRedlighted", PhotonTargets.Others, laneIndex);
    }

    public void SendVehicle(string vehicle)
    {
        // Buffered so a late joiner still gets the "name|dial|serialized" string that
        // HaveNetworkCar parses.
        photonView.RPC("ReceiveVehicle", PhotonTargets.OthersBuffered, vehicle);
    }

    [PunRPC]
    void ReceiveVehicle(string vehicle)
    {
        // Only stored here; the car is not styled until HaveNetworkCar runs.
        networkCarStyle = vehicle;
    }

    [PunRPC]
    void ReceiveRep()
    {
        GameState.AddRep(1);
    }

    [PunRPC]
    void ReceivePullParachutes()
    {
        networkCar.PullParachutes();
    }

    [PunRPC]
    void ReceivePurgeOn()
    {
        if (networkCar != null)
        {
            networkCar.Purge(true);
        }
    }

    [PunRPC]
    void ReceivePurgeOff()
    {
        if (networkCar != null)
        {
            networkCar.Purge(false);
        }
    }

    [PunRPC]
    void ReceiveLeaveRace()
    {
    }

    [PunRPC]
    void ReceiveThrottle(bool full)
    {
        if (networkCar != null)
        {
            networkCar.SetThrottle(full);
        }
    }

    [PunRPC]
    void ReceiveRPM(int rpm)
    {
        if (networkCar != null)
        {
            networkCar.SetRPM(rpm);
        }
    }

    [PunRPC]
    void ReceiveOpponentPlayerId(int opponentPlayerId)
    {
        // The id is stored only when the current race is a multiplayer race.
        if(GameState.currentRace is MultiplayerRace)
        {
            ((MultiplayerRace)GameState.currentRace).opponentPlayerId = opponentPlayerId;
        }
    }

    [PunRPC]
    void ReceiveBurnoutState(int state)
    {
        if (networkCar != null)
        {
            networkCar.SetBurnout(state);
        }
    }

    [PunRPC]
    void ReceiveRunComplete(int laneIndex, string timeslip)
    {
        // The lane index tells RaceTiming whose run finished.
        RaceTiming.Instance.MultiplayerRunComplete(laneIndex, new Timeslip(timeslip));
    }

    [PunRPC]
    void ReceiveBaseDelay(float baseDelay)
    {
        // Overwrites the local base delay with the sender's value.
        RaceTiming.Instance.baseDelay = baseDelay;
    }

    [PunRPC]
    void ReceiveDialIn(float dialIn)
    {
        RaceTiming.Instance.SetOpponentDialIn(dialIn);
    }

    [PunRPC]
    void ReceiveRedlighted(int laneIndex)
    {
        RaceTiming.Instance.MultiplayerRedlight(laneIndex);
    }

    [PunRPC]
    void ReceiveUpdate(int treeStatus, int runStage, string timeslip, int laneIndex)
    {
        RaceTiming.Instance.MultiplayerUpdate((TreeStatus) treeStatus, (RunStage) runStage, new Timeslip(timeslip), laneIndex);
        // When the countdown stage arrives, the opponent's purge is stopped and locked out.
        if (runStage == (int)RunStage.COUNTDOWN)
        {
            if (networkCar != null)
            {
                networkCar.Purge(false);
                networkCar.disablePurge = true;
            }
        }
    }
    #endregion
}
