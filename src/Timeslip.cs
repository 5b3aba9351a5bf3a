using System.Globalization;
using System.Text;

/// <summary>
/// One lane's results for a run. Times are seconds from the launch, speeds are mph. RaceTiming
/// fills it; Serialize() and Timeslip(string) carry it over the network as text.
/// </summary>
public class Timeslip
{
	public float startTime;
	public float reactionTime;
	public float sixtyFootTime;
	public float trap330Time;
	public float threeThirtyFootTime;
	public float trap330MPH;
	public float trap660Time;
	public float sixSixtyFootTime;
	public float trap660MPH;
	public float trap1000Time;
	public float thousandFootTime;
	public float trap1000MPH;
	public float trap1Time;
	public float quarterMileTime;
	public float trap1320MPH;
	public float trapHalfMileTime;
	public float halfMileTime;
	public float trapHalfMileMPH;
	public float trapMileTime;
	public float mileTime;
	public float trapMileMPH;
	public float finishTime;
	public float finishMPH;
	public float dialTime;
	public float overUnderTime;
	public float margin;
	public float realTimeFinish;
	public float runFPS;
	public bool won;
	public bool disqualified;

	const int FLOAT_COUNT = 28;

	public Timeslip()
	{
	}

	/// <summary>
	/// Reads what Serialize() wrote. Missing trailing values stay 0 / false.
	/// </summary>
	public Timeslip(string serialized)
	{
		string[] values = serialized.Split('|');
		for (int i = 0; i < FLOAT_COUNT && i < values.Length; i++)
		{
			Field(i) = float.Parse(values[i], CultureInfo.InvariantCulture);
		}
		won = values.Length > FLOAT_COUNT && values[FLOAT_COUNT] == "1";
		disqualified = values.Length > FLOAT_COUNT + 1 && values[FLOAT_COUNT + 1] == "1";
	}

	/// <summary>
	/// The 28 floats in a fixed order, then won and disqualified as 1/0, joined by '|'. Floats use
	/// the invariant culture and round-trip format, so the reader gets the same values back.
	/// </summary>
	public string Serialize()
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < FLOAT_COUNT; i++)
		{
			text.Append(Field(i).ToString("R", CultureInfo.InvariantCulture)).Append('|');
		}
		text.Append(won ? "1" : "0").Append('|').Append(disqualified ? "1" : "0");
		return text.ToString();
	}

	// The wire order of the float fields.
	ref float Field(int index)
	{
		switch (index)
		{
			case 0: return ref startTime;
			case 1: return ref reactionTime;
			case 2: return ref sixtyFootTime;
			case 3: return ref trap330Time;
			case 4: return ref threeThirtyFootTime;
			case 5: return ref trap330MPH;
			case 6: return ref trap660Time;
			case 7: return ref sixSixtyFootTime;
			case 8: return ref trap660MPH;
			case 9: return ref trap1000Time;
			case 10: return ref thousandFootTime;
			case 11: return ref trap1000MPH;
			case 12: return ref trap1Time;
			case 13: return ref quarterMileTime;
			case 14: return ref trap1320MPH;
			case 15: return ref trapHalfMileTime;
			case 16: return ref halfMileTime;
			case 17: return ref trapHalfMileMPH;
			case 18: return ref trapMileTime;
			case 19: return ref mileTime;
			case 20: return ref trapMileMPH;
			case 21: return ref finishTime;
			case 22: return ref finishMPH;
			case 23: return ref dialTime;
			case 24: return ref overUnderTime;
			case 25: return ref margin;
			case 26: return ref realTimeFinish;
			default: return ref runFPS;
		}
	}
}
