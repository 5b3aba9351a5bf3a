/*
 * Sets up a multiplayer race to host. Buttons record lane, location, distance, tree type, tire and
 * combo rules, visibility and a wager, and each enable runs SetupScreen to fit the options to
 * raceType and the current vehicle. Callers such as a friend row set raceType, recipientPlayerId
 * and forceHeadsUp before the screen is shown. HostNowPending checks and builds the race through
 * SetupRace; with no recipient it goes to MultiplayerManager, otherwise a pipe-separated summary
 * from BuildRaceDetails is sent as a private race request.
 */
using UnityEngine;
using Chronoscope;


public class HostScreen : MonoBehaviour {
	
	public UIButton				left;
	public UIButton				right;
	public UIButton				city;
	public UIButton				world;
	public UIButton				warhouse;
	public UIButton				cityCenter;
	public UIButton				proTree;
	public UIButton				fullTree;
	public UIButton				distance1320;
	public UIButton				distance660;
	public UIButton				distance1000;
	public UIButton				customDial;
	public UIButton				index590;
	public UIButton				index890;
	public CycleButton			treeTypeButton;
	public UIButton				typeNormal;
	public UIButton				typeGrudge;
	public UIButton				privateRace;
	public UIButton				publicRace;
	public UIButton				comboAllMotor;
	public UIButton				comboAny;
	public UIButton				tiresAny;
	public UIButton				tiresCurrent;
	public UILabel				tiresCurrentLabel;
	public GameObject			bracketOptions;
	public GameObject			headsUpOptions;
	public UIButton				bracketRace;
	public UIButton				headsUpRace;
	public UILabel				teamFilter;
	public UILabel				classFilter;

	
	public UILabel				wager;
	public UILabel				title;
	
	/// <summary>
	/// One-shot flag read by SetupScreen and cleared there, so later enables do not force heads-up
	/// again.
	/// </summary>
	public bool					forceHeadsUp;
	
	public MultiplayerRaceType	raceType;
	public int					locationID 				= 1;
	public int					lane;
	public bool					racePrivate;
	/// <summary>
	/// SetupScreen only ever turns raceTypeOptions on; a false value hides nothing here.
	/// </summary>
	public bool					showRaceTypeOptions 	= true;
	public GameObject			raceTypeOptions;
	public int					tireType;
	public int					comboType;
	TreeType					treeType;
	/// <summary>
	/// Cash amount; zero is shown as "Friendly".
	/// </summary>
	int							currentWager 			= 100;
	bool						wagerValid 				= true;
	int							distance				= GameState.QUARTER_MILE;
	
	/// <summary>
	/// When not null the race is for one friend: it forces private mode, makes SetPublic do nothing
	/// and changes the password rule in SetupRace.
	/// </summary>
	public string				recipientPlayerId;
	
	public MultiplayerRace		race;
	
	// Use this for initialization
	void Start () 
	{
		DisplayWager();
		ChooseLeft();
		ChooseCity();
		treeTypeButton.SetChoice("Full Tree");
		Choose1320();
		ChooseAnyCombo();
		ChooseTireAny();
	}
	
