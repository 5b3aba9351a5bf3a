/*
 * Runs a slide-out panel that holds the friends list, a chat view and a few named sub-screens.
 * Update eases the panel toward targetPosition, hooks chat connect and disconnect events to
 * LoadFriends once CommunicationHandler exists, and rebuilds the list when the busy state changes.
 * LoadFriends creates one FriendLine per entry in GameState.FriendsWithStatus under the grid, and
 * those rows call back through the static Instance. The chat view builds bubbles from
 * GameState.GetChat for currentChatPlayerId and lays them out after a short delay, while SendChat
 * runs text through the BadWord filters before sending.
 */
using UnityEngine;
using System.Collections.Generic;
using Crosstales.BadWord;

public class FriendsListScreen : MonoBehaviour {
	
	CommunicationHandler	handler;
	public Transform		screen;
	public UIDraggablePanel	friendsPanel;
	public UIGrid			grid;
	public GameObject		loadingPanel, friendSlider, chatPanel, chatConversationPanel, closeButton, chatBubble;
	public Transform 		tabArrow;
	public GameObject[]		screens;
	public UILabel			title;
	public UITextList		conversation;
	
	public float 			closeX					= 260;
	public float 			openX					= -260;
	public float 			targetPosition			= 0;
	public float			damping 				= 1.0f;
	public GameObject		friendLine;
	/// <summary>
	/// Set in Start, so it stays null until this component's Start has run; FriendLine calls
	/// through it.
	/// </summary>
	public static 			FriendsListScreen 		Instance;
	
	/// <summary>
	/// Rows made by the last LoadFriends; ClearOldFriends destroys them before each rebuild so rows
	/// are not duplicated.
	/// </summary>
	public GameObject[]		currentFriends			= new GameObject[0];
	public string			currentChatPlayerId		= string.Empty;
	public bool				justLoaded;
	public UILabel			chatContent;
	public GameObject		sendButton;
	public GameObject		refreshButton, backButton, onOffButton;
	public UILabel			onOffLabel;
	public UIButton			onOffBackground;
	public bool				open;
	/// <summary>
	/// Last seen value of GameState.IsBusy(); when it changes, Update calls Refresh so row race
	/// buttons match.
	/// </summary>
	public bool				wasBusy;
	public UILabel			loadingLabel;
	public ManagerMask		BadwordManager 	= ManagerMask.BadWord;
	public ManagerMask		DomainManager   = ManagerMask.Domain;
	public ManagerMask		CapsManager 	= ManagerMask.Capitalization;
	public ManagerMask		PuncManager 	= ManagerMask.Punctuation;
	public List<string>		Sources			= new List<string> ();
	
	public bool				shouldReposition;
	
	/// <summary>
	/// Counts Settings taps in a row; the third opens code entry, and any other navigation or
	/// closing resets it.
	/// </summary>
	public int				settingsTapCount;
	
	void Start()
	{
		Instance = this;
	}
	
	void Enable()
	{
	}
	
	#region ScreenStuff
	
