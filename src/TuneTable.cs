/*
 * Holds one car tune: gear and axle ratios, suspension, tyre pressure, RPM points, wheelie bar,
 * fuel, timing and a delay box. It also holds per-power figures such as grip, reaction, weight and
 * dial-in. A tune is parsed from or serialized to a pipe-separated string, or filled with category
 * defaults. A static table of 21 rows, ordered by power from 300 to 1600, backs two lookups:
 * GetTune copies the nearest row at or below a power and finishes it with defaults and a
 * power-scaled rear ratio, and CalculateDialIn interpolates a dial-in between rows.
 */
using System;
using UnityEngine;


public class TuneTable
{
	/// <summary>
	/// Table rows hold their band's power. GetTune replaces it with the exact requested power,
	/// which FinalRatio then reads.
	/// </summary>
	public float powerLevel;
	public int launchRPM;
	/// <summary>
	/// Only table rows set this value, and Serialized does not save it.
	/// </summary>
	public int shiftRPM;
	public float maxRPM;
	public float grip;
	public float reaction;
	public float weight;
	
	public float wheelieBarHeight = 4f;
	
	public float firstRatio;
	public float secondRatio;
	public float thirdRatio;
	public float fourthRatio;
	public float fifthRatio;
	public float sixthRatio;
	public float rearRatio;
	
	public float dialIn;
	
	public float rearRebound;
	public float rearCompression;
	public float rearTravel;
	public float rearStiffness;
	
	public int fuelRate;
	
	public int ignitionTiming;
	
	public float frontRebound;
	public float frontCompression;
	public float frontTravel;
	public float frontStiffness;
	
	public float antiRoll;
	
	public float tirePSI;
	
	public string tuneName = string.Empty;
	
	/// <summary>
	/// This is true only when the string constructor parsed a full tune. Table rows and their
	/// copies keep false.
	/// </summary>
	public bool isUserTune;
	
	public float delayBox;
	
	public Vehicle vehicle;
	
	/// <summary>
	/// Serialized saves this value, but GetTune overwrites it with shiftRPM.
	/// </summary>
	public int shiftLight;
	
	/// <summary>
	/// The static constructor builds this array once, in rising powerLevel order, and GetTune and
	/// CalculateDialIn scan it in that order.
	/// </summary>
	private static TuneTable[] tables;
	
	public TuneTable()
	{}
	
	/// <summary>
	/// Reads fields in the same order Serialized writes them. At least 21 fields are required, and
	/// fields 22 and 23, field 24 and field 25 are optional, defaulting to 0, 0 and empty; for
	/// example, a 23-field string sets fuel and timing but leaves delayBox at 0 and tuneName empty.
	/// Funny Car and Top Fuel vehicles always skip the string and get category defaults. The parses
	/// use the current culture and throw on malformed fields. This constructor does not set the
	/// vehicle field.
	/// </summary>
	public TuneTable(string data, Vehicle vehicle)
	{
		string[] tune = data.Split('|');
		
		if (tune.Length >= 21 && ((vehicle != null && vehicle.category != VehicleCategory.FunnyCar && vehicle.category != VehicleCategory.TopFuel) || vehicle == null))
		{
			firstRatio = float.Parse(tune[0]);
			secondRatio = float.Parse(tune[1]);
			thirdRatio = float.Parse(tune[2]);
			fourthRatio = float.Parse(tune[3]);
			fifthRatio = float.Parse(tune[4]);
			sixthRatio = float.Parse(tune[5]);
			
			rearRatio = float.Parse(tune[6]);
			rearRebound = float.Parse(tune[7]);
			rearCompression = float.Parse(tune[8]);
			rearTravel = float.Parse(tune[9]);
			rearStiffness = float.Parse(tune[10]);
			
			frontRebound = float.Parse(tune[11]);
			frontCompression = float.Parse(tune[12]);
			frontTravel = float.Parse(tune[13]);
			frontStiffness = float.Parse(tune[14]);
			antiRoll = float.Parse(tune[15]);
			
			tirePSI = float.Parse(tune[16]);
			
			launchRPM = int.Parse(tune[17]);
			maxRPM = float.Parse(tune[18]);
			shiftLight = int.Parse(tune[19]);
			
			wheelieBarHeight = float.Parse(tune[20]);
			
			if (tune.Length >= 23)
			{
				// Fuel and timing are parsed as floats and truncated, so "12.7" becomes 12.
				fuelRate = (int)(float.Parse(tune[21]));
				ignitionTiming = (int)(float.Parse(tune[22]));
			}
			else
			{
				fuelRate = 0;
				ignitionTiming = 0;
			}
			
			if (tune.Length >= 24)
				delayBox = float.Parse(tune[23]);
			else
				delayBox = 0;
			
			if (tune.Length >= 25)
				tuneName = tune[24];
			else
				tuneName = string.Empty;
			
			isUserTune = true;
		}
		else
		{
			if (vehicle != null)
				LoadDefaults(vehicle);
			else
				LoadGenericDefaults();
			isUserTune = false;
		}
	}
	