	/// <summary>
	/// Runs on each enable and again from ChooseBracket and ChooseHeadsUp; reaching ChooseHeadsUp
	/// through forceHeadsUp re-enters this once, with the flag already cleared, so it cannot loop.
	/// </summary>
	void SetupScreen()
	{
		Debug.Log("RaceType in Enable: " + raceType.ToString());
		switch(raceType)
		{
			case MultiplayerRaceType.BRACKET:
				title.text = "Host Bracket Race";
				bracketOptions.SetActive(true);
				headsUpOptions.SetActive(false);
				// ChooseCustomDial also sets raceType to BRACKET, so bracket setup always starts
				// on custom dial.
				ChooseCustomDial();
				treeTypeButton.SetChoice("Full Tree");
				treeType = TreeType.FULL;
			break;
			
			case MultiplayerRaceType.GRUDGE:
				title.text = "Host Grudge Race";
				ChooseGrudgeRace();
			break;
			
			case MultiplayerRaceType.HEADS_UP:
				title.text = "Host Heads Up Race";
				bracketOptions.SetActive(false);
				headsUpOptions.SetActive(true);
				ChooseNormalRace();
			break;
			
			case MultiplayerRaceType.INDEX1050:
				title.text = "Host 10.50 Index Race";
			break;
			
			case MultiplayerRaceType.INDEX590:
				title.text = "Host 5.90 Index Race";
			break;
			
			case MultiplayerRaceType.INDEX890:
				title.text = "Host 8.90 Index Race";
			break;
		}
		
		tiresCurrentLabel.text = GameState.CurrentVehicle.tires;
		
		// The all-motor filter is offered only when the vehicle's ComboType() is 1; otherwise it
		// is disabled and the choice falls back to any combo.
		if (GameState.CurrentVehicle.ComboType() != 1)
		{
			comboAllMotor.enabled = false;
			ChooseAnyCombo();
		}
		else
		{
			comboAllMotor.enabled = true;
		}
		
		// The wager is reset to friendly only when the player can cover it neither in cash nor in
		// its gold cost.
		if (currentWager > GameState.Cash && (Utility.CashCostToGoldCost(currentWager) > GameState.Gold))
		{
			currentWager = 0;
			DisplayWager();
		}
		
		if (recipientPlayerId != null)
		{
			SetPrivate();
		}
		else
		{
			SetPublic();
		}
		
		Debug.Log("RaceType in Enable: " + raceType.ToString());
		
		if(forceHeadsUp)
		{
			forceHeadsUp = false;
			ChooseHeadsUp();
		}
		
		if (showRaceTypeOptions)
		{
			raceTypeOptions.SetActive(true);
		}
		else
		{
		}
		forceHeadsUp = false;
	}
	
	void OnEnable () {
		SetupScreen();
	}
	
	public void ChooseAllMotor()
	{
		UIUtility.SetState(comboAny, false);
		UIUtility.SetState(comboAllMotor, true);
		comboType = 1;
	}
	
	public void ChooseAnyCombo()
	{
		UIUtility.SetState(comboAny, true);
		UIUtility.SetState(comboAllMotor, false);
		comboType = 0;
	}
	
	public void ClearTires()
	{
		UIUtility.SetState(tiresAny, false);
		UIUtility.SetState(tiresCurrent, false);
	}
	
	public void ChooseTireAny()
	{
		ClearTires();
		UIUtility.SetState(tiresAny, true);
		tireType = 0;
	}
	
	public void ChooseTireCurrent()
	{
		ClearTires();
		UIUtility.SetState(tiresCurrent, true);
		tireType = GameState.CurrentVehicle.TireType();
	}
	
	public void SetPrivate()
	{
		racePrivate = true;
		UIUtility.SetState(privateRace, true);
		UIUtility.SetState(publicRace, false);
	}
	
	public void ChooseBracket()
	{
		raceType = MultiplayerRaceType.BRACKET;
		UIUtility.SetState(bracketRace, true);
		UIUtility.SetState(headsUpRace, false);
		SetupScreen();
	}
	
	public void ChooseHeadsUp()
	{
		raceType = MultiplayerRaceType.HEADS_UP;
		UIUtility.SetState(bracketRace, false);
		UIUtility.SetState(headsUpRace, true);
		SetupScreen();
	}
	
	public void SetPublic()
	{
		if (recipientPlayerId != null) {return;}
		racePrivate = false;
		UIUtility.SetState(privateRace, false);
		UIUtility.SetState(publicRace, true);
	}
	
	public void ClearLocation()
	{
		UIUtility.SetState(city, false);
		UIUtility.SetState(world, false);
		UIUtility.SetState(warhouse, false);
		UIUtility.SetState(cityCenter, false);
	}
	
	/// <summary>
	/// City, world and warehouse bring back the 1320 and 660 buttons that ChooseAirport hides, and
	/// switch to 1320 if a longer distance was set.
	/// </summary>
	public void ChooseCity()
	{
		ClearLocation();
		distance1320.gameObject.SetActive(true);
		distance660.gameObject.SetActive(true);
		UIUtility.SetState(city, true);
		locationID = 1;
		
		if (distance > GameState.QUARTER_MILE) {Choose1320();}
	}
	
