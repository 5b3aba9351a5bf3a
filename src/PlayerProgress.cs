using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Career progress that is not per car: championship points, races won and lost per class,
/// licences, outlaw rank and the championship times (DateTime ticks). Kept as JSON in
/// PlayerPrefs through DataStore under "PlayerProgress"; Save() after every change.
/// </summary>
public class PlayerProgress
{
	const string KEY = "PlayerProgress";

	static PlayerProgress instance;
	static string loadedText;

	/// <summary>
	/// Loaded on first use, and loaded again whenever the stored text is no longer what was last
	/// loaded or saved (progress reset, cloud restore).
	/// </summary>
	public static PlayerProgress Instance
	{
		get
		{
			string text = DataStore.GetString(KEY, string.Empty);
			if (instance == null || text != loadedText)
			{
				instance = text == string.Empty ? new PlayerProgress() : JsonConvert.DeserializeObject<PlayerProgress>(text);
				loadedText = text;
			}
			return instance;
		}
	}

	public PlayerProgress()
	{
		Licenses = new List<PlayerLicense>();
	}

	public int StreetChampionPointsEarned { get; set; }
	public int ProModChampionPointsEarned { get; set; }
	public int FunnyCarChampionPointsEarned { get; set; }
	public int TopFuelChampionPointsEarned { get; set; }

	public int AmatuerStreetRacesWon { get; set; }
	public int AmatuerStreetRacesLost { get; set; }
	public int ProModRacesWon { get; set; }
	public int ProModRacesLost { get; set; }
	public int FunnyCarRacesWon { get; set; }
	public int FunnyCarRacesLost { get; set; }
	public int TopFuelRacesWon { get; set; }
	public int TopFuelRacesLost { get; set; }

	public List<PlayerLicense> Licenses { get; set; }

	// 0 or less means not on the outlaw list.
	public int OutlawRank { get; set; }

	// Earliest time a lost championship may be tried again.
	public long NextAmteurStreetChampionship { get; set; }
	public long NextSemiProStreetChampionship { get; set; }
	public long NextProStreetChampionship { get; set; }
	public long NextProModChampionship { get; set; }
	public long NextFunnyCarChampionship { get; set; }
	public long NextTopFuelChampionship { get; set; }

	// When each title was last won (start of its defend window).
	public long LastAmteurStreetChampionshipWon { get; set; }
	public long LastSemiProStreetChampionshipWon { get; set; }
	public long LastProStreetChampionshipWon { get; set; }
	public long LastProModChampionshipWon { get; set; }
	public long LastFunnyCarChampionshipWon { get; set; }
	public long LastTopFuelChampionshipWon { get; set; }

	[JsonIgnore]
	public int TotalRacesWon
	{
		get { return AmatuerStreetRacesWon + ProModRacesWon + FunnyCarRacesWon + TopFuelRacesWon; }
	}

	public int RacesWon(VehicleClass vehicleClass)
	{
		switch (vehicleClass)
		{
		case VehicleClass.Street:
			return AmatuerStreetRacesWon;
		case VehicleClass.ProMod:
			return ProModRacesWon;
		case VehicleClass.FunnyCar:
			return FunnyCarRacesWon;
		case VehicleClass.TopFuel:
			return TopFuelRacesWon;
		}
		return 0;
	}

	public bool HasLicense(PlayerLicense license)
	{
		return Licenses.Contains(license);
	}

	public void Save()
	{
		instance = this;
		loadedText = JsonConvert.SerializeObject(this);
		DataStore.SetString(KEY, loadedText);
	}
}