	/// <summary>
	/// Only the static table calls this constructor. Generic defaults are loaded first, and then
	/// the row's own figures, including launchRPM and maxRPM, overwrite them.
	/// </summary>
	private TuneTable(float powerLevel, int launchRPM, int shiftRPM, float maxRPM, float grip, float reaction, float weight, float dialIn)
	{
		LoadGenericDefaults();
		
		this.powerLevel = powerLevel;
		this.launchRPM = launchRPM;
		this.shiftRPM = shiftRPM;
		this.maxRPM = maxRPM;
		this.grip = grip;
		this.reaction = reaction;
		this.weight = weight;
		this.dialIn = dialIn;
	}
	
	static TuneTable()
	{
		tables = new TuneTable[21];

		//                                                  LRPM L1T2   MRPM G      R       W       D
		tables[0]  = new TuneTable(300f,  3500, 6800, 7600f, 2.000f, 0.25f, 1250f, 13.000f);
		tables[1]  = new TuneTable(350f,  3600, 7200, 7650f, 2.300f, 0.05f, 1250f, 13.000f);
		tables[2]  = new TuneTable(400f,  3700, 7300, 7700f, 2.600f, 0.00f, 1250f, 12.550f);
		tables[3]  = new TuneTable(450f,  3800, 7400, 7750f, 2.800f, 0.00f, 1225f, 12.100f);
		tables[4]  = new TuneTable(500f,  4000, 7500, 7800f, 3.000f, 0.00f, 1200f, 11.700f);
		
		tables[5]  = new TuneTable(550f,  4100, 7600, 7850f, 3.200f, -0.02f, 1190f, 10.700f);
		tables[6]  = new TuneTable(600f,  4200, 7600, 7900f, 3.400f, -0.02f, 1160f, 10.200f);
		tables[7]  = new TuneTable(650f,  4300, 7600, 7950f, 3.600f, -0.04f, 1150f, 9.900f);
		tables[8]  = new TuneTable(700f,  4400, 7650, 8000f, 3.800f, -0.06f, 1130f, 9.500f);
		tables[9]  = new TuneTable(750f,  4500, 7650, 8050f, 4.000f, -0.06f, 1100f, 8.800f);
		
		tables[10] = new TuneTable(800f,  4500, 7700, 8100f, 4.200f, -0.06f, 1080f, 8.700f);
		tables[11] = new TuneTable(850f,  4500, 7700, 8150f, 4.500f, -0.06f, 1050f, 8.500f);
		tables[12] = new TuneTable(900f,  4600, 7750, 8200f, 4.800f, -0.04f, 1030f, 8.300f);
		tables[13] = new TuneTable(950f,  4700, 7750, 8250f, 5.000f, -0.04f, 1000f, 7.700f);
		tables[14] = new TuneTable(1000f, 4800, 7800, 8300f, 5.000f, -0.02f, 1000f, 7.600f);
		
		tables[15] = new TuneTable(1100f, 4900, 7800, 8350f, 5.000f, -0.02f, 1000f, 7.200f);
		tables[16] = new TuneTable(1200f, 5000, 7850, 8400f, 5.000f, -0.005f, 950f, 7.000f);
		tables[17] = new TuneTable(1300f, 5100, 7900, 8600f, 5.000f, 0.000f, 900f, 6.600f);
		tables[18] = new TuneTable(1400f, 5200, 7900, 8800f, 5.000f, 0.000f, 900f, 6.100f);
		tables[19] = new TuneTable(1500f, 5300, 8000, 8900f, 5.000f, 0.000f, 880f, 6.000f);
		
		tables[20] = new TuneTable(1600f, 5400, 8000, 9000f, 5.000f, 0.000f, 870f, 5.600f);
	}
	
