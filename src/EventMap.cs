/*
 * Shows the race event map in either career or multiplayer mode. Reset builds the map: it hides
 * every tag slot, shows or hides the lock panels for the mode, removes locks on unlocked
 * territories, and places a RaceTag per event in a slot chosen by territory and track level. It
 * then centres the camera on the priority event and refreshes the championship labels. Switching
 * back to career is deferred: ShowCareer starts a fade and schedules a frame, and Update then
 * recolours the buttons and calls Reset. WalkChampionship completes career races in a loop until
 * the class's champion level is earned.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventMap : MonoBehaviour {
	
	public Transform mapCamera;
	
	public GameObject northLock;
	public GameObject southLock;
	public GameObject eastLock;
	public GameObject westLock;
	
	public GameObject[] northTags;
	public GameObject[] southTags;
	public GameObject[] eastTags;
	public GameObject[] westTags;
	
	public UISprite careerButtonBackground;
	public UISprite multiplayerButtonBackground;
	public UIButton careerButton;
	public UIButton multiplayerButton;
	
	public UILabel championshipTitle;
	public UILabel pointsLabel;
	public GameObject[] lockPanels;
	public GameObject raceTagPrefab;
	
	/// <summary>
	/// Set in Start; WalkChampionship goes through it to rebuild the map.
	/// </summary>
	public static EventMap Instance;
	public bool isMultiplayer;
	/// <summary>
	/// Frame number at which Update rebuilds the map; 0 or any past frame means nothing is pending.
	/// </summary>
	public long showOtherMapFrame;
	
	public GameObject bottomNote;
	public UILabel bottomNoteText;
	
	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	void Update() {
		// An exact frame match makes this run once per request.
		if (showOtherMapFrame == Time.frameCount) {
			if (isMultiplayer) {
				careerButtonBackground.color = new Color(0.28f, 0.28f, 0.28f);
				multiplayerButtonBackground.color = new Color(1f, 1f, 1f);
				
				careerButton.defaultColor = new Color(0.28f, 0.28f, 0.28f);
				multiplayerButton.defaultColor = new Color(1f, 1f, 1f);
				
				Reset();
				
			} else {	
				multiplayerButtonBackground.color = new Color(0.28f, 0.28f, 0.28f);
				careerButtonBackground.color = new Color(1f, 1f, 1f);
				
				multiplayerButton.defaultColor = new Color(0.28f, 0.28f, 0.28f);
				careerButton.defaultColor = new Color(1f, 1f, 1f);
				
				isMultiplayer = false;

				Reset();
			}

			UIController.Instance.screenLoaded = true;
		}
	}
	
	/// <summary>
	/// Does nothing if already in career mode. The rebuild waits two frames so the fade can show
	/// first.
	/// </summary>
	public void ShowCareer() {
		if (isMultiplayer) {
			isMultiplayer = false;
			
			showOtherMapFrame = Time.frameCount + 2;
			UIController.Instance.ShowFade(string.Empty);
		}
		
		
	}
	
	/// <summary>
	/// Multiplayer is handled by its own screen, not by flipping isMultiplayer here.
	/// </summary>
	public void ShowMultiplayer() {
		if (!isMultiplayer) {
			UIController.Instance.ShowScreen("Multiplayer", true, false, true, true, false, false, true);
		}
	}
	
	public void ResetProgress() {
		PlayerPrefs.DeleteAll();
		// The one-second Invoke delay runs ReloadGame by its string name, so renaming that method
		// breaks the reset.
		Invoke("ReloadGame", 1f);
	}
	
	/// <summary>
	/// Seeds the fresh profile with values and 25000 cash before loading the Loading scene.
	/// </summary>
	public void ReloadGame() {
		DataStore.SetInt("BUL", 1);
		DataStore.SetInt("FirstLoad", 0);
		GameState.AddCash(25000);
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Completes every race of the priority event as a win, applies the result and refreshes
	/// events, repeating until an event awards the champion level for the current class. Street
	/// defaults to PRO_STREET_CHAMPION.
	/// </summary>
	public void WalkChampionship() {
		
		bool endReached = false;		
	
		int raceEventsCount = 0;
	
		PlayerLevel level = PlayerLevel.PRO_STREET_CHAMPION;
	
		if (GameState.CurrentVehicle.Class == VehicleClass.ProMod) {
			level = PlayerLevel.PRO_MOD_CHAMPION;
		} else if (GameState.CurrentVehicle.Class == VehicleClass.FunnyCar) {
			level = PlayerLevel.FUNNY_CAR_CHAMPION;
		} else if (GameState.CurrentVehicle.Class == VehicleClass.TopFuel) {
			level = PlayerLevel.TOP_FUEL_CHAMPION;
		}
	
		while (raceEventsCount < 1000 && !endReached) {
	
			RaceEvent raceEvent = RaceEvent.PriorityEvent();

			Race race = raceEvent.CurrentRace();
		
		
			// raceEventsCount counts races across all events, so this inner loop adds no more
			// races once 500 have been completed.
			while (race != null && raceEventsCount < 500) {
				raceEventsCount += 1;
				raceEvent.RaceComplete(race, true, false);
			
				if (raceEvent.IsComplete()) {
					race = null;
				} else {
					race = raceEvent.CurrentRace();
				}
			
			}
		
			raceEvent.ApplyResult(true);
		
			if (raceEvent.EarnedLevel == level) {
				endReached = true;
			}
		
			// Refreshing after each result makes PriorityEvent return the next event on the
			// following pass.
			RaceEvent.RefreshEvents();

		}
		
		EventMap.Instance.Reset();
	}
	
	void OnEnable() {
		Reset();
	}
	
	/// <summary>
	/// Each slot holds at most one tag as child 0, since CreateRaceTag reuses it, so only that
	/// child is cleared.
	/// </summary>
	private void HideObjects(GameObject[] objects) {
		foreach (GameObject obj in objects) {
			obj.SetActive(false);
			
			if (obj.transform.childCount > 0) {
				obj.transform.GetChild(0).GetComponent<RaceTag>().Clear();
				obj.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the map from GameState for the current mode; OnEnable and the deferred switch in
	/// Update both call it.
	/// </summary>
	public void Reset() {
		
		bottomNote.SetActive(false);
		
		// Hide all the event objects
		HideObjects(northTags);
		HideObjects(southTags);
		HideObjects(eastTags);
		HideObjects(westTags);
		
		// Lock panels show only in career mode.
		if (isMultiplayer) {
		
			foreach (GameObject lockPanel in lockPanels) {
				lockPanel.SetActive(false);
			}
		
		} else {
		
			foreach(GameObject lockPanel in lockPanels) {
				lockPanel.SetActive(true);
			}
		}
		
		// Locks are only hidden here, never shown again.
		if (GameState.UnlockedTerritories.Contains(Territory.NORTH)) {
			northLock.SetActive(false);
		} 
		
		if (GameState.UnlockedTerritories.Contains(Territory.SOUTH)) {
			southLock.SetActive(false);
		}
		
		if (GameState.UnlockedTerritories.Contains(Territory.EAST)) {
			eastLock.SetActive(false);
		}
		
		if (GameState.UnlockedTerritories.Contains(Territory.WEST)) {
			westLock.SetActive(false);
		}
		
		if (!isMultiplayer) {
			RaceEvent.RefreshEvents();
		
			foreach(RaceEvent raceEvent in RaceEvent.CurrentEvents) {
				ShowEventTag(raceEvent.Track, raceEvent);
			}
		
			FocusEvent(RaceEvent.PriorityEvent());
		
		} else {
			
			// Every track gets a tag in multiplayer, even one with no event, so all tracks can be
			// picked.
			List<RaceEvent> events = RaceEvent.MultiplayerEvents;
			
			foreach(Track track in Tracks.List) {
				
				List<RaceEvent> trackRaces = events.FindAll(delegate(RaceEvent e) { return e.Track.Name == track.Name; });
				
				if (trackRaces.Count == 0) {
					ShowEventTag(track);
				} else {
					foreach(RaceEvent raceEvent in trackRaces) {
						ShowEventTag(raceEvent.Track, raceEvent);
					}
				}
			}

			// Passing true asks PriorityEvent for the multiplayer event to focus on.
			FocusEvent(RaceEvent.PriorityEvent(true));
		}
		
		
		UIController.Instance.ShowAward(true);
		
		// Check the championship info
		SetChampionshipInfo();
		
	}
	
	/// <summary>
	/// Picks the title and required points for the current class and fills the points label, e.g.
	/// "120 of 300". It shows an eligibility note when the player holds the class licence but not
	/// the previous championship.
	/// </summary>
	void SetChampionshipInfo() {
		int totalPoints = 0;
		
		int requiredPoints = 0;
		
		string title = "Amateur Street Championship";
		
		
		// Giant f(in) if statement ugh gross...need a better solution here
		if (GameState.CurrentVehicle.Class == VehicleClass.Street) {
			totalPoints = PlayerProgress.Instance.StreetChampionPointsEarned;	
		}
		
		if (GameState.CurrentVehicle.Class == VehicleClass.ProMod) {
			totalPoints = PlayerProgress.Instance.ProModChampionPointsEarned;	
		}
		
		if (GameState.CurrentVehicle.Class == VehicleClass.FunnyCar) {
			totalPoints = PlayerProgress.Instance.FunnyCarChampionPointsEarned;	
		}
		
		if (GameState.CurrentVehicle.Class == VehicleClass.TopFuel) {
			totalPoints = PlayerProgress.Instance.TopFuelChampionPointsEarned;	
		}
		
		// The first matching branch wins, so a Street player at or above STREET_CHAMPION gets the
		// Pro Street title even if also at or above ATP_CHAMPION.
		if (GameState.CurrentVehicle.Class == VehicleClass.Street && GameState.PlayerLevel >= PlayerLevel.STREET_CHAMPION) {
			
			title = "Pro Street Championship";
			requiredPoints = RaceEvent.POINTS_REQUIRED_PRO_STREET_CHAMPIONSHIP;
			
		} else if (GameState.CurrentVehicle.Class == VehicleClass.Street && GameState.PlayerLevel >= PlayerLevel.ATP_CHAMPION) {
			
			title = "Semi-Pro Street Championship";
			requiredPoints = RaceEvent.POINTS_REQUIRED_SEMIPRO_STREET_CHAMPIONSHIP;
			
		} else if (GameState.CurrentVehicle.Class == VehicleClass.Street) {
			
			title = "Amateur Street Championship";
			requiredPoints = RaceEvent.POINTS_REQUIRED_AMATEUR_STREET_CHAMPIONSHIP;
			
		} else if (GameState.CurrentVehicle.Class == VehicleClass.ProMod) {
			
			title = "Pro Mod Championship";
			requiredPoints = RaceEvent.POINTS_REQUIRED_PRO_MOD_CHAMPIONSHIP;
			
		} else if (GameState.CurrentVehicle.Class == VehicleClass.TopFuel) {
			
			title = "Top Fuel Championship";
			requiredPoints = RaceEvent.POINTS_REQUIRED_TOP_FUEL_CHAMPIONSHIP;
			
		} else if (GameState.CurrentVehicle.Class == VehicleClass.FunnyCar) {
			
			title = "Funny Car Championship";
			requiredPoints = RaceEvent.POINTS_REQUIRED_FUNNY_CAR_CHAMPIONSHIP;
		}
		
		// Main code
		if (GameState.CurrentVehicle.Class == VehicleClass.ProMod && GameState.PlayerLevel < PlayerLevel.PRO_STREET_CHAMPION && PlayerProgress.Instance.HasLicense(PlayerLicense.PRO_MOD)) {
			bottomNote.SetActive(true);
			bottomNoteText.text = "You are not yet eligible for the Pro Mod Championship\r\nYou must win the Pro Street Championship first!";
		}
		
		if (GameState.CurrentVehicle.Class == VehicleClass.FunnyCar && GameState.PlayerLevel < PlayerLevel.PRO_MOD_CHAMPION && PlayerProgress.Instance.HasLicense(PlayerLicense.PRO_FUNNY_CAR)) {
			bottomNote.SetActive(true);
			bottomNoteText.text = "You are not yet eligible for the Funny Car Championship\r\nYou must win the Pro Mod Championship first!";
		}
		
		if (GameState.CurrentVehicle.Class == VehicleClass.TopFuel && GameState.PlayerLevel < PlayerLevel.FUNNY_CAR_CHAMPION && PlayerProgress.Instance.HasLicense(PlayerLicense.PRO_TOP_FUEL)) {
			bottomNote.SetActive(true);
			bottomNoteText.text = "You are not yet eligible for the Top Fuel Championship\r\nYou must win the Funny Car Championship first!";
		}
		
		// A vehicle has one class, so at most one of the eligibility notes above can apply.
		championshipTitle.text = title;
		pointsLabel.text = totalPoints.ToString() + " of " + requiredPoints.ToString();
		
	}
	
	/// <summary>
	/// Highlights the event's tag and moves the map camera over it; null is ignored.
	/// </summary>
	public void FocusEvent(RaceEvent raceEvent) {
		
		if (raceEvent == null) {
			return;
		}
		
		Transform eventTransform = null;
		
		// South is the fallback for any territory not matched below.
		GameObject[] tags = southTags;
		
		if (raceEvent.Track.Territory == Territory.NORTH) {
			tags = northTags;
		} else if (raceEvent.Track.Territory == Territory.WEST) {
			tags = westTags;
		} else if (raceEvent.Track.Territory == Territory.EAST) {
			tags = eastTags;
		} else if (raceEvent.Track.Territory == Territory.SOUTH) {
			tags = southTags;
		}
		
		// Slots follow track level: 0 Street, 1 County, 2 State, 3 Pro, the same order
		// ShowEventTag uses.
		switch(raceEvent.Track.Level) {
		
			case TrackLevel.STREET:
				eventTransform = tags[0].transform;
				break;
			
			case TrackLevel.COUNTY:
				eventTransform = tags[1].transform;
				break;
			
			case TrackLevel.STATE:
				eventTransform = tags[2].transform;
				break;
			
			case TrackLevel.PRO:
				eventTransform = tags[3].transform;
				break;
		}
		
		eventTransform.GetChild(0).GetComponent<RaceTag>().highlight.gameObject.SetActive(true);
		eventTransform.GetChild(0).GetComponent<RaceTag>().shadow.gameObject.SetActive(false);
		// The camera keeps its height and sits 0.1 further along z than the tag.
		mapCamera.position = new Vector3(eventTransform.position.x, this.mapCamera.position.y, eventTransform.position.z + 0.1f);
		
	}
	
	/// <summary>
	/// Maps territory to a slot array and track level to a slot index, then fills that slot. A call
	/// without an event shows an empty tag for the track.
	/// </summary>
	private void ShowEventTag(Track track, RaceEvent raceEvent = null) {
		
		GameObject[] tags = null;
		
		if (track == null) {
			Debug.Log("TRACK IS NULL");
		}
		
		switch(track.Territory) {
		
			case Territory.NORTH:
				tags = northTags;
				break;
			
			case Territory.SOUTH:
				tags = southTags;
				break;
			
			case Territory.EAST:
				tags = eastTags;
				break;
			
			case Territory.WEST:
				tags = westTags;
				break;
			
			default:
				break;
		}
		
		switch(track.Level) {
			case TrackLevel.STREET:
				CreateRaceTag(tags[0], track, raceEvent);
				break;
			
			case TrackLevel.COUNTY:
				CreateRaceTag(tags[1], track, raceEvent);
				break;
			
			case TrackLevel.STATE:
				CreateRaceTag(tags[2], track, raceEvent);
				break;
			
			case TrackLevel.PRO:
				CreateRaceTag(tags[3], track, raceEvent);
				break;
			
			default:
				break;
		}
	}
	
	
	/// <summary>
	/// Reuses the slot's existing tag if there is one, otherwise instantiates the prefab at the
	/// slot's position.
	/// </summary>
	private void CreateRaceTag(GameObject parent, Track track, RaceEvent raceEvent) {
		
		GameObject eventIcon = null;	
	
		if (parent.transform.childCount == 0) {
			eventIcon = Instantiate(raceTagPrefab) as GameObject;
			
			
			eventIcon.transform.parent = parent.transform;
			
			eventIcon.transform.localScale = new Vector3(1, 1, 1);
			
			eventIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			eventIcon.transform.position = parent.transform.position;
			
		} else {
			eventIcon = parent.transform.GetChild(0).gameObject;
			eventIcon.SetActive(true);
		}
		
		RaceTag raceTag = eventIcon.GetComponent<RaceTag>();
		raceTag.isMultiplayer = this.isMultiplayer;
		raceTag.track = track;
		
		if (raceEvent != null) {
			raceTag.AddEvent(raceEvent);
			// 0.17 is kept only for event types not listed below; championship, division and
			// multiplayer events use 0.20 and single races 0.12.
			parent.transform.localScale = new Vector3(0.17f, 0.17f, 0.17f);

			if (raceEvent.EventType == RaceEventType.CHAMPIONSHIP_EVENT) {
					parent.transform.localScale = new Vector3(0.20f, 0.20f, 0.20f);
			} else if(raceEvent.EventType == RaceEventType.SINGLE_RACE) {
				parent.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);
			} else if (raceEvent.EventType == RaceEventType.DIVISION_EVENT) {
				
				parent.transform.localScale = new Vector3(0.20f, 0.20f, 0.20f);
				
			} else if (raceEvent.EventType == RaceEventType.MULTIPLAYER) {
				parent.transform.localScale = new Vector3(0.20f, 0.20f, 0.20f);
			}
			
		} else {
			
			// Tags without an event use the small 0.12 scale and refresh themselves from the track
			// alone.
			parent.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);
			raceTag.Refresh();
		}
		
		parent.SetActive(true);
	}
}
