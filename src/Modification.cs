/*
 * Holds a catalogue of vehicle parts: each Modification carries a part's power, grip, weight and
 * strength values, its price, its slot grouping and the vehicle class or category it belongs to.
 * The static Modifications property builds one 343-entry array on first access and caches it, so
 * every lookup and every caller shares the same objects. Both GetByName overloads scan that array
 * in index order and return the first match, either by name alone or by name within a class or
 * category. Outlaw and Diesel entries are told apart from base Street entries only by
 * vehicleCategory. GetMinMaxPower maps a vehicle class to a fixed power range held in constants.
 * No setup call is needed, because any read of Modifications triggers the build.
 */
using System;
using UnityEngine;

/// <summary>
/// A plain data record. Every instance in the shown code is created inside the Modifications
/// getter, and the fields stay public and writable, so any code holding an entry can change what
/// all later readers of the catalogue see.
/// </summary>
public class Modification
{
	/// <summary>
	/// Display name and lookup key for both GetByName overloads. It is compared with ==, so
	/// matching is ordinal and case-sensitive. Names repeat across classes and categories ("Stage 2
	/// Heads" appears at 112, 147, 179 and 250), so a name alone does not identify an entry.
	/// </summary>
	public string name;

	/// <summary>
	/// Power value of the part. The Street blower stages 24-27 carry 20, 35, 45 and 50. Class and
	/// category power adders such as 128-131 carry 0 and state their capacity in description
	/// instead.
	/// </summary>
	public float power;

	/// <summary>
	/// Grip value, nonzero on tire, chassis and wing entries. For example, the Street tires 42-45
	/// run 20, 30, 40 and 50, and the TopFuel rear wings 134-136 run 1, 2 and 3.
	/// </summary>
	public float grip;

	/// <summary>
	/// Weight value, nonzero mainly on weight-reduction, body, valvetrain and turbo entries. Every
	/// catalogue value is zero or positive. For example, Lexan Windows (40) has 5 while the Diesel
	/// copy (334) has 2.
	/// </summary>
	public float weight;

	/// <summary>
	/// Strength value. It is nonzero only on the Street blocks 0-3, heads 8-11 and valvetrain
	/// 12-14; every other catalogue entry passes 0.
	/// </summary>
	public float strength;

	/// <summary>
	/// Price as an int. Catalogue costs run from 250 (Stripped Interior, 41 and 335) up to 40000
	/// (the 8-Way TopFuel timing and fuel controllers, 246 and 249).
	/// </summary>
	public int cost;

	/// <summary>
	/// Every entry in the catalogue is built with id equal to its array index (catalogue[n] has id n).
	/// Keep that pairing when adding or moving entries.
	/// </summary>
	public int id;

	/// <summary>
	/// Only the second constructor can set this, so entries built with the first keep the default
	/// false. It is true on most appearance entries from 54 onward and on the Outlaw purge kit at
	/// 297.
	/// </summary>
	public bool goldOnly;

	/// <summary>
	/// Marks the final tier of a run. For example, Race Big Block (3) ends the blocks 0-3 and Stage
	/// 5 Heads (115) ends the TopFuel heads 112-115. Single entries such as Four-Link (49) and the
	/// adjustable tuning parts 51-53 are also marked. A group can hold several marked entries:
	/// POWERADDER has one at 27, 31 and 35.
	/// </summary>
	public bool topPart;

	public int powerPotential;

	/// <summary>
	/// Class the entry belongs to; both constructors default it to Street. Outlaw and Diesel
	/// entries also carry Street, so only vehicleCategory separates them from the base Street
	/// parts. Entries 51-53 use VehicleClass.None.
	/// </summary>
	public VehicleClass vehicleClass;

	/// <summary>
	/// Slot the part fills, such as BLOCK, HEAD or POWERADDER. The first constructor forces it to
	/// NONE. It is set independently of type: intakes 4-7 have type EXHAUST but group INTAKE, and
	/// the roll bar, cage and tube chassis (46-48) have type TIRES but group CHASSIS.
	/// </summary>
	public ModificationGroup group;

	/// <summary>
	/// Secondary type used by appearance entries: BODY_ACCESSORIES, WHEELS, BODY_STYLE,
	/// WHEEL_COLORS or BEAD_LOCKS. Performance entries pass NONE, and the first constructor always
	/// forces NONE.
	/// </summary>
	public ModificationType subType;

	/// <summary>
	/// Primary category of the part: ENGINE, EXHAUST, FORCEDINDUCTION, CHASSIS, TIRES, TUNING or
	/// APPEARANCE in the catalogue. Both constructors require it.
	/// </summary>
	public ModificationType type;

	/// <summary>
	/// Icon name string. Many entries share one value, and entries 220-222 and 285-287 pass
	/// string.Empty.
	/// </summary>
	public string icon;

	/// <summary>
	/// Starts as string.Empty, but both constructors overwrite it with their description argument.
	/// That argument also defaults to empty, so the field is null only if a caller passes null
	/// explicitly. TopFuel, FunnyCar and ProMod entries use it for text such as a blower's PSI
	/// rating.
	/// </summary>
	public string description = string.Empty;

	/// <summary>
	/// Defaults to Any through this initializer, and only the last parameter of the second
	/// constructor changes it. Outlaw entries (250-284, 288-297) and Diesel entries (298-342) set
	/// it. The three-argument GetByName depends on it to choose between matching by class and
	/// matching by category.
	/// </summary>
	public VehicleCategory vehicleCategory = VehicleCategory.Any;

	/// <summary>
	/// Short form for entries with no group. It forces group and subType to NONE, leaves goldOnly
	/// false and leaves vehicleCategory at Any. Catalogue calls with exactly nine positional
	/// arguments bind here, such as Dumps (22) and the weight-reduction parts 36-41. The other
	/// overload needs a ModificationGroup as its tenth argument.
	/// </summary>
	public Modification(int id, string name, int cost, float power, float grip, float weight, float strength, ModificationType type, string icon, VehicleClass vehicleClass = VehicleClass.Street, string description = "", bool topPart = false)
	{
		this.id = id;
		this.name = name;
		this.power = power;
		this.grip = grip;
		this.weight = weight;
		this.type = type;
		this.icon = icon;
		this.cost = cost;
		this.strength = strength;
		// Neither group nor subType is a parameter of this overload, so every entry made here is
		// ungrouped and has no secondary type.
		group = ModificationGroup.NONE;
		subType = ModificationType.NONE;
		this.vehicleClass = vehicleClass;
		// Replaces the empty initializer value. The default argument is also empty, so entries
		// that omit a description keep an empty string.
		this.description = description;
		this.topPart = topPart;
	}

	/// <summary>
	/// Full form used by most catalogue entries. The named arguments goldOnly: and topPart: sit in
	/// their own positions, so later positional arguments such as the class and description can
	/// follow them. Entries 250-342 fill all sixteen positions so they can pass Outlaw or Diesel as
	/// vehicleCategory. Unlike the short form, this overload sets goldOnly and vehicleCategory from
	/// its arguments.
	/// </summary>
	public Modification(int id, string name, int cost, float power, float grip, float weight, float strength, ModificationType type, string icon, ModificationGroup group, ModificationType subType = ModificationType.NONE, bool goldOnly = false, VehicleClass vehicleClass = VehicleClass.Street, string description = "", bool topPart = false, VehicleCategory vehicleCategory = VehicleCategory.Any)
	{
		this.id = id;
		this.name = name;
		this.power = power;
		this.grip = grip;
		this.weight = weight;
		this.type = type;
		this.icon = icon;
		this.cost = cost;
		this.strength = strength;
		this.subType = subType;
		this.goldOnly = goldOnly;
		this.group = group;
		this.vehicleClass = vehicleClass;
		this.description = description;
		this.topPart = topPart;
		// Overwrites the field initializer. With the default argument it stays Any, which the
		// class-matching branch of GetByName requires.
		this.vehicleCategory = vehicleCategory;
	}

	/// <summary>
	/// Scans the catalogue in index order and returns the first entry whose name equals the
	/// argument, or null if none does. Because names repeat, the lowest index wins. "Stage 2 Heads"
	/// returns the TopFuel entry 112, not 147, 179 or 250, and "Billet Heads" returns the Street
	/// entry 10 rather than the Diesel 301. Use the three-argument overload when class or category
	/// matters.
	/// </summary>
	public static Modification GetByName(string name)
	{
		// Reading Modifications builds the catalogue on first access, so this call may be the one
		// that constructs all 343 entries.
		Modification[] array = Modifications;
		foreach (Modification modification in array)
		{
			// String equality is ordinal and case-sensitive. A null argument matches nothing,
			// because every catalogue name is non-null, and the method then returns null.
			if (modification.name == name)
			{
				return modification;
			}
		}
		return null;
	}

