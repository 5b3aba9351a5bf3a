using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One race against one opponent: a career race, a race of an event, the tutorial, a test run or
/// (as MultiplayerRace) an online race. distance is in metres, as RaceTiming measures the run.
/// </summary>
public class Race
{
	const float METRES_PER_FOOT = 0.3048f;
	const int LAST_CAREER_RACE_ID = 100;

	public RaceType type;
	public int id;
	public string name;
	public int payout;
	public int calculatedPayout;
	public int xpPayout;
	public bool isBracket;
	public bool isTutorial;
	public TreeType treeType;
	public float distance;
	public float difficulty;
	public int round;
	public bool complete;
	public bool won;
	public int locationID = 1;
	public string sponsorName;
	public int sponsorBonus;

	public Timeslip playerTimeslip;
	public Timeslip opponentTimeslip;

	public string opponentName = string.Empty;
	public string opponentResourceName;
	public string opponentPoweradder = string.Empty;
	public float opponentPowerBase;
	public float opponentPowerMin;
	public float opponentPowerRange = 0.05f;
	public float opponentSkill;
	public float opponentDialIn;
	public Color opponentColor;
	public string opponentClass;
	public string opponentComboString;

	public Race(RaceType type)
	{
		this.type = type;
		RaceMessage = string.Empty;
		SetDistanceInFeet(GameState.QUARTER_MILE);
	}

	/// <summary>
	/// Shown when the race starts; empty for none.
	/// </summary>
	public string RaceMessage { get; set; }

	public string OpponentTires { get; set; }

	/// <summary>
	/// A career race stays locked until career progress reaches its id.
	/// </summary>
	[JsonIgnore]
	public bool IsLocked
	{
		get { return id > GameState.CareerProgress; }
	}

	/// <summary>
	/// Location ids 1 to 7 are the career tiers' venues (a career race's locationID is its group);
	/// HostScreen offers 1, 6, 8 and 9.
	/// </summary>
	[JsonIgnore]
	public string LocationName
	{
		get
		{
			switch (locationID)
			{
			case 2: return "County";
			case 3: return "State";
			case 4: return "Regional";
			case 5: return "National";
			case 6: return "World";
			case 7: return "After Party";
			case 8: return "Warehouse";
			case 9: return "Airport";
			default: return "City";
			}
		}
	}

	public int DistanceInFeet()
	{
		return Mathf.RoundToInt(distance / METRES_PER_FOOT);
	}

	public void SetDistanceInFeet(int feet)
	{
		distance = feet * METRES_PER_FOOT;
	}

	/// <summary>
	/// A negative reaction time means the player left before the green.
	/// </summary>
	public bool PlayerRedLight()
	{
		return playerTimeslip != null && playerTimeslip.reactionTime < 0;
	}

	/// <summary>
	/// A short quarter-mile race against a slower stock street car.
	/// </summary>
	public static Race Tutorial()
	{
		Race race = new Race(RaceType.QUICK);
		race.isTutorial = true;
		race.name = "Tutorial";
		Name opponent = Names.GetByOutlawRank(Names.OUTLAW_COUNT);
		race.opponentName = opponent.Full;
		race.opponentColor = opponent.BaseColor;
		race.opponentResourceName = opponent.ResourceName(VehicleClass.Street);
		race.opponentPoweradder = "Naturally Aspirated";
		race.OpponentTires = "Street Tires";
		race.opponentPowerMin = 300f;
		race.opponentSkill = 0.85f;
		return race;
	}

	#region CAREER
	// Per tier (RaceGroup index): opponents' power runs from tierPower[t] to tierPower[t + 1].
	static readonly int[] tierPower = { 350, 450, 600, 800, 1100, 1500, 2100, 3000 };
	static readonly float[] tierSkill = { 0.90f, 0.92f, 0.94f, 0.96f, 0.97f, 0.98f, 0.99f };
	static readonly int[] tierPayout = { 250, 500, 1000, 2000, 3500, 6000, 10000 };
	static readonly string[] tierTires = { "Street Tires", "Drag Radials", "ET Streets", "10.5 Slicks", "Full Slicks", "Full Slicks", "Full Slicks" };
	// The last race of a tier may bring a sponsor who then pays a bonus for every win.
	static readonly string[] tierSponsor = { null, "YellowBullet.com", null, "BangShift.com", null, "RaceIQ.com", null };
	static readonly int[] tierSponsorBonus = { 0, 100, 0, 250, 0, 500, 0 };
	static readonly string[] powerAdders = { "Naturally Aspirated", "Nitrous", "Turbo", "Blown" };