	void HideAll()
	{
		foreach (GameObject screen in screens)
		{
			screen.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hides every sub-screen, then shows any whose GameObject name matches ignoring case, so
	/// "Friends" matches "FRIENDS"; if none match, all stay hidden.
	/// </summary>
	void ShowScreen(string name)
	{
		HideAll();
		foreach (GameObject screen in screens)
		{
			if (screen.name.ToUpper() == name.ToUpper())
			{
				screen.SetActive(true);
			}
		}
	}
	
	public void ShowSettings()
	{
		ShowScreen("Settings");
		settingsTapCount++;
		if (settingsTapCount == 3)
		{
			settingsTapCount = 0;
			UIController.Instance.EnterCode();
		}
	}
	
	public void ShowLeaderboard()
	{
		settingsTapCount = 0;
		ShowScreen("Leaderboard");
	}
	
	public void ShowChat()
	{
		settingsTapCount = 0;
		ShowScreen("Friends");
	}
	
	public void ShowDI()
	{
		settingsTapCount = 0;
		ShowScreen("DragIllustrated");
	}
	
	public void ShowSS()
	{
		settingsTapCount = 0;
		ShowScreen("SpeedSociety");
	}
	#endregion
	
	
	void Update()
	{
		// Subscribes just once, on the first frame the handler exists, since handler stays set
		// afterwards.
		if (handler == null && CommunicationHandler.Instance != null) {handler = CommunicationHandler.Instance; handler.ChatConnected += Handler_ChatConnected; handler.ChatDisconnected += Handler_ChatDisconnected;}
		// Each frame moves the fraction damping of the remaining gap and stops within 10 units;
		// with damping 1.0 Lerp returns the target, so it jumps there at once.
		if (Mathf.Abs(screen.localPosition.x - targetPosition) > 10)
		{
			screen.localPosition = new Vector3 (Mathf.Lerp(screen.localPosition.x, targetPosition, damping), screen.localPosition.y, screen.localPosition.z);
		}
		
		// Layout runs 0.1 s after the rows are added and again 0.1 s later through
		// RepositionAgain.
		if (shouldReposition)
		{
			Invoke("Reposition", 0.1f);
			shouldReposition = false;
		}
		
		if (wasBusy != GameState.IsBusy()) {Refresh(); wasBusy = GameState.IsBusy();}
	}
	
	void Handler_ChatDisconnected ()
	{
		LoadFriends();
	}
	
	void Handler_ChatConnected ()
	{
		LoadFriends();
	}
	
	void Reposition()
	{
		grid.repositionNow = true;
		friendsPanel.ResetPosition();
		Invoke("RepositionAgain", 0.1f);
	}
	
	void RepositionAgain()
	{
		friendsPanel.ResetPosition();
		grid.repositionNow = true;
	}
	
	/// <summary>
	/// The message is set first so it is still shown if the method returns early while not
	/// connected.
	/// </summary>
	public void LoadFriends()
	{
		if (!GameState.LoggedIn)
		{
			loadingLabel.text = "You're not logged in!\n\nGo to Settings and login or create an account to enable friends list and chat.";
		}
		else if (GameState.EnableChat)
		{
			loadingLabel.text = "Loading...";
		}
		else
		{
			loadingLabel.text = "You have chat disabled. Tap the red \"OFF\" button above to turn it back on.";
		}
		
		if (CommunicationHandler.Instance == null || !CommunicationHandler.Instance.connected)
		{
			loadingPanel.SetActive(true);
			grid.gameObject.SetActive(false);
			return;
		}
		else
		{
			grid.gameObject.SetActive(true);
			loadingPanel.SetActive(false);
		}
		
		ClearOldFriends();
		
		// Each key is (player id, display name) and the value is the online flag, in the order
		// FriendLine.SetData takes them.
		foreach (KeyValuePair<KeyValuePair<string, string>, bool> friend in GameState.FriendsWithStatus)
		{
			GameObject line = Instantiate(friendLine) as GameObject;
			line.transform.parent = grid.transform;
			line.transform.localScale = new Vector3(1,1,1);
			line.transform.localPosition = Vector3.zero;
			line.GetComponent<FriendLine>().SetData(friend.Key.Key, friend.Key.Value, friend.Value);
			currentFriends = Utility.AddToGameObjectArray(line, currentFriends);
		}
		
		// With no friends the grid is hidden again and the panel explains how to add friends,
		// replacing the earlier message.
		if (GameState.FriendsWithStatus.Count == 0)
		{
			loadingPanel.SetActive(true);
			grid.gameObject.SetActive(false);
			loadingLabel.text = "To add friends, race them, and then tap the Add Friend button after the race.";
		}
		
		friendsPanel.ResetPosition();
		shouldReposition = true;
	}
	
	public void Refresh()
	{
		LoadFriends();
	}
	
	/// <summary>
	/// Snaps the panel closed, then sets the target to openX so Update slides it in; the arrow is
	/// set to -90 and turned 180, ending at 90 degrees.
	/// </summary>
	public void OpenScreen()
	{
		LoadFriends();
		CloseImmediate();
		tabArrow.transform.rotation = Quaternion.Euler(0, 0, -90);
		gameObject.SetActive(true);
		targetPosition = openX;
		justLoaded = true;
		open = true;
		tabArrow.Rotate(0,0,180);
		if (GameState.EnableChat)
		{
			onOffLabel.text = "ON";
			onOffBackground.defaultColor = Color.green;
		}
		else
		{
			onOffLabel.text = "OFF";
			onOffBackground.defaultColor = Color.red;
			onOffBackground.hover = Color.red;
			onOffBackground.disabledColor = Color.red;
			onOffBackground.enabled = false;
			onOffBackground.enabled = true;
		}
	}
	
	/// <summary>
	/// Unlike CloseImmediate it only changes the target, so Update animates the slide out.
	/// </summary>
	public void CloseScreen()
	{
		settingsTapCount = 0;
		tabArrow.transform.rotation = Quaternion.Euler(0,0,0);
		gameObject.SetActive(true);
		targetPosition = closeX;
		open = false;
	}
	
	public void CloseImmediate()
	{
		settingsTapCount = 0;
		tabArrow.transform.rotation = Quaternion.Euler(0,0,0);
		targetPosition = closeX;
		screen.localPosition = new Vector3 (closeX, screen.localPosition.y, screen.localPosition.z);
		open = false;
	}
	
	void ClearOldFriends()
	{
		foreach (GameObject friend in currentFriends)
		{
			Destroy(friend);
		}
		currentFriends = new GameObject[0];
	}
	
	public void ShowChat(string playerId, string name)
	{
		tabArrow.transform.rotation = Quaternion.Euler(0, 0, -90);
		friendSlider.SetActive(false);
		chatPanel.SetActive(true);
		title.text = name;
		closeButton.SetActive(false);
		currentChatPlayerId = playerId;
		RepopulateChat();
		refreshButton.SetActive(false);
		onOffButton.SetActive(false);
		backButton.SetActive(true);
	}
	
	public void ShowFriends()
	{
		title.text = "Friends List";
		friendSlider.SetActive(true);
		chatPanel.SetActive(false);
		closeButton.SetActive(true);
		currentChatPlayerId = "0";
		refreshButton.SetActive(true);
		onOffButton.SetActive(true);
		backButton.SetActive(false);
	}
	
	/// <summary>
	/// Stacks bubbles downward in child order, each one the previous bubble's background height
	/// lower; sent bubbles sit at x -150, received at -250. With heights 40 and 60, y runs 0, -40,
	/// -100.
	/// </summary>
	public void RearrangeChat()
	{
		Transform lastTransform = null;
		
	   foreach (Transform child in chatConversationPanel.transform)
		{
			bool sent = child.GetComponent<ChatBubble>().sent;
			
			if (lastTransform != null) 
			{
				UISprite lastBg = lastTransform.gameObject.GetComponent<ChatBubble>().background;
				child.localPosition = new Vector3(sent?-150:-250, lastTransform.localPosition.y - lastBg.height, 0);
			}
			else
			{
				child.localPosition = new Vector3(sent?-150:-250, 0.0f, 0.0f);
			}
			
			lastTransform = child;
		}
		
		chatConversationPanel.GetComponent<UIDraggablePanel>().ResetPosition();
	}
	
	/// <summary>
	/// Destroy waits until the end of the frame, so old bubbles are still children here;
	/// RearrangeChat runs 0.1 s later, after they are gone.
	/// </summary>
	public void RepopulateChat()
	{
		List<KeyValuePair<string, CommunicationPacket>> thisChat = GameState.GetChat(currentChatPlayerId);
		foreach (Transform child in chatConversationPanel.transform)
		{
			Destroy(child.gameObject);
		}
		
		foreach (KeyValuePair<string, CommunicationPacket> packet in thisChat)
		{
			GameObject bubble = Instantiate(chatBubble) as GameObject;
			// A bubble counts as sent when the packet's source id equals the local player id; its
			// text is the packet's first data item.
			bubble.GetComponent<ChatBubble>().Instantiate(packet.Value.Data[0], packet.Value.SourcePlayerId == GameState.PlayerId.ToString()?true:false);
			bubble.transform.parent = chatConversationPanel.transform;
			bubble.transform.localScale = new Vector3 (1,1,1);
		}
		
		Invoke("RearrangeChat", 0.1f);
	}
	
	public void SendChat()
	{
		// Blank input and the placeholder "Type here..." in any letter case are ignored.
		if (chatContent.text.Trim() == string.Empty || chatContent.text.ToUpper() == "TYPE HERE...") {return;}
		
		List<string> wordsFound = MultiManager.GetAll(chatContent.text.Trim(), this.BadwordManager | this.DomainManager | this.CapsManager | this.PuncManager, this.Sources.ToArray());
		
		
		// Any match from the filters blocks the whole message, and nothing is sent.
		if (wordsFound.Count > 0) 
		{
			UIController.Instance.PopMessage("Please do not use badwords in chat!", true);
		}
		else
		{
			// The packet that SendChat returns is stored in GameState, which is where
			// RepopulateChat reads the message from.
			GameState.AddChatMessage(currentChatPlayerId, CommunicationHandler.Instance.SendChat(currentChatPlayerId, chatContent.text));
			Debug.Log(GameState.GetChat(currentChatPlayerId).Count);
			chatContent.text = string.Empty;
			RepopulateChat();
		}
	}
	
	public void ToggleChat()
	{
		if (GameState.EnableChat)
		{
			TurnChatOff();
		}
		else
		{
			TurnChatOn();
		}
	}
	
	public void TurnChatOff()
	{
		onOffLabel.text = "OFF";
		onOffBackground.defaultColor = Color.red;
		onOffBackground.hover = Color.red;
		GameState.EnableChat = false;
		CommunicationHandler.Instance.TurnOff();
	}
	
	public void TurnChatOn()
	{
		onOffLabel.text = "ON";
		onOffBackground.defaultColor = Color.green;
		onOffBackground.hover = Color.green;
		GameState.EnableChat = true;
		CommunicationHandler.Instance.Connect();
	}
}
