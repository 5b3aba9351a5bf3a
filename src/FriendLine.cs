/*
 * One row of the friends list: SetData shows the name and picks which buttons appear from the
 * online flag, and each button passes the stored player id on to friend removal, a heads-up host
 * screen or the chat view in FriendsListScreen.
 */
using UnityEngine;

public class FriendLine : MonoBehaviour {
	
	public UILabel			nameLabel;
	public GameObject		raceButton, chatButton, memberIcon;
	
	string					friendName, playerId;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void SetData(string playerId, string name, bool isOnline)
	{
		this.friendName = name;
		this.playerId = playerId;
		nameLabel.text = name;
		
		// Racing needs the friend online and GameState.IsBusy() false; this is checked only when
		// SetData runs, which FriendsListScreen repeats whenever the busy state changes.
		raceButton.SetActive(isOnline && !GameState.IsBusy());
		chatButton.SetActive(isOnline);
		memberIcon.SetActive(false);
		
		if (!isOnline) {nameLabel.color = new Color(0.3f, 0.3f, 0.3f); }
	}
	
	public void Remove()
	{
		Debug.Log("Removing friend: " + playerId);
		GameState.RemoveFriend(playerId, true);
		FriendsListScreen.Instance.LoadFriends();
	}
	
	public void RaceNow()
	{
		UIController.Instance.hostScreen.raceType = MultiplayerRaceType.HEADS_UP;
		UIController.Instance.hostScreen.recipientPlayerId = playerId;
		UIController.Instance.hostScreen.forceHeadsUp = true;
		UIController.Instance.hostScreen.showRaceTypeOptions = true;
		FriendsListScreen.Instance.CloseScreen();
		UIController.Instance.ShowScreen("Host");
	}
	
	public void ChatNow()
	{
		Debug.Log("Chatting with: " + playerId + "(" + friendName + ")");
		FriendsListScreen.Instance.ShowChat(playerId, friendName);
	}
}