	static Race[] careerRaces;

	/// <summary>
	/// Career races 1 to LAST_CAREER_RACE_ID. Each RaceGroup tier holds the ids from its
	/// firstRaceID up to the next tier's; a race's opponent is the racer at outlaw rank
	/// (LAST_CAREER_RACE_ID + 1 - id), so the last race meets #1.
	/// </summary>
	public static Race[] CareerRaces
	{
		get
		{
			if (careerRaces == null)
			{
				RaceGroup[] groups = RaceGroup.Groups;
				careerRaces = new Race[LAST_CAREER_RACE_ID];
				for (int t = 0; t < groups.Length; t++)
				{
					int first = groups[t].firstRaceID;
					int last = t + 1 < groups.Length ? groups[t + 1].firstRaceID - 1 : LAST_CAREER_RACE_ID;
					for (int id = first; id <= last; id++)
					{
						careerRaces[id - 1] = CareerRace(groups[t], t, id - first, last - first);
					}
				}
			}
			return careerRaces;
		}
	}

	static Race CareerRace(RaceGroup group, int tier, int index, int lastIndex)
	{
		Race race = new Race(RaceType.SINGLE);
		race.id = group.firstRaceID + index;
		race.name = group.name + " #" + (index + 1);
		race.locationID = group.groupID;
		race.treeType = tier >= 4 ? TreeType.PRO : TreeType.FULL;
		race.difficulty = (float)race.id / LAST_CAREER_RACE_ID;

		float step = lastIndex > 0 ? (float)index / lastIndex : 0f;
		race.opponentPowerMin = Mathf.Round(tierPower[tier] + (tierPower[tier + 1] - tierPower[tier]) * step);
		race.opponentSkill = tierSkill[tier];
		race.opponentPoweradder = powerAdders[race.id % powerAdders.Length];
		race.OpponentTires = tierTires[tier];

		race.payout = tierPayout[tier] + tierPayout[tier] * index / 10;
		race.calculatedPayout = race.payout;

		Name opponent = Names.GetByOutlawRank(LAST_CAREER_RACE_ID + 1 - race.id);
		race.opponentName = opponent.Full;
		race.opponentColor = opponent.BaseColor;
		race.opponentResourceName = opponent.ResourceName(tier >= 5 ? VehicleClass.ProMod : VehicleClass.Street);

		if (index == lastIndex && tierSponsor[tier] != null)
		{
			race.sponsorName = tierSponsor[tier];
			race.sponsorBonus = tierSponsorBonus[tier];
		}
		return race;
	}

	/// <summary>
	/// The career races of one RaceGroup (groupID from 1).
	/// </summary>
	public static Race[] GroupRaces(int groupID)
	{
		RaceGroup[] groups = RaceGroup.Groups;
		int first = groups[groupID - 1].firstRaceID;
		int next = groupID < groups.Length ? groups[groupID].firstRaceID : int.MaxValue;
		return Array.FindAll(CareerRaces, r => r.id >= first && r.id < next);
	}

	/// <summary>
	/// The car lent to the player for a hired-gun race: a fresh copy of that career race's
	/// opponent car (the first street car for an id outside the table).
	/// </summary>
	public static Vehicle HiredGunVehicle(int raceID)
	{
		Race race = Array.Find(CareerRaces, r => r.id == raceID);
		return Vehicle.GetByResourceName(race != null ? race.opponentResourceName : Vehicle.GetResourceStringByIndex(0, VehicleClass.Street));
	}
	#endregion
}