	public void ChooseCustomDial()
	{
		UIUtility.SetState(customDial, true);
		UIUtility.SetState(index590, false);
		UIUtility.SetState(index890, false);
		raceType = MultiplayerRaceType.BRACKET;
	}
	
	public void Choose590Index()
	{
		UIUtility.SetState(customDial, false);
		UIUtility.SetState(index590, true);
		UIUtility.SetState(index890, false);
		raceType = MultiplayerRaceType.INDEX590;
	}
	
	public void Choose890Index()
	{
		UIUtility.SetState(customDial, false);
		UIUtility.SetState(index590, false);
		UIUtility.SetState(index890, true);
		raceType = MultiplayerRaceType.INDEX890;
	}
	
	public void ChooseNormalRace()
	{
		UIUtility.SetState(typeNormal, true);
		UIUtility.SetState(typeGrudge, false);
		raceType = MultiplayerRaceType.HEADS_UP;
	}
	
	public void ChooseGrudgeRace()
	{
		UIUtility.SetState(typeNormal, false);
		UIUtility.SetState(typeGrudge, true);
		raceType = MultiplayerRaceType.GRUDGE;
	}
	
	/// <summary>
	/// Bracket races are always forced back to Full Tree; otherwise the cycle button text picks the
	/// type, and unknown text leaves treeType as it was.
	/// </summary>
	public void SetTreeType()
	{
		string choice = treeTypeButton.CurrentChoice().ToLower();
		
		if (raceType == MultiplayerRaceType.BRACKET)
		{
			treeTypeButton.SetChoice("Full Tree");
			treeType = TreeType.FULL;
			return;
		}
		
		if (choice == "full tree")
		{
			treeType = TreeType.FULL;
		}
		else if (choice == "pro tree")
		{
			treeType = TreeType.PRO;
		}
		else if (choice == "instant tree")
		{
			treeType = TreeType.INSTANT;
		}
		Debug.Log("Current choice: " + choice);
		Debug.Log("Tree type chosen: " + treeType);
	}
	
	public void Choose1320()
	{
		distance = GameState.QUARTER_MILE;
		UIUtility.SetState(distance1000, false);
		UIUtility.SetState(distance1320, true);
		UIUtility.SetState(distance660, false);
	}
	
	public void Choose660()
	{
		distance = GameState.SIX_SIXTY_FEET;
		UIUtility.SetState(distance1000, false);
		UIUtility.SetState(distance1320, false);
		UIUtility.SetState(distance660, true);
	}
	
	public void Choose1000()
	{
		distance = GameState.THOUSAND_FEET;
		UIUtility.SetState(distance1320, false);
		UIUtility.SetState(distance660, false);
		UIUtility.SetState(distance1000, true);
	}
	
	public void ChooseWorld()
	{
		ClearLocation();
		distance1320.gameObject.SetActive(true);
		distance660.gameObject.SetActive(true);
		UIUtility.SetState(world, true);
		locationID = 6;
		
		if (distance > GameState.QUARTER_MILE) {Choose1320();}
	}
	
	public void ChooseWarehouse()
	{
		ClearLocation();
		distance1320.gameObject.SetActive(true);
		distance660.gameObject.SetActive(true);
		UIUtility.SetState(warhouse, true);
		locationID = 8;
		
		if (distance > GameState.QUARTER_MILE) {Choose1320();}
	}
	
	/// <summary>
	/// Location 9 hides the distance choices, and SetupRace forces a half mile for it.
	/// </summary>
	public void ChooseAirport()
	{
		ClearLocation();
		distance1320.gameObject.SetActive(false);
		distance660.gameObject.SetActive(false);
		UIUtility.SetState(cityCenter, true);
		locationID = 9;
	}
	
	public void ChooseLeft()
	{
		UIUtility.SetState(left, true);
		UIUtility.SetState(right, false);
		lane = 0;
	}
	
	public void ChooseRight()
	{
		UIUtility.SetState(right, true);
		UIUtility.SetState(left, false);
		lane = 1;
	}
	
