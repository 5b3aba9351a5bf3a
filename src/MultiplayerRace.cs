/// <summary>
/// An online race as a room of the lobby holds it. The opponent* fields describe the host; a
/// non-empty password is also the PIN that joins a private race (friend challenges use a longer one
/// that no PIN matches).
/// </summary>
public class MultiplayerRace : Race
{
	public MultiplayerRaceType multiplayerRaceType;
	public string password;
	public int hostLane;
	public int tireType;
	public int comboType;
	public int blockType;
	public int raceId;
	public string trackScene;
	public int hostedByMember;
	public string vehicleClass;
	public string vehicleClassRestriction;
	public int opponentPlayerId;
	public int opponentXP;
	public Territory opponentTerritory;
	public int opponentBlockType;
	public string opponentTeam;
	public string opponentTeamRestriction;

	/// <summary>
	/// racerName, dialIn, powerAdder and tires describe the host (rep is not kept); the wager is the payout.
	/// tireType and comboType 0 mean any (else Vehicle.TireType() / ComboType() values).
	/// </summary>
	public MultiplayerRace(string racerName, float dialIn, int wager, string powerAdder, string tires, MultiplayerRaceType multiplayerRaceType,
		string password, TreeType treeType, int hostLane, int tireType, int comboType, int blockType, int rep) : base(RaceType.MULTIPLAYER)
	{
		opponentName = racerName;
		opponentDialIn = dialIn;
		payout = wager;
		calculatedPayout = wager;
		opponentPoweradder = powerAdder;
		OpponentTires = tires;
		this.multiplayerRaceType = multiplayerRaceType;
		this.password = password;
		this.treeType = treeType;
		this.hostLane = hostLane;
		this.tireType = tireType;
		this.comboType = comboType;
		this.blockType = blockType;
	}

	/// <summary>
	/// The current car meets the race's combo and tire requirements.
	/// </summary>
	public bool CurrentCarValidForRace()
	{
		Vehicle car = GameState.CurrentVehicle;
		return (comboType == 0 || comboType == car.ComboType()) && (tireType == 0 || tireType == car.TireType());
	}

	public string RequiredCombo()
	{
		return comboType == 1 ? "Naturally Aspirated" : comboType == 2 ? "Power Adder" : "Any Combo";
	}

	public string RequiredTire()
	{
		switch (tireType)
		{
		case 1: return "Street Tires";
		case 2: return "Drag Radials";
		case 3: return "ET Streets";
		case 4: return "10.5 Slicks";
		case 5: return "Full Slicks";
		default: return "Any Tires";
		}
	}

	/// <summary>
	/// The distance as a fraction of a mile ("1/8", "1/4", "1/2", "1"), else in miles to two places.
	/// </summary>
	public string DistanceShort()
	{
		switch (DistanceInFeet())
		{
		case GameState.SIX_SIXTY_FEET: return "1/8";
		case GameState.QUARTER_MILE: return "1/4";
		case GameState.HALF_MILE: return "1/2";
		case GameState.MILE: return "1";
		default: return (DistanceInFeet() / 5280f).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
