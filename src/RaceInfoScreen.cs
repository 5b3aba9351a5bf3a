using UnityEngine;

/// <summary>
/// The RaceInfo screen: one career event with its next race. RaceNow makes the event the current
/// one (GameState.currentEvent), which DisplayResults then scores, and starts its race.
/// </summary>
public class RaceInfoScreen : MonoBehaviour
{
	public UILabel eventName;
	public UILabel eventType;
	public UILabel trackName;
	public UILabel round;
	public UILabel opponent;
	public UILabel payout;
	public UILabel goal;
	public GameObject raceNowButton;

	public RaceEvent raceEvent;

	public void Populate(RaceEvent raceEvent)
	{
		this.raceEvent = raceEvent;
		if (raceEvent == null)
		{
			return;
		}

		eventName.text = raceEvent.Name;
		eventType.text = RaceEvent.RaceEventTypeName(raceEvent.EventType);
		trackName.text = raceEvent.Track != null ? raceEvent.Track.Name : string.Empty;
		// Only a set ET goal (license tests) is shown.
		goal.text = raceEvent.GoalET > 0 ? "Goal: " + raceEvent.GoalET.ToString("0.000") + " or quicker" : string.Empty;

		bool complete = raceEvent.IsComplete();
		raceNowButton.SetActive(!complete);

		if (complete)
		{
			round.text = "Event complete";
			opponent.text = string.Empty;
			payout.text = string.Empty;
			return;
		}

		if (raceEvent.QualifyingRounds > 0 && raceEvent.QualifyingRound() <= raceEvent.QualifyingRounds)
		{
			round.text = "Qualifying " + raceEvent.QualifyingRound() + " of " + raceEvent.QualifyingRounds;
		}
		else if (raceEvent.EliminationRounds > 0)
		{
			round.text = "Round " + raceEvent.EliminationRound() + " of " + raceEvent.EliminationRounds;
		}
		else
		{
			round.text = "Wins: " + raceEvent.Wins + "  Losses: " + raceEvent.Losses;
		}

		Race race = raceEvent.CurrentRace();
		if (race != null)
		{
			opponent.text = race.opponentName;
			// "#,0" groups thousands, so 2500 shows as "$2,500" and 0 as "$0".
			payout.text = "$" + race.payout.ToString("#,0");
		}
	}

	/// <summary>
	/// Starts the event's current race on the event's track, as DisplayRace.OnRaceNow starts a
	/// single race, but keeping the event. Multiplayer events join their room instead.
	/// </summary>
	public void RaceNow()
	{
		if (raceEvent == null || GameState.CurrentVehicle == null)
		{
			return;
		}

		if (raceEvent.IsLocked && !raceEvent.OverrideLock)
		{
			UIController.Instance.PopMessage("You are not yet eligible for this event!", true);
			return;
		}

		Race race = raceEvent.CurrentRace();
		if (race == null)
		{
			return;
		}

		if (race is MultiplayerRace)
		{
			MultiplayerManager.Instance.JoinRace((MultiplayerRace)race);
			return;
		}

		GameState.currentEvent = raceEvent;
		GameState.currentRace = race;
		if (raceEvent.Track != null)
		{
			GameState.CurrentTrack = raceEvent.Track.Name;
		}

		// The integer Range excludes its maximum, so the lane is 0 or 1.
		UIController.Instance.StartRace(Random.Range(0, 2), true);
	}
}
