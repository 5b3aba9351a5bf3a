/*
 * Decides whether a vehicle meets a race's part rules. One ID list names modifications that must
 * be installed and the other names ones that must not be, and both are filled from comma-separated
 * text. A vehicle matches only when nothing required is missing and nothing forbidden is present.
 */
using System;

public class RaceFilter
{
	public int[] mustHaves;
	public int[] cannotHaves;

	public RaceFilter()
	{
		mustHaves = new int[0];
		cannotHaves = new int[0];
	}

	public void SetMustHaves(string data)
	{
		SetArray(data, ref mustHaves);
	}
	
	public void SetCannotHaves(string data)
	{
		SetArray(data, ref cannotHaves);
	}
	
	public bool VehicleMatches(Vehicle vehicle)
	{
		int[] missingMustHaves = new int[0];
		int[] includedCannotHaves = new int[0];
		
		foreach (int modificationID in mustHaves)
		{
			if (!vehicle.HasModificationInstalled(modificationID))
				missingMustHaves = Utility.AddToIntArray(modificationID,missingMustHaves);
		}
		
		foreach (int modificationID in cannotHaves)
		{
			if (vehicle.HasModificationInstalled(modificationID))
				includedCannotHaves = Utility.AddToIntArray(modificationID,includedCannotHaves);
		}
		
		// When both lists are empty, every vehicle matches.
		return !(missingMustHaves.Length > 0 || includedCannotHaves.Length > 0);
	}
	
	private void SetArray(string data,ref int[] array)
	{
		// Each call replaces the whole list. Blank entries are skipped, so "3, 7,,12" gives {3, 7,
		// 12}, while any non-numeric entry makes int.Parse throw.
		string[] IDs =data.Split(',');
		array = new int[0];
		
		foreach (string ID in IDs)
		{
			if (ID != null && ID.Trim().Length > 0)
				array = Utility.AddToIntArray(int.Parse(ID),array);
		} 
	}
}