	/// <summary>
	/// Step size grows with the amount: 100 up to 999, then 200 below 2000, 500 below 5000, 1000
	/// below 10000, 2000 below 20000, 10000 below 50000, and 20000 after that. So 1800 goes to
	/// 2000, then 2500.
	/// </summary>
	public void IncrementWager()
	{
		int tempWager = currentWager;
		
		if (currentWager.ToString().Length <= 3)
		{
			tempWager += 100;
		}
		else if (currentWager < 2000)
		{
			tempWager += 200;
		}
		else if (currentWager < 5000)
		{
			tempWager += 500;
		}
		else if (currentWager < 10000)
		{
			tempWager += 1000;
		}
		else if (currentWager < 20000)
		{
			tempWager += 2000;
		}
		else if (currentWager < 50000)
		{
			tempWager += 10000;
		}
		else
		{
			tempWager += 20000;
		}
		
		// The new amount is kept only if it is strictly below cash or its gold cost is below gold;
		// otherwise the wager stays the same.
		if (tempWager < GameState.Cash || (Utility.CashCostToGoldCost(tempWager) < GameState.Gold))
		currentWager = tempWager;
		
		DisplayWager();
	}
	
	void DisplayWager()
	{
		// Abs turns any negative into a positive amount; the format "$0,0" shows 2500 as $2,500.
		currentWager = Mathf.Abs(currentWager);
		if (currentWager > 0)
		{
			wager.text = currentWager.ToString("$0,0");
		}
		else
		{
			wager.text = "Friendly";
		}
	}
	
	/// <summary>
	/// Reads the amount back from the label text, dropping |, commas and $ before parsing; any
	/// parse error makes the wager invalid.
	/// </summary>
	public void CheckWager()
	{
		if (wager.text == "Friendly") {wagerValid = true; return;}
		
		currentWager = 0;
		try
		{
			string val = wager.text;
			val = val.Replace("|", string.Empty);
			val = val.Replace(",", string.Empty);
			val = val.Replace("$", string.Empty);
			
			currentWager = int.Parse(val);
			
			
			DisplayWager();
			// Above 100000 it shows the message and returns early, so the message after the try
			// block is not shown twice.
			if (currentWager > 100000)
			{
				wagerValid = false;
				UIController.Instance.PopMessage("Invalid wager amount", true);
				return;
			}
			else if (currentWager < GameState.Cash || Utility.CashCostToGoldCost(currentWager) < GameState.Gold)
			{
				wagerValid = true;
			}
			else
			{
				wagerValid = false;
			}
		}
		catch {wagerValid = false;}
		
		if (!wagerValid)
		{
			UIController.Instance.PopMessage("Invalid wager amount", true);
		}
	}
	
	/// <summary>
	/// Uses the same steps as IncrementWager but with no funds check, and anything below 100
	/// becomes 0. The step depends on the current value, so 2000 drops by 500 to 1500, not back to
	/// 1800.
	/// </summary>
	public void DecrementWager()
	{
		if (currentWager < 100)
		{
			currentWager = 0;
		}
		else if (currentWager.ToString().Length <= 3)
		{
			currentWager -= 100;
		}
		else if (currentWager < 2000)
		{
			currentWager -= 200;
		}
		else if (currentWager < 5000)
		{
			currentWager -= 500;
		}
		else if (currentWager < 10000)
		{
			currentWager -= 1000;
		}
		else if (currentWager < 20000)
		{
			currentWager -= 2000;
		}
		else if (currentWager < 50000)
		{
			currentWager -= 10000;
		}
		else
		{
			currentWager -= 20000;
		}
		DisplayWager();
	}

	public void ToggleClass()
	{
		if (classFilter.text == "Any Class")
		{
			classFilter.text = Utility.VehicleClassName(GameState.CurrentVehicle.Class, GameState.CurrentVehicle.isPrestige);
		}
		else
		{
			classFilter.text = "Any Class";
		}
	}
	
