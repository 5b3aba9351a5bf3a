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
        ("Upgrade", new[] { typeof(UpgradeListHandler) }), ("Tune", new[] { typeof(TuneScreen) }),
        ("DynoRoom", new[] { typeof(DynoRoomScreen) }), ("MainBodyShop", new Type[0]), ("PaintShop", new Type[0]),
        ("BodyShop", new Type[0]), ("WheelShop", new Type[0]), ("WrapShop", new Type[0]),
        ("BodyShopInvoice", new[] { typeof(BodyShopCarDisplay) }), ("EventMap", new[] { typeof(EventMap) }),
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

    static GameObject Obj(string name, Transform parent, bool active, params Type[] parts)
    {
        var g = new GameObject(name, parts);
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    // The screen object of that name.
    static Transform S(UIController ui, string n) => ui.screens.First(s => s.name == n).transform;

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
        Obj("carCamera", null, true, typeof(Camera), typeof(AudioListener), typeof(CarCameras));   // the race camera
        Obj("track", null, true);   // where the race's cars go (UIController and RaceSetup share it)
        var tab = Obj("Friends", Obj("FriendsList", null, true, typeof(FriendsListScreen)).transform, true).transform;
        Obj("friendSlider", tab, true); Obj("loadingPanel", tab, false);
        Obj("chatConversationPanel", Obj("chatPanel", tab, false).transform, true, typeof(UIDraggablePanel));
        var root = Obj("UI Root", null, true, typeof(UIController)).transform;
        var ui = root.GetComponent<UIController>();
        ui.screens = Screens.Select(s => Obj(s.name, root, false, s.parts)).ToArray();
        Obj("topHeader", root, true); Obj("footer", root, true);
        foreach (var h in Hidden) Obj(h, root, false);
        root.Find("enterCode").gameObject.AddComponent<EnterPINScreen>();
        root.Find("tutorial").gameObject.AddComponent<Tutorial>();
        root.Find("spinScreen").gameObject.AddComponent<SlotMachine>();
        root.Find("manageGarageScreen").gameObject.AddComponent<ManageGarageScreen>().garageScreen = root.Find("manageGarageScreen").gameObject;
        // ShowScreen hides the wrap colour picker's panel: wrapColorPicker.transform.parent.parent.
        var picker = Obj("ColorPicker", Obj("ColorPickerPanel", root, false).transform, true);
        ui.wrapColorPicker = Obj("wrapColorPicker", picker.transform, true, typeof(ColorPickerUnityUI)).GetComponent<ColorPickerUnityUI>();
        // The Race screen's pages (RaceScreen.ShowScreen): test and tune ("Tune", which TestRunNow shows) and
        // the championship groups. The career race list beside them is active in the scene, so its Start
        // registers it the first time the screen shows; GoRacing fills it and hides the pages.
        var race = S(ui, "Race");
        var careerRaces = Obj("careerRaces", race, true, typeof(CareerRaceListHandler), typeof(ItemList));
        var raceGroups = Obj("raceGroups", race, true, typeof(RaceGroupListHandler), typeof(ItemList));
        race.GetComponent<RaceScreen>().pages = new[] { Obj("Tune", race, true), raceGroups };
        // The upgrade list sits inside Upgrade beside the type menu (BackToMain hides only the list). The scene
        // makes it and the race lists recycling carousels with their spacing.
        var upgrades = Obj("list", S(ui, "Upgrade"), false, typeof(ItemList)).GetComponent<ItemList>();
        foreach (var list in new[] { upgrades, careerRaces.GetComponent<ItemList>(), raceGroups.GetComponent<ItemList>() })
        {
            list.recycle = true;
            list.spacing = 300;
        }
        // The results screen's pages: the timeslip, the winnings and the car's wear and repair.
        var over = S(ui, "RaceOver");
        foreach (var page in new[] { "Timeslip", "Winnings", "Vehicle" }) Obj(page, over, false);
        // Race controls: 3D objects the touch holds (MobileCarControllerProxy reads the ray's hit name).
        var play = S(ui, "Play");
        root.Find("tutorial").SetParent(play, false);   // the tutorial's guide belongs to the race screen and goes with it
        foreach (var c in new[] { "Shift", "LaunchControl", "Brake", "Purge" }) Obj(c, play, true, typeof(BoxCollider));
        foreach (var d in new[] { "normalTach", "proTach", "utilityGaugeParent", "dialLabel" }) Obj(d, play, true);   // dashboard parts
        ui.brakeButton = play.Find("Brake").gameObject;
        ui.purgeButton = play.Find("Purge").gameObject;
        ui.launchButton = play.Find("LaunchControl").gameObject;
        // The tree's name on the Play screen; the Host screen's tree choice, a cycle button that tells HostScreen.
        foreach (var t in new[] { "Full", "Pro", "Instant" }) Obj(t.ToLower() + "TreeLabel", play, false, typeof(UILabel)).GetComponent<UILabel>().text = t + " Tree";
        var hostScreen = S(ui, "Host").GetComponent<HostScreen>();
        var tree = Obj("treeTypeButton", hostScreen.transform, true, typeof(UILabel), typeof(CycleButton), typeof(UIButton));
        tree.GetComponent<CycleButton>().options = new[] { "Full Tree", "Pro Tree", "Instant Tree" };
        tree.GetComponent<UIButton>().onClick.Add(new EventDelegate(tree.GetComponent<CycleButton>(), "Cycle"));
        tree.GetComponent<UIButton>().onClick.Add(new EventDelegate(hostScreen, "SetTreeType"));
        Obj("UnibillProxy", null, true, typeof(UnibillProxy));
        BuildBodyShop(root, ui);
        BuildSettings(ui);
        var curveSlider = BuildTuneAndDyno(ui);
        if (requireKey) ui.requireKey = true;   // the start may turn the lock on, never off

        Fill.Run();
        EngineHost.MakeAsset(curveSlider);

        // The code entry's cancel button.
        var pin = root.Find("enterCode").GetComponent<EnterPINScreen>();
        pin.cancelButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(pin, "Cancel"));
        // Values the scene sets in the inspector that the code relies on.
        var slot = root.Find("spinScreen").GetComponent<SlotMachine>();
        slot.verticalMaxSpeed = 1000;
        slot.gamePanel.clipRange = new Vector4(0, slot.startPosition, 600, slot.rowSpacing);   // the reel's window: the row at the arrows
        var tune = root.Find("Tune").GetComponent<TuneScreen>();
        tune.fuelControl.curveToControl = CurveToControl.Fuel;
        tune.timingControl.curveToControl = CurveToControl.Timing;
        tune.boostControl.curveToControl = CurveToControl.Boost;
        tab.parent.GetComponent<FriendsListScreen>().chatBubble.AddComponent<UITexture>();   // the chat bubble prefab is a texture too
        hostScreen.teamFilter.text = "Any Team"; hostScreen.classFilter.text = "Any Class";   // the Host screen's filters start open
        // The track's 3D tree: bulbs (pre-stage, stage, 3 ambers, green, red) whose material RaceTiming swaps.
        var timing = UnityEngine.Object.FindObjectOfType<RaceTiming>();
        foreach (var bulb in timing.leftLights.Concat(timing.rightLights)) bulb.AddComponent<MeshRenderer>();
        // The start line and its beams, a few car lengths ahead of where RaceTiming places the cars (z -75.9).
        timing.startingLine.position = timing.stagedBeam.position = new Vector3(0f, 0f, -60f);
        timing.preStagedBeam.position = new Vector3(0f, 0f, -60.5f);
        // Gauge scales: tyre temperature 0-100, rpm, nitrous bottle (200 psi shows as 50).
        ui.tireTemp.maxValue = 100;
        ui.tachometer.maxValue = 10000;
        ui.utilityGauge.maxValue = 50;
    }

    // The Settings screen's account part (its fields and log in / create account) and toggles (music, sound, graphics
    // quality): a tap saves the option's other value, as the scene's saved-option toggles do, shows it on the checkmark
    // and has UIController.LoadSettings apply it.
    static void BuildSettings(UIController ui)
    {
        var settings = S(ui, "Settings");
        Obj("account", settings, true, typeof(AccountScreen));
        foreach (var (n, key, on, off) in new[] { ("musicToggle", "EnableMusic", 1, 0), ("soundToggle", "EnableSound", 1, 0), ("qualityToggle", "GraphicsQuality", 2, 1) })
        {
            var button = Obj(n, settings, true, typeof(UIButton)).GetComponent<UIButton>();
            var check = Obj("Checkmark", button.transform, DataStore.GetInt(key, on) == on, typeof(UISprite));
            button.onClick.Add(new EventDelegate(() =>
            {
                int value = DataStore.GetInt(key, on) == on ? off : on;
                DataStore.SetInt(key, value);
                check.SetActive(value == on);
                ui.LoadSettings();
            }));
        }
    }

    // The body shop. BodyShop is open from the start (its Start sets Instance before the car display asks
    // for it on opening) and switches the shop's screens; the car display and the invoice sit on
    // BodyShopInvoice, open for the whole visit. The tiles: paint colours, wheels (the wheel number is
    // characters 1-2 of the tile's texture name), wheel colours, bead locks and body mods.
    static void BuildBodyShop(Transform root, UIController ui)
    {
        var shop = Obj("BodyShopController", root, true, typeof(BodyShop)).GetComponent<BodyShop>();
        shop.mainButtons = S(ui, "MainBodyShop").gameObject; shop.paintScreen = S(ui, "PaintShop").gameObject;
        shop.wheelScreen = S(ui, "WheelShop").gameObject; shop.wrapScreen = S(ui, "WrapShop").gameObject; shop.bodyScreen = S(ui, "BodyShop").gameObject;
        var bill = S(ui, "BodyShopInvoice");
        shop.invoice = Obj("invoice", bill, false);
        shop.invoiceFree = Obj("invoiceFree", bill, false);
        shop.invoiceLabel = Obj("invoiceLabel", shop.invoice.transform, true, typeof(UILabel)).GetComponent<UILabel>();
        shop.cost = Obj("cost", shop.invoice.transform, true, typeof(UILabel)).GetComponent<UILabel>();
        ui.colorPicker = Obj("colorPicker", S(ui, "PaintShop"), false, typeof(ColorPickerUnityUI));
        shop.carColorPicker = ui.colorPicker.GetComponent<ColorPickerUnityUI>();
        var colors = new[] { ("Red", Color.red), ("Green", Color.green), ("Yellow", Color.yellow), ("Black", Color.black), ("White", Color.white) };
        foreach (var (n, c) in colors.Append(("Custom", Color.white)))
            Obj(n, S(ui, "PaintShop"), true, typeof(UISprite), typeof(ChangeCarColor)).GetComponent<UISprite>().color = c;
        shop.wheelTiles = Obj("wheelTiles", S(ui, "WheelShop"), false);
        for (int i = 1; i <= 14; i++)
            Obj("Texture", Obj("Wheels" + i.ToString("00"), shop.wheelTiles.transform, true, typeof(TryWheels)).transform, true, typeof(UITexture))
                .GetComponent<UITexture>().mainTexture = new Texture2D(2, 2) { name = "W" + i.ToString("00") };
        shop.wheelColorTiles = Obj("wheelColorTiles", S(ui, "WheelShop"), false);
        shop.beadLockTiles = Obj("beadLockTiles", S(ui, "WheelShop"), false);
        foreach (var (n, c) in colors.Prepend(("None", Color.white)))
        {
            Obj("Texture", Obj(n, shop.wheelColorTiles.transform, true, typeof(TryWheelColor)).transform, true, typeof(UITexture)).GetComponent<UITexture>().color = c;
            Obj(n, shop.beadLockTiles.transform, true, typeof(UITexture), typeof(TryBeadLock)).GetComponent<UITexture>().color = c;
            shop.wheelColorTiles.transform.Find(n).GetComponent<TryWheelColor>().isNone = shop.beadLockTiles.transform.Find(n).GetComponent<TryBeadLock>().isNone = n == "None";
        }
        var body = S(ui, "BodyShop");
        foreach (var h in new[] { "Cowl", "Scoop", "Stock" })
        {
            var mod = Obj(h + "Hood", body, true, typeof(TryBodyMod)).GetComponent<TryBodyMod>();
            mod.isHood = true; mod.hoodName = h;
        }
        foreach (var e in new[] { "Zoomies", "SideExit", "NoExhaust" })
        {
            var mod = Obj(e, body, true, typeof(TryBodyMod)).GetComponent<TryBodyMod>();
            mod.isExhaust = true; mod.zoomies = e == "Zoomies"; mod.sideExit = e == "SideExit"; mod.clearExhaust = e == "NoExhaust";
        }
    }

    // The Tune screen's pages (a page per name the code tests) with their sliders, each with its inspector
    // range and +/- buttons. ShowBlock toggles a block's siblings, so each adjustable part's block sits in a
    // group with only the sliders it covers. The saved-tunes list is a page too. Returns the curves' slider
    // prefab, to be made an asset once filled. DynoRoomScreen's room (the 3D dyno cell the car is put in,
    // hidden when the results show) is its own object.
    static GameObject BuildTuneAndDyno(UIController ui)
    {
        var tune = S(ui, "Tune").GetComponent<TuneScreen>();
        var dyno = S(ui, "DynoRoom").GetComponent<DynoRoomScreen>();
        dyno.dynoRoom = Obj("room", dyno.transform, false);
        foreach (var (panel, labels) in new[] { ("results", new[] { "maxHP", "maxTQ", "avgHP", "avgTQ", "runsLeft" }), ("buyRunsScreen", new[] { "option1Cost", "option2Cost", "option3Cost" }) })
        {
            var p = Obj(panel, dyno.transform, false).transform;
            foreach (var n in labels) Obj(n, p, true, typeof(UILabel));
        }
        GameObject Page(string n) => Obj(n, tune.transform, false);
        GameObject Group(GameObject page, string n, string block) { var g = Obj(n, page.transform, true); Obj(block, g.transform, true); return g; }
        GameObject Slider(GameObject parent, string n, float min, float max, float step, string format = "0.00")
        {
            var s = Obj(n, parent?.transform, true, typeof(TuningSlider)).GetComponent<TuningSlider>();
            s.minRatio = min; s.maxRatio = max; s.step = step; s.labelFormat = format;
            foreach (var b in new[] { "Increase", "Decrease" })
                Obj(b, s.transform, true, typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(s, b));
            return s.gameObject;
        }
        var drivetrain = Page("Drivetrain");
        var gears = Group(drivetrain, "transmission", "transmissionBlock");
        foreach (var n in new[] { "firstRatio", "secondRatio", "thirdRatio", "fourthRatio", "fifthRatio", "sixthRatio", "rearRatio" })
            Slider(gears, n, 0.01f, 6.5f, 0.01f);
        var launch = Page("Launch");
        var computer = Group(launch, "computer", "launchBlock");
        foreach (var n in new[] { "launchRPM", "revLimiter", "shiftLight" }) Slider(computer, n, 0f, 10000f, 100f, "0");
        Slider(computer, "delayBox", 0f, 1f, 0.01f);
        var suspension = Page("Suspension");
        var shocks = Group(suspension, "shocks", "suspensionBlock");
        Slider(shocks, "rearRebound", 0f, 10f, 0.1f); Slider(shocks, "rearCompression", 0f, 10f, 0.1f);
        Slider(shocks, "rearTravel", 0f, 1f, 0.01f); Slider(shocks, "rearStiffness", 0f, 40f, 0.5f);
        Slider(suspension, "tirePSI", 0f, 40f, 0.5f); Slider(suspension, "wheelieBarHeight", 0f, 6f, 0.1f);
        var timing = Page("Timing");
        var curveSlider = Slider(null, "tuningSlider", 0f, 1f, 0.01f);
        void Curve(GameObject page, string n) { Obj(n, page.transform, true, typeof(CurveControl)).GetComponent<CurveControl>().sliderPrefab = curveSlider; }
        Curve(timing, "timingControl"); Obj("timingBlock", timing.transform, true); Slider(timing, "ignitionTiming", 0f, 40f, 1f);
        var fuel = Page("Fuel Rate");
        Curve(fuel, "fuelControl"); Obj("fuelBlock", fuel.transform, true); Slider(fuel, "fuelRate", 0f, 100f, 1f);
        var boost = Page("Boost Control");
        Curve(boost, "boostControl");
        Obj("boostControllerBlock", boost.transform, true); Obj("boostControllerBlockNoPowerAdder", boost.transform, true);
        Obj("Saved Tunes", tune.transform, false, typeof(TuneManagement));
        var street = new[] { "Drivetrain", "Launch", "Suspension", "Timing", "Fuel Rate", "Boost Control", "Saved Tunes" }.Select(n => tune.transform.Find(n).gameObject).ToArray();
        tune.streetPages = tune.dieselPages = tune.outlawPages = tune.prestigePages = street;
        tune.topFuelPages = street.Concat(new[] { Page("Clutch Setup"), Page("Data Log") }).ToArray();
        // The data logger (Funny Car / Top Fuel): the run's graph in its holder, shown first; the clutch page (its graph,
        // the timers and the timer editor: a lockup 0-1 at a time in seconds from the launch) hidden until asked for.
        var logger = S(ui, "DataLogger").GetComponent<DataLoggerScreen>();
        logger.slipGraphHolder = Obj("slipGraphHolder", logger.transform, true);
        logger.graph = Obj("graph", logger.slipGraphHolder.transform, true, typeof(WMG_Axis_Graph)).GetComponent<WMG_Axis_Graph>();
        logger.noData = Obj("noData", logger.transform, false);
        logger.clutchGraphHolder = Obj("clutchGraphHolder", logger.transform, false);
        logger.clutchSetupGraph = Obj("clutchSetupGraph", logger.clutchGraphHolder.transform, true, typeof(WMG_Axis_Graph)).GetComponent<WMG_Axis_Graph>();
        logger.clutchTuning = Obj("clutchTuning", logger.transform, false);
        logger.timersPanel = Obj("timersPanel", logger.clutchTuning.transform, true);
        logger.changeTimer = Obj("changeTimer", logger.clutchTuning.transform, false);
        logger.changeTimerLockup = Slider(logger.changeTimer, "changeTimerLockup", 0f, 1f, 0.01f).GetComponent<TuningSlider>();
        logger.changeTimerTiming = Slider(logger.changeTimer, "changeTimerTiming", 0f, 5f, 0.05f).GetComponent<TuningSlider>();
        tune.buttons = new GameObject[0];
        return curveSlider;
    }
}
