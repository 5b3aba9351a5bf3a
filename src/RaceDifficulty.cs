/*
 * Holds per-vehicle-class difficulty settings and power bounds for races. The static constructor
 * fills List once with Street, ProMod, FunnyCar and TopFuel entries, and GetByClass looks one up.
 * GetDifficulty turns a race number into a difficulty fraction on a power curve, raised on spike
 * races, lowered on lag races, and capped at 1.1.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceDifficulty
{
    public RaceDifficulty(VehicleClass vehicleClass, int numberOfRaces, int spikeInterval, int spikePercentage, int lagInterval, int lagPercentage, float curveSteepness)
    {
        VehicleClass    = vehicleClass;
        NumberOfRaces   = numberOfRaces;
        SpikeInterval   = spikeInterval;
        SpikePercentage = spikePercentage;
        LagInterval     = lagInterval;
        LagPercentage   = lagPercentage;
        CurveSteepness  = curveSteepness;
    }

    static RaceDifficulty()
    {
        // Runs once before first use; Outlaw has no entry, so GetByClass returns null for it.
        if (List == null)
            List = new List<RaceDifficulty>();

        List.Add(new RaceDifficulty(VehicleClass.Street,   152, 5, 10, 2, 5, 1.2f));
        List.Add(new RaceDifficulty(VehicleClass.ProMod,   195, 5, 10, 2, 5, 1.2f)); 
        List.Add(new RaceDifficulty(VehicleClass.FunnyCar, 200, 5, 10, 2, 5, 1.2f));
        List.Add(new RaceDifficulty(VehicleClass.TopFuel,  255, 5, 10, 2, 5, 1.2f));
    }

    public static List<RaceDifficulty> List { get; set; }
    public VehicleClass VehicleClass { get; set; }
    public int NumberOfRaces { get; set; }
    public int SpikeInterval { get; set; }
    public int SpikePercentage { get; set; }
    public int LagInterval { get; set; }
    public int LagPercentage { get; set; }
    public float CurveSteepness { get; set; }

    public static RaceDifficulty GetByClass(VehicleClass vehicleClass)
    {
        return List.Find(l => l.VehicleClass == vehicleClass);
    }

    public static float GetMaxPower(VehicleClass vehicleClass)
    {
        switch (vehicleClass)
        {
            case global::VehicleClass.TopFuel:
                return 8700;
            case global::VehicleClass.FunnyCar:
                return 8500;
            case global::VehicleClass.ProMod:
                return 2700;
            case global::VehicleClass.Outlaw:
                return 2700;
            default:
                // Street and any class not listed fall through to this default.
                return 3000;
        }
    }

    public static float GetMinPower(VehicleClass vehicleClass)
    {
        switch (vehicleClass)
        {
            case global::VehicleClass.FunnyCar:
            case global::VehicleClass.TopFuel:
                return 7000;
            case global::VehicleClass.ProMod:
                return 1375;
            case global::VehicleClass.Outlaw:
                return 1375;
            default:
                return 400;
        }
    }

    public float GetDifficulty(int raceNumber)
    {
        // Street example: NumberOfRaces 152 and steepness 1.2; race 76 gives 0.5^1.2 ≈ 0.435, and
        // since 76 is even but not a multiple of 5 the lag cut gives ≈ 0.413.
        float diff = Mathf.Pow(raceNumber * (1f / NumberOfRaces), CurveSteepness);
        if (raceNumber <= NumberOfRaces && diff < 1)
        {
            // Spikes take precedence: race 10 is a multiple of both 5 and 2, so ≈ 0.038 becomes ≈
            // 0.042.
            if (raceNumber % SpikeInterval == 0 && raceNumber > 0)
            {
                diff = diff * (1 + (SpikePercentage * .01f));
            }
            else if (raceNumber % LagInterval == 0 && raceNumber > 0)
            {
                diff = diff * (1 - (LagPercentage * .01f));
            }
        }
        else
        {
            // Past the last race, or once the curve reaches 1, the value gains 0.1%; race 160
            // gives ≈ 1.0635 → ≈ 1.0646, which stays under the 1.1 cap.
            diff += diff * .001f;
        }

        diff = Mathf.Min(diff, 1.1f);

        return diff;
    }
}
