using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A computer racer. Rank is the racer's place on the outlaw list (0 = not ranked).
/// </summary>
public class Name
{
	public Name(string first, string last)
	{
		First = first;
		Last = last;
	}

	public string First { get; set; }
	public string Last { get; set; }
	public int Rank { get; set; }
	public Territory Territory { get; set; }
	public Color BaseColor { get; set; }

	[JsonIgnore]
	public string Full
	{
		get { return First + " " + Last; }
	}

	/// <summary>
	/// The stock car this racer drives in the given class, taken from Vehicle's catalogue. The
	/// choice follows the name, so a racer always brings the same car. Prestige (Outlaw category)
	/// cars are left out; a class with no cars falls back to Street.
	/// </summary>
	public string ResourceName(VehicleClass vehicleClass)
	{
		List<Vehicle> choices = Vehicle.GetVehiclesByClass(vehicleClass).FindAll(v => v.category != VehicleCategory.Outlaw);
		if (choices.Count == 0)
		{
			choices = Vehicle.GetVehiclesByClass(VehicleClass.Street).FindAll(v => v.category != VehicleCategory.Outlaw);
		}

		int hash = 0;
		foreach (char c in Full)
		{
			hash = hash * 31 + c;
		}
		return choices[(hash & 0x7fffffff) % choices.Count].stockResourceName;
	}
}