	/// <summary>
	/// The ratio is linear in powerLevel and keeps extrapolating outside its end points. Outside
	/// ProMod class it runs from 5.2 at 350 to 5.0 at 2000: 1000 gives 5.2 - 0.2 × 650/1650 ≈
	/// 5.121, and 300 gives about 5.206. ProMod class runs from 5.2 at 1500 to 4.5 at 2600, so 2050
	/// gives 4.85. The check reads the vehicle field, which GetTune sets.
	/// </summary>
	public float FinalRatio()
	{
		if (vehicle != null && vehicle.Class == VehicleClass.ProMod)
		{
			float exampleARatio = 5.2f;
			float exampleBRatio = 4.5f;
			
			float exampleA = 1500.0f;
			float exampleB = 2600.0f;
			
			return exampleARatio - (exampleARatio - exampleBRatio) * ((powerLevel - exampleA) / (exampleB - exampleA));
		}
		
		float lowPowerRatio = 5.2f;
		float highPowerRatio = 5f;
		
		float lowPower = 350f;
		float highPower = 2000f;
		
		return lowPowerRatio - (lowPowerRatio - highPowerRatio) * ((powerLevel - lowPower) / (highPower - lowPower));
	}
	
	/// <summary>
	/// higherDial ends as the dial-in of the last row at or below the power, and lowerDial as that
	/// of the first row at or above it; the return line interpolates between them. For example, 425
	/// falls between the 400 row (12.55) and the 450 row (12.10): t = 25/50 = 0.5, giving 12.10 +
	/// 0.45 - 0.225 = 12.325. An exact row power returns that row's dial-in, and any power above
	/// 1600 returns 5.6.
	/// </summary>
	public static float CalculateDialIn(float power)
	{
		//This figures out where the power is, and then adjusts dial in accordingly.
        
		float higherDial = 13.5f;
        float lowerDial = 5.600f;
        float lowerPower = 350f;
        float higherPower = 1800;

        foreach (TuneTable table in tables)
        {
            if (table.powerLevel <= power)
            {
                higherDial = table.dialIn;
                lowerPower = table.powerLevel;
            }
            // The starting value 5.6 also serves as the "not found yet" marker. Only the last row
            // has a dial-in of 5.6, so the marker is not mistaken for a real match before that
            // row.
            if (table.powerLevel >= power && lowerDial == 5.600f)
            {
                lowerDial = table.dialIn;
                higherPower = table.powerLevel;
            }
        }

        if (higherDial == lowerDial)
            return higherDial;

        return lowerDial + (higherDial - lowerDial - (higherDial - lowerDial) * ((power - lowerPower) / (higherPower - lowerPower)));
	}
	
	/// <summary>
	/// Writes 25 fields in the order the string constructor reads them, so those fields survive a
	/// round trip. Numbers use the default ToString, which follows the current culture. Table-only
	/// figures such as powerLevel, shiftRPM, grip and dialIn are not written.
	/// </summary>
	public string Serialized
	{
		get
		{
			return firstRatio + "|" + secondRatio + "|" + thirdRatio + "|" + fourthRatio + "|" + fifthRatio + "|" + sixthRatio + "|" +
				rearRatio + "|" + rearRebound + "|" + rearCompression + "|" + rearTravel + "|" + rearStiffness + "|" +
				frontRebound + "|" + frontCompression + "|" + frontTravel + "|" + frontStiffness + "|" + antiRoll + "|" +
				tirePSI + "|" + launchRPM + "|" + maxRPM + "|" + shiftLight + "|" + wheelieBarHeight + "|" +
				fuelRate + "|" + ignitionTiming + "|" + delayBox + "|" + tuneName;
		}
	}
	
	
	/// <summary>
	/// Sets only max and launch RPM, the six gear ratios, the rear ratio and rear suspension, the
	/// wheelie bar, the delay box and the shift light. Front suspension, anti-roll, tyre pressure,
	/// fuel and timing keep whatever they held. The category picks the branch, an Outlaw's
	/// isPrestige flag picks between two sets, and any other category gets the generic defaults.
	/// </summary>
	public void LoadDefaults(Vehicle vehicle)
	{
		if (vehicle.category == VehicleCategory.FunnyCar || vehicle.category == VehicleCategory.TopFuel)
		{	
			maxRPM = 10000f;
			launchRPM = 3500;
			
			firstRatio = 3.664f;
			secondRatio = 2.583f;
			thirdRatio = 2f;
			fourthRatio = 1.7f;
			fifthRatio = 1.3f;
			sixthRatio = 1f;
			
			rearRatio = 3.09f;
			rearRebound = 1f;
			rearCompression = 1.1f;
			rearStiffness = 17.8f;
			rearTravel = 0.23f;
			
			wheelieBarHeight = 4f;
			
			delayBox = 0;
			
			shiftLight = 8800;
		}
		else if (vehicle.category == VehicleCategory.ProMod)
		{
			maxRPM = 9000f;
			launchRPM = 5000;
			
			firstRatio = 3.664f;
			secondRatio = 2.583f;
			thirdRatio = 2f;
			fourthRatio = 1.7f;
			fifthRatio = 1.3f;
			sixthRatio = 1f;
			
			rearRatio = 5.00f;
			rearRebound = 1f;
			rearCompression = 1.1f;
			rearStiffness = 17.8f;
			rearTravel = 0.23f;
			
			wheelieBarHeight = 2f;
			
			delayBox = 0;
			
			shiftLight = 8800;
		}
		else if (vehicle.category == VehicleCategory.Outlaw && vehicle.isPrestige)
		{
			maxRPM = 10000f;
			launchRPM = 7200;
			
			firstRatio = 3.75f;
			secondRatio = 3.06f;
			thirdRatio = 2.6f;
			fourthRatio = 2.18f;
			fifthRatio = 1.9f;
			sixthRatio = 1.6f;
			
			rearRatio = 2.73f;
			rearRebound = 4f;
			rearCompression = 4f;
			rearStiffness = 20f;
			rearTravel = 0.3f;
			
			wheelieBarHeight = 1.4f;
			
			delayBox = 0;
			
			shiftLight = 8900;
		}
		else if (vehicle.category == VehicleCategory.Outlaw && !vehicle.isPrestige)
		{
			maxRPM = 10000f;
			launchRPM = 5500;
			
			firstRatio = 2.85f;
			secondRatio = 2.32f;
			thirdRatio = 1.9f;
			fourthRatio = 1.52f;
			fifthRatio = 1.29f;
			sixthRatio = 1.13f;
			
			rearRatio = 4.21f;
			rearRebound = 4f;
			rearCompression = 4f;
			rearStiffness = 20f;
			rearTravel = 0.5f;
			
			wheelieBarHeight = 1.5f;
			
			delayBox = 0;
			
			shiftLight = 8900;
		}
		else if (vehicle.category == VehicleCategory.Diesel)
		{
			maxRPM = 7500f;
			launchRPM = 3500;
			
			firstRatio = 2.86f;
			secondRatio = 2.25f;
			thirdRatio = 1.8f;
			fourthRatio = 1.5f;
			fifthRatio = 1.2f;
			sixthRatio = 1f;
			
			rearRatio = 3.25f;
			rearRebound = 4f;
			rearCompression = 6f;
			rearStiffness = 28f;
			rearTravel = 0.5f;
			
			wheelieBarHeight = 1.4f;
			
			delayBox = 0;
			
			shiftLight = 7000;
		}
		else
		{
			LoadGenericDefaults();
		}
	}
	
