/*
 * Runs the menus, garage and in-race dashboard as a single scene controller whose Start publishes
 * it through the static Instance and subscribes to RaceTiming's race-complete event. Screens are
 * GameObjects in the screens array, switched by name through the ShowScreen overloads. Those
 * overloads hide the others, set the header, footer, background and logo, and raise a full-opacity
 * fade that Update then fades out once screenLoaded is set. Vehicle purchases set a flag and a
 * target frame that Update polls, so the fade and its loading text are on screen before the
 * purchase and garage rebuild run. Most persistent state lives in the static GameState and
 * DataStore, and dashboard setters send each value to either the pro labels or the normal gauges
 * depending on proDashboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon.Chat;
using EnergyBarToolkit;

public class UIController : MonoBehaviour
{
    // AMAZON
    public bool amazonAdLogging = false;
    public bool amazonAdTesting = false;
    public string amazonAppKey = string.Empty;

    /// <summary>
    /// Read only in Start, where it is compared with AdProvider.Unity together with the DataStore
    /// flag "EnableVideoAds".
    /// </summary>
    public AdProvider adProvider;

    public bool requireKey;
    public bool EnableVIP;
    public bool EnableIncentivizedVideo;
    /// <summary>
    /// Index of the selected in-race view, cycled 0 through 6 by ChangeView and saved as "Camera".
    /// It starts at 0 on each launch; only ChangeView writes it.
    /// </summary>
    private int currentCamera;
    /// <summary>
    /// Screen roots looked up by GameObject name. ShowScreen(string) matches the name exactly,
    /// while ShowScreenSimple, HideScreen and IsScreenActive compare upper-cased names.
    /// </summary>
    public GameObject[] screens;
    public RaceTiming timing;
    public bool isAmazon;
    public AudioListener mainAudioListener;
    public AudioSource backgroundMusic;
    public SetCustomColor customColorPicker;
    public GameObject enterCode;

    public string vehicleResourceName;
    public int vehicleIndex = 0;
    public bool rotateToDefault;
    public ColorPickerUnityUI wrapColorPicker;
    public ColorPickerUnityUI vehicleColorPicker;
    public GameObject notificationHeader;
    public UILabel notificationLabel;
    public GameObject header;
    public GameObject topHeader;
    public GameObject background;
    public GameObject track;
    public GameObject trackDetails;
    public GameObject carCamera;
    public Transform cameraStart;
    public Camera uiCamera;
    public Transform carCameras;
    public GameObject[] vehicles;
    public GameObject turnTable;
    public GameObject raceUI;
    public GameObject homeUI;
    public GameObject enterDialIn;
    public GameObject loadingScreen;
    public GameObject pauseScreen;
    public GameObject pauseButton;
    public GameObject messageScreen;
    public GameObject buyGoldPopUp;
    public GameObject brakeButton;
    public GameObject quitWarning;
    public GameObject quitButton;
    public GameObject comingSoon;
    public GameObject rightAnchor;
    public GameObject leftAnchor;
    public GameObject leaderboardButton;
    public GameObject yesNoBox;
    public UIButton yesButton;
    public UIButton noButton;
    public UILabel yesButtonText;
    public UILabel noButtonText;
    public UILabel yesNoBoxLabel;
    public UIButton blockButton;
    public GameObject waitBox;
    public UIButton cancelButton;
    public FriendsListScreen friendsListScreen;
    public HostScreen hostScreen;

    public UITexture tractionControl;
    public UITexture[] spinLights;
    public UITexture shiftLight;
    public UILabel quitWarningCost;
    public UILabel messageLabel;
    public UILabel engineState;
    public UILabel tiresState;
    public UILabel repairCost;
    public UILabel repairCostGold;
    public UILabel waitingLabel;
    public GameObject repairSection;
    public GameObject colorPicker;
    public RaceSetup raceSetup;
    public GameObject blownEngine;
    public DataLoggerScreen dataLogger;
    /// <summary>
    /// Set by ShowWaitBox. Update shows the wait box's cancel button once more than 20 seconds of
    /// Time.time have passed since this value.
    /// </summary>
    public float waitBoxShownTime = 0f;

    public GameObject infoBox;
    public GameObject twistedAd;
    public GameObject sun;
    public UILabel winLossRecord;
    public UILabel winStreak;
    public UILabel streakStatus;
    public GameObject sessionRecord;
    public GameObject signInPrompt;
    public GameObject streakData;
    public UILabel dailyRacesStatus;
    public GameObject cameraOil;
    public GameObject buyAgainButton;
    public GameObject memberPrompt;
    public GameObject logo;
    public GameObject footer;
    /// <summary>
    /// Makes OnEnable open the territory picker at most once for this component instance, even if
    /// it is disabled and enabled again.
    /// </summary>
    public bool showedTerritoryPicker = false;

    public GameObject trackTune;

    public GameObject manageGarageScreen;

    /// <summary>
    /// Set by ShowBlownEngine and cleared by StartRace. While it is true, Update blinks the
    /// blownEngine object.
    /// </summary>
    private bool engineBlown = false;
    public UILabel garageCostLabel;
    public GameObject buyGaragePopup;

    public GameObject dialLabel;

    public UILabel leftDial;
    public UILabel rightDial;

    public UILabel rightTimingBoard;
    public UILabel leftTimingBoard;

    public Material leftWinLightMaterial;
    public Material rightWinLightMaterial;

    public Vector3 cameraIn;
    public Vector3 cameraOut;
    Vector3 cameraTarget;

    public CameraRotate garageCamera;
    public bool onDyno;
    public RaceScreen raceScreen;
    public DynoRoomScreen dynoScreen;
    public CloudManager cloudManager;

    public bool wantedLeaderboard = false;
    public GameObject inviteFriends;
    public Replay replayManager;
    public Replay replayManagerReplay;
    /// <summary>
    /// Decayed toward zero in Update by a Lerp whose factor is Time.deltaTime times
    /// cameraShakeDuration; decay stops once the value is 0.01 or below.
    /// </summary>
    public float cameraShakeTargetMagnitude = 0f;
    public Vector3 cameraShakeBasePosition;

    public UILabel gear;
    public UILabel speed;
    public UILabel cash;
    public UILabel gold;
    public UILabel rep;
    public UILabel spinBalance;
    public UILabel aiGear;
    public UILabel aiRPM;
    public GameObject tutorial;

    public CircularGauage tachometer;

    public CircularGauage utilityGauge;
    public GameObject utilityGaugeParent;
    public CircularGauage tireTemp;

    public GameObject shiftLightOn;
    public GameObject shiftLightOff;
    public UILabel shiftLabel;

    public UISlider vehiclePower;
    public UISlider vehicleGrip;
    public UISlider vehicleWeight;
    public UISlider vehicleStrength;

    public GameObject purgeButton;

    public GameObject startWarning;
    public UILabel startCountdown;
    public GameObject playerDQ;
    public Transform parachuteHandle;
    public GameObject parachuteUI;
    public GameObject launchButton;
    public bool DeployedChutes;

    public GameObject bodyShop, paintShop;
    public UILabel vehicleCostCash;
    public UILabel vehicleCostGold;
    public GameObject activateVehicle, vehicleActive, purchaseVehicle;

    public bool autoRotate = true;
    public GameObject[] activeVehicles = new GameObject[2];

    /// <summary>
    /// Garage instances built by LoadVehicles for the current page of up to six owned vehicles.
    /// GetGarageVehicle and FocusVehicle search this list by the VehicleData key, so vehicles on
    /// other pages are not found.
    /// </summary>
    public List<GameObject> currentGarageVehicles = new List<GameObject>();

    public bool inGarage;
    public GameObject noCar;
    public GameObject tutorialNag;
    public GameObject buyMembership;
    public GameObject wrapShopButton;
    public GameObject wrapShop;
    /// <summary>
    /// Name of the last window shown through the full ShowScreen overload, recorded after that
    /// window is activated.
    /// </summary>
    public string previousScreen = "Main";

    public DisplayResults displayResultsScript;

    public CareerRaceListHandler careerRaceList;

    /// <summary>
    /// Assigned in Start rather than Awake, so a component that reads Instance before this Start
    /// has run sees null.
    /// </summary>
    public static UIController Instance;
    /// <summary>
    /// Mouse positions recorded by Update on button down and button up. CalculateMove subtracts the
    /// up position from the down position to get the drag vector.
    /// </summary>
    private Vector2 touchDown = new Vector2();
    private Vector2 touchUp = new Vector2();

    public float cameraShakeMagnitude = 0.21f;
    public float cameraShakeDuration = 2f; //Higher is faster
    public float raceOverDelay = 3.0f;
    public int swipeThreshold = 100;

    /// <summary>
    /// FIFO queue of award texts. ShowAward removes and displays index 0, and CloseAward moves on
    /// to the next entry.
    /// </summary>
    public List<string> awards = new List<string>();

    public GameObject garage;
    bool fadingOut;
    bool fadingIn;
    /// <summary>
    /// One-shot trigger. Update consumes it on the next frame, resets it, and starts the fade-in
    /// from alpha 1.
    /// </summary>
    public bool screenLoaded;
    public UIPanel screenFade;
    public UILabel screenFadeLabel;
    public Transform[] garageStalls;
    public Transform[] garageStallsSecondary;
    /// <summary>
    /// Chosen in LoadVehicles: garageStalls for the first page of six and garageStallsSecondary for
    /// any later page. It is indexed from 0 for each vehicle on the page, so each array needs as
    /// many stalls as vehicles placed, up to six.
    /// </summary>
    Transform[] garageStallsActive;
    /// <summary>
    /// Deferred purchase flags. BuyVehicleWithGold or BuyVehicleWithCash arms one of them with
    /// buyVehicleTargetFrame set two frames ahead, and Update clears it and calls BuyVehicle when
    /// that frame arrives.
    /// </summary>
    bool buyVehicleWithGold;
    bool buyVehicleWithCash;
    int buyVehicleTargetFrame;
    /// <summary>
    /// Remembers which currency the interrupted purchase used, so PurchaseNewGarage can resume it
    /// after buying a garage.
    /// </summary>
    bool buyVehicleShouldUseGold;
    public UILabel[] nextGarageLabels;
    public UILabel[] previousGarageLabels;

    public UILabel proRPM;
    public UILabel proSlip;
    public UILabel proPump;
    public UILabel proLockup;
    public UILabel proTireTemp;
    public UILabel proBoost;
    public UILabel proStagingDepth;
    public bool proDashboard;
    public GameObject proTach;
    public GameObject normalTach;
    public GameObject normalDashLabels;
    public GameObject dieselDashLabels;
    public UILabel launchLabel;
    public UITexture[] stagingIndicators;
    public RaceInfoScreen raceInfoScreen;
    public UILabel license;
    public UILabel xp;
    public Lobby multiplayerLobby;
    public UITexture pedal;
    public const string BUY_CAR = "You need to buy a car first. \r\n\r\nVisit the dealership!";
    /// <summary>
    /// Captured once in Start before LoadSettings can call Screen.SetResolution. LoadSettings
    /// compares against it to decide whether to halve or restore the resolution.
    /// </summary>
    public UnityEngine.Vector2 OriginalResolution;

    public Cubemap matteCubeMap;
    public Cubemap normalCubeMap;
    public Cubemap chromeCubeMap;
    public GameObject spinScreen;
    public UITexture memberTag;
    public UITexture flash;
    public GameObject awardWindow;
    public UILabel awardMessage;
    public AudioSource wheelStopped;
    public AudioSource win1;
    public AudioSource lose;
    public AudioSource antiLag;

    public Color homeTerritoryColor;
    public Color firstOtherTerritoryColor;
    public Color secondOtherTerritoryColor;
    public Color rivalTerritoryColor;
    public GameObject territoryPicker;
    public float sunIntensityOutside = 1.2f;
    public float sunIntensityInside = 0.3f;
    public float ambientLightInside = 0.8f;
    public float ambientLightOutside = 0.8f;

    public string testBalanceData;

    public bool showRaceMapHint = false;
    public bool showSpinOnAwardsDone = false;

    public string currentVehicleKey = string.Empty;

    public float cameraMoveDamping = 1.0f;

    /// <summary>
    /// Ambient lighting captured in Start, before any track changes it. RevertAmbientToStock writes
    /// these four values back.
    /// </summary>
    public Color skyColor;
    public Color horizonColor;
    public Color groundColor;
    public float ambientIntensity;

    public FilledRendererUGUI perfectShift;
    public FilledRendererUGUI warningShift;

    public FilledRendererUGUI redline;
    public FilledRendererUGUI yellowLine;

    public UILabel utilityGaugeValue;
    public UILabel utilityGaugeTitle;
    public UITexture utilityGaugeOutline;
    public UITexture utilityGaugeOutlineNitrous;
    public UITexture rpmIndicator;
    public GameObject burnoutTip_Street;
    public GameObject burnoutCompleteTip_Street;
    public GameObject stageTip_Street;
    public GameObject fullyStagedTip_Street;
    public GameObject launchTip_Street;
    public GameObject shiftTip_Street;
    public GameObject tireTempTip_Street;
    public GameObject stageTip_FunnyCar;
    public GameObject launchTip_FunnyCar;
    public GameObject launchTip_FunnyCarArrow;
    public GameObject stageTip_ProMod;
    public GameObject exclamation;

    public GameObject garagePointer;
    public GameObject racePointer;

    public bool enableRPMFlash = false;
    /// <summary>
    /// Filled lazily by SetRPM when equal to 0. They keep the first vehicle's values until
    /// something sets them back to 0.
    /// </summary>
    public float peakRPMCache = 0f;
    public float maxRPMCache = 0f;
    /// <summary>
    /// Set to 1 to ask Update to call ReloadGarage on the next frame. ReloadGarage sets it back to
    /// 0 before doing its work.
    /// </summary>
    private int reloadGarage;

    /// <summary>
    /// Every tip object referenced here must be assigned, since each one is deactivated without a
    /// null check.
    /// </summary>
    public void HideAllTips()
    {
        burnoutTip_Street.SetActive(false);
        burnoutCompleteTip_Street.SetActive(false);
        stageTip_Street.SetActive(false);
        fullyStagedTip_Street.SetActive(false);
        launchTip_Street.SetActive(false);
        shiftTip_Street.SetActive(false);
        tireTempTip_Street.SetActive(false);

        stageTip_ProMod.SetActive(false);

        stageTip_FunnyCar.SetActive(false);
        launchTip_FunnyCar.SetActive(false);
        launchTip_FunnyCarArrow.SetActive(false);
    }

    public void HidePointers()
    {
        garagePointer.SetActive(false);
        racePointer.SetActive(false);
    }

    /// <summary>
    /// Calls the cloud manager's restore for balance data and then misc data, passing null to each.
    /// </summary>
    public void SerializeData()
    {
        cloudManager.RestoreBalanceData(null);
        cloudManager.RestoreMiscData(null);
    }

    public void SubmitBalanceData()
    {
        // Nothing is sent when not logged in. Otherwise balance data is submitted before misc
        // data.
        if (GameState.LoggedIn)
        {
            cloudManager.SubmitBalanceData();
            cloudManager.SubmitMiscData();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Flags the garage camera as having just switched garages before the first garage load
        // below.
        garageCamera.switchedGarages = true;

        // Must be taken before LoadSettings runs, because LoadSettings may change the resolution
        // and then measures against this value.
        OriginalResolution = new UnityEngine.Vector2(Screen.width, Screen.height);

        if (adProvider == AdProvider.Unity && DataStore.GetInt("EnableVideoAds", 1) == 1)
        {

        }

        // Keeps the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // HandleRaceComplete fills in the results and timing boards, then schedules ShowResults.
        timing.RaceComplete += HandleRaceComplete;

        // Instance has to be set before ShowScreen, because ShowScreen writes Instance.autoRotate
        // and would throw on a null Instance.
        Instance = this;
        ShowScreen("Main");

        background.SetActive(false);

        // Builds the garage page that contains the current vehicle, or the first page when there
        // is none.
        LoadVehicles();

        if (!GameState.isIOS && GameState.isAmazon)
        {

        }

        HideMessage();

        Instance.RefreshBalances();

        // When a key is required and the DataStore value "BUL" is not 1, the code entry is opened
        // and the PIN screen is told to lock the game.
        if (requireKey)
        {
            if (DataStore.GetInt("BUL", 0) != 1)
            {
                EnterCode();
                EnterPINScreen.Instance.GameLocked();
            }
        }

        // Starts the camera target at the garage camera's current local position. ShowScreen later
        // sets it to cameraIn for non-Main screens.
        cameraTarget = garageCamera.transform.localPosition;

        friendsListScreen.CloseImmediate();

            // Connects to multiplayer on every launch, whatever screen follows.
            MultiplayerManager.Instance.Connect();

        Application.targetFrameRate = 60;

        // Applies the music, sound and resolution settings. It relies on OriginalResolution having
        // been captured above.
        LoadSettings();

        // Snapshot of the scene's stock ambient lighting, which HideTrack restores through
        // RevertAmbientToStock after a race.
        skyColor = RenderSettings.ambientSkyColor;
        groundColor = RenderSettings.ambientGroundColor;
        horizonColor = RenderSettings.ambientEquatorColor;
        ambientIntensity = RenderSettings.ambientIntensity;

        HidePointers();

        // Runs last, so a VIP-expired yes/no box appears on top of the Main screen that was just
        // shown.
        CheckVIP();
    }

    public void OnlineEvents()
    {
            EventDelegate shopDelegate = new EventDelegate();

            // On yes, opens the Multiplayer screen with hide-all, top header, background, no
            // footer, no logo, no back button and a fade, then closes the box.
            shopDelegate.Set(this, () =>
            {
                ShowScreen("Multiplayer", true, false, true, true, false, false, true);
                HideYesNoBox();
            });

            EventDelegate noDelegate = new EventDelegate();
            noDelegate.Set(this, () =>
            {
                HideYesNoBox();
            });

            ShowYesNoBox("Yes!", "No Thanks", shopDelegate, noDelegate, null, "Daily online events coming soon!\r\n\r\nWant to play Multiplayer?");
    }

    public void CheckVIP()
    {
        Debug.Log("Checking VIP");
        // VIPExpiration holds DateTime ticks. Expired means positive and earlier than now; it is
        // then set to -1 so later checks fail the positive test and the renewal prompt is not
        // raised again.
        if (GameState.VIPExpiration < System.DateTime.Now.Ticks && GameState.VIPExpiration > 0)
        {
            GameState.IsMember = false;
            GameState.MemberLevel = MemberLevel.None;
            GameState.VIPExpiration = -1;
            RefreshBalances();

            EventDelegate renewDelegate = new EventDelegate();

            renewDelegate.Set(this, () =>
            {
                VIPRenew();
            });

            EventDelegate noDelegate = new EventDelegate();
            noDelegate.Set(this, () =>
            {
                VIPNoThanks();
            });

            ShowYesNoBox("Renew!", "No Thanks", renewDelegate, noDelegate, null, "Your VIP pass is expired! Renew now?");
        }
        else if (GameState.VIPExpiration > 0)
        {
            // A tick is 100 ns, so a remaining difference of 50,000,000 ticks is logged as 5
            // seconds.
            Debug.Log(new System.TimeSpan(GameState.VIPExpiration - System.DateTime.Now.Ticks).TotalSeconds + " seconds left in VIP.");
        }
    }

    /// <summary>
    /// Starts a store purchase of the VIP membership and closes the box right away, without waiting
    /// for the purchase result.
    /// </summary>
    public void VIPRenew()
    {
        UnibillProxy.Instance.PurchaseItem("com.rendavo.proseries.vipmembership");
        HideYesNoBox();
    }

    public void VIPNoThanks()
    {
        HideYesNoBox();
    }

    public void SetPerfectShiftZone(float rpm)
    {
    }

    public void PartsWear()
    {
        // Debug helper. It adds 15 runs to the current vehicle's wear and saves it, then logs
        // engine figures of a separate new PartsDegredation for each run count from 0 to MaxRuns
        // inclusive.
        PartsDegredation wear = new PartsDegredation();

        for (int i = 0; i < 15; i++)
        {
            GameState.CurrentVehicle.PartsWear.AddRun();
        }

        GameState.CurrentVehicle.SavePartsWear();

        for (int i = 0; i <= wear.Engine.MaxRuns; i++)
        {
            wear.Engine.Runs = i;
            Debug.Log(wear.Engine.Runs);
            Debug.Log(wear.Engine.Condition);
            Debug.Log(wear.Engine.DegradationLevel);
            Debug.Log(wear.EngineCost);
            Debug.Log("------------------------");
        }
    }

    /// <summary>
    /// Logs power at 250 rpm steps from 500 to 10250 rpm, which is 40 samples.
    /// </summary>
    public void DumpPower()
    {
        PowerCalculation pc = GameState.CurrentVehicle.PowerCalculation;
        for (int i = 500; i < 10500; i += 250)
        {
            Debug.Log("HP @ " + i + " : " + pc.GetPower(i));
        }
    }

    /// <summary>
    /// Plays the win or lose sound and shows the white overlay at full opacity. Update then lowers
    /// its alpha by 2 per second, so it is gone after about half a second.
    /// </summary>
    public void Flash(bool win = true)
    {
        if (win) {
            wheelStopped.Play();
        } else {
            lose.Play();
        }

        flash.color = new Color(1f, 1f, 1f, 1f);
        flash.gameObject.SetActive(true);

    }

    /// <summary>
    /// Serializes the career data for four categories in turn, then the misc and balance data, into
    /// local strings.
    /// </summary>
    public void DumpData()
    {
        string ps = DataStore.SerializeCareerData("Street");
        ps = DataStore.SerializeCareerData("ProMod");
        ps = DataStore.SerializeCareerData("FunnyCar");
        ps = DataStore.SerializeCareerData("TopFuel");

        string miscData = DataStore.SerializeMiscData();

        string balance = DataStore.SerializeBalanceData();
    }

    public void ShowProDash()
    {
        proTach.SetActive(true);
        normalTach.SetActive(false);
        proDashboard = true;
    }

    /// <summary>
    /// Diesel vehicles get the diesel label set and every other vehicle, or no vehicle at all, gets
    /// the normal label set.
    /// </summary>
    public void ShowNormalDash()
    {
        proDashboard = false;
        proTach.SetActive(false);
        normalTach.SetActive(true);

        if (GameState.CurrentVehicle != null && GameState.CurrentVehicle.category == VehicleCategory.Diesel)
        {
            normalDashLabels.SetActive(false);
            dieselDashLabels.SetActive(true);
        }
        else
        {
            normalDashLabels.SetActive(true);
            dieselDashLabels.SetActive(false);
        }
    }

    /// <summary>
    /// With the pro dashboard only the text label changes. Otherwise the tachometer moves and the
    /// peak and max rpm are cached on the first call.
    /// </summary>
    public void SetRPM(int rpm)
    {
        if (proDashboard)
        {
            proRPM.text = rpm.ToString();
        }
        else
        {
            tachometer.SetValue(rpm);

            if (peakRPMCache == 0f)
            {
                peakRPMCache = GameState.CurrentVehicle.PowerCalculation.GetPeakRPM();
            }

            if (maxRPMCache == 0f)
            {
                maxRPMCache = GameState.CurrentVehicle.MaxRevs();
            }

            // The indicator lights fully only when the flash is enabled and rpm exceeds the cached
            // maximum; for example, with max revs of 8000, 8100 rpm lights it and 8000 does not.
            // Otherwise it stays at 0.05 alpha.
            if (rpm > maxRPMCache && enableRPMFlash)
            {
                rpmIndicator.alpha = 1f;
            }
            else
            {
                rpmIndicator.alpha = 0.05f;
            }
        }
    }

    public void SetStagingDepth(float depth)
    {
        // Every indicator is reset to green on each call, so the bands below only need to paint
        // red and white; needs at least five indicators.
        foreach (UITexture indicator in stagingIndicators)
        {
            indicator.color = Color.green;
        }

        // Applies only on the pro dashboard, and only once the player's lane is at or past
        // PRESTAGED in RunStage's ordering.
        if (proDashboard && RaceTiming.Instance.runStage[RaceTiming.Instance.playerLaneIndex] >= RunStage.PRESTAGED)
        {
            // Bands are 1.4 units wide from -5.6 up to -1.4, then (-1.4, -1.0] and (-1.0, 0]. For
            // example, -3.0 falls in (-4.2, -2.8]: indicators 0 and 1 turn red, 2 turns white and
            // 3 and 4 stay green. A depth above 0 leaves all of them green.
            if (depth <= -5.6f)
            {
                stagingIndicators[0].color = Color.white;
            }

            if (depth > -5.6f && depth <= -4.2)
            {
                stagingIndicators[0].color = Color.red;
                stagingIndicators[1].color = Color.white;
            }

            if (depth > -4.2f && depth <= -2.8)
            {
                stagingIndicators[0].color = Color.red;
                stagingIndicators[1].color = Color.red;
                stagingIndicators[2].color = Color.white;
            }

            if (depth > -2.8f && depth <= -1.4)
            {
                stagingIndicators[0].color = Color.red;
                stagingIndicators[1].color = Color.red;
                stagingIndicators[2].color = Color.red;
                stagingIndicators[3].color = Color.white;
            }

            if (depth > -1.4f && depth <= -1.0)
            {
                stagingIndicators[0].color = Color.red;
                stagingIndicators[1].color = Color.red;
                stagingIndicators[2].color = Color.red;
                stagingIndicators[3].color = Color.red;
                stagingIndicators[4].color = Color.white;
            }

            if (depth > -1f && depth <= 0f)
            {
                stagingIndicators[0].color = Color.red;
                stagingIndicators[1].color = Color.red;
                stagingIndicators[2].color = Color.red;
                stagingIndicators[3].color = Color.red;
                stagingIndicators[4].color = Color.red;
            }

            // One decimal plus an inch mark, so -3.04 is shown as -3.0".
            proStagingDepth.text = depth.ToString("0.0") + "\"";
        }
    }

    public void SetTireTemp(float temp)
    {
        if (proDashboard)
        {
            // The pro label shows temp times 2 plus 100, so 40 reads 180.0. The gauge receives the
            // raw value in both modes.
            proTireTemp.text = (temp * 2 + 100f).ToString("0.0");
            tireTemp.SetValue(temp);
        }
        else
        {
            tireTemp.SetValue(temp);
        }
    }

    /// <summary>
    /// Only the pro label changes; the normal dashboard has no lockup display here.
    /// </summary>
    public void SetLockup(float value)
    {
        if (proDashboard)
        {
            proLockup.text = value.ToString() + "%";
        }
    }

    public void SetBoost(float value)
    {
        if (proDashboard)
        {
            proBoost.text = value.ToString("0.0");
        }
        else
        {
            // Mathf.RoundToInt rounds halves to even, so 12.5 shows as 12 and 13.5 as 14.
            utilityGaugeValue.text = Mathf.RoundToInt(value).ToString();
            utilityGauge.SetValue(value);
        }
    }

    public void SetSpin(float value)
    {
        if (proDashboard)
        {
            // The value times ten, truncated, gives the bar count: 0.35 becomes 3 bars, "|||".
            // Below 0.1 the count is 0 and the label keeps its previous text.
            int spins = (int)(value * 10);

            if (spins > 0)
            {
                proSlip.text = new string('|', spins);
            }
        }
    }

    public void SetSecondPump(bool value)
    {
        if (proDashboard)
        {
            proPump.text = value ? "ON" : "OFF";
        }
    }

    public void HideInviteFriends()
    {
        // Hides the invite button only after the "InvitedFriends" flag has been stored as 1.
        if (DataStore.GetInt("InvitedFriends", 0) == 1)
        {
            inviteFriends.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the PIN screen as remote before the code-entry overlay is used.
    /// </summary>
    public void EnterCode()
    {
        enterCode.SetActive(true);
        EnterPINScreen.Instance.isRemote = true;
    }

    void HandleonBillerReady(UnibillState obj)
    {
    }

    public void ShowTwistedAd()
    {
        twistedAd.SetActive(true);
    }

    public void HideTwistedAd()
    {
        twistedAd.SetActive(false);
    }

    /// <summary>
    /// Stores 1 for "TwistedAd", while TwistedNever and DownloadTwisted store 2.
    /// </summary>
    public void TwistedLater()
    {
        DataStore.SetInt("TwistedAd", 1);
        HideTwistedAd();
    }

    public void TwistedNever()
    {
        DataStore.SetInt("TwistedAd", 2);
        HideTwistedAd();
    }

    /// <summary>
    /// Stores the same value as TwistedNever and opens the store page, but leaves the ad panel
    /// open.
    /// </summary>
    public void DownloadTwisted()
    {
        DataStore.SetInt("TwistedAd", 2);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.rendavo.twisted");
    }

    /// <summary>
    /// Moves alpha only between 1 and 0.05. Showing acts only when alpha is 0.05 or less, and
    /// hiding only when it is exactly 1, so repeated per-frame calls in the same state change
    /// nothing.
    /// </summary>
    public void ShowShiftLight(bool show)
    {
        if (shiftLight == null)
        {
            return;
        }

        if (show)
        {
            if (shiftLight.color.a <= 0.05f)
            {
                Color color = new Color(shiftLight.color.r, shiftLight.color.g, shiftLight.color.b, 1);
                shiftLight.color = color;
            }
        }

        if (!show)
        {
            if (shiftLight.color.a == 1)
            {
                Color color = new Color(shiftLight.color.r, shiftLight.color.g, shiftLight.color.b, 0.05f);
                shiftLight.color = color;
            }
        }
    }

    /// <summary>
    /// Same two-state alpha switch as ShowShiftLight, but the dim level is 0.1.
    /// </summary>
    public void ShowTractionControl(bool show)
    {
        if (tractionControl == null)
        {
            return;
        }

        if (show)
        {
            if (tractionControl.color.a <= 0.1f)
            {
                Color color = new Color(tractionControl.color.r, tractionControl.color.g, tractionControl.color.b, 1f);
                tractionControl.color = color;
            }
        }

        if (!show)
        {
            if (tractionControl.color.a == 1)
            {
                Color color = new Color(tractionControl.color.r, tractionControl.color.g, tractionControl.color.b, 0.1f);
                tractionControl.color = color;
            }
        }
    }

    public void ShowCredits()
    {

    }

    /// <summary>
    /// Turns everything off first, then enables the saved view. View 0 uses the Camera and
    /// AudioListener on carCamera, and views 1 to 6 activate a named child of carCameras. Any other
    /// stored value leaves every view disabled.
    /// </summary>
    public void ShowView()
    {
        DisableCameras();

        switch (DataStore.GetInt("Camera", 0))
        {
            case 0:
                carCamera.GetComponent<AudioListener>().enabled = true;
                carCamera.GetComponent<Camera>().enabled = true;
                break;

            case 1:
                // Transform.Find returns null when no child has that name, so each named camera
                // must exist or this line throws.
                carCameras.Find("CameraHood").gameObject.SetActive(true);
                break;

            case 2:
                carCameras.Find("CameraRoof").gameObject.SetActive(true);
                break;

            case 3:
                carCameras.Find("CameraDriversAway").gameObject.SetActive(true);
                break;

            case 4:
                carCameras.Find("CameraPassengers").gameObject.SetActive(true);
                break;

            case 5:
                carCameras.Find("CameraPassengerAway").gameObject.SetActive(true);
                break;

            case 6:
                carCameras.Find("CameraDrivers").gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The label is shown only for non-empty text. Update hides the label again when the fade
    /// finishes.
    /// </summary>
    public void ShowFade(string loadingText = "")
    {
        if (loadingText != string.Empty)
        {
            screenFadeLabel.gameObject.SetActive(true);
            screenFadeLabel.text = loadingText;
        }

        // Leaves the panel fully opaque. It stays opaque until Update sees screenLoaded and starts
        // fading it out.
        screenFade.alpha = 1f;
        screenFade.gameObject.SetActive(true);
    }

    public void DeployParachutes()
    {
        DeployedChutes = true;
    }

    public void RotateParachuteHandle()
    {
        parachuteHandle.rotation = Quaternion.Euler(0, 0, 330);
    }

    /// <summary>
    /// Cycles the view 0 through 6 and back to 0. It saves and re-enables a view only when
    /// carCameras is assigned; otherwise every camera stays disabled.
    /// </summary>
    public void ChangeView()
    {
        DisableCameras();

        currentCamera++;
        if (currentCamera > 6)
        {
            currentCamera = 0;
        }

        if (carCameras != null)
        {
            DataStore.SetInt("Camera", currentCamera);
            ShowView();
        }
    }

    public void InviteFriends()
    {
    }

    /// <summary>
    /// Deactivates every direct child of carCameras as well as the main car camera's Camera and
    /// AudioListener, so ShowView starts from a blank state.
    /// </summary>
    public void DisableCameras()
    {
        carCamera.GetComponent<AudioListener>().enabled = false;
        carCamera.GetComponent<Camera>().enabled = false;

        if (carCameras != null)
        {
            foreach (Transform trans in carCameras)
            {
                trans.gameObject.SetActive(false);
            }
        }
    }

    public void PopMessage(string message, bool hideAll = true)
    {
        // By default clears the yes/no, wait and info boxes first, so only the message remains.
        if (hideAll)
        {
            HideAllBoxes();
        }

        messageLabel.text = message;
        messageScreen.SetActive(true);
    }

    /// <summary>
    /// Simple mode shows a generic text. Otherwise GameState.currentRace must be set; for
    /// non-multiplayer races the label keeps whatever text it had.
    /// </summary>
    public void ShowWaiting(bool simple = false)
    {
        HideAllBoxes();
        infoBox.SetActive(true);

        if (simple)
        {
            waitingLabel.text = "Please wait";
            return;
        }

        if (GameState.currentRace.type == RaceType.MULTIPLAYER)
        {
            MultiplayerRace race = (MultiplayerRace)GameState.currentRace;
            // The PIN is shown only for a non-null, non-empty password shorter than 10 characters.
            // A 4-character PIN appears, while a 12-character password gives the plain waiting
            // text.
            if (race.password != string.Empty && race.password != null && race.password.Length < 10)
            {
                waitingLabel.text = "Waiting for competitor to join.\r\nRace PIN: " + race.password;
            }
            else
            {
                waitingLabel.text = "Waiting for competitor to join.";
            }
        }
    }

    public void PopInfo(string text)
    {
        HideAllBoxes();
        waitingLabel.text = text;
        infoBox.SetActive(true);
    }

    public void HideInfo()
    {
        infoBox.SetActive(false);
    }

    /// <summary>
    /// Closes every popup box. HideWaiting and HideInfo both deactivate infoBox.
    /// </summary>
    public void HideAllBoxes()
    {
        HideYesNoBox();
        HideWaiting();
        HideWaitBox();
        HideInfo();
    }

    public void HideWaiting()
    {
        infoBox.SetActive(false);
    }

    public void HideMessage()
    {
        messageScreen.SetActive(false);
    }

    /// <summary>
    /// Starts the blinking engine overlay and the camera shake. Random.Range with ints excludes the
    /// upper bound, so 30 of the 101 values 0 to 100 pass and the oil overlay appears about 29.7%
    /// of the time.
    /// </summary>
    public void BlownUp()
    {
        Instance.ShowBlownEngine();
        Instance.ShakeCamera();

        if (UnityEngine.Random.Range(0, 101) < 30)
        {
            Instance.cameraOil.SetActive(true);
        }
    }

    public void ShowBlownEngine()
    {
        engineBlown = true;
    }

    public void ExplosiveShake(float xMagnitude, float yMagnitude, float damping)
    {
        carCamera.GetComponent<CarCameras>().ExplosiveShake(xMagnitude, yMagnitude, damping);
    }

    public void ShakeCamera()
    {
        // Uses the configured magnitude with a speed of 10.
        ShakeCamera(cameraShakeMagnitude, 10);
    }

    public void ShakeCamera(float magnitude, int speed)
    {
        // Shake is horizontal only: the x maximum takes the magnitude and the y maximum is forced
        // to 0.
        carCamera.GetComponent<CarCameras>().xShakeMax = magnitude;
        carCamera.GetComponent<CarCameras>().yShakeMax = 0f;
    }

    public void EnterPIN()
    {
        enterCode.SetActive(true);
    }

    /// <summary>
    /// Clears any event and builds the tutorial race, and initializes the Tutorial component before
    /// StartRace, which activates the tutorial object because isTutorial is set. The player uses
    /// lane 0 with an AI opponent.
    /// </summary>
    public void TutorialNow()
    {
        GameState.currentEvent = null;
        GameState.currentRace = Race.Tutorial();
        tutorial.GetComponent<Tutorial>().Initialize();
        StartRace(0, true);
    }

    public void TutorialLater()
    {
        tutorialNag.SetActive(false);
        LoadVehicles();
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Persists "TutorialComplete" so the nag is not shown again, then builds the garage.
    /// </summary>
    public void TutorialNever()
    {
        tutorialNag.SetActive(false);
        DataStore.SetInt("TutorialComplete", 1);
        LoadVehicles();
    }

    public void ExitGame()
    {
        // Undoes PauseOn: audio is unpaused only when sound is enabled, and timeScale goes back to
        // 1 because PauseOn set it to 0.
        pauseScreen.SetActive(false);

        if (GameState.EnableSound)
        {
            AudioListener.pause = false;
        }

        Time.timeScale = 1f;

        if (GameState.currentRace != null)
        {
            // Recording and replay are stopped only for test-and-tune races, and only when both
            // replay managers are assigned.
            if (GameState.currentRace.type == RaceType.TESTNTUNE && Instance.replayManager != null && Instance.replayManagerReplay != null)
            {
                Instance.replayManager.StopRecording();
                Instance.replayManagerReplay.StopReplay();
            }

            // Adds back the same member-discounted payout that StartRace charges for multiplayer
            // races.
            if (GameState.currentRace.type == RaceType.MULTIPLAYER && GameState.currentRace.payout > 0)
            {
                GameState.AddCash(Utility.MemberDiscount(GameState.currentRace.payout));
            }
        }

        // Leaves the network room before the cars are cleared, and clears the room options so the
        // next multiplayer session starts without them.
        if (PhotonNetwork.connected && PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        if (MultiplayerManager.Instance != null)
        {
            MultiplayerManager.Instance.currentRoomOptions = null;
        }

        // Main with hide-all, footer, top header, no background, logo, no back button and a fade.
        ShowScreen("Main", true, true, true, false, true, false, true);

        ClearCars();
        HideTrack();

        GameState.NotBusy();
    }

    public void HideTrack()
    {
        // Finds the active object named "Track" again on each call and overwrites the trackDetails
        // field. GameObject.Find does not find inactive objects, so a second call after hiding
        // gets null.
        trackDetails = GameObject.Find("Track");

        if (trackDetails != null)
        {
            trackDetails.SetActive(false);
        }

        // Restores the ambient lighting captured in Start, which undoes any lighting the track
        // applied.
        RevertAmbientToStock();
    }

    public void RevertAmbientToStock()
    {
        RenderSettings.ambientSkyColor = skyColor;
        RenderSettings.ambientGroundColor = groundColor;
        RenderSettings.ambientEquatorColor = horizonColor;
        RenderSettings.ambientIntensity = ambientIntensity;
    }

    public void CancelDialIn()
    {
        Debug.Log("Cancelling dial");
        enterDialIn.SetActive(false);
        // Clears the busy state that StartRace set, since the race will not start.
        GameState.NotBusy();
    }

    public void PauseGame()
    {
        PauseGame(true);
    }

    /// <summary>
    /// With the pause screen it also hides the info box; without it, it hides the quit warning. In
    /// both cases all audio and scaled time freeze.
    /// </summary>
    public void PauseOn(bool showPauseScreen)
    {
        if (showPauseScreen)
        {
            infoBox.SetActive(false);
            pauseScreen.SetActive(true);
        }
        else
        {
            quitWarning.SetActive(false);
        }

        AudioListener.pause = true;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Counts direct children of the track that carry a MobileCarControllerProxy. Update calls it
    /// every frame during multiplayer races to decide whether the pause button may show.
    /// </summary>
    public bool MultipleCars()
    {
        int numCars = 0;
        foreach (Transform t in Instance.track.transform)
        {
            if (t != null)
            {
                MobileCarControllerProxy mccp = t.GetComponent<MobileCarControllerProxy>();

                if (mccp != null)
                {
                    numCars++;
                }
            }
        }

        return numCars > 1;
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so removing cars while iterating the
    /// track's children does not disturb the loop.
    /// </summary>
    public void ClearCars()
    {
        foreach (Transform t in Instance.track.transform)
        {
            if (t != null)
            {
                MobileCarControllerProxy mccp = t.GetComponent<MobileCarControllerProxy>();

                if (mccp != null)
                {
                    mccp.Destroy();
                    if (mccp.gameObject != null)
                    {
                        // Objects with a child named "PhotonView" are removed through
                        // PhotonNetwork.Destroy; all others are destroyed locally.
                        if (mccp.gameObject.transform.Find("PhotonView") != null)
                        {
                            PhotonNetwork.Destroy(mccp.gameObject.GetComponent<PhotonView>());
                        }
                        else
                        {
                            Destroy(mccp.gameObject);
                        }
                    }
                }
            }
        }
    }

    public void PauseOff()
    {
        pauseScreen.SetActive(false);
        quitWarning.SetActive(false);
        if (GameState.EnableSound)
        {
            AudioListener.pause = false;
        }

        Time.timeScale = 1f;
    }

    /// <summary>
    /// Uses timeScale 0 as the paused state, so any other code that sets timeScale to 0 makes the
    /// next call unpause.
    /// </summary>
    public void PauseGame(bool showPauseScreen)
    {
        if (Time.timeScale == 0f)
        {
            PauseOff();
        }
        else
        {
            PauseOn(showPauseScreen);
        }
    }

    void OnApplicationPause(bool paused)
    {
    }

    /// <summary>
    /// Shows and removes the oldest queued award with a flash. Calling it on an empty queue runs
    /// AwardsDone instead, so each close of the award window walks the queue until it is empty.
    /// </summary>
    public void ShowAward(bool win = true)
    {
        if (awards.Count > 0)
        {
            string message = awards[0];
            awards.RemoveAt(0);

            awardWindow.SetActive(true);
            awardMessage.text = message;

            Flash(win);
        }
        else
        {
            AwardsDone();
        }
    }

    /// <summary>
    /// Uses the award window without touching the queue. Closing it through CloseAward still shows
    /// the next queued award, or runs AwardsDone.
    /// </summary>
    public void ShowFailure(string message)
    {
        awardWindow.SetActive(true);
        awardMessage.text = message;
        
        Flash(false);
    }

    public void AddAward(string message)
    {
        awards.Add(message);
    }

    public void CloseAward()
    {
        awardWindow.SetActive(false);
        ShowAward();
    }

    void FixedUpdate()
    {
    }

    private void OnEnable()
    {
        // OnEnable runs before Start in Unity, so the picker can open on the very first frame when
        // "TerritorySet" has never been stored.
        if (!showedTerritoryPicker && !territoryPicker.activeInHierarchy && DataStore.GetInt("TerritorySet", 0) == 0)
        {
            showedTerritoryPicker = true;
            territoryPicker.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Fades the win/lose flash at 2 alpha per second, scaled by frame time, and deactivates it
        // once alpha is below 0.01.
        if (flash.color.a >= 0.01f)
        {
            float alpha = flash.color.a - (Time.deltaTime * 2f);
            flash.color = new Color(1f, 1f, 1f, alpha);
        }
        else
        {
            flash.gameObject.SetActive(false);
        }

        // Runs a deferred purchase once the target frame set two frames earlier is reached, after
        // the fade from ShowFade has been drawn.
        if (buyVehicleWithGold == true && Time.frameCount >= buyVehicleTargetFrame)
        {
            buyVehicleWithGold = false;
            BuyVehicle(true);
        }

        if (buyVehicleWithCash == true && Time.frameCount >= buyVehicleTargetFrame)
        {
            buyVehicleWithCash = false;
            BuyVehicle(false);
        }

        // Consumes the one-shot screenLoaded trigger and starts a fade-in from fully opaque.
        if (screenLoaded == true)
        {
            screenLoaded = false;
            fadingIn = true;
            screenFade.gameObject.SetActive(true);

            screenFade.alpha = 1f;
        }

        if (fadingIn)
        {
            // Lowers alpha by a fixed 0.05 per frame rather than by time. Going from 1 to the 0.1
            // cutoff takes about 18 frames, about 0.3 s at the 60 fps target.
            screenFade.alpha -= 0.05f;
        }

        // Checked every frame. At the cutoff it ends the fade, hides the panel and label, and sets
        // alpha back to 1 so the next ShowFade starts opaque.
        if (screenFade.alpha <= 0.1f)
        {
            fadingIn = false;
            screenFade.gameObject.SetActive(false);
            screenFade.alpha = 1f;
            screenFadeLabel.gameObject.SetActive(false);
        }

        if (Input.GetMouseButtonDown(0))
        {
            touchDown = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        // Reconnects chat every frame it finds the client disconnected or uninitialized, but only
        // while logged in with chat enabled.
        if (CommunicationHandler.Instance != null && CommunicationHandler.Instance.communicationClient != null)
        {
            if ((CommunicationHandler.Instance.communicationClient.State == ChatState.Disconnected || CommunicationHandler.Instance.communicationClient.State == ChatState.Uninitialized))
            {
                if (GameState.LoggedIn && GameState.EnableChat)
                {
                    CommunicationHandler.Instance.Connect();
                }
            }
        }

        if (waitBox.activeSelf)
        {
            // The cancel button stays hidden for the first 20 seconds after ShowWaitBox.
            if ((Time.time - waitBoxShownTime) > 20f)
            {
                cancelButton.gameObject.SetActive(true);
            }
        }

        if (engineBlown)
        {
            // Blinks with a period of about two seconds: at Time.time 3.4 the rounded value 3 is
            // odd and the overlay is off, while at 3.6 it rounds to 4 and the overlay is on.
            if (Mathf.RoundToInt(Time.time) % 2 == 0)
            {
                blownEngine.SetActive(true);
            }
            else
            {
                blownEngine.SetActive(false);
            }
        }
        else
        {
            if (blownEngine.activeSelf)
            {
                blownEngine.SetActive(false);
            }
        }

        // Pairs with the button-down position stored above. CalculateMove runs on the same frame
        // as release.
        if (Input.GetMouseButtonUp(0))
        {
            touchUp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            CalculateMove();
        }

        if (cameraShakeTargetMagnitude > 0.01f)
        {
            cameraShakeTargetMagnitude = Mathf.Lerp(cameraShakeTargetMagnitude, 0f, Time.deltaTime * cameraShakeDuration);
        }

        // In multiplayer races with two or more cars on track the pause button is hidden. It comes
        // back as soon as any of those conditions no longer holds.
        if (GameState.currentRace != null && GameState.currentRace.type == RaceType.MULTIPLAYER && pauseButton.activeSelf && MultipleCars())
        {
            pauseButton.SetActive(false);
        }
        else if (!pauseButton.activeSelf)
        {
            if (GameState.currentRace == null || GameState.currentRace.type != RaceType.MULTIPLAYER || !MultipleCars())
            {
                pauseButton.SetActive(true);
            }
        }

        // Defers the garage rebuild requested by BuyPrestigeVehicleComplete to the next Update.
        if (reloadGarage == 1)
        {
            ReloadGarage();
        }
    }

    private void LateUpdate()
    {
    }

    public void ShowLeaderboards()
    {
        ShowScreen("Leaderboards");
    }

    public void ShowFacebook()
    {
        Application.OpenURL("http://www.facebook.com/NoLimitDragRacing");
    }

    public void ShowForzaFacebook()
    {
        Application.OpenURL("https://www.facebook.com/TuningPartnerPage");
    }

    public void ShowForzaSite()
    {
        Application.OpenURL("http://www.tuning-partner.example/");
    }

    public void FacebookInvite()
    {
    }

    public void NextVehicle()
    {

    }

    /// <summary>
    /// Stores the bracket dial-in on the vehicle and on the timing lane of the player, saves the
    /// vehicle, then continues to the Play screen that StartRace skipped for bracket races.
    /// </summary>
    public void SetDialIn(float dialIn)
    {
        GameState.CurrentVehicle.dialIn = dialIn;
        timing.dialIn[GameState.playerLaneIndex] = GameState.CurrentVehicle.dialIn;
        GameState.CurrentVehicle.Save();
        ShowScreen("Play", true, false, false, false, true, false, true);
        enterDialIn.SetActive(false);
    }

    public void PreviousVehicle()
    {

    }

    public Color GetColor()
    {
        return Vehicle.Vehicles[vehicleIndex].color;
    }

    public void SetColor(Color color)
    {
        SetColor(color, true);
    }

    /// <summary>
    /// Applies the color to the garage instance of the current vehicle. That vehicle must be on the
    /// loaded garage page, since GetGarageVehicle returns null otherwise and the GetComponent call
    /// would throw.
    /// </summary>
    public void SetColor(Color color, bool updateSliders)
    {
        GameObject vehicle = GetGarageVehicle(GameState.CurrentVehicleKey);

        if (vehicle.GetComponent<ApplyVehicleStyle>() != null)
        {
            vehicle.GetComponent<ApplyVehicleStyle>().SetColor(color);
            if (updateSliders)
            {
                customColorPicker.UpdateSliders(color);
            }
        }
    }

    public void ShowCurrentVehicle()
    {

    }

    /// <summary>
    /// Members get a message instead of a restore request.
    /// </summary>
    public void RestorePurchases()
    {
        if (!GameState.IsMember)
        {
            UnibillProxy.Instance.RestorePurchases();
        }
        else
        {
            PopMessage("You're already a member!");
        }
    }

    public TextureScaler CurrentVehicleWrapControl()
    {
        return BodyShop.Instance.currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().wrapControl;
    }

    /// <summary>
    /// Index 0 holds the scoop-hood wrap control and index 1 the cowl-hood control, both from the
    /// body shop's current vehicle.
    /// </summary>
    public TextureScaler[] CurrentVehicleHoodWrapControls()
    {
        TextureScaler[] controls = new TextureScaler[2];

        controls[0] = BodyShop.Instance.currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().scoopHoodWrapControl;
        controls[1] = BodyShop.Instance.currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().cowlHoodWrapControl;

        return controls;
    }

    /// <summary>
    /// Rebuilds the turntable display model for vehicleIndex. Repairs and colors can be edited only
    /// when that entry's resourceName matches the current vehicle.
    /// </summary>
    public void ShowVehicle()
    {
        bool canEdit = false;

        Vehicle.ResetVehicle(Vehicle.Vehicles[vehicleIndex]);

        if (GameState.CurrentVehicle != null)
        {
            if (Vehicle.Vehicles[vehicleIndex].resourceName == GameState.CurrentVehicle.resourceName)
            {
                canEdit = true;
            }
        }

        repairSection.SetActive(canEdit);
        colorPicker.SetActive(canEdit);

        // Replaces any previous instance for this slot with a fresh copy of the stock resource.
        Destroy(vehicles[vehicleIndex]);

        vehicles[vehicleIndex] = (GameObject)Instantiate(Resources.Load(Vehicle.Vehicles[vehicleIndex].stockResourceName));
        vehicles[vehicleIndex].SetActive(false);

        // Driving, physics and rigidbody components are removed, so the model only sits on the
        // turntable and does not simulate.
        Destroy(vehicles[vehicleIndex].GetComponent<AxisCarController>());
        Destroy(vehicles[vehicleIndex].GetComponent<CarDynamics>());
        Destroy(vehicles[vehicleIndex].GetComponent<Drivetrain>());
        Utility.RemoveAllComponents(vehicles[vehicleIndex], true, true, false);
        Utility.SetLayer(vehicles[vehicleIndex], 10);
        Destroy(vehicles[vehicleIndex].GetComponent<Rigidbody>());

        vehicles[vehicleIndex].transform.parent = turnTable.transform;
        vehicles[vehicleIndex].transform.localPosition = new Vector3(-0.09f, 0.3f, 0.5f);
        vehicles[vehicleIndex].transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
        vehicles[vehicleIndex].transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));

        ApplyVehicleStyle avs = vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>();

        // Owned vehicles get their saved style: matte takes precedence over chrome, and black
        // wheels and accessories follow their installed modifications. Unowned vehicles show no
        // scoop or wheelie bars and the default accessories.
        if (Vehicle.OwnsVehicle(currentVehicleKey))
        {
            Vehicle.LoadUserData(Vehicle.Vehicles[vehicleIndex].Clone(), currentVehicleKey);

            avs.showScoop = Vehicle.Vehicles[vehicleIndex].hasBlower;
            avs.showWheelieBars = Vehicle.Vehicles[vehicleIndex].hasWheelieBar;

            if (Vehicle.Vehicles[vehicleIndex].HasModificationInstalled("Matte Paint"))
            {
                avs.isMatte = true;
                avs.isExtraGloss = false;
            }
            else if (Vehicle.Vehicles[vehicleIndex].HasModificationInstalled("Chrome Paint"))
            {
                avs.isMatte = false;
                avs.isExtraGloss = true;
            }
            else
            {
                avs.isMatte = false;
                avs.isExtraGloss = false;
            }

            if (Vehicle.Vehicles[vehicleIndex].HasModificationInstalled("Black Wheels"))
            {
                avs.isBlackWheels = true;
            }
            else
            {
                avs.isBlackWheels = false;
            }

            avs.SetAccessories(Style.Translate(avs, Vehicle.Vehicles[vehicleIndex]), false);
            SetColor(Vehicle.Vehicles[vehicleIndex].color);
            // The custom color picker appears only for the editable current vehicle that has the
            // "Custom Paint" modification.
            customColorPicker.gameObject.SetActive(canEdit && GameState.CurrentVehicle.HasModification(Modification.GetByName("Custom Paint").id));
        }
        else
        {
            avs.showScoop = false;
            avs.showWheelieBars = false;
            avs.SetAccessories(Style.Translate(avs, null), false);
        }

        SetVehicleInfo();

        // Exactly the vehicleIndex slot is active afterwards; every other non-null slot is
        // deactivated.
        for (int i = 0; i < vehicles.Length; i++)
        {
            if (i != vehicleIndex)
            {
                if (vehicles[i] != null)
                {
                    vehicles[i].SetActive(false);
                }
            }
            else
            {
                if (vehicles[i] != null)
                {
                    vehicles[i].SetActive(true);
                }
            }
        }
    }

    public void RepairNow()
    {
        // On a successful purchase both engine and tire state are set to 20 and the stat sliders
        // are refreshed. Any other status opens the coin shop.
        PurchaseStatus status = Purchase.Item(GameState.RepairCosts);

        if (status == PurchaseStatus.OK)
        {
            GameState.EngineState = 20;
            GameState.TireState = 20;
            SetVehicleInfo();
        }
        else
        {
            Instance.ShowScreen("BuyCoins");
        }
    }

    /// <summary>
    /// Resets the catalog entry, loads the saved data for currentVehicleKey into it, and sets each
    /// slider to that total divided by the matching GameState maximum.
    /// </summary>
    public void SetVehicleInfo()
    {
        Vehicle vehicleToDisplay = Vehicle.Vehicles[vehicleIndex];
        Vehicle.ResetVehicle(vehicleToDisplay);
        Vehicle.LoadUserData(vehicleToDisplay, currentVehicleKey);

        vehiclePower.value = vehicleToDisplay.TotalPower / GameState.MAX_POWER;
        vehicleGrip.value = vehicleToDisplay.TotalGrip / GameState.MAX_GRIP;
        vehicleWeight.value = vehicleToDisplay.TotalWeight / GameState.MAX_WEIGHT;
        vehicleStrength.value = vehicleToDisplay.TotalStrength / GameState.MAX_STRENGTH;
    }

    /// <summary>
    /// Zero-based position of the current key in the owned list. A key that is not found, including
    /// an empty one, gives 0, which is also the index of the first vehicle.
    /// </summary>
    public int CurrentVehicleIndex()
    {
        int index = -1;

        foreach (string key in GameState.OwnedVehicles)
        {
            index++;

            if (key == GameState.CurrentVehicleKey)
            {
                return index;
            }
        }

        return 0;
    }

    /// <summary>
    /// Integer division rounds down to a multiple of six: index 13 gives 12 and index 5 gives 0.
    /// </summary>
    public int CurrentGarageStartIndex()
    {
        return (CurrentVehicleIndex() / 6) * 6;
    }

    /// <summary>
    /// Replaces the garage with the page of up to six owned vehicles that holds the current
    /// vehicle. Each one goes on a stall, the camera focuses the current vehicle, and the next and
    /// previous garage labels are renumbered.
    /// </summary>
    public void LoadVehicles()
    {
        int counter = 0;

        foreach (GameObject g in currentGarageVehicles)
        {
            Destroy(g);
        }

        currentGarageVehicles.Clear();

        if (CurrentGarageStartIndex() > 0)
        {
            garageStallsActive = garageStallsSecondary;
        }
        else
        {
            garageStallsActive = garageStalls;
        }

        // Stops at whichever comes first, the end of the owned list or six vehicles past the page
        // start.
        for (int i = CurrentGarageStartIndex(); i < GameState.OwnedVehicles.Count && i < (CurrentGarageStartIndex() + 6); i++)
        {
            GameObject garageVehicle = VehicleConfigurator.MakeVehicle(GameState.OwnedVehicles[i], false, true, true, false);

            garageVehicle.transform.position = garageStallsActive[counter].position + VehicleConfigurator.GroundOffset(garageVehicle);
            garageVehicle.transform.rotation = garageStallsActive[counter].rotation;
            garageVehicle.transform.parent = garageStallsActive[counter].transform;
            garageVehicle.SetActive(true);
            currentGarageVehicles.Add(garageVehicle);
            counter++;
        }

        // An empty key leaves the camera target unchanged and skips loading user data.
        if (GameState.CurrentVehicleKey != string.Empty)
        {
            FocusVehicle(GameState.CurrentVehicleKey);
            GameState.CurrentVehicle.LoadUserData(GameState.CurrentVehicle.key);
        }

        // Page number plus two gives the next label. From start 6 the next label reads GARAGE 3
        // and previous is 0, shown as MAIN GARAGE; from start 12 they read GARAGE 4 and GARAGE 2.
        int nextGarage = (CurrentGarageStartIndex() / 6) + 2;
        int previousGarage = (CurrentGarageStartIndex() / 6) - 1;

        foreach (UILabel l in nextGarageLabels)
        {
            l.text = "GARAGE " + nextGarage;
        }

        foreach (UILabel l in previousGarageLabels)
        {
            if (previousGarage == 0)
            {
                l.text = "MAIN GARAGE";
            }
            else
            {
                l.text = "GARAGE " + (previousGarage + 1);
            }
        }

        ShowDamageIndicator();
    }

    public GameObject GetGarageVehicle()
    {
        return GetGarageVehicle(GameState.CurrentVehicleKey);
    }

    /// <summary>
    /// Returns null when the key belongs to a vehicle outside the loaded page.
    /// </summary>
    public GameObject GetGarageVehicle(string key)
    {
        foreach (GameObject g in currentGarageVehicles)
        {
            if (g.GetComponent<VehicleData>().Data.key == key)
            {
                return g;
            }
        }

        return null;
    }

    /// <summary>
    /// Exact-name match. The first matching screen is shown with every default flag on except the
    /// back button, and an unknown name does nothing.
    /// </summary>
    public void ShowScreen(string name)
    {
        foreach (GameObject g in screens)
        {
            if (g.name == name)
            {
                ShowScreen(g);
                break;
            }
        }
    }

    /// <summary>
    /// Same exact-name lookup as above, but passes the caller's layout flags through.
    /// </summary>
    public void ShowScreen(string name, bool hideAll, bool showFooter, bool showTopHeader, bool showBackground, bool showLogo = true, bool showBackButton = false, bool fade = true)
    {
        foreach (GameObject g in screens)
        {
            if (g.name == name)
            {
                Debug.Log("Showing screen: " + name + " logo " + showLogo);
                ShowScreen(g, hideAll, showFooter, showTopHeader, showBackground, showLogo, showBackButton, fade);
                break;
            }
        }
    }

    /// <summary>
    /// Marks the game busy and clears the blown-engine blink from any earlier race before the setup
    /// places the cars.
    /// </summary>
    public void StartRace(int playerLaneIndex, bool createAI)
    {
        GameState.Busy();
        engineBlown = false;
        raceSetup.Setup(playerLaneIndex, createAI);

        tutorial.SetActive(GameState.currentRace.isTutorial);

        raceUI.SetActive(true);

        // Non-bracket races go straight to Play. Bracket races first hide every screen and show
        // the dial-in entry, and SetDialIn later moves on to Play.
        if (!GameState.currentRace.isBracket)
        {
            ShowScreen("Play", true, false, false, false, true, false, true);

            if (GameState.currentRace.type == RaceType.MULTIPLAYER || GameState.currentRace.type == RaceType.QUICK)
            {
                if (GameState.currentRace.payout > 0)
                {
                    // Multiplayer and quick races charge the member-discounted payout up front.
                    // ExitGame adds the same amount back for multiplayer races.
                    GameState.SpendCashOrGold(Utility.MemberDiscount(GameState.currentRace.payout));
                }
            }
        }
        else
        {
            HideAll();
            enterDialIn.SetActive(true);
        }

        // PopMessage here also closes any open boxes. Messages of locked races are not shown.
        if (GameState.currentRace.RaceMessage != string.Empty && !GameState.currentRace.IsLocked)
        {
            Instance.PopMessage(GameState.currentRace.RaceMessage, true);
        }
    }

    /// <summary>
    /// Case-insensitive, and it uses activeInHierarchy, so a screen under an inactive parent counts
    /// as not active.
    /// </summary>
    public bool IsScreenActive(string name)
    {
        foreach (GameObject g in screens)
        {
            if (g.name.ToUpper() == name.ToUpper() && g.activeInHierarchy)
            {
                return true;
            }
        }

        return false;
    }

    public void ShowScreen(GameObject window)
    {
        ShowScreen(window, true, true, true, true, true, false, true);
    }

    /// <summary>
    /// Switches to the given window, applying the layout flags and the fade in a fixed order. Play
    /// is treated specially: no fade, the loading screen is shown, the main listener and music are
    /// off, and no assets are unloaded.
    /// </summary>
    public void ShowScreen(GameObject window, bool hideAll, bool showFooter, bool showTopHeader, bool showBackground, bool showLogo = true, bool showBackButton = false, bool fade = true)
    {
        if (hideAll == true)
        {
            HideAll();
        }

        // CarList and Play never fade; for every other window the fade goes up before the window
        // is activated.
        if (window.name.ToUpper() != "CARLIST" && fade && window.name.ToUpper() != "PLAY")
        {
            ShowFade(string.Empty);
        }

        // Closes the wrap color picker's panel, two levels above the picker, on every screen
        // change.
        wrapColorPicker.transform.parent.parent.gameObject.SetActive(false);

        if (window.name == "DynoScreen")
        {
            friendsListScreen.gameObject.SetActive(false);
        }
        else
        {
            friendsListScreen.gameObject.SetActive(true);
        }

        if (window.name == "DynoScreen")
        {
            onDyno = true;
        }
        else
        {
            onDyno = false;
        }

        if (window.name == "RaceOver")
        {
            logo.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else
        {
            logo.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Any screen except Play and RaceOver hides the info box and leaves the multiplayer race,
        // so RaceOver keeps the race joined while results show.
        if (window.name == "Play")
        {
            loadingScreen.SetActive(true);
        }
        else
        {
            if (window.name != "RaceOver")
            {
                infoBox.SetActive(false);

                if (MultiplayerManager.Instance != null)
                {
                    MultiplayerManager.Instance.LeaveRace();
                }
            }
        }

        // Leaving Play restores the main listener and music and clears the busy flag. Entering
        // Play turns both off, as the race has its own listener.
        if (window.name != "Play")
        {
            mainAudioListener.enabled = true;
            ToggleBackgroundMusic(true);
            GameState.NotBusy();
        }
        else
        {
            mainAudioListener.enabled = false;
            ToggleBackgroundMusic(false);
        }

        // With no current vehicle, Race and Upgrade return here after the other screens were
        // already hidden and the fade raised, so the new window is never activated.
        if (GameState.CurrentVehicle == null)
        {
            if (window.name == "Race" || window.name == "Upgrade")
            {
                return;
            }
        }

        if (window.name == "Race" && GameState.googlePlayReady && !GameState.googlePlayLoggedIn && !GameState.isAmazon)
        {

        }
        else if (window.name == "Race" && DataStore.GetInt("Rated", 0) == 0 && GameState.RaceCount > 10 && !GameState.isAmazon)
        {

        }

        background.SetActive(showBackground);
        footer.SetActive(showFooter);

        // Main ignores the caller's background and footer flags, always hiding the background and
        // showing the footer, and refreshes the damage marker.
        if (window.name == "Main")
        {
            background.SetActive(false);
            footer.SetActive(true);
            garageCamera.allowSwitching = true;

            racePointer.SetActive(false);
            ShowDamageIndicator();
        }
        else
        {
            cameraTarget = cameraIn;
            Instance.autoRotate = false;
            rotateToDefault = true;
        }

        topHeader.SetActive(showTopHeader);
        logo.SetActive(showLogo);
        window.SetActive(true);

        // Tune loads the current tune only when the vehicles array is non-empty.
        if (window.name == "Tune" && vehicles.Length > 0)
        {
            TuneScreen.Instance.LoadTune();
        }
        else
        {
            if (previousScreen == "Tune")
            {

            }
        }

        previousScreen = window.name;

        // For every window that gets this far, the final state is the same: loading screen off,
        // auto-rotate on and rotate-to-default off.
        loadingScreen.SetActive(false);
        Instance.autoRotate = true;
        rotateToDefault = false;

        // Sets the trigger that Update turns into a fade-in, and raises the fade panel's depth to
        // 250 so it sorts above lower-depth panels.
        if (window.name.ToUpper() != "CARLIST" && fade)
        {
            screenLoaded = true;
            screenFade.depth = 250;
        }

        // Every non-Play switch releases unreferenced assets; exceptions are only logged.
        if (window.name.ToUpper() != "PLAY")
        {
            try
            {
                Resources.UnloadUnusedAssets();
            }
            catch (Exception e)
            {
                Debug.Log("Exception: " + e.Message);
            }
        }
    }

    public void ShowDamageIndicator()
    {
        if (GameState.CurrentVehicle != null)
        {
            // The marker shows when either the engine or the tires are at 0.9 condition or less,
            // for example engine 0.95 with tires 0.9.
            if (GameState.CurrentVehicle.PartsWear.Engine.Condition <= 0.9f || GameState.CurrentVehicle.PartsWear.Tires.Condition <= 0.9f)
            {
                exclamation.SetActive(true);
            }
            else
            {
                exclamation.SetActive(false);
            }
        }
        else
        {
            exclamation.SetActive(false);
        }
    }

    /// <summary>
    /// Neither variant hides the other screens. From Main the footer and header stay with no
    /// background, otherwise there is a background without footer or header.
    /// </summary>
    public void ShowTune(bool fromMain)
    {
        if (!fromMain)
        {
            ShowScreen("Tune", false, false, false, true, true, false, true);
        }
        else
        {
            ShowScreen("Tune", false, true, true, false, true, false, true);
        }
    }

    /// <summary>
    /// Activates Tune as an overlay, with no fade or layout change.
    /// </summary>
    public void ShowTune()
    {
        ShowScreenSimple("Tune", false);
    }

    public void BuyGold()
    {
        BuyGold(false);
    }

    /// <summary>
    /// The message depends on whether membership was required and on the platform flags. The coin
    /// shop opens whether or not a message was shown.
    /// </summary>
    public void BuyGold(bool showMessage, bool membershipRequired)
    {
        if (showMessage)
        {
            if (membershipRequired && !GameState.IsMember)
            {
                if (GameState.isIOS || GameState.isAmazon)
                {
                    Instance.PopMessage("The item you tried to purchase must be purchased with gold. You can buy gold on this screen.");
                }
                else
                {
                    Instance.PopMessage("The item you tried to purchase must be purchased with gold since you are not a No Limit Member. We have taken you to the screen where you can buy gold or become a member.");
                }
            }
            else
            {
                Instance.PopMessage("Looks like you're out of cash! You can buy gold to continue");
            }
        }

        ShowScreen("BuyCoins", true, false, true, true, false, false, true);
    }

    public void BuyGold(string message)
    {
        Instance.PopMessage(message, true);
        ShowScreen("BuyCoins", true, false, true, true, false, false, true);
    }

    public void BuyGold(bool showMessage)
    {
        BuyGold(showMessage, false);
    }

    public void BuyGoldPopUp()
    {
        buyGoldPopUp.SetActive(true);
    }

    /// <summary>
    /// Deactivates only the screens array; popups such as the yes/no box and the message screen are
    /// not touched.
    /// </summary>
    public void HideAll()
    {
        foreach (GameObject g in screens)
        {
            g.SetActive(false);
        }
    }

    public void HideNoCar()
    {
        noCar.SetActive(false);
        ShowVehicle();
        inGarage = true;
        ShowScreen("Main", true, true, true, false, true, false, true);
    }

    public void BuyVehicleWithGold()
    {
        // Names containing "prestige", case-insensitive, are refused here, except "prestigemarty".
        if (vehicleResourceName.ToLower().Contains("prestige") && vehicleResourceName.ToLower() != "prestigemarty")
        {
            return;
        }

        // Capacity is six vehicles per garage: with 2 garages and 12 owned, the buy-garage popup
        // opens instead and the currency is remembered for PurchaseNewGarage.
        if (GameState.OwnedVehicles.Count >= GameState.GarageCount * 6)
        {
            buyVehicleShouldUseGold = true;
            ShowBuyGarage();
            return;
        }

        // Arms the deferred purchase two frames ahead and shows the fade with its loading text;
        // Update then calls BuyVehicle(true).
        buyVehicleTargetFrame = Time.frameCount + 2;
        buyVehicleWithGold = true;
        ShowFade("Vehicle purchased! Loading garage...");
    }

    /// <summary>
    /// Same checks and deferral as BuyVehicleWithGold, but Update later calls BuyVehicle(false).
    /// </summary>
    public void BuyVehicleWithCash()
    {
        if (vehicleResourceName.ToLower().Contains("prestige") && vehicleResourceName.ToLower() != "prestigemarty")
        {
            return;
        }

        if (GameState.OwnedVehicles.Count >= GameState.GarageCount * 6)
        {
            buyVehicleShouldUseGold = false;
            ShowBuyGarage();
            return;
        }

        buyVehicleTargetFrame = Time.frameCount + 2;
        buyVehicleWithCash = true;
        ShowFade("Vehicle purchased! Loading garage...");
    }

    /// <summary>
    /// Shows the simple waiting box. With a prestige token the token is spent and the vehicle is
    /// granted at once; without one a store purchase starts for a product id built from the
    /// lower-cased resource name.
    /// </summary>
    public void BuyPrestigeVehicle()
    {
        ShowWaiting(true);
        Debug.Log("Buying: " + vehicleResourceName);

        if (GameState.PrestigeTokens() > 0)
        {
            Debug.Log("HAD A PRESTIGE TOKEN!");

            GameState.RemovePrestigeToken();
            Instance.BuyPrestigeVehicleComplete("com.rendavo.proseries." + vehicleResourceName.ToLower());
        }
        else
        {
            UnibillProxy.Instance.PurchaseItem("com.rendavo.proseries." + vehicleResourceName.ToLower());
        }
    }

    /// <summary>
    /// Grants the vehicle named by vehicleResourceName: a fresh catalog copy is marked owned, given
    /// a key and default mods, saved and made current. The garage rebuild is left to the next
    /// Update through reloadGarage.
    /// </summary>
    public void BuyPrestigeVehicleComplete(string name)
    {
        Vehicle v = Utility.Clone<Vehicle>(Vehicle.GetByResourceName(vehicleResourceName));
        Vehicle.ResetVehicle(v);
        PurchaseStatus status;

        int existingVehicleCount = GameState.OwnedVehicles.Count;

        {
            v.isOwned = true;
            v.AssignKey();
            v.InstallDefaultMods();
            v.Save();

            GameState.AddOwnedVehicle(v.key);
            GameState.CurrentVehicleKey = v.key;
            reloadGarage = 1;
            screenLoaded = true;

            // The first car ever owned queues and shows the race-prompt award, points at the Race
            // button and arms the race map hint for LoadEventMap.
            if (existingVehicleCount == 0)
            {
                racePointer.SetActive(true);
                AddAward("You got your car - now it's time to RACE! Tap the Race button.");
                ShowAward(true);
                showRaceMapHint = true;
            }
        }
    }

    public void ReloadGarage()
    {
        // The flag is cleared first, so Update does not run the rebuild again on the next frame.
        reloadGarage = 0;
        LoadVehicles();
        MainScreen();
        HideWaiting();
    }

    /// <summary>
    /// Charges for and grants the vehicle named by vehicleResourceName. Gold cost comes from
    /// CashCostToGoldCost with the second argument true; cash cost is the member-discounted catalog
    /// price.
    /// </summary>
    public void BuyVehicle(bool useGold)
    {
        if (vehicleResourceName.ToLower().Contains("prestige") && vehicleResourceName.ToLower() != "prestigemarty")
        {
            return;
        }

        Vehicle v = Utility.Clone<Vehicle>(Vehicle.GetByResourceName(vehicleResourceName));
        Vehicle.ResetVehicle(v);
        PurchaseStatus status;

        int existingVehicleCount = GameState.OwnedVehicles.Count;

        if (useGold)
        {
            status = Purchase.ItemForGold(Utility.CashCostToGoldCost(v.cost, true));
        }
        else
        {
            status = Purchase.Item(Utility.MemberDiscount(v.cost), false, true);
        }

        // Unlike the prestige path, the garage is rebuilt immediately, and screenLoaded starts the
        // fade-out of the purchase fade shown earlier.
        if (status == PurchaseStatus.OK)
        {
            v.isOwned = true;
            v.AssignKey();
            v.InstallDefaultMods();
            v.Save();

            GameState.AddOwnedVehicle(v.key);
            GameState.CurrentVehicleKey = v.key;
            LoadVehicles();
            MainScreen();
            screenLoaded = true;

            if (existingVehicleCount == 0)
            {
                racePointer.SetActive(true);
                AddAward("You got your car - now it's time to RACE! Tap the Race button.");
                ShowAward(true);
                showRaceMapHint = true;
            }
        }
        else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
        {
            BuyGold(true);
        }
    }

    /// <summary>
    /// The matching garage instance must have a "Car" child with a "Collider" child, because the
    /// chained Find calls are dereferenced before the null test.
    /// </summary>
    public void FocusVehicle(string vehicleKey)
    {
        foreach (GameObject g in currentGarageVehicles)
        {
            if (g.GetComponent<VehicleData>().Data.key == vehicleKey)
            {
                if (g.transform.Find("Car").Find("Collider").transform != null)
                {
                    garageCamera.targetObject = g.transform.Find("Car").Find("Collider").transform;
                }

                Debug.Log(g.GetComponent<VehicleData>().Data.SaleValue());
                break;
            }
        }
    }

    public void BuyVehicleAgain()
    {
        
    }

    public void HandleRaceComplete(Timeslip[] timeslips)
    {
        displayResultsScript.Populate(timeslips);

        // The timing boards show finish times with three decimals for every race except
        // multiplayer grudge races. timeslips must hold at least one entry.
        if (((GameState.currentRace.type == RaceType.MULTIPLAYER && ((MultiplayerRace)GameState.currentRace).multiplayerRaceType != MultiplayerRaceType.GRUDGE) || GameState.currentRace.type != RaceType.MULTIPLAYER))
        {
            if (leftTimingBoard != null)
            {
                leftTimingBoard.text = timeslips[0].finishTime.ToString("0.000");
            }

            if (timeslips.Length > 1 && rightTimingBoard != null)
            {
                rightTimingBoard.text = timeslips[1].finishTime.ToString("0.000");
            }
        }

        // Index 0 is the left lane and index 1 the right. The winner's light is full green (1.0)
        // and the other is dim (0.1); both are dim when no one won.
        if (timeslips[0].won)
        {
            leftWinLightMaterial.color = new Color(0f, 1f, 0f);
            rightWinLightMaterial.color = new Color(0f, 0.1f, 0f);
        }
        else if (timeslips.Length > 1 && timeslips[1].won)
        {
            leftWinLightMaterial.color = new Color(0f, 0.1f, 0f);
            rightWinLightMaterial.color = new Color(0f, 1f, 0f);
        }
        else
        {
            leftWinLightMaterial.color = new Color(0f, 0.1f, 0f);
            rightWinLightMaterial.color = new Color(0f, 0.1f, 0f);
        }

        // Invoke waits in scaled time, so pausing with timeScale 0 holds back the results screen.
        Invoke("ShowResults", raceOverDelay);
    }

    public void RefreshBalances()
    {
        // Zero gets its own text because the custom format "0,0" renders zero as "00". 25000
        // formats as "$25,000".
        if (GameState.Cash == 0)
        {
            cash.text = "$0";
        }
        else
        {
            cash.text = GameState.Cash.ToString("$0,0");
        }

        if (GameState.Gold == 0)
        {
            gold.text = "Gold: 0";
        }
        else
        {
            gold.text = "Gold: " + GameState.Gold.ToString("0,0");
        }

        string space = string.Empty;

        // A space separates the number from "XP" only when the install mode is not Store.
        if (Application.installMode != ApplicationInstallMode.Store)
        {
            space = " ";
        }

        if (GameState.XP == 0)
        {
            xp.text = "0" + space + "XP";
        }
        else
        {
            xp.text = GameState.XP.ToString("0") + space + "XP";
        }

        spinBalance.text = GameState.SpinTokens.ToString();
        license.text = Utility.LevelName(GameState.PlayerLevel);

        // Silver and Gold members see the tag in their color; every other level hides it.
        if (GameState.MemberLevel == MemberLevel.Silver)
        {
            memberTag.gameObject.SetActive(true);
            memberTag.color = new Color(0.8f, 0.8f, 0.8f);
        }
        else if (GameState.MemberLevel == MemberLevel.Gold)
        {
            memberTag.gameObject.SetActive(true);
            memberTag.color = new Color(1f, 0.68f, 0f);
        }
        else
        {
            memberTag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by name through Invoke from HandleRaceComplete. Tutorial races return to the Main
    /// garage, and all others show RaceOver without the footer; the track is hidden either way.
    /// </summary>
    void ShowResults()
    {
        if (GameState.currentRace.isTutorial)
        {
            Instance.tutorialNag.SetActive(false);
            Instance.ShowScreen("Main", true, true, true, false, true, false, true);
            LoadVehicles();
        }
        else
        {
            ShowScreen("RaceOver", true, true, true, true, true, false, true);
            footer.SetActive(false);
        }

        HideTrack();
    }

    public void MainScreen()
    {
        Instance.garageCamera.gameObject.SetActive(true);
        ShowScreen("Main", true, true, true, false, true, false, true);
    }

    public void LoadEventMap()
    {
        if (GameState.CurrentVehicle == null)
        {
            PopMessage(BUY_CAR);
            garagePointer.SetActive(true);
        }
        else
        {
            // The hint award is only queued here; it appears the next time ShowAward runs.
            if (showRaceMapHint)
            {
                AddAward("This is the race map - before starting your career you have to pass the first licensing test. Tap it!");
            }

            showRaceMapHint = false;
            ShowScreen("EventMap", true, false, true, false, false, false, true);
        }
        
    }

    /// <summary>
    /// Only acts in the garage, and treats a drag as horizontal when its x extent is larger than
    /// its y extent and greater than swipeThreshold pixels.
    /// </summary>
    void CalculateMove()
    {
        if (!inGarage)
        {
            return;
        }

        Vector2 moveTotal = new Vector2();

        moveTotal.x = touchDown.x - touchUp.x;
        moveTotal.y = touchDown.y - touchUp.y;

        if (Mathf.Abs(moveTotal.x) > Mathf.Abs(moveTotal.y))
        {
            if (Mathf.Abs(moveTotal.x) > swipeThreshold)
            {
            }
        }
    }

    public void PurchaseStart()
    {

    }

    public void PurchaseSucceeded(string message = null)
    {
        // A failure while submitting the balance snapshot is swallowed, so the success message
        // always appears.
        try
        {
            if (GameState.LoggedIn)
            {
                cloudManager.SubmitBalanceSnapshot();
            }
        }
        catch
        {

        }

        if (message == null)
        {
            PopMessage("Transaction complete! Good luck with your racing!");
        }
        else
        {
           PopMessage(message);
        }
    }

    public void PurchaseFailed()
    {
        PopMessage("Purchase failed. Maybe try again later?");
    }

    public void PurchaseCancelled()
    {

    }

    /// <summary>
    /// Without a car, the dealership pointer is shown. Nitro vehicles go to Tune with camera
    /// switching and sliding locked. Others open DynoRoom, and the friends list is hidden
    /// explicitly because ShowScreen only hides it for a screen named "DynoScreen".
    /// </summary>
    public void DynoNow()
    {
        if (GameState.CurrentVehicle == null)
        {
            PopMessage(BUY_CAR);
            garagePointer.SetActive(true);
        }
        else if (GameState.CurrentVehicle.IsNitro())
        {
            ShowTune(true);
            garageCamera.GetComponent<CameraRotate>().allowSwitching = false;
            garageCamera.GetComponent<CameraRotate>().disableSlide = true;
        }
        else
        {
            ShowScreen("DynoRoom", true, false, true, false, false, false, true);
            friendsListScreen.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Diesels are refused. Otherwise the paint shop is swapped for the wrap shop, and the car
    /// turns back to its default orientation instead of auto-rotating.
    /// </summary>
    public void ShowWrapShop()
    {
        if (GameState.CurrentVehicle != null && GameState.CurrentVehicle.category == VehicleCategory.Diesel)
        {
            PopMessage("Wraps are not available for diesels yet!");
            return;
        }

        Instance.autoRotate = false;
        rotateToDefault = true;
        paintShop.SetActive(false);
        wrapShop.SetActive(true);
        friendsListScreen.gameObject.SetActive(false);
    }

    public void TestRunNow()
    {
        ShowScreen("Race", true, false, true, true, false, true, true);
        raceScreen.ShowScreen("Tune");
    }

    /// <summary>
    /// Old handlers are cleared before the new ones are added, so a reused box never fires
    /// callbacks from an earlier prompt. The block button appears only when a block delegate is
    /// given.
    /// </summary>
    public void ShowYesNoBox(string yesButtonText, string noButtonText, EventDelegate yesDelegate, EventDelegate noDelegate, EventDelegate blockDelegate, string content)
    {
        this.yesButtonText.text = yesButtonText;
        this.noButtonText.text = noButtonText;
        yesNoBoxLabel.text = content;

        EventDelegate.Clear(yesButton.onClick);
        EventDelegate.Clear(noButton.onClick);
        EventDelegate.Add(yesButton.onClick, yesDelegate);
        EventDelegate.Add(noButton.onClick, noDelegate);

        if (blockDelegate != null)
        {
            blockButton.gameObject.SetActive(true);
            EventDelegate.Clear(blockButton.onClick);
            EventDelegate.Add(blockButton.onClick, blockDelegate);
        }
        else
        {
            blockButton.gameObject.SetActive(false);
        }

        yesNoBox.SetActive(true);
    }

    /// <summary>
    /// Replaces the cancel handler and records the show time; the cancel button stays hidden until
    /// Update has seen 20 seconds pass.
    /// </summary>
    public void ShowWaitBox(EventDelegate cancelDelegate, bool generic = false)
    {
        EventDelegate.Clear(cancelButton.onClick);
        EventDelegate.Add(cancelButton.onClick, cancelDelegate);
        waitBoxShownTime = Time.time;
        cancelButton.gameObject.SetActive(false);

        waitBox.SetActive(true);
    }

    public void Delay(int seconds)
    {
        StartCoroutine(DelayRoutine(seconds));
    }

    IEnumerator DelayRoutine(int seconds)
    {
        yield return new WaitForSeconds(seconds);
    }

    public void HideWaitBox()
    {
        waitBox.SetActive(false);
    }

    public void HideYesNoBox()
    {
        yesNoBox.SetActive(false);
    }

    /// <summary>
    /// Sets the title, then toggles the friends list open or closed based on its open flag.
    /// </summary>
    public void ShowFriendsList()
    {
        friendsListScreen.title.text = "Friends List";

        if (friendsListScreen.open)
        {
            friendsListScreen.CloseScreen();
        }
        else
        {
            friendsListScreen.OpenScreen();
        }
    }

    public void NotImplemented()
    {
        Instance.PopMessage("Not yet implemented!");
    }

    public void SetupDataLogger()
    {
        Instance.dataLogger.Populate(GameState.LastDataLog);
    }

    /// <summary>
    /// Fills the data logger with the last run's log and overlays Tune, with ShowGraphOnHide
    /// cleared.
    /// </summary>
    public void ShowDataLogger()
    {
        Instance.dataLogger.Populate(GameState.LastDataLog);
        Instance.ShowScreenSimple("Tune");
        TuneScreen.Instance.ShowGraphOnHide = false;
    }

    public void ShowMemberPrompt()
    {
        memberPrompt.SetActive(true);
    }

    public void HideMemberPrompt()
    {
        memberPrompt.SetActive(false);
    }

    /// <summary>
    /// Persists the refusal under "NoToMembershipOffer".
    /// </summary>
    public void NeverToMembershipOffer()
    {
        Instance.HideMemberPrompt();
        DataStore.SetInt("NoToMembershipOffer", 1);
    }

    /// <summary>
    /// A player with no cars goes straight to the car list; otherwise the class list is shown
    /// first. The dealership pointer is cleared in both cases.
    /// </summary>
    public void ShowDealership()
    {
        Debug.Log("Showing dealership");

        if (GameState.OwnedVehicles.Count == 0)
        {
            ShowScreen("CarList", true, false, true, false, false, false, true);
        }
        else
        {
            ShowScreen("ClassList", true, false, true, false, false, false, true);
        }

        garagePointer.SetActive(false);
    }

    /// <summary>
    /// Each category shortcut sets the static category before ShowScreen activates the CarList
    /// screen.
    /// </summary>
    public void ShowModernStreet()
    {
        CarListScreen.currentCategory = VehicleCategory.ModernStreet;
        ShowScreen("CarList", true, false, true, false, false, false, true);
    }

    public void ShowDiesel()
    {
        CarListScreen.currentCategory = VehicleCategory.Diesel;
        ShowScreen("CarList", true, false, true, false, false, false, true);
    }

    public void ShowOutlaw()
    {
        CarListScreen.currentCategory = VehicleCategory.Outlaw;
        ShowScreen("CarList", true, false, true, false, false, false, true);
    }

    public void ShowRetroStreet()
    {
        CarListScreen.currentCategory = VehicleCategory.RetroStreet;
        ShowScreen("CarList", true, false, true, false, false, false, true);
    }

    public void ShowProMod()
    {
        CarListScreen.currentCategory = VehicleCategory.ProMod;
        ShowScreen("CarList", true, false, true, false, false, false, true);
    }

    public void ShowFunnyCar()
    {
        CarListScreen.currentCategory = VehicleCategory.FunnyCar;
        ShowScreen("CarList", true, false, true, false, false, false, true);
    }

    public void ShowTopFuel()
    {
        CarListScreen.currentCategory = VehicleCategory.TopFuel;
        ShowScreen("CarList", true, false, true, false, false, false, true);
    }

    public void ShowUpgrade()
    {
        if (GameState.CurrentVehicle == null)
        {
            PopMessage(BUY_CAR);
            garagePointer.SetActive(true);
        }
        else
        {
            ShowScreen("Upgrade", true, false, true, true, false, true, true);
        }
    }

    /// <summary>
    /// Shows the gold price of GARAGE_COST and opens the buy-garage popup.
    /// </summary>
    public void ShowBuyGarage()
    {
        garageCostLabel.text = Utility.CashCostToGoldCost(GameState.GARAGE_COST).ToString();
        buyGaragePopup.SetActive(true);
    }

    /// <summary>
    /// Start above 5 means this is not the first page. Making the previous page's last vehicle
    /// current moves LoadVehicles back one page: from start 12 the new current index is 11, and the
    /// page starts at 6.
    /// </summary>
    public void PreviousGarage()
    {
        if (CurrentGarageStartIndex() > 5)
        {
            GameState.CurrentVehicleKey = GameState.OwnedVehicles[CurrentGarageStartIndex() - 1];
            LoadVehicles();
            MainScreen();
        }
    }

    /// <summary>
    /// Only when a vehicle exists past this page. From start 6 with 13 owned, index 12 becomes
    /// current, and the new page starts at 12.
    /// </summary>
    public void NextGarage()
    {
        if (GameState.OwnedVehicles.Count > CurrentGarageStartIndex() + 6)
        {
            GameState.CurrentVehicleKey = GameState.OwnedVehicles[CurrentGarageStartIndex() + 6];
            LoadVehicles();
            MainScreen();
        }
    }

    public void RefreshGarage()
    {
        LoadVehicles();
        MainScreen();
    }

    public void PurchaseNewGarage()
    {
        // Charges the gold equivalent of 20000 cash. On success one more garage raises capacity by
        // six, and the interrupted purchase is retried with the remembered currency.
        PurchaseStatus status = Purchase.ItemForGold(Utility.CashCostToGoldCost(20000));

        if (status == PurchaseStatus.OK)
        {
            GameState.GarageCount++;
            buyGaragePopup.SetActive(false);

            if (buyVehicleShouldUseGold)
            {
                BuyVehicleWithGold();
            }
            else
            {
                BuyVehicleWithCash();
            }
        }
        else
        {
            BuyGold("Looks like you don't have enough gold to buy a new garage. Purchase some here!");
            buyGaragePopup.SetActive(false);
        }
    }

    public void HideBuyGarage()
    {
        buyGaragePopup.SetActive(false);
    }

    /// <summary>
    /// Same as MainScreen but without the fade.
    /// </summary>
    public void MainNoFade()
    {
        Instance.garageCamera.gameObject.SetActive(true);
        ShowScreen("Main", true, true, true, false, true, false, false);
    }

    public void BackToCustomize()
    {
        ShowScreenSimple("BodyShopInvoice", false);
        ShowScreenSimple("MainBodyShop", false);
        HideScreen("PaintShop");
        HideScreen("BodyShop");
        HideScreen("WheelShop");
        HideScreen("WrapShop");
    }

    /// <summary>
    /// Without a car, shows the dealership pointer. Prestige vehicles and names containing "SHARK"
    /// are refused. Otherwise the body shop hub opens over the current screens with its sub-shops
    /// closed and the garage camera off.
    /// </summary>
    public void ShowCustomize()
    {
        if (GameState.CurrentVehicle == null)
        {
            PopMessage(BUY_CAR);
            garagePointer.SetActive(true);
        }
        else if (GameState.CurrentVehicle.isPrestige || GameState.CurrentVehicle.carName.ToUpper().Contains("SHARK"))
        {
            PopMessage("Prestige cars are cool enough already! You can't change their look.");
        }
        else
        {
            Instance.garageCamera.gameObject.SetActive(false);
            ShowScreenSimple("BodyShopInvoice", false);
            ShowScreen("MainBodyShop", false, false, true, false, false, true, false);
            HideScreen("PaintShop");
            HideScreen("BodyShop");
            HideScreen("WheelShop");
            HideScreen("WrapShop");
            garageCamera.allowSwitching = false;
        }
    }

    /// <summary>
    /// Activates every case-insensitive match without hiding anything else. With fade set it only
    /// triggers the fade-in in Update; it does not raise the fade first.
    /// </summary>
    public void ShowScreenSimple(string name, bool fade = false)
    {
        foreach (GameObject g in screens)
        {
            if (g.name.ToUpper() == name.ToUpper())
            {
                g.SetActive(true);
            }
        }

        if (fade)
        {
            screenLoaded = true;
        }
    }

    public void HideScreen(string name)
    {
        foreach (GameObject g in screens)
        {
            if (g.name.ToUpper() == name.ToUpper())
            {
                g.SetActive(false);
            }
        }
    }

    public void ShowPaint()
    {
        HideScreen("MainBodyShop");
        ShowScreenSimple("PaintShop");
    }

    public void ShowWheels()
    {
        HideScreen("MainBodyShop");
        ShowScreenSimple("WheelShop");
    }

    public void SetStyle()
    {
        GameState.CurrentVehicle.LoadUserData(GameState.CurrentVehicle.key);
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so music stops whenever it is disabled, or when asked off
    /// while playing.
    /// </summary>
    public void ToggleBackgroundMusic(bool on)
    {
        if (GameState.EnableMusic && on && !backgroundMusic.isPlaying)
        {
            backgroundMusic.Play();
        }
        else if (!GameState.EnableMusic || !on && backgroundMusic.isPlaying)
        {
            backgroundMusic.Stop();
        }
    }

    public void ShowSpinScreen()
    {
        spinScreen.SetActive(true);
    }

    public void PickNorth()
    {
        PickTerritory(Territory.NORTH);
    }

    public void PickSouth()
    {
        PickTerritory(Territory.SOUTH);
    }

    public void PickEast()
    {
        PickTerritory(Territory.EAST);
    }

    public void PickWest()
    {
        PickTerritory(Territory.WEST);
    }

    /// <summary>
    /// Stores the home territory, hides the picker, grants one spin token, queues two welcome
    /// awards and shows the first, then points at the dealership.
    /// </summary>
    public void PickTerritory(Territory territory)
    {
        GameState.TerritorySet = 1;
        GameState.HomeTerritory = territory;
        territoryPicker.SetActive(false);

        GameState.AddSpinTokens(1);
        Instance.AddAward("Welcome to the " + territory.ToString() + "!\r\nWe've given you 1 spin token!");
        Instance.AddAward("Now it's time to buy a car. We've given you $25,000 to start, which is enough for a car and some mods!\r\n\r\nVisit the Dealership!");
        Instance.ShowAward(true);
        garagePointer.SetActive(true);
    }

    public void ShowManageGarage()
    {
        manageGarageScreen.SetActive(true);
    }

    public void AwardsDone()
    {
        // Opens the spin screen once when a spin was requested for the end of the awards, and
        // clears the request.
        if (showSpinOnAwardsDone)
        {
            showSpinOnAwardsDone = false;
            ShowSpinScreen();
            return;
        }
    }

    public void BecomeMember()
    {
        BuyGold();
        memberPrompt.SetActive(false);
    }

    public void LoadSettings()
    {
        if (GameState.EnableMusic && !backgroundMusic.isPlaying)
        {
            backgroundMusic.Play();
        }
        else if (!GameState.EnableMusic)
        {
            backgroundMusic.Stop();
        }

        if (GameState.EnableSound)
        {
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
        }

        // Default quality is 2. A width above 1920 that is also over half the original, or quality
        // 1 at 1920 or wider, halves the resolution, so 2560x1440 becomes 1280x720. Quality 2
        // restores the original size when the current width is smaller and the original is at most
        // 1920 wide.
        int quality = DataStore.GetInt("GraphicsQuality", 2);

        if ((Screen.width > OriginalResolution.x / 2f && Screen.width > 1920) || (quality == 1 && Screen.width >= 1920))
        {
            Screen.SetResolution(Screen.width / 2, Screen.height / 2, true);
            Debug.Log("Resolution modified to : " + Screen.currentResolution.width + " x " + Screen.currentResolution.height);
        }
        else if (quality == 2 && Screen.width < OriginalResolution.x && OriginalResolution.x <= 1920)
        {
            Screen.SetResolution((int)OriginalResolution.x, (int)OriginalResolution.y, true);
            Debug.Log("Resolution modified to (2): " + Screen.currentResolution.width + " x " + Screen.currentResolution.height);
        }
        else
        {
            Debug.Log("Resolution unmodified");
            Debug.Log("Width: " + Screen.width);
            Debug.Log("Original: " + OriginalResolution.x);
        }
    }

    public void ShowSettings()
    {
        // Closes the friends list before the settings screen opens.
        friendsListScreen.CloseScreen();
        ShowScreen("Settings", true, false, true, true, false, false, true);
    }

    public void ShowPrivacyPolicy()
    {
        Application.OpenURL("http://racing-site.example/privacy.html");
    }

    public void ShowTermsOfUse()
    {
        Application.OpenURL("http://racing-site.example/terms.html");
    }
}
