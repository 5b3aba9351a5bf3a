using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Wear of a car's parts, saved per car with Json.NET under "&lt;key&gt;PartsWear". Each race adds a
/// run to every part. A part's wear is (Runs / MaxRuns)^2, so it wears slowly at first and faster
/// as it nears MaxRuns: Condition falls from 1 to 0.75 and DegradationLevel (the factor that the
/// power and grip figures multiply by) from 1 to 0.9. A part with MaxRuns 0 never wears.
/// </summary>
public class PartsDegredation
{
	public class Part
	{
		public int Runs { get; set; }
		public int MaxRuns { get; set; }

		[JsonIgnore]
		public float Condition
		{
			get { return 1f - 0.25f * Wear; }
		}

		[JsonIgnore]
		public float DegradationLevel
		{
			get { return 1f - 0.1f * Wear; }
		}

		internal float Wear
		{
			get
			{
				if (MaxRuns <= 0)
				{
					return 0f;
				}
				float used = Mathf.Clamp01((float)Runs / MaxRuns);
				return used * used;
			}
		}
	}

	public Part Engine { get; set; }
	public Part Tires { get; set; }
	public Part Chassis { get; set; }
	public Part Drivetrain { get; set; }
	public Part Plugs { get; set; }
	public Part PowerAdder { get; set; }

	// Kept for the rebuild price.
	[JsonProperty]
	VehicleClass vehicleClass;

	public PartsDegredation() : this(VehicleClass.Street, PowerAdderType.None)
	{
	}

	/// <summary>
	/// Street parts last longest; Pro Mod and Outlaw parts half as long, nitro (Funny Car, Top Fuel)
	/// parts a quarter. Without a power adder that part never wears.
	/// </summary>
	public PartsDegredation(VehicleClass vehicleClass, PowerAdderType powerAdderType)
	{
		this.vehicleClass = vehicleClass;
		int divisor = Vehicle.IsNitro(vehicleClass) ? 4 : (vehicleClass == VehicleClass.ProMod || vehicleClass == VehicleClass.Outlaw) ? 2 : 1;

		Engine = new Part { MaxRuns = 100 / divisor };
		Tires = new Part { MaxRuns = 40 / divisor };
		Chassis = new Part { MaxRuns = 200 / divisor };
		Drivetrain = new Part { MaxRuns = 150 / divisor };
		Plugs = new Part { MaxRuns = 60 / divisor };
		PowerAdder = new Part { MaxRuns = powerAdderType == PowerAdderType.None ? 0 : 80 / divisor };
	}

	/// <summary>
	/// One more run on every part; runs stop counting at MaxRuns.
	/// </summary>
	public void AddRun()
	{
		foreach (Part part in new[] { Engine, Tires, Chassis, Drivetrain, Plugs, PowerAdder })
		{
			if (part.Runs < part.MaxRuns)
			{
				part.Runs++;
			}
		}
	}

	/// <summary>
	/// A blown engine is used up at once, so it costs a full rebuild.
	/// </summary>
	public void BlownEngine()
	{
		Engine.Runs = Engine.MaxRuns;
	}

	/// <summary>
	/// What putting the engine back to new costs: the class's rebuild price times the engine's
	/// wear, so 0 for a new engine and the full price once it is worn out or blown.
	/// </summary>
	[JsonIgnore]
	public int EngineCost
	{
		get
		{
			int rebuild = 5000;
			if (Vehicle.IsNitro(vehicleClass))
			{
				rebuild = vehicleClass == VehicleClass.TopFuel ? 40000 : 30000;
			}
			else if (vehicleClass == VehicleClass.ProMod || vehicleClass == VehicleClass.Outlaw)
			{
				rebuild = 15000;
			}
			return Mathf.RoundToInt(rebuild * Engine.Wear);
		}
	}
}
