/*
 * Lists joinable races for one track. OnEnable sets the header and buttons and calls Refresh,
 * which reads the races from MultiplayerManager into GameState. LoadRaces then rebuilds one
 * MultiplayerRaceLine per qualifying race in the grid. BackToMapDelayed shows a fade and sets
 * goBackFrame two frames ahead, and Update runs BackToMap when that frame arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lobby : MonoBehaviour
{
    public MultiplayerRaceType raceType;
    public GameObject raceLineTemplate;
    public GameObject[] currentRaces = new GameObject[0];
    public GameObject hostButton;
    public GameObject refreshButton;

    public string nameValue;
    public bool showHostRace = true;
	public bool showRefresh = true;

    public UIGrid grid;

    public UILabel name;
    public UILabel raceCount;

    public UIDraggablePanel scrollPanel;

    public LobbyType lobbyType = LobbyType.MULTIPLAYER;
    public long goBackFrame;

    /// <summary>
    /// Resolved when the component is constructed, as the track named "South4".
    /// </summary>
    public Track track = Tracks.List.Find(t => t.Name == "South4");

	private void Update()
	{
		if(goBackFrame == Time.frameCount)
		{
			BackToMap();
		}
	}

	private void Start()
	{
	}

    public void Refresh()
    {
        GameState.MultiplayerRaces = MultiplayerManager.Instance.GetRaces(false);
        LoadRaces();
    }

    private void HandleRacesLoaded()
    {
        LoadRaces();
    }

	private void OnEnable()
	{
        name.text = nameValue;
        hostButton.SetActive(showHostRace);
        refreshButton.SetActive(showRefresh);
        Refresh();
	}

	public void BackToMapDelayed()
	{
		UIController.Instance.ShowFade("Loading races");
		goBackFrame = Time.frameCount + 2;
	}
	
	public void BackToMap()
	{
		this.gameObject.SetActive(false);
        UIController.Instance.background.SetActive(false);
        UIController.Instance.ShowScreenSimple("EventMap", true);
	}
	
    void LoadRaces()
    {
        Debug.Log("Looks like the races were loaded");
        ClearOldRaces();
	
        // The grid and panel are hidden while the rows are rebuilt, then re-enabled, repositioned
        // and scrolled back to the start.
        scrollPanel.gameObject.SetActive(false);
        grid.gameObject.SetActive(false);
        List<Race> racesToShow = new List<Race>();

        // Only MULTIPLAYER lobbies gather races, taking the first race of each multiplayer event
        // on this track. Other lobby types get an empty list.
        if (lobbyType == LobbyType.MULTIPLAYER)
        {
            foreach (RaceEvent e in RaceEvent.MultiplayerEvents)
            {
                if (e.Track.Name == track.Name)
                {
                    racesToShow.Add(e.Races[0]);
                }
            }
        }
	    
        foreach (Race race in racesToShow)
        {
            if (race != null)
            {
                Debug.Log(race.GetType());
                // Races that aren't exactly MultiplayerRace always pass. A MultiplayerRace passes
                // only if its type matches raceType and its password is null or empty.
                if (race.GetType() != typeof (MultiplayerRace) 
                    || (race is MultiplayerRace && ((MultiplayerRace)race).multiplayerRaceType == raceType)) 
                {
                    if (race is MultiplayerRace)
                    {
                        MultiplayerRace multiplayerRace = (MultiplayerRace)race;
                        bool showRace = true;
                        if (multiplayerRace.password == null || multiplayerRace.password == string.Empty)
                        {
                            if (showRace)
                            {
                                AddRace(race);
                            }
                        }
                    }
                    else
	                {
                       AddRace(race);
	                }
                }
            }
        }
        grid.gameObject.SetActive(true);
        scrollPanel.gameObject.SetActive(true);
        grid.repositionNow = true;
        grid.Reposition();
        scrollPanel.ResetPosition();
        // Counts the rows actually added, not the races gathered.
        raceCount.text = currentRaces.Length.ToString() + " races";
    }

    public void JoinPrivate()
    {
        UIController.Instance.EnterPIN();
    }

    public void HostRace()
    {
        // Clears recipientPlayerId before opening the Host screen.
        UIController.Instance.hostScreen.recipientPlayerId = null;
        UIController.Instance.ShowScreen("Host", true, false, true, true, false, true, true);
    }

    void ClearOldRaces()
    {
        foreach (GameObject raceLine in currentRaces)
        {
            Destroy(raceLine);
        }
        currentRaces = new GameObject[0];
    }


    void AddRace(Race race)
    {
        GameObject newRaceLineObject = (GameObject)GameObject.Instantiate(raceLineTemplate);
        MultiplayerRaceLine newRaceLine = newRaceLineObject.GetComponent<MultiplayerRaceLine>();
        newRaceLine.Populate(race);
        newRaceLineObject.transform.parent = grid.transform;
        newRaceLineObject.transform.localScale = new Vector3(1, 1, 1);
        newRaceLineObject.transform.localPosition = Vector3.zero;

        // AddToGameObjectArray's result replaces currentRaces, so the array grows by one per row.
        currentRaces = Utility.AddToGameObjectArray(newRaceLineObject, currentRaces);
    }

    public enum LobbyType
    {
        MULTIPLAYER,
        QUICK
    }
}
