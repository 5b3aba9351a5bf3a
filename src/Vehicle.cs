/*
 * Models racing vehicles: a static catalogue of stock cars built once by the static constructor,
 * plus per-instance stats, cosmetics, tuning and modifications. GetByKey clones a catalogue entry
 * whose resource name matches the key prefix, then LoadUserData rebuilds its state from DataStore
 * entries named by the vehicle key plus a suffix. AddModification, InstallModification and
 * RemoveModification each end in Save, which writes through SaveUserData and reloads, so flags
 * such as tires, block and power adder are re-derived from the stored mod list. Power, weight,
 * strength and grip are recomputed on every read by compounding the percentage bonuses of
 * installed mods onto base values.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The modifications and modificationStatus arrays are kept the same length and indexed together.
/// Status 1 means the mod is installed, and status 0 means it is owned but not installed.
/// AddModification and LoadUserData rebuild both arrays at once.
/// </summary>
public class Vehicle
{
    /// <summary>
    /// Persisted as text under key + "Dial" and read back with float.Parse in LoadUserData.
    /// </summary>
    public float dialIn;
    public string displayName;
    /// <summary>
    /// The constructors overwrite basePower, baseWeight and baseGrip. baseStrength keeps its
    /// default of 50 in the shown code, and TotalStrength and MaxRevs build on it.
    /// </summary>
    public int basePower = 300;
    public int baseWeight = 800;
    public int baseStrength = 50;
    /// <summary>
    /// SetCost overwrites this field from category and priceTier, so the initial 20000 only stands
    /// until a constructor runs.
    /// </summary>
    public int cost = 20000;
    public float baseGrip = 1.5f;

    /// <summary>
    /// LoadUserData falls back to this color when no Color entry is stored, that is when it reads
    /// the "DEFAULT" fallback.
    /// </summary>
    [JsonIgnore]
    public Color defaultColor = Color.red;

    /// <summary>
    /// Backing field for the resourceName property. It is public, so a serializer can read and
    /// write it directly.
    /// </summary>
    public string _resourceName;
    public int resourceId;
    /// <summary>
    /// Both constructors set this equal to resourceName. GetResourceStringByIndex returns this
    /// field, not the property.
    /// </summary>
    public string stockResourceName;
    public VehicleCategory category;

    /// <summary>
    /// Holds Utility.MD5 applied twice to key. AssignKey sets it and IsValid recomputes it for
    /// comparison, so any change to key after AssignKey makes IsValid return false.
    /// </summary>
    public string keyCheck;

    /// <summary>
    /// Any value above zero makes the PowerCalculation getter build a fixed-horsepower calculation
    /// at 6500 instead of the boosted one. LoadUserData and ResetVehicle both reset it to 0.
    /// </summary>
    public int overridePower;

    [JsonIgnore]
    PowerCalculation _powerCalculation;

    public bool isOwned;

    public bool isPrestige;
    /// <summary>
    /// Comma-separated modification names that InstallDefaultMods adds and installs one by one. The
    /// catalogue fills it only for the prestige Outlaw entries.
    /// </summary>
    public string defaultMods;

    /// <summary>
    /// Maps a mod id to the text that followed its first '-' in the saved list, for example "1-0-0"
    /// for a color mod. LoadUserData clears it and then uses Dictionary.Add, so a stored list
    /// holding the same id twice makes the load throw.
    /// </summary>
    public Dictionary<int, string> modificationAttributes = new Dictionary<int, string>();
    [JsonIgnore]
    public int[] modifications = new int[0];
    [JsonIgnore]
    public int[] modificationStatus = new int[0];

    [JsonIgnore]
    public List<Modification> temporaryModifications = new List<Modification>();
    [JsonIgnore]
    public List<Modification> installedModifications = new List<Modification>();

    [JsonIgnore]
    public Color color = new Color(.80f, 0f, 0f);

    [JsonIgnore]
    public Color rollBarColor = new Color(0.50f, 0.50f, 0.50f);

    /// <summary>
    /// LoadUserData and ResetVehicle replace this object with a new TuneTable rather than editing
    /// it in place, so references held elsewhere go stale after a load.
    /// </summary>
    public TuneTable tune = new TuneTable();
    /// <summary>
    /// These appearance and drivetrain flags are reset and then re-derived from installed mod names
    /// on every LoadUserData call. Setting them directly lasts only until the next Save or load.
    /// </summary>
    public bool hasBlower;
    public bool hasNitrous;
    public bool hasTurbo;
    public bool hasZoomies;
    public bool hasSideExit;
    public bool hasWheelieBar;
    public bool comingSoon;
    /// <summary>
    /// Holds 0 to 5. LoadUserData reads "STAGE n" from the installed power adder's name, forces 4
    /// for Street "TWIN" mods, and raises 0 to 1 for ProMod, nitro and Diesel cars.
    /// </summary>
    public int powerAdderStage;
    public bool hidden;
    public string block = "Small Block";
    public bool hasParachutes;
    public bool hasPurge;
    public bool hasDoublePurge;
    public bool hasSingleWheelieBar;

    public bool canHaveWrap;
    public string wrapData = string.Empty;
    public bool hasWraps;
    public bool hasWrapSecondLayer;
    public bool hasMattePaint;
    public bool hasChromePaint;
    public bool hasBlackWheels;

    /// <summary>
    /// SetCost reads this only when the category is not ProMod, FunnyCar or TopFuel. Tiers 1 to 5
    /// map to fixed prices, and any other value gives 50000.
    /// </summary>
    public int priceTier;

    [JsonIgnore]
    public Color beadLockColor = Color.magenta;

    [JsonIgnore]
    public Color frontWheelColor = Color.white;
    [JsonIgnore]
    public Color rearWheelColor = Color.white;

    /// <summary>
    /// Built by AssignKey as resourceName, a '-', and a random suffix. Every DataStore entry for
    /// this car is named key plus a suffix, and the bare key holds the owned flag.
    /// </summary>
    public string key = string.Empty;
    public string owner = string.Empty;

    public bool mechanicFuelTuneOn;
    public bool mechanicChassisTuneOn;
    public bool boughtMechanicFuelTune;
    public bool boughtMechanicChassisTune;

    public string carName = string.Empty;
    public bool tuneChanged;
    public string tires;

    public Vehicle()
    {
    }

    /// <summary>
    /// Filled once by the static constructor with 56 entries. Lookups return these shared objects,
    /// either directly or as clones.
    /// </summary>
    static Vehicle[] vehicles;

    /// <summary>
    /// Every entry goes through the long constructor, which does not touch DataStore. That
    /// constructor replaces basePower with 440 for Street cars outside Outlaw, so the 350 passed
    /// for those entries ends up as 440.
    /// </summary>
    static Vehicle()
    {
        Color red = new Color(.80f, 0f, 0f);
        vehicles = new Vehicle[56];
        vehicles[0] = new Vehicle("Backwoods", "Backwoods", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 1);
        vehicles[1] = new Vehicle("Bite", "Bite", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 2);
        vehicles[2] = new Vehicle("GreyHair", "GreyHair", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 2);
        vehicles[3] = new Vehicle("Mullet", "Mullet", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[4] = new Vehicle("WorkingMan", "WorkingMan", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[5] = new Vehicle("Thoroughbred", "Thoroughbred", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[6] = new Vehicle("Turbo80s", "Turbo80s", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 2);
        vehicles[7] = new Vehicle("Super", "Super", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 2);
        vehicles[8] = new Vehicle("HollisStock", "HollisStock", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[9] = new Vehicle("Pacific", "Pacific", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[10] = new Vehicle("Euro", "Euro", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[11] = new Vehicle("Rotor", "Rotor", 350, 3450, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[12] = new Vehicle("Fox", "Fox", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[13] = new Vehicle("14", "14", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[14] = new Vehicle("15", "15", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[15] = new Vehicle("16", "16", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[16] = new Vehicle("17", "17", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[17] = new Vehicle("18", "18", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[18] = new Vehicle("19", "19", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        vehicles[19] = new Vehicle("20", "20", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        vehicles[20] = new Vehicle("21", "21", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        vehicles[21] = new Vehicle("ThirtyTwo", "ThirtyTwo", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        // FunnyCar and TopFuel entries are nitro classes, so TotalPower starts from 2220 and
        // ignores the 3500 or 3000 passed here. This entry also passes comingSoon true and
        // canHaveWrap false.
        vehicles[22] = new Vehicle("FunnyCar", "FunnyCar", 3500, 2875, 8f, false, red, true, false, 0, VehicleCategory.FunnyCar, 0);
        vehicles[23] = new Vehicle("Notch", "Notch", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 2);
        vehicles[24] = new Vehicle("NII", "NII", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        vehicles[25] = new Vehicle("Terminator", "Terminator", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 2);
        vehicles[26] = new Vehicle("Bird", "Bird", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 2);
        vehicles[27] = new Vehicle("Thunderbolt", "Thunderbolt", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 3);
        vehicles[28] = new Vehicle("Challenger", "Challenger", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 3);
        vehicles[29] = new Vehicle("PGT", "PGT", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 3);
        vehicles[30] = new Vehicle("DD", "DD", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        vehicles[31] = new Vehicle("Space", "Space", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 3);
        vehicles[32] = new Vehicle("Mark", "Mark", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.ModernStreet, 1);
        vehicles[33] = new Vehicle("Tobin", "Tobin", 350, 3500, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        vehicles[34] = new Vehicle("Ansel", "Ansel", 350, 3600, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        vehicles[35] = new Vehicle("Cuda", "Cuda", 350, 3600, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 3);
        vehicles[36] = new Vehicle("ProMod1", "ProMod1", 2300, 3100, 4.5f, false, red, false, true, 0, VehicleCategory.ProMod, 0);
        vehicles[37] = new Vehicle("ProMod2", "ProMod2", 2300, 3100, 4.5f, false, red, false, true, 0, VehicleCategory.ProMod, 0);
        vehicles[38] = new Vehicle("ProMod3", "ProMod3", 2300, 3100, 4.5f, false, red, false, true, 0, VehicleCategory.ProMod, 0);
        vehicles[39] = new Vehicle("ProMod4", "ProMod4", 2300, 3100, 4.5f, false, red, false, true, 0, VehicleCategory.ProMod, 0);
        vehicles[40] = new Vehicle("ProMod5", "ProMod5", 2300, 3100, 4.5f, false, red, false, true, 0, VehicleCategory.ProMod, 0);
        vehicles[41] = new Vehicle("ProMod6", "ProMod6", 2300, 3100, 4.5f, false, red, false, true, 0, VehicleCategory.ProMod, 0);
        vehicles[42] = new Vehicle("TF_Open", "TF_Open", 3000, 2600, 9f, false, red, false, true, 0, VehicleCategory.TopFuel, 0);
        vehicles[43] = new Vehicle("TF_Closed", "TF_Closed", 3000, 2600, 9f, false, red, false, true, 0, VehicleCategory.TopFuel, 0);
        vehicles[44] = new Vehicle("FunnyCar2", "FunnyCar2", 3000, 2875, 8f, false, red, true, false, 0, VehicleCategory.FunnyCar, 0);
        vehicles[45] = new Vehicle("FunnyCar3", "FunnyCar3", 3000, 2875, 8f, false, red, true, false, 0, VehicleCategory.FunnyCar, 0);
        vehicles[46] = new Vehicle("FunnyCar4", "FunnyCar4", 3000, 2875, 8f, false, red, true, false, 0, VehicleCategory.FunnyCar, 0);
        vehicles[47] = new Vehicle("DaEL", "DaEL", 350, 3600, 2f, false, red, false, true, 0, VehicleCategory.RetroStreet, 2);
        // The prestige entries are Outlaw, so the constructor keeps their basePower of 2300. With
        // priceTier 2, SetCost gives 30000, and defaultMods lists the parts that
        // InstallDefaultMods installs.
        vehicles[48] = new Vehicle("PrestigeMonza", "PrestigeMonza", 2300, 3700, 3.7f, false, red, false, true, 0, VehicleCategory.Outlaw, 2, true,
            "Rick Tolver", "Sinister Split Bumper",
            "8-Way Nitrous/Boost Controller,Stage 5 Turbos,Double Purge Kit,Adjustable Suspension,Adjustable Computer,Adjustable Transmission,Stage 5 Heads,Stage 5 Plugs,Stage 5 Valves,Stage 5 Headers,Light Body,Full Slicks,Titanium Supports,Carbon Interior,Wheelie Bar,8-Way Timing Controller,8-Way Fuel Controller,Side Exit");
        vehicles[49] = new Vehicle("PrestigeRiley", "PrestigeRiley", 2300, 3700, 3.7f, false, red, false, true, 0, VehicleCategory.Outlaw, 2, true,
            "Riley Vance", "The Shocker",
            "8-Way Nitrous/Boost Controller,Stage 5 Nitrous,Double Purge Kit,Adjustable Suspension,Adjustable Computer,Adjustable Transmission,Stage 5 Heads,Stage 5 Plugs,Stage 5 Valves,Stage 5 Headers,Light Body,Full Slicks,Titanium Supports,Carbon Interior,Wheelie Bar,8-Way Timing Controller,8-Way Fuel Controller,Side Exit");
        vehicles[50] = new Vehicle("PrestigeHarlan", "PrestigeHarlan", 2300, 3700, 3.7f, false, red, false, true, 0, VehicleCategory.Outlaw, 2, true,
            "Harlan Pruitt", "Gorrilla",
            "8-Way Nitrous/Boost Controller,Stage 5 Nitrous,Double Purge Kit,Adjustable Suspension,Adjustable Computer,Adjustable Transmission,Stage 5 Heads,Stage 5 Plugs,Stage 5 Valves,Stage 5 Headers,Light Body,Full Slicks,Titanium Supports,Carbon Interior,Wheelie Bar,8-Way Timing Controller,8-Way Fuel Controller,Side Exit");
        vehicles[51] = new Vehicle("PrestigeWade", "PrestigeWade", 2300, 3700, 3.7f, false, red, false, true, 0, VehicleCategory.Outlaw, 2, true,
            "Wade Lomax", "Dominator",
            "8-Way Nitrous/Boost Controller,Stage 5 Turbos,Adjustable Suspension,Adjustable Computer,Adjustable Transmission,Stage 5 Heads,Stage 5 Plugs,Stage 5 Valves,Stage 5 Headers,Light Body,Full Slicks,Titanium Supports,Carbon Interior,Wheelie Bar,8-Way Timing Controller,8-Way Fuel Controller,Side Exit");
        // priceTier 5 makes SetCost give 320000. isPrestige is false here, so MaxRevs and the
        // wheelie-bar defaults take their non-prestige paths for this entry.
        vehicles[52] = new Vehicle("PrestigeCole", "PrestigeCole", 2300, 3700, 3.7f, false, red, false, true, 0, VehicleCategory.Outlaw, 5, false,
            "Ned Farrow/Cole Brandt", "The Shark",
            "8-Way Nitrous/Boost Controller,Stage 3 Nitrous,Double Purge Kit,Adjustable Suspension,Adjustable Computer,Adjustable Transmission,Stage 3 Heads,Stage 3 Plugs,Stage 3 Valves,Stage 3 Headers,Light Body,10.5 Slicks,Titanium Supports,Carbon Interior,Wheelie Bar,8-Way Timing Controller,8-Way Fuel Controller,Side Exit");
        vehicles[53] = new Vehicle("Diesel1", "Diesel1", 350, 4500, 2f, false, red, false, true, 0, VehicleCategory.Diesel, 2);
        vehicles[54] = new Vehicle("Diesel2", "Diesel2", 350, 4500, 2f, false, red, false, true, 0, VehicleCategory.Diesel, 2);
        vehicles[55] = new Vehicle("Diesel3", "Diesel3", 350, 4500, 2f, false, red, false, true, 0, VehicleCategory.Diesel, 2);
    }

    public int boostTuningStage;
    public int timingTuningStage;
    public int fuelTuningStage;
    PartsDegredation _partsWear;

    /// <summary>
    /// Unlike the long constructor, this one loads user data right away with an empty key. It
    /// therefore reads entries named only by their suffixes ("Modifications", "Color", and so on),
    /// and it skips the Street 440 power override.
    /// </summary>
    public Vehicle(string resourceName, string displayName, int basePower, int baseWeight, float baseGrip)
    {
        stockResourceName = resourceName;
        this.resourceName = resourceName;
        this.displayName = displayName;
        this.basePower = basePower;
        this.baseWeight = baseWeight;
        this.baseGrip = baseGrip;
        hidden = false;
        SetCost();
        LoadUserData(this, string.Empty);
    }

    /// <summary>
    /// Assigns every field before the Class check below, because Class is derived from category. No
    /// DataStore access happens here, so catalogue entries start without user data.
    /// </summary>
    public Vehicle(string resourceName,
                   string displayName,
                   int basePower,
                   int baseWeight,
                   float baseGrip,
                   bool hidden,
                   Color defaultColor,
                   bool comingSoon = false,
                   bool canHaveWrap = false,
                   int resourceId = 0,
                   VehicleCategory category = VehicleCategory.ModernStreet,
                   int priceTier = 0,
                   bool isPrestige = false,
                   string owner = "",
                   string carName = "",
                   string defaultMods = "")
    {
        this.defaultColor = defaultColor;
        stockResourceName = resourceName;
        this.resourceName = resourceName;
        this.displayName = displayName;
        this.basePower = basePower;
        this.baseWeight = baseWeight;
        this.baseGrip = baseGrip;
        this.hidden = hidden;
        this.comingSoon = comingSoon;
        this.canHaveWrap = canHaveWrap;
        this.resourceId = resourceId;
        this.category = category;
        this.priceTier = priceTier;
        this.isPrestige = isPrestige;
        this.defaultMods = defaultMods;

        // Example: Backwoods (RetroStreet, Class Street) passed 350 and ends with 440, while
        // PrestigeMonza (Outlaw, also Class Street) keeps its 2300.
        if (Class == VehicleClass.Street && category != VehicleCategory.Outlaw)
        {
            this.basePower = 440;
        }
        this.carName = carName;
        this.owner = owner;
        // SetCost runs last because it depends on both category and priceTier having been
        // assigned.
        SetCost();
    }

    public string resourceName
    {
        get
        {
            return _resourceName;
        }
        set
        {
            _resourceName = value;
        }
    }

    /// <summary>
    /// The index is clamped down to the last vehicle of the class, so 99 with four matches returns
    /// the fourth. A negative index, or a class with no vehicles, still throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string GetResourceStringByIndex(int index, VehicleClass vehicleClass)
    {
        string toReturn = string.Empty;
        List<Vehicle> v = GetVehiclesByClass(vehicleClass);
        // The list follows catalogue order, so an index means the n-th vehicle of that class in
        // the static array.
        toReturn = v[Mathf.Min(index, v.Count - 1)].stockResourceName;
        return toReturn;
    }

    /// <summary>
    /// x is the minimum and y the maximum. Street with Outlaw shares the ProMod range, and any
    /// class not listed, including TopFuel, gets the same range as FunnyCar.
    /// </summary>
    public static Vector2 StockPowerRange(VehicleClass vehicleClass, VehicleCategory category = VehicleCategory.Any)
    {
        if (vehicleClass == VehicleClass.Street && category == VehicleCategory.Outlaw)
        {
            return new Vector2(2200, 2350);
        }
        switch (vehicleClass)
        {
            case VehicleClass.Street:
                return new Vector2(250, 450);
            case VehicleClass.ProMod:
                return new Vector2(2200, 2350);
            case VehicleClass.FunnyCar:
                return new Vector2(2990, 3005);
            default:
                return new Vector2(2990, 3005);
        }
    }

    public Vector2 StockPowerRange()
    {
        return StockPowerRange(Class, category);
    }

    /// <summary>
    /// Same layout as StockPowerRange: Street Outlaw shares ProMod's 2800 to 3000, and the default
    /// branch covers TopFuel with 2550 to 2625.
    /// </summary>
    public static Vector2 StockWeightRange(VehicleClass vehicleClass, VehicleCategory category = VehicleCategory.Any)
    {
        if (vehicleClass == VehicleClass.Street && category == VehicleCategory.Outlaw)
        {
            return new Vector2(2800, 3000);
        }
        switch (vehicleClass)
        {
            case VehicleClass.Street:
                return new Vector2(3400, 3800);
            case VehicleClass.ProMod:
                return new Vector2(2800, 3000);
            case VehicleClass.FunnyCar:
                return new Vector2(2800, 2900);
            default:
                return new Vector2(2550, 2625);
        }
    }

    public Vector2 StockWeightRange()
    {
        return StockWeightRange(Class, category);
    }

    public void ClearPowerCalculation()
    {
        _powerCalculation = null;
    }

    /// <summary>
    /// Replaces the cached calculation with a fixed curve at 6500 and a null vehicle. When
    /// overridePower is 0, the PowerCalculation getter returns this cache until something clears
    /// it, such as ClearPowerCalculation or a LoadUserData call.
    /// </summary>
    public void SetStaticHorespower(int horsepower)
    {
        ClearPowerCalculation();
        _powerCalculation = new PowerCalculation(horsepower, 6500, null);
    }

    /// <summary>
    /// Returns the shared catalogue objects, not clones, so changes made to them by callers show up
    /// in later catalogue lookups.
    /// </summary>
    public static List<Vehicle> VehiclesByCategory(VehicleCategory category)
    {
        List<Vehicle> v = new List<Vehicle>();
        foreach (var k in Vehicles)
        {
            if (k.category == category)
            {
                v.Add(k);
            }
        }
        return v;
    }

    /// <summary>
    /// The comparison is inclusive: a price of 30000 returns the tier 1 and tier 2 cars (20000 and
    /// 30000) but not the tier 3 cars at 40000.
    /// </summary>
    public static List<Vehicle> VehiclesByPrice(int price)
    {
        List<Vehicle> v = new List<Vehicle>();
        foreach (var k in Vehicles)
        {
            if (k.cost <= price)
            {
                v.Add(k);
            }
        }
        return v;
    }

    /// <summary>
    /// The match ignores case because both sides are upper-cased. The result is a clone with no
    /// user data loaded, and the method returns null when resourceName is null or nothing matches.
    /// </summary>
    public static Vehicle GetByResourceName(string resourceName)
    {
        if (resourceName == null)
        {
            return null;
        }
        foreach (Vehicle V in Vehicles)
        {
            if (V != null)
            {
                if (V.resourceName.ToUpper() == resourceName.ToUpper())
                {
                    return V.Clone();
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the text before the first '-', so a key of "Fox-ABC" gives "Fox". It returns null for
    /// null or empty keys.
    /// </summary>
    public static string ResourceNameFromKey(string key)
    {
        return key != string.Empty && key != null ? key.Split('-')[0] : null;
    }

    public bool IsNitro()
    {
        return IsNitro(Class);
    }

    /// <summary>
    /// Only FunnyCar and TopFuel count as nitro classes. Several stats use fixed values for them:
    /// TotalPower starts from 2220 and TotalGrip returns 7.
    /// </summary>
    public static bool IsNitro(VehicleClass vehicleClass)
    {
        return vehicleClass == VehicleClass.FunnyCar || vehicleClass == VehicleClass.TopFuel;
    }

    public static Vehicle[] Vehicles
    {
        get { return vehicles; }
    }

    /// <summary>
    /// Goes through Class rather than category, so ModernStreet, RetroStreet, Diesel and Outlaw all
    /// fall under Street.
    /// </summary>
    public static List<Vehicle> GetVehiclesByClass(VehicleClass vehicleClass)
    {
        List<Vehicle> vehicles = new List<Vehicle>();
        foreach (Vehicle v in Vehicles)
        {
            if (v.Class == vehicleClass)
            {
                vehicles.Add(v);
            }
        }
        return vehicles;
    }

    /// <summary>
    /// Category takes precedence over the tier. A ProMod car costs 100000 whatever its tier, while
    /// an Outlaw car is priced by tier, so tier 2 gives 30000. Tier 0 with any other category gives
    /// 50000.
    /// </summary>
    public void SetCost()
    {
        if (category == VehicleCategory.ProMod)
        {
            cost = 100000;
        }
        else if (category == VehicleCategory.FunnyCar)
        {
            cost = 180000;
        }
        else if (category == VehicleCategory.TopFuel)
        {
            cost = 220000;
        }
        else if (priceTier == 1)
        {
            cost = 20000;
        }
        else if (priceTier == 2)
        {
            cost = 30000;
        }
        else if (priceTier == 3)
        {
            cost = 40000;
        }
        else if (priceTier == 4)
        {
            cost = 100000;
        }
        else if (priceTier == 5)
        {
            cost = 320000;
        }
        else
        {
            cost = 50000;
        }
    }

    /// <summary>
    /// Returns weight divided by power: with 3500 and 440 that is about 7.95. A basePower of 0
    /// makes the float division return infinity.
    /// </summary>
    public float BasePowerToWeight()
    {
        return (float)baseWeight / (float)basePower;
    }

    /// <summary>
    /// Non-prestige cars map strength linearly from 7500 to 9200 rpm. Example: TotalStrength 75
    /// with baseStrength 50 gives 25/50 of the 1700 range, which is 7500 + 850 = 8350.
    /// </summary>
    public float MaxRevs()
    {
        float beginningMaxRPM = 9200;
        float beginnigMinRPM = 7500;

        if (isPrestige)
        {
            return beginningMaxRPM;
        }
        float calcStr = (TotalStrength - baseStrength);

        // When no mod has changed strength, this subtracts a literal 50 instead of baseStrength.
        // With the default baseStrength of 50 the result is 0, which gives 7500.
        if (TotalStrength == baseStrength)
        {
            calcStr = (TotalStrength - 50);
        }
        float range = beginningMaxRPM - beginnigMinRPM;

        return beginnigMinRPM + range * (calcStr / 50f);
    }

    /// <summary>
    /// The reload after the write re-derives every name-based flag and clears the power cache, so
    /// callers see stats that match what was stored under key.
    /// </summary>
    public void Save()
    {
        SaveUserData(this);
        LoadUserData(key);
    }

    /// <summary>
    /// Gives the power the car would have if the installed mods sharing the given mod's group were
    /// taken out, while keeping all other installed mods. Example: base 440 with +10% heads and a
    /// +20% adder in the excluded group gives 440 × 1.1 = 484.
    /// </summary>
    public float TotalPowerExcluded(int modificationID)
    {
        // A mod in group NONE has no group to swap out, so the full TotalPower is returned.
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE)
        {
            return TotalPower;
        }
        float p = basePower;
        for (int i = 0; i < modifications.Length; i++)
        {
            if (modificationStatus[i] == 1 && Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group)
            {
                // Each bonus compounds on the running value: 440 plus 10% is 484, and 484 plus 20%
                // is 580.8.
                p += p * (Modification.Modifications[modifications[i]].power / 100f);
            }
        }
        return p;
    }

    [JsonIgnore]
    public float TotalPowerNoAdders
    {
        get
        {
            if (IsNitro())
            {
                return TotalPower;
            }
            if (Class == VehicleClass.ProMod)
            {
                // ProMod and Outlaw ignore basePower and start from 660 and 850. Mods in group
                // NONE are skipped.
                float promodCalcPower = 660;
                foreach (Modification mod in installedModifications)
                {
                    if (mod.group != ModificationGroup.NONE)
                    {
                        promodCalcPower += promodCalcPower * (mod.power / 100f);
                    }
                }
                return promodCalcPower;
            }
            if (category == VehicleCategory.Outlaw)
            {
                float outlawCalcPower = 850;
                foreach (Modification mod in installedModifications)
                {
                    if (mod.group != ModificationGroup.NONE)
                    {
                        outlawCalcPower += outlawCalcPower * (mod.power / 100f);
                    }
                }
                return outlawCalcPower;
            }
            float p = basePower;

            foreach (Modification mod in installedModifications)
            {
                if (mod.group != ModificationGroup.NONE)
                {
                    p += p * (mod.power / 100f);
                }
            }
            // Street cars are capped at 1450: for example, 440 raised by enough mods to 1600
            // returns 1450.
            return Mathf.Min(1450f, p);
        }
    }

    [JsonIgnore]
    public float TotalPower
    {
        get
        {
            if (IsNitro())
            {
                float np = 2220;
                for (int i = 0; i < modifications.Length; i++)
                {
                    if (modificationStatus[i] == 1)
                    {
                        np += np * (Modification.Modifications[modifications[i]].power / 100f);
                    }
                }
                return np;
            }
            float p = basePower;
            for (int i = 0; i < modifications.Length; i++)
            {
                if (modificationStatus[i] == 1)
                {
                    p += p * (Modification.Modifications[modifications[i]].power / 100f);
                }
            }
            return p;
        }
    }

    /// <summary>
    /// Categories not listed, such as TopFuel or Any, fall through to TopFuel. Outlaw and Diesel
    /// count as Street.
    /// </summary>
    public VehicleClass Class
    {
        get
        {
            if (category == VehicleCategory.FunnyCar)
            {
                return VehicleClass.FunnyCar;
            }
            if (category == VehicleCategory.ModernStreet)
            {
                return VehicleClass.Street;
            }
            if (category == VehicleCategory.RetroStreet)
            {
                return VehicleClass.Street;
            }
            if (category == VehicleCategory.Diesel)
            {
                return VehicleClass.Street;
            }
            if (category == VehicleCategory.ProMod)
            {
                return VehicleClass.ProMod;
            }
            if (category == VehicleCategory.Outlaw)
            {
                return VehicleClass.Street;
            }
            return VehicleClass.TopFuel;
        }
    }

    [JsonIgnore]
    public float TotalPowerTuned
    {
        get
        {
            if (IsNitro())
            {
                return TotalPower;
            }
            float p = basePower;
            for (int i = 0; i < modifications.Length; i++)
            {
                if (modificationStatus[i] == 1)
                {
                    p += p * (Modification.Modifications[modifications[i]].power / 100f);
                }
            }
            return Mathf.Min(1550f, p * (FuelTunePercentage() / 100f));
        }
    }

    /// <summary>
    /// Works like TotalPowerExcluded but for strength, without the MAX_STRENGTH cap that
    /// TotalStrength applies.
    /// </summary>
    public float TotalStrengthExcluded(int modificationID)
    {
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE)
        {
            return TotalStrength;
        }
        float s = baseStrength;
        for (int i = 0; i < modifications.Length; i++)
        {
            if (modificationStatus[i] == 1 && Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group)
            {
                s += s * (Modification.Modifications[modifications[i]].strength / 100f);
            }
        }
        return s;
    }

    [JsonIgnore]
    public float TotalStrength
    {
        get
        {
            if (resourceName == "FunnyCar")
            {
                return 100;
            }
            if (resourceName.Contains("TF"))
            {
                return 100;
            }
            if (GameState.CurrentVehicle.Class == VehicleClass.ProMod)
            {
                return 100;
            }
            if (GameState.CurrentVehicle.category == VehicleCategory.Outlaw)
            {
                return 100;
            }
            float s = baseStrength;
            for (int i = 0; i < modifications.Length; i++)
            {
                if (modificationStatus[i] == 1)
                {
                    s += s * (Modification.Modifications[modifications[i]].strength / 100f);
                }
            }
            // The result is capped at GameState.MAX_STRENGTH after compounding strength bonuses
            // onto baseStrength.
            return Mathf.Min(GameState.MAX_STRENGTH, s);
        }
    }

    /// <summary>
    /// Starts from baseWeight divided by 2.91, and each installed mod's weight percentage is
    /// subtracted from the running value. Example: 3500 / 2.91 ≈ 1202.7, and a 10% mod brings that
    /// to ≈ 1082.5.
    /// </summary>
    public float TotalWeightExcluded(int modificationID)
    {
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE)
        {
            return TotalWeight;
        }
        float w = baseWeight / 2.91f;
        for (int i = 0; i < modifications.Length; i++)
        {
            if (modificationStatus[i] == 1 && Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group)
            {
                w -= w * (Modification.Modifications[modifications[i]].weight / 100f);
            }
        }
        return w;
    }

    [JsonIgnore]
    public float TotalWeight
    {
        get
        {
            if (resourceName == "FunnyCar")
            {
                return 980;
            }
            if (resourceName.Contains("TF"))
            {
                return 980;
            }
            float w = baseWeight / 2.91f;
            for (int i = 0; i < modifications.Length; i++)
            {
                if (modificationStatus[i] == 1)
                {
                    w -= w * (Modification.Modifications[modifications[i]].weight / 100f);
                }
            }
            return Mathf.Max(w, GameState.MIN_WEIGHT);
        }
    }

    /// <summary>
    /// Compounds grip bonuses from mods outside the excluded group and clamps the result to
    /// 0..MAX_GRIP. There is no separate Outlaw cap here.
    /// </summary>
    public float TotalGripExcluded(int modificationID)
    {
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE)
        {
            return TotalGrip;
        }
        float g = baseGrip;
        for (int i = 0; i < modifications.Length; i++)
        {
            if (modificationStatus[i] == 1 && Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group)
            {
                g += g * (Modification.Modifications[modifications[i]].grip / 100f);
            }
        }
        return Mathf.Clamp(g, 0, GameState.MAX_GRIP);
    }

    [JsonIgnore]
    public float TotalGrip
    {
        get
        {
            if (IsNitro())
            {
                return 7;
            }
            float g = baseGrip;
            for (int i = 0; i < modifications.Length; i++)
            {
                if (modificationStatus[i] == 1)
                {
                    g += g * (Modification.Modifications[modifications[i]].grip / 100f);
                }
            }
            if (category == VehicleCategory.Outlaw)
            {
                return Mathf.Min(g, GameState.MAX_GRIP_OUTLAW);
            }
            return Mathf.Min(g, GameState.MAX_GRIP);
        }
    }

    /// <summary>
    /// Grows both arrays by one and appends the id with status 1 or 0. An id already in the list is
    /// left with its current status, but Save still runs.
    /// </summary>
    public void AddModification(int id, bool installed)
    {
        if (!Extensions.Contains(modifications, id))
        {
            int[] newModifications = new int[modifications.Length + 1],
                  newStatus = new int[modificationStatus.Length + 1];

            modifications.CopyTo(newModifications, 0);
            modificationStatus.CopyTo(newStatus, 0);
            newModifications[(newModifications.Length - 1)] = id;
            newStatus[(newModifications.Length - 1)] = installed ? 1 : 0;
            modifications = newModifications;
            modificationStatus = newStatus;
        }
        Save();
    }

    /// <summary>
    /// The id stays in the list with status 0, so the mod remains owned and can be reinstalled.
    /// Every entry holding that id is cleared.
    /// </summary>
    public void RemoveModification(int id)
    {
        for (int i = 0; i < modifications.Length; i++)
        {
            if (modifications[i] == id)
            {
                modificationStatus[i] = 0;
            }
        }
        Save();
    }

    /// <summary>
    /// For each id, the mod's group is uninstalled first, so it ends up as the only installed
    /// member of its group. The mod is then added if missing and installed. Each of these steps
    /// calls Save, so one id can cause several writes and reloads.
    /// </summary>
    public void InstallModifications(int[] modificationIDs)
    {
        foreach (int id in modificationIDs)
        {
            Modification mod = Modification.Modifications[id];
            if (mod.group != ModificationGroup.NONE)
            {
                // When this vehicle is GameState.CurrentVehicle, this also clears the id's own
                // status if it was already installed. The HasModificationInstalled check below
                // then sees false and installs it again.
                UninstallGroup(mod.group);
            }
            if (!HasModification(id))
            {
                AddModification(id, false);
            }
            if (!HasModificationInstalled(id))
            {
                InstallModification(id);
            }
        }
    }

    /// <summary>
    /// Group NONE is ignored. For every other group, every matching mod on GameState.CurrentVehicle
    /// is set to status 0 through RemoveModification, and each removal saves.
    /// </summary>
    public void UninstallGroup(ModificationGroup group)
    {
        if (group == ModificationGroup.NONE)
        {
            return;
        }
        if (GameState.CurrentVehicle != null)
        {
            for (int i = 0; i < GameState.CurrentVehicle.modifications.Length; i++)
            {
                // Ids outside the Modification table are skipped so that indexing it cannot throw.
                if (GameState.CurrentVehicle.modifications[i] < Modification.Modifications.Length)
                {
                    Modification m = Modification.Modifications[GameState.CurrentVehicle.modifications[i]];
                    if (m.group == group)
                    {
                        GameState.CurrentVehicle.RemoveModification(m.id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The resourceName prefix before '-' lets ResourceNameFromKey and GetByKey recover the
    /// catalogue entry from the key alone.
    /// </summary>
    public void AssignKey()
    {
        key = resourceName + "-" + Utility.RandomString(15);
        keyCheck = Utility.MD5(Utility.MD5(key));
    }

    /// <summary>
    /// Recomputes the double hash of the current key and compares it with the one stored by
    /// AssignKey.
    /// </summary>
    public bool IsValid()
    {
        return keyCheck == Utility.MD5(Utility.MD5(key));
    }

    /// <summary>
    /// Only ids already in the list change status. An unknown id changes nothing but still triggers
    /// Save, so AddModification must run first.
    /// </summary>
    public void InstallModification(int id)
    {
        for (int i = 0; i < modifications.Length; i++)
        {
            if (modifications[i] == id)
            {
                modificationStatus[i] = 1;
            }
        }
        Save();
    }

    public bool HasModification(int id)
    {
        foreach (int modID in modifications)
        {
            if (modID == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes the stages as flat "timing,lockup" pairs. Example: timing [0, 0.6] and lockup [0.18,
    /// 0.22] give "0.00,0.18,0.60,0.22". The loop length comes from lockup, so timing needs at
    /// least as many entries.
    /// </summary>
    public void SetClutchData(float[] lockup, float[] timing)
    {
        string save = "";
        for (int i = 0; i < lockup.Length; i++)
        {
            save += timing[i].ToString("0.00") + "," + lockup[i].ToString("0.00");
            if (i != lockup.Length - 1)
            {
                save += ",";
            }
        }
        DataStore.SetString(key + "ClutchSetup", save);
    }

    /// <summary>
    /// Stage count is 4, or 5 or 6 when the matching clutch pack is installed on
    /// GameState.CurrentVehicle. Lockups are read from the odd positions of the stored pairs.
    /// </summary>
    public float[] GetClutchLockup()
    {
        int clutchStages = 4;
        if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("5-Stage Clutch Pack", Class, category).id))
        {
            clutchStages = 5;
        }
        else if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("6-Stage Clutch Pack", Class, category).id))
        {
            clutchStages = 6;
        }
        string str = DataStore.GetString(key + "ClutchSetup", "0.0,.18,.6,0.22,1,0.35,2.7,1");
        string[] spl = str.Split(',');
        float[] timing = new float[clutchStages];
        int j = 0;
        int cur = 1;
        int writeCur = 0;
        // Stages beyond the stored data repeat the last lockup read. Example: 5 stages with the
        // fallback string read positions 1, 3, 5 and 7 (.18, .22, .35, 1), then reuse position 7
        // for the fifth stage.
        while (cur < clutchStages * 2)
        {
            if (cur < spl.Length)
            {
                timing[writeCur] = float.Parse(spl[cur]);
                j = cur;
            }
            else
            {
                timing[writeCur] = float.Parse(spl[j]);
            }
            cur += 2;
            writeCur++;
        }
        return timing;
    }

    /// <summary>
    /// Reads timings from the even positions of the same pair string that GetClutchLockup reads.
    /// </summary>
    public float[] GetClutchTiming()
    {
        int clutchStages = 4;
        if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("5-Stage Clutch Pack", Class, category).id))
        {
            clutchStages = 5;
        }
        else if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("6-Stage Clutch Pack", Class, category).id))
        {
            clutchStages = 6;
        }
        string str = DataStore.GetString(key + "ClutchSetup", "0.0,.18,.6,0.22,1,0.35,2.7,1");
        string[] spl = str.Split(',');
        float[] timing = new float[clutchStages];
        int j = 0;
        float timeAdd = 0.5f;
        int cur = 0;
        int writeCur = 0;
        // Missing stages are spaced 0.5, then 1.0, after the last stored timing. Example: 6 stages
        // with the fallback give 0.0, .6, 1, 2.7, 3.2, 3.7.
        while (cur < clutchStages * 2)
        {
            if (cur < spl.Length)
            {
                timing[writeCur] = float.Parse(spl[cur]);
                j = cur;
            }
            else
            {
                timing[writeCur] = float.Parse(spl[j]) + timeAdd;
                timeAdd += 0.5f;
            }
            cur += 2;
            writeCur++;
        }
        return timing;
    }

    public bool HasModificationInstalled(int id)
    {
        for (int i = 0; i < modifications.Length; i++)
        {
            if (modifications[i] == id && modificationStatus[i] == 1)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasModificationInstalled(string name)
    {
        return HasModificationInstalled(Modification.GetByName(name).id);
    }

    /// <summary>
    /// The first call picks a random magnitude in 0.3..0.7 with a random sign, rounds it with
    /// Utility.Round, and stores it under key + "OT". Later calls read it back, with -100 serving
    /// as the "not yet chosen" marker.
    /// </summary>
    public float OptimalBaseTiming()
    {
        float ot = 0;
        ot = DataStore.GetFloat(key + "OT", -100);
        if (ot == -100)
        {
            ot = UnityEngine.Random.Range(0.3f, 0.7f);
            // Unity's integer Random.Range excludes its upper bound, so this yields 0 or 1, which
            // gives an even chance of a negative value.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                ot *= -1;
            }
            ot = Utility.Round(ot, 1);
            DataStore.SetFloat(key + "OT", ot);
        }
        return ot;
    }

    /// <summary>
    /// Works the same way as OptimalBaseTiming but stores its value under key + "OF".
    /// </summary>
    public float OptimalBaseFuel()
    {
        float ot = 0;
        ot = DataStore.GetFloat(key + "OF", -100);
        if (ot == -100)
        {
            ot = UnityEngine.Random.Range(0.3f, 0.7f);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                ot *= -1;
            }
            ot = Utility.Round(ot, 1);
            DataStore.SetFloat(key + "OF", ot);
        }
        return ot;
    }

    /// <summary>
    /// Writes the mod list as '|'-separated entries of "id,status". The three color mods carry
    /// their color as "id-r-g-b,status", for example "40-1-0-0,1". LoadUserData parses this same
    /// layout, so the formats must change together.
    /// </summary>
    public static void SaveUserData(Vehicle vehicle)
    {
        Modification bl = Modification.GetByName("BeadLocks");
        Modification fwc = Modification.GetByName("FrontWheelColor");
        Modification rwc = Modification.GetByName("RearWheelColor");
        string modSave = string.Empty;
        for (int i = 0; i < vehicle.modifications.Length; i++)
        {
            if (vehicle.modifications[i] == bl.id)
            {
                modSave += vehicle.modifications[i].ToString() + "-" + vehicle.beadLockColor.r + "-" + vehicle.beadLockColor.g + "-" + vehicle.beadLockColor.b;
            }
            else if (vehicle.modifications[i] == fwc.id)
            {
                modSave += vehicle.modifications[i].ToString() + "-" + vehicle.frontWheelColor.r + "-" + vehicle.frontWheelColor.g + "-" + vehicle.frontWheelColor.b;
            }
            else if (vehicle.modifications[i] == rwc.id)
            {
                modSave += vehicle.modifications[i].ToString() + "-" + vehicle.rearWheelColor.r + "-" + vehicle.rearWheelColor.g + "-" + vehicle.rearWheelColor.b;
            }
            else
            {
                modSave += vehicle.modifications[i].ToString();
            }
            // The ",status" suffix is written for every entry, which LoadUserData relies on when
            // it reads fields[1].
            modSave += "," + vehicle.modificationStatus[i].ToString();
            if (i < vehicle.modifications.Length - 1)
            {
                modSave += "|";
            }
        }
        // Ownership is stored under the bare key as 1 or 0, and LoadUserData reads it back from
        // that same entry.
        DataStore.SetInt(vehicle.key, vehicle.isOwned ? 1 : 0);
        DataStore.SetString(vehicle.key + "Modifications", modSave);
        DataStore.SetString(vehicle.key + "Color", vehicle.color.r + "|" + vehicle.color.g + "|" + vehicle.color.b);
        DataStore.SetString(vehicle.key + "RollbarColor", vehicle.rollBarColor.r + "|" + vehicle.rollBarColor.g + "|" + vehicle.rollBarColor.b);
        DataStore.SetString(vehicle.key + "Tune", vehicle.tune.Serialized);
        DataStore.SetString(vehicle.key + "Dial", vehicle.dialIn.ToString());
        DataStore.SetString(vehicle.key + "Wrap", vehicle.wrapData);
        DataStore.SetInt(vehicle.key + "MechanicFuelTuneOn", vehicle.mechanicFuelTuneOn ? 1 : 0);
        DataStore.SetInt(vehicle.key + "MechanicChassisTuneOn", vehicle.mechanicChassisTuneOn ? 1 : 0);
        DataStore.SetInt(vehicle.key + "BoughtMechanicFuelTune", vehicle.boughtMechanicFuelTune ? 1 : 0);
        DataStore.SetInt(vehicle.key + "BoughtMechanicChassisTune", vehicle.boughtMechanicChassisTune ? 1 : 0);

        // Hood, spoiler and wheelset names are derived from installed mods here, just before being
        // stored, so they follow the mod list rather than any value set on the vehicle earlier.
        if (vehicle.HasModificationInstalled("Cowl Hood"))
        {
            vehicle.HoodName = "Cowl";
        }
        else if (vehicle.HasModificationInstalled("Pro Mod Scoop"))
        {
            vehicle.HoodName = "Scoop";
        }
        else
        {
            vehicle.HoodName = null;
        }

        if (vehicle.HasModificationInstalled("Drag Spoiler"))
        {
            vehicle.SpoilerName = "Drag";
        }
        else
        {
            vehicle.SpoilerName = "Stock";
        }

        vehicle.WheelsetID = string.Empty;
        vehicle.NewWheelsetID = string.Empty;

        // The first installed match wins. "Wheel 1" to "Wheel 6" map to WheelsetID 2 to 7, and
        // "Wheel 7" to "Wheel 13" map to NewWheelsetID 8 to 14, so one of the two IDs stays empty.
        if (vehicle.HasModificationInstalled("Wheel 1"))
        {
            vehicle.WheelsetID = "2";
        }
        else if (vehicle.HasModificationInstalled("Wheel 2"))
        {
            vehicle.WheelsetID = "3";
        }
        else if (vehicle.HasModificationInstalled("Wheel 3"))
        {
            vehicle.WheelsetID = "4";
        }
        else if (vehicle.HasModificationInstalled("Wheel 4"))
        {
            vehicle.WheelsetID = "5";
        }
        else if (vehicle.HasModificationInstalled("Wheel 5"))
        {
            vehicle.WheelsetID = "6";
        }
        else if (vehicle.HasModificationInstalled("Wheel 6"))
        {
            vehicle.WheelsetID = "7";
        }
        else if (vehicle.HasModificationInstalled("Wheel 7"))
        {
            vehicle.NewWheelsetID = "8";
        }
        else if (vehicle.HasModificationInstalled("Wheel 8"))
        {
            vehicle.NewWheelsetID = "9";
        }
        else if (vehicle.HasModificationInstalled("Wheel 9"))
        {
            vehicle.NewWheelsetID = "10";
        }
        else if (vehicle.HasModificationInstalled("Wheel 10"))
        {
            vehicle.NewWheelsetID = "11";
        }
        else if (vehicle.HasModificationInstalled("Wheel 11"))
        {
            vehicle.NewWheelsetID = "12";
        }
        else if (vehicle.HasModificationInstalled("Wheel 12"))
        {
            vehicle.NewWheelsetID = "13";
        }
        else if (vehicle.HasModificationInstalled("Wheel 13"))
        {
            vehicle.NewWheelsetID = "14";
        }
        else
        {
            vehicle.WheelsetID = string.Empty;
        }

        DataStore.SetString(vehicle.key + "Hood", vehicle.HoodName);
        DataStore.SetString(vehicle.key + "Spoiler", vehicle.SpoilerName);
        DataStore.SetString(vehicle.key + "Wheelset", vehicle.WheelsetID);
        DataStore.SetString(vehicle.key + "NewWheelset", vehicle.NewWheelsetID);
        DataStore.SetString(vehicle.key + "HasWraps", vehicle.hasWraps.ToString());
        DataStore.SetString(vehicle.key + "HasWrapSecondLayer", vehicle.hasWrapSecondLayer.ToString());
    }

    /// <summary>
    /// Example: a turbo big-block car on full slicks gives "Turbo Big Block on Full Slicks".
    /// </summary>
    public string FullComboString()
    {
        return PowerAdderString + " " + block + " on " + tires;
    }

    public void LoadUserData(string key)
    {
        LoadUserData(this, key);
    }

    /// <summary>
    /// A constant 100, so the multiplier in TotalPowerTuned is 1.
    /// </summary>
    public float FuelTunePercentage()
    {
        return 100;
    }

    /// <summary>
    /// Checks whether the key is in GameState.OwnedVehicles. NextResourceId and LastResourceId pass
    /// keys of the form resourceName plus a number.
    /// </summary>
    public static bool OwnsVehicle(string key)
    {
        return GameState.OwnedVehicles.Contains(key);
    }

    public Vehicle Clone()
    {
        Vehicle v = Utility.Clone(this);
        return v;
    }

    /// <summary>
    /// Removes only the suffixes listed here. Entries written elsewhere under the same key, such as
    /// PartsWear, OT, OF, ClutchSetup, CurrentTune and the numbered Tune entries, are not touched.
    /// </summary>
    public static void ClearVehicleData(string vehicleKey)
    {
        DataStore.DeleteKey(vehicleKey);
        DataStore.DeleteKey(vehicleKey + "Modifications");
        DataStore.DeleteKey(vehicleKey + "Color");
        DataStore.DeleteKey(vehicleKey + "RollbarColor");
        DataStore.DeleteKey(vehicleKey + "Dial");
        DataStore.DeleteKey(vehicleKey + "Hood");
        DataStore.DeleteKey(vehicleKey + "Spoiler");
        DataStore.DeleteKey(vehicleKey + "Wheelset");
        DataStore.DeleteKey(vehicleKey + "NewWheelset");
        DataStore.DeleteKey(vehicleKey + "Wrap");
        DataStore.DeleteKey(vehicleKey + "HasWraps");
        DataStore.DeleteKey(vehicleKey + "HasWrapSecondLayer");
        DataStore.DeleteKey(vehicleKey + "MechanicFuelTuneOn");
        DataStore.DeleteKey(vehicleKey + "MechanicChassisTuneOn");
        DataStore.DeleteKey(vehicleKey + "BoughtMechanicFuelTune");
        DataStore.DeleteKey(vehicleKey + "BoughtMechanicChassisTune");
        DataStore.DeleteKey(vehicleKey + "Tune");
    }

    /// <summary>
    /// Resets in-memory state only and writes nothing to DataStore. The key is emptied, so a later
    /// Save writes to entries named only by the suffixes.
    /// </summary>
    public static void ResetVehicle(Vehicle vehicle)
    {
        string v = vehicle.resourceName;
        Debug.Log("Resetting vehicle: " + v);

        vehicle._powerCalculation = null;
        vehicle.HoodName = "Stock";
        vehicle.SpoilerName = "Stock";
        vehicle.WheelsetID = string.Empty;
        vehicle.NewWheelsetID = string.Empty;
        vehicle.wrapData = string.Empty;
        vehicle.hasWraps = false;
        vehicle.hasWrapSecondLayer = false;
        vehicle.key = string.Empty;
        vehicle.overridePower = 0;
        vehicle.modifications = new int[0];
        vehicle.modificationStatus = new int[0];
        vehicle.tires = "Street Tires";
        vehicle.hasBlower = false;
        vehicle.hasNitrous = false;
        vehicle.hasTurbo = false;
        vehicle.hasWheelieBar = false;
        // ProMod and prestige cars keep a wheelie bar even at stock, matching the default in
        // LoadUserData.
        if (vehicle.Class == VehicleClass.ProMod || vehicle.isPrestige)
        {
            vehicle.hasWheelieBar = true;
        }
        vehicle.hasZoomies = false;
        vehicle.hasParachutes = false;
        vehicle.hasSingleWheelieBar = false;
        vehicle.hasPurge = false;
        vehicle.hasDoublePurge = false;
        vehicle.hasSideExit = false;
        vehicle.powerAdderStage = 0;
        vehicle.hasMattePaint = false;
        vehicle.hasChromePaint = false;
        vehicle.hasBlackWheels = false;

        vehicle.tune.LoadDefaults(vehicle);
        // The tune is replaced by a TuneTable built from an empty string, which discards any
        // stored tune for this in-memory copy.
        vehicle.tune = new TuneTable(string.Empty, vehicle);
        vehicle.dialIn = 0;
        vehicle.fuelTuningStage = 0;
        vehicle.boostTuningStage = 0;
        vehicle.timingTuningStage = 0;
        vehicle.mechanicFuelTuneOn = false;
        vehicle.mechanicChassisTuneOn = false;
        vehicle.boughtMechanicFuelTune = false;
        vehicle.boughtMechanicChassisTune = false;
        vehicle.tuneChanged = false;
    }

    /// <summary>
    /// Unlike GetByResourceName, this match is case-sensitive and returns the catalogue index, or
    /// -1 if no name matches.
    /// </summary>
    public static int GetIndexByResourceName(string resourceName)
    {
        for (int i = 0; i < Vehicles.Length; i++)
        {
            if (Vehicles[i].resourceName == resourceName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Counts consecutive owned keys resourceName+"1", resourceName+"2", and so on, and returns the
    /// first free number. Example: Fox1 and Fox2 owned but not Fox3 gives 3.
    /// </summary>
    public static int NextResourceId(string resourceName)
    {
        int s = 1;
        int i = 0;
        while (true)
        {
            if (OwnsVehicle(resourceName + (i + 1).ToString()))
            {
                s++;
            }
            else
            {
                break;
            }
            i++;
        }
        return s;
    }

    /// <summary>
    /// Counts the same consecutive run as NextResourceId, so it returns one less: 2 in the Fox
    /// example, and 0 when even resourceName+"1" is not owned.
    /// </summary>
    public static int LastResourceId(string resourceName)
    {
        int s = 0;
        int i = 0;
        while (true)
        {
            if (OwnsVehicle(resourceName + (i + 1).ToString()))
            {
                s++;
            }
            else
            {
                break;
            }
            i++;
        }
        return s;
    }

    /// <summary>
    /// First resets every derived flag to stock, then parses the stored mod list, and finally
    /// applies class-level overrides. That order lets forced values, such as full slicks on ProMod,
    /// win over anything read from mods.
    /// </summary>
    public static void LoadUserData(Vehicle vehicle, string key)
    {
        int isOwned = DataStore.GetInt(key, 0);
        string modifications = DataStore.GetString(key + "Modifications", string.Empty);
        string c = DataStore.GetString(key + "Color", "DEFAULT");
        string rbc = DataStore.GetString(key + "RollbarColor", ".5|.5|.5");
        vehicle.installedModifications = new List<Modification>();
        // "DEFAULT" is the fallback passed in when no Color entry exists, and it is replaced with
        // this car's defaultColor as "r|g|b".
        if (c == "DEFAULT")
        {
            c = vehicle.defaultColor.r.ToString() + "|" + vehicle.defaultColor.g.ToString() + "|" + vehicle.defaultColor.b.ToString();
        }
        float dial = float.Parse(DataStore.GetString(key + "Dial", "0"));

        vehicle.HoodName = DataStore.GetString(key + "Hood", "Stock");
        vehicle.SpoilerName = DataStore.GetString(key + "Spoiler", "Stock");
        vehicle.WheelsetID = DataStore.GetString(key + "Wheelset", string.Empty);
        vehicle.NewWheelsetID = DataStore.GetString(key + "NewWheelset", string.Empty);
        vehicle.wrapData = DataStore.GetString(key + "Wrap", string.Empty);
        vehicle.hasWraps = bool.Parse(DataStore.GetString(key + "HasWraps", "false"));
        vehicle.hasWrapSecondLayer = bool.Parse(DataStore.GetString(key + "HasWrapSecondLayer", "false"));
        vehicle.mechanicFuelTuneOn = DataStore.GetInt(key + "MechanicFuelTuneOn", 0) == 0 ? false : true;
        vehicle.mechanicChassisTuneOn = DataStore.GetInt(key + "MechanicChassisTuneOn", 0) == 0 ? false : true;
        vehicle.boughtMechanicFuelTune = DataStore.GetInt(key + "BoughtMechanicFuelTune", 0) == 0 ? false : true;
        vehicle.boughtMechanicChassisTune = DataStore.GetInt(key + "BoughtMechanicChassisTune", 0) == 0 ? false : true;

        vehicle.tires = "Street Tires";
        vehicle.hasBlower = false;
        vehicle.hasNitrous = false;
        vehicle.hasTurbo = false;
        vehicle.hasWheelieBar = false;
        if (vehicle.Class == VehicleClass.ProMod || vehicle.isPrestige)
        {
            vehicle.hasWheelieBar = true;
        }
        vehicle.hasZoomies = false;
        vehicle.hasParachutes = false;
        vehicle.overridePower = 0;
        vehicle.fuelTuningStage = 0;
        vehicle.boostTuningStage = 0;
        vehicle.timingTuningStage = 0;
        // These categories get parachutes by default, even with no parachute mod installed.
        if (vehicle.category == VehicleCategory.TopFuel ||
            vehicle.category == VehicleCategory.FunnyCar ||
            vehicle.category == VehicleCategory.ProMod ||
            vehicle.category == VehicleCategory.Outlaw)
        {
            vehicle.hasParachutes = true;
        }
        vehicle.hasSingleWheelieBar = false;
        vehicle.hasPurge = false;
        vehicle.hasDoublePurge = false;
        vehicle.hasSideExit = false;
        vehicle.powerAdderStage = 0;
        vehicle.hasMattePaint = false;
        vehicle.hasChromePaint = false;
        vehicle.hasBlackWheels = false;
        vehicle.frontWheelColor = Color.white;
        vehicle.rearWheelColor = Color.white;
        vehicle.beadLockColor = Color.magenta;

        vehicle.isOwned = isOwned == 1 ? true : false;
        vehicle.tune.LoadDefaults(vehicle);

        // The tune is rebuilt from the stored Tune text, or from an empty string when nothing is
        // stored.
        vehicle.tune = new TuneTable(DataStore.GetString(key + "Tune", string.Empty), vehicle);
        vehicle.dialIn = dial;
        vehicle._powerCalculation = null;
        // A color string that does not split into exactly three parts leaves the current color
        // unchanged.
        string[] colSP = c.Split('|');
        if (colSP.Length == 3)
        {
            vehicle.color = new Color(float.Parse(colSP[0]), float.Parse(colSP[1]), float.Parse(colSP[2]));
        }
        string[] rbsp = rbc.Split('|');
        if (rbsp.Length == 3)
        {
            vehicle.rollBarColor = new Color(float.Parse(rbsp[0]), float.Parse(rbsp[1]), float.Parse(rbsp[2]));
        }

        // The arrays are sized to the entry count before parsing. Entries of two characters or
        // fewer are skipped and keep id 0 and status 0 at their index, and an empty stored string
        // leaves the arrays as they were.
        if (modifications != string.Empty)
        {
            string[] mods = modifications.Split('|');
            vehicle.modifications = new int[mods.Length];
            vehicle.modificationStatus = new int[mods.Length];
            vehicle.modificationAttributes.Clear();
            for (int i = 0; i < mods.Length; i++)
            {
                if (mods[i].Length > 2)
                {
                    string[] fields = mods[i].Split(',');
                    int modId = 0;
                    string modAttribute = string.Empty;
                    string str = fields[0];
                    if (str.Contains("-"))
                    {
                        // Splitting into at most two parts keeps the attribute whole: "40-1-0-0"
                        // gives id 40 and attribute "1-0-0".
                        string[] splStr = str.Split(new char[] { '-' }, 2);
                        modId = int.Parse(splStr[0]);
                        modAttribute = splStr[1];
                    }
                    else
                    {
                        modId = int.Parse(fields[0]);
                    }
                    vehicle.modificationAttributes.Add(modId, modAttribute);
                    vehicle.modifications[i] = modId;
                    // Any status text other than "1" counts as owned but not installed. fields[1]
                    // relies on the ",status" suffix that SaveUserData always appends.
                    if (fields[1] != "1")
                    {
                        vehicle.modificationStatus[i] = 0;
                    }
                    else
                    {
                        //install modification on vehicle
                        if (modId < Modification.Modifications.Length)
                        {
                            Modification m = Modification.Modifications[modId];
                            vehicle.installedModifications.Add(m);
                            string modName = m.name.ToUpper();
                            // All matching is a substring test on the upper-cased mod name, and
                            // later matches overwrite earlier ones. A name containing "DOUBLE
                            // PURGE" therefore also matches "PURGE" and sets both purge flags.
                            if (modName.Contains("BLOWER") && m.group == ModificationGroup.POWERADDER)
                            {
                                vehicle.hasBlower = true;
                            }
                            if (modName.Contains("NITROUS") && m.group == ModificationGroup.POWERADDER)
                            {
                                vehicle.hasNitrous = true;
                            }
                            if (modName.Contains("TURBO") && m.group == ModificationGroup.POWERADDER)
                            {
                                vehicle.hasTurbo = true;
                            }
                            if (modName.Contains("ZOOMIES"))
                            {
                                vehicle.hasZoomies = true;
                            }
                            if (modName.Contains("SIDE EXIT"))
                            {
                                vehicle.hasSideExit = true;
                            }
                            if (modName.Contains("HOOD EXIT"))
                            {
                                vehicle.hasSideExit = true;
                            }
                            if (modName.Contains("SINGLE STACK"))
                            {
                                vehicle.hasZoomies = true;
                            }
                            if (modName.Contains("WHEELIE"))
                            {
                                vehicle.hasWheelieBar = true;
                            }
                            if (modName.Contains("PURGE"))
                            {
                                vehicle.hasPurge = true;
                            }
                            if (modName.Contains("DOUBLE PURGE"))
                            {
                                vehicle.hasDoublePurge = true;
                            }
                            if (modName.Contains("PARACHUTES"))
                            {
                                vehicle.hasParachutes = true;
                            }
                            if (modName.Contains("SINGLE WHEELIE"))
                            {
                                vehicle.hasWheelieBar = true;
                                vehicle.hasSingleWheelieBar = true;
                            }
                            // Diesel tire checks cascade because each pattern contains the one
                            // before it. "FULL SLICK" alone ends as 10.5 Slicks, while "FULL
                            // SLICK+" and "FULL SLICK++" end as Full Slicks.
                            if (vehicle.category == VehicleCategory.Diesel)
                            {
                                if (modName.Contains("B SLICK"))
                                {
                                    vehicle.tires = "10.5 Slicks";
                                }
                                if (modName.Contains("FULL SLICK"))
                                {
                                    vehicle.tires = "10.5 Slicks";
                                }
                                if (modName.Contains("FULL SLICK+"))
                                {
                                    vehicle.tires = "Full Slicks";
                                }
                                if (modName.Contains("FULL SLICK++"))
                                {
                                    vehicle.tires = "Full Slicks";
                                }
                            }
                            else
                            {
                                // Tire mods are applied in stored order, so when several are
                                // installed, the last matching entry decides tires.
                                if (modName.Contains("RADIALS"))
                                {
                                    vehicle.tires = "Drag Radials";
                                }
                                if (modName.Contains("ET STREETS"))
                                {
                                    vehicle.tires = "ET Streets";
                                }
                                if (modName.Contains("10.5"))
                                {
                                    vehicle.tires = "10.5 Slicks";
                                }
                                if (modName.Contains("FULL SLICKS"))
                                {
                                    vehicle.tires = "Full Slicks";
                                }
                            }

                            // "TWIN" is checked last, so a Street twin adder ends at stage 4 even
                            // if its name also contains another "STAGE n".
                            if (modName.Contains("BLOWER") || modName.Contains("NITROUS") || modName.Contains("TURBO"))
                            {
                                if (modName.Contains("STAGE 1"))
                                {
                                    vehicle.powerAdderStage = 1;
                                }
                                if (modName.Contains("STAGE 2"))
                                {
                                    vehicle.powerAdderStage = 2;
                                }
                                if (modName.Contains("STAGE 3"))
                                {
                                    vehicle.powerAdderStage = 3;
                                }
                                if (modName.Contains("STAGE 4"))
                                {
                                    vehicle.powerAdderStage = 4;
                                }
                                if (modName.Contains("STAGE 5"))
                                {
                                    vehicle.powerAdderStage = 5;
                                }
                                if (vehicle.Class == VehicleClass.Street && modName.Contains("TWIN"))
                                {
                                    vehicle.powerAdderStage = 4;
                                }
                            }
                            // Nitrous and boost controllers share boostTuningStage, and a later
                            // match in stored order overwrites an earlier one.
                            if (modName.Contains("3-WAY NITROUS"))
                            {
                                vehicle.boostTuningStage = 3;
                            }
                            if (modName.Contains("6-WAY NITROUS"))
                            {
                                vehicle.boostTuningStage = 6;
                            }
                            if (modName.Contains("8-WAY NITROUS"))
                            {
                                vehicle.boostTuningStage = 8;
                            }
                            if (modName.Contains("3-WAY BOOST"))
                            {
                                vehicle.boostTuningStage = 3;
                            }
                            if (modName.Contains("6-WAY BOOST"))
                            {
                                vehicle.boostTuningStage = 6;
                            }
                            if (modName.Contains("8-WAY BOOST"))
                            {
                                vehicle.boostTuningStage = 8;
                            }

                            if (modName.Contains("3-WAY TIMING"))
                            {
                                vehicle.timingTuningStage = 3;
                            }
                            if (modName.Contains("6-WAY TIMING"))
                            {
                                vehicle.timingTuningStage = 6;
                            }
                            if (modName.Contains("8-WAY TIMING"))
                            {
                                vehicle.timingTuningStage = 8;
                            }

                            if (modName.Contains("3-WAY FUEL"))
                            {
                                vehicle.fuelTuningStage = 3;
                            }
                            if (modName.Contains("6-WAY FUEL"))
                            {
                                vehicle.fuelTuningStage = 6;
                            }
                            if (modName.Contains("8-WAY FUEL"))
                            {
                                vehicle.fuelTuningStage = 8;
                            }

                            if (modName.Contains("STOCK BLOCK") || modName.Contains("SMALL BLOCK"))
                            {
                                vehicle.block = "Small Block";
                            }
                            if (modName.Contains("BIG BLOCK"))
                            {
                                vehicle.block = "Big Block";
                            }

                            // The attribute saved as "r-g-b" by SaveUserData is split back into
                            // three parts. An installed color mod without an attribute would have
                            // fewer parts and throw on the index.
                            if (modName.Contains("BEADLOCKS"))
                            {
                                string[] attSp = modAttribute.Split('-');
                                vehicle.beadLockColor = Utility.ParseColor(attSp[0], attSp[1], attSp[2]);
                            }

                            if (modName.Contains("FRONTWHEELCOLOR"))
                            {
                                string[] attSp = modAttribute.Split('-');
                                vehicle.frontWheelColor = Utility.ParseColor(attSp[0], attSp[1], attSp[2]);
                            }

                            if (modName.Contains("REARWHEELCOLOR"))
                            {
                                string[] attSp = modAttribute.Split('-');
                                vehicle.rearWheelColor = Utility.ParseColor(attSp[0], attSp[1], attSp[2]);
                            }
                            // Status is set to 1 only after the name checks, and only for ids
                            // inside the table.
                            vehicle.modificationStatus[i] = 1;
                        }
                    }
                }
            }

            if (vehicle.HasModificationInstalled("Black Wheels"))
            {
                vehicle.hasBlackWheels = true;
            }
            if (vehicle.HasModificationInstalled("Chrome Paint"))
            {
                vehicle.hasChromePaint = true;
            }
            if (vehicle.HasModificationInstalled("Matte Paint"))
            {
                vehicle.hasMattePaint = true;
            }
        }

        // These overrides run after parsing, so ProMod and nitro cars end with full slicks and a
        // big block, and Outlaw cars with a big block, regardless of installed mods.
        if (vehicle.Class == VehicleClass.ProMod || vehicle.IsNitro())
        {
            vehicle.tires = "Full Slicks";
            vehicle.block = "Big Block";
        }
        if (vehicle.category == VehicleCategory.Outlaw)
        {
            vehicle.block = "Big Block";
        }

        // Cars that need an adder but have none installed get stage 1: nitro classes receive a
        // blower, and ProMod and Diesel receive a turbo.
        if (vehicle.powerAdderStage == 0)
        {
            if (vehicle.Class == VehicleClass.ProMod || vehicle.IsNitro() || vehicle.category == VehicleCategory.Diesel)
            {
                vehicle.powerAdderStage = 1;
                if (vehicle.IsNitro())
                {
                    vehicle.hasBlower = true;
                }
                else
                {
                    vehicle.hasTurbo = true;
                }
            }
        }
    }

    [JsonIgnore]
    public PowerCalculation PowerCalculation
    {
        get
        {
            if (overridePower > 0)
            {
                if (_powerCalculation == null)
                {
                    _powerCalculation = new PowerCalculation(overridePower, 6500, this);
                }
                return _powerCalculation;
            }
            if (_powerCalculation == null)
            {
                float[] boost = null;
                string str = DataStore.GetString(GameState.CurrentVehicle.key + "_Boost_Values", "1|1|1|1|1|1|1|1|");
                boost = Utility.StringToFloatArray(str);
                float maxPowerBoosted = TotalPowerNoAdders;
                _powerCalculation = new PowerCalculation(maxPowerBoosted, boost, true, 0, 0, PowerAdder, this);
            }
            return _powerCalculation;
        }
    }

    [JsonIgnore]
    public PartsDegredation PartsWear
    {
        get
        {
            if (_partsWear == null)
            {
                string str = DataStore.GetString(key + "PartsWear", string.Empty);
                if (str == string.Empty)
                {
                    if (PowerAdder != null)
                    {
                        _partsWear = new PartsDegredation(Class, PowerAdder.Type);
                    }
                    else
                    {
                        _partsWear = new PartsDegredation(Class, PowerAdderType.None);
                    }
                    SavePartsWear();
                }
                else
                {
                    _partsWear = JsonConvert.DeserializeObject<PartsDegredation>(str);
                }
            }
            return _partsWear;
        }
        set
        {
            _partsWear = value;
        }
    }

    /// <summary>
    /// Does nothing if PartsWear has never been read, because _partsWear is still null.
    /// </summary>
    public void SavePartsWear()
    {
        if (_partsWear != null)
        {
            string str = JsonConvert.SerializeObject(_partsWear, Formatting.Indented);
            DataStore.SetString(key + "PartsWear", str);
        }
    }

    /// <summary>
    /// Blower wins over turbo, and anything else asks for a Nitrous adder at the current stage.
    /// PowerAdderString ranks them the other way, with turbo over nitrous over blower.
    /// </summary>
    public PowerAdder PowerAdder
    {
        get
        {
            PowerAdder adder = null;
            if (hasBlower)
            {
                adder = global::PowerAdder.Get(PowerAdderType.Blower, Class, category, powerAdderStage);
            }
            else if (hasTurbo)
            {
                adder = global::PowerAdder.Get(PowerAdderType.Turbo, Class, category, powerAdderStage);
            }
            else
            {
                adder = global::PowerAdder.Get(PowerAdderType.Nitrous, Class, category, powerAdderStage);
            }
            return adder;
        }
    }

    /// <summary>
    /// Each name is looked up as a Street Outlaw mod first, then without class. Every name causes
    /// an AddModification and an InstallModification, each of which saves.
    /// </summary>
    public void InstallDefaultMods()
    {
        if (defaultMods != null && defaultMods != string.Empty)
        {
            string[] spl = defaultMods.Split(',');
            foreach (string str in spl)
            {
                Modification mod = Modification.GetByName(str, VehicleClass.Street, VehicleCategory.Outlaw);
                if (mod == null)
                {
                    mod = Modification.GetByName(str);
                }

                AddModification(mod.id, false);
                InstallModification(mod.id);
            }
        }
    }

    /// <summary>
    /// Maps the tire names set by LoadUserData to codes 1 to 5. Any unrecognised or null name gives
    /// 1.
    /// </summary>
    public int TireType()
    {
        if (tires == "Drag Radials")
        {
            return 2;
        }
        else if (tires == "ET Streets")
        {
            return 3;
        }
        else if (tires == "10.5 Slicks")
        {
            return 4;
        }
        else if (tires == "Full Slicks")
        {
            return 5;
        }
        else
        {
            //street tires
            return 1;
        }
    }

    [JsonIgnore]
    public bool HasBeadLocks
    {
        // True only after a BEADLOCKS mod's stored color has replaced the magenta sentinel.
        get
        {
            return beadLockColor != Color.magenta;
        }
    }

    [JsonIgnore]
    public bool HasColoredFronts
    {
        get
        {
            return frontWheelColor != Color.white;
        }
    }

    [JsonIgnore]
    public bool HasColoredRears
    {
        get
        {
            return rearWheelColor != Color.white;
        }
    }

    [JsonIgnore]
    public bool HasSlicks
    {
        // Only "Full Slicks" matches; "10.5 Slicks" does not contain "FULL SLICKS".
        get
        {
            if (tires.ToUpper().Contains("FULL SLICKS"))
            {
                return true;
            }
            return false;
        }
    }

    public string HoodName { get; set; }
    public string WheelsetID { get; set; }
    public string NewWheelsetID { get; set; }

    public string SpoilerName { get; set; }

    /// <summary>
    /// Stores only the name of the selected tune under key + "CurrentTune". The tune data itself
    /// lives in the numbered Tune entries.
    /// </summary>
    public string CurrentTune
    {
        get
        {
            return DataStore.GetString(key + "CurrentTune", string.Empty);
        }
        set
        {
            DataStore.SetString(key + "CurrentTune", value);
        }
    }

    /// <summary>
    /// Reads Tune1, Tune2, and so on, and stops at the first empty entry or after 999, so a gap
    /// hides every later tune.
    /// </summary>
    public List<TuneTable> GetTunes()
    {
        List<TuneTable> tables = new List<TuneTable>();
        bool b = true;
        for (int i = 1; b && i < 1000; i++)
        {
            string str = DataStore.GetString(key + "Tune" + i.ToString(), string.Empty);
            if (str != string.Empty)
            {
                tables.Add(new TuneTable(str, this));
            }
            else
            {
                b = false;
            }
        }
        return tables;
    }

    /// <summary>
    /// Removes the first case-insensitive name match (if none matches, the list stays the same),
    /// clears all numbered entries, and rewrites the rest from 1. Example: deleting the second of
    /// three moves Tune3 to Tune2.
    /// </summary>
    public void DeleteTune(string tuneName)
    {
        List<TuneTable> all = GetTunes();
        all.Remove(all.Find(x => x.tuneName.ToUpper() == tuneName.ToUpper()));
        ClearTunes();
        for (int i = 0; i < all.Count; i++)
        {
            DataStore.SetString(key + "Tune" + (i + 1).ToString(), all[i].Serialized);
        }
    }

    public void ClearTunes()
    {
        bool b = true;
        for (int i = 1; b && i < 1000; i++)
        {
            string str = DataStore.GetString(key + "Tune" + i.ToString(), string.Empty);
            if (str != string.Empty)
            {
                DataStore.DeleteKey(key + "Tune" + i.ToString());
            }
            else
            {
                b = false;
            }
        }
    }

    /// <summary>
    /// An existing tune with the same name, ignoring case, is overwritten in its slot. Otherwise
    /// the tune is appended at Count + 1, which keeps the numbering contiguous for GetTunes.
    /// </summary>
    public void SaveTune(string tuneName)
    {
        if (tuneName == string.Empty || tuneName == null)
        {
            return;
        }
        List<TuneTable> all = GetTunes();
        int replaceAtIndex = 0;
        TuneTable replaceTune = new TuneTable();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].tuneName.ToUpper() == tuneName.ToUpper())
            {
                replaceAtIndex = i + 1;
            }
        }
        // The name is set before serializing, so the stored text carries the name that later
        // lookups compare against.
        tune.tuneName = tuneName;
        string str = tune.Serialized;
        if (replaceAtIndex > 0)
        {
            DataStore.SetString(key + "Tune" + replaceAtIndex.ToString(), str);
            CurrentTune = tuneName;
        }
        else
        {
            DataStore.SetString(key + "Tune" + (all.Count + 1).ToString(), str);
            CurrentTune = tuneName;
        }
    }

    /// <summary>
    /// Diesel is 0 whatever the block. Otherwise "Small Block" is 1 and any other text is 2.
    /// </summary>
    public int BlockType()
    {
        if (category == VehicleCategory.Diesel)
        {
            return 0;
        }
        if (block == "Small Block")
        {
            return 1;
        }
        else
        {
            return 2;
        }
    }

    public int ComboType()
    {
        if (PowerAdderString == "Naturally Aspirated")
        {
            return 1;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// Reloads from GameState.CurrentVehicleKey first, which overwrites this instance's state. It
    /// then emits 25 '|'-separated fields in a fixed order, so readers depend on positions, with
    /// NewWheelsetID last.
    /// </summary>
    public string Serialized()
    {
        LoadUserData(GameState.CurrentVehicleKey);
        string b = "";
        // The body color uses the invariant culture and commas, so it cannot collide with the '|'
        // separators.
        b = color.r.ToString(CultureInfo.InvariantCulture) + "," + color.g.ToString(CultureInfo.InvariantCulture) + "," + color.b.ToString(CultureInfo.InvariantCulture);
        b += "|";
        b += hasBlower.ToString();
        b += "|";
        b += hasNitrous.ToString();
        b += "|";
        b += hasTurbo.ToString();
        b += "|";
        b += hasWheelieBar.ToString();
        b += "|";
        b += tires;
        b += "|";
        b += PowerAdderString;
        b += "|";
        b += HoodName;
        b += "|";
        b += WheelsetID;
        b += "|";
        b += SpoilerName;
        b += "|";
        b += hasZoomies;
        b += "|";
        b += hasSideExit;
        b += "|";
        b += BlockType().ToString();
        b += "|";
        b += hasParachutes;
        b += "|";
        b += hasPurge;
        b += "|";
        b += hasDoublePurge;
        b += "|";
        b += hasSingleWheelieBar;
        b += "|";
        b += wrapData;
        b += "|";
        b += hasBlackWheels;
        b += "|";
        b += hasMattePaint;
        b += "|";
        b += hasChromePaint;
        b += "|";
        b += beadLockColor.ToString();
        b += "|";
        b += frontWheelColor.ToString();
        b += "|";
        b += rearWheelColor.ToString();
        b += "|";
        b += NewWheelsetID;
        return b;
    }

    [JsonIgnore]
    public string PowerAdderString
    {
        get
        {
            // Later checks overwrite earlier ones, so a car flagged for both blower and turbo
            // reports "Turbo".
            string toReturn = "Naturally Aspirated";
            if (hasBlower)
            {
                toReturn = "Blown";
            }
            if (hasNitrous)
            {
                toReturn = "Nitrous";
            }
            if (hasTurbo)
            {
                toReturn = "Turbo";
            }
            return toReturn;
        }
    }

    /// <summary>
    /// Persists through SaveUserData without the reload that Save does, so derived flags are not
    /// rebuilt here.
    /// </summary>
    public void SetMechanicFuelTune(bool on)
    {
        mechanicFuelTuneOn = on;
        SaveUserData(this);
    }

    public void SetMechanicChassisTune(bool on)
    {
        // Turning it on builds a tune for the power curve, with the shift light at peak rpm and
        // the redline 750 above it. Turning it off leaves the current tune as is.
        if (on)
        {
            TuneTable mechanicChassisTune = TuneTable.GetTune(PowerCalculation.MaxPowerHalved, this);
            mechanicChassisTune.shiftLight = (int)PowerCalculation.GetPeakRPM();
            mechanicChassisTune.maxRPM = PowerCalculation.GetPeakRPM() + 750;
            tune = mechanicChassisTune;
        }
        mechanicChassisTuneOn = on;
        SaveUserData(this);
    }

    /// <summary>
    /// Both the base cost and the cost of every listed mod, installed or not, count at 75%, before
    /// Utility.MemberDiscount. Example: 30000 plus 10000 of mods gives 22500 + 7500 = 30000.
    /// </summary>
    public int SaleValue()
    {
        int cost = this.cost;
        int modVal = 0;
        for (int i = 0; i < modifications.Length; i++)
        {
            modVal += Modification.Modifications[modifications[i]].cost;
        }
        return Utility.MemberDiscount((int)(cost * 0.75f + (modVal * 0.75f)));
    }

    /// <summary>
    /// Without the Adjustable Computer in the mod list, the redline is raised to at least peak rpm
    /// + 750 and never lowered. Example: a peak of 7000 with maxRPM 7200 gives 7750.
    /// </summary>
    public void SetRedline()
    {
        if (!HasModification(Modification.GetByName("Adjustable Computer").id))
        {
            if (tune.maxRPM < PowerCalculation.GetPeakRPM() + 750)
            {
                tune.maxRPM = PowerCalculation.GetPeakRPM() + 750;
            }
        }
        SaveUserData(this);
    }

    /// <summary>
    /// Matches the text before the first '-' against resource names, ignoring case. It then clones
    /// the entry, stamps the full key, and loads its stored data. It returns null for empty keys or
    /// no match.
    /// </summary>
    public static Vehicle GetByKey(string key)
    {
        if (key == null || key == string.Empty)
        {
            return null;
        }
        string[] arr = key.Split('-');
        foreach (Vehicle v in vehicles)
        {
            if (v != null)
            {
                if (v.resourceName.ToLower() == arr[0].ToLower())
                {
                    Vehicle n = v.Clone();
                    n.key = key;
                    LoadUserData(n, key);
                    return n;
                }
            }
        }
        return null;
    }
}
