// The scenes as Unity would load them: scene 0 (Loading), scene 1 (the main scene) and the track
// scenes added by LoadLevelAdditive; then the scene's public references are filled (Fill.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scene
{
    // Screen objects, named as ShowScreen calls them, with the component that belongs to each.
    static readonly (string name, Type[] parts)[] Screens =
    {
        ("Main", new Type[0]), ("CarList", new[] { typeof(CarListScreen) }), ("ClassList", new Type[0]),
        ("Upgrade", new[] { typeof(UpgradeListHandler), typeof(ItemList) }), ("Tune", new[] { typeof(TuneScreen) }),
        ("DynoRoom", new[] { typeof(DynoRoomScreen) }), ("MainBodyShop", new Type[0]), ("PaintShop", new Type[0]),
        ("BodyShop", new Type[0]), ("WheelShop", new Type[0]), ("WrapShop", new Type[0]),
        ("BodyShopInvoice", new[] { typeof(BodyShop) }), ("EventMap", new[] { typeof(EventMap) }),
        ("Race", new[] { typeof(RaceScreen) }), ("RaceInfo", new[] { typeof(RaceInfoScreen) }),
        ("Play", new[] { typeof(UITree) }), ("RaceOver", new[] { typeof(DisplayResults) }),
        ("DataLogger", new[] { typeof(DataLoggerScreen) }), ("Host", new[] { typeof(HostScreen) }),
        ("Multiplayer", new[] { typeof(Lobby), typeof(MultiplayerScreen) }),
        ("Leaderboards", new[] { typeof(LeaderboardScreen) }), ("BuyCoins", new[] { typeof(BuyScreen) }),
        ("Settings", new Type[0]),
    };

    // UIController's popups and panels that the scene keeps hidden until the game shows them.
    public static readonly string[] Hidden =
    {
        "territoryPicker", "yesNoBox", "waitBox", "awardWindow", "messageScreen", "pauseScreen", "quitWarning",
        "buyGaragePopup", "loadingScreen", "enterDialIn", "memberPrompt", "infoBox", "comingSoon", "buyGoldPopUp",
        "twistedAd", "noCar", "tutorialNag", "blownEngine", "startWarning", "playerDQ", "inviteFriends", "signInPrompt",
        "enterCode", "tutorial", "spinScreen", "manageGarageScreen",
    };

    public static void Register(bool requireKey)
    {
        EngineHost.RegisterScene(0, "Loading", () =>
        {
            new GameObject("Loading", typeof(Loading));
            Fill.Run();
        });
        EngineHost.RegisterScene(1, "Main", () => BuildMain(requireKey));
        // A track scene: a blank root named Track carrying TrackData with that track's name.
        EngineHost.AdditiveFallback = track =>
        {
            var root = new GameObject("Track", typeof(TrackData));
            root.GetComponent<TrackData>().TrackName = track;
            Fill.Run(root);
        };
    }

    public static GameObject Obj(string name, Transform parent, bool active, params Type[] parts)
    {
        var g = new GameObject(name, parts);
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    static void BuildMain(bool requireKey)
    {
        // Built in Start order: UIController.Start reads MultiplayerManager.Instance; nothing that
        // touches GameState may start before UIController sets Instance.
        Obj("MultiplayerManager", null, true, typeof(PhotonView), typeof(MultiplayerManager));
        Obj("CommunicationHandler", null, true, typeof(CommunicationHandler));
        Obj("CommunicationUIHandler", null, true, typeof(CommunicationUIHandler));
        Obj("CloudManager", null, true, typeof(CloudManager));
        Obj("RaceTiming", null, true, typeof(RaceTiming));
        Obj("RaceSetup", null, true, typeof(RaceSetup));
        Obj("FriendsList", null, true, typeof(FriendsListScreen));
        var root = Obj("UI Root", null, true, typeof(UIController)).transform;
        var ui = root.GetComponent<UIController>();
        ui.screens = Screens.Select(s => Obj(s.name, root, false, s.parts)).ToArray();
        Obj("topHeader", root, true); Obj("footer", root, true);
        foreach (var h in Hidden) Obj(h, root, false);
        root.Find("enterCode").gameObject.AddComponent<EnterPINScreen>();
        root.Find("tutorial").gameObject.AddComponent<Tutorial>();
        root.Find("spinScreen").gameObject.AddComponent<SlotMachine>();
        root.Find("manageGarageScreen").gameObject.AddComponent<ManageGarageScreen>();
        // ShowScreen hides the wrap colour picker's panel: wrapColorPicker.transform.parent.parent.
        var picker = Obj("ColorPicker", Obj("ColorPickerPanel", root, false).transform, true);
        ui.wrapColorPicker = Obj("wrapColorPicker", picker.transform, true, typeof(ColorPickerUnityUI)).GetComponent<ColorPickerUnityUI>();
        // The race list pages of the Race screen, each with its own list.
        var race = ui.screens.First(s => s.name == "Race").transform;
        Obj("careerRaces", race, false, typeof(CareerRaceListHandler), typeof(ItemList));
        Obj("raceGroups", race, true, typeof(RaceGroupListHandler), typeof(ItemList));
        // Race controls: 3D objects the touch holds (MobileCarControllerProxy reads the ray's hit name).
        var play = ui.screens.First(s => s.name == "Play").transform;
        foreach (var c in new[] { "Shift", "LaunchControl", "Brake", "Purge" }) Obj(c, play, true, typeof(BoxCollider));
        ui.brakeButton = play.Find("Brake").gameObject;
        ui.purgeButton = play.Find("Purge").gameObject;
        ui.launchButton = play.Find("LaunchControl").gameObject;
        Obj("UnibillProxy", null, true, typeof(UnibillProxy));
        if (requireKey) ui.requireKey = true;   // the start may turn the lock on, never off

        Fill.Run();

        // Values the scene sets in the inspector that the code relies on.
        root.Find("spinScreen").GetComponent<SlotMachine>().verticalMaxSpeed = 1000;
        var tune = root.Find("Tune").GetComponent<TuneScreen>();
        tune.fuelControl.curveToControl = CurveToControl.Fuel;
        tune.timingControl.curveToControl = CurveToControl.Timing;
        tune.boostControl.curveToControl = CurveToControl.Boost;
    }
}