	/// <summary>
	/// Resolves a name for one vehicle's context. Outlaw and Diesel have their own copies of shared
	/// names, so for those two categories the category decides and Class is ignored. Any other
	/// category matches on class and accepts only entries whose category is Any. The first match in
	/// array order is returned, or null.
	/// </summary>
	public static Modification GetByName(string name, VehicleClass Class, VehicleCategory Category)
	{
		Modification[] array = Modifications;

		foreach (Modification modification in array)
		{
			// Example: ("Stage 2 Heads", ProMod, Outlaw) skips 112, 147 and even the ProMod entry
			// 179, and returns 250 because its category is Outlaw. All Outlaw and Diesel entries
			// carry class Street, so ignoring Class here does not lose information.
			if (Category == VehicleCategory.Outlaw || Category == VehicleCategory.Diesel)//For Outlaw or Diesel, match on the category instead of the vehicle class
			{
				if (modification.name == name && modification.vehicleCategory == Category)
				{
					return modification;
				}
			}
			else//Otherwise, match on the vehicle class among mods without a category
			{
				// Example: ("Stage 2 Heads", ProMod, Any) passes over 112 and 147 on class and
				// returns 179. ("Stage 2 Heads", Street, Any) returns null, because the only
				// Street entry with that name is 250, whose category is Outlaw. The tuning parts
				// 51-53 match only when Class is VehicleClass.None.
				if (modification.name == name && modification.vehicleClass == Class && modification.vehicleCategory == VehicleCategory.Any)
				{
					return modification;
				}
			}
		}

		// Reached when no entry passes the chosen test, including unknown names and a name that
		// exists only under another class or category. Callers must handle null.
		return null;
	}

	/// <summary>
	/// Returns a power range as a Vector2 with x as the minimum and y as the maximum. Street gets
	/// (300, 1500). ProMod, FunnyCar and every other class value get (5, 50), since their constants
	/// are equal. The method takes no category, so Outlaw and Diesel vehicles receive whatever
	/// their class, Street, maps to.
	/// </summary>
	public static Vector2 GetMinMaxPower(VehicleClass vehicleClass)
	{
		if (vehicleClass == VehicleClass.Street)
		{
			return new Vector2(MIN_STREET_POWER, MAX_STREET_POWER);
		}
		if (vehicleClass == VehicleClass.ProMod)
		{
			return new Vector2(MIN_PROMOD_POWER, MAX_PROMOD_POWER);
		}
		if (vehicleClass == VehicleClass.FunnyCar)
		{
			return new Vector2(MIN_FUNNYCAR_POWER, MAX_FUNNYCAR_POWER);
		}
		// Fallback for every class not tested above, so TopFuel, VehicleClass.None and any other
		// enum value all receive the TopFuel range.
		return new Vector2(MIN_TOPFUEL_POWER, MAX_TOPFUEL_POWER);
	}

	/// <summary>
	/// Street bounds that GetMinMaxPower returns as (300, 1500). Being const, these values are
	/// compiled into any code that reads them, so changing them requires rebuilding those callers.
	/// </summary>
	public const float MIN_STREET_POWER = 300f;

	public const float MAX_STREET_POWER = 1500f;

	/// <summary>
	/// Street RPM bounds; GetMinMaxPower does not read them.
	/// </summary>
	public const float MIN_STREET_RPM = 6200f;

	public const float MAX_STREET_RPM = 8500f;

	/// <summary>
	/// Diesel power bounds equal the Street values, 300 and 1500. GetMinMaxPower has no Diesel
	/// branch.
	/// </summary>
	public const float MIN_DIESEL_POWER = 300f;

	public const float MAX_DIESEL_POWER = 1500f;

	/// <summary>
	/// Diesel RPM bounds equal the Street RPM values, 6200 and 8500.
	/// </summary>
	public const float MIN_DIESEL_RPM = 6200f;

	public const float MAX_DIESEL_RPM = 8500f;

	/// <summary>
	/// ProMod, FunnyCar and TopFuel each use 5 to 50, so GetMinMaxPower gives identical results for
	/// these three classes.
	/// </summary>
	public const float MIN_PROMOD_POWER = 5f;

	public const float MAX_PROMOD_POWER = 50f;

	public const float MIN_FUNNYCAR_POWER = 5f;

	public const float MAX_FUNNYCAR_POWER = 50f;

	public const float MIN_TOPFUEL_POWER = 5f;

	public const float MAX_TOPFUEL_POWER = 50f;

	/// <summary>
	/// Cache for the catalogue. It is null until the Modifications getter first runs, and after
	/// that it holds the one shared array.
	/// </summary>
	private static Modification[] modifications = null;

