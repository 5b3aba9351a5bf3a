/*
 * Turns events raised by CommunicationHandler into UI: popup messages, yes/no prompts, a queued
 * notification banner, and a retry loop for joining a private race by PIN. Update subscribes to
 * the handler once its singleton exists. Each frame it then shows at most one queued notification
 * per 2 seconds and runs the join retry through the public fields tryJoining, tryCount and
 * joinSuccessful. Race requests and chats from non-friends open yes/no boxes whose button
 * delegates call back into this component to answer the sender and close the box. GameState.Busy
 * and NotBusy bracket a race request exchange, and while busy no notifications are queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommunicationUIHandler : MonoBehaviour {
	private CommunicationHandler handler;
	private int previousFriendCount;
	/// <summary>
	/// Time.time when the banner was last shown or last deferred; Update waits until 2 seconds have
	/// passed since this before showing the next one.
	/// </summary>
	private float notificationShownTime;
	private List<string> notificationQueue = new List<string>();
	/// <summary>
	/// The request most recently received by Handler_PrivateRaceRequest; PrivateRaceAccepted
	/// replies to its sender.
	/// </summary>
	private CommunicationPacket currentPacket;

	public float notificationDelay = 3f;

	/// <summary>
	/// Set only by the first instance to run Start; later instances leave it unchanged.
	/// </summary>
	public static CommunicationUIHandler Instance;
	/// <summary>
	/// Join retry state, armed by Handler_PrivateRaceReady, advanced by JoinPrivate and reset by
	/// Update.
	/// </summary>
	public bool joinSuccessful;
	public bool tryJoining;
	public int tryCount;

	void Start() {
		if(Instance == null)
			Instance = this;
	}

	void Update() {
		// The null check on handler means the subscriptions happen once, on the first frame where
		// CommunicationHandler.Instance exists; events raised before that frame reach nothing
		// here.
		if(handler == null && CommunicationHandler.Instance != null) {
			handler = CommunicationHandler.Instance;
			handler.PrivateRaceAccepted += Handler_PrivateRaceAccepted;
			handler.PrivateRaceCancelled += Handler_PrivateRaceCancelled;
			handler.PrivateRaceDenied += Handler_PrivateRaceDenied;
			handler.PrivateRaceReady += Handler_PrivateRaceReady;
			handler.PrivateRaceRequest += Handler_PrivateRaceRequest;
			handler.RepPointAdded += Handler_RepPointAdded;
			handler.GoodRace += Handler_GoodRace;
			handler.RepPointRemoved += Handler_RepPointRemoved;
			handler.FriendStatus += Handler_FriendStatus;
			handler.Busy += Handler_Busy;
			handler.IncorrectCombo += Handler_IncorrectCombo;
			handler.PrivateChatReceived += Handler_PrivateChatReceived;
			handler.NotAFriendReceived += Handler_NotAFriendReceived;

			// Starts the friend count check, which reschedules itself every 5 seconds.
			Invoke("ShowFriendCount", 5f);
		}
		
		// If it is busy or notifications are off, NextNotification is not called, so the item
		// stays queued while the timer restarts and it is shown later. Because the header is only
		// hidden on a later pass with an empty queue, each shown notification stays up for at
		// least 2 seconds.
		if(Time.time - notificationShownTime > 2f) {
			if(notificationQueue.Count > 0) {
				if(!GameState.IsBusy() && GameState.EnableNotifications) {
					UIController.Instance.notificationHeader.SetActive(true);
					UIController.Instance.notificationLabel.text = NextNotification();
				}
				notificationShownTime = Time.time;
			}
			
			else if(UIController.Instance.notificationHeader.activeInHierarchy)
				UIController.Instance.notificationHeader.SetActive(false);
		}
		
		// Clearing tryJoining after scheduling keeps only one JoinPrivate pending. A failed
		// JoinPrivate sets tryJoining again, which gives one attempt about every second, up to 15.
		if(tryJoining && tryCount < 15 && !joinSuccessful) {
			
			Invoke("JoinPrivate", 1f);
			
			tryJoining = false;
		}

		else if(!joinSuccessful && tryCount >= 15) {
			// The 15th failed attempt resets the state and reports failure once.
			tryJoining = false;
			tryCount = 0;
			UIController.Instance.PopMessage("Could not join race.");
		}

		else if(joinSuccessful) {
			// Success returns all three fields to idle, so none of these branches fires again
			// until the next PrivateRaceReady.
			tryJoining = false;
			tryCount = 0;
			joinSuccessful = false;
		}
	}

	private void Handler_NotAFriendReceived(CommunicationPacket packet) {
		UIController.Instance.PopMessage(packet.SourcePlayerName + "[FFFFFF] does not have you as a friend, so they can't receive a chat from you.");
	}

	/// <summary>
	/// Chats from friends are stored directly. From a non-friend, a busy player auto-replies busy
	/// and the message is dropped; otherwise the player is asked whether to add the sender.
	/// </summary>
	void Handler_PrivateChatReceived (CommunicationPacket packet) {
		if(!GameState.HasFriend(packet.SourcePlayerId)) {
			if(GameState.IsBusy())
			{
				CommunicationHandler.Instance.SendBusy(packet.SourcePlayerId);
			}
			else
			{
				string Message = packet.SourcePlayerName + "[FFFFFF] wants to chat. Do you want to add them to your friends list so they can chat with you?";
				EventDelegate notAFriendDelegate = new EventDelegate();
				// The lambdas capture packet, so each button answers the sender of this particular
				// chat.
				notAFriendDelegate.Set(GetComponent<CommunicationUIHandler>(),() => {
					SendNotFriend(packet);
				});
				EventDelegate addFriendAndChatDelegate = new EventDelegate();
				addFriendAndChatDelegate.Set(GetComponent<CommunicationUIHandler>(),() => {
					AddFriendAndChat(packet);
				});
				UIController.Instance.ShowYesNoBox("Add Them", "No Thanks", addFriendAndChatDelegate, notAFriendDelegate, null, Message);
			}
		}
		else {
			AddChat(packet);
		}
	}

	/// <summary>
	/// Closes the prompt, adds the sender as a friend both locally and on the communication client,
	/// and stores the message before opening the friends screen on that sender's chat.
	/// </summary>
	void AddFriendAndChat(CommunicationPacket packet) {
		UIController.Instance.yesNoBox.SetActive(false);
		GameState.AddFriend(packet.SourcePlayerId, packet.SourcePlayerName, true);
		CommunicationHandler.Instance.communicationClient.AddFriends(new string[] {packet.SourcePlayerId + ""});
		AddChat(packet);
		FriendsListScreen.Instance.OpenScreen();
		FriendsListScreen.Instance.ShowChat(packet.SourcePlayerId, packet.SourcePlayerName);
	}

	void SendNotFriend(CommunicationPacket packet) {
		CommunicationHandler.Instance.SendNotAFriend(packet.SourcePlayerId);
		UIController.Instance.yesNoBox.SetActive(false);
	}

	/// <summary>
	/// Refreshes the chat view only if it is currently showing this sender. The banner is queued
	/// only when the friends screen is closed and the player is not busy.
	/// </summary>
	void AddChat(CommunicationPacket packet) {
		GameState.AddChatMessage(packet.SourcePlayerId, packet);
		if(FriendsListScreen.Instance.currentChatPlayerId == packet.SourcePlayerId)
			FriendsListScreen.Instance.RepopulateChat();
		if(!FriendsListScreen.Instance.open && !GameState.IsBusy())
			AddNotification(packet.SourcePlayerName + " has sent you a message.");
	}

	/// <summary>
	/// The Contains checks keep FriendsOnline free of duplicates. The friends list is reloaded on
	/// every status event, even when nothing changed.
	/// </summary>
	private void Handler_FriendStatus(string playerId, int status, bool isOnline) {
		if(!GameState.FriendsOnline.Contains(playerId) && isOnline)
			GameState.FriendsOnline.Add (playerId);
		else if(GameState.FriendsOnline.Contains(playerId) && !isOnline)
			GameState.FriendsOnline.Remove(playerId);
		FriendsListScreen.Instance.LoadFriends();
	}

	public void AddNotification(string notification) {
		// Items are discarded, not deferred, while notifications are disabled or the player is
		// busy.
		if(GameState.EnableNotifications && !GameState.IsBusy()) notificationQueue.Add(notification);
	}

	/// <summary>
	/// First-in, first-out. Returns an empty string on an empty queue.
	/// </summary>
	public string NextNotification() {
		if(notificationQueue.Count == 0) return string.Empty;
		string notification = notificationQueue[0];
		notificationQueue.Remove(notification);
		return notification;
	}

	private void Handler_RepPointRemoved (CommunicationPacket packet) {
		GameState.RemoveRep(1); 
		AddNotification(packet.SourcePlayerName + " has taken away 1 rep point!");
	}
	private void Handler_GoodRace (CommunicationPacket packet) {
		AddNotification(packet.SourcePlayerName + " says good race!");
	}
	private void Handler_RepPointAdded (CommunicationPacket packet) {
		GameState.AddRep(1);
		AddNotification(packet.SourcePlayerName + " has given you 1 rep point!");
	}
	/// <summary>
	/// The other player is busy, so our request cannot proceed and our own busy state ends.
	/// </summary>
	private void Handler_Busy (CommunicationPacket packet) {
		UIController.Instance.PopMessage(packet.SourcePlayerName + "[FFFFFF] is currently busy.");
		GameState.NotBusy();
	}
	private void Handler_IncorrectCombo (CommunicationPacket packet) {
		UIController.Instance.PopMessage(packet.SourcePlayerName + "[FFFFFF] doesn't have the right combo for this race.");
	}
	/// <summary>
	/// Marks the player busy until they accept, deny or block. Data must hold at least seven
	/// entries; index 6 is turned into readable text by Utility.FriendlyRaceType. The box has three
	/// buttons: accept, deny and block.
	/// </summary>
	private void Handler_PrivateRaceRequest (CommunicationPacket packet) {
		GameState.Busy();
		currentPacket = packet;
		
		string message = string.Empty;
		Debug.Log(packet.Data.Length);
		message = packet.SourcePlayerName + "[FFFFFF] wants to race for " + packet.Data[0] + "!\n";
		message = message + "They are running " + packet.Data[1] + " on " + packet.Data[2] + ".\n\n" + 
			" Race Details: " + packet.Data[4] + " mile / " + packet.Data[3] + " tree / " + Utility.FriendlyRaceType(packet.Data[6]) + " race / " + packet.Data[5];
		
		Debug.Log(message);
		
		EventDelegate denyDelegate = new EventDelegate();
		denyDelegate.Set(GetComponent<CommunicationUIHandler>(),() => {
			PrivateRaceDenied(packet);
		});
		EventDelegate acceptDelegate = new EventDelegate();
		acceptDelegate.Set(GetComponent<CommunicationUIHandler>(),() => {
			PrivateRaceAccepted(packet);
		});
		EventDelegate blockDelegate = new EventDelegate();
        blockDelegate.Set(GetComponent<CommunicationUIHandler>(), () => {
            BlockUser(packet);
		});
		UIController.Instance.ShowYesNoBox("Race!", "No Thanks", acceptDelegate, denyDelegate, blockDelegate, message);
	
	}
	
	/// <summary>
	/// Stores the PIN where MultiplayerManager.JoinRaceByPIN reads it and arms the retry loop from
	/// zero; Update makes the actual attempts.
	/// </summary>
	private void Handler_PrivateRaceReady (CommunicationPacket packet, string pin) {
		Debug.Log("Private race is ready! Join with password: " + pin);
		MultiplayerManager.Instance.raceToJoinPIN = pin;
		
		tryJoining = true;
		tryCount = 0;
		joinSuccessful = false;
	}

	/// <summary>
	/// Makes a single join attempt. On failure it re-arms tryJoining so Update schedules the next
	/// attempt, and tryCount counts every attempt.
	/// </summary>
	void JoinPrivate() {
		joinSuccessful = MultiplayerManager.Instance.JoinRaceByPIN();
		tryJoining = !joinSuccessful;
		tryCount++;
	}
	
	/// <summary>
	/// Our outgoing request was refused, so the wait box from WaitForPrivateRaceRequest closes and
	/// the busy state ends.
	/// </summary>
	private void Handler_PrivateRaceDenied (CommunicationPacket packet) {
		if(CommunicationHandler.Instance.debug)
			Debug.Log("Private race request was denied.");

		UIController.Instance.waitBox.SetActive(false);
		UIController.Instance.PopMessage(packet.SourcePlayerName + "[FFFFFF] doesn't want to race right now.");
		GameState.NotBusy();
	}
	
	/// <summary>
	/// The requester withdrew, so the incoming request prompt is hidden. The message appears only
	/// when notifications are enabled.
	/// </summary>
	private void Handler_PrivateRaceCancelled (CommunicationPacket packet) {
		UIController.Instance.HideYesNoBox();
		if(GameState.EnableNotifications) UIController.Instance.PopMessage(packet.SourcePlayerName + "[FFFFFF] cancelled the request");
		GameState.NotBusy();
	}
	
	/// <summary>
	/// Our request was accepted, so this side hosts the race for the accepting player.
	/// </summary>
	private void Handler_PrivateRaceAccepted (CommunicationPacket packet) {
		UIController.Instance.hostScreen.HostNow(packet.SourcePlayerId);
		
	}
	
	/// <summary>
	/// Used after sending a race request. It shows a wait box whose cancel button withdraws the
	/// request, and it marks the player busy until the request is cancelled, denied or answered as
	/// busy.
	/// </summary>
	public void WaitForPrivateRaceRequest(string recipientPlayerId) {
		EventDelegate cancelDelegate = new EventDelegate();
		cancelDelegate.Set(GetComponent<CommunicationUIHandler>(),() =>  {
			CancelCurrentRaceRequest(recipientPlayerId);
		});
		UIController.Instance.ShowWaitBox(cancelDelegate);
		GameState.Busy();
	}
	
	public void CancelCurrentRaceRequest(string recipientPlayerId) {
		UIController.Instance.waitBox.SetActive(false);
		CommunicationHandler.Instance.SendPrivateRaceCancelled(recipientPlayerId);
		GameState.NotBusy();
	}
	
	/// <summary>
	/// Queues a message only when the online count differs from the last check. For example, going
	/// from 0 to 2 queues "You have 2 friends online." previousFriendCount starts at 0, so having
	/// no friends online at the first check queues nothing.
	/// </summary>
	private void ShowFriendCount() {
		if(GameState.FriendsOnline.Count != previousFriendCount) {
			if(GameState.FriendsOnline.Count == 1) AddNotification("You have " + GameState.FriendsOnline.Count + " friend online.");
			else if(GameState.FriendsOnline.Count > 1) AddNotification("You have " + GameState.FriendsOnline.Count + " friends online.");
			else AddNotification("No friends are online.");
			previousFriendCount = GameState.FriendsOnline.Count;
		}
		Invoke("ShowFriendCount", 5f);
	}
	
	private void PrivateRaceAccepted(CommunicationPacket packet) {
		if(CommunicationHandler.Instance.debug)
			Debug.Log ("I accepted the race.");
		// Replies to the sender held in currentPacket, not to the packet argument.
		CommunicationHandler.Instance.SendPrivateRaceAccepted(currentPacket.SourcePlayerId);
		UIController.Instance.yesNoBox.SetActive(false);
		UIController.Instance.PopInfo("Waiting for other racer...");
	}

	/// <summary>
	/// Adds the sender to GameState.BlockedUsers, answers them with a denial, clears busy and
	/// closes the prompt.
	/// </summary>
	public void BlockUser(CommunicationPacket packet) {
		GameState.BlockedUsers.Add(packet.SourcePlayerId);
		CommunicationHandler.Instance.SendPrivateRaceDenied(packet.SourcePlayerId);
		GameState.NotBusy();
		UIController.Instance.yesNoBox.SetActive(false);
		UIController.Instance.PopMessage("User blocked for this game session. They will receive a message that you are busy if they contact you again.");
	}

	public void PrivateRaceDenied(CommunicationPacket packet) {
		if(CommunicationHandler.Instance.debug) {
			Debug.Log("I denied the race.");
			Debug.Log ("Player I denied: " + packet.SourcePlayerId);
		}
		CommunicationHandler.Instance.SendPrivateRaceDenied(packet.SourcePlayerId);
		UIController.Instance.yesNoBox.SetActive(false);
		GameState.NotBusy();
	}
}
