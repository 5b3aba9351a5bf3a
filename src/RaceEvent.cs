/*
 * Models the game's race events and keeps the static list of events currently on offer for the
 * player's current vehicle class. Events are stored as JSON through DataStore under a per-class
 * key, and the outlaw challenge has its own shared key. RefreshEvents loads that list, adds the
 * outlaw event, drops expired entries and tops the list up through GenerateNewEvents, which uses
 * the Generate* factories and AssignRacers. During play, CurrentRace picks the next race and sets
 * opponent strength, and RaceComplete pays out each race and rebuilds the qualifying and
 * elimination boards. ApplyResult then settles the whole event and removes it. CurrentEvents,
 * GameState and PlayerProgress.Instance are shared by all of these, so RefreshEvents must run
 * before the static helpers that read CurrentEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class RaceEvent
{
	/// <summary>
	/// GenerateNewEvents creates outlaw challenges only when PlayerProgress.TotalRacesWon is a
	/// multiple of this value, so at 0, 4, 8, 12 wins and so on.
	/// </summary>
	public const int OUTLAW_INTERVAL = 4;			// How Many Races Leading Up to an Outlaw Challenge

	#region Championship Points to Win
	/// <summary>
	/// Each threshold is passed to GenerateNewEvents as pointsNeeded, and ReadyForChampionship
	/// keeps a championship locked until the class's earned points reach it. With 400 and points
	/// events paying 100 for a win, an amateur street player needs four points-event wins.
	/// </summary>
	public static int POINTS_REQUIRED_AMATEUR_STREET_CHAMPIONSHIP = 400;
	public static int POINTS_REQUIRED_SEMIPRO_STREET_CHAMPIONSHIP = 1000;
	
	public static int POINTS_REQUIRED_PRO_STREET_CHAMPIONSHIP = 1800;
	public static int POINTS_REQUIRED_PRO_MOD_CHAMPIONSHIP = 1800;
	public static int POINTS_REQUIRED_FUNNY_CAR_CHAMPIONSHIP = 2000;
	public static int POINTS_REQUIRED_TOP_FUEL_CHAMPIONSHIP = 2400;
	#endregion
	
	/// <summary>
	/// Json.NET also builds saved events through this constructor, by matching its parameter to
	/// VehicleClass, so any property missing from stored JSON keeps these defaults.
	/// </summary>
	public RaceEvent (VehicleClass vehicleClass)
	{
		// Starting with empty lists lets Wins, Losses, IsComplete and CurrentRace count races on
		// an event that no generator has filled yet.
		Qualifying = new List<Race>();
		Races = new List<Race>();
		RequiredMods = new List<Modification>();
		IllegalMods = new List<Modification>();
		VehicleClass = vehicleClass;
		// NONE for both means ApplyResult grants no level and no license unless a generator sets
		// one.
		EarnedLevel = PlayerLevel.NONE;
		EarnedLicense = PlayerLicense.NONE;
		Distance = GameState.QUARTER_MILE;
		// Eight sections, one grip factor each. GenerateTrackGrip also always returns eight
		// values, and 1 is the value every generator may reach at most.
		TrackGrip = new float[8] {1, 1, 1, 1, 1, 1, 1, 1};
		DroppedOut = false;
		Eliminated = false;
		// FindEventByID locates the event in CurrentEvents through this random six-character
		// string. Nothing checks it for collisions with other events.
		EventID = Utility.RandomString(6);
		// -1 turns off the reaction and loss checks in MetGoal. GoalSixtyFoot, GoalET and GoalMPH
		// stay at 0, which also turns their checks off because MetGoal tests them only when above
		// 0.
		GoalReaction = -1;
		GoalLosses = -1;
	}
	public string Name { get; set; }
	/// <summary>
	/// CurrentRace serves every unfinished qualifying race before any race in Races, which holds
	/// the elimination or single races.
	/// </summary>
	public List<Race> Qualifying { get; set; }
	public List<Race> Races { get; set; }

	/// <summary>
	/// RaceComplete rebuilds both boards after each race of the matching type and sorts them by
	/// ascending time. They stay null until the first such race finishes.
	/// </summary>
	public List<QualifyingTime> QualifyingTimes { get; set; }
	public List<QualifyingTime> EliminationTimes { get; set; }

	public List<Modification> RequiredMods { get; set; }
	public List<Modification> IllegalMods { get; set; }

	public VehicleClass VehicleClass { get; set; }
	public PlayerLevel PlayerLevel { get; set; }

	/// <summary>
	/// ApplyResult indexes both arrays with FinishPosition - 1. A position past the end of an array
	/// pays nothing from that array.
	/// </summary>
	public int[] XPEarnings { get; set; }
	public int[] CashEarnings { get; set; }
	
	/// <summary>
	/// RaceComplete pays the base plus increment × race.round after each race of a structured
	/// event. For a semi-pro street championship in round 3 that is 150 + 20×3 = 210 cash and 3 +
	/// 1×3 = 6 XP.
	/// </summary>
	public int CashRaceBonus { get; set; }
	public int CashRaceBonusIncrement { get; set; }
	public int XPRaceBonus { get; set; }
	public int XPRaceBonusIncrement { get; set; }
	/// <summary>
	/// When this is 0, RaceComplete pays GameState.BASE_RIVAL_BONUS instead.
	/// </summary>
	public int RivalBonus { get; set; }

	public float[] TrackGrip { get; set; }

	/// <summary>
	/// These three say what a first-place finish can grant. The matching *Earned properties further
	/// down record what ApplyResult actually granted.
	/// </summary>
	public PlayerLicense EarnedLicense { get; set; }
	public PlayerLevel EarnedLevel { get; set; }
	public int EarnedOutlawPosition { get; set; }

	public int PracticeRounds { get; set; }
	public int PracticeRoundsCompleted { get; set; }
	/// <summary>
	/// When both QualifyingRounds and EliminationRounds are 0, IsComplete and RaceComplete treat
	/// the event as a single race.
	/// </summary>
	public int EliminationRounds { get; set; }
	public int QualifyingRounds { get; set; }

	/// <summary>
	/// All three are durations in DateTime ticks. ApplyResult adds RetryDelay to the current time
	/// after a lost championship. GenerateChampionship will not rebuild a championship it would
	/// grant while the last win is younger than DefendDelay.
	/// </summary>
	public long RetryDelay { get; set; }
	public long DefendDelay { get; set; }
	public long DefendExpiration { get; set; }

	/// <summary>
	/// An absolute tick count. A value of 0 or less means the event never expires. Otherwise
	/// RefreshEvents drops the event once DateTime.Now passes it.
	/// </summary>
	public long Expiration { get; set; }

	/// <summary>
	/// ApplyResult compares this with the first, second and rival territories to set
	/// UnlockedTerritoryCount to 2, 3 or 4.
	/// </summary>
	public Territory UnlockTerritory { get; set; }
	public int UnlockTerritoryPlace { get; set; }

	public bool ChampionshipLeadup { get; set; }

	public RaceEventType EventType { get; set; }

	/// <summary>
	/// A length in feet that GenerateRaces passes to Race.SetDistanceInFeet.
	/// </summary>
	public int Distance { get; set; }
	
	/// <summary>
	/// The inclusive range handed to Tracks.GetRandomTrack when a track is picked.
	/// </summary>
	public TrackLevel MinimumTrackLevel { get; set; }
	public TrackLevel MaximumTrackLevel { get; set; }

	public Track Track { get; set; }

	public bool IsPinks { get; set; }

	public Vehicle VehicleReward { get; set; }
	public int Wager { get; set; }

	public int[] ChampionshipPointsEarnings { get; set; }

	public bool DroppedOut { get; set; }
	public bool Eliminated { get; set; }

	public int RequiredPoints { get; set; }
	/// <summary>
	/// ReadyForChampionship compares RequiredXP with GameState.XP. RequiredPoints is only stored
	/// here, and the points test uses the pointsNeeded argument instead.
	/// </summary>
	public int RequiredXP { get; set; }
	
	/// <summary>
	/// Holds only the current vehicle class's events plus the shared outlaw event. Other classes
	/// stay in DataStore until that class is refreshed.
	/// </summary>
	public static List<RaceEvent> CurrentEvents { get; set; }
	/// <summary>
	/// LoadCompletedEvents fills this lazily, and SaveCompletedEvents writes it under the current
	/// class's key.
	/// </summary>
	public static List<RaceEvent> CompletedEvents { get; set; }

	/// <summary>
	/// GenerateNewEvents recomputes this on every refresh. PriorityEvent skips a locked
	/// championship when it picks a default.
	/// </summary>
	public bool IsLocked { get; set; }

	/// <summary>
	/// Rebuilds CurrentEvents for GameState.CurrentVehicle. Saved events are loaded first, then
	/// expired ones are dropped, then missing events are generated for the player's license and
	/// level, and finally the result is saved. The first branch below that matches decides what
	/// gets generated. A class and level pair that matches none of them gets no new events.
	/// </summary>
	public static void RefreshEvents ()
	{
		VehicleClass forClass = GameState.CurrentVehicle.Class;
		// Each class has its own key, "Events_" plus the class name. An empty string means nothing
		// has been saved for that class yet.
		string rawEvents = DataStore.GetString("Events_" + GameState.CurrentVehicle.Class.ToString(), string.Empty);

		if (rawEvents == string.Empty)
		{
			CurrentEvents = new List<RaceEvent>();
			
			// The outlaw event lives under its own key, so both branches add it after the class
			// list is loaded.
			AddOutlawEvent();
		}
		else
		{
			Debug.Log(@"Got some events");
			Debug.Log(GameState.PlayerLevel);
			Debug.Log(GameState.CurrentVehicle.Class);
			Debug.Log(rawEvents);
			CurrentEvents = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RaceEvent>>(rawEvents);
			
			AddOutlawEvent();
		}

		if(CurrentEvents != null && CurrentEvents.Count > 0)
		{
			// The loop walks backwards so that RemoveAt only shifts entries it has already
			// visited.
			for(int e = CurrentEvents.Count - 1; e >= 0; e--)
			{
				RaceEvent current = CurrentEvents[e];
				
				// For an expired event that grants a champion level, the matching GameState
				// champion flag is cleared before the event is removed. ApplyResult sets that
				// flag, and GenerateChampionship reads it for the defend window.
				if(current.Expiration > 0)
				{
						if(current.Expiration < DateTime.Now.Ticks)
						{
							if(current.EarnedLevel == PlayerLevel.TOP_FUEL_CHAMPION)
							{
								GameState.IsTopFuelChampion = false;
							}
							else if(current.EarnedLevel == PlayerLevel.FUNNY_CAR_CHAMPION)
							{
								GameState.IsFunnyCarChampion = false;
							}
							else if(current.EarnedLevel == PlayerLevel.PRO_MOD_CHAMPION)
							{
								GameState.IsProModChampion = false;
							
							}
							else if(current.EarnedLevel == PlayerLevel.PRO_STREET_CHAMPION)
							{
								GameState.IsProStreetChampion = false;
							}
							else if(current.EarnedLevel == PlayerLevel.SEMI_PRO_STREET_CHAMPION)
							{
								GameState.IsSemiProStreetChampion = false;
							}
							else if(current.EarnedLevel == PlayerLevel.AMATEUR_STREET_CHAMPION)
							{
								GameState.IsAmateurStreetChampion = false;
							}

							CurrentEvents.RemoveAt(e);
						}
				}
			}
		}

		// If we are a new race car and haven't got our amateur street license yet - we need to do that the race test. 
		if (GameState.CurrentVehicle.Class == VehicleClass.Street && PlayerProgress.Instance.HasLicense(PlayerLicense.AMATUER_STREET) == false)
		{
			// HasLicenseTest matches any current event that grants this license, so the test is
			// added only once however often the player refreshes. The goal is a 12.5 s quarter
			// mile.
			if (HasLicenseTest(PlayerLicense.AMATUER_STREET) == false)
			{
				CurrentEvents.Add(GenerateLicenseTest(VehicleClass.Street, PlayerLicense.AMATUER_STREET, 12.5F, GameState.QUARTER_MILE));
			}
		} 
		// If we are an amatuer street ecnar - 
		else if (GameState.PlayerLevel == PlayerLevel.AMATEUR_STREET && GameState.CurrentVehicle.Class == VehicleClass.Street) {
			// The three numbers are single races, points events and outlaw challenges wanted.
			// Street players get 2/1/1 as amateurs, 4/2/1 as amateur champions and 5/3/1 from
			// semi-pro champion upward.
			GenerateNewEvents (forClass, 2, 1, 1, PlayerProgress.Instance.StreetChampionPointsEarned, POINTS_REQUIRED_AMATEUR_STREET_CHAMPIONSHIP);
		} else if (GameState.PlayerLevel == PlayerLevel.AMATEUR_STREET_CHAMPION && GameState.CurrentVehicle.Class == VehicleClass.Street) {
			GenerateNewEvents (forClass, 4, 2, 1, PlayerProgress.Instance.StreetChampionPointsEarned, POINTS_REQUIRED_SEMIPRO_STREET_CHAMPIONSHIP);
		} else if (GameState.PlayerLevel >= PlayerLevel.SEMI_PRO_STREET_CHAMPION && GameState.CurrentVehicle.Class == VehicleClass.Street) {
			GenerateNewEvents (forClass, 5, 3, 1, PlayerProgress.Instance.StreetChampionPointsEarned, POINTS_REQUIRED_PRO_STREET_CHAMPIONSHIP);
		} 
		else if (forClass == VehicleClass.ProMod && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_MOD) == false)) {
			if (HasLicenseTest (PlayerLicense.PRO_MOD) == false) {
				// The Pro Mod license test asks for a 7.20 s quarter mile. Until it is won, no
				// other Pro Mod events are generated.
				CurrentEvents.Add (GenerateLicenseTest (VehicleClass.ProMod, PlayerLicense.PRO_MOD, 7.20F, GameState.QUARTER_MILE));
			}
		}
		else if ((GameState.PlayerLevel < PlayerLevel.PRO_STREET_CHAMPION) && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_MOD)) && (GameState.CurrentVehicle.Class == VehicleClass.ProMod)) {
			
			// Below PRO_STREET_CHAMPION, Pro Mod gets five single races and no points events.
			// IsChampionshipEligible also refuses a Pro Mod championship at that level.
			GenerateNewEvents (forClass, 5, 0, 1, PlayerProgress.Instance.ProModChampionPointsEarned, POINTS_REQUIRED_PRO_MOD_CHAMPIONSHIP);
		}
		else if ((GameState.PlayerLevel >= PlayerLevel.PRO_STREET_CHAMPION) && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_MOD)) && (GameState.CurrentVehicle.Class == VehicleClass.ProMod)) {
			
			// From PRO_STREET_CHAMPION upward, Pro Mod also gets three points events that earn
			// championship points.
			GenerateNewEvents (forClass, 5, 3, 1, PlayerProgress.Instance.ProModChampionPointsEarned, POINTS_REQUIRED_PRO_MOD_CHAMPIONSHIP);

		}
		else if (forClass == VehicleClass.FunnyCar && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_FUNNY_CAR) == false)) {
			if (HasLicenseTest (PlayerLicense.PRO_FUNNY_CAR) == false) {
				// The nitro classes are tested over a thousand feet. Funny Car asks for 4.70 s.
				CurrentEvents.Add (GenerateLicenseTest (VehicleClass.FunnyCar, PlayerLicense.PRO_FUNNY_CAR, 4.70F, GameState.THOUSAND_FEET));
			}
		}
		else if ((GameState.PlayerLevel < PlayerLevel.PRO_MOD_CHAMPION) && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_FUNNY_CAR)) && (GameState.CurrentVehicle.Class == VehicleClass.FunnyCar)) {
			
			// The Funny Car tier is gated on PRO_MOD_CHAMPION. Below it there are no points
			// events, and from it upward there are six.
			GenerateNewEvents (forClass, 5, 0, 1, PlayerProgress.Instance.FunnyCarChampionPointsEarned, POINTS_REQUIRED_FUNNY_CAR_CHAMPIONSHIP);
		}
		else if ((GameState.PlayerLevel >= PlayerLevel.PRO_MOD_CHAMPION) && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_FUNNY_CAR)) && (GameState.CurrentVehicle.Class == VehicleClass.FunnyCar)) {
			
			GenerateNewEvents (forClass, 5, 6, 1, PlayerProgress.Instance.FunnyCarChampionPointsEarned, POINTS_REQUIRED_FUNNY_CAR_CHAMPIONSHIP);
			
		}
		else if (forClass == VehicleClass.TopFuel && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_TOP_FUEL) == false)) {
			if (HasLicenseTest (PlayerLicense.PRO_TOP_FUEL) == false) {
				// The Top Fuel license test asks for 4.60 s over a thousand feet.
				CurrentEvents.Add (GenerateLicenseTest (VehicleClass.TopFuel, PlayerLicense.PRO_TOP_FUEL, 4.60F, GameState.THOUSAND_FEET));
			}
		}
		else if ((GameState.PlayerLevel < PlayerLevel.FUNNY_CAR_CHAMPION) && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_TOP_FUEL)) && (GameState.CurrentVehicle.Class == VehicleClass.TopFuel)) {
			
			// The Top Fuel tier is gated on FUNNY_CAR_CHAMPION, with no points events below it and
			// six from it upward.
			GenerateNewEvents (forClass, 5, 0, 1, PlayerProgress.Instance.TopFuelChampionPointsEarned, POINTS_REQUIRED_TOP_FUEL_CHAMPIONSHIP);
		}
		else if ((GameState.PlayerLevel >= PlayerLevel.FUNNY_CAR_CHAMPION) && (PlayerProgress.Instance.HasLicense (PlayerLicense.PRO_TOP_FUEL)) && (GameState.CurrentVehicle.Class == VehicleClass.TopFuel)) {
			
			GenerateNewEvents (forClass, 5, 6, 1, PlayerProgress.Instance.TopFuelChampionPointsEarned, POINTS_REQUIRED_TOP_FUEL_CHAMPIONSHIP);
			
		}
		
		// Save also takes the outlaw event out and puts it back, so afterwards the list again
		// holds the event loaded from storage.
		Save();
	}

	/// <summary>
	/// Reads the single outlaw challenge stored under the shared "Events_Outlaw" key and appends it
	/// to CurrentEvents, which must already exist. The log line reads Races[0], and
	/// GenerateOutlawChallenge gives every outlaw event exactly one race when it finds a track.
	/// </summary>
	public static void AddOutlawEvent ()
	{
		string rawOutlaw = DataStore.GetString("Events_Outlaw", string.Empty);
		if (rawOutlaw != string.Empty)
		{
			RaceEvent outlaw = Newtonsoft.Json.JsonConvert.DeserializeObject<RaceEvent>(rawOutlaw);
			
			CurrentEvents.Add(outlaw);
            Debug.Log("Added an outlaw event: " + outlaw.Races[0].opponentName);
            Debug.Log("My outlaw rank: " + PlayerProgress.Instance.OutlawRank);
		}
		else
		{
			Debug.Log("HAD NO OUTLAW EVENT!");
		}
        Debug.Log("Total events (after trying to add outlaw): " + CurrentEvents.Count);
    }

	/// <summary>
	/// Picks the event to show first. The first event flagged CurrentEvent wins. Otherwise, in
	/// single player, an unlocked championship comes first, then the first points event, then
	/// simply the first event.
	/// </summary>
	public static RaceEvent PriorityEvent (bool multiplayer = false)
	{
		RaceEvent priorityEvent = CurrentEvents.Find(e => e.CurrentEvent);
		if (priorityEvent == null && !multiplayer && CurrentEvents != null && CurrentEvents.Count > 0)
		{
			priorityEvent = CurrentEvents[0];

			if (HasChampionship() && !GetChampionship().IsLocked)
			{
				priorityEvent = GetChampionship();
			}
			else if (GetLeadup() != null)
			{
				priorityEvent = GetLeadup();
			}
		}
		else if (multiplayer)
		{
			priorityEvent = null;
			// MultiplayerEvents returns null while it is still connecting or joining the lobby.
			// The empty fallback then leaves the result null.
			foreach (RaceEvent multiplayerEvent in MultiplayerEvents ?? new List<RaceEvent>())
			{
				if (priorityEvent == null)
				{
					priorityEvent = multiplayerEvent;
				}
				else
				{
					if (priorityEvent.Races.Count < multiplayerEvent.Races.Count)
					{
						priorityEvent = multiplayerEvent;
					}
				}
			}
		}
		
		
		return priorityEvent;
	}

	/// <summary>
	/// Saves CurrentEvents for the current class and saves the outlaw challenge separately. Outlaw
	/// events are removed first so they never go into the class key. Because the scan runs
	/// backwards, the one kept is the lowest-indexed, and any others are dropped.
	/// </summary>
	public static void Save() 
	{
		RaceEvent outlaw = null;

		for(int e = CurrentEvents.Count - 1; e >= 0; e--)
		{
			if(CurrentEvents[e].EventType == RaceEventType.OUTLAW_CHALLENGE)
			{
				outlaw = CurrentEvents[e];
				CurrentEvents.RemoveAt(e);
			}
		}

		if (outlaw != null)
		{
			string rawOutlaw = Newtonsoft.Json.JsonConvert.SerializeObject(outlaw, Newtonsoft.Json.Formatting.Indented);
			DataStore.SetString("Events_Outlaw", rawOutlaw);
		}
		else
		{
			// An empty string clears the stored outlaw challenge, and AddOutlawEvent then adds
			// nothing.
			DataStore.SetString("Events_Outlaw", string.Empty);
		}

		string raw = Newtonsoft.Json.JsonConvert.SerializeObject(CurrentEvents, Newtonsoft.Json.Formatting.Indented);
		DataStore.SetString(@"Events_" + GameState.CurrentVehicle.Class.ToString(), raw);

		// A fresh object is deserialized and appended, so a reference to the old outlaw instance
		// taken before Save no longer points into CurrentEvents. FindEventByID still finds the new
		// copy by EventID.
		AddOutlawEvent();
	}

	/// <summary>
	/// Loads only when the list is null or empty. A non-empty list already in memory is kept as it
	/// is, whichever class is current.
	/// </summary>
	public static void LoadCompletedEvents ()
	{
		if (CompletedEvents == null || CompletedEvents.Count == 0)
		{
			string rawEvents = DataStore.GetString("CompletedEvents_" + GameState.CurrentVehicle.Class.ToString(), string.Empty);
			
			if (rawEvents == string.Empty)
			{
				CompletedEvents = new List<RaceEvent>();
			}
			else
			{
				CompletedEvents = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RaceEvent>>(rawEvents);
			}
		}
	}

	public static void SaveCompletedEvents ()
	{
		string raw = Newtonsoft.Json.JsonConvert.SerializeObject(CompletedEvents, Newtonsoft.Json.Formatting.Indented);
		DataStore.SetString(@"CompletedEvents_" + GameState.CurrentVehicle.Class.ToString(), raw);
	}

	/// <summary>
	/// Matches on EarnedLicense alone, whatever the event's type or class.
	/// </summary>
	public static bool HasLicenseTest (PlayerLicense earnedLicense)
	{
		return CurrentEvents.Find(x => x.EarnedLicense == earnedLicense) != null;
	}

	/// <summary>
	/// True if any current event grants this level, of any type or class.
	/// </summary>
	public static bool HasChampionship (PlayerLevel earnedLevel)
	{
		return CurrentEvents.Find(x => x.EarnedLevel == earnedLevel) != null;
	}
	
	/// <summary>
	/// Every read has side effects. While disconnected it asks MultiplayerManager to connect and
	/// returns null. While connected but outside the lobby it joins the lobby and returns null.
	/// Callers therefore have to read it again until a list comes back.
	/// </summary>
	public static List<RaceEvent> MultiplayerEvents 
	{ 
		get { 
			
			List<RaceEvent> events = new List<RaceEvent>();
			
			if (PhotonNetwork.connected == false || PhotonNetwork.connectionState == ConnectionState.Disconnected)
			{
				MultiplayerManager.Instance.Connect();
				return null;
			}

			if (PhotonNetwork.connected == true && PhotonNetwork.insideLobby == false)
			{
				PhotonNetwork.JoinLobby();
				return null;
			}

			// The fetched races are also stored in GameState.MultiplayerRaces. Each one is wrapped
			// below as a one-race event whose distance comes from the race itself.
			GameState.MultiplayerRaces = MultiplayerManager.Instance.GetRaces(false);	
			for (int r = 0; r < GameState.MultiplayerRaces.Length; r++) {
				Race race = GameState.MultiplayerRaces [r];

				RaceEvent multiEvent = new RaceEvent (VehicleClass.Street);
				// Every multiplayer event uses the South Pro track, "South4".
				multiEvent.Track = Tracks.List.Find (t => t.Name == "South4");
				multiEvent.EventType = RaceEventType.MULTIPLAYER;
				multiEvent.Distance = race.DistanceInFeet ();
				multiEvent.Races = new List<Race> ();
				multiEvent.Races.Add (race);
				events.Add (multiEvent);
			}

			return events;
		} 
	}

	/// <summary>
	/// Returns the first non-null points event, or null if there is none.
	/// </summary>
	public static RaceEvent GetLeadup ()
	{
		RaceEvent leadup = null;
		foreach (RaceEvent cev in CurrentEvents)
		{
			if (cev != null)
			{
				if (cev.EventType == RaceEventType.SMALL_EVENT)
				{
					leadup = cev;
					break;
				}
			}
		}
		return leadup;
	}

	/// <summary>
	/// Returns the first non-null championship, or null if there is none.
	/// </summary>
	public static RaceEvent GetChampionship ()
	{
		RaceEvent championship = null;
		foreach (RaceEvent cev in CurrentEvents)
		{
			if (cev != null)
			{
				if (cev.EventType == RaceEventType.CHAMPIONSHIP_EVENT)
				{
					championship = cev;
					break;
				}
			}
		}
		return championship;
	}

	/// <summary>
	/// Returns the same answer as GetChampionship() != null, but keeps scanning after a match.
	/// </summary>
	public static bool HasChampionship ()
	{
		bool hasChampionship = false;
		foreach (RaceEvent cev in CurrentEvents)
		{
			if (cev != null)
			{
				if (cev.EventType == RaceEventType.CHAMPIONSHIP_EVENT)
				{
					hasChampionship = true;
					
				}
			}
		}
		return hasChampionship;
	}

	public int Losses
	{
		get
		{
			// Counts only the Races list, so qualifying runs never count as losses or wins.
			return Races.FindAll(r => r.complete && r.won == false).Count;
		}
	}
	
	public int Wins
	{
		get
		{
			return Races.FindAll(r => r.complete && r.won).Count;
		}
	}

	/// <summary>
	/// The round number counts from 1. With 2 of 4 qualifying races done it returns 3. Once all are
	/// done it returns QualifyingRounds + 1, which RaceComplete uses to spot the end of qualifying.
	/// </summary>
	public int QualifyingRound ()
	{
		return Qualifying.FindAll(q => q.complete == true).Count + 1;
	}

	/// <summary>
	/// Works the same way for Races. After winning round 1 of 4 it returns 2.
	/// </summary>
	public int EliminationRound ()
	{
		return Races.FindAll(q => q.complete == true).Count + 1;
	}

	/// <summary>
	/// Starts from true, and any goal the last race missed sets it to false. Races must not be
	/// empty, because LINQ's Last() throws on an empty sequence.
	/// </summary>
	public bool MetGoal ()
	{
		bool met = true;

		Race lastRace = Races.Last();

		// License tests set GoalLosses to 0, so a single completed loss fails the goal.
		if (GoalLosses > -1 && this.Losses > GoalLosses)
		{
			met = false;
		}

		if (lastRace != null && lastRace.playerTimeslip != null)
		{
			if (GoalSixtyFoot > 0 && lastRace.playerTimeslip.sixtyFootTime > GoalSixtyFoot)
			{
				met = false;
			}

			// A negative reaction time fails the goal as well as one slower than GoalReaction.
			if (GoalReaction > -1 && (lastRace.playerTimeslip.reactionTime > GoalReaction || lastRace.playerTimeslip.reactionTime < 0))
			{
				met = false;
			}

			// ET and MPH are read from the timeslip fields for GoalDistance. For a Funny Car test
			// with GoalET 4.70 at THOUSAND_FEET, a thousandFootTime of 4.75 fails. A GoalDistance
			// that matches none of the five lengths skips the ET and MPH checks.
			if (GoalDistance == GameState.QUARTER_MILE)
			{
				if (GoalET > 0 && lastRace.playerTimeslip.quarterMileTime > GoalET)
				{
					met = false;
				}
				if (GoalMPH > 0 && lastRace.playerTimeslip.trap1320MPH < GoalMPH)
				{
					met = false;
				}
			}
			if (GoalDistance == GameState.THOUSAND_FEET)
			{
				if (GoalET > 0 && lastRace.playerTimeslip.thousandFootTime > GoalET)
				{
					met = false;
				}
				if (GoalMPH > 0 && lastRace.playerTimeslip.trap1000MPH < GoalMPH)
				{
					met = false;
				}
			}
			if (GoalDistance == GameState.SIX_SIXTY_FEET)
			{
				if (GoalET > 0 && lastRace.playerTimeslip.sixSixtyFootTime > GoalET)
				{
					met = false;
				}
				if (GoalMPH > 0 && lastRace.playerTimeslip.trap660MPH < GoalMPH)
				{
					met = false;
				}
			}
			if (GoalDistance == GameState.HALF_MILE)
			{
				if (GoalET > 0 && lastRace.playerTimeslip.halfMileTime > GoalET)
				{
					met = false;
				}
				if (GoalMPH > 0 && lastRace.playerTimeslip.trapHalfMileMPH < GoalMPH)
				{
					met = false;
				}
			}
			if (GoalDistance == GameState.MILE)
			{
				if (GoalET > 0 && lastRace.playerTimeslip.mileTime > GoalET)
				{
					met = false;
				}
				if (GoalMPH > 0 && lastRace.playerTimeslip.trapMileMPH < GoalMPH)
				{
					met = false;
				}
			}
		}

		return met;
	}

	/// <summary>
	/// Being dropped or eliminated ends the event at once. A structured event also ends when
	/// qualifying is finished without DidQualify, or when every qualifying and elimination race is
	/// finished. With zero qualifying rounds, the first of those checks holds right away unless
	/// DidQualify is true. A single-race event ends once its one race is complete.
	/// </summary>
	public bool IsComplete ()
	{
		if (DroppedOut || Eliminated)
		{
			return true;
		} 
		else if(QualifyingRounds > 0 || EliminationRounds > 0)
		{
			if (Qualifying.FindAll(q => q.complete == true).Count == QualifyingRounds && DidQualify == false)
			{
				return true;
			}

			if (Qualifying.FindAll(q => q.complete == true).Count == QualifyingRounds)
			{
				if (Races.FindAll(r => r.complete == true).Count == EliminationRounds)
				{
					return true;
				}
			}
		}
		else
		{
			if (Races.FindAll(r => r.complete == true).Count == 1)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Unfinished qualifying races come before unfinished races in Races. A single-race event
	/// returns its only race even after it is finished.
	/// </summary>
	public Race CurrentRace ()
	{
		Race race = Qualifying.Find(q => q.complete == false);
		if (race == null)
		{
			race = Races.Find(r => r.complete == false);
		}
		if (race == null && Races.Count == 1)
		{
			race = Races[0];
		}
		
		// If there is still no race - then we shold delete the event.
		if (race == null)
		{
			// No race is left, so the event removes itself from CurrentEvents, saves, and sends
			// the UI back to the main screen. Callers must handle the null this returns.
			CurrentEvents.Remove(FindEventByID(EventID));
			Save();
			if (UIController.Instance.trackDetails != null)
			{
				UIController.Instance.trackDetails.SetActive(false);
			}

			UIController.Instance.RevertAmbientToStock();
			UIController.Instance.MainScreen();
			return null;
		}

		// Nitro classes are forced to a thousand feet and the pro tree on every call, whatever
		// distance the race was generated with.
		if (Vehicle.IsNitro(this.VehicleClass))
		{
			race.SetDistanceInFeet(GameState.THOUSAND_FEET);
			race.treeType = TreeType.PRO;
		}
		
		// A difficulty of 0 means none has been set yet. It is taken from the class difficulty
		// table at the player's class wins + 1. Power is interpolated between the class minimum
		// and maximum, so with min 500, max 1500 and difficulty 0.4 power is 900.
		if (race.difficulty == 0)
		{
			race.difficulty = RaceDifficulty.GetByClass(VehicleClass).GetDifficulty(PlayerProgress.Instance.RacesWon(VehicleClass) + 1);

			float minPower = RaceDifficulty.GetMinPower(this.VehicleClass);
			float maxPower = RaceDifficulty.GetMaxPower(this.VehicleClass);

			if (!Vehicle.IsNitro(this.VehicleClass))
			{
				// For the non-nitro classes, power is truncated to a whole number before it is
				// stored.
				int power = (int)(((maxPower - minPower) * race.difficulty) + minPower);
				
				race.opponentPowerBase = power;
				race.opponentPowerMin = power;
				race.opponentPowerRange = 0.05f;
				// Opponent skill is kept between 0.85 and 1.0, so easy races still get a fairly
				// skilled opponent.
				race.opponentSkill = Mathf.Clamp(race.difficulty, 0.85f, 1.0f);
			}
			else
			{
				float power = ((maxPower - minPower) * race.difficulty) + minPower;
				
				race.opponentPowerBase = power;
				race.opponentPowerMin = power;
				race.opponentPowerRange = 0.05f;	
				race.opponentSkill =  Mathf.Clamp(race.difficulty, 0.85f, 1.0f);
			}
		}
		
		return race;
	}
	
	public void ApplyResult (bool forcedWin = false)
	{
		ApplyResult(this, forcedWin);
	}
	
	/// <summary>
	/// Only Pro Mod, Funny Car and Top Fuel are gated, each behind the previous tier's champion
	/// level. Every other class returns true.
	/// </summary>
	public static bool IsChampionshipEligible (VehicleClass forClass)
	{
		if (forClass == VehicleClass.ProMod && GameState.PlayerLevel < PlayerLevel.PRO_STREET_CHAMPION)
		{
			return false;
		}
		
		if (forClass == VehicleClass.FunnyCar && GameState.PlayerLevel < PlayerLevel.PRO_MOD_CHAMPION)
		{
			return false;
		}
		
		if (forClass == VehicleClass.TopFuel && GameState.PlayerLevel < PlayerLevel.FUNNY_CAR_CHAMPION)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The four counts are for this class only. Championships and outlaw challenges are added
	/// regardless of the size cap below. Points events and single races stop being added once
	/// CurrentEvents reaches UnlockedTerritoryCount × 4, so with two territories nothing more is
	/// added at 8 events.
	/// </summary>
	static void GenerateNewEvents (VehicleClass forClass, int singleRacesWanted, int leadupsWanted, int outlawChallengesWanted, int pointsEarned, int pointsNeeded)
	{

		int singleRaceCount = CurrentEvents.FindAll(raceEvent => raceEvent.EventType == RaceEventType.SINGLE_RACE && raceEvent.VehicleClass == forClass).Count;
		int leadupsCount = CurrentEvents.FindAll(raceEvent => raceEvent.EventType == RaceEventType.SMALL_EVENT && raceEvent.VehicleClass == forClass).Count;
		int outlawChallengesCount = CurrentEvents.FindAll(raceEvent => raceEvent.EventType == RaceEventType.OUTLAW_CHALLENGE && raceEvent.VehicleClass == forClass).Count;
		int championShipCount = CurrentEvents.FindAll(raceEvent => raceEvent.EventType == RaceEventType.CHAMPIONSHIP_EVENT && raceEvent.VehicleClass == forClass).Count;

		RaceEvent championship = null;
    
		// HasChampionship() ignores vehicle class, so a championship of any class already listed
		// blocks a new one. Generation returns null during a defend window, when the level is
		// already on offer or when no pro track is unlocked, and AssignRacers and the null check
		// both accept null.
		if (HasChampionship () == false && IsChampionshipEligible(forClass))
		{
			championship = GenerateChampionship(forClass, pointsNeeded);
			AssignRacers(ref championship);

			if (championship != null)
			{
				// The championship is listed even while locked. Its lock depends on the retry
				// timer, XP and earned points, not on when it was generated.
				CurrentEvents.Add(championship);

				championship.IsLocked = !ReadyForChampionship(forClass, championship, pointsNeeded, pointsEarned);

				if(championship.IsLocked == false)
				{
					//WHEN CHAMP IS UNLOCKED WE HAVE TO DELETE THESE LEADUPS
					for(int e = CurrentEvents.Count; e-- > 0;)
					{
						// Once the championship unlocks, every points event of any class is
						// removed, which also stops the leadup top-up below while the championship
						// is ready.
						if(CurrentEvents[e].EventType == RaceEventType.SMALL_EVENT)
						{
							CurrentEvents.Remove(CurrentEvents[e]);
						}
					}
				}
			}
		} 
		else if (HasChampionship ())
		{
			championship = GetChampionship();
			// An existing championship is rechecked on every refresh, so it unlocks without being
			// regenerated once the timer, XP and points allow.
			championship.IsLocked = !ReadyForChampionship(forClass, championship, pointsNeeded, pointsEarned);
			if (championship.IsLocked == false)
			{
				for(int e = CurrentEvents.Count; e-- > 0;)
					{
						if(CurrentEvents[e].EventType == RaceEventType.SMALL_EVENT)
						{
							CurrentEvents.Remove(CurrentEvents[e]);
						}
					}
			}
		}
		
		// Unlike the class-filtered counts above, this one counts outlaw challenges of every
		// class. The stored outlaw event is already in the list, so at most one is added while
		// outlawChallengesWanted is 1.
		int outlawChallongeCount = CurrentEvents.FindAll(x => x.EventType == RaceEventType.OUTLAW_CHALLENGE).Count;
		
		if (PlayerProgress.Instance.TotalRacesWon % OUTLAW_INTERVAL == 0)
		{
			for(int currentOulawChallenge = outlawChallongeCount; currentOulawChallenge < outlawChallengesWanted; currentOulawChallenge++)
			{
				RaceEvent outlawChallenge = GenerateOutlawChallenge();
				if (outlawChallenge != null)
				{
					CurrentEvents.Add(outlawChallenge);
				}
			}
		} 
		

		// Points events are topped up when there is no championship, when none was obtained on
		// this pass, or when it is not yet ready. The last case repeats the lock test made above.
		if (HasChampionship() == false || championship == null || (championship != null && ReadyForChampionship(forClass, championship, pointsNeeded, pointsEarned) == false)) {
			// Counting starts from the points events this class already has, so with 3 wanted and
			// 1 listed, at most 2 are added.
			for (int currentLeadup = leadupsCount; currentLeadup < leadupsWanted; currentLeadup++) {
				
				if(CurrentEvents.Count >= GameState.UnlockedTerritoryCount * 4)
				{
					break;
				}
				
				// The class comes from GameState.CurrentVehicle, which is the same value
				// RefreshEvents passes in as forClass.
				RaceEvent smallEvent = GenerateSmallEvent (GameState.CurrentVehicle.Class);
				AssignRacers (ref smallEvent);
				if (smallEvent != null) {
					CurrentEvents.Add (smallEvent);
				} else {
					// A null event means no track was available, so trying again in this pass is
					// pointless.
					break;
				}
			}

		}

		for (int currentSingleRace = singleRaceCount; currentSingleRace < singleRacesWanted; currentSingleRace++) {
			
			if(CurrentEvents.Count >= GameState.UnlockedTerritoryCount * 4)
			{
				break;
			}
			
			// Single races are topped up the same way, up to singleRacesWanted, and stop at the
			// size cap or at the first null.
			RaceEvent quickRace = GenerateSingleRace (GameState.CurrentVehicle);
			AssignRacers (ref quickRace);
			if (quickRace != null) {
				CurrentEvents.Add (quickRace);
			} else {
				break;
			}
			
		}
	}
	
	/// <summary>
	/// Gives every race and qualifying race a random opponent name. One list of picked names is
	/// shared by both loops, so names are unique across the whole event as far as the rerolls
	/// allow. The resource name set here replaces the stock vehicle that GenerateRaces chose.
	/// </summary>
	public static void AssignRacers (ref RaceEvent raceEvent)
	{
		if (raceEvent == null)
		{
			return;
		}
		
		List<Name> alreadyPickedNames = new List<Name>();
		foreach (Race race in raceEvent.Races)
		{
			Name pickedName = Names.RandomName();
			int nameIterations = 0;
			
			// A repeat is rerolled up to 400 times. If the pool is smaller than the number of
			// races, a duplicate can still remain.
			while (alreadyPickedNames.Contains(pickedName) && nameIterations < 400)
			{
				
				pickedName = Names.RandomName();
				
				nameIterations++;
				
			}
			
			alreadyPickedNames.Add(pickedName);
			
			race.opponentResourceName = pickedName.ResourceName(raceEvent.VehicleClass);
			race.opponentName = pickedName.First + " " + pickedName.Last;
			
		}
		
		if (raceEvent.Qualifying != null && raceEvent.Qualifying.Count > 0)
		{
			foreach (Race qualifying in raceEvent.Qualifying)
			{
				Name pickedName = Names.RandomName();
				int nameIterations = 0;
				
				while (alreadyPickedNames.Contains(pickedName) && nameIterations < 400)
				{
					
					pickedName = Names.RandomName();
					
					nameIterations++;
					
				}
				
				alreadyPickedNames.Add(pickedName);
				
				qualifying.opponentResourceName = pickedName.ResourceName(raceEvent.VehicleClass);
				qualifying.opponentName = pickedName.First + " " + pickedName.Last;
				
			}
		}
	}

	/// <summary>
	/// Picks the "next allowed attempt" time for the class and the player's level. ApplyResult
	/// moves that time forward after a lost championship. A class and level that match no branch
	/// keep -1, which always passes the time check.
	/// </summary>
	public static bool ReadyForChampionship (VehicleClass vehicleClass, RaceEvent championship, int pointsNeeded, int pointsEarned)
	{
		bool ready = false;
		long nextChampionship = -1;

		if (vehicleClass == VehicleClass.Street && GameState.PlayerLevel >= PlayerLevel.SEMI_PRO_STREET_CHAMPION)
		{
			nextChampionship = PlayerProgress.Instance.NextProStreetChampionship;
		}
		else if (vehicleClass == VehicleClass.Street && GameState.PlayerLevel >= PlayerLevel.AMATEUR_STREET_CHAMPION)
		{
			nextChampionship = PlayerProgress.Instance.NextSemiProStreetChampionship;
		}
		else if (vehicleClass == VehicleClass.Street)
		{
			nextChampionship = PlayerProgress.Instance.NextAmteurStreetChampionship;
		}		
		else if (vehicleClass == VehicleClass.ProMod && GameState.PlayerLevel >= PlayerLevel.PRO_STREET_CHAMPION)
		{
			nextChampionship = PlayerProgress.Instance.NextProModChampionship;
		}
		else if (vehicleClass == VehicleClass.TopFuel && GameState.PlayerLevel >= PlayerLevel.SEMI_PRO_STREET_CHAMPION)
		{
			nextChampionship = PlayerProgress.Instance.NextTopFuelChampionship;
		}
		else if (vehicleClass == VehicleClass.FunnyCar && GameState.PlayerLevel >= PlayerLevel.PRO_MOD_CHAMPION)
		{
			nextChampionship = PlayerProgress.Instance.NextFunnyCarChampionship;
		}

		// All three must hold: the retry time has passed, GameState.XP reaches RequiredXP, and
		// earned points reach pointsNeeded. At 380 of 400 points the championship stays locked.
		if (DateTime.Now.Ticks > nextChampionship && GameState.XP >= championship.RequiredXP && pointsNeeded <= pointsEarned)
		{
			ready = true;
		}

		return ready;
	}
	
	/// <summary>
	/// Builds a championship for the class. For Street, the tier comes from the player's level. It
	/// returns null during the defend window, when no pro track is available, or when an event
	/// granting the same level is already listed. Otherwise it clears events sharing its track and
	/// fills participants and races.
	/// </summary>
	public static RaceEvent GenerateChampionship (VehicleClass forVehicleClass, int requiredPoints)
	{
		RaceEvent championship = new RaceEvent(forVehicleClass);
		championship.EventType = RaceEventType.CHAMPIONSHIP_EVENT;
		championship.VehicleClass = forVehicleClass;

		// Whatever these set, the values are replaced by PRO/PRO just before the track is picked,
		// so every championship runs on a pro track.
		if (forVehicleClass >= VehicleClass.FunnyCar)
		{
			championship.MinimumTrackLevel = TrackLevel.PRO;
			championship.MaximumTrackLevel = TrackLevel.PRO;
		}
		else if (forVehicleClass <= VehicleClass.ProMod)
		{
			championship.MinimumTrackLevel = TrackLevel.STATE;
			championship.MaximumTrackLevel = TrackLevel.PRO;
		}
		
		if (forVehicleClass == VehicleClass.Street && GameState.PlayerLevel >= PlayerLevel.SEMI_PRO_STREET_CHAMPION)
		{
			championship.EliminationRounds = 5;
			championship.QualifyingRounds = 4;
			championship.EarnedLevel = PlayerLevel.PRO_STREET_CHAMPION;
			championship.CashRaceBonus = 200;
			championship.CashRaceBonusIncrement = 25;
			championship.XPRaceBonus = 6;
			championship.XPRaceBonusIncrement = 2;
			championship.XPEarnings = new [] { 55, 45, 35 };
			championship.CashEarnings = new [] { 15000, 12000, 10000 };
			championship.TrackGrip = GenerateTrackGrip(new [] { 0.70F, 0.70F, 0.70F, 0.70F, 0.70F, 0.70F, 0.7F, 0.7F }, new [] { 0.90F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			championship.RetryDelay = TimeSpan.FromHours(4).Ticks;

			championship.DefendDelay = TimeSpan.FromDays(2).Ticks;
			championship.DefendExpiration = TimeSpan.FromDays(5).Ticks;

			championship.UnlockTerritory = GameState.RivalTerritory;
			championship.RequiredPoints = requiredPoints;
			championship.RequiredXP = 550;
			
			// Defend window: with DefendDelay of 2 days and a title won 1 day ago, this returns
			// null. The same call two days after the win builds the championship again.
			if (GameState.IsProStreetChampion && (DateTime.Now.Ticks - PlayerProgress.Instance.LastProStreetChampionshipWon < championship.DefendDelay))
			{
				return null;
			}
		} else if (forVehicleClass == VehicleClass.Street && GameState.PlayerLevel >= PlayerLevel.AMATEUR_STREET_CHAMPION)
		{
			championship.EliminationRounds = 4;
			championship.QualifyingRounds = 4;
			championship.EarnedLevel = PlayerLevel.SEMI_PRO_STREET_CHAMPION;
			championship.CashRaceBonus = 150;
			championship.CashRaceBonusIncrement = 20;
			championship.XPRaceBonus = 3;
			championship.XPRaceBonusIncrement = 1;
			championship.XPEarnings = new [] { 30, 25, 20 };
			championship.CashEarnings = new [] { 9000, 7000, 6500 };
			championship.TrackGrip = GenerateTrackGrip(new [] { 1.0F, 0.8F, 0.8F, 0.8F, 0.8F, 0.9F, 0.9F, 1.0F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			championship.RetryDelay = TimeSpan.FromHours(4).Ticks;

			championship.DefendDelay = TimeSpan.FromDays(2).Ticks;
			championship.DefendExpiration = TimeSpan.FromDays(5).Ticks;

			championship.UnlockTerritory = GameState.SecondOtherTerritory;
			championship.RequiredPoints = requiredPoints;
			championship.RequiredXP = 300;

			if (GameState.IsSemiProStreetChampion && (DateTime.Now.Ticks - PlayerProgress.Instance.LastSemiProStreetChampionshipWon < championship.DefendDelay))
			{
				return null;
			}
		} else if (forVehicleClass == VehicleClass.Street)
		{
			championship.EliminationRounds = 4;
			championship.QualifyingRounds = 4;
			championship.EarnedLevel = PlayerLevel.AMATEUR_STREET_CHAMPION;
			championship.CashRaceBonus = 100;
			championship.CashRaceBonusIncrement = 10;
			championship.XPRaceBonus = 2;
			championship.XPRaceBonusIncrement = 1;
			championship.XPEarnings = new [] { 15, 12, 10 };
			championship.CashEarnings = new [] { 7000, 6000, 5000 };
			championship.TrackGrip = GenerateTrackGrip(new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			championship.RetryDelay = TimeSpan.FromHours(2).Ticks;

			championship.DefendDelay = TimeSpan.FromDays(2).Ticks;
			championship.DefendExpiration = TimeSpan.FromDays(5).Ticks;

			championship.UnlockTerritory = GameState.FirstOtherTerritory;
			championship.RequiredPoints = requiredPoints;
			championship.RequiredXP = 100;
			
			if (GameState.IsAmateurStreetChampion && (DateTime.Now.Ticks - PlayerProgress.Instance.LastAmteurStreetChampionshipWon < championship.DefendDelay))
			{
				return null;
			}
		}
		else if (forVehicleClass == VehicleClass.Outlaw)
		{
			championship.EliminationRounds = 4;
			championship.QualifyingRounds = 4;
			// The Outlaw class uses the amateur street values, including the
			// AMATEUR_STREET_CHAMPION level it grants and the amateur defend check.
			championship.EarnedLevel = PlayerLevel.AMATEUR_STREET_CHAMPION;
			championship.CashRaceBonus = 100;
			championship.CashRaceBonusIncrement = 10;
			championship.XPRaceBonus = 2;
			championship.XPRaceBonusIncrement = 1;
			championship.XPEarnings = new [] { 15, 12, 10 };
			championship.CashEarnings = new [] { 7000, 6000, 5000 };
			championship.TrackGrip = GenerateTrackGrip(new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			championship.RetryDelay = TimeSpan.FromHours(2).Ticks;

			championship.DefendDelay = TimeSpan.FromDays(2).Ticks;
			championship.DefendExpiration = TimeSpan.FromDays(5).Ticks;

			championship.UnlockTerritory = GameState.FirstOtherTerritory;
			championship.RequiredPoints = requiredPoints;
			championship.RequiredXP = 100;
			
			if (GameState.IsAmateurStreetChampion && (DateTime.Now.Ticks - PlayerProgress.Instance.LastAmteurStreetChampionshipWon < championship.DefendDelay))
			{
				return null;
			}
		}
		else if (forVehicleClass == VehicleClass.ProMod)
		{
			championship.EliminationRounds = 6;
			championship.QualifyingRounds = 4;
			championship.EarnedLevel = PlayerLevel.PRO_MOD_CHAMPION;
			championship.CashRaceBonus = 500;
			championship.CashRaceBonusIncrement = 50;
			championship.XPRaceBonus = 8;
			championship.XPRaceBonusIncrement = 2;
			championship.XPEarnings = new [] { 200, 150, 100, 50 };
			championship.CashEarnings = new [] { 30000, 20000, 15000, 10000 };
			championship.TrackGrip = GenerateTrackGrip(new [] { 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			championship.RetryDelay = TimeSpan.FromHours(8).Ticks;

			championship.DefendDelay = TimeSpan.FromDays(4).Ticks;
			championship.DefendExpiration = TimeSpan.FromDays(5).Ticks;

			// The Pro Mod, Funny Car and Top Fuel tiers set no UnlockTerritory, so winning them
			// unlocks no territory.
			championship.RequiredPoints = requiredPoints;
			championship.RequiredXP = 2600;
			
			if (GameState.IsProModChampion && (DateTime.Now.Ticks - PlayerProgress.Instance.LastProModChampionshipWon < championship.DefendDelay))
			{
				return null;
			}
		}
		else if (forVehicleClass == VehicleClass.FunnyCar)
		{
			championship.EliminationRounds = 6;
			championship.QualifyingRounds = 4;
			championship.EarnedLevel = PlayerLevel.FUNNY_CAR_CHAMPION;
			championship.CashRaceBonus = 2000;
			championship.CashRaceBonusIncrement = 500;
			championship.XPRaceBonus = 12;
			championship.XPRaceBonusIncrement = 2;
			championship.XPEarnings = new [] { 200, 150, 100, 50 };
			championship.CashEarnings = new [] { 100000, 75000, 50000, 40000 };
			championship.TrackGrip = GenerateTrackGrip(new [] { 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			championship.RetryDelay = TimeSpan.FromHours(12).Ticks;

			championship.DefendDelay = TimeSpan.FromDays(4).Ticks;
			championship.DefendExpiration = TimeSpan.FromDays(5).Ticks;

			championship.RequiredPoints = requiredPoints;
			championship.RequiredXP = 100;
			
			if (GameState.IsFunnyCarChampion && (DateTime.Now.Ticks - PlayerProgress.Instance.LastFunnyCarChampionshipWon < championship.DefendDelay))
			{
				return null;
			}
		}
		else if (forVehicleClass == VehicleClass.TopFuel)
		{
			championship.EliminationRounds = 8;
			championship.QualifyingRounds = 6;
			championship.EarnedLevel = PlayerLevel.TOP_FUEL_CHAMPION;
			championship.CashRaceBonus = 2000;
			championship.CashRaceBonusIncrement = 500;
			championship.XPRaceBonus = 12;
			championship.XPRaceBonusIncrement = 2;
			championship.XPEarnings = new [] { 200, 150, 100, 50 };
			championship.CashEarnings = new [] { 120000, 95000, 60000, 50000 };
			championship.TrackGrip = GenerateTrackGrip(new [] { 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F, 0.5F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			championship.RetryDelay = TimeSpan.FromHours(12).Ticks;

			championship.DefendDelay = TimeSpan.FromDays(4).Ticks;
			championship.DefendExpiration = TimeSpan.FromDays(5).Ticks;

			championship.RequiredPoints = requiredPoints;
			championship.RequiredXP = 2000;
			
			if (GameState.IsTopFuelChampion && (DateTime.Now.Ticks - PlayerProgress.Instance.LastTopFuelChampionshipWon < championship.DefendDelay))
			{
				return null;
			}
		}
		
		championship.MinimumTrackLevel = TrackLevel.PRO;
		championship.MaximumTrackLevel = TrackLevel.PRO;
		championship.Track = Tracks.GetRandomTrack (championship.MinimumTrackLevel, championship.MaximumTrackLevel, true);

		// Null means no pro track is unlocked, so there is no championship to offer.
		if (championship.Track == null)
		{
			return null;
		}

		// Returns null if an event granting this level is already listed, so the same title is
		// never offered twice.
		foreach (RaceEvent e in CurrentEvents)
		{
			if (e.EarnedLevel == championship.EarnedLevel)
			{
				return null;
			}
		}
		
		// Removes every other current event on the same track name, so the championship's venue is
		// not shared. The loop counts down, so removal does not skip entries.
		for(int e = CurrentEvents.Count; e-- > 0;)
		{
			if(CurrentEvents[e].Track != null && CurrentEvents[e].Track.Name == championship.Track.Name)
			{
				CurrentEvents.Remove(CurrentEvents[e]);
			}
		}
	
		// Participants are generated before the races, and their count follows EliminationRounds.
		championship.Participants = GenerateParticipants(championship);
		
		// The generated races get rounds numbered from 1 because the event type is already
		// CHAMPIONSHIP_EVENT. RaceComplete uses those round numbers for the per-round bonus.
		championship.Qualifying = GenerateRaces(championship, RaceType.QUALIFYING, championship.QualifyingRounds);
		championship.Races = GenerateRaces(championship, RaceType.ELIMINATION, championship.EliminationRounds);
		
		return championship;
	}
	
	/// <summary>
	/// Both arrays must hold at least eight values, because every index from 0 to 7 is read.
	/// UnityEngine.Random.Range on floats includes both ends, so equal bounds give that exact
	/// value.
	/// </summary>
	static float[] GenerateTrackGrip (float[] minGrip, float[] maxGrip)
	{
		var grip = new [] { 
			UnityEngine.Random.Range(minGrip[0], maxGrip[0]), 
			UnityEngine.Random.Range(minGrip[1], maxGrip[1]), 
			UnityEngine.Random.Range(minGrip[2], maxGrip[2]), 
			UnityEngine.Random.Range(minGrip[3], maxGrip[3]), 
			UnityEngine.Random.Range(minGrip[4], maxGrip[4]), 
			UnityEngine.Random.Range(minGrip[5], maxGrip[5]), 
			UnityEngine.Random.Range(minGrip[6], maxGrip[6]),
			UnityEngine.Random.Range(minGrip[7], maxGrip[7]) 
		};
		
		// Make the grip smooth between the sections
		for (int i = 1; i < grip.Length; i++)
		{
			// Each section moves halfway toward the already-smoothed section before it. Raw values
			// 0.8, 1.0, 0.6 become 0.8, 0.9, 0.75.
			grip[i] = grip[i - 1] + ((grip[i] - grip[i - 1]) / 2);
		}
		
		return grip;
	}
	
	/// <summary>
	/// Builds a one-race event with class-based track levels and rewards. It returns null when no
	/// track is in range.
	/// </summary>
	public static RaceEvent GenerateSingleRace (Vehicle vehicle)
	{
		RaceEvent quickRace = new RaceEvent(vehicle.Class);
		quickRace.EventType = RaceEventType.SINGLE_RACE;
		
		if (vehicle.Class >= VehicleClass.FunnyCar)
		{
			quickRace.MinimumTrackLevel = TrackLevel.PRO;
			quickRace.MaximumTrackLevel = TrackLevel.PRO;
			// The two-entry reward arrays cover ApplyResult's only outcomes here: index 0 for a
			// win (position 1) and index 1 for a completed loss (position 2).
			quickRace.CashEarnings = new [] { 2000, 500 };
			quickRace.XPEarnings = new [] { 8, 4 };
		}
		else if (vehicle.Class == VehicleClass.ProMod)
		{
			quickRace.MinimumTrackLevel = TrackLevel.STATE;
			quickRace.MaximumTrackLevel = TrackLevel.PRO;
			quickRace.CashEarnings = new [] { 1500, 500 };
			quickRace.XPEarnings = new [] { 5, 2 };
		}
		else if (vehicle.Class == VehicleClass.Outlaw)
		{
			quickRace.MinimumTrackLevel = TrackLevel.STREET;
			quickRace.MaximumTrackLevel = TrackLevel.STREET;
			quickRace.CashEarnings = new [] { 1250, 500 };
			quickRace.XPEarnings = new [] { 3, 1 };
		}
		else if (vehicle.Class == VehicleClass.Street)
		{
			quickRace.MinimumTrackLevel = TrackLevel.COUNTY;
			quickRace.MaximumTrackLevel = TrackLevel.PRO;
			quickRace.CashEarnings = new [] { 1000, 500 };
			quickRace.XPEarnings = new [] { 2, 1 };
		}
		
		quickRace.Track = Tracks.GetRandomTrack(quickRace.MinimumTrackLevel, quickRace.MaximumTrackLevel);
		
		if (quickRace.Track == null)
		{
			return null;
		}
		
		// Single races leave QualifyingRounds and EliminationRounds at 0. That is how IsComplete
		// and RaceComplete recognise them.
		quickRace.Races = GenerateRaces(quickRace, RaceType.SINGLE, 1);
		
		return quickRace;
	}
	
	/// <summary>
	/// Builds a one-race test that grants wantedLicense when won with MetGoal true, or when the win
	/// is forced. The Street class is not in the XP switch, so its RequiredXP stays 0.
	/// </summary>
	public static RaceEvent GenerateLicenseTest (VehicleClass forVehicleClass, PlayerLicense wantedLicense, float goalET, int goalDistance)
	{
		RaceEvent raceEvent = new RaceEvent(forVehicleClass);
		
		if (forVehicleClass >= VehicleClass.FunnyCar)
		{
			raceEvent.MinimumTrackLevel = TrackLevel.PRO;
			raceEvent.MaximumTrackLevel = TrackLevel.PRO;
		}
		else if (forVehicleClass == VehicleClass.Outlaw)
		{
			raceEvent.MinimumTrackLevel = TrackLevel.STREET;
			raceEvent.MaximumTrackLevel = TrackLevel.STREET;
		}
		else if (forVehicleClass <= VehicleClass.ProMod)
		{
			raceEvent.MinimumTrackLevel = TrackLevel.STATE;
			raceEvent.MaximumTrackLevel = TrackLevel.PRO;
		}
		
		switch (forVehicleClass)
		{
		case VehicleClass.Outlaw:
			raceEvent.RequiredXP = 4000;
			break;
		case VehicleClass.ProMod:
			raceEvent.RequiredXP = 4000;
			break;
		case VehicleClass.FunnyCar:
			raceEvent.RequiredXP = 18000;
			break;
		case VehicleClass.TopFuel:
			raceEvent.RequiredXP = 50000;
			break;
		}
		
		// Setting GoalLosses to 0 makes any completed loss fail the goal. GoalET is checked
		// against the timeslip time for goalDistance, which is also the race distance.
		raceEvent.GoalLosses = 0;
		raceEvent.GoalET = goalET;
		raceEvent.GoalDistance = goalDistance;
		raceEvent.Distance = goalDistance;
		
		raceEvent.EventType = RaceEventType.LICENSE_TEST;
		raceEvent.EarnedLicense = wantedLicense;
		raceEvent.VehicleClass = forVehicleClass;
		raceEvent.Track = Tracks.GetRandomTrack(raceEvent.MinimumTrackLevel, raceEvent.MaximumTrackLevel);
		raceEvent.Races = GenerateRaces(raceEvent, RaceType.LICENSING, 1);
		
		return raceEvent;
	}
	
	/// <summary>
	/// Builds the outlaw challenge as a Street event on a street-level track, with one race against
	/// the ranked name just above the player. It returns null when no street track is available. It
	/// also posts a UI award announcing the challenge each time it succeeds.
	/// </summary>
	public static RaceEvent GenerateOutlawChallenge ()
	{
		RaceEvent quickRace = new RaceEvent(VehicleClass.Street);
		quickRace.EventType = RaceEventType.OUTLAW_CHALLENGE;
		
		quickRace.MinimumTrackLevel = TrackLevel.STREET;
		quickRace.MaximumTrackLevel = TrackLevel.STREET;
		
		quickRace.Track = Tracks.GetRandomTrack(quickRace.MinimumTrackLevel, quickRace.MaximumTrackLevel);
		quickRace.CashEarnings = new [] { 1000, 500 };
		quickRace.XPEarnings = new [] { 2, 1 };
		
		if (quickRace.Track == null)
		{
			return null;
		}
		
		quickRace.Races = GenerateRaces(quickRace, RaceType.OUTLAW, 1);

		if(quickRace != null)
		{
			// A rank of 0 or less is treated as unranked, so it becomes 101 and is saved. The
			// first challenger is then looked up at rank 100.
			if(PlayerProgress.Instance.OutlawRank <= 0)
			{
				PlayerProgress.Instance.OutlawRank = 101;
				PlayerProgress.Instance.Save();
			}
			
			Name outlaw = Names.GetByOutlawRank(PlayerProgress.Instance.OutlawRank - 1);
			
			// EarnedOutlawPosition is the challenger's rank, and ApplyResult gives it to the
			// player on a win. Winning against rank 100 sets OutlawRank to 100, so the next
			// challenge comes from 99.
			quickRace.EarnedOutlawPosition = outlaw.Rank;

			if (quickRace.Races != null && quickRace.Races.Count > 0)
			{
				// The random opponent from GenerateRaces is replaced with the ranked outlaw's name
				// and car.
				quickRace.Races[0].opponentName = outlaw.Full;
				quickRace.Races[0].opponentResourceName = outlaw.ResourceName(VehicleClass.Street);
			}

			UIController.Instance.AddAward("You have a new Outlaw Challenge from: \r\n" + outlaw.Full + " \r\nFor the number " + quickRace.EarnedOutlawPosition + " spot!");
		}
		
		return quickRace;
	}
	
	/// <summary>
	/// Builds a points event that leads up to the championship. ApplyResult adds
	/// ChampionshipPointsEarnings[FinishPosition - 1] to the class's championship points, so 100
	/// for a win and 40 for fourth. It returns null when no track is available.
	/// </summary>
	public static RaceEvent GenerateSmallEvent (VehicleClass forVehicleClass)
	{
		RaceEvent raceEvent = new RaceEvent(forVehicleClass);
		raceEvent.EventType = RaceEventType.SMALL_EVENT;
		raceEvent.VehicleClass = forVehicleClass;
		raceEvent.ChampionshipLeadup = true;
		
		if (forVehicleClass >= VehicleClass.FunnyCar)
		{
			raceEvent.MinimumTrackLevel = TrackLevel.STATE;
			raceEvent.MaximumTrackLevel = TrackLevel.PRO;
		}
		else if (forVehicleClass <= VehicleClass.ProMod)
		{
			raceEvent.MinimumTrackLevel = TrackLevel.COUNTY;
			raceEvent.MaximumTrackLevel = TrackLevel.PRO;
		}
		else if (forVehicleClass == VehicleClass.Outlaw)
		{
			raceEvent.MinimumTrackLevel = TrackLevel.STREET;
			raceEvent.MaximumTrackLevel = TrackLevel.STREET;
		}
		
		switch (forVehicleClass)
		{
		case VehicleClass.Street:
			// Street has 2 qualifying rounds and 4 elimination rounds, which makes a 16-car
			// bracket.
			raceEvent.QualifyingRounds = 2;
			raceEvent.PracticeRounds = 1;
			raceEvent.EliminationRounds = 4;
			raceEvent.TrackGrip = GenerateTrackGrip(new [] { 0.90F, 0.90F, 0.80F, 0.80F, 0.80F, 0.80F, 0.80F, 0.80F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			raceEvent.CashRaceBonus = 100;
			raceEvent.CashRaceBonusIncrement = 10;
			raceEvent.XPRaceBonus = 1;
			raceEvent.XPRaceBonusIncrement = 0;
			raceEvent.XPEarnings = new [] { 15, 12, 10 };
			raceEvent.CashEarnings = new [] { 5000, 4000, 3000 };
			raceEvent.ChampionshipPointsEarnings = new [] {100, 80, 60, 40};
			break;
		case VehicleClass.Outlaw:
			raceEvent.QualifyingRounds = 2;
			raceEvent.PracticeRounds = 1;
			raceEvent.EliminationRounds = 4;
			raceEvent.TrackGrip = GenerateTrackGrip(new [] { 0.90F, 0.90F, 0.80F, 0.80F, 0.80F, 0.80F, 0.80F, 0.80F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			raceEvent.CashRaceBonus = 200;
			raceEvent.CashRaceBonusIncrement = 20;
			raceEvent.XPRaceBonus = 2;
			raceEvent.XPRaceBonusIncrement = 0;
			raceEvent.XPEarnings = new [] { 15, 12, 10 };
			raceEvent.CashEarnings = new [] { 7000, 5000, 4000 };
			raceEvent.ChampionshipPointsEarnings = new [] {100, 80, 60, 40};
			break;
		case VehicleClass.ProMod:
			raceEvent.QualifyingRounds = 4;
			raceEvent.PracticeRounds = 2;
			raceEvent.EliminationRounds = 4;
			raceEvent.TrackGrip = GenerateTrackGrip(new [] { 0.70F, 0.70F, 0.50F, 0.50F, 0.50F, 0.50F, 0.50F, 0.50F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			raceEvent.CashRaceBonus = 300;
			raceEvent.CashRaceBonusIncrement = 30;
			raceEvent.XPRaceBonus = 5;
			raceEvent.XPRaceBonusIncrement = 1;
			raceEvent.XPEarnings = new [] { 45, 40, 35, 15 };
			raceEvent.CashEarnings = new [] { 8000, 6000, 5000, 2500 };
			raceEvent.ChampionshipPointsEarnings = new [] {100, 80, 60, 40};
			break;
		case VehicleClass.FunnyCar:
			raceEvent.QualifyingRounds = 4;
			raceEvent.PracticeRounds = 4;
			// Funny Car and Top Fuel have 6 elimination rounds, which makes a 64-car bracket plus
			// 20–50% extra entrants.
			raceEvent.EliminationRounds = 6;
			raceEvent.TrackGrip = GenerateTrackGrip(new [] { 0.60F, 0.60F, 0.60F, 0.60F, 0.70F, 0.80F, 0.80F, 0.80F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			raceEvent.CashRaceBonus = 1000;
			raceEvent.CashRaceBonusIncrement = 200;
			raceEvent.XPRaceBonus = 7;
			raceEvent.XPRaceBonusIncrement = 1;
			raceEvent.XPEarnings = new [] { 75, 70, 50, 25 };
			raceEvent.CashEarnings = new [] { 40000, 20000, 10000, 5000 };
			raceEvent.ChampionshipPointsEarnings = new [] {100, 80, 60, 40};
			break;
		case VehicleClass.TopFuel:
			raceEvent.QualifyingRounds = 4;
			raceEvent.PracticeRounds = 4;
			raceEvent.EliminationRounds = 6;
			raceEvent.TrackGrip = GenerateTrackGrip(new [] { 0.60F, 0.60F, 0.60F, 0.60F, 0.60F, 0.60F, 0.60F, 0.60F }, new [] { 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F, 1.0F });
			raceEvent.CashRaceBonus = 1000;
			raceEvent.CashRaceBonusIncrement = 200;
			raceEvent.XPRaceBonus = 7;
			raceEvent.XPRaceBonusIncrement = 1;
			raceEvent.XPEarnings = new [] { 75, 70, 50, 25 };
			raceEvent.CashEarnings = new [] { 50000, 25000, 10000, 5000 };
			raceEvent.ChampionshipPointsEarnings = new [] {100, 80, 60, 40};
			break;
		}
		
		raceEvent.Track = Tracks.GetRandomTrack(raceEvent.MinimumTrackLevel, raceEvent.MaximumTrackLevel);
		
		if (raceEvent.Track == null)
		{
			return null;
		}
		
		raceEvent.Participants = GenerateParticipants(raceEvent);
		
		raceEvent.Qualifying = GenerateRaces(raceEvent, RaceType.QUALIFYING, raceEvent.QualifyingRounds);
		raceEvent.Races = GenerateRaces(raceEvent, RaceType.ELIMINATION, raceEvent.EliminationRounds);
		
		return raceEvent;
	}
	
	public static List<Name> GenerateParticipants (RaceEvent raceEvent)
	{
		List<Name> participants = new List<Name>();
		int needed = raceEvent.NeededParticipants();
		// Add the extra entries over the set bracket
		needed += (int)(needed * UnityEngine.Random.Range(0.2f, 0.5f));
		
		// With 4 elimination rounds the bracket is 16, and a factor of 0.3 adds (int)4.8 = 4,
		// giving 20 names. The total always falls between 16 and 24.
		for (int p = 0; p < needed; p++)
		{
			participants.Add(Names.RandomName(participants));
		}
		
		return participants;
	}
	
	public int NeededParticipants ()
	{
		return NeededParticipants(this);
	}
	
	/// <summary>
	/// The bracket size is 2^EliminationRounds, so 4 rounds give 16 and 6 give 64. Zero rounds give
	/// 1.
	/// </summary>
	public static int NeededParticipants (RaceEvent raceEvent)
	{
		return (int)Mathf.Pow(2, raceEvent.EliminationRounds);
	}
	
	/// <summary>
	/// The payout for race index c is CashRaceBonus + CashRaceBonusIncrement × c. For a Pro Mod
	/// championship, c = 2 pays 500 + 50×2 = 600 cash on a win, and xpPayout is worked out the same
	/// way.
	/// </summary>
	public static List<Race> GenerateRaces (RaceEvent raceEvent, RaceType raceType, int count)
	{
		List<Race> results = new List<Race>();
		for (int c = 0; c < count; c++)
		{
			Race race = new Race(raceType);
			race.type = raceType;
			race.SetDistanceInFeet(raceEvent.Distance);
			race.name = Utility.RandomString(6);

			if (Vehicle.IsNitro(raceEvent.VehicleClass) || raceEvent.VehicleClass == VehicleClass.ProMod)
			{
				race.treeType = TreeType.PRO;
			}
			
			race.payout = raceEvent.CashRaceBonus + (raceEvent.CashRaceBonusIncrement * c);
			race.xpPayout = raceEvent.XPRaceBonus + (raceEvent.XPRaceBonusIncrement * c);
			
			List<Vehicle> opponentChoices = Vehicle.GetVehiclesByClass(raceEvent.VehicleClass);
			// The opponent gets a random stock vehicle of the event's class. AssignRacers and the
			// outlaw generator overwrite this resource name later.
			race.opponentResourceName = opponentChoices[UnityEngine.Random.Range(0, opponentChoices.Count)].stockResourceName;
			race.opponentPoweradder = string.Empty;
			// Every opponent starts at 1300 power. CurrentRace replaces this when it computes a
			// difficulty for a race whose difficulty is still 0.
			race.opponentPowerBase = 1300f;
			race.opponentPowerMin = 1300f;
			
			// Only championship races get round numbers here, and RaceComplete multiplies its
			// per-round bonus by race.round.
			if (raceEvent.EventType == RaceEventType.CHAMPIONSHIP_EVENT)
			{
				race.round = c + 1;
			}
			
			results.Add(race);
		}
		
		return results;
	}
	
	/// <summary>
	/// Sets only the type and a track from the default level range, with no races. It returns null
	/// when no track is found.
	/// </summary>
	public static RaceEvent GenerateSponsorship (VehicleClass forVehicleClass)
	{
		RaceEvent raceEvent = new RaceEvent(forVehicleClass);
		raceEvent.EventType = RaceEventType.SPONSORSHIP;
		raceEvent.Track = Tracks.GetRandomTrack(raceEvent.MinimumTrackLevel, raceEvent.MaximumTrackLevel);
		
		if (raceEvent.Track == null)
		{
			return null;
		}
		
		return raceEvent;
	}
	
	public static RaceEvent GenerateHiredgun (VehicleClass forVehicleClass)
	{
		RaceEvent raceEvent = new RaceEvent(forVehicleClass);
		raceEvent.EventType = RaceEventType.HIRED_GUN;
		raceEvent.Track = Tracks.GetRandomTrack(raceEvent.MinimumTrackLevel, raceEvent.MaximumTrackLevel);
		
		if (raceEvent.Track == null)
		{
			return null;
		}
		
		return raceEvent;
	}
	
	#region SEMI PRO STREET
	static List<Modification> StreetTireModifications ()
	{
		List<Modification> mods = new List<Modification>();
		return mods;
	}
	
	private static List<Modification> NoBarModifications ()
	{
		List<Modification> mods = new List<Modification>();
		
		return mods;
	}
	#endregion
	
	#region PRO MOD
	private static List<Modification> BlowerModifications ()
	{
		List<Modification> mods = new List<Modification>();
		
		return mods;
	}
	private static List<Modification> NitrousModifications ()
	{
		List<Modification> mods = new List<Modification>();
		
		return mods;
	}
	private static List<Modification> TurboModifications ()
	{
		List<Modification> mods = new List<Modification>();
		
		return mods;
	}
	private static List<Modification> NaturallyAspiratedModifications ()
	{
		List<Modification> mods = new List<Modification>();
		
		return mods;
	}
	#endregion
	
	/// <summary>
	/// Returns the display label for the event type. Types not listed get an empty string.
	/// </summary>
	public static string RaceEventTypeName (RaceEventType raceEventType)
	{
		string name = string.Empty;
		
		switch (raceEventType)
		{
		case RaceEventType.LICENSE_TEST:
			name = "License Test";
			break;
		case RaceEventType.OUTLAW_CHALLENGE:
			name = "Outlaw";
			break;
		case RaceEventType.SINGLE_RACE:
			name = "Quick Race";
			break;
		case RaceEventType.SMALL_EVENT:
			name = "Points Event";
			break;
		case RaceEventType.CLASS_EVENT:
			name = "Class Event";
			break;
		case RaceEventType.CHAMPIONSHIP_EVENT:
			name = "Championship";
			break;
		case RaceEventType.TUTORIAL:
			name = "Tutorial";
			break;
		case RaceEventType.MULTIPLAYER:
			name = "Multiplayer";
			break;
		case RaceEventType.SPONSORSHIP:
			name = "Sponsorship";
			break;
		case RaceEventType.HIRED_GUN:
			name = "Hired Gun";
			break;
		}
		
		return name;
	}
	
	/// <summary>
	/// Settles a finished event. It works out the finish position, spin tokens, licenses,
	/// territory, level, points, cash and XP, then removes the event and saves. forcedWin only
	/// bypasses MetGoal for licenses; it does not change the placement.
	/// </summary>
	public static void ApplyResult (RaceEvent raceEvent, bool forcedWin = false)
	{
		#region PLACEMENT
		raceEvent.FinishPosition = 0;
		int complete = 0; //How Many Races have been Complete
		int won = 0; //How Many Races Won
		
		foreach (Race race in raceEvent.Races) //Go Through The Races
		{
			if (race.won) //If Race is Won
			{
				won++; //Add to Wins
			}
			if (race.complete) //If Race is Complete
			{
				complete++; //Add to Completed Races
			}
		}
		
		// Winning every race in Races gives position 1, and an empty Races list also counts as all
		// won.
		if (won == raceEvent.Races.Count) 
		{
			raceEvent.FinishPosition = 1; //First Place 
		}
		else if (complete == raceEvent.Races.Count)
		{
			raceEvent.FinishPosition = 2; //Second Place
		}
		else
		{
			// An early exit is placed by how many races were completed. With 4 rounds, losing in
			// round 2 gives (5-2)+1 = 4, and losing in round 3 gives 3. Losing the final completes
			// every race, which gives 2 above.
			raceEvent.FinishPosition = ((raceEvent.EliminationRounds +1) - complete) + 1;  // Third Place or Better (Semi Finals)
		}
		
		#endregion PLACEMENT
		
	
		#region MULTIPLIER
		int tokensEarns = 0;
		if (raceEvent.EventType == RaceEventType.CHAMPIONSHIP_EVENT)
		{
			if (raceEvent.FinishPosition == 1)
			{
				// A championship win grants the token multiplier and resets earned points for Pro
				// Mod, Funny Car and Top Fuel. Street points are not reset here.
				tokensEarns = GameState.MemberTokenMultiplyer;

				if(raceEvent.VehicleClass == VehicleClass.ProMod)
				{
					PlayerProgress.Instance.ProModChampionPointsEarned = 0;
				}
				if(raceEvent.VehicleClass == VehicleClass.FunnyCar)
				{
					PlayerProgress.Instance.FunnyCarChampionPointsEarned = 0;
				}
				if(raceEvent.VehicleClass == VehicleClass.TopFuel)
				{
					PlayerProgress.Instance.TopFuelChampionPointsEarned = 0;
				}

			}
			else
			{
				
				// A championship that is not won pushes the next attempt to now + RetryDelay, for
				// example 8 hours later for Pro Mod.
				switch (raceEvent.EarnedLevel)
				{
				case PlayerLevel.AMATEUR_STREET_CHAMPION:
					PlayerProgress.Instance.NextAmteurStreetChampionship = DateTime.Now.Ticks + raceEvent.RetryDelay;
					break;
				case PlayerLevel.SEMI_PRO_STREET_CHAMPION:
					PlayerProgress.Instance.NextSemiProStreetChampionship = DateTime.Now.Ticks + raceEvent.RetryDelay;
					break;
				case PlayerLevel.PRO_STREET_CHAMPION:
					PlayerProgress.Instance.NextProStreetChampionship = DateTime.Now.Ticks + raceEvent.RetryDelay;
					break;
				case PlayerLevel.PRO_MOD_CHAMPION:
					PlayerProgress.Instance.NextProModChampionship = DateTime.Now.Ticks + raceEvent.RetryDelay;
					break;
				case PlayerLevel.FUNNY_CAR_CHAMPION:
					PlayerProgress.Instance.NextFunnyCarChampionship = DateTime.Now.Ticks + raceEvent.RetryDelay;
					break;
				case PlayerLevel.TOP_FUEL_CHAMPION:
					PlayerProgress.Instance.NextTopFuelChampionship = DateTime.Now.Ticks + raceEvent.RetryDelay;
					break;
				}
			}
		}
		else if (raceEvent.EventType == RaceEventType.SMALL_EVENT)
		{
			if (raceEvent.FinishPosition == 1)
			{
				tokensEarns = GameState.MemberTokenMultiplyer;
			}
		}
		else if (raceEvent.EventType == RaceEventType.OUTLAW_CHALLENGE && raceEvent.FinishPosition == 1 && ((PlayerProgress.Instance.OutlawRank % 10) == 0))
		{
			// Outlaw tokens check OutlawRank before the win updates it below, so tokens come when
			// the rank being left is a multiple of 10.
			tokensEarns = GameState.MemberTokenMultiplyer;
		}
		else if ((PlayerProgress.Instance.TotalRacesWon % 50) == 0 && (PlayerProgress.Instance.TotalRacesWon > 0))
		{
			// Events that are not championships, points events or token-earning outlaw wins still
			// pay tokens when total wins are a nonzero multiple of 50.
			tokensEarns = GameState.MemberTokenMultiplyer;
		}
		
		// If tokens were paid less than five minutes ago, none are paid now.
		if (GameState.LastSpinEarned > DateTime.Now.AddMinutes(-5).Ticks)
		{
			tokensEarns = 0;
		}

		if (tokensEarns > 0)
		{
			GameState.AddSpinTokens(tokensEarns);
			raceEvent.SpinTokensEarned = tokensEarns;
			GameState.LastSpinEarned = DateTime.Now.Ticks;
		}
		
		#endregion MULTIPLIER

		if (raceEvent.FinishPosition == 1)
		{
			// A license is granted only if the event carries one, the player does not hold it yet,
			// and the goal was met or the win forced.
			if (PlayerProgress.Instance.HasLicense (raceEvent.EarnedLicense) == false && raceEvent.EarnedLicense != PlayerLicense.NONE)
			{
				if (forcedWin || raceEvent.MetGoal())
				{
					PlayerProgress.Instance.Licenses.Add(raceEvent.EarnedLicense);
					raceEvent.LicenseEarned = raceEvent.EarnedLicense;
					// Earning the amateur street license raises a lower level to AMATEUR_STREET,
					// which RefreshEvents needs before it offers amateur street events.
					if (raceEvent.EarnedLicense == PlayerLicense.AMATUER_STREET && GameState.PlayerLevel < PlayerLevel.AMATEUR_STREET) GameState.PlayerLevel = PlayerLevel.AMATEUR_STREET;
					PlayerProgress.Instance.Save();

					UIController.Instance.AddAward("You just earned your \r\n " + Utility.LicenseName(raceEvent.LicenseEarned) + " license!");
					UIController.Instance.RefreshBalances();
				}
			}
			
			if (raceEvent.UnlockTerritory != Territory.NONE) //territory unlocked
			{
				if (raceEvent.UnlockTerritory == GameState.FirstOtherTerritory)
				{
					GameState.UnlockedTerritoryCount = 2;
					raceEvent.TerritoryUnlocked = GameState.FirstOtherTerritory;
				} 
				else if (raceEvent.UnlockTerritory == GameState.SecondOtherTerritory)
				{
					GameState.UnlockedTerritoryCount = 3;
					raceEvent.TerritoryUnlocked = GameState.SecondOtherTerritory;
				} 
				else if (raceEvent.UnlockTerritory == GameState.RivalTerritory)
				{
					GameState.UnlockedTerritoryCount = 4;
					raceEvent.TerritoryUnlocked = GameState.RivalTerritory;
				}

				UIController.Instance.AddAward("New territory unlocked:\r\n" + raceEvent.TerritoryUnlocked.ToString());
			}
			
			if (raceEvent.EarnedLevel != PlayerLevel.NONE) //New: Earned Player Level
			{
				// Levels are only ever raised. The champion flag and win time below are still set
				// on every win, and they drive the defend window in GenerateChampionship.
				if (raceEvent.EarnedLevel > GameState.PlayerLevel) //New: Earned Player Level that is greater than current
				{
					GameState.PlayerLevel = raceEvent.EarnedLevel;
					raceEvent.LevelEarned = raceEvent.EarnedLevel;
                    UIController.Instance.AddAward("New Level!\r\n" + Utility.LevelName(raceEvent.LevelEarned));

                    if (raceEvent.LevelEarned == PlayerLevel.PRO_STREET_CHAMPION)
                    {
                        UIController.Instance.AddAward("You may now race for the Pro Mod Championship!");
                    }

                    if (raceEvent.LevelEarned == PlayerLevel.PRO_MOD_CHAMPION)
                    {
                        UIController.Instance.AddAward("You may now race for the Funny Car Championship!");
                    }

                    if (raceEvent.LevelEarned == PlayerLevel.FUNNY_CAR_CHAMPION)
                    {
                        UIController.Instance.AddAward("You may now race for the Top Fuel Championship!");
                    }
				}
				switch (raceEvent.EarnedLevel) 
				{
				case PlayerLevel.AMATEUR_STREET_CHAMPION:
					GameState.IsAmateurStreetChampion = true;
					PlayerProgress.Instance.LastAmteurStreetChampionshipWon = DateTime.Now.Ticks;
					break;
				case PlayerLevel.SEMI_PRO_STREET_CHAMPION:
					GameState.IsSemiProStreetChampion = true;
					PlayerProgress.Instance.LastSemiProStreetChampionshipWon = DateTime.Now.Ticks;
					break;
				case PlayerLevel.PRO_STREET_CHAMPION:
					GameState.IsProStreetChampion = true;
					PlayerProgress.Instance.LastProStreetChampionshipWon = DateTime.Now.Ticks;
					break;
				case PlayerLevel.PRO_MOD_CHAMPION:
					GameState.IsProModChampion = true;
					PlayerProgress.Instance.LastProModChampionshipWon = DateTime.Now.Ticks;
					break;
				case PlayerLevel.FUNNY_CAR_CHAMPION:
					GameState.IsFunnyCarChampion = true;
					PlayerProgress.Instance.LastFunnyCarChampionshipWon = DateTime.Now.Ticks;
					break;
				case PlayerLevel.TOP_FUEL_CHAMPION:
					GameState.IsTopFuelChampion = true;
					PlayerProgress.Instance.LastTopFuelChampionshipWon = DateTime.Now.Ticks;
					break;
				}
			}

			if(raceEvent.EventType == RaceEventType.SMALL_EVENT)
			{
				// Winning a points event removes all single races, of any class, from the list.
				for(int e = CurrentEvents.Count; e-- > 0;)
				{
					if(CurrentEvents[e].EventType == RaceEventType.SINGLE_RACE)
					{
						CurrentEvents.Remove(CurrentEvents[e]);
					}
				}
			}
			
			if (raceEvent.EarnedOutlawPosition > 0)
			{
				PlayerProgress.Instance.OutlawRank = raceEvent.EarnedOutlawPosition;
				raceEvent.OutlawPositionEarned = raceEvent.EarnedOutlawPosition;
                UIController.Instance.AddAward("You are now #" + raceEvent.OutlawPositionEarned + " on the outlaw list!");
			}
		}
		
		// Only points events pay championship points, and only when FinishPosition - 1 is inside
		// the array. Position 5 against a 4-entry array earns nothing.
		if (raceEvent.EventType == RaceEventType.SMALL_EVENT && raceEvent.ChampionshipPointsEarnings != null && raceEvent.ChampionshipPointsEarnings.Length > raceEvent.FinishPosition - 1)
		{
			switch (raceEvent.VehicleClass)
			{
			case VehicleClass.Street:
				PlayerProgress.Instance.StreetChampionPointsEarned += raceEvent.ChampionshipPointsEarnings [raceEvent.FinishPosition - 1];
				break;
				
			case VehicleClass.ProMod:
				PlayerProgress.Instance.ProModChampionPointsEarned += raceEvent.ChampionshipPointsEarnings [raceEvent.FinishPosition - 1];
				break;
				
			case VehicleClass.FunnyCar:
				PlayerProgress.Instance.FunnyCarChampionPointsEarned += raceEvent.ChampionshipPointsEarnings [raceEvent.FinishPosition - 1];
				break;
				
			case VehicleClass.TopFuel:
				PlayerProgress.Instance.TopFuelChampionPointsEarned += raceEvent.ChampionshipPointsEarnings [raceEvent.FinishPosition - 1];
				break;
			}
		}
		
		// A position past the end of the reward array pays nothing. A Street championship has 3
		// entries, so 4th place gets no cash.
		if (raceEvent.CashEarnings != null && raceEvent.CashEarnings.Length > raceEvent.FinishPosition - 1)
		{
			GameState.AddCash(raceEvent.CashEarnings [raceEvent.FinishPosition - 1]);
			raceEvent.CashEarned += raceEvent.CashEarnings [raceEvent.FinishPosition - 1];
		}
		
		if (raceEvent.XPEarnings != null && raceEvent.XPEarnings.Length > raceEvent.FinishPosition - 1)
		{
			GameState.AddXP(raceEvent.XPEarnings [raceEvent.FinishPosition - 1]);
			raceEvent.XPEarned += raceEvent.XPEarnings [raceEvent.FinishPosition - 1];
		}
		
		// The event is removed by EventID, not by reference, so it is still found after Save has
		// replaced the outlaw instance. If the ID is not found, the result is null and
		// List.Remove(null) simply returns false.
		CurrentEvents.Remove(FindEventByID(raceEvent.EventID));
		Save();
		PlayerProgress.Instance.Save();
	}
	
	public string EventID { get; set; }
	/// <summary>
	/// A linear scan that returns the first event with this ID, or null.
	/// </summary>
	public static RaceEvent FindEventByID (string eventID)
	{
		for (int e = 0; e < CurrentEvents.Count; e++)
		{
			if (CurrentEvents[e].EventID == eventID)
			{
				return CurrentEvents[e];
			}
		}
		
		return null;
	}
	
	public float GoalReaction { get; set; }
	public float GoalSixtyFoot { get; set; }
	public float GoalET { get; set; }
	public float GoalMPH { get; set; }
	public int GoalLosses { get; set; }
	public int GoalDistance { get; set; }
	
	/// <summary>
	/// These record what was actually paid, for display. RaceComplete resets the first three to 0
	/// at the start of each race, while ApplyResult adds its rewards on top with +=.
	/// </summary>
	public int SpinTokensEarned { get; set; }
	public int CashEarned { get; set; }
	public int XPEarned { get; set; }
	public Territory TerritoryUnlocked { get; set; }
	public PlayerLicense LicenseEarned { get; set; }
	public PlayerLevel LevelEarned { get; set; }
	
	public bool DidQualify { get; set; }
	public int OutlawPositionEarned { get; set; }

	/// <summary>
	/// Reads the class's running championship points from PlayerProgress. Classes without a
	/// counter, such as Outlaw, give 0.
	/// </summary>
	public int PointsEarned
	{
		get
		{
			switch (this.VehicleClass)
			{
			case VehicleClass.Street:
				return PlayerProgress.Instance.StreetChampionPointsEarned;

			case VehicleClass.ProMod:
				return PlayerProgress.Instance.ProModChampionPointsEarned;

			case VehicleClass.FunnyCar:
				return PlayerProgress.Instance.FunnyCarChampionPointsEarned;

			case VehicleClass.TopFuel:
				return PlayerProgress.Instance.TopFuelChampionPointsEarned;
			}

			return 0;
		}
	}

	/// <summary>
	/// PriorityEvent returns the first event with this flag set, except in multiplayer mode.
	/// </summary>
	public bool CurrentEvent {  get; set;}
	public List<Name> Participants { get; set; }
	public int FinishPosition { get; set;}

	public bool OverrideLock { get; set; }

	/// <summary>
	/// Empties the race and modification lists, while names, earnings and results stay on the
	/// event.
	/// </summary>
	public void PrepareForArchive ()
	{
		Races.Clear();
		Qualifying.Clear();
		
		RequiredMods.Clear();
		IllegalMods.Clear();
	}

	/// <summary>
	/// The entry at index NeededParticipants() - 1 is the last spot in the bracket, so the
	/// 16th-fastest time for a 16-car bracket. QualifyingTimes must be at least that long.
	/// </summary>
	public QualifyingTime QualifyingCutOff ()
	{
		return QualifyingTimes[this.NeededParticipants() - 1];
	}

	/// <summary>
	/// Returns the player's 1-based place on the qualifying board. If the player is missing, it
	/// returns Count + 1.
	/// </summary>
	public int QualifiedPosition ()
	{
		int position = 1; //Int for Position
		
		for (position = 1; position <= QualifyingTimes.Count; position++) //Go through all the Qualifying Times
		{
			if (QualifyingTimes[position - 1].IsPlayer) //If Time is Player's Time
			{
				break; //Found! We Got It!
			}
		}
		
		return position;
	}

	/// <summary>
	/// Returns the player's 1-based place on the elimination board, or Count + 1 if the player is
	/// missing.
	/// </summary>
	public int EliminationPosition ()
	{
		int position = 1;
		
		for (position = 1; position <= EliminationTimes.Count; position++)
		{
			if (EliminationTimes[position - 1].IsPlayer)
			{
				break;
			}
		}
		
		return position;
	}

	public bool IsQualified ()
	{
		// Place 16 qualifies for a 16-car bracket and place 17 does not. A red-light qualifying
		// time is stored as 999 and sorts last.
		return QualifiedPosition() <= this.NeededParticipants();
	}

	/// <summary>
	/// Records one finished race. It pays or charges the race payout, pays any rival bonus, updates
	/// the elimination or qualifying board, picks the next opponent, pays the per-round bonus,
	/// counts the class win or loss, and saves. race.playerTimeslip must be set whenever an
	/// opponent timeslip is present, because the board code reads both.
	/// </summary>
	public void RaceComplete (Race race, bool won, bool forcedWin = false)
	{
		CashEarned = 0;
		XPEarned = 0;
		SpinTokensEarned = 0;
		
		race.complete = true;
		race.won = won;
		
		if (race.won)
		{
			GameState.AddCash(race.payout);
			CashEarned += race.payout;
			
			Name opponent = Names.Get(race.opponentName);
			if (opponent != null && opponent.Territory == GameState.RivalTerritory)
			{
				int bonus = RivalBonus;
				if (bonus == 0)
				{
					bonus = GameState.BASE_RIVAL_BONUS;
				}
				
				UIController.Instance.AddAward("You beat a rival!\r\n +" + bonus.ToString("$0,0"));
				GameState.AddCash(bonus);
				CashEarned += bonus;
			}
		}
		else
		{
			// A loss charges whatever GameState.ProtectWager returns for the payout, and
			// CashEarned goes down by the same amount.
			GameState.SpendCash(GameState.ProtectWager(race.payout));
			CashEarned -= (int)GameState.ProtectWager(race.payout);
		}

		if (race.type == RaceType.ELIMINATION) //The Race is an Elimination Race
		{
			if (!won)    //If Not Won
			{
				// Losing an elimination race sets Eliminated, which makes IsComplete true straight
				// away.
				Eliminated = true; //You are Eliminated
			}
			else  //You Won the Eliminiation Race
			{
				QualifyingTime playerTime = null;

				if (EliminationTimes != null)
				{
					// The player's earlier best time is kept before the board is cleared, so the
					// rebuilt board still shows the best run.
					playerTime = EliminationTimes.Find(q => q.IsPlayer);
					EliminationTimes.Clear();
				}
				else
				{
					EliminationTimes = new List<QualifyingTime>();
				}

				// The beaten opponent is found by full name and dropped from the field.
				Participants.Remove(Participants.Find(p => p.Full == race.opponentName)); //Remove Opponent from Participants
				
				// EliminationRound() already counts this race as complete. With 4 rounds, winning
				// round 1 gives halfRound 3, so the field is trimmed to 2^3 = 8 names. After the
				// final, halfRound is 0: nothing is trimmed and no next opponent is picked.
				int halfRound = EliminationRounds - (EliminationRound() - 1); //What Round it is
				int position = (int)Mathf.Pow(2, halfRound); //Another Half-Round, I Think
				
				if (halfRound > 0)
				{
					Participants.RemoveRange(position, Participants.Count - position); //Remove Opponents
				}
				
				if (race.opponentTimeslip != null) //What you Win Against
				{
					float time = race.opponentTimeslip.finishTime; //It's Time
					float speed = race.opponentTimeslip.finishMPH; //It's Speed
					
					foreach (Name participant in Participants) //Go Through Participants
					{
						// Each remaining participant gets the beaten opponent's time plus 0–5% of
						// it, scaled again by a random factor between a quarter and the whole of
						// that amount. Speed gets up to 2% the same way. So no synthetic time
						// beats the opponent's actual time.
						float randomTime = time * (UnityEngine.Random.Range(0, 0.05f)); //Random Time Adjustment
						float randomSpeed = speed * (UnityEngine.Random.Range(0, 0.02f)); //Random Speed Adjustment
						
						randomTime = (UnityEngine.Random.Range(randomTime / 4, randomTime)); //Minimum 4th / Perfect Control
						randomSpeed = (UnityEngine.Random.Range(randomSpeed / 4, randomSpeed)); //Minimum 4th / Perfect Control
						
						EliminationTimes.Add(new QualifyingTime(participant, time + randomTime, speed + randomSpeed));  //Add to Qualifying Times (Elimination)
					}
					
					EliminationTimes.Sort(delegate (QualifyingTime x, QualifyingTime y)      //Sort Qualifying Times (Elimination); Grid (Elimination)
					                      {
						return x.Time.CompareTo(y.Time);
					});
					
					// The player's entry is replaced only when there was none before or when this
					// race's time is lower than the stored best.
					if (playerTime == null)
					{
						playerTime = new QualifyingTime(new Name(string.Empty, string.Empty), race.playerTimeslip.finishTime, race.playerTimeslip.finishMPH, true, false); //Add to Qualifying
					}
					else if (playerTime.Time > race.playerTimeslip.finishTime)
					{
						playerTime = new QualifyingTime(new Name(string.Empty, string.Empty), race.playerTimeslip.finishTime, race.playerTimeslip.finishMPH, true, false);
					}
					
					EliminationTimes.Add(playerTime);
					
					// After the player is added, the board is sorted again in ascending time so
					// the fastest entry comes first.
					EliminationTimes.Sort(delegate (QualifyingTime x, QualifyingTime y)      //Sort Qualifying Times (Elimination); Grid (Elimination)
					                      {
						return x.Time.CompareTo(y.Time);
					});
				}
				
				// Find a random opponent for the next round
				if (halfRound > 0)
				{
					// The next opponent is drawn at random from the whole remaining field and
					// written onto the race CurrentRace returns.
					Name picked = Participants[UnityEngine.Random.Range(0, Participants.Count)];
					CurrentRace().opponentName = picked.First + @" " + picked.Last;
				}
			}
		}
		else if (race.type == RaceType.QUALIFYING) //The Race is a Qualifying Race
		{
			QualifyingTime playerTime = null;

			if (QualifyingTimes != null)
			{
				playerTime = QualifyingTimes.Find(q => q.IsPlayer);
				// The qualifying board is rebuilt from scratch after every qualifying race. Only
				// the player's best time carries over.
				QualifyingTimes.Clear();
			}
			else
			{
				QualifyingTimes = new List<QualifyingTime>();
			}
			
			if (race.opponentTimeslip != null) //opponent time equals race time
			{
				float time = race.opponentTimeslip.finishTime;
				float speed = race.opponentTimeslip.finishMPH;
				
				foreach (Name participant in Participants) //Go through Participants
				{
					float randomTime = time * (UnityEngine.Random.Range(0, 0.05f));
					float randomSpeed = speed * (UnityEngine.Random.Range(0, 0.02f));
					
					randomTime = (UnityEngine.Random.Range(randomTime / 4, randomTime));
					randomSpeed = (UnityEngine.Random.Range(randomSpeed / 4, randomSpeed));
					
					QualifyingTimes.Add(new QualifyingTime(participant, time + randomTime, speed + randomSpeed)); //Add to Qualifying Times (Elimination)
				}
				
				foreach (QualifyingTime qt in QualifyingTimes)
				{
					if (qt.Name.First + " " + qt.Name.Last == race.opponentName)
					{
						// The opponent actually raced gets their real timeslip values in place of
						// the synthetic ones.
						qt.Time = race.opponentTimeslip.finishTime;
						qt.Speed = race.opponentTimeslip.finishMPH;
					}
				}
				
				if (playerTime == null)
				{
					playerTime = new QualifyingTime(new Name(string.Empty, string.Empty), race.playerTimeslip.finishTime, race.playerTimeslip.finishMPH, true, race.PlayerRedLight()); //Add to Qualifying
				}
				else if (playerTime.Time > race.playerTimeslip.finishTime)
				{
					playerTime = new QualifyingTime(new Name(string.Empty, string.Empty), race.playerTimeslip.finishTime, race.playerTimeslip.finishMPH, true, race.PlayerRedLight());
				}
				
				if (playerTime.RedLight)
				{
					// A red-light run gets a time of 999, which puts it last on the board unless
					// an earlier clean best was kept.
					playerTime.Time = 999;
				}
				
				QualifyingTimes.Add(playerTime);
				
				QualifyingTimes.Sort(delegate (QualifyingTime x, QualifyingTime y)       //Sort Qualifying Times (Elimination); Grid (Elimination)
				                     {
					return x.Time.CompareTo(y.Time);
				});
				
				// QualifyingRound() already counts this race, so the test holds right after the
				// last qualifying run. With 4 rounds, that is 5 - 1 = 4.
				if (QualifyingRound() - 1 == QualifyingRounds)
				{
					if (IsQualified())
					{
						if (QualifiedPosition() == 1)
						{
							SpinTokensEarned = GameState.MemberTokenMultiplyer;
							GameState.AddSpinTokens(SpinTokensEarned);
							UIController.Instance.AddAward("You qualified in the #1 position!\r\nYou've earned " + SpinTokensEarned + (SpinTokensEarned > 1 ? " Spin Tokens!" : " Spin Token!"));
						}
						
						// Keeps the first NeededParticipants() - 1 names in list order, not board
						// order. With the player, that makes a full bracket; of 20 names for a
						// 16-car bracket, 15 stay.
						Participants.RemoveRange(this.NeededParticipants() - 1,
						                         Participants.Count - this.NeededParticipants() + 1); //Remove Extra People (Remove Extra Racers in Elimination); Grid (Elimination))
						
						DidQualify = true;
					}
					else
					{
						DidQualify = false;
					}
				}
				
				// Find a random opponent for the next round
				Name picked = Participants[UnityEngine.Random.Range(0, Participants.Count)];
				// After the last qualifying run, CurrentRace returns the first elimination race,
				// so this names the first-round opponent.
				CurrentRace().opponentName = picked.First + @" " + picked.Last;
				CurrentRace().opponentResourceName = picked.ResourceName(this.VehicleClass);
			}
			else
			{
				// With no opponent timeslip the board is not updated and the player is simply
				// counted as qualified.
				DidQualify = true;
			}
		}

		if (QualifyingRounds > 0 || EliminationRounds > 0)
		{
			// The per-round bonus is paid for every race of a structured event, won or lost. It
			// uses race.round, while the win payout from GenerateRaces uses the zero-based index.
			GameState.AddCash(CashRaceBonus + (CashRaceBonusIncrement * race.round));
			GameState.AddXP(XPRaceBonus + (XPRaceBonusIncrement * race.round));
			
			CashEarned += CashRaceBonus + (CashRaceBonusIncrement * race.round);
			XPEarned += XPRaceBonus + (XPRaceBonusIncrement * race.round);
		}
		
		// Win and loss counters exist for Street, Pro Mod, Funny Car and Top Fuel. Other classes
		// are not counted.
		switch (this.VehicleClass)
		{
		case VehicleClass.Street:
			if (won)
			{
				PlayerProgress.Instance.AmatuerStreetRacesWon++;
			}
			else
			{
				PlayerProgress.Instance.AmatuerStreetRacesLost++;
			}
			break;
		case VehicleClass.ProMod:
			if (won)
			{
				PlayerProgress.Instance.ProModRacesWon++;
			}
			else
			{
				PlayerProgress.Instance.ProModRacesLost++;
			}
			break;
		case VehicleClass.FunnyCar:
			if (won)
			{
				PlayerProgress.Instance.FunnyCarRacesWon++;
			}
			else
			{
				PlayerProgress.Instance.FunnyCarRacesLost++;
			}
			break;
		case VehicleClass.TopFuel:
			if (won)
			{
				PlayerProgress.Instance.TopFuelRacesWon++;
			}
			else
			{
				PlayerProgress.Instance.TopFuelRacesLost++;
			}
			break;
		}
		
		PlayerProgress.Instance.Save();
		// Both player progress and CurrentEvents are saved after every race, so a restart resumes
		// from the last completed race.
		Save();
	}

	public List<QualifyingTime> Qualifiers()
	{
		// Returns the top bracket-sized slice of the qualifying board. GetRange throws if the
		// board holds fewer entries than NeededParticipants().
		return QualifyingTimes.GetRange(0, NeededParticipants());
	}

	public static void ApplyLoss (RaceEvent raceEvent)
	{
	}
}
