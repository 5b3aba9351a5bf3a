/*
 * Wraps PlayerPrefs with a registry of key names and type names. Each Set method records its key
 * in usedKeys, which is saved under "UsedKeys" as "key}type|" entries and reloaded by the static
 * constructor. SerializeData reads registered keys back by type into JSON. DeserializeData writes
 * such JSON back through the Set methods. The career, balance and misc serializers split the
 * registered keys into groups using the balanceKeys and careerKeys lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DataStore 
{
	/// <summary>
	/// Maps a key to "string", "long", "int" or "float". Only keys written through AddKey are
	/// listed, so values set on PlayerPrefs directly are never serialized.
	/// </summary>
	static Dictionary<string,string> usedKeys;
	
	static List<string> balanceKeys;
	static List<string> careerKeys;

	static DataStore()
	{
		usedKeys = new Dictionary<string, string>();
		balanceKeys = new List<string>();
		careerKeys = new List<string>();
		if (balanceKeys.Count == 0)
		{
			balanceKeys.Add("CashString");
			balanceKeys.Add("CashCheck");
			balanceKeys.Add("Gold");
			balanceKeys.Add("GoldCheck");
			balanceKeys.Add("Rep");
			balanceKeys.Add("RepCheck");
			balanceKeys.Add("XP");
			balanceKeys.Add("XPCheck");
			balanceKeys.Add("SpinTokenString");
			balanceKeys.Add("SpinTokenCheck");
		}
		if (careerKeys.Count == 0)
		{
			careerKeys.Add("Events_Street");
			careerKeys.Add("Events_ProMod");
			careerKeys.Add("Events_FunnyCar");
			careerKeys.Add("Events_TopFuel");
		}
		if (usedKeys.Count == 0)
		{
			string keystring = PlayerPrefs.GetString("UsedKeys",string.Empty);
			// For example, "Gold}int|XP}int|" splits into "Gold}int", "XP}int" and a trailing
			// empty entry, which the check below skips.
			string[] keyentries  = keystring.Split('|');
			foreach (string entry in keyentries)
			{
				if (entry != string.Empty && entry!=null)
				{
					string[] kp = entry.Split(new char[]{'}'},2);
					usedKeys.Add(kp[0],kp[1]);
				}
			}
		}
	}
	
	public static void DeserializeData(string data)
	{
		Debug.Log(data);
		// Expects JSON of the form {"Gold":{"Key":"int","Value":"50"}}, which is the shape
		// SerializeData produces. Entries with an unrecognised type name are ignored.
		Dictionary<string,KeyValuePair<string,string>> dict = JsonConvert.DeserializeObject<Dictionary<string,KeyValuePair<string,string>>>(data);
		foreach(KeyValuePair<string,KeyValuePair<string,string>> entry in dict)
		{
			Debug.Log(entry.Key + ": " + entry.Value.Key + ":" + entry.Value.Value);
			string key = entry.Key;
			string valuetype = entry.Value.Key;
			string valuevalue = entry.Value.Value;

			if (valuetype == "string")
			{
				SetString(key,valuevalue);
			}
			else if (valuetype == "long")
			{
				// Long values are stored as text, so they go through SetString. A key not yet
				// registered is therefore recorded with the type "string".
				SetString(key,valuevalue);
			}
			else if (valuetype == "int")
			{
				SetInt(key,int.Parse(valuevalue));
			}
			else if (valuetype == "float")
			{
				SetFloat(key,float.Parse(valuevalue));
			}
		}
		// Runs once, after every entry has been written, so the UI shows the new values.
		UIController.Instance.RefreshBalances();
	}
	
	
	public static string SerializeCareerData(string vehicleClass)
	{
		List<string> includeKeys = new List<string>();
		// For "Street", only "Events_Street" passes the wanted-key check, which runs first.
		// Removing it from the exclusion list lets it through the second check.
		includeKeys.Add("Events_" + vehicleClass);
		List<string> excludeKeys = new List<string>();
		excludeKeys.AddRange(careerKeys);
		excludeKeys.Remove("Events_" + vehicleClass);
		return SerializeData(includeKeys,excludeKeys);
	}

	public static string SerializeBalanceData()
	{
		return SerializeData(balanceKeys,null);
	}

	public static string SerializeMiscData()
	{
		// Misc data is every registered key that is in neither the career list nor the balance
		// list.
		List<string> excludeKeys = new List<string>();
		excludeKeys.AddRange(careerKeys);
		excludeKeys.AddRange(balanceKeys);
		return SerializeData(null,excludeKeys);
	}
	
	public static string SerializeData(List<string> wantedKeys = null, List<string> excludedKeys = null)
	{
		string serialized = string.Empty;
		
		Dictionary<string,KeyValuePair<string,string>> dict = new Dictionary<string, KeyValuePair<string,string>>();
		
		foreach (KeyValuePair<string,string> kvp in usedKeys)
		{
			bool allowed = true;
			string key = kvp.Key;
			string valuetype = kvp.Value;
			// A null list means no restriction. Keys containing "CompletedEvents" are always
			// dropped, whatever the lists say.
			if ((wantedKeys != null) && (!wantedKeys.Contains(key)))
			{
				allowed = false;
			}
			else if ((excludedKeys != null) && (excludedKeys.Contains(key)))
			{
				allowed = false;
			}
			else if (key.Contains("CompletedEvents"))
			{
				allowed = false;
			}
			
			if (allowed){
				// A key with an unrecognised type is still written, with an empty value.
				string valuevalue = string.Empty;
				if (valuetype == "string")
				{
					valuevalue = PlayerPrefs.GetString(key);
				}
				else if (valuetype == "long")
				{
					valuevalue = PlayerPrefs.GetString(key);
				}
				else if (valuetype == "int")
				{
					valuevalue = PlayerPrefs.GetInt(key).ToString();
				}
				else if (valuetype == "float")
				{
					valuevalue = PlayerPrefs.GetFloat(key).ToString();
				}
				dict.Add(key,new KeyValuePair<string, string>(valuetype,valuevalue));
			}
		}
		serialized = JsonConvert.SerializeObject(dict);
		return serialized;
	}
	
	/// <summary>
	/// Only a new, non-empty key is added. An existing key keeps the type it was first registered
	/// with. The whole "UsedKeys" string is rebuilt on each addition, and any exception is logged
	/// and swallowed.
	/// </summary>
	static void AddKey(string key, string type)
	{
		try
		{
			if (!usedKeys.ContainsKey(key) && (key != string.Empty))
			{
				usedKeys.Add(key,type);
				string keystring = string.Empty;
				foreach(KeyValuePair<string,string> entry in usedKeys)
				{
					keystring += entry.Key + "}" + entry.Value + "|";
				}
				PlayerPrefs.SetString("UsedKeys",keystring);
			}
		}
		catch
		{
			Debug.Log("Exception adding key for datastore");
		}
	}
	
	public static void DeleteKey(string key)
	{
		try
		{
			// The stored value is deleted even if the key was never registered. The registry is
			// rewritten only when the key is in it.
			PlayerPrefs.DeleteKey(key);
			if (usedKeys.ContainsKey(key) && (key != string.Empty))
			{
				usedKeys.Remove(key);
				string keystring = string.Empty;
				foreach(KeyValuePair<string,string> entry in usedKeys)
				{
					keystring += entry.Key + "}" + entry.Value + "|";
				}
				PlayerPrefs.SetString("UsedKeys",keystring);
			}
		}
		catch
		{
			Debug.Log("Exception removing key from datastore");
		}
	}
	
	static void ClearKeys()
	{
		usedKeys.Clear();
	}
	
	public static void SetString(string key, string value)
	{
		DataStore.AddKey(key,"string");
		PlayerPrefs.SetString(key,value);
	}
	
	public static void SetLong(string key, long value)
	{
		DataStore.AddKey(key,"long");
		PlayerPrefs.SetString(key,value.ToString());
	}
	
	public static void SetInt(string key, int value)
	{
		DataStore.AddKey(key,"int");
		PlayerPrefs.SetInt(key,value);
	}
	
	public static void Clear()
	{
		DataStore.ClearKeys();
		// DeleteAll also removes the stored "UsedKeys" string, so the registry stays empty on the
		// next load.
		PlayerPrefs.DeleteAll();
	}
	
	public static void SetFloat(string key, float value)
	{
		DataStore.AddKey(key,"float");
		PlayerPrefs.SetFloat(key,value);
	}

	public static string GetString(string key)
	{
		return GetString(key, null);
	}

	public static long GetLong(string key)
	{
		// A missing key parses as "0", so it returns 0.
		return long.Parse(GetString(key, "0"));
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static float GetFloat(string key)
	{
		return GetFloat(key, 0f);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}
}
