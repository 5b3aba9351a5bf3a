/*
 * Collects static helpers used across the game: grow-by-one array appends, text filters and
 * validators, membership-based price conversion, display names for game enums, scene-hierarchy
 * walks and MD5 hashing. The methods stand alone, apart from a few that read GameState.MemberLevel
 * or write to DataStore. SetLayerRecursively is the one instance method, so it has to be called on
 * a Utility component.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Text;
using System.Security.Cryptography;
using System.Linq;
using System.Globalization;

public class Utility : MonoBehaviour
{
	public static float Round(float value)
	{
		return Round(value, 3);
	}

	public static string RandomString(int length)
	{
		string retVal = string.Empty;
		for (int i = 0; i < length; i++)
		{
			// Random.Range with int bounds excludes the upper one, so each character is a digit
			// from 0 to 9; a length of 0 or below returns an empty string.
			retVal += UnityEngine.Random.Range(0, 10).ToString();
		}
		return retVal;
	}

	public static string CleanString(string data)
	{
		if (data == null)
		{
			return data;
		}
		// Each listed substring is removed in this order and case-sensitively, so upper-case
		// variants pass through; null is returned unchanged.
		data = data.Replace("nig", string.Empty);
		data = data.Replace("n i g", string.Empty);
		data = data.Replace("n ig", string.Empty);
		data = data.Replace("n1g", string.Empty);
		data = data.Replace("n 1 g", string.Empty);
		data = data.Replace("nigger", string.Empty);
		data = data.Replace("n i g g e r", string.Empty);
		data = data.Replace("n1gger", string.Empty);
		data = data.Replace("n 1 g g e r", string.Empty);
		return data;
	}

	public static GameObject[] AddToGameObjectArray(GameObject go, GameObject[] array)
	{
		// Each of these Add helpers copies the whole array into a new one that is one element
		// longer, so building n items this way copies O(n²) elements in total; a null array
		// throws.
		GameObject[] newArray = new GameObject[array.Length + 1];
		array.CopyTo(newArray, 0);
		newArray[newArray.Length - 1] = go;
		return newArray;
	}

	public static int[] AddToIntArray(int data, int[] array)
	{
		int[] newArray = new int[array.Length + 1];
		array.CopyTo(newArray, 0);
		newArray[newArray.Length - 1] = data;
		return newArray;
	}

	public static float[] AddToFloatArray(float data, float[] array)
	{
		float[] newArray = new float[array.Length + 1];
		array.CopyTo(newArray, 0);
		newArray[newArray.Length - 1] = data;
		return newArray;
	}

	/// <summary>
	/// Parses a pipe-separated list and skips empty segments: "1.5||2|" gives [1.5, 2]. float.Parse
	/// reads the invariant culture and throws on any non-numeric segment. A null string throws.
	/// </summary>
	public static float[] StringToFloatArray(string data)
	{
		float[] retVal = new float[0];
		string[] fstr = data.Split(new char[] { '|' });
		for (var j = 0; j < fstr.Length; ++j)
		{
			if (fstr[j] != string.Empty && fstr[j] != null)
			{
				retVal = AddToFloatArray(float.Parse(fstr[j], CultureInfo.InvariantCulture), retVal);
			}
		}
		return retVal;
	}

	public static bool IsValidEmail(string email)
	{
		Regex r = new Regex(@"^[\w-]+(\.[\w-]+)*@([a-z0-9-]+(\.[a-z0-9-]+)*?\.[a-z]{2,6}|(\d{1,3}\.){3}\d{1,3})(:\d{4})?$",RegexOptions.IgnoreCase);
		return r.IsMatch(email);
	}

	public static bool HasBadWords(string input)
	{
		bool res = false;
		// Lowercasing and removing spaces first means capitalised or spaced-out words still match.
		// Every check runs, and any single hit makes the result true. Null input throws.
		input = input.ToLower().Replace(" ",string.Empty);
		if (input.Contains("fuck"))
		{
			res = true;
		}
		if (input.Contains("shit"))
		{
			res = true;
		}
		if (input.Contains("pussy"))
		{
			res = true;
		}
		if (input.Contains("damn"))
		{
			res = true;
		}
		if (input.Contains("nigger"))
		{
			res = true;
		}
		if (input.Contains("n1gger"))
		{
			res = true;
		}
		if (input.Contains("n1gg3r"))
		{
			res = true;
		}
		if (input.Contains("n1gga"))
		{
			res = true;
		}
		if (input.Contains("nigga"))
		{
			res = true;
		}
		// These two short patterns are exempted when "night" or its digit variant appears
		// anywhere, so one such word lets every other occurrence of the short pattern in the input
		// through.
		if (input.Contains("nig") && !input.Contains("night"))
		{
			res = true;
		}
		if (input.Contains("n1g") && !input.Contains("n1ght"))
		{
			res = true;
		}
		if (input.Contains("asshole"))
		{
			res = true;
		}
		if (input.Contains("fuck"))
		{
			res = true;
		}
		if (input.Contains("f*ck"))
		{
			res = true;
		}
		if (input.Contains("boob"))
		{
			res = true;
		}
		if (input.Contains("dick"))
		{
			res = true;
		}
		if (input.Contains("suck"))
		{
			res = true;
		}
		if (input.Contains("bitch"))
		{
			res = true;
		}
		if (input.Contains("whore"))
		{
			res = true;
		}
		if (input.Contains("slut"))
		{
			res = true;
		}
		if (input.Contains("cunt"))
		{
			res = true;
		}
		return res;
	}

	public static void UnlockAchievement(string achievementID)
	{
		// GetInt with a default of 0 treats a missing key as locked, and the key is written only
		// on the first unlock.
		if (DataStore.GetInt("AchievementSet_" + achievementID, 0) == 0)
		{
			DataStore.SetInt("AchievementSet_" + achievementID, 1);
		}
	}

	public static MultiplayerRace[] AddToMultiplayerRaceArray(MultiplayerRace race, MultiplayerRace[] array)
	{
		MultiplayerRace[] newArray = new MultiplayerRace[array.Length + 1];
		array.CopyTo(newArray, 0);
		newArray[newArray.Length - 1] = race;
		return newArray;
	}

	public static float Round(float value, int decimals)
	{
		// Scales by 10^decimals, rounds to a whole number and scales back: 1.23456 with 3 decimals
		// becomes 1234.56, then 1235, then 1.235, within float precision.
		float pow = Mathf.Pow(10, decimals);
		return Mathf.Round(value * pow) / pow;
	}

	public static int MemberDiscount(int cost)
	{
		// Gold pays 80% and Silver 90%, rounded to the nearest int, so 1250 for a Gold member
		// becomes 1000; every other level pays full cost.
		if (GameState.MemberLevel == MemberLevel.Gold)
		{
            cost = Mathf.RoundToInt(cost * 0.8f);
		}
		else if (GameState.MemberLevel == MemberLevel.Silver)
		{
            cost = Mathf.RoundToInt(cost * 0.9f);
		}
		return cost;
	}

	public static string PowerAdderName(PowerAdderType type)
	{
		switch (type)
		{
		case PowerAdderType.Blower:
			return "Blower";
		case PowerAdderType.Nitrous:
			return "Nitrous";
		case PowerAdderType.Turbo:
			return "Turbo";
        default:
            return string.Empty;
		}
	}

	public static int CashCostToGoldCost(int cashCost)
	{
		return CashCostToGoldCost(cashCost, false);
	}

	public static int CashCostToGoldCost(int cashCost, bool isVehicle)
	{
		// The base rate is one gold per 100 cash, rounded and clamped to 0-100000, so negative
		// cash gives 0 and 12345 gives 123.
		int cost = Mathf.Clamp(Mathf.RoundToInt(cashCost / 100.0f), 0, 100000);
		// Vehicles costing 100000 cash or more use fixed tiers instead of the rate, and cheaper
		// vehicles keep the plain conversion.
		if (isVehicle)
		{
			if (cashCost > 200000)
			{
				cost = 750;
			}
			else if (cashCost > 150000)
			{
				cost = 700;
			}
			else if (cashCost >= 100000)
			{
				cost = 650;
			}
		}
		// The membership cut comes after the vehicle tier: a 180000 vehicle gets 700, which
		// becomes 525 for Silver, and 123 for Gold becomes 61.5, which rounds to 62.
		if (GameState.MemberLevel == MemberLevel.Gold)
		{
			cost = Mathf.RoundToInt(cost * 0.5f);
		}
		else if (GameState.MemberLevel == MemberLevel.Silver)
		{
			cost = Mathf.RoundToInt(cost * 0.75f);
		}
		return cost;
	}

	public static Color ParseColor(string r, string g, string b)
	{
		// Parses with the current culture, unlike StringToFloatArray, and the three-argument Color
		// constructor sets alpha to 1.
		return new Color(float.Parse(r), float.Parse(g), float.Parse(b));
	}

	public static Color GetColorFromName(string colorName)
	{
		Color color = Color.white;
		// Each check is a case-insensitive substring test taken in this order, so the first match
		// wins: "Blue Gold" gives blue, no match gives white, and a null name throws.
		if (colorName.ToUpper().Contains("ORANGE"))
		{
			color = new Color(0.85f, 0.38f, 0.0f);
		}
		else if (colorName.ToUpper().Contains("BLUE"))
		{
			color = new Color(0.0f, 0.2f, 0.75f);
		}
		else if (colorName.ToUpper().Contains("YELLOW"))
		{
			color = new Color(1.0f, 1.0f, 0.0f);
		}
		else if (colorName.ToUpper().Contains("RED"))
		{
			color = new Color(0.5f, 0.0f, 0.0f);
		}
		else if (colorName.ToUpper().Contains("WHITE"))
		{
			color = new Color(1.0f, 1.0f, 1.0f);
		}
		else if (colorName.ToUpper().Contains("BLACK"))
		{
			color = new Color(0.15f, 0.15f, 0.15f);
		}
		else if (colorName.ToUpper().Contains("GREEN"))
		{
			color = new Color(0.0f, 0.5f, 0.0f);
		}
		else if (colorName.ToUpper().Contains("GOLD"))
		{
			color = new Color(0.95f, 0.66f, 0.0f);
		}
		return color;
	}

    /* Maintains a moving average over using the passed in period. E.g. 3 would give you the average of the last 3 readings. */
    public static float MovingAverage(int period, float current, Queue<float> queue)
    {
        // The caller owns the queue and keeps it between calls. Only one reading is dropped per
        // call, so a queue already longer than period shrinks by one each time. A period of 0 or
        // less with an empty queue makes Dequeue throw.
        if (queue.Count >= period) // if we're past the threshold, dequeue
        {
            queue.Dequeue();
        }
        queue.Enqueue(current);
        
        // compute average
        float averageVale = 0.0f;
        foreach(float val in queue)
        {
            averageVale += val;
        }

        // With period 3, readings 3, 6 and 9 average to 6; a fourth reading of 12 drops the 3 and
        // gives (6 + 9 + 12) / 3 = 9.
        return averageVale / queue.Count;
    }

	public static void SetLayer(GameObject gameObject, int layer)
	{
		// Children are set before the object itself; unlike SetLayerRecursively, this method is
		// static and does not return early on a null argument.
		foreach (Transform go in gameObject.transform)
		{
			SetLayer(go.gameObject, layer);
		}
		gameObject.layer = layer;
	}

	/// <summary>
	/// Depth-first, so a matching descendant wins over the parent itself; without recursive only
	/// the direct children and then the parent are checked. Names compare case-insensitively,
	/// exactly or by substring when contains is set.
	/// </summary>
	public static GameObject FindChild(GameObject parent, string name, bool recursive, bool contains)
	{
		GameObject retVal = null;
		foreach (Transform child in parent.transform)
		{
			if (recursive)
			{
				// In recursive mode a child's own name is tested inside the recursive call as that
				// call's parent fallback, so the loop needs no separate name test for it.
				retVal = FindChild(child.gameObject, name, recursive, contains);
			}
			else if (contains ? child.name.ToUpper().Contains(name.ToUpper()) : child.name.ToUpper() == name.ToUpper())
			{
				retVal = child.gameObject;
			}
			if (retVal != null)
			{
				break;
			}
		}
		if (retVal == null)
		{
			if (!contains && parent.name.ToUpper() == name.ToUpper())
			{
				retVal = parent;
			}
			else if (contains && parent.name.ToUpper().Contains(name.ToUpper()))
			{
				retVal = parent;
			}
		}
		return retVal;
	}

    public static void RemoveAllComponents(GameObject gameObject, bool recursive, bool collidersToo = true, bool keepShadow = false)
    {
        if (recursive)
        {
            foreach (Transform go in gameObject.transform)
            {
                RemoveAllComponents(go.gameObject, recursive, collidersToo, keepShadow);
            }
        }
        // GetComponents<MonoBehaviour> returns only script components, and the exemptions compare
        // exact types, so a subclass of an exempt type is still destroyed.
        MonoBehaviour[] behaviours = gameObject.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour mb in behaviours)
        {
            if (mb.GetType() != typeof(ApplyVehicleStyle) && mb.GetType() != typeof(WheelieBar)
                && mb.GetType() != typeof(TextureScaler) && mb.GetType() != typeof(UILabel) && mb.GetType() != typeof(UIPanel))
            {
				if (mb.GetType() == typeof(ShadowPlacement) && keepShadow)
				{
					continue;
				}
                // Unity defers Destroy until after the current update, so the components still
                // exist for the rest of this frame.
                Destroy(mb);
            }
        }
		if (collidersToo)
		{
			// Only MeshColliders are removed; box, sphere and other collider types stay.
			MeshCollider[] colliders = gameObject.GetComponents<MeshCollider>();
			foreach (MeshCollider col in colliders)
			{
				Destroy(col);
			}
		}
    }

	public static bool HashMatch(string check, string hash)
	{
		// MD5 returns lowercase hex and string equality is case-sensitive, so an uppercase hash
		// never matches.
		return MD5(check) == hash;
	}

	public void SetLayerRecursively(GameObject obj, int newLayer)
	{
		if (null == obj)
		{
			return;
		}
		obj.layer = newLayer;
		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	public static string MD5(string data)
	{
		UTF8Encoding encoding = new System.Text.UTF8Encoding();
		byte[] bytes = encoding.GetBytes(data);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(bytes);
		string ret = string.Empty;
		for (int i = 0; i < hash.Length; i++)
		{
			// Each byte becomes two lowercase hex digits, with 0x0A giving "0a", so the 16-byte
			// hash always yields 32 characters; null data throws.
			ret += Convert.ToString(hash[i], 16).PadLeft(2, '0');
		}
		return ret.PadLeft(32, '0');
	}

	public static string FriendlyRaceType(string type)
	{
		string retVal = "Heads Up";
		// Compares against enum names, and anything unmatched, including INDEX890, an unknown
		// string or null, becomes "8.90 Index". These labels differ from RaceTypeName's, for
		// example "10.5 Index" here against "10.50 Index" there.
		if (type == MultiplayerRaceType.BRACKET.ToString())
		{
			retVal = "Bracket";
		}
		else if (type == MultiplayerRaceType.GRUDGE.ToString())
		{
			retVal = "Grudge";
		}
		else if (type == MultiplayerRaceType.HEADS_UP.ToString())
		{
			retVal = "Heads Up";
		}
		else if (type == MultiplayerRaceType.INDEX1050.ToString())
		{
			retVal = "10.5 Index";
		}
		else if (type == MultiplayerRaceType.INDEX590.ToString())
		{
			retVal = "5.90 Index";
		}
		else
		{
			retVal = "8.90 Index";
		}
		return retVal;
	}

	public static void ShowObjects(GameObject[] gameObjects, bool show = true)
	{
		foreach (GameObject obj in gameObjects)
		{
			// A null array or a null entry throws.
			obj.SetActive(show);
		}
	}

    public static string VehicleClassName(VehicleClass vehicleClass, bool isPrestige = false)
    {
        // The prestige flag only changes the Street label; other classes ignore it, and unlisted
        // classes fall back to "Street".
        if (vehicleClass == VehicleClass.Street && isPrestige)
        {
            return "Prestige";
        }
        switch (vehicleClass)
        {
            case VehicleClass.FunnyCar:
                return "Funny Car";
            case VehicleClass.TopFuel:
                return "Top Fuel";
            case VehicleClass.ProMod:
                return "Pro Mod";
            default:
                return "Street";
        }
    }

	public static T Clone<T>(T source)
	{
		if (object.ReferenceEquals(source, null))
		{
			return default(T);
		}
		// Deep-copies through a Json.NET round trip, so the copy keeps only what the serializer
		// writes and reads back by default; a null source returns default(T).
		return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
	}

    public static string RaceTypeName(MultiplayerRaceType raceType)
    {
        switch (raceType)
        {
        // The default label comes first but still applies only to values that match no case.
        default:
            return "Heads-Up";
        case MultiplayerRaceType.BRACKET:
            return "Bracket";
        case MultiplayerRaceType.GRUDGE:
            return "Grudge";
        case MultiplayerRaceType.INDEX1050:
            return "10.50 Index";
        case MultiplayerRaceType.INDEX590:
            return "5.90 Index";
        case MultiplayerRaceType.INDEX890:
            return "8.90 Index";
        }
    }

    public static string TreeTypeName(TreeType treeType)
    {
        switch (treeType)
        {
            default:
                return "Full Tree";
            case TreeType.PRO:
                return "Pro Tree";
            case TreeType.INSTANT:
                return "Instant Green";
        }
    }

    public static string LicenseName(PlayerLicense license)
    {
        switch (license)
        {
            default:
                return "Street";
            case PlayerLicense.SEMI_PRO_STREET:
                return "Semi Pro Street";
            case PlayerLicense.PRO_STREET:
                return "Pro Street";
            case PlayerLicense.PRO_MOD:
                return "Pro Mod";
            case PlayerLicense.PRO_FUNNY_CAR:
                return "Pro Funny Car";
            case PlayerLicense.PRO_TOP_FUEL:
                return "Pro Top Fuel";
            case PlayerLicense.NONE:
                return "No License";
            case PlayerLicense.OUTLAW:
                return "Outlaw";
        }
    }

    public static string LevelName(PlayerLevel level)
    {
        switch (level)
        {
            // Champion levels show the next tier's title, for example SEMI_PRO_STREET_CHAMPION
            // displays "Pro Street", and unlisted levels fall back to "Beginner".
            default:
                return "Beginner";
            case PlayerLevel.AMATEUR_STREET_CHAMPION:
                return "Semi-Pro Street";
            case PlayerLevel.AMATEUR_STREET:
                return "Amateur Street";
            case PlayerLevel.SEMI_PRO_STREET_CHAMPION:
                return "Pro Street";
            case PlayerLevel.PRO_STREET_CHAMPION:
                return "Pro Street Champion";
            case PlayerLevel.PRO_MOD_CHAMPION:
                return "Pro Mod Champion";
            case PlayerLevel.FUNNY_CAR_CHAMPION:
                return "Funny Car Champion";
            case PlayerLevel.TOP_FUEL_CHAMPION:
                return "Top Fuel Champion";
        }
    }
}
