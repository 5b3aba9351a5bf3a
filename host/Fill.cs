// Fills the public references that the Unity scene (or prefab) would have set in the inspector and the
// start did not set by hand (DESIGN.md): a component field gets the object's own or a named child's
// component, else the one instance the start built, else a new blank object named after the field with
// that component; a GameObject field gets the built object of that name, else a new blank one; arrays
// get the length the code indexes; missing art is a blank asset. Only the game's own scripts are filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Fill
{
    static readonly Assembly Game = typeof(UIController).Assembly;

    // Array lengths the code indexes ("Class.field"), or the names of the children the scene put in;
    // a long is a row of empty slots that the game fills at run time.
    static readonly Dictionary<string, object> Arrays = new Dictionary<string, object>
    {
        { "UIController.vehicles", (long)Vehicle.Vehicles.Length }, { "UIController.garageStalls", 6 }, { "UIController.garageStallsSecondary", 6 },
        { "UIController.nextGarageLabels", 1 }, { "UIController.previousGarageLabels", 1 }, { "UIController.stagingIndicators", 5 },
        { "RaceTiming.vehicleContact", 2L }, { "RaceTiming.vehicleContactRear", 2L }, { "RaceTiming.leftLights", 7 }, { "RaceTiming.rightLights", 7 },
        { "UITree.leftStagedLights", 4 }, { "UITree.rightStagedLights", 4 }, { "UITree.leftLights", 5 }, { "UITree.rightLights", 5 },
        { "UITree.leftStagedLightsOn", 4 }, { "UITree.rightStagedLightsOn", 4 }, { "UITree.leftLightsOn", 5 }, { "UITree.rightLightsOn", 5 },
        { "UITree.leftStagedLightsWidget", 4 }, { "UITree.rightStagedLightsWidget", 4 }, { "UITree.leftLightsWidget", 5 }, { "UITree.rightLightsWidget", 5 },
        { "UITree.leftStagedLightsOnWidget", 4 }, { "UITree.rightStagedLightsOnWidget", 4 }, { "UITree.leftLightsOnWidget", 5 }, { "UITree.rightLightsOnWidget", 5 },
        { "DisplayResults.dialIn", 2 }, { "DisplayResults.rt", 2 }, { "DisplayResults.sixty", 2 }, { "DisplayResults.sixSixtyET", 2 },
        { "DisplayResults.sixSixtyMPH", 2 }, { "DisplayResults.quarterET", 2 }, { "DisplayResults.quarterMPH", 2 },
        { "DisplayResults.overUnder", 2 }, { "DisplayResults.runFPS", 2 },
        { "DisplayResults.screens", new[] { "Timeslip", "Winnings", "Vehicle" } },
        { "EventMap.northTags", 4 }, { "EventMap.southTags", 4 }, { "EventMap.eastTags", 4 }, { "EventMap.westTags", 4 },
        { "MobileCarControllerProxy.purge", 2 }, { "ApplyVehicleStyle.zoomieFlames", 2 }, { "ApplyVehicleStyle.sideExitFlames", 2 },
        { "FriendsListScreen.screens", new[] { "Leaderboard", "Friends", "DragIllustrated", "SpeedSociety", "Settings" } },
    };

    // Fields the scene leaves empty: the game sets them at run time and tests them for null.
    static readonly HashSet<string> NoFill = new HashSet<string>
    {
        "RaceTiming.playerCarController", "RaceTiming.aiCarController", "UIController.trackDetails", "UIController.carCameras",
        "RaceSetup.ghostCar", "MultiplayerManager.networkCar", "DynoRoomScreen.vehicle", "CarListScreen.currentVehicle",
        "CarListScreen.currentVehicleReflection", "BodyShop.currentBodyShopVehicle", "BodyShopCarDisplay.currentVehicle",
        "CameraRotate.targetObject", "ApplyVehicleStyle.tempHoodScoop", "ApplyVehicleStyle.tempHoodCowl", "ApplyVehicleStyle.wrapControl",
        "ApplyVehicleStyle.wrapMesh", "MobileCarControllerProxy.chuteDeployer", "MobileCarControllerProxy.clutchDynamics",
        "MobileCarControllerProxy.rollCoalLeft", "MobileCarControllerProxy.rollCoalRight", "MobileCarControllerProxy.rollCoalHood",
        "MobileCarControllerProxy.rollCoalSingleStack", "Replay.recordTarget", "Replay.replayTarget",
    };

    // GameObject fields for the owner's own button or panel, though another screen holds an object of that name.
    static readonly HashSet<string> Own = new HashSet<string> { "DisplayResults.tune", "DynoRoomScreen.graph", "FriendsListScreen.Settings" };

    // GameObject fields that are prefabs the code clones, with the component it reads on each clone.
    static readonly Dictionary<string, Type> Templates = new Dictionary<string, Type>
    {
        { "LeaderboardScreen.leaderboardSummary", typeof(LeaderboardSummary) }, { "LeaderboardScreen.leaderboardScore", typeof(LeaderboardScore) },
        { "UpgradeListHandler.panelPrefab", typeof(DisplayModification) }, { "RaceGroupListHandler.panelPrefab", typeof(RaceGroupDisplay) },
        { "CareerRaceListHandler.panelPrefab", typeof(DisplayRace) }, { "Lobby.raceLineTemplate", typeof(MultiplayerRaceLine) },
        { "FriendsListScreen.friendLine", typeof(FriendLine) }, { "FriendsListScreen.chatBubble", typeof(ChatBubble) },
        { "TuneManagement.tuneLinePrefab", typeof(TuneManagementInstance) }, { "CurveControl.sliderPrefab", typeof(TuningSlider) },
        { "EventMap.raceTagPrefab", typeof(RaceTag) }, { "SlotMachine.itemPrefab", typeof(SlotItem) },
        { "DataLoggerScreen.timerModifier", typeof(ClutchTimerSettings) },
    };

    // Where a blank goes when it sits inside one of the owner's other objects ("Class.field" -> object name).
    static readonly Dictionary<string, string> Under = new Dictionary<string, string>();
    static void Put(string parent, params string[] fields) { foreach (var f in fields) Under["UIController." + f] = parent; }
    static Fill()
    {
        Put("yesNoBox", "yesButton", "noButton", "blockButton", "yesButtonText", "noButtonText", "yesNoBoxLabel");
        Put("waitBox", "cancelButton");
        Put("infoBox", "waitingLabel");
        // The friends panel's Friends tab: the list (friendSlider), the chat (chatPanel) and the loading note.
        foreach (var f in new[] { "friendsPanel", "grid" }) Under["FriendsListScreen." + f] = "Friends/friendSlider";
        foreach (var f in new[] { "chatContent", "sendButton", "conversation" }) Under["FriendsListScreen." + f] = "Friends/chatPanel";
        Under["FriendsListScreen.loadingLabel"] = "Friends/loadingPanel";
        Put("awardWindow", "awardMessage");
        // The race's dashboard on the Play screen.
        Put("Play", "shiftLabel", "launchLabel", "leftTimingBoard", "rightTimingBoard", "aiGear", "aiRPM");
        Put("Play/normalTach", "tachometer", "tireTemp", "gear", "speed");
        Put("Play/proTach", "proRPM", "proSlip", "proPump", "proLockup", "proTireTemp", "proBoost", "proStagingDepth");
        Put("Play/utilityGaugeParent", "utilityGauge", "utilityGaugeValue", "utilityGaugeTitle", "utilityGaugeOutline", "utilityGaugeOutlineNitrous");
        Put("Play/dialLabel", "leftDial", "rightDial");
        Put("Play", "parachuteHandle", "parachuteUI");   // the parachute handle, shown for cars with chutes
        Put("startWarning", "startCountdown");
        // The RaceOver screen's pages (DisplayResults.screens, turned by NextScreen / PreviousScreen).
        foreach (var f in new[] { "dialIn", "rt", "sixty", "sixSixtyET", "sixSixtyMPH", "quarterET", "quarterMPH", "overUnder", "runFPS" })
            foreach (var n in new[] { f + "0", f + "1" }) Under["DisplayResults." + n] = "Timeslip";
        foreach (var f in new[] { "margin", "et1320", "mph1320", "et660", "mph660", "overUnderLabel", "timeStamp", "hideTimes", "hideTimesButton", "myName", "theirName", "myCombo", "theirCombo" })
            Under["DisplayResults." + f] = "Timeslip";
        foreach (var f in new[] { "totalWinnings", "payout", "sponsorBonus", "xpEarned", "spinTokensEarned" }) Under["DisplayResults." + f] = "Winnings";
        foreach (var f in new[] { "engineState", "tiresState", "repairCost", "repairCostGold", "repair" }) Under["DisplayResults." + f] = "Vehicle";
        Under["DisplayResults.sponsorText"] = "sponsorWindow";
        Put("screenFade", "screenFadeLabel");
        Put("messageScreen", "messageLabel");
        Put("topHeader", "cash", "gold", "xp", "rep", "spinBalance", "license", "memberTag");
        Put("notificationHeader", "notificationLabel");
        Put("quitWarning", "quitWarningCost");
        Put("buyGaragePopup", "garageCostLabel");
        Put("Main", "nextGarageLabels0", "previousGarageLabels0");
        // The dealership's stat bars and stats beside the car, its prices below it: the holders that a prestige car hides.
        foreach (var f in new[] { "powerBar", "weightBar", "strengthBar", "gripBar", "weight", "grip", "power", "strength" }) Under["CarListScreen." + f] = "rightHolderNormal";
        foreach (var f in new[] { "costCash", "costGold" }) Under["CarListScreen." + f] = "bottomHolderNormal";
        // The leaderboard screen's lists sit inside the pages it shows and hides.
        Under["LeaderboardScreen.leaderboardsGrid"] = "leaderboardsMain";
        Under["LeaderboardScreen.scoresGrid"] = "scoresMain";
    }

    static List<Component> built;

    // Fills every scene object (or only `root`: a prefab, an added track) and then what the filling created.
    public static void Run(GameObject root = null)
    {
        var roots = root != null ? new[] { root } : EngineHost.AllSceneObjects().Where(g => g.transform.parent == null).ToArray();
        built = roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToList();
        var queue = new Queue<MonoBehaviour>(built.OfType<MonoBehaviour>().Where(m => m.GetType().Assembly == Game));
        var templates = new List<GameObject>();
        while (queue.Count > 0)
        {
            var owner = queue.Dequeue();
            foreach (var f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly || f.DeclaringType.Assembly != Game || NoFill.Contains(f.DeclaringType.Name + "." + f.Name)) continue;
                object v = f.GetValue(owner);
                var t = f.FieldType;
                if (v is Object o ? (bool)o : v != null) continue;
                if (t == typeof(string)) f.SetValue(owner, "");
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (Serialized(t.GetGenericArguments()[0])) f.SetValue(owner, Activator.CreateInstance(t));
                }
                else if (t.IsArray) { if (Serialized(t.GetElementType())) f.SetValue(owner, MakeArray(owner, f, queue)); }
                else if (Templates.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var part))
                {
                    var g = Blank(owner, f.Name);
                    Add(g, part, queue);
                    templates.Add(g);
                    f.SetValue(owner, g);
                }
                else if (typeof(Object).IsAssignableFrom(t)) f.SetValue(owner, Make(owner, f.Name, t, queue, true));
                // The scene wires a script's sliders to its change handler.
                if (f.GetValue(owner) is UISlider slider && slider.onChange.Count == 0 && owner.GetType().GetMethod("ValueChange", Type.EmptyTypes) != null)
                    slider.onChange.Add(new EventDelegate(owner, "ValueChange"));
            }
        }
        foreach (var g in templates) EngineHost.MakeAsset(g);   // filled like the rest, then kept as a prefab
    }

    // Element types Unity keeps in a scene (others, such as object, stay null).
    static bool Serialized(Type e)
    {
        return typeof(Object).IsAssignableFrom(e) || e.IsPrimitive || e.IsEnum || e == typeof(string) || e.IsValueType && e.Namespace == "UnityEngine";
    }

    static Array MakeArray(MonoBehaviour owner, FieldInfo f, Queue<MonoBehaviour> queue)
    {
        var e = f.FieldType.GetElementType();
        Arrays.TryGetValue(f.DeclaringType.Name + "." + f.Name, out object spec);
        if (spec is long slots) return Array.CreateInstance(e, (int)slots);
        var names = spec as string[] ?? Enumerable.Range(0, spec is int n ? n : 0).Select(i => f.Name + i).ToArray();
        var a = Array.CreateInstance(e, names.Length);
        if (typeof(Object).IsAssignableFrom(e))
            for (int i = 0; i < names.Length; i++) a.SetValue(Make(owner, names[i], e, queue, false), i);
        return a;
    }

    static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
    {
        { typeof(Renderer), typeof(MeshRenderer) }, { typeof(Collider), typeof(BoxCollider) }, { typeof(Texture), typeof(Texture2D) },
    };

    // The object a field named `name` of type t refers to.
    static Object Make(MonoBehaviour owner, string name, Type t, Queue<MonoBehaviour> queue, bool share)
    {
        if (Concrete.TryGetValue(t, out var ct)) t = ct;
        if (t == typeof(GameObject))
        {
            var named = built.Select(c => c.gameObject).Distinct().Where(g => string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase)).ToList();
            var own = named.FirstOrDefault(g => Within(g.transform, owner.transform));
            if (own != null || named.Count > 0 && !Own.Contains(owner.GetType().Name + "." + name)) return own ?? named[0];
            return Blank(owner, name);
        }
        if (typeof(Component).IsAssignableFrom(t))
        {
            if (t.IsAbstract) return null;
            if (share && t != typeof(Transform))
            {
                var c = owner.GetComponent(t) ?? owner.transform.Find(name)?.GetComponent(t);
                var all = built.Where(t.IsInstanceOfType).ToList();
                if (c == null && all.Count == 1) c = all[0];
                if (c == null) c = all.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase));
                if (c != null) return c;
            }
            var g = Blank(owner, name);
            return t == typeof(Transform) ? g.transform : Add(g, t, queue);
        }
        if (t == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
        if (t == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
        if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
        var asset = (Object)Activator.CreateInstance(t);
        asset.name = name;
        return asset;
    }

    public static bool Within(Transform t, Transform root) { for (; t != null; t = t.parent) if (t == root) return true; return false; }

    static GameObject Blank(MonoBehaviour owner, string name)
    {
        Transform parent = owner.transform;
        if (Under.TryGetValue(owner.GetType().Name + "." + name, out var p))
            parent = owner.transform.Find(p) ?? parent;
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    static Component Add(GameObject g, Type t, Queue<MonoBehaviour> queue)
    {
        var c = g.GetComponent(t) ?? g.AddComponent(t);
        if (c is ParticleSystem && g.GetComponent<ParticleSystemRenderer>() == null) g.AddComponent<ParticleSystemRenderer>();
        if (c is MonoBehaviour m && t.Assembly == Game) queue.Enqueue(m);
        return c;
    }
}