	/// <summary>
	/// Lazily built catalogue of all 343 entries, where catalogue[n] has id n. Every call after the
	/// first returns the same array instance, so entries are shared. Any change to a Modification's
	/// fields, or to an array slot, is visible to every later caller, including both GetByName
	/// overloads.
	/// </summary>
	public static Modification[] Modifications
	{
		get
		{
			// Fast path: once the array exists it is returned as is, with no rebuild or copy.
			if (modifications != null)
			{
				return modifications;
			}
			// The size 343 covers indices 0-342. Adding an entry means raising this size and using
			// the next index as both the slot and the id; a slot left unfilled would stay null and
			// make both GetByName overloads throw when they read its name.
			Modification[] catalogue = new Modification[343];
			// The cache field points at the new array before any entry is filled in. The same
			// array object is then filled slot by slot and returned at the end of the getter.
			modifications = catalogue;
			// Street engine blocks 0-3, group BLOCK. As cost rises from 1500 to 8000, power rises
			// 4, 6, 8, 10 and strength rises 5, 10, 20, 40. They use the full constructor with
			// class Street and category Any, so the class lookup finds them under Street.
			catalogue[0] = new Modification(0, "Stroked Stock Block", 1500, 4f, 0f, 0f, 5f, ModificationType.ENGINE, "BlockRed", ModificationGroup.BLOCK, ModificationType.NONE);
			catalogue[1] = new Modification(1, "Aluminum Small Block", 3000, 6f, 0f, 0f, 10f, ModificationType.ENGINE, "BlockBlue", ModificationGroup.BLOCK, ModificationType.NONE);
			catalogue[2] = new Modification(2, "Billet Big Block", 6000, 8f, 0f, 0f, 20f, ModificationType.ENGINE, "BlockLightGrey", ModificationGroup.BLOCK, ModificationType.NONE);
			// The named argument goldOnly: false sits in its own position, which lets the class,
			// description and topPart follow in order. This pattern marks the last tier of most
			// Street runs.
			catalogue[3] = new Modification(3, "Race Big Block", 8000, 10f, 0f, 0f, 40f, ModificationType.ENGINE, "BlockBlack", ModificationGroup.BLOCK, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Street intakes 4-7 carry type EXHAUST but group INTAKE, with power 2, 5, 6, 7.
			// Entries 4 and 5 share the IntakeDualPlane icon.
			catalogue[4] = new Modification(4, "Ported Intake", 500, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "IntakeDualPlane", ModificationGroup.INTAKE, ModificationType.NONE);
			catalogue[5] = new Modification(5, "Performance Intake", 1000, 5f, 0f, 0f, 0f, ModificationType.EXHAUST, "IntakeDualPlane", ModificationGroup.INTAKE, ModificationType.NONE);
			catalogue[6] = new Modification(6, "High Rise Intake", 2000, 6f, 0f, 0f, 0f, ModificationType.EXHAUST, "IntakeMidRise", ModificationGroup.INTAKE, ModificationType.NONE);
			catalogue[7] = new Modification(7, "Race Tuned Intake", 3000, 7f, 0f, 0f, 0f, ModificationType.EXHAUST, "IntakeHighRise", ModificationGroup.INTAKE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Street heads 8-11, group HEAD: power 4, 6, 8, 10 and strength 5, 10, 15, 20. The
			// name Billet Heads (10) reappears as the Diesel head 301, so the one-argument
			// GetByName returns this entry for that name.
			catalogue[8] = new Modification(8, "Street Ported Heads", 1200, 4f, 0f, 0f, 5f, ModificationType.ENGINE, "CylinderHeadOrange", ModificationGroup.HEAD, ModificationType.NONE);
			catalogue[9] = new Modification(9, "Race Ported Heads", 3000, 6f, 0f, 0f, 10f, ModificationType.ENGINE, "CylinderHeadBlue", ModificationGroup.HEAD, ModificationType.NONE);
			catalogue[10] = new Modification(10, "Billet Heads", 6000, 8f, 0f, 0f, 15f, ModificationType.ENGINE, "CylinderHeadRed", ModificationGroup.HEAD, ModificationType.NONE);
			catalogue[11] = new Modification(11, "Custom Race Heads", 8000, 10f, 0f, 0f, 20f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Street valvetrain 12-14: power 3, 8, 10, weight 2, 4, 6 and strength 5, 10, 15.
			// These are the only Street engine entries with a nonzero weight.
			catalogue[12] = new Modification(12, "Tuned Valvetrain", 1000, 3f, 0f, 2f, 5f, ModificationType.ENGINE, "ValveTrainGreen", ModificationGroup.VALVETRAIN, ModificationType.NONE);
			catalogue[13] = new Modification(13, "Lightweight Valvetrain", 1500, 8f, 0f, 4f, 10f, ModificationType.ENGINE, "ValveTrainBlue", ModificationGroup.VALVETRAIN, ModificationType.NONE);
			catalogue[14] = new Modification(14, "Race Valvetrain", 2000, 10f, 0f, 6f, 15f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Street cams 15-17 share the Cam icon and raise power 6, 8, 10 with no weight or
			// strength.
			catalogue[15] = new Modification(15, "Street Grind Cam", 1000, 6f, 0f, 0f, 0f, ModificationType.ENGINE, "Cam", ModificationGroup.CAM, ModificationType.NONE);
			catalogue[16] = new Modification(16, "Race Grind Cam", 1500, 8f, 0f, 0f, 0f, ModificationType.ENGINE, "Cam", ModificationGroup.CAM, ModificationType.NONE);
			catalogue[17] = new Modification(17, "Custom Grind Cam", 2000, 10f, 0f, 0f, 0f, ModificationType.ENGINE, "Cam", ModificationGroup.CAM, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Street headers 18-21 raise power 5, 6, 8, 10 for 600 to 2500. Entries 20 and 21
			// share the LongTubeHeaders icon.
			catalogue[18] = new Modification(18, "Shorty Headers", 600, 5f, 0f, 0f, 0f, ModificationType.EXHAUST, "ShortyHeaders", ModificationGroup.HEADERS, ModificationType.NONE);
			catalogue[19] = new Modification(19, "Equal Length Headers", 950, 6f, 0f, 0f, 0f, ModificationType.EXHAUST, "EqualLengthHeaders", ModificationGroup.HEADERS, ModificationType.NONE);
			catalogue[20] = new Modification(20, "Long Tube Headers", 1500, 8f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE);
			catalogue[21] = new Modification(21, "Custom Tuned Headers", 2500, 10f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Dumps and Tuned mid-pipe (22-23) use the short constructor, so they have type
			// EXHAUST but group NONE and no topPart flag.
			catalogue[22] = new Modification(22, "Dumps", 500, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "WeightReduction");
			catalogue[23] = new Modification(23, "Tuned mid-pipe", 1500, 5f, 0f, 0f, 0f, ModificationType.EXHAUST, "WeightReduction");
			// Street power adders 24-35 form one POWERADDER group made of three runs: blowers
			// 24-27, nitrous 28-31 and turbos 32-35. Within each run, power goes 20, 35, 45, 50
			// and cost goes 3500, 5000, 7500, 12000, and the fourth entry is topPart.
			catalogue[24] = new Modification(24, "Stage 1 Blower", 3500, 20f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[25] = new Modification(25, "Stage 2 Blower", 5000, 35f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[26] = new Modification(26, "Stage 3 Blower", 7500, 45f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[27] = new Modification(27, "Stage 4 Blower", 12000, 50f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			catalogue[28] = new Modification(28, "Stage 1 Nitrous", 3500, 20f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[29] = new Modification(29, "Stage 2 Nitrous", 5000, 35f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[30] = new Modification(30, "Stage 3 Nitrous", 7500, 45f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[31] = new Modification(31, "Stage 4 Nitrous", 12000, 50f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Turbo entries 32-35 add weight 3 each, including Twin Turbo; the blower and nitrous
			// runs carry no weight.
			catalogue[32] = new Modification(32, "Stage 1 Turbo", 3500, 20f, 0f, 3f, 0f, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[33] = new Modification(33, "Stage 2 Turbo", 5000, 35f, 0f, 3f, 0f, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[34] = new Modification(34, "Stage 3 Turbo", 7500, 45f, 0f, 3f, 0f, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER, ModificationType.NONE);
			catalogue[35] = new Modification(35, "Twin Turbo", 12000, 50f, 0f, 3f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Street weight-reduction parts 36-41 use the short constructor: type CHASSIS, group
			// NONE, weights 3, 5, 3, 3, 5, 5. None of them is marked topPart or goldOnly.
			catalogue[36] = new Modification(36, "Lightweight Seats", 1000, 0f, 0f, 3f, 0f, ModificationType.CHASSIS, "WeightReduction");
			catalogue[37] = new Modification(37, "Lightweight Wheels", 1500, 0f, 0f, 5f, 0f, ModificationType.CHASSIS, "WeightReduction");
			catalogue[38] = new Modification(38, "Lightweight Battery", 350, 0f, 0f, 3f, 0f, ModificationType.CHASSIS, "WeightReduction");
			catalogue[39] = new Modification(39, "Driver diet", 300, 0f, 0f, 3f, 0f, ModificationType.CHASSIS, "WeightReduction");
			catalogue[40] = new Modification(40, "Lexan Windows", 1300, 0f, 0f, 5f, 0f, ModificationType.CHASSIS, "WeightReduction");
			catalogue[41] = new Modification(41, "Stripped Interior", 250, 0f, 0f, 5f, 0f, ModificationType.CHASSIS, "WeightReduction");
			// Street tires 42-45: grip 20, 30, 40, 50 for 1000 to 5000. The Outlaw tires 279-282
			// reuse these names and grips at other prices, so the one-argument lookup returns
			// these Street entries.
			catalogue[42] = new Modification(42, "Drag Radials", 1000, 0f, 20f, 0f, 0f, ModificationType.TIRES, "DragRadials", ModificationGroup.TIRES, ModificationType.NONE);
			catalogue[43] = new Modification(43, "ET Streets", 1500, 0f, 30f, 0f, 0f, ModificationType.TIRES, "ETStreets", ModificationGroup.TIRES, ModificationType.NONE);
			catalogue[44] = new Modification(44, "10.5 Slicks", 2000, 0f, 40f, 0f, 0f, ModificationType.TIRES, "Slicks", ModificationGroup.TIRES, ModificationType.NONE);
			catalogue[45] = new Modification(45, "Full Slicks", 5000, 0f, 50f, 0f, 0f, ModificationType.TIRES, "Slicks", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Roll bar, Bolt-in cage and Tube chassis (46-48) have type TIRES but group CHASSIS,
			// with grip 5, 10, 40. The Diesel copies 336-338 repeat the same numbers.
			catalogue[46] = new Modification(46, "Roll bar", 800, 0f, 5f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS, ModificationType.NONE);
			catalogue[47] = new Modification(47, "Bolt-in cage", 1500, 0f, 10f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS, ModificationType.NONE);
			catalogue[48] = new Modification(48, "Tube chassis", 8000, 0f, 40f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Four-Link (49) adds grip 20 with group NONE and is marked topPart on its own.
			catalogue[49] = new Modification(49, "Four-Link", 3000, 0f, 20f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// Wheelie Bar (50) has every stat at zero. It shares group WHEELIE_BAR with Single
			// Wheelie Bar (71).
			catalogue[50] = new Modification(50, "Wheelie Bar", 2000, 0f, 0f, 0f, 0f, ModificationType.TIRES, "WheelieBar", ModificationGroup.WHEELIE_BAR, ModificationType.NONE);
			// Tuning unlocks 51-53 have all stats at zero, topPart set and class
			// VehicleClass.None. The three-argument lookup therefore finds them only when Class is
			// None and the category is not Outlaw or Diesel.
			catalogue[51] = new Modification(51, "Adjustable Suspension", 1500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "CoilOver", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.None, string.Empty, topPart: true);
			catalogue[52] = new Modification(52, "Adjustable Computer", 2000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.None, string.Empty, topPart: true);
			catalogue[53] = new Modification(53, "Adjustable Transmission", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "Transmission", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.None, string.Empty, topPart: true);
			// Appearance entries from 54 have zero stats and use subType to say what they style.
			// Hoods 54-55 share group HOOD, and the spoiler (56) has group SPOILER.
			catalogue[54] = new Modification(54, "Cowl Hood", 3000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "HoodCowl", ModificationGroup.HOOD, ModificationType.BODY_ACCESSORIES, goldOnly: true);
			catalogue[55] = new Modification(55, "Pro Mod Scoop", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "HoodScoop", ModificationGroup.HOOD, ModificationType.BODY_ACCESSORIES, goldOnly: true);
			catalogue[56] = new Modification(56, "Drag Spoiler", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "SpoilerDrag", ModificationGroup.SPOILER, ModificationType.BODY_ACCESSORIES, goldOnly: true);
			// Wheel sets 57-62 cost 10000 each and map to icons WheelSet02 through WheelSet07.
			// Wheels 7-13 (80-86) continue the same group at 15000.
			catalogue[57] = new Modification(57, "Wheel 1", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet02", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[58] = new Modification(58, "Wheel 2", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet03", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[59] = new Modification(59, "Wheel 3", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet04", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[60] = new Modification(60, "Wheel 4", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet05", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[61] = new Modification(61, "Wheel 5", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet06", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[62] = new Modification(62, "Wheel 6", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet07", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			// Custom Paint (63) has group NONE, while Matte (64) and Chrome (70) share group
			// PAINT_GLOSS. All three have subType BODY_STYLE.
			catalogue[63] = new Modification(63, "Custom Paint", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "PaintShop", ModificationGroup.NONE, ModificationType.BODY_STYLE, goldOnly: true);
			catalogue[64] = new Modification(64, "Matte Paint", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "PaintShop", ModificationGroup.PAINT_GLOSS, ModificationType.BODY_STYLE, goldOnly: true);
			// Black Wheels (65) sits in group WHEEL_COLORS_FRONT alongside the front colours
			// 87-94, at twice their 5000 price.
			catalogue[65] = new Modification(65, "Black Wheels", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet02Black", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			// Zoomies and Side Exit (66-67) share group EXHAUST_APPEARANCE. The Diesel Hood Exit
			// and Single Stack (341-342) use the same group but with type CHASSIS, subType NONE
			// and goldOnly false.
			catalogue[66] = new Modification(66, "Zoomies", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet02Black", ModificationGroup.EXHAUST_APPEARANCE, ModificationType.BODY_ACCESSORIES, goldOnly: true);
			catalogue[67] = new Modification(67, "Side Exit", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet02Black", ModificationGroup.EXHAUST_APPEARANCE, ModificationType.BODY_ACCESSORIES, goldOnly: true);
			// Parachutes (68) omits goldOnly, so it is the one entry in 54-70 that keeps the
			// default false.
			catalogue[68] = new Modification(68, "Parachutes", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WeightReduction", ModificationGroup.NONE, ModificationType.BODY_ACCESSORIES);
			catalogue[69] = new Modification(69, "Double Purge Kit", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WeightReduction", ModificationGroup.NONE, ModificationType.BODY_ACCESSORIES, goldOnly: true);
			catalogue[70] = new Modification(70, "Chrome Paint", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "PaintShop", ModificationGroup.PAINT_GLOSS, ModificationType.BODY_STYLE, goldOnly: true);
			// Single Wheelie Bar (71) has type TIRES, not APPEARANCE, costs 10000 and is not
			// goldOnly, even though it sits among the appearance entries.
			catalogue[71] = new Modification(71, "Single Wheelie Bar", 10000, 0f, 0f, 0f, 0f, ModificationType.TIRES, "WheelieBarSingle", ModificationGroup.WHEELIE_BAR, ModificationType.NONE);
			// Beadlocks 72-79 come in eight colours at 4000 each. They share one icon and carry
			// BEAD_LOCKS as both group and subType.
			catalogue[72] = new Modification(72, "White Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[73] = new Modification(73, "Black Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[74] = new Modification(74, "Orange Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[75] = new Modification(75, "Red Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[76] = new Modification(76, "Blue Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[77] = new Modification(77, "Yellow Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[78] = new Modification(78, "Green Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[79] = new Modification(79, "Gold Beadlocks", 4000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "BeadLockWhite", ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			// Wheels 7-13 (80-86) use icons WheelSet08 through WheelSet14 and cost 15000 each.
			catalogue[80] = new Modification(80, "Wheel 7", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[81] = new Modification(81, "Wheel 8", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet09", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[82] = new Modification(82, "Wheel 9", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet10", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[83] = new Modification(83, "Wheel 10", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet11", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[84] = new Modification(84, "Wheel 11", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet12", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[85] = new Modification(85, "Wheel 12", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet13", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			catalogue[86] = new Modification(86, "Wheel 13", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet14", ModificationGroup.WHEELS, ModificationType.WHEELS, goldOnly: true);
			// Front wheel colours 87-94: the same eight colours as the beadlocks, at 5000, in
			// group WHEEL_COLORS_FRONT.
			catalogue[87] = new Modification(87, "White Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[88] = new Modification(88, "Black Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[89] = new Modification(89, "Orange Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[90] = new Modification(90, "Red Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[91] = new Modification(91, "Blue Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[92] = new Modification(92, "Yellow Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[93] = new Modification(93, "Green Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[94] = new Modification(94, "Gold Fronts", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			// Rear wheel colours 95-102 mirror the fronts in group WHEEL_COLORS_REAR; both share
			// subType WHEEL_COLORS.
			catalogue[95] = new Modification(95, "White Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[96] = new Modification(96, "Black Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[97] = new Modification(97, "Orange Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[98] = new Modification(98, "Red Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[99] = new Modification(99, "Blue Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[100] = new Modification(100, "Yellow Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[101] = new Modification(101, "Green Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[102] = new Modification(102, "Gold Rears", 5000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			// Street controllers 103-111 form three groups (TUNING_BOOST, TUNING_TIMING,
			// TUNING_FUEL). Each group has 3-, 6- and 8-way tiers costing 5000, 7500 and 10000,
			// with the 8-way entry marked topPart. All their stats are zero.
			catalogue[103] = new Modification(103, "3-Way Nitrous/Boost Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_BOOST, ModificationType.NONE);
			catalogue[104] = new Modification(104, "6-Way Nitrous/Boost Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_BOOST, ModificationType.NONE);
			catalogue[105] = new Modification(105, "8-Way Nitrous/Boost Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			catalogue[106] = new Modification(106, "3-Way Timing Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_TIMING, ModificationType.NONE);
			catalogue[107] = new Modification(107, "6-Way Timing Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_TIMING, ModificationType.NONE);
			catalogue[108] = new Modification(108, "8-Way Timing Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			catalogue[109] = new Modification(109, "3-Way Fuel Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_FUEL, ModificationType.NONE);
			catalogue[110] = new Modification(110, "6-Way Fuel Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_FUEL, ModificationType.NONE);
			catalogue[111] = new Modification(111, "8-Way Fuel Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true);
			// TopFuel heads 112-115 raise power 1, 2, 3, 4 for 5000 to 12000, and use description
			// for porting text. The same four names recur for FunnyCar, ProMod and Outlaw, so
			// lookups by name need the three-argument overload.
			catalogue[112] = new Modification(112, "Stage 2 Heads", 5000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "CNC Ported");
			catalogue[113] = new Modification(113, "Stage 3 Heads", 7500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "CNC/Hand Ported");
			catalogue[114] = new Modification(114, "Stage 4 Heads", 9000, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Ported w/Steel Seats");
			catalogue[115] = new Modification(115, "Stage 5 Heads", 12000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Ported w/Copper Beryllium Seats", topPart: true);
			// TopFuel plugs 116-119 raise power 1 to 4. The FunnyCar plugs 151-154 copy these
			// numbers and descriptions exactly.
			catalogue[116] = new Modification(116, "Stage 2 Plugs", 1000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Up to 23* Duration");
			catalogue[117] = new Modification(117, "Stage 3 Plugs", 1500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Up to 24* Duration");
			catalogue[118] = new Modification(118, "Stage 4 Plugs", 2000, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Up to 25* Duration");
			catalogue[119] = new Modification(119, "Stage 5 Plugs", 2500, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Up to 26* Duration", topPart: true);
			// TopFuel valves 120-123 raise power 1 to 4 for 5000 to 8000.
			catalogue[120] = new Modification(120, "Stage 2 Valves", 5000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Increased Strength");
			catalogue[121] = new Modification(121, "Stage 3 Valves", 6500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Reduced Friction");
			catalogue[122] = new Modification(122, "Stage 4 Valves", 7500, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Lightweight");
			catalogue[123] = new Modification(123, "Stage 5 Valves", 8000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Ultra Lightweight", topPart: true);
			// TopFuel headers 124-127 raise power 1 to 4; the outer diameter is given only in
			// description.
			catalogue[124] = new Modification(124, "Stage 2 Headers", 2000, 1f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "2.7\" OD");
			catalogue[125] = new Modification(125, "Stage 3 Headers", 3500, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "2.7\" OD w/Optimized Entry");
			catalogue[126] = new Modification(126, "Stage 4 Headers", 4000, 3f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "2.75\" OD");
			catalogue[127] = new Modification(127, "Stage 5 Headers", 5000, 4f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "2.75\" OD w/Optimized Entry", topPart: true);
			// TopFuel blowers 128-131 carry power 0, unlike the Street blowers. Each tier differs
			// in cost (12000 to 20000) and in its PSI text, from 55 to 65.
			catalogue[128] = new Modification(128, "Stage 2 Blower", 12000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "55 PSI Capable");
			catalogue[129] = new Modification(129, "Stage 3 Blower", 14000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "57 PSI Capable");
			catalogue[130] = new Modification(130, "Stage 4 Blower", 16000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "60 PSI Capable");
			catalogue[131] = new Modification(131, "Stage 5 Blower", 20000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "65 PSI Capable", topPart: true);
			// Clutch packs 132-133 have only two tiers, with the 6-stage pack marked topPart.
			// Group TUNING_CLUTCH appears only for TopFuel and FunnyCar (167-168).
			catalogue[132] = new Modification(132, "5-Stage Clutch Pack", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.TUNING_CLUTCH, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "5 Way Adjustable Clutch");
			catalogue[133] = new Modification(133, "6-Stage Clutch Pack", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.TUNING_CLUTCH, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "6 Way Adjustable Clutch", topPart: true);
			// TopFuel wings: rear 134-136 and front 137-139, each giving grip 1, 2, 3. FunnyCar
			// has rear wings only, and ProMod has rear wings with zero grip.
			catalogue[134] = new Modification(134, "2-Stage Rear Wing", 4000, 0f, 1f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "2 Way Adjustable Rear Wing");
			catalogue[135] = new Modification(135, "3-Stage Rear Wing", 4500, 0f, 2f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "3 Way Adjustable Rear Wing");
			catalogue[136] = new Modification(136, "4-Stage Rear Wing", 5000, 0f, 3f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "4 Way Adjustable Rear Wing", topPart: true);
			catalogue[137] = new Modification(137, "2-Stage Front Wing", 4000, 0f, 1f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.FRONT_WING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "2 Way Adjustable Front Wing");
			catalogue[138] = new Modification(138, "3-Stage Front Wing", 4500, 0f, 2f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.FRONT_WING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "3 Way Adjustable Front Wing");
			catalogue[139] = new Modification(139, "4-Stage Front Wing", 5000, 0f, 3f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.FRONT_WING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "4 Way Adjustable Front Wing", topPart: true);
			// TopFuel bodies 140-142 weigh 5, 7, 10; FunnyCar (172-174) uses 5, 7, 9 and ProMod
			// (210-212) uses 7, 9, 12.
			catalogue[140] = new Modification(140, "Carbon Body", 7500, 0f, 0f, 5f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Carbon Body");
			catalogue[141] = new Modification(141, "Light Carbon Body", 11000, 0f, 0f, 7f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Light Weave Carbon Body");
			catalogue[142] = new Modification(142, "Ultra Carbon Body", 14000, 0f, 0f, 10f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Ultra-Light Weave Carbon Body", topPart: true);
			// TopFuel tires 143-146 give grip 2, 3, 5, 7 for 3500 to 5000.
			catalogue[143] = new Modification(143, "Stage 2 Tires", 3500, 0f, 2f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Added Grip");
			catalogue[144] = new Modification(144, "Stage 3 Tires", 4000, 0f, 3f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Added Longevity");
			catalogue[145] = new Modification(145, "Stage 4 Tires", 4200, 0f, 5f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Added Grip and Longevity");
			catalogue[146] = new Modification(146, "Stage 5 Tires", 5000, 0f, 7f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, "Simply The Best", topPart: true);
			// FunnyCar heads 147-150 share names and prices with TopFuel but give power 2, 5, 6, 7
			// instead of 1 to 4.
			catalogue[147] = new Modification(147, "Stage 2 Heads", 5000, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "CNC Ported");
			catalogue[148] = new Modification(148, "Stage 3 Heads", 7500, 5f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "CNC/Hand Ported");
			catalogue[149] = new Modification(149, "Stage 4 Heads", 9000, 6f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Ported w/Steel Seats");
			catalogue[150] = new Modification(150, "Stage 5 Heads", 12000, 7f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Ported w/Copper Beryllium Seats", topPart: true);
			catalogue[151] = new Modification(151, "Stage 2 Plugs", 1000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Up to 23* Duration");
			catalogue[152] = new Modification(152, "Stage 3 Plugs", 1500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Up to 24* Duration");
			catalogue[153] = new Modification(153, "Stage 4 Plugs", 2000, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Up to 25* Duration");
			catalogue[154] = new Modification(154, "Stage 5 Plugs", 2500, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Up to 26* Duration", topPart: true);
			// FunnyCar valves 155-158 give power 1, 2, 5, 7.
			catalogue[155] = new Modification(155, "Stage 2 Valves", 5000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Increased Strength");
			catalogue[156] = new Modification(156, "Stage 3 Valves", 6500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Reduced Friction");
			catalogue[157] = new Modification(157, "Stage 4 Valves", 7500, 5f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Lightweight");
			catalogue[158] = new Modification(158, "Stage 5 Valves", 8000, 7f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Ultra Lightweight", topPart: true);
			// FunnyCar headers 159-162 give power 2, 3, 4, 5, one step above the TopFuel run.
			catalogue[159] = new Modification(159, "Stage 2 Headers", 2000, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "2.7\" OD");
			catalogue[160] = new Modification(160, "Stage 3 Headers", 3500, 3f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "2.7\" OD w/Optimized Entry");
			catalogue[161] = new Modification(161, "Stage 4 Headers", 4000, 4f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "2.75\" OD");
			catalogue[162] = new Modification(162, "Stage 5 Headers", 5000, 5f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "2.75\" OD w/Optimized Entry", topPart: true);
			// FunnyCar blowers 163-166 repeat the TopFuel costs and PSI descriptions, with power
			// 0.
			catalogue[163] = new Modification(163, "Stage 2 Blower", 12000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "55 PSI Capable");
			catalogue[164] = new Modification(164, "Stage 3 Blower", 14000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "57 PSI Capable");
			catalogue[165] = new Modification(165, "Stage 4 Blower", 16000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "60 PSI Capable");
			catalogue[166] = new Modification(166, "Stage 5 Blower", 20000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "65 PSI Capable", topPart: true);
			// FunnyCar clutch packs 167-168 mirror 132-133.
			catalogue[167] = new Modification(167, "5-Stage Clutch Pack", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.TUNING_CLUTCH, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "5 Way Adjustable Clutch");
			catalogue[168] = new Modification(168, "6-Stage Clutch Pack", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.TUNING_CLUTCH, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "6 Way Adjustable Clutch", topPart: true);
			// FunnyCar rear wings 169-171 give grip 5, 6, 8. There are no FunnyCar front wings.
			catalogue[169] = new Modification(169, "2-Stage Rear Wing", 4000, 0f, 5f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "2 Way Adjustable Rear Wing");
			catalogue[170] = new Modification(170, "3-Stage Rear Wing", 4500, 0f, 6f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "3 Way Adjustable Rear Wing");
			catalogue[171] = new Modification(171, "4-Stage Rear Wing", 5000, 0f, 8f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "4 Way Adjustable Rear Wing", topPart: true);
			// FunnyCar bodies 172-174 weigh 5, 7, 9.
			catalogue[172] = new Modification(172, "Carbon Body", 7500, 0f, 0f, 5f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Carbon Body");
			catalogue[173] = new Modification(173, "Light Carbon Body", 11000, 0f, 0f, 7f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Light Weave Carbon Body");
			catalogue[174] = new Modification(174, "Ultra Carbon Body", 14000, 0f, 0f, 9f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Ultra-Light Weave Carbon Body", topPart: true);
			// FunnyCar tires 175-178 give grip 2, 3, 4, 5.
			catalogue[175] = new Modification(175, "Stage 2 Tires", 3500, 0f, 2f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Added Grip");
			catalogue[176] = new Modification(176, "Stage 3 Tires", 4000, 0f, 3f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Added Longevity");
			catalogue[177] = new Modification(177, "Stage 4 Tires", 4200, 0f, 4f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Added Grip and Longevity");
			catalogue[178] = new Modification(178, "Stage 5 Tires", 5000, 0f, 5f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, "Simply The Best", topPart: true);
			// ProMod heads 179-182 give power 2, 4, 6, 8 for 5000 to 10000. The Outlaw heads
			// 250-253 copy these numbers under category Outlaw.
			catalogue[179] = new Modification(179, "Stage 2 Heads", 5000, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "CNC Ported");
			catalogue[180] = new Modification(180, "Stage 3 Heads", 6000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "CNC/Hand Ported");
			catalogue[181] = new Modification(181, "Stage 4 Heads", 7500, 6f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Ported w/Steel Seats");
			catalogue[182] = new Modification(182, "Stage 5 Heads", 10000, 8f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Ported w/Copper Beryllium Seats", topPart: true);
			// ProMod plugs 183-185 end their argument list at the class, so description stays
			// empty. Entry 186 passes string.Empty explicitly so it can reach the topPart
			// position.
			catalogue[183] = new Modification(183, "Stage 2 Plugs", 1000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[184] = new Modification(184, "Stage 3 Plugs", 1500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[185] = new Modification(185, "Stage 4 Plugs", 2000, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[186] = new Modification(186, "Stage 5 Plugs", 2500, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, string.Empty, topPart: true);
			// ProMod valves 187-190 give power 1 to 4 for 5000 to 8000.
			catalogue[187] = new Modification(187, "Stage 2 Valves", 5000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Increased Strength");
			catalogue[188] = new Modification(188, "Stage 3 Valves", 5500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Reduced Friction");
			catalogue[189] = new Modification(189, "Stage 4 Valves", 6500, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Lightweight");
			catalogue[190] = new Modification(190, "Stage 5 Valves", 8000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Ultra Lightweight", topPart: true);
			// ProMod headers 191-194 give power 1, 2, 3.5, 4 and have no description.
			catalogue[191] = new Modification(191, "Stage 2 Headers", 2000, 1f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[192] = new Modification(192, "Stage 3 Headers", 5000, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[193] = new Modification(193, "Stage 4 Headers", 7000, 3.5f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[194] = new Modification(194, "Stage 5 Headers", 10000, 4f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, string.Empty, topPart: true);
			// ProMod blowers 195-198 are rated 33, 40, 46 and 55 PSI in their descriptions and
			// cost 5000 to 18000. Their power stays 0.
			catalogue[195] = new Modification(195, "Stage 2 Blower", 5000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "33 PSI Capable");
			catalogue[196] = new Modification(196, "Stage 3 Blower", 7500, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "40 PSI Capable");
			catalogue[197] = new Modification(197, "Stage 4 Blower", 12000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "46 PSI Capable");
			catalogue[198] = new Modification(198, "Stage 5 Blower", 18000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "55 PSI Capable", topPart: true);
			// ProMod nitrous 199-202 describe shot sizes of 1100 to 1300 HP. These run inside the
			// same POWERADDER group as the blowers and turbos, each run ending in its own topPart
			// entry.
			catalogue[199] = new Modification(199, "Stage 2 Nitrous", 5000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "1100 HP Shot Capable");
			catalogue[200] = new Modification(200, "Stage 3 Nitrous", 7500, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "1150 HP Shot Capable");
			catalogue[201] = new Modification(201, "Stage 4 Nitrous", 12000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "1200 HP Shot Capable");
			catalogue[202] = new Modification(202, "Stage 5 Nitrous", 18000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "1300 HP Shot Capable", topPart: true);
			// ProMod turbos 203-206 add weight 1 each. The Outlaw copies 274-277 add 2.5, and the
			// Diesel turbos add none.
			catalogue[203] = new Modification(203, "Stage 2 Turbos", 5000, 0f, 0f, 1f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "24 PSI Capable");
			catalogue[204] = new Modification(204, "Stage 3 Turbos", 7500, 0f, 0f, 1f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "30 PSI Capable");
			catalogue[205] = new Modification(205, "Stage 4 Turbos", 12000, 0f, 0f, 1f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "35 PSI Capable");
			catalogue[206] = new Modification(206, "Stage 5 Turbos", 18000, 0f, 0f, 1f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "41 PSI Capable", topPart: true);
			// ProMod rear wings 207-209 have grip 0 and cost 1000 to 3000; the tiers differ only
			// in cost, description and topPart.
			catalogue[207] = new Modification(207, "2-Stage Rear Wing", 1000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "2-Way Adjustable Wing");
			catalogue[208] = new Modification(208, "3-Stage Rear Wing", 2000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "3-Way Adjustable Wing");
			catalogue[209] = new Modification(209, "4-Stage Rear Wing", 3000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WheelSet08", ModificationGroup.REAR_WING, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "4-Way Adjustable Wing", topPart: true);
			// ProMod bodies 210-212 weigh 7, 9, 12 for 5000 to 10000.
			catalogue[210] = new Modification(210, "Carbon Body", 5000, 0f, 0f, 7f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Carbon Body");
			catalogue[211] = new Modification(211, "Light Carbon Body", 7500, 0f, 0f, 9f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Light Weave Carbon Body");
			catalogue[212] = new Modification(212, "Ultra Carbon Body", 10000, 0f, 0f, 12f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Ulta Light Weave Carbon Body", topPart: true);
			// ProMod tires 213-216 give grip 5, 7, 9, 11.
			catalogue[213] = new Modification(213, "Stage 2 Tires", 2000, 0f, 5f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "B Slick");
			catalogue[214] = new Modification(214, "Stage 3 Tires", 3000, 0f, 7f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Full Slick");
			catalogue[215] = new Modification(215, "Stage 4 Tires", 3500, 0f, 9f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Full Slick+");
			catalogue[216] = new Modification(216, "Stage 5 Tires", 4000, 0f, 11f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Full Slick++", topPart: true);
			// ProMod chassis extras 217-219 have group NONE and weight 1, 2, 1. Only the
			// blower-mount starter (219) is marked topPart.
			catalogue[217] = new Modification(217, "Titanium Supports", 1000, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Titanium Engine Supports");
			catalogue[218] = new Modification(218, "Carbon Interior", 5000, 0f, 0f, 2f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Full Carbon Fiber Interor");
			catalogue[219] = new Modification(219, "Blower Mount Starter", 2500, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, "Replaces Block-Mount Starter", topPart: true);
			// Entries 220-222 are goldOnly appearance entries with an empty icon and cost 15000.
			// They default to class Street and category Any, and they share names with 285-287, so
			// both lookups reach these lower indices first.
			catalogue[220] = new Modification(220, "BeadLocks", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, string.Empty, ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[221] = new Modification(221, "FrontWheelColor", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, string.Empty, ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[222] = new Modification(222, "RearWheelColor", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, string.Empty, ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			// ProMod controllers 223-231 follow the Street controller layout and prices for boost
			// and timing.
			catalogue[223] = new Modification(223, "3-Way Nitrous/Boost Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[224] = new Modification(224, "6-Way Nitrous/Boost Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[225] = new Modification(225, "8-Way Nitrous/Boost Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, string.Empty, topPart: true);
			catalogue[226] = new Modification(226, "3-Way Timing Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[227] = new Modification(227, "6-Way Timing Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[228] = new Modification(228, "8-Way Timing Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, string.Empty, topPart: true);
			catalogue[229] = new Modification(229, "3-Way Fuel Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[230] = new Modification(230, "6-Way Fuel Controller", 1000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod);
			catalogue[231] = new Modification(231, "8-Way Fuel Controller", 15000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.ProMod, string.Empty, topPart: true);
			// FunnyCar controllers 232-240: boost costs 5000, 7500, 10000, while timing and fuel
			// cost 9000, 15000, 25000.
			catalogue[232] = new Modification(232, "3-Way Nitrous/Boost Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar);
			catalogue[233] = new Modification(233, "6-Way Nitrous/Boost Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar);
			catalogue[234] = new Modification(234, "8-Way Nitrous/Boost Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, string.Empty, topPart: true);
			catalogue[235] = new Modification(235, "3-Way Timing Controller", 9000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar);
			catalogue[236] = new Modification(236, "6-Way Timing Controller", 15000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar);
			catalogue[237] = new Modification(237, "8-Way Timing Controller", 25000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, string.Empty, topPart: true);
			catalogue[238] = new Modification(238, "3-Way Fuel Controller", 9000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar);
			catalogue[239] = new Modification(239, "6-Way Fuel Controller", 15000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar);
			catalogue[240] = new Modification(240, "8-Way Fuel Controller", 25000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.FunnyCar, string.Empty, topPart: true);
			// TopFuel controllers 241-249: boost costs 5000, 15000, 20000, while timing and fuel
			// cost 10000, 20000, 40000, the highest prices in the catalogue.
			catalogue[241] = new Modification(241, "3-Way Nitrous/Boost Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel);
			catalogue[242] = new Modification(242, "6-Way Nitrous/Boost Controller", 15000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel);
			catalogue[243] = new Modification(243, "8-Way Nitrous/Boost Controller", 20000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, string.Empty, topPart: true);
			catalogue[244] = new Modification(244, "3-Way Timing Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel);
			catalogue[245] = new Modification(245, "6-Way Timing Controller", 20000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel);
			catalogue[246] = new Modification(246, "8-Way Timing Controller", 40000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, string.Empty, topPart: true);
			catalogue[247] = new Modification(247, "3-Way Fuel Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel);
			catalogue[248] = new Modification(248, "6-Way Fuel Controller", 20000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel);
			catalogue[249] = new Modification(249, "8-Way Fuel Controller", 40000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.TopFuel, string.Empty, topPart: true);
			// Outlaw entries from 250 keep class Street and set category Outlaw in the last
			// argument, so only the category branch of the three-argument lookup finds them. Heads
			// 250-253 copy ProMod 179-182.
			catalogue[250] = new Modification(250, "Stage 2 Heads", 5000, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "CNC Ported", topPart: false, VehicleCategory.Outlaw);
			catalogue[251] = new Modification(251, "Stage 3 Heads", 6000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "CNC/Hand Ported", topPart: false, VehicleCategory.Outlaw);
			catalogue[252] = new Modification(252, "Stage 4 Heads", 7500, 6f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Ported w/Steel Seats", topPart: false, VehicleCategory.Outlaw);
			catalogue[253] = new Modification(253, "Stage 5 Heads", 10000, 8f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Ported w/Copper Beryllium Seats", topPart: true, VehicleCategory.Outlaw);
			// Outlaw plugs 254-257 pass string.Empty and topPart: false explicitly only to reach
			// the vehicleCategory position.
			catalogue[254] = new Modification(254, "Stage 2 Plugs", 1000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[255] = new Modification(255, "Stage 3 Plugs", 1500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[256] = new Modification(256, "Stage 4 Plugs", 2000, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[257] = new Modification(257, "Stage 5 Plugs", 2500, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "WheelSet08", ModificationGroup.PLUGS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Outlaw);
			// Outlaw valves 258-261 copy ProMod 187-190, including descriptions.
			catalogue[258] = new Modification(258, "Stage 2 Valves", 5000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Increased Strength", topPart: false, VehicleCategory.Outlaw);
			catalogue[259] = new Modification(259, "Stage 3 Valves", 5500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Reduced Friction", topPart: false, VehicleCategory.Outlaw);
			catalogue[260] = new Modification(260, "Stage 4 Valves", 6500, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Lightweight", topPart: false, VehicleCategory.Outlaw);
			catalogue[261] = new Modification(261, "Stage 5 Valves", 8000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Ultra Lightweight", topPart: true, VehicleCategory.Outlaw);
			// Outlaw headers 262-265 copy ProMod 191-194, with power 1, 2, 3.5, 4.
			catalogue[262] = new Modification(262, "Stage 2 Headers", 2000, 1f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[263] = new Modification(263, "Stage 3 Headers", 5000, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[264] = new Modification(264, "Stage 4 Headers", 7000, 3.5f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[265] = new Modification(265, "Stage 5 Headers", 10000, 4f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Outlaw);
			// Outlaw blowers 266-269 and nitrous 270-273 copy the ProMod costs and PSI or shot
			// descriptions.
			catalogue[266] = new Modification(266, "Stage 2 Blower", 5000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "33 PSI Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[267] = new Modification(267, "Stage 3 Blower", 7500, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "40 PSI Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[268] = new Modification(268, "Stage 4 Blower", 12000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "46 PSI Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[269] = new Modification(269, "Stage 5 Blower", 18000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "55 PSI Capable", topPart: true, VehicleCategory.Outlaw);
			catalogue[270] = new Modification(270, "Stage 2 Nitrous", 5000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "1100 HP Shot Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[271] = new Modification(271, "Stage 3 Nitrous", 7500, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "1150 HP Shot Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[272] = new Modification(272, "Stage 4 Nitrous", 12000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "1200 HP Shot Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[273] = new Modification(273, "Stage 5 Nitrous", 18000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Nitrous", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "1300 HP Shot Capable", topPart: true, VehicleCategory.Outlaw);
			// Outlaw turbos 274-277 differ from ProMod only in weight, 2.5 instead of 1.
			catalogue[274] = new Modification(274, "Stage 2 Turbos", 5000, 0f, 0f, 2.5f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "24 PSI Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[275] = new Modification(275, "Stage 3 Turbos", 7500, 0f, 0f, 2.5f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "30 PSI Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[276] = new Modification(276, "Stage 4 Turbos", 12000, 0f, 0f, 2.5f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "35 PSI Capable", topPart: false, VehicleCategory.Outlaw);
			catalogue[277] = new Modification(277, "Stage 5 Turbos", 18000, 0f, 0f, 2.5f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "41 PSI Capable", topPart: true, VehicleCategory.Outlaw);
			// Light Body (278) is a single Outlaw body entry with weight 7 and is not marked
			// topPart.
			catalogue[278] = new Modification(278, "Light Body", 5000, 0f, 0f, 7f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Carbon Body", topPart: false, VehicleCategory.Outlaw);
			// Outlaw tires 279-282 reuse the Street tire names and grips 20 to 50, but cost 2000
			// to 4000 and carry descriptions.
			catalogue[279] = new Modification(279, "Drag Radials", 2000, 0f, 20f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "B Slick", topPart: false, VehicleCategory.Outlaw);
			catalogue[280] = new Modification(280, "ET Streets", 3000, 0f, 30f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Full Slick", topPart: false, VehicleCategory.Outlaw);
			catalogue[281] = new Modification(281, "10.5 Slicks", 3500, 0f, 40f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Full Slick+", topPart: false, VehicleCategory.Outlaw);
			catalogue[282] = new Modification(282, "Full Slicks", 4000, 0f, 50f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Full Slick++", topPart: true, VehicleCategory.Outlaw);
			// Outlaw supports and interior (283-284) copy ProMod 217-218.
			catalogue[283] = new Modification(283, "Titanium Supports", 1000, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Titanium Engine Supports", topPart: false, VehicleCategory.Outlaw);
			catalogue[284] = new Modification(284, "Carbon Interior", 5000, 0f, 0f, 2f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Full Carbon Fiber Interor", topPart: false, VehicleCategory.Outlaw);
			// Entries 285-287 use the full constructor without a category, so they keep Any and
			// class Street, the same as 220-222.
			catalogue[285] = new Modification(285, "BeadLocks", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, string.Empty, ModificationGroup.BEAD_LOCKS, ModificationType.BEAD_LOCKS, goldOnly: true);
			catalogue[286] = new Modification(286, "FrontWheelColor", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, string.Empty, ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, goldOnly: true);
			catalogue[287] = new Modification(287, "RearWheelColor", 15000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, string.Empty, ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, goldOnly: true);
			// Outlaw controllers 288-296 copy the ProMod controller prices tier for tier.
			catalogue[288] = new Modification(288, "3-Way Nitrous/Boost Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[289] = new Modification(289, "6-Way Nitrous/Boost Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[290] = new Modification(290, "8-Way Nitrous/Boost Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Outlaw);
			catalogue[291] = new Modification(291, "3-Way Timing Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[292] = new Modification(292, "6-Way Timing Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[293] = new Modification(293, "8-Way Timing Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_TIMING, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Outlaw);
			catalogue[294] = new Modification(294, "3-Way Fuel Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[295] = new Modification(295, "6-Way Fuel Controller", 1000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Outlaw);
			catalogue[296] = new Modification(296, "8-Way Fuel Controller", 15000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Outlaw);
			// Outlaw Double Purge Kit (297) is goldOnly and topPart with category Outlaw. The
			// one-argument lookup for that name returns the Street entry 69 instead.
			catalogue[297] = new Modification(297, "Double Purge Kit", 10000, 0f, 0f, 0f, 0f, ModificationType.APPEARANCE, "WeightReduction", ModificationGroup.NONE, ModificationType.BODY_ACCESSORIES, goldOnly: true, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Outlaw);
			// Diesel entries from 298 keep class Street and set category Diesel. Heads 298-301 use
			// their own names with power 2, 4, 6, 8.
			catalogue[298] = new Modification(298, "Ported Heads", 5000, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "CNC Ported", topPart: false, VehicleCategory.Diesel);
			catalogue[299] = new Modification(299, "Aluminum Heads", 6000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "CNC/Hand Ported", topPart: false, VehicleCategory.Diesel);
			catalogue[300] = new Modification(300, "Ported Aluminum Heads", 7500, 6f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Ported w/Steel Seats", topPart: false, VehicleCategory.Diesel);
			catalogue[301] = new Modification(301, "Billet Heads", 10000, 8f, 0f, 0f, 0f, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Ported w/Copper Beryllium Seats", topPart: true, VehicleCategory.Diesel);
			// Diesel valvetrain 302-305 gives power 1 to 4 with icons ValveTrainGreen,
			// ValveTrainBlue and ValveTrainCopper twice.
			catalogue[302] = new Modification(302, "Upgraded Springs", 5000, 1f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainGreen", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Increased Strength", topPart: false, VehicleCategory.Diesel);
			catalogue[303] = new Modification(303, "Upgraded Springs/Valves", 5500, 2f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainBlue", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Reduced Friction", topPart: false, VehicleCategory.Diesel);
			catalogue[304] = new Modification(304, "Titanium Springs", 6500, 3f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Lightweight", topPart: false, VehicleCategory.Diesel);
			catalogue[305] = new Modification(305, "Titanium Springs/Valves", 8000, 4f, 0f, 0f, 0f, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Ultra Lightweight", topPart: true, VehicleCategory.Diesel);
			// Diesel headers 306-308 and cat-backs 309-312 all share group HEADERS, making seven
			// entries in one group. Only 312 is marked topPart.
			catalogue[306] = new Modification(306, "Stage 2 Headers", 2000, 1f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[307] = new Modification(307, "Stage 3 Headers", 5000, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[308] = new Modification(308, "Stage 4 Headers", 7000, 3.5f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			// The cat-back run 309-312 gives power 4, 1, 2, 3.5 at costs 10000, 2000, 5000, 7000.
			catalogue[309] = new Modification(309, "3 1/2\" Cat-back", 10000, 4f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[310] = new Modification(310, "4\" Cat-back", 2000, 1f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[311] = new Modification(311, "4 1/2\" Cat-back", 5000, 2f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[312] = new Modification(312, "5\" Cat-back", 7000, 3.5f, 0f, 0f, 0f, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Diesel);
			// Diesel turbos 313-316 have no weight. Their icons move from Turbo to TwinTurbo at
			// stage 4, and descriptions run 24 to 41 PSI.
			catalogue[313] = new Modification(313, "Stage 2 Hybrid Turbo", 5000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "24 PSI Capable", topPart: false, VehicleCategory.Diesel);
			catalogue[314] = new Modification(314, "Stage 3 Large Single Turbo", 7500, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "30 PSI Capable", topPart: false, VehicleCategory.Diesel);
			catalogue[315] = new Modification(315, "Stage 4 Twin Turbos", 12000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "35 PSI Capable", topPart: false, VehicleCategory.Diesel);
			catalogue[316] = new Modification(316, "Stage 5 Sequential Turbos", 18000, 0f, 0f, 0f, 0f, ModificationType.FORCEDINDUCTION, "TwinTurbo", ModificationGroup.POWERADDER, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "41 PSI Capable", topPart: true, VehicleCategory.Diesel);
			// Meth Injection (317) is a TUNING entry with group NONE and all stats at zero.
			catalogue[317] = new Modification(317, "Meth Injection", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			// Diesel Light Body (318) copies the Outlaw body 278.
			catalogue[318] = new Modification(318, "Light Body", 5000, 0f, 0f, 7f, 0f, ModificationType.CHASSIS, "WheelSet08", ModificationGroup.BODY, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Carbon Body", topPart: false, VehicleCategory.Diesel);
			// Diesel tires 319-322 give grip 10, 20, 35, 50.
			catalogue[319] = new Modification(319, "Stage 2 Tires", 2000, 0f, 10f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "B Slick", topPart: false, VehicleCategory.Diesel);
			catalogue[320] = new Modification(320, "Stage 3 Tires", 3000, 0f, 20f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Full Slick", topPart: false, VehicleCategory.Diesel);
			catalogue[321] = new Modification(321, "Stage 4 Tires", 3500, 0f, 35f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Full Slick+", topPart: false, VehicleCategory.Diesel);
			catalogue[322] = new Modification(322, "Stage 5 Tires", 4000, 0f, 50f, 0f, 0f, ModificationType.TIRES, "WheelSet08", ModificationGroup.TIRES, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Full Slick++", topPart: true, VehicleCategory.Diesel);
			// Diesel Titanium Supports (323) copies 217 and 283, with weight 1.
			catalogue[323] = new Modification(323, "Titanium Supports", 1000, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, "Titanium Engine Supports", topPart: false, VehicleCategory.Diesel);
			// Diesel has boost (324-326) and fuel (327-329) controllers but no timing group. The
			// boost names drop Nitrous.
			catalogue[324] = new Modification(324, "3-Way Boost Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[325] = new Modification(325, "6-Way Boost Controller", 7500, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[326] = new Modification(326, "8-Way Boost Controller", 10000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_BOOST, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Diesel);
			catalogue[327] = new Modification(327, "3-Way Fuel Controller", 5000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Green", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[328] = new Modification(328, "6-Way Fuel Controller", 1000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Blue", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[329] = new Modification(329, "8-Way Fuel Controller", 15000, 0f, 0f, 0f, 0f, ModificationType.TUNING, "ECU_Red", ModificationGroup.TUNING_FUEL, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Diesel);
			// Diesel weight reduction 330-335 reuses the Street names of 36-41 with weights 1, 1,
			// 1, 1, 2, 2 instead of 3, 5, 3, 3, 5, 5. It needs the full constructor to set the
			// category.
			catalogue[330] = new Modification(330, "Lightweight Seats", 1000, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[331] = new Modification(331, "Lightweight Wheels", 1500, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[332] = new Modification(332, "Lightweight Battery", 350, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[333] = new Modification(333, "Driver diet", 300, 0f, 0f, 1f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[334] = new Modification(334, "Lexan Windows", 1300, 0f, 0f, 2f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[335] = new Modification(335, "Stripped Interior", 250, 0f, 0f, 2f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			// Diesel roll bar, cage and tube chassis (336-338) copy 46-48, with grip 5, 10, 40 and
			// topPart on the tube chassis.
			catalogue[336] = new Modification(336, "Roll bar", 800, 0f, 5f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[337] = new Modification(337, "Bolt-in cage", 1500, 0f, 10f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[338] = new Modification(338, "Tube chassis", 8000, 0f, 40f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Diesel);
			// Diesel Four-Link (339) copies 49, with grip 20 and topPart.
			catalogue[339] = new Modification(339, "Four-Link", 3000, 0f, 20f, 0f, 0f, ModificationType.TIRES, "WeightReduction", ModificationGroup.NONE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: true, VehicleCategory.Diesel);
			// Diesel Wheelie Bar (340) copies 50 under category Diesel.
			catalogue[340] = new Modification(340, "Wheelie Bar", 2000, 0f, 0f, 0f, 0f, ModificationType.TIRES, "WheelieBar", ModificationGroup.WHEELIE_BAR, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			// Hood Exit and Single Stack (341-342) are the last entries. They are group
			// EXHAUST_APPEARANCE with type CHASSIS and weight 2, and they are not goldOnly.
			catalogue[341] = new Modification(341, "Hood Exit", 10000, 0f, 0f, 2f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.EXHAUST_APPEARANCE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			catalogue[342] = new Modification(342, "Single Stack", 10000, 0f, 0f, 2f, 0f, ModificationType.CHASSIS, "WeightReduction", ModificationGroup.EXHAUST_APPEARANCE, ModificationType.NONE, goldOnly: false, VehicleClass.Street, string.Empty, topPart: false, VehicleCategory.Diesel);
			// Returns the cached field, which now refers to the fully filled array, so the first
			// caller and every later caller get the same instance.
			return modifications;
		}
	}
}