	public void ToggleTeam()
	{
		// The label changes only when a team name exists; with none it stays as it is and a
		// message is shown.
		if (teamFilter.text == "Any Team" && GameState.TeamName != null && GameState.TeamName != string.Empty)
		{
			teamFilter.text = GameState.TeamName + " Only";
		}
		else if (GameState.TeamName == null || GameState.TeamName == string.Empty)
		{
			UIController.Instance.PopMessage("You haven't set a team yet. To do this go to settings (tap the red tab to the left!)", true);
		}
		else
		{
			teamFilter.text = "Any Team";
		}
	}
	
	public void HostNow(string playerId)
	{
		MultiplayerManager.Instance.CreateRace(race, playerId);
	}
	
	/// <summary>
	/// Returns false and builds nothing when the wager check fails; otherwise it fills a new
	/// MultiplayerRace, then sets location, track, filters, distance and password on it.
	/// </summary>
	public bool SetupRace()
	{
		CheckWager();
		if (wagerValid)
		{
			race = new MultiplayerRace(GameState.RacerName, 0, currentWager, GameState.CurrentVehicle.PowerAdderString,
			GameState.CurrentVehicle.tires, raceType, string.Empty, treeType, lane, tireType, comboType, 0, 0);
			
			race.opponentTeam = GameState.TeamName;
			race.vehicleClass = Utility.VehicleClassName (GameState.CurrentVehicle.Class, false);
			
			race.locationID = locationID;
			
			// Funny Car and Top Fuel use the PRO home track; every other class uses the STATE one.
			if (GameState.CurrentVehicle.Class == VehicleClass.FunnyCar || GameState.CurrentVehicle.Class == VehicleClass.TopFuel)
			{
				race.trackScene = Tracks.GetHomeTrack(TrackLevel.PRO).Name;
			}
			else
			{
				race.trackScene = Tracks.GetHomeTrack(TrackLevel.STATE).Name;
			}
			
			// Each filter applies whenever its label differs from the default text, using the
			// player's own team and class.
			if (teamFilter.text != "Any Team")
			{
				race.opponentTeamRestriction = GameState.TeamName;
			}
			if (classFilter.text != "Any Class")
			{
				race.vehicleClassRestriction = Utility.VehicleClassName(GameState.CurrentVehicle.Class, GameState.CurrentVehicle.isPrestige);
			}

			// This writes the screen's own distance field, not only the race's.
			if (race.locationID == 9) {distance = GameState.HALF_MILE;}
			
			race.SetDistanceInFeet(distance);
			
			// A friend race gets a random 10-character password, a private race with no recipient
			// gets a fixed one, and public races get none here.
			if (recipientPlayerId != null)
				race.password = Utility.RandomString(10);
			else if (racePrivate)
				race.password = "SETIT";
			return true;
		}
		return false;
	}
	
	public void Back()
	{
		UIController.Instance.ShowScreen("Multiplayer", true, false, true, true, false, false, true);
	}

	/// <summary>
	/// With no recipient the race is created at once with a null player id; with one, only a
	/// request is sent to that friend.
	/// </summary>
	public void HostNowPending()
	{
		if (recipientPlayerId == null)
		{
			Debug.Log("THERE IS NO RECIPIENT PLAYER");
			if (SetupRace())
			{
				HostNow(null);
			}
		}
		else
		{
			if (SetupRace())
			{
				Debug.Log("RACE DETAILS: " + BuildRaceDetails());
				CommunicationHandler.Instance.SendPrivateRaceRequest(recipientPlayerId, BuildRaceDetails());
			}
		}
	}
	
	/// <summary>
	/// Fields joined with | in this order: payout, power adder, tires, tree type, short distance,
	/// location name, race type.
	/// </summary>
	public string BuildRaceDetails()
	{
		string data = string.Empty;
		string team = string.Empty;
		
		if (GameState.TeamName != null && GameState.TeamName != string.Empty)
		{
			team = " (" + GameState.TeamName + ")";
		}
		
		data += race.payout.ToString("$0,0") + "|";
		data += GameState.CurrentVehicle.PowerAdderString + "|";
		data += GameState.CurrentVehicle.tires + "|";
		data += race.treeType + "|";
		data += race.DistanceShort() + "|";
		data += race.LocationName + "|";
		data += race.multiplayerRaceType.ToString();
		
		return data;
	}
}
