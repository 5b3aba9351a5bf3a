/*
 * Keeps the player's saved profile and session state in one static class. Most properties read and
 * write DataStore keys on every access, so only the current vehicle, the friends list, chats and a
 * few session fields live in memory. The static constructor runs once on first use: it seeds a
 * fresh save, counts loads and clamps negative balances. Cash, gold, rep, XP, spin tokens and dyno
 * runs are each stored beside a check string made with Utility.MD5 and read back through
 * Utility.HashMatch. Every change to them goes through a private setter that rewrites both values
 * and refreshes UIController.Instance. Friends and owned vehicles are kept as delimited strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class GameState
{
    public const int MAX_POWER = 1475;
    public const int MAX_GRIP = 5;
    public const int MAX_WEIGHT = 1200;
    public const int MAX_STRENGTH = 100;
    public const int MAX_POWER_DIESEL = 1475;
    public const int MAX_WEIGHT_DIESEL = 4500;

    public const int MAX_POWER_OUTLAW = 3010;
    public const int MAX_WEIGHT_OUTLAW = 3500;
    public const int MAX_GRIP_OUTLAW = 6;
    public const int MAX_POWER_PROMOD = 2600;
    public const int MAX_GRIP_PROMOD = 5;


    public const int MAX_WEIGHT_PROMOD = 1000;
    public const int MAX_STRENGTH_PROMOD = 100;

    public const int MAX_POWER_NITRO = 10000;
    public const int MAX_GRIP_NITRO = 8;
    public const int MAX_WEIGHT_NITRO = 1000;
    public const int MAX_STRENGTH_NITRO = 100;
	
    public const int TUNE_PAYOUT = 100;

    public const int MIN_WEIGHT = 880;

    public const int FREE_DYNO_RUNS = 5;

    public const int GAME_ID = 2;
    public const int GARAGE_COST = 20000;

    public const int MIN_PROMOD_STRENGTH = 80;

    // Race distances in feet.
    public const int QUARTER_MILE = 1320;
    public const int THOUSAND_FEET = 1000;
    public const int SIX_SIXTY_FEET = 660;
    public const int HALF_MILE = 2640;
    public const int MILE = 5280;

    /// <summary>
    /// Plain static fields like this hold session state only. Unlike the DataStore-backed
    /// properties below, they start from their initializers on every launch and are never saved
    /// here.
    /// </summary>
    public static int sessionRaceCount = 0;
    public static bool boughtSomething = false;

    public const int COST_EXPRESS_SERVICE = 200;

    public static Race currentRace;
    public static RaceEvent currentEvent;
    private static Vehicle currentVehicle;
    public static Vehicle CurrentHiredGunVehicle;
    private static string _racerName = "Guest";
    private static MultiplayerRace[] _multiplayerRaces;
    public static bool googlePlayReady = false;
    public static bool googlePlayLoggedIn = false;
    public static int playerLaneIndex = 0;
    public static int sessionWins = 0;
    public static int sessionLosses = 0;
    public static int sessionWinStreak = 0;
    public const int BASE_RIVAL_BONUS = 1000;
    public static int streakBonus = 10;
    public static int streakRequiredOpponents = 5;
    public static List<string> streakOpponents = new List<string>();
    public static int streakBonusThreshold = 15;
    public static int dailyRacesThreshold = 50;
    public static int dailyRacesBonus = 10;

    public static List<string> LastDataLog { get; set; }
    /// <summary>
    /// Runs once, the first time any GameState member is touched. A FirstLoad flag that defaults to
    /// 1 marks a new save: the store is cleared and seeded with 25000 cash and zero gold and spin
    /// tokens. The flag is then set to 0 so this never repeats. Every run also bumps TotalLoads,
    /// forces ads off and clamps negative gold or cash back to 0.
    /// </summary>
    static GameState()
    {
        if (DataStore.GetInt("FirstLoad", 1) == 1)
        {
            // Clear runs before FirstLoad is set to 0. In the other order, the clear would erase
            // the flag and the seeding would run again on the next launch.
            DataStore.Clear();
            DataStore.SetInt("FirstLoad", 0);
            SetCashBalance(25000);
            SetGoldBalance(0);
            SetSpinTokenBalance(0);
        }

        int totalLoads = DataStore.GetInt("TotalLoads", 0);
        totalLoads++;
        DataStore.SetInt("TotalLoads", totalLoads);

        EnableAds = false;
        

        if (Gold < 0)
        {
            SetGoldBalance(0);
        }
        if (Cash < 0)
        {
            SetCashBalance(0);
        }

        if (UIController.Instance != null)
        {
            UIController.Instance.RefreshBalances();
        }

        // The adtb flag makes a one-off grant. A save with more than 20 races gets 30 dyno runs,
        // and both branches set the flag to 1 so no later load grants again. A save with 20 or
        // fewer races on its first pass here is marked without any grant.
        if (RaceCount > 20 && DataStore.GetInt("adtb", 0) == 0)
        {
            DataStore.SetInt("adtb", 1);
            AddDynoRuns(30);
        }
        else if (DataStore.GetInt("adtb", 0) == 0)
        {
            DataStore.SetInt("adtb", 1);
        }
        boughtSomething = false;
    }

    /// <summary>
    /// Chats are a list of pairs keyed by player id rather than a dictionary, so lookups scan the
    /// whole list. AddChatMessage keeps one pair per id and moves that pair to the end on each
    /// message.
    /// </summary>
    public static List<KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>> privateChats = new List<KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>>();
    /// <summary>
    /// Scans every pair and keeps the last match. It returns the stored list itself, so additions
    /// to it show up in privateChats, or a fresh empty list when the id has no chat; it never
    /// returns null.
    /// </summary>
    public static List<KeyValuePair<string, CommunicationPacket>> GetChat(string playerId)
    {
        var result = new List<KeyValuePair<string, CommunicationPacket>>();
        foreach (var p in privateChats)
        {
            if (p.Key == playerId)
            {
                result = p.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Each championship flag is stored as 1 or 0 under its own key and reads as false when absent.
    /// </summary>
    public static bool IsAmateurStreetChampion
    {
        get
        {
            return DataStore.GetInt("IsAmateurStreetChampion", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsAmateurStreetChampion", value ? 1 : 0);
        }
    }
    public static bool IsSemiProStreetChampion
    {
        get
        {
            return DataStore.GetInt("IsSemiProStreetChampion", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsSemiProStreetChampion", value ? 1 : 0);
        }
    }
    public static bool IsProStreetChampion
    {
        get
        {
            return DataStore.GetInt("IsProStreetChampion", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsProStreetChampion", value ? 1 : 0);
        }
    }
    public static bool IsProModChampion
    {
        get
        {
            return DataStore.GetInt("IsProModChampion", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsProModChampion", value ? 1 : 0);
        }
    }
    public static bool IsFunnyCarChampion
    {
        get
        {
            return DataStore.GetInt("IsFunnyCarChampion", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsFunnyCarChampion", value ? 1 : 0);
        }
    }
    public static bool IsTopFuelChampion
    {
        get
        {
            return DataStore.GetInt("IsTopFuelChampion", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsTopFuelChampion", value ? 1 : 0);
        }
    }

    public static int TerritorySet
    {
        get
        {
            return DataStore.GetInt("TerritorySet", 0);
        }
        set
        {
            DataStore.SetInt("TerritorySet", value);
        }
    }

    /// <summary>
    /// Stored as the enum's int value; an unset save reads 0 cast to Territory.
    /// </summary>
    public static Territory HomeTerritory {
        get
        {
            return (Territory)DataStore.GetInt("HomeTerritory", 0);
        }
        set
        {
            DataStore.SetInt("HomeTerritory", (int)value);
        }
    }

    /// <summary>
    /// Unless a RivalTerritory was stored, the rival defaults to the opposite of home. NORTH and
    /// SOUTH pair with each other, EAST gets WEST, and any other home, including WEST or NONE, gets
    /// EAST. The default is recomputed from HomeTerritory on each read, so changing home also moves
    /// an unset rival.
    /// </summary>
    public static Territory RivalTerritory
    {
        get
        {
            Territory defaultTerritory = HomeTerritory;
            Territory defaultRival = Territory.NONE;
            switch (defaultTerritory)
            {
                case Territory.NORTH:
                    defaultRival = Territory.SOUTH;
                    break;
                case Territory.SOUTH:
                    defaultRival = Territory.NORTH;
                    break;
                case Territory.EAST:
                    defaultRival = Territory.WEST;
                    break;
                default:
                    defaultRival = Territory.EAST;
                    break;
            }

            return (Territory)DataStore.GetInt("RivalTerritory", (int)defaultRival);
        }
        set
        {
            DataStore.SetInt("RivalTerritory", (int)value);
        }
    }

    /// <summary>
    /// With nothing stored, the first and second other territories are the two that are neither
    /// home nor its default rival. A NORTH or SOUTH home gives EAST then WEST; any other home gives
    /// NORTH then SOUTH.
    /// </summary>
    public static Territory FirstOtherTerritory
    {
        get
        {
            Territory defaultTerritory = HomeTerritory;
            Territory defaultResult = Territory.NONE;
            switch (defaultTerritory)
            {
                case Territory.NORTH:
                    defaultResult = Territory.EAST;
                    break;
                case Territory.SOUTH:
                    defaultResult = Territory.EAST;
                    break;
                case Territory.EAST:
                    defaultResult = Territory.NORTH;
                    break;
                default:
                    defaultResult = Territory.NORTH;
                    break;
            }

            return (Territory)DataStore.GetInt("FirstOtherTerritory", (int)defaultResult);
        }
        set
        {
            DataStore.SetInt("FirstOtherTerritory", (int)value);
        }
    }
    /// <summary>
    /// Uses the same default table as FirstOtherTerritory. Example: home EAST gives rival WEST,
    /// first NORTH and second SOUTH, covering all four.
    /// </summary>
    public static Territory SecondOtherTerritory
    {
        get
        {
            Territory defaultTerritory = HomeTerritory;
            Territory defaultResult = Territory.NONE;
            switch (defaultTerritory)
            {
                case Territory.NORTH:
                    defaultResult = Territory.WEST;
                    break;
                case Territory.SOUTH:
                    defaultResult = Territory.WEST;
                    break;
                case Territory.EAST:
                    defaultResult = Territory.SOUTH;
                    break;
                default:
                    defaultResult = Territory.SOUTH;
                    break;
            }

            return (Territory)DataStore.GetInt("SecondOtherTerritory", (int)defaultResult);
        }
        set
        {
            DataStore.SetInt("SecondOtherTerritory", (int)value);
        }
    }
    public static PlayerLevel PlayerLevel
    {
        get
        {
            return (PlayerLevel)DataStore.GetInt("PlayerLevel", (int)PlayerLevel.AMATEUR);
        }
        set
        {
            DataStore.SetInt("PlayerLevel", (int)value);
        }
    }
    /// <summary>
    /// Starts at 1 for a new save, so only the home territory is open.
    /// </summary>
    public static int UnlockedTerritoryCount
    {
        get
        {
            return DataStore.GetInt("UnlockedTerritoryCount", 1) ;
        }
        set
        {
            DataStore.SetInt("UnlockedTerritoryCount", value);
        }
    }
    /// <summary>
    /// Builds the list in unlock order: home, first other, second other, rival. Counts 1 to 3 take
    /// that many. Any other count, including 0 or a negative value, falls to the last branch and
    /// returns all four. Example: count 2 with home SOUTH and nothing else stored gives [SOUTH,
    /// EAST].
    /// </summary>
    public static List<Territory> UnlockedTerritories
    {
        get
        {
            List<Territory> result = new List<Territory>();

            if (UnlockedTerritoryCount == 1)
            {
                result.Add(HomeTerritory);
            }
            else if (UnlockedTerritoryCount == 2)
            {
                result.Add(HomeTerritory);
                result.Add(FirstOtherTerritory);
            }
            else if (UnlockedTerritoryCount == 3)
            {
                result.Add(HomeTerritory);
                result.Add(FirstOtherTerritory);
                result.Add(SecondOtherTerritory);
            }
            else
            {
                result.Add(HomeTerritory);
                result.Add(FirstOtherTerritory);
                result.Add(SecondOtherTerritory);
                result.Add(RivalTerritory);
            }
            return result;
        }
    }

    /// <summary>
    /// Removes only one pair per call, the last one whose key matches, mirroring the lookup order
    /// in GetChat.
    /// </summary>
    public static void RemoveChat(string playerId)
    {
        var keyValue = new KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>();
        foreach (var p in privateChats)
        {
            if (p.Key == playerId)
            {
                keyValue = p;
            }
        }
        privateChats.Remove(keyValue);
    }

    /// <summary>
    /// Appends the message to the chat's list, then re-adds the pair at the end of privateChats, so
    /// the most recently messaged chat sorts last. GetChat hands back the stored list, so
    /// RemoveChat only detaches the old pair. The same list object, earlier messages included, is
    /// then re-added. For an id with no chat, the list starts empty and its pair is created here.
    /// </summary>
    public static void AddChatMessage(string playerId, CommunicationPacket message)
    {
        var list = GetChat(playerId);
        if (list == null)
        {
            list = new List<KeyValuePair<string, CommunicationPacket>>();
            privateChats.Add(new KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>(playerId, list));
        }
        RemoveChat(playerId);
        // Each message is keyed by the chat's playerId argument, whoever the packet came from.
        list.Add(new KeyValuePair<string, CommunicationPacket>(playerId, message));
        privateChats.Add(new KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>(playerId, list));
    }

    /// <summary>
    /// A single global flag with no counting: one NotBusy clears it, however many Busy calls came
    /// before.
    /// </summary>
    public static bool busy = false;
    public static bool IsBusy()
    {
        return busy;
    }
    public static void Busy()
    {
        busy = true;
    }
    public static void NotBusy()
    {
        busy = false;
    }

    public static string CurrentTrack;

    public static Vector2 OriginalResolution;

    /// <summary>
    /// Always returns false.
    /// </summary>
    public static bool isIOS
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Reads the stored count, with -1 meaning no value. A stored value whose string form
    /// Utility.HashMatch rejects against DynoCheck is treated as missing and becomes 0. If that
    /// check code throws, 0 is returned without rewriting anything. Otherwise the result is written
    /// back through SetDynoBalance, which re-stamps the check, so a rejected value is replaced by 0
    /// in the store. Example: stored 7 with a matching check returns 7 and rewrites 7.
    /// </summary>
    public static int DynoBalance
    {
        get
        {
            int balance = DataStore.GetInt("DynoBalance", -1);
            if (balance != -1)
            {
                try
                {
                    if (!Utility.HashMatch(balance.ToString(), DataStore.GetString("DynoCheck")))
                    {
                        balance = -1;
                    }
                }
                catch
                {
                    return 0;
                }
            }
            if (balance == -1)
            {
                balance = 0;
            }
            SetDynoBalance(balance);
            return balance;
        }
    }

    /// <summary>
    /// Reads through DynoBalance first, so a rejected stored value counts as 0 before the amount is
    /// added.
    /// </summary>
    public static void AddDynoRuns(int amount)
    {
        SetDynoBalance(DynoBalance + amount);
    }

    /// <summary>
    /// There is no floor. Spending at 0 stores -1, which the DynoBalance getter then reads as
    /// missing and turns into 0.
    /// </summary>
    public static void SpendDyno()
    {
        SetDynoBalance(DynoBalance - 1);
    }

    /// <summary>
    /// Writes the count and its check string together. Every change to the dyno balance must go
    /// through here, or the next read will reject it.
    /// </summary>
    private static void SetDynoBalance(int balance)
    {
        DataStore.SetInt("DynoBalance", balance);
        DataStore.SetString("DynoCheck", Utility.MD5(balance.ToString()));
    }

    /// <summary>
    /// Reads the flag from UIController.Instance, so that instance must exist.
    /// </summary>
    public static bool isAmazon
    {
        get
        {
            return UIController.Instance.isAmazon;
        }
    }

    /// <summary>
    /// Clearing and then saving writes an empty Friends string, so the lazy reload in Friends also
    /// comes back empty.
    /// </summary>
    public static void ClearFriends()
    {
        Friends.Clear();
        SaveFriends();
    }

    /// <summary>
    /// These toggles default to on (1) for a save that has never set them.
    /// </summary>
    public static bool EnableGooglePlay
    {
        get
        {
            return DataStore.GetInt("EnableGooglePlay", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableGooglePlay", value ? 1 : 0);
        }
    }
    public static bool EnableSound
    {
        get
        {
            return DataStore.GetInt("EnableSound", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableSound", value ? 1 : 0);
        }
    }
    public static bool EnableMusic
    {
        get
        {
            return DataStore.GetInt("EnableMusic", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableMusic", value ? 1 : 0);
        }
    }
    public static bool EnableNotifications
    {
        get
        {
            return DataStore.GetInt("EnableNotifications", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableNotifications", value ? 1 : 0);
        }
    }
    public static bool EnableProStreetStage
    {
        get
        {
            return DataStore.GetInt("EnableProStreetStage", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableProStreetStage", value ? 1 : 0);
        }
    }
    public static bool EnableChat
    {
        get
        {
            return DataStore.GetInt("EnableChat", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableChat", value ? 1 : 0);
        }
    }

    private static List<KeyValuePair<string, string>> _friends = new List<KeyValuePair<string, string>>();
    public static List<string> FriendsOnline = new List<string>();
    /// <summary>
    /// Pairs each friend's (id, name) with whether the id appears in FriendsOnline. FriendsOnline
    /// is an in-memory list and is not saved to DataStore.
    /// </summary>
    public static List<KeyValuePair<KeyValuePair<string, string>, bool>> FriendsWithStatus
    {
        get
        {
            var returnVal = new List<KeyValuePair<KeyValuePair<string, string>, bool>>();
            foreach (var f in Friends)
            {
                returnVal.Add(new KeyValuePair<KeyValuePair<string, string>, bool>(f, FriendsOnline.Contains(f.Key)));
            }
            return returnVal;
        }
    }

    /// <summary>
    /// A read-modify-write of the stored string. Nothing stops the same key from being added twice.
    /// </summary>
    public static void AddOwnedVehicle(string key)
    {
        var o = GameState.OwnedVehicles;
        o.Add(key);
        OwnedVehicles = o;
    }

    /// <summary>
    /// List.Remove drops only the first occurrence, so a key that was added twice stays listed
    /// once.
    /// </summary>
    public static void RemoveOwnedVehicle(string key)
    {
        var o = GameState.OwnedVehicles;
        o.Remove(key);
        OwnedVehicles = o;
    }

    /// <summary>
    /// Owned vehicle keys are kept as one '|'-joined string, so keys must not contain '|'. An empty
    /// string reads as an empty list, not as a list holding one empty key. Each read builds a new
    /// list, which is why the Add and Remove helpers write it back.
    /// </summary>
    public static List<string> OwnedVehicles
    {
        get
        {
            List<string> returnVal = new List<string>();
            string ownedVehicles = DataStore.GetString("OwnedVehicles", string.Empty);
            if (ownedVehicles != string.Empty)
            {
                string[] sp = ownedVehicles.Split('|');
                foreach (string pid in sp)
                {
                    returnVal.Add(pid);
                }
            }
            return returnVal;
        }
        set
        {
            string returnVal = string.Empty;
            for (var i = 0; i < value.Count; i++)
            {
                if (i > 0)
                {
                    returnVal += "|";
                }
                returnVal += value[i];
            }
            DataStore.SetString("OwnedVehicles", returnVal);
        }
    }

    public static string[] FriendIds
    {
        get
        {
            var returnValue = new List<string>();
            foreach (var p in Friends)
            {
                returnValue.Add(p.Key);
            }

            return returnValue.ToArray();
        }
    }

    /// <summary>
    /// Loads from DataStore lazily whenever the in-memory list is empty, so an empty friends list
    /// is reread on every access. The setter replaces the list without saving it.
    /// </summary>
    public static List<KeyValuePair<string, string>> Friends
    {
        get
        {
            if (_friends.Count == 0)
            {
                LoadFriends();
            }
            return _friends;
        }
        set
        {
            _friends = value;
        }
    }

    /// <summary>
    /// Parses the 'id#name|id#name' string written by SaveFriends. Each entry is split at its first
    /// '#' only, so a racer name may contain '#' but an id may not. Empty pieces from stray '|' are
    /// skipped. Example: 'a1#Bo|b2#Al#X' gives (a1, Bo) and (b2, Al#X).
    /// </summary>
    public static void LoadFriends()
    {
        if (DataStore.GetString("Friends", string.Empty).Trim() == string.Empty)
        {
            _friends = new List<KeyValuePair<string, string>>();
        }

        string[] sp = DataStore.GetString("Friends", string.Empty).Split('|');
        var result = new List<KeyValuePair<string, string>>();
        foreach (var i in sp)
        {
            if (i != string.Empty && i != null)
            {
                var split = i.Split(new char[] { '#' }, 2);
                result.Add(new KeyValuePair<string, string>(split[0], split[1]));
            }
        }
        _friends = result;
    }

    public static bool HasFriend(string playerId)
    {
        bool result = false;
        foreach (var f in Friends)
        {
            if (f.Key == playerId)
            {
                result = true;
            }
        }
        return result;
    }

    public static List<string> BlockedUsers = new List<string>();

    /// <summary>
    /// Returns a pair with null key and null value when the id is not found, so callers can test
    /// Key for null.
    /// </summary>
    public static KeyValuePair<string, string> FindFriendById(string playerId)
    {
        var returnvalue = new KeyValuePair<string, string>(null, null);
        foreach (var f in Friends)
        {
            if (f.Key == playerId)
            {
                returnvalue = f;
                break;
            }
        }
        return returnvalue;
    }

    /// <summary>
    /// Serialises _friends directly rather than the Friends property, so it writes whatever is in
    /// memory without triggering a load. Ids and names must not contain '|', and ids must not
    /// contain '#', for LoadFriends to read them back.
    /// </summary>
    public static void SaveFriends()
    {
        string friends = string.Empty;
        for (var i = 0; i < _friends.Count; i++)
        {
            if (i > 0)
            {
                friends += "|" + _friends[i].Key + "#" + _friends[i].Value;
            }
            else
            {
                friends = _friends[i].Key + "#" + _friends[i].Value;
            }
        }
        DataStore.SetString("Friends", friends);
    }

    /// <summary>
    /// An existing id is removed and re-added, which updates the name and moves that friend to the
    /// end of the list. With saveNow false, the change stays in memory until a later SaveFriends.
    /// </summary>
    public static void AddFriend(string playerId, string racerName, bool saveNow = true)
    {
        if (!HasFriend(playerId))
        {
            Friends.Add(new KeyValuePair<string, string>(playerId, racerName));
            if (saveNow) SaveFriends();
        }
        else
        {
            RemoveFriend(playerId, saveNow);
            Friends.Add(new KeyValuePair<string, string>(playerId, racerName));
            if (saveNow) SaveFriends();
        }
    }

    /// <summary>
    /// The break after Remove matters: changing a List while foreach walks it makes the next
    /// MoveNext throw. AddFriend keeps ids unique, so one removal is enough.
    /// </summary>
    public static void RemoveFriend(string playerId, bool saveNow = true)
    {
        foreach (var f in Friends)
        {
            if (playerId == f.Key)
            {
                Friends.Remove(f);
                if (saveNow) SaveFriends();
                break;
            }
        }
    }

    public static bool EnableErrorLogging
    {
        get
        {
            return DataStore.GetInt("EnableErrorLogging", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableErrorLogging", value ? 1 : 0);
        }
    }

    public static bool EnableEveryplay
    {
        get
        {
            return DataStore.GetInt("EnableEveryplay", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableEveryplay", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Defaults to on, but the static constructor sets it to false on every load.
    /// </summary>
    public static bool EnableAds
    {
        get
        {
            return DataStore.GetInt("EnableAds", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableAds", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Members and players with ads switched off never get video ads; everyone else does.
    /// </summary>
    public static bool EnableVideoAds
    {
        get
        {
            if (IsMember || !EnableAds)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A stored PlayerId of 0, the default, means not logged in.
    /// </summary>
    public static bool LoggedIn
    {
        get
        {
            return PlayerId > 0;
        }
    }

    public static int PlayerId
    {
        get
        {
            return DataStore.GetInt("PlayerId", 0);
        }
        set
        {
            DataStore.SetInt("PlayerId", value);
        }
    }

    public static int RacesToday
    {
        get
        {
            return DataStore.GetInt("RT_X", 0);
        }
        set
        {
            DataStore.SetInt("RT_X", value);
        }
    }

    /// <summary>
    /// Starts at 10 for a save that has never stored a value.
    /// </summary>
    public static int NegativeRepAvailable
    {
        get
        {
            return DataStore.GetInt("NR_X", 10);
        }
        set
        {
            DataStore.SetInt("NR_X", value);
        }
    }

    public static string Password
    {
        get
        {
            return DataStore.GetString("Password", null);
        }
        set
        {
            DataStore.SetString("Password", value);
        }
    }

    public static string TeamName
    {
        get
        {
            return DataStore.GetString("TeamName", null);
        }
        set
        {
            DataStore.SetString("TeamName", value);
        }
    }

    public static string PasswordHash
    {
        get
        {
            // Only the hash is stored; a save from before that holds the password itself.
            if (Password == null || Password == string.Empty)
            {
                return DataStore.GetString("PasswordHash", null);
            }
            else
            {
                return Utility.MD5(Password);
            }
        }
        set
        {
            DataStore.SetString("PasswordHash", value);
            // Blanking Password after storing the hash makes the getter use the stored
            // PasswordHash from then on.
            Password = string.Empty;
        }
    }

    public static MultiplayerRace[] MultiplayerRaces
    {
        get
        {
            return _multiplayerRaces;
        }
        set
        {
            _multiplayerRaces = value;
        }
    }

    public static int RaceCount
    {
        get
        {
            return DataStore.GetInt("RaceCount", 0);
        }
        set
        {
            DataStore.SetInt("RaceCount", value);
        }
    }

    /// <summary>
    /// A logged-out player always reads as Guest, whatever is stored. When logged in, an unset name
    /// falls back to _racerName, which is also Guest.
    /// </summary>
    public static string RacerName
    {
        get
        {
            if (!LoggedIn)
            {
                return "Guest";
            }
            return DataStore.GetString("RacerName", _racerName);
        }
        set
        {
            DataStore.SetString("RacerName", value);
        }
    }

    /// <summary>
    /// Generated once as a new GUID string and persisted, so it stays the same across launches
    /// until the store is cleared, as happens on first load.
    /// </summary>
    public static string InstallationId
    {
        get
        {
            string iid = DataStore.GetString("InstallationId", null);
            if (iid == null || iid == string.Empty)
            {
                iid = System.Guid.NewGuid().ToString();
                DataStore.SetString("InstallationId", iid);
            }
            return iid;
        }
    }

    public static long PlayerInstallationId
    {
        get
        {
            return DataStore.GetLong("PlayerInstallationId");
        }
        set
        {
            DataStore.SetLong("PlayerInstallationId", value);
        }
    }

    public static long VIPExpiration
    {
        get
        {
            return DataStore.GetLong("VED");
        }
        set
        {
            DataStore.SetLong("VED", value);
        }
    }

    public static long LastNameChange
    {
        get
        {
            return DataStore.GetLong("LastNameChange");
        }
        set
        {
            DataStore.SetLong("LastNameChange", value);
        }
    }

    public static long LastSpinEarned
    {
        get
        {
            return DataStore.GetLong("LastSpinEarned");
        }
        set
        {
            DataStore.SetLong("LastSpinEarned", value);
        }
    }

    public static string Email
    {
        get
        {
            return DataStore.GetString("Email", string.Empty);
        }
        set
        {
            DataStore.SetString("Email", value);
        }
    }

    /// <summary>
    /// Reads currentRace directly, so a race must be set before this is called.
    /// </summary>
    public static bool IsMultiplayer
    {
        get
        {
            return currentRace.type == RaceType.MULTIPLAYER;
        }
    }

    public static MemberLevel MemberLevel
    {
        get
        {
            return (MemberLevel)DataStore.GetInt("ML", (int)MemberLevel.Regular);
        }
        set
        {
            DataStore.SetInt("ML", (int)value);
        }
    }

    public static bool IsMember
    {
        get
        {
            return DataStore.GetInt("IsMember", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsMember", value ? 1 : 0);
        }
    }

    public static int CareerProgress
    {
        get
        {
            return DataStore.GetInt("CareerProgress", 1);
        }
        set
        {
            DataStore.SetInt("CareerProgress", value);
        }
    }

    /// <summary>
    /// Engine and tire wear are stored per vehicle under resourceName plus a suffix. They use a 0
    /// to 20 scale that defaults to 20 and is clamped on both read and write. With no current
    /// vehicle, the getter reports 0. The setter uses CurrentVehicle without a null check, so a
    /// vehicle must be selected first.
    /// </summary>
    public static int EngineState
    {
        get
        {
            if (CurrentVehicle == null)
            {
                return 0;
            }
            int state = DataStore.GetInt(CurrentVehicle.resourceName + "_EngineState", 20);
            return Mathf.Clamp(state, 0, 20);
        }
        set
        {
            DataStore.SetInt(CurrentVehicle.resourceName + "_EngineState", Mathf.Clamp(value, 0, 20));
        }
    }

    /// <summary>
    /// Uses the same per-vehicle 0 to 20 scale as EngineState, under the _TireState suffix.
    /// </summary>
    public static int TireState
    {
        get
        {
            if (CurrentVehicle == null)
            {
                return 0;
            }
            int state = DataStore.GetInt(CurrentVehicle.resourceName + "_TireState", 20);
            return Mathf.Clamp(state, 0, 20);
        }
        set
        {
            DataStore.SetInt(CurrentVehicle.resourceName + "_TireState", Mathf.Clamp(value, 0, 20));
        }
    }

    /// <summary>
    /// Prices a repair from two inputs. amountBelowMax is the tire and engine percentages summed
    /// and scaled by 100, so 200 means both are full. Both percentage properties return 1, so that
    /// sum is 200 and the cost is 0. carClass comes from total power. Each tier below takes the
    /// smaller of a per-class rate and a cap.
    /// </summary>
    public static int RepairCosts
    {
        get
        {
            if (CurrentVehicle == null)
            {
                return 0;
            }
			int maxPercentage = 200;
			float amountBelowMax = (TireStatePercentage + EngineStatePercentage) * 100f;
			// Example: TotalPower 650 gives 650/300 = 2.17, which rounds to 2; times 4 gives 8,
			// remapped to 4. Values above 16 pass through unchanged. Power under 150 rounds to 0,
			// which makes every tier cost 0.
			int carClass = Mathf.RoundToInt (CurrentVehicle.TotalPower / 300f) * 4;
			if (carClass == 4)
				carClass = 1;
			if (carClass == 8)
				carClass = 4;
			if (carClass == 12)
				carClass = 8;
			if (carClass == 16)
				carClass = 14;
			// Tiers run from least worn to most worn. Example: a sum of 192 with carClass 4 hits
			// the over-190 tier and costs min(480, 120) = 120. Anything at 165 or below reaches
			// the final tier, which is capped at 1000.
			if (amountBelowMax == maxPercentage)
                return 0;
			if (amountBelowMax > 195f)
                return Mathf.Min(100 * carClass, 100);
			if (amountBelowMax > 190f)
                return Mathf.Min(120 * carClass, 120);
			if (amountBelowMax > 185f)
                return Mathf.Min(150 * carClass, GameState.COST_EXPRESS_SERVICE);
			if (amountBelowMax > 180f)
                return Mathf.Min(160 * carClass, 300);
			if (amountBelowMax > 175f)
                return Mathf.Min(GameState.COST_EXPRESS_SERVICE * carClass, 400);
			if (amountBelowMax > 170f)
                return Mathf.Min(GameState.COST_EXPRESS_SERVICE * carClass, 600);
			if (amountBelowMax > 165f)
                return Mathf.Min(GameState.COST_EXPRESS_SERVICE * carClass, 800);
            return Mathf.Min(GameState.COST_EXPRESS_SERVICE * carClass, 1000);
        }
    }

    /// <summary>
    /// Always 1, so RepairCosts treats the tires as full.
    /// </summary>
    public static float TireStatePercentage
    {
        get
        {
			return 1f;
        }
    }

    public static float EngineStatePercentage
    {
        get
        {
			return 1f;
        }
    }

    public static int GarageCount
    {
        get
        {
            return DataStore.GetInt("GarageCount", 1);
        }
        set
        {
            DataStore.SetInt("GarageCount", value);
        }
    }

    public static void AddPrestigeTokens(int number)
    {
        DataStore.SetInt("PrestigeTokens", DataStore.GetInt("PrestigeTokens", 0) + number);
    }

    /// <summary>
    /// Floors at 0, so removing a token from an empty stock leaves it at 0.
    /// </summary>
    public static void RemovePrestigeToken()
    {
        int tokens = DataStore.GetInt("PrestigeTokens", 0);
        if (tokens > 0)
        {
            tokens--;
        }
        DataStore.SetInt("PrestigeTokens", tokens);
    }

    public static int PrestigeTokens()
    {
        return DataStore.GetInt("PrestigeTokens", 0);
    }

    public static string CurrentVehicleKey
    {
        get
        {
            return DataStore.GetString("CurrentVehicleKey", string.Empty);
        }
        set
        {
            DataStore.SetString("CurrentVehicleKey", value);
        }
    }

    /// <summary>
    /// Cached, and reloaded only when CurrentVehicleKey no longer matches the cached vehicle's key.
    /// LoadUserData is applied to the clone, not to the object GetByKey returned. An unknown key
    /// leaves the cache null and returns null, and the next read looks the key up again.
    /// </summary>
    public static Vehicle CurrentVehicle
    {
        get
        {
            if (currentVehicle == null || CurrentVehicleKey != currentVehicle.key)
            {
                currentVehicle = Vehicle.GetByKey(CurrentVehicleKey);
                if (currentVehicle != null)
                {
                    currentVehicle = currentVehicle.Clone();
                    currentVehicle.LoadUserData(CurrentVehicleKey);
                }
            }
            return currentVehicle;
        }
    }

    /// <summary>
    /// A save with no Rep value and no RepCheck is seeded with 50 on first read. After that, the
    /// value is returned only if Utility.HashMatch accepts it against RepCheck. A failed check
    /// returns 0 but leaves the stored pair as it is, so the next AddRep or RemoveRep builds on 0
    /// and re-stamps the pair.
    /// </summary>
    public static int Rep
    {
        get
        {
            if (DataStore.GetInt("Rep", 0) == 0 && DataStore.GetString("RepCheck", string.Empty) == string.Empty)
            {
                SetRepBalance(50);
            }
            if (Utility.HashMatch(DataStore.GetInt("Rep").ToString(), DataStore.GetString("RepCheck")))
            {
                return DataStore.GetInt("Rep");
            }
            Debug.Log("REP CHECK DID NOT MATCH");
            return 0;
        }
    }

    /// <summary>
    /// Follows the same pattern as Rep, but a fresh save is seeded with 0 XP.
    /// </summary>
    public static int XP
    {
        get
        {
            if (DataStore.GetInt("XP", 0) == 0 && DataStore.GetString("XPCheck", string.Empty) == string.Empty)
            {
                SetXPBalance(0);
            }
            if (Utility.HashMatch(DataStore.GetInt("XP").ToString(), DataStore.GetString("XPCheck")))
            {
                return DataStore.GetInt("XP");
            }
            Debug.Log("XP CHECK DID NOT MATCH");
            return 0;
        }
    }

    /// <summary>
    /// Seeded with 0, like XP. An accepted balance above 200000, or a check string equal to one
    /// fixed value, is reset to 0 through SetGoldBalance before the re-read, so the getter then
    /// returns 0. A rejected pair returns 0 without being rewritten.
    /// </summary>
    public static int Gold
    {
        get
        {
            if (DataStore.GetInt("Gold", 0) == 0 && DataStore.GetString("GoldCheck", string.Empty) == string.Empty)
            {
                SetGoldBalance(0);
            }
            if (Utility.HashMatch(DataStore.GetInt("Gold").ToString(), DataStore.GetString("GoldCheck")))
            {
                if (DataStore.GetInt("Gold") > 200000 || DataStore.GetString("GoldCheck") == "261945A3B3E1F5340F1FE00E65EDAE69")
                {
                    SetGoldBalance(0);
                }
                return DataStore.GetInt("Gold");
            }
            Debug.Log("GOLD CHECK DID NOT MATCH");
            return 0;
        }
    }

    /// <summary>
    /// Cash is kept as a string so it can go beyond int range. An empty CashString is first filled
    /// from the int Cash key; that step does not write CashCheck. An accepted amount above
    /// 990000000 is reset to 0 before the re-read. A rejected check or an unparsable string gives
    /// 0.
    /// </summary>
    public static long Cash
    {
        get
        {
            if (DataStore.GetString("CashString", string.Empty) == string.Empty)
            {
                DataStore.SetString("CashString", DataStore.GetInt("Cash", 0).ToString());
            }
            try
            {
                if (Utility.HashMatch(DataStore.GetString("CashString"), DataStore.GetString("CashCheck")))
                {
                    long amount = long.Parse(DataStore.GetString("CashString"));

                    if (amount > 990000000)
                    {
                        SetCashBalance(0);
                    }

                    return long.Parse(DataStore.GetString("CashString"));
                }
                Debug.Log("CASH CHECK DID NOT MATCH");
                return 0;
            }
            catch
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Uses the same string-plus-check storage as Cash, with the int SpinTokens key as the fallback
    /// source, but has no upper cap.
    /// </summary>
    public static int SpinTokens
    {
        get
        {
            if (DataStore.GetString("SpinTokenString", string.Empty) == string.Empty)
            {
                DataStore.SetString("SpinTokenString", DataStore.GetInt("SpinTokens", 0).ToString());
            }
            try
            {
                if (Utility.HashMatch(DataStore.GetString("SpinTokenString"), DataStore.GetString("SpinTokenCheck")))
                {
                    return int.Parse(DataStore.GetString("SpinTokenString"));
                }
                Debug.Log("SPIN TOKEN CHECK DID NOT MATCH");
                return 0;
            }
            catch
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Returns the part of a wager the player still risks after the member discount; the cast
    /// truncates. Example: a wager of 1000 gives 1000 - 200 = 800 for a Gold member, 900 for Silver
    /// and 1000 for everyone else.
    /// </summary>
    public static long ProtectWager(long amount)
    {
        return (long)(amount - (amount * MemberWagerProtection));
    }

    public static float MemberWagerProtection
    {
        get
        {
            if (MemberLevel == global::MemberLevel.Gold)
            {
                return 0.20f;
            }
            if (MemberLevel == global::MemberLevel.Silver)
            {
                return 0.10f;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Gold members get 2; every other level gets 1.
    /// </summary>
    public static int MemberTokenMultiplyer
    {
        get
        {
            if (MemberLevel == global::MemberLevel.Gold)
            {
                return 2;
            }
            return 1;
        }
    }

    /// <summary>
    /// Every Add and Remove helper reads the current balance through its checked getter and writes
    /// the result back through the matching setter. So a rejected balance restarts from 0, and
    /// removals apply no floor.
    /// </summary>
    public static void AddCash(long amount)
    {
        SetCashBalance(Cash + amount);
    }

    public static void AddSpinTokens(int amount)
    {
        SetSpinTokenBalance(SpinTokens + amount);
    }

    public static void RemoveSpinTokens(int amount)
    {
        SetSpinTokenBalance(SpinTokens - amount);
    }

    public static void AddRep(int amount = 1)
    {
        SetRepBalance(Rep + amount);
    }

    public static void RemoveRep(int amount = 1)
    {
        SetRepBalance(Rep - amount);
    }

    public static void AddXP(int amount = 1)
    {
        SetXPBalance(XP + amount);
    }

    public static void RemoveXP(int amount = 1)
    {
        SetXPBalance(XP - amount);
    }

    public static void AddGold(int amount)
    {
        SetGoldBalance(Gold + amount);
    }

    /// <summary>
    /// When cash covers the full amount, it is spent as cash. Otherwise the whole amount, not just
    /// the shortfall, is cast to int, converted with Utility.CashCostToGoldCost and charged in
    /// gold. Unlike Spend, it does not compare the gold balance first.
    /// </summary>
    public static void SpendCashOrGold(long amount)
    {
        if (amount <= Cash)
        {
            SpendCash(amount);
        }
        else
        {
            SpendGold(Utility.CashCostToGoldCost((int)amount));
        }
    }

    public static void SpendCash(long amount)
    {
        SetCashBalance(Cash - amount);
    }

    public static void SpendGold(int amount)
    {
        SetGoldBalance(Gold - amount);
    }

    /// <summary>
    /// Tries cash first, then gold at the converted price. When neither covers the cost, nothing is
    /// charged and no error is raised, so callers that need to know must check affordability
    /// themselves.
    /// </summary>
    public static void Spend(int amount)
    {
        if (Cash >= amount)
        {
            SpendCash(amount);
        }
        else if (Gold >= Utility.CashCostToGoldCost(amount))
        {
            SpendGold(Utility.CashCostToGoldCost(amount));
        }
    }

    /// <summary>
    /// Each setter writes the value and its Utility.MD5 check as a pair, then refreshes the
    /// on-screen balances; writing only half the pair would make the getter reject it. Cash and
    /// spin tokens are stored as strings, while gold, rep and XP are ints. The refresh call is
    /// unguarded, so UIController.Instance must exist.
    /// </summary>
    private static void SetCashBalance(long balance)
    {
        DataStore.SetString("CashString", balance.ToString());
        DataStore.SetString("CashCheck", Utility.MD5(balance.ToString()));
        UIController.Instance.RefreshBalances();
    }
    private static void SetSpinTokenBalance(int balance)
    {
        DataStore.SetString("SpinTokenString", balance.ToString());
        DataStore.SetString("SpinTokenCheck", Utility.MD5(balance.ToString()));
        UIController.Instance.RefreshBalances();
    }

    private static void SetGoldBalance(int balance)
    {
        DataStore.SetInt("Gold", balance);
        DataStore.SetString("GoldCheck", Utility.MD5(balance.ToString()));
        UIController.Instance.RefreshBalances();
    }

    private static void SetRepBalance(int balance)
    {
        DataStore.SetInt("Rep", balance);
        DataStore.SetString("RepCheck", Utility.MD5(balance.ToString()));
        UIController.Instance.RefreshBalances();
    }

    private static void SetXPBalance(int balance)
    {
        DataStore.SetInt("XP", balance);
        DataStore.SetString("XPCheck", Utility.MD5(balance.ToString()));
        UIController.Instance.RefreshBalances();
    }
}
