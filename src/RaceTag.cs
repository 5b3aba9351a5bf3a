using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The event tag EventMap puts on a track of the race map. It lists the track's events; a tap
/// opens the first on the RaceInfo screen, or, on the multiplayer map, the track's lobby.
/// </summary>
public class RaceTag : MonoBehaviour
{
	public UISprite highlight;
	public UISprite shadow;
	public UILabel title;
	public UILabel subtitle;

	public bool isMultiplayer;
	public Track track;
	public List<RaceEvent> events = new List<RaceEvent>();

	public void Clear()
	{
		events.Clear();
		track = null;
		highlight.gameObject.SetActive(false);
		shadow.gameObject.SetActive(true);
		title.text = string.Empty;
		subtitle.text = string.Empty;
	}

	public void AddEvent(RaceEvent raceEvent)
	{
		if (!events.Contains(raceEvent))
		{
			events.Add(raceEvent);
		}
		Refresh();
	}

	public void Refresh()
	{
		if (events.Count > 0)
		{
			title.text = RaceEvent.RaceEventTypeName(events[0].EventType);
			subtitle.text = events.Count > 1 ? events.Count + " events" : events[0].Name;
		}
		else
		{
			title.text = track != null ? track.Name : string.Empty;
			subtitle.text = isMultiplayer ? "Host a race" : string.Empty;
		}
	}

	void OnClick()
	{
		if (events.Count > 0 && !isMultiplayer)
		{
			UIController.Instance.ShowScreen("RaceInfo", true, false, true, true, false, true, true);
			UIController.Instance.raceInfoScreen.Populate(events[0]);
		}
		else if (isMultiplayer && track != null)
		{
			// The lobby lists the races of its track, so it needs the track before it opens.
			UIController.Instance.multiplayerLobby.track = track;
			UIController.Instance.ShowScreen("Multiplayer", true, false, true, true, false, false, true);
		}
	}
}
