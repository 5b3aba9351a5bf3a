/*
 * Holds a fixed catalog of power-adder stages (nitrous, blower, turbo, centrifugal), keyed by
 * adder type, vehicle class, vehicle category and stage 1 to 5, and estimates the power each stage
 * yields. The static constructor fills the shared List once, before Get or List is first used. Get
 * picks one catalog entry by linear search. MaxPotential on that entry turns a base power figure
 * into a boosted one. Get returns references to the entries stored in List, so every caller works
 * with the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One catalog entry: an adder type at a stage for a vehicle class, with its flat horsepower gain,
/// boost pressure and spool RPM.
/// </summary>
public class PowerAdder
{
    /// <summary>
    /// Shared catalog built by the static constructor; insertion order matters because Get returns
    /// the first match it finds.
    /// </summary>
    public static List<PowerAdder> List;
    static PowerAdder()
    {
        // Each block below adds stages 1 to 5 of one adder type. The arguments run type, class,
        // stage, added horsepower, added percentage, max percentage, max horsepower, spool RPM,
        // max PSI. Every entry here passes 0 for max percentage and max horsepower.
        List = new List<PowerAdder>();

        // Nitrous rows set only AddedHorsepower, the flat amount MaxPotential adds; the boost
        // fields stay 0.
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 1, 215, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 2, 330, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 3, 440, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 4, 550, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 5, 750, 0, 0, 0, 0, 0));

        // Blower rows carry no spool RPM and raise power through MaxPSI alone, 8 PSI at this
        // stage.
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 1, 0, 25, 0, 0, 0, 8));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 2, 0, 35, 0, 0, 0, 12));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 3, 0, 45, 0, 0, 0, 16));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 4, 0, 50, 0, 0, 0, 20));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 5, 0, 55, 0, 0, 0, 25));

        // Turbo rows add a spool RPM that rises by 1000 per stage, and MaxPSI drives the
        // percentage gain in MaxPotential.
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 1, 0, 25, 0, 0, 1000, 6));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 2, 0, 35, 0, 0, 2000, 8));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 3, 0, 45, 0, 0, 3000, 12));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 4, 0, 50, 0, 0, 4000, 15));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 5, 0, 55, 0, 0, 5000, 25));

        // Centrifugal rows have spool RPM and MaxPSI, but MaxPotential has no branch for this
        // type, so it returns the input power unchanged for them.
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 1, 0, 25, 0, 0, 1000, 8));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 2, 0, 35, 0, 0, 1500, 12));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 3, 0, 45, 0, 0, 2000, 16));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 4, 0, 50, 0, 0, 2500, 20));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 5, 0, 55, 0, 0, 3000, 25));

        #region PROMOD

        // ProMod rows use the default category Any, so Get matches them for any requested category
        // other than Outlaw or Diesel.
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.ProMod, 1, 650, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.ProMod, 2, 700, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.ProMod, 3, 900, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.ProMod, 4, 1200, 0, 0, 0, 0, 0));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.ProMod, 5, 1400, 0, 0, 0, 0, 0));

        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.ProMod, 1, 0, 25, 0, 0, 0, 30));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.ProMod, 2, 0, 35, 0, 0, 0, 33));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.ProMod, 3, 0, 45, 0, 0, 0, 40));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.ProMod, 4, 0, 50, 0, 0, 0, 46));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.ProMod, 5, 0, 55, 0, 0, 0, 55));

        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.ProMod, 1, 0, 25, 0, 0, 1000, 22));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.ProMod, 2, 0, 35, 0, 0, 2000, 24));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.ProMod, 3, 0, 45, 0, 0, 3000, 30));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.ProMod, 4, 0, 50, 0, 0, 4000, 35));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.ProMod, 5, 0, 55, 0, 0, 5000, 41));

        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.ProMod, 1, 0, 25, 0, 0, 1000, 12));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.ProMod, 2, 0, 35, 0, 0, 1500, 16));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.ProMod, 3, 0, 45, 0, 0, 2000, 20));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.ProMod, 4, 0, 50, 0, 0, 2500, 24));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.ProMod, 5, 0, 55, 0, 0, 3000, 28));

        #endregion

        #region OUTLAW STREET

        // Outlaw rows reuse VehicleClass.Street and differ from the earlier Street rows only by
        // category, so Get reaches them only when asked for VehicleCategory.Outlaw. A non-outlaw
        // Street lookup hits the Any rows added first.
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 1, 700, 0, 0, 0, 0, 0, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 2, 800, 0, 0, 0, 0, 0, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 3, 1000, 0, 0, 0, 0, 0, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 4, 1400, 0, 0, 0, 0, 0, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 5, 1650, 0, 0, 0, 0, 0, VehicleCategory.Outlaw));

        // Outlaw and Diesel boost rows pass 1 as added percentage, where the Any rows pass 25 to
        // 55.
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 1, 0, 1, 0, 0, 0, 30, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 2, 0, 1, 0, 0, 0, 33, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 3, 0, 1, 0, 0, 0, 40, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 4, 0, 1, 0, 0, 0, 46, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.Street, 5, 0, 1, 0, 0, 0, 55, VehicleCategory.Outlaw));

        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 1, 0, 1, 0, 0, 1000, 22, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 2, 0, 1, 0, 0, 2000, 24, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 3, 0, 1, 0, 0, 3000, 30, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 4, 0, 1, 0, 0, 4000, 35, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 5, 0, 1, 0, 0, 5000, 41, VehicleCategory.Outlaw));

        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 1, 0, 1, 0, 0, 1000, 12, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 2, 0, 1, 0, 0, 1500, 16, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 3, 0, 1, 0, 0, 2000, 20, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 4, 0, 1, 0, 0, 2500, 24, VehicleCategory.Outlaw));
        List.Add(new PowerAdder(PowerAdderType.Centrifugal, VehicleClass.Street, 5, 0, 1, 0, 0, 3000, 28, VehicleCategory.Outlaw));

        #endregion

        #region OUTLAW DIESEL

        // Diesel has only nitrous and turbo rows, so Get returns null for a Diesel blower or
        // centrifugal request.
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 1, 700, 0, 0, 0, 0, 0, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 2, 800, 0, 0, 0, 0, 0, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 3, 1000, 0, 0, 0, 0, 0, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 4, 1400, 0, 0, 0, 0, 0, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Nitrous, VehicleClass.Street, 5, 1650, 0, 0, 0, 0, 0, VehicleCategory.Diesel));

        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 1, 0, 1, 0, 0, 1000, 22, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 2, 0, 1, 0, 0, 2000, 24, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 3, 0, 1, 0, 0, 3000, 30, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 4, 0, 1, 0, 0, 4000, 35, VehicleCategory.Diesel));
        List.Add(new PowerAdder(PowerAdderType.Turbo, VehicleClass.Street, 5, 0, 1, 0, 0, 5000, 41, VehicleCategory.Diesel));

        #endregion

        #region FUNNY CAR

        // Funny Car and Top Fuel have blower rows only, so Get returns null for any other adder
        // type with these classes. MaxPotential divides their MaxPSI by 24 instead of 27.
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.FunnyCar, 1, 0, 25, 0, 0, 0, 53));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.FunnyCar, 2, 0, 35, 0, 0, 0, 55));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.FunnyCar, 3, 0, 45, 0, 0, 0, 57));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.FunnyCar, 4, 0, 50, 0, 0, 0, 60));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.FunnyCar, 5, 0, 55, 0, 0, 0, 65));

        #endregion

        #region TOP FUEL

        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.TopFuel, 1, 0, 25, 0, 0, 0, 53));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.TopFuel, 2, 0, 35, 0, 0, 0, 55));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.TopFuel, 3, 0, 45, 0, 0, 0, 57));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.TopFuel, 4, 0, 50, 0, 0, 0, 60));
        List.Add(new PowerAdder(PowerAdderType.Blower, VehicleClass.TopFuel, 5, 0, 55, 0, 0, 0, 65));

        #endregion
    }

    /// <summary>
    /// category defaults to Any, which the Street, ProMod, Funny Car and Top Fuel rows rely on.
    /// maxHorsepower sits after maxPercentage and before spoolRPM, so positional calls must keep
    /// that order.
    /// </summary>
    public PowerAdder(PowerAdderType type, VehicleClass vehicleClass, int stage, float addedHorsepower, float addedPercentage, float maxPercentage, float maxHorsepower, float spoolRPM, float maxPSI, VehicleCategory category = VehicleCategory.Any)
    {
        Type = type;
        Stage = stage;
        AddedHorsepower = addedHorsepower;
        AddedPercentage = addedPercentage;
        MaxPercentage = maxPercentage;
        SpoolRPM = spoolRPM;
        VehicleClass = vehicleClass;
        VehicleCategory = category;
        MaxPSI = maxPSI;
        MaxHorsepower = maxHorsepower;
    }

    /// <summary>
    /// Returns the first List entry matching the request, or null when none matches, since
    /// List.Find yields default for a reference type. A stage outside 1 to 5 always gives null.
    /// </summary>
    public static PowerAdder Get(PowerAdderType type, VehicleClass vehicleClass, VehicleCategory category, int stage)
    {
        // Only Outlaw and Diesel filter on category, and every other category is ignored. For
        // example, (Turbo, Street, Any, 2) returns the Any row with MaxPSI 8, because that row was
        // added before the Outlaw and Diesel Street rows.
        if (category == VehicleCategory.Outlaw || category == VehicleCategory.Diesel)
            return List.Find(pa => pa.VehicleClass == vehicleClass && category == pa.VehicleCategory && pa.Type == type && pa.Stage == stage);
        else
            return List.Find(pa => pa.VehicleClass == vehicleClass && pa.Type == type && pa.Stage == stage);
    }

    /// <summary>
    /// All properties are public and settable, and Get hands out the stored objects, so a change to
    /// one entry is seen by every later lookup of it.
    /// </summary>
    public PowerAdderType Type { get; set; }
    public VehicleClass VehicleClass { get; set; }
    public VehicleCategory VehicleCategory { get; set; }
    public int Stage { get; set; }
    /// <summary>
    /// Flat horsepower that MaxPotential adds for nitrous; it is 0 for every other type in the
    /// catalog.
    /// </summary>
    public float AddedHorsepower { get; set; }
    public float AddedPercentage { get; set; }
    public float MaxPercentage { get; set; }
    public float MaxHorsepower { get; set; }
    public float SpoolRPM { get; set; }
    /// <summary>
    /// Boost pressure that MaxPotential divides by 20 for turbos, by 27 for most blowers, and by 24
    /// for Funny Car and Top Fuel blowers.
    /// </summary>
    public float MaxPSI { get; set; }

    /// <summary>
    /// Returns currentPower plus this stage's gain. An input of 0 stays 0 for boosted types, but
    /// nitrous still returns its AddedHorsepower.
    /// </summary>
    public float MaxPotential(float currentPower)
    {
        // The checks run in order, so Funny Car and Top Fuel blowers skip the 27 branch and land
        // on the 24 one. Examples on 500: Street nitrous stage 3 gives 500 + 440 = 940; Street
        // turbo stage 1 (6 PSI) gives 500 + 500 × 0.3 = 650; Street blower stage 1 (8 PSI) gives
        // about 648.1. Top Fuel blower stage 5 (65 PSI) on 1000 gives about 3708.3.
        if(Type == PowerAdderType.Nitrous)
            currentPower += AddedHorsepower;
        else if (Type == PowerAdderType.Turbo)
            currentPower += (currentPower) * ((MaxPSI / 20f)); // of what engine horsepower can do, aka its potential
        else if (Type == PowerAdderType.Blower && VehicleClass != VehicleClass.TopFuel && VehicleClass != VehicleClass.FunnyCar)
            currentPower += (currentPower) * ((MaxPSI / 27f));
        else if(Type == PowerAdderType.Blower)
            currentPower += (currentPower) * ((MaxPSI / 24f)); 

        // Centrifugal, and any type without a branch above, reaches this line with currentPower
        // untouched.
        return currentPower;
    }
}
