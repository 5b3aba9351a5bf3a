using UnityEngine;

/// <summary>
/// One open race in the multiplayer lobby: host, wager, type, distance and tree. JoinRace joins it.
/// </summary>
public class MultiplayerRaceLine : MonoBehaviour
{
	public Race race;

	public UILabel name;
	public UILabel wager;
	public UILabel type;
	public UILabel distance;
	public UILabel tree;

	public void Populate(Race race)
	{
		this.race = race;

		name.text = race.opponentName;
		// "$0,0" groups thousands, so 2500 shows as "$2,500".
		wager.text = race.payout.ToString("$0,0");
		type.text = "Heads Up";
		if (race is MultiplayerRace)
		{
			MultiplayerRaceType raceType = ((MultiplayerRace)race).multiplayerRaceType;
			type.text = raceType == MultiplayerRaceType.BRACKET ? "Bracket " + race.opponentDialIn.ToString("0.000") : raceType.ToString().Replace("_", " ");
		}
		distance.text = race.DistanceInFeet() + " ft";
		tree.text = race.treeType == TreeType.PRO ? "Pro Tree" : "Full Tree";
	}

	public void JoinRace()
	{
		if (race is MultiplayerRace)
		{
			MultiplayerManager.Instance.JoinRace((MultiplayerRace)race);
		}
	}
}
