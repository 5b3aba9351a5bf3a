/*
 * Shows one race offer and launches it. SetData fills the labels, and StartRace fixes the
 * opponent's target before it stores the race as current and starts it.
 */
using UnityEngine;

using System;
public class RaceLine : MonoBehaviour
{
	public Race race;
	
	public UILabel name;
	public UILabel wager;
	public UILabel type;
	public UILabel dial;
	
	public void SetData(Race race)
	{
		this.race = race;
		
		name.text = race.opponentName;
		wager.text = race.payout.ToString("$0,0");
		
		if (race.isBracket)
		{
			type.text = "Bracket";
			// StartRace parses the dial-in back from this label, so the rounded figure shown here
			// is the one that gets raced.
			dial.text = Utility.Round(TuneTable.CalculateDialIn(race.opponentPowerMin),3).ToString();
		}
		else
			type.text = "Heads Up";
	}
	
	public void StartRace()
	{
		float myPower = GameState.CurrentVehicle.TotalPower;
		
		if (!race.isBracket)
			race.opponentPowerMin = UnityEngine.Random.Range(myPower, myPower * 1.05f); // Within five percent
		else
			race.opponentDialIn = float.Parse(dial.text);
		
		GameState.currentRace = race;
		// The int overload excludes its upper bound, so the first argument is 0 or 1.
		UIController.Instance.StartRace(UnityEngine.Random.Range(0,2),true);
	}
}
