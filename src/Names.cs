using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The built-in computer racers: every pairing of the first and last names below (400 racers,
/// enough for the largest championship field of 2^8 plus 50%). Territories and colours rotate
/// through the list, and the first OUTLAW_COUNT racers hold outlaw ranks 1 to OUTLAW_COUNT.
/// </summary>
public static class Names
{
	public const int OUTLAW_COUNT = 100;

	static readonly string[] firstNames = { "Jake", "Travis", "Cody", "Dale", "Wes", "Rusty", "Buck", "Clint", "Hank", "Lyle",
		"Earl", "Vince", "Gus", "Nate", "Roy", "Dusty", "Tanner", "Colt", "Brody", "Shane" };
	static readonly string[] lastNames = { "Hartwell", "Dalton", "Kettering", "Whitaker", "Boone", "Mercer", "Sutton", "Pryor", "Garrity", "Holt",
		"Lang", "Ritter", "Voss", "Crowder", "Tate", "Maddox", "Pike", "Sayer", "Keller", "Hollis" };
	static readonly Color[] colors = { new Color(0.8f, 0f, 0f), new Color(0f, 0.3f, 0.8f), new Color(0.1f, 0.1f, 0.1f), new Color(0.9f, 0.9f, 0.9f),
		new Color(0.9f, 0.6f, 0f), new Color(0f, 0.5f, 0.1f), new Color(0.5f, 0f, 0.6f), new Color(0.9f, 0.8f, 0f) };

	static List<Name> list;

	static Names()
	{
		list = new List<Name>();
		int count = firstNames.Length * lastNames.Length;
		for (int k = 0; k < count; k++)
		{
			// Shifting the last name by the first name's row gives each pairing once while mixing
			// the order, so neighbouring ranks do not share a first name.
			int first = k % firstNames.Length;
			int last = (k / firstNames.Length + first) % lastNames.Length;

			Name name = new Name(firstNames[first], lastNames[last]);
			name.Territory = (Territory)(k % 4 + 1);
			name.BaseColor = colors[k % colors.Length];
			name.Rank = k < OUTLAW_COUNT ? k + 1 : 0;
			list.Add(name);
		}
	}

	public static Name RandomName()
	{
		return list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// A random racer whose full name is not in exclude; any racer once all are excluded.
	/// </summary>
	public static Name RandomName(List<Name> exclude)
	{
		HashSet<string> taken = new HashSet<string>();
		if (exclude != null)
		{
			foreach (Name e in exclude)
			{
				if (e != null)
				{
					taken.Add(e.Full);
				}
			}
		}
		List<Name> open = list.FindAll(n => !taken.Contains(n.Full));
		if (open.Count == 0)
		{
			return RandomName();
		}
		return open[Random.Range(0, open.Count)];
	}

	/// <summary>
	/// The racer at an outlaw rank, clamped to 1..OUTLAW_COUNT (so the #1 player is challenged by #1).
	/// </summary>
	public static Name GetByOutlawRank(int rank)
	{
		rank = Mathf.Clamp(rank, 1, OUTLAW_COUNT);
		return list.Find(n => n.Rank == rank);
	}

	/// <summary>
	/// The racer with this full name ("First Last"), or null.
	/// </summary>
	public static Name Get(string fullName)
	{
		return list.Find(n => n.Full == fullName);
	}
}
