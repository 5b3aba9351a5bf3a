// The scene's buttons: for each handler that a button calls ("Class.Method"), where its buttons sit. A tap reaches a
// handler only while one of its buttons is on the screen; while a popup is open, only that popup's buttons take taps,
// as its full-screen panel does in the game. A method that no button calls is not a tap.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Buttons
{
    // Where a handler's buttons sit, '|' between several: "" the script's own object (a screen, popup or list row), a field
    // of the script holding the button (which the game shows and hides), else a path under the script's object;
    // "/path" a path under UI Root.
    static readonly Dictionary<string, string> Places = new Dictionary<string, string>();

    static void Put(string place, string type, params string[] methods)
    {
        foreach (var m in methods)
            Places[type + "." + m] = Places.TryGetValue(type + "." + m, out var other) ? other + "|" + place : place;
    }

    static Buttons()
    {
        const string UI = "UIController";
        Put("territoryPicker", UI, "PickNorth", "PickSouth", "PickEast", "PickWest");
        Put("awardWindow", UI, "CloseAward");
        Put("messageScreen", UI, "HideMessage");
        Put("topHeader", UI, "MainScreen", "BuyGold", "ShowSettings");
        // The garage's bar of buttons (shown with the garage and the screens that keep it).
        Put("footer", UI, "ShowDealership", "ShowUpgrade", "ShowTune", "DynoNow", "ShowCustomize", "TestRunNow", "LoadEventMap",
            "ShowLeaderboards", "ShowFriendsList");
        Put("Main", UI, "NextGarage", "PreviousGarage", "ShowManageGarage", "ShowSpinScreen", "TutorialNow");
        Put("tutorialNag", UI, "TutorialNow", "TutorialLater", "TutorialNever");
        Put("ClassList", UI, "ShowModernStreet", "ShowRetroStreet", "ShowDiesel", "ShowOutlaw", "ShowProMod", "ShowFunnyCar", "ShowTopFuel");
        Put("CarList/bottomHolderNormal", UI, "BuyVehicleWithCash", "BuyVehicleWithGold");
        Put("CarList/buyNowPrestige", UI, "BuyPrestigeVehicle");
        Put("buyGaragePopup", UI, "PurchaseNewGarage", "HideBuyGarage");
        Put("BuyCoins/restoreButton", UI, "RestorePurchases");
        Put("Settings", UI, "SerializeData", "SubmitBalanceData");
        Put("", "AccountScreen", "LogIn", "CreateAccount");
        Put("Play", UI, "ChangeView", "PauseGame");
        Put("parachuteUI", UI, "DeployParachutes");
        Put("memberPrompt", UI, "BecomeMember", "NeverToMembershipOffer", "HideMemberPrompt");
        // The dial-in's Done passes the dial the player entered (`click MultiplayerManager.DialInComplete 10.5`).
        Put("/enterDialIn", "MultiplayerManager", "DialInComplete");
        Put("enterDialIn", UI, "CancelDialIn");
        Put("pauseScreen", UI, "PauseGame", "ExitGame");
        Put("exclamation|DynoRoom/damageScreen", UI, "RepairNow");
        Put("RaceOver/backToMap", UI, "LoadEventMap");
        Put("", "CarListScreen", "NextVehicle", "PreviousVehicle", "Back");
        Put("", "ManageGarageScreen", "SellCar", "HideScreen");
        Put("mainScreen", "UpgradeListHandler", "ApplyEngineFilter", "ApplyExhaustFilter", "ApplyForcedInductionFilter", "ApplyChassisFilter",
            "ApplyAppearanceFilter", "ApplyDrivelineFilter", "ApplyTuningFilter", "ApplyMiscFilter", "ShowBundles", "ShowStyleSubMenu");
        Put("styleSubMenu", "UpgradeListHandler", "ApplyBodyStyleFilter", "ApplyBodyAccessoriesFilter", "ApplyWheelsFilter",
            "ApplyWheelColorFilter", "ApplyBeadLockColorFilter");
        Put("bundles", "UpgradeListHandler", "PurchaseBeginner", "PurchaseDabbler", "PurchasePro");
        Put("", "UpgradeListHandler", "BackToMain");
        Put("", "DisplayModification", "Buy");
        Put("nextButton", "ItemList", "SlideLeft");
        Put("previousButton", "ItemList", "SlideRight");
        Put("nextLabel", "TuneScreen", "NextPage");
        Put("previousLabel", "TuneScreen", "PreviousPage");
        Put("", "TuneScreen", "Close", "SaveTune", "BuyTune", "ClearTune", "BuyMechanicChassisTune", "BuyMechanicFuelTune", "FuelTuningToggle", "ChassisTuningToggle");
        Put("transmissionBlock", "TuneScreen", "BuyTransmission");
        Put("suspensionBlock", "TuneScreen", "BuySuspension");
        Put("launchBlock", "TuneScreen", "BuyLaunch");
        Put("timingBlock", "TuneScreen", "BuyStage1Timing");
        Put("fuelBlock", "TuneScreen", "BuyStage1Fuel");
        Put("boostControllerBlock", "TuneScreen", "BuyStage1BoostController");
        Put("", "TuneManagement", "SaveTune");
        Put("", "TuneManagementInstance", "LoadTune", "DeleteTune");
        Put("", "CurveControl", "Reset", "ResetNow", "CancelReset");
        Put("startButton", "DynoRoomScreen", "RunNow");
        Put("buyRunsScreen", "DynoRoomScreen", "BuyOption1", "BuyOption2", "BuyOption3");
        Put("", "DynoRoomScreen", "ShowRepairDamage", "CloseRepairDamage", "ShowTune");
        Put("mainButtons", "BodyShop", "ShowPaint", "ShowWheels", "ShowWrap", "ShowBody");
        Put("paintScreen", "BodyShop", "NormalPaint", "MattePaint", "ChromePaint", "ShowCustomColor", "HideCustomColor");
        Put("wheelScreen", "BodyShop", "Wheels", "FrontWheelColors", "BackWheelColors", "BeadLocks", "Rollbar");
        Put("backButton|paintScreen|wheelScreen|wrapScreen|bodyScreen", "BodyShop", "Back");
        Put("invoice|invoiceFree", "BodyShop", "ApplyStyleMods");
        Put("", "EventMap", "ShowCareer", "ShowMultiplayer", "ResetProgress");
        Put("raceNowButton", "RaceInfoScreen", "RaceNow");
        Put("", "RaceScreen", "ShowScreen", "ShowCareerRaces");
        Put("Tune", "RaceScreen", "TestAndTune", "ToggleGhost");
        Put("", "RaceGroupDisplay", "GoRacing");
        Put("", "DisplayRace", "OnRaceNow");
        Put("nextScreen", "DisplayResults", "NextScreen");
        Put("previousScreen", "DisplayResults", "PreviousScreen");
        Put("repair", "DisplayResults", "Repair");
        Put("retry", "DisplayResults", "RetryRace");
        Put("nextRace", "DisplayResults", "NextRace");
        Put("tune", "DisplayResults", "Tune");
        Put("sponsorWindow", "DisplayResults", "CloseSponsorWindow");
        Put("watchVideo", "DisplayResults", "WatchVideo");
        Put("reRaceButton", "DisplayResults", "ReRace");
        Put("repButtons", "DisplayResults", "SendRep", "TakeRep");
        Put("addFriendButton", "DisplayResults", "AddFriend");
        Put("hideTimesButton", "DisplayResults", "HideTimes");
        Put("button", "Tutorial", "Next");
        Put("", "DataLoggerScreen", "ToggleScreen", "Close");
        Put("changeTimer", "DataLoggerScreen", "DoneModifyingTimer");
        Put("", "ClutchTimerSettings", "ModifyTimer");
        Put("", "SlotMachine", "Spin", "BuySpins", "Close");
        Put("backButton", "LeaderboardScreen", "ShowLeaderboards");
        Put("", "LeaderboardSummary", "ShowScores");
        Put("hostButton", "Lobby", "HostRace");
        Put("refreshButton", "Lobby", "Refresh");
        Put("", "Lobby", "JoinPrivate", "BackToMap");
        Put("", "MultiplayerRaceLine", "JoinRace");
        Put("", "HostScreen", "ChooseAllMotor", "ChooseAnyCombo", "ChooseTireAny", "ChooseTireCurrent", "SetPrivate", "SetPublic", "ChooseBracket",
            "ChooseHeadsUp", "ChooseCity", "ChooseCustomDial", "Choose590Index", "Choose890Index", "ChooseNormalRace", "ChooseGrudgeRace",
            "Choose1320", "Choose660", "Choose1000", "ChooseWorld", "ChooseWarehouse", "ChooseAirport", "ChooseLeft", "ChooseRight",
            "IncrementWager", "DecrementWager", "ToggleClass", "ToggleTeam", "Back", "HostNowPending");
        Put("", "EnterPINScreen", "Entry", "Entry0", "Entry1", "Entry2", "Entry3", "Entry4", "Entry5", "Entry6", "Entry7", "Entry8", "Entry9",
            "EntryPoint", "Backspace", "Clear", "Done");
        Put("cancelButton", "EnterPINScreen", "Cancel");
        Put("", "FriendsListScreen", "ShowSettings", "ShowLeaderboard", "ShowChat", "ShowDI", "ShowSS");
        Put("sendButton", "FriendsListScreen", "SendChat");
        Put("backButton", "FriendsListScreen", "ShowFriends");
        Put("refreshButton", "FriendsListScreen", "Refresh");
        Put("onOffButton", "FriendsListScreen", "ToggleChat");
        Put("closeButton", "FriendsListScreen", "CloseScreen");
        Put("chatButton", "FriendLine", "ChatNow");
        Put("raceButton", "FriendLine", "RaceNow");
        Put("", "FriendLine", "Remove");
        Put("/BuyCoins", "UnibillProxy", "PurchaseItem");
    }

    // UIController's popups with a full-screen panel, lowest first.
    static readonly string[] Popups =
    {
        "territoryPicker", "manageGarageScreen", "spinScreen", "buyGaragePopup", "tutorialNag", "noCar", "memberPrompt", "comingSoon",
        "buyGoldPopUp", "inviteFriends", "signInPrompt", "enterDialIn", "pauseScreen", "quitWarning", "playerDQ", "awardWindow",
        "waitBox", "yesNoBox", "enterCode", "messageScreen",
    };

    // Drawn over every popup without covering the screen: the tutorial's guide (which shows the pause screen behind it).
    static readonly string[] Overlays = { "Play/tutorial" };

    public static bool Calls(string handler) => Places.ContainsKey(handler);

    // The open popup on top, or null.
    public static Transform TopPopup()
    {
        var ui = UIController.Instance;
        return ui == null ? null : Popups.Reverse().Select(p => ui.transform.Find(p)).FirstOrDefault(p => p != null && p.gameObject.activeInHierarchy);
    }

    // Whether a tap reaches `g`: it is on the screen, and under the popup on top if one is open, or on an overlay.
    public static bool Reachable(GameObject g)
    {
        if (g == null || !g.activeInHierarchy) return false;
        var top = TopPopup();
        return top == null || Fill.Within(g.transform, top) || Overlays.Any(o => Fill.Within(g.transform, UIController.Instance.transform.Find(o)));
    }

    // Whether one of the buttons that call `handler` on `script` takes a tap.
    public static bool Shown(Component script, string handler)
    {
        return Places[handler].Split('|').Any(p => Reachable(Place(script, p)));
    }

    static GameObject Place(Component script, string place)
    {
        if (place == "") return script.gameObject;
        if (place.StartsWith("/")) return UIController.Instance?.transform.Find(place.Substring(1))?.gameObject;
        var field = script.GetType().GetField(place);
        var value = field?.GetValue(script);
        if (field != null) return value as GameObject ?? (value as Component)?.gameObject;
        return script.transform.Find(place)?.gameObject;
    }
}