	/// <summary>
	/// These are the shared values for categories that have no set of their own. They are also the
	/// base every static table row starts from.
	/// </summary>
	public void LoadGenericDefaults()
	{
		maxRPM = 7500f;
		launchRPM = 3500;
		
		firstRatio = 3.664f;
		secondRatio = 2.583f;
		thirdRatio = 2f;
		fourthRatio = 1.7f;
		fifthRatio = 1.3f;
		sixthRatio = 1f;
		
		rearRatio = 6.09f;
		rearRebound = 1f;
		rearCompression = 1.1f;
		rearStiffness = 17.8f;
		rearTravel = 0.23f;
		
		wheelieBarHeight = 4f;
		
		delayBox = 0;
		
		shiftLight = 7000;
	}
	
	/// <summary>
	/// Gets the tune for a certain power level
	/// </summary>
	/// <param name="power">Power.</param>
	public static TuneTable GetTune(float power, Vehicle forVehicle = null)
	{	
		// The loop keeps the highest row at or below the power, and falls back to the first row
		// below 300. A copy of that row is returned, so the shared table stays as built. The
		// vehicle's defaults replace the generic ones under the row's own launch and max RPM, as
		// each row was built.
		TuneTable result = tables[0];
		
		foreach (TuneTable table in tables)
		{
			if (table.powerLevel > power)
				break;
			else
				result = table;
		}
		
		TuneTable row = result;
		result = (TuneTable)row.MemberwiseClone();
		
		if (forVehicle != null)
			result.LoadDefaults(forVehicle);
		else
			result.LoadGenericDefaults();
		
		result.launchRPM = row.launchRPM;
		result.maxRPM = row.maxRPM;
		
		result.vehicle = forVehicle;
		
		// The row's shiftRPM replaces the default shift light set just above. For example, a power
		// of 725 stops at the 700 row and gets 7650.
		result.shiftLight = result.shiftRPM;
			
		// The exact requested power is stored, not the row's band power, so the ratio below scales
		// smoothly between rows.
		result.powerLevel = power;
		
		// This runs after the vehicle field is set, so a ProMod-class vehicle gets its own curve.
		// For other vehicles a power of 725 gives about 5.155.
		result.rearRatio = result.FinalRatio();
			
		return result;
	}
}
