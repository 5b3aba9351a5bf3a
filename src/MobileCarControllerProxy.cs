/*
 * Runs one drag-race car through a whole pass: burnout, creeping into the pre-stage and stage
 * beams, launch, shifting, overrev and the shutdown once the run is complete. The same code drives
 * the local player, who works it through mouse or touch raycasts against named UI colliders, and
 * an AI opponent, which works from timers and a random reaction delay. Initialize resets every run
 * flag and subscribes to the RaceTiming events, and HandleReset calls it again for each new run.
 * Update advances the flag state machine (burnoutStarted, burnoutComplete, preStaged, staged,
 * launched) and copies throttlePercentage to the AxisCarController, while FixedUpdate applies the
 * forces for creeping, the launch bump, fuel-car thrust and backing into pre-stage. In multiplayer
 * only the owning photon view simulates; a remote copy is moved by OnPhotonSerializeView and
 * SyncedMovement, and Destroy must be called to unhook the events.
 */
using System;
using UnityEngine;

public class MobileCarControllerProxy : Photon.MonoBehaviour {
	public GameObject car;

	/// <summary>
	/// Compared with the laneIndex argument of every RaceTiming event so that a car reacts only to
	/// its own lane, and used to index RaceTiming.runComplete.
	/// </summary>
	public int myLaneIndex;

	public bool isAI;

	/// <summary>
	/// While launch control is held, this value is written into carDrivetrain.maxRPM and acts as
	/// the rev limit; at launch the cached maxRPM is put back. UpdateTune overwrites it with
	/// tune.launchRPM.
	/// </summary>
	public float launchRPM = 5000;

	/// <summary>
	/// Bottom of the rear grip range in SetTireGrip: a perfectly cold or overheated tire gets close
	/// to this value before the other floors apply.
	/// </summary>
	float tireGripLow = 1.5f;

	private float effectiveGrip;

	/// <summary>
	/// When the player releases the burnout with the tire temperature gauge below this value, a
	/// warning message is shown.
	/// </summary>
	float burnoutWarning = 30;

	public float lastShift = 0;
	/// <summary>
	/// Base RPM for AI upshifts. After each shift, nextShiftRPM is drawn again within
	/// ±shiftPointSwingPercentage, so 7200 with 0.01 lands between 7128 and 7272.
	/// </summary>
	public int shiftPoints = 7200;

	public int rollCoalRPM = 4000;

	/// <summary>
	/// The AI reaction delay, randomReaction, is drawn from [maxReaction, maxReaction + 0.08] on
	/// each Initialize.
	/// </summary>
	public float maxReaction = 1.0f;

	/// <summary>
	/// RPM above which the overrev clock in Update runs. HandleReset replaces it with the MaxRevs
	/// of the current or hired-gun vehicle.
	/// </summary>
	float maximumRevs = 7700;

	/// <summary>
	/// Minimum seconds between two AI upshifts, measured from lastShift.
	/// </summary>
	float shiftDelay = 0.3f;
	public float shiftPointSwingPercentage = 0.01f;

	public float fullStageDelayMin = 1.0f;
	public float fullStageDelayMax = 4.0f;
	/// <summary>
	/// Seconds the AI waits after pre-staging before it creeps into stage, drawn from
	/// [fullStageDelayMin, fullStageDelayMax] on each Initialize.
	/// </summary>
	public float fullStageDelay;

	/// <summary>
	/// Seconds after loadTime before the AI starts its burnout.
	/// </summary>
	public float burnoutDelay = 2f;

	/// <summary>
	/// Length of the AI burnout, drawn from [minBurnoutTime, maxBurnoutTime] on each Initialize;
	/// the player ends the burnout by lifting or at full tire temperature instead.
	/// </summary>
	public float burnoutTime;

	float minBurnoutTime = 4f;

	float maxBurnoutTime = 6f;

	/// <summary>
	/// For this many seconds after launch, Update ramps the player's rear grip up from zero.
	/// </summary>
	float gripGainTime = 0.2f;

	/// <summary>
	/// Scales fuel-car thrust during the first 1.5 seconds after launch. SetTireGrip sets it from
	/// tire condition.
	/// </summary>
	float fuelCarGripPercentage = 1.0f;

	/// <summary>
	/// The RPM last sent over the network; a new value is sent only when the RPM has moved more
	/// than 500 away from it.
	/// </summary>
	float lastRPM;

	/// <summary>
	/// While true and no hard stop is flagged, FixedUpdate pushes the car forward with 1000 units
	/// of force every step. The player sets it by holding the staging button, and releasing the
	/// button or a hard stop clears it.
	/// </summary>
	public bool slowRoll = false;
	int previousThrottle = -1;

	public float totalRunForce;

	public ParticleSystem[] purge;

	public AudioSource purgeSound, turboSound;

	public WheelieBar wheelieBar;

	public ChuteDeployer chuteDeployer;

	/// <summary>
	/// Time at which the player let go of an armed launch control. Once delayBox seconds have
	/// passed since then, Update sets triggerLaunch; 0 means there has been no release.
	/// </summary>
	public float launchReleased = 0.0f;

	/// <summary>
	/// Together with launchControlActivated while staged, this fires the launch block on the next
	/// Update.
	/// </summary>
	public bool triggerLaunch = false;

	public ParticleSystem smokeLeft, smokeRight, smokeBlowup;

	public bool isDyno = false;

	float loadTime;

	float burnoutStartTime = 0f;

	/// <summary>
	/// A value of -1 means the launch bump has not been computed yet. FixedUpdate computes it once,
	/// on the first step of the helper window, and Initialize clears it again.
	/// </summary>
	float launchHelperAmount = -1;

	/// <summary>
	/// Set to Time.time when the car pre-stages; the AI compares it with fullStageDelay.
	/// </summary>
	float preStagedTime = 5000;

	/// <summary>
	/// Tire-temperature grip factor in [0.1, 1] from SetTireGrip. It also scales the launch bump
	/// for non-Street player classes.
	/// </summary>
	float gripPercentage = 1.0f;

	/// <summary>
	/// The launch bump uses power normalised between launchHelperPowerMin and launchHelperPowerMax,
	/// multiplied by launchHelperMax and a class factor, and fades out over launchHelperDuration
	/// seconds.
	/// </summary>
	float launchHelperMax = 10000;
	float launchHelperDuration = 1.0f;

	float launchHelperPowerMax = 1600;
	float launchHelperPowerMin = 500;

	bool braking = false;

	public Transform preStagedBeam;
	public Transform stagedBeam;

	/// <summary>
	/// Seconds after the expected green light at which the AI launches.
	/// </summary>
	float randomReaction;

	/// <summary>
	/// RPM at which the AI takes its next upshift; it starts at shiftPoints.
	/// </summary>
	float nextShiftRPM = 0;

	public bool canBlowUp = true;

	private bool launched = false;

	private bool staged = false;

	private bool preStaged = false;

	private bool greenLight = false;

	private float greenLightTime = 0;

	private float launchedTime = 0;

	private float expectedGreenTime = 0;

	private bool startedPreStage = false;

	private bool burnoutComplete = false;

	private bool burnoutStarted = false;

	private float burnoutStoppedTime = 0;

	public Transform contactPoint;

	public bool blewUp = false;

	/// <summary>
	/// Time of the first frame the engine went above maximumRevs during the run; 0 means the clock
	/// is not running.
	/// </summary>
	float startedToOverrevTime = 0;

	/// <summary>
	/// Seconds of overrev, counted from startedToOverrevTime, before the engine blows.
	/// </summary>
	float blowUpThreshold = 3f;

	public int graphicsQuality = 2;

	bool isDQd = false;

	/// <summary>
	/// Time the burnout ended. FixedUpdate waits 5 seconds from this before it lets a car that is
	/// backing into pre-stage start creeping.
	/// </summary>
	float burnoutCompleteTime = 0;

	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;

	float currentOffset = 0;
	
	private Transform throttleHandle;

	public float powerPercentage = 1.0f;

	public AxisCarController carController;

	Drivetrain carDrivetrain;

	Axles carAxles;

	float maxRPM;

	/// <summary>
	/// The throttle Update writes to carController.throttleOverride near the end of every frame, so
	/// any throttleOverride set directly elsewhere lasts only until that copy. FixedUpdate also
	/// checks it for exactly 1.
	/// </summary>
	float throttlePercentage = 0;

	/// <summary>
	/// True while the launch is armed, with RPM held at launchRPM, waiting for triggerLaunch; the
	/// launch block clears it.
	/// </summary>
	bool launchControlActivated = false;

	/// <summary>
	/// While true, FixedUpdate creeps the car toward the next beam. StartRollForward sets it;
	/// staging, a DQ and CancelRollForward clear it.
	/// </summary>
	bool rollForward = false;

	float originalDrag, originalFrontGrip;

	/// <summary>
	/// The rear forward grip read from the axles in Initialize. It is the baseline for SetTireGrip,
	/// for the post-launch grip ramp and for the AI grip restore at launch.
	/// </summary>
	public float originalRearGrip;

	bool started;

	/// <summary>
	/// One-shot flag set on full stage so that the AI arms its launch only once per run.
	/// </summary>
	bool justFullyStaged = false;

	/// <summary>
	/// With this set, purging lights both purge systems; without it only the first.
	/// </summary>
	public bool doublePurge = false;

	public bool disablePurge = false;

	/// <summary>
	/// Rear wheel radius captured in Initialize.
	/// </summary>
	public float originalRearRadius;

	/// <summary>
	/// Set by Destroy. Update, FixedUpdate, Initialize and the staging and green-light handlers
	/// return early once it is set.
	/// </summary>
	bool destroyed;

	/// <summary>
	/// Side chosen at random when a spin begins; Wiggle keeps pushing the nose that way until the
	/// spin ends.
	/// </summary>
	Vector3 slideDirection = Vector3.zero;

	/// <summary>
	/// Signed lateral offset from the lane centre that Wiggle steers toward. Its sign is flipped to
	/// the other side of the car, with a random size from [grooveCutOffMin, grooveCutOffMax].
	/// </summary>
	float grooveCutOff;

	float grooveCutOffMin = 0.5f;
	float grooveCutOffMax = 1.0f;

	public float startedSpin = 0f;

	public ParticleSystem[] flames;

	public long addedPower = 0;

	/// <summary>
	/// Seconds between the player releasing launch control and the launch. Initialize copies it
	/// from the vehicle tune except in hired-gun races.
	/// </summary>
	public float delayBox;

	/// <summary>
	/// Time a two-finger touch or right-button brake hold began during a run; 0 when no such hold
	/// is pending.
	/// </summary>
	public float doubleTapStart = 0;

	public ClutchDynamics clutchDynamics;

	Rigidbody carRigidbody;

	/// <summary>
	/// Set by StopBurnout for classes that back into pre-stage. FixedUpdate pulls the car back
	/// until it is behind the beam, then starts the creep and clears the flag.
	/// </summary>
	bool setupPrestage;

	public Transform myTransform;

	public Rigidbody myRigidBody;

	public Vehicle currentVehicle;

	public SoundController soundController;

	#region Roll Coal

	/// <summary>
	/// Lerp rate per second for fading the roll-coal tint between its start and end colours.
	/// </summary>
	public float rollCoalFadeDamping;
	public Color rollCoalStartColor, rollCoalEndColor;

	public ParticleSystem rollCoalLeft;
	public ParticleSystem rollCoalRight;
	public ParticleSystem rollCoalHood;
	public ParticleSystem rollCoalSingleStack;

	public Material rollCoalLeftMaterial;
	public Material rollCoalRightMaterial;
	public Material rollCoalHoodMaterial;
	public Material rollCoalSingleMaterial;

	#endregion

	private float timeTillNextAntiLag = 0;

	private int previousSpinGear = 0;

	/// <summary>
	/// Caches the transform and rigidbody. Wiggle uses myRigidBody, and Initialize caches the
	/// transform again because it may run before Start.
	/// </summary>
	private void Start() {
		myTransform = this.transform;
		myRigidBody = GetComponent<Rigidbody>();
	}

	public bool IsMine {
		get {
			return photonView.isMine;
		}
	}

	/// <summary>
	/// Resets the car for a new run and wires it to RaceTiming. It returns early for a remote copy
	/// in multiplayer, or when there is no photon view in a multiplayer race, so only the owning
	/// client sets up physics, UI and events. GameState.currentRace must be set before this is
	/// called.
	/// </summary>
	public void Initialize() {
		if(this == null || destroyed || ((photonView == null || (photonView != null && !photonView.isMine)) && GameState.currentRace.type == RaceType.MULTIPLAYER)) {
			return;
		}

		// A graphicsQuality of 1 later lowers the burnout smoke emission in StartBurnout.
		this.graphicsQuality = DataStore.GetInt("GraphicsQuality", 2);

		this.myTransform = this.transform;

		carController = gameObject.GetComponent<AxisCarController>();
		carDrivetrain = gameObject.GetComponent<Drivetrain>();
		carAxles = gameObject.GetComponent<Axles>();
		wheelieBar = gameObject.GetComponent<WheelieBar>();

		soundController = gameObject.GetComponent<SoundController>();

		everyoneStaged = false;
		hardStop = false;

		if(rollCoalLeft != null) {
			rollCoalLeftMaterial = rollCoalLeft.GetComponent<Renderer>().material;
		}

		if(rollCoalRight != null) {
			rollCoalRightMaterial = rollCoalRight.GetComponent<Renderer>().material;
		}

		if(rollCoalHood != null) {
			rollCoalHoodMaterial = rollCoalHood.GetComponent<Renderer>().material;
		}

		if(rollCoalSingleStack != null) {
			rollCoalSingleMaterial = rollCoalSingleStack.GetComponent<Renderer>().material;
		}

		// The drivetrain's rigidbody is fetched only once; later Initialize calls reuse it.
		if(carRigidbody == null) {
			carRigidbody = carDrivetrain.gameObject.GetComponent<Rigidbody>();
		}

		// This needs myTransform, assigned above, because it searches child paths from it.
		SetupPurgeAndParachutes();

		if(GameState.currentRace.type != RaceType.HIREDGUN && !isAI) {
			if(currentVehicle.hasNitrous) {
				UIController.Instance.purgeButton.SetActive(true);
			} else {
				UIController.Instance.purgeButton.SetActive(false);
			}

			if(currentVehicle.HasModificationInstalled("Double Purge Kit")) {
				doublePurge = true;
			} else {
				doublePurge = false;
			}

			if(GameState.currentRace.type == RaceType.TESTNTUNE) {
				UIController.Instance.trackTune.SetActive(true);
			} else {
				UIController.Instance.trackTune.SetActive(false);
			}

			// Marks the shift zone on the UI from the peak RPM of the vehicle's power curve.
			UIController.Instance.SetPerfectShiftZone(GameState.CurrentVehicle.PowerCalculation.GetPeakRPM());
		} else if(!isAI) {
			UIController.Instance.purgeButton.SetActive(false);
		}

		if(!isAI) {
			UIController.Instance.enableRPMFlash = false;
		}

		if(GameState.currentRace.type != RaceType.HIREDGUN && !isAI) {
			if(currentVehicle.hasParachutes || currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
				UIController.Instance.parachuteUI.SetActive(true);
			} else {
				UIController.Instance.parachuteUI.SetActive(false);
			}
		} else if(!isAI) {
			UIController.Instance.parachuteUI.SetActive(false);
		}

		if(MultiplayerManager.Instance != null) {
			MultiplayerManager.Instance.hadNetworkedCar = false;
		}

		// Initialize runs again on every reset, so each handler is taken off before it is added.
		RaceTiming.Instance.Reset -= HandleReset;
		RaceTiming.Instance.HardStop -= HandleHardStop;
		RaceTiming.Instance.Reset += HandleReset;
		RaceTiming.Instance.HardStop += HandleHardStop;

		// Baselines taken from the axles as they are now. StopBurnout restores the front value,
		// and the rear value feeds SetTireGrip, the launch ramp and the AI launch.
		originalFrontGrip = carAxles.frontAxle.forwardGripFactor;
		originalRearGrip = carAxles.rearAxle.forwardGripFactor;
		originalRearRadius = carAxles.rearAxle.rightWheel.radius;

		carRigidbody.velocity = Vector3.zero;
		// Gear index 2 holds first gear, since UpdateTune copies firstRatio into gearRatios[2].
		carDrivetrain.gear = 2;

		carDrivetrain.rpm = 0;

		carDrivetrain.wheelTireVelo = 0;

		// All four wheels are stopped so that no spin carries over from a previous run.
		carAxles.allWheels[0].angularVelocity = 0f;
		carAxles.allWheels[1].angularVelocity = 0f;
		carAxles.allWheels[2].angularVelocity = 0f;
		carAxles.allWheels[3].angularVelocity = 0f;

		isDQd = false;
		launched = false;
		staged = false;
		preStaged = false;
		greenLight = false;
		greenLightTime = 0;
		launchedTime = 0;
		expectedGreenTime = 0;
		preStagedTime = 5000;
		startedPreStage = false;
		burnoutComplete = false;
		burnoutStarted = false;
		burnoutStoppedTime = 0;
		burnoutStartTime = 0;
		lastShift = 0;
		throttlePercentage = 0;
		launchControlActivated = false;
		rollForward = false;
		triggerLaunch = false;
		launchReleased = 0;
		blewUp = false;
		startedToOverrevTime = 0;
		launchHelperAmount = -1;

		loadTime = 0;
		burnoutStartTime = 0;

		// Brake held and clutch out: the car sits still until a burnout, a creep or the launch
		// releases it.
		carController.brakeOverride = true;
		carController.throttleOverride = 0;
		carController.clutchDisengaged = true;

		nextShiftRPM = shiftPoints;

		// New random AI timing is drawn on each Initialize, so every reset gives a slightly
		// different opponent.
		randomReaction = UnityEngine.Random.Range(maxReaction, maxReaction + 0.08f);
		fullStageDelay = UnityEngine.Random.Range(fullStageDelayMin, fullStageDelayMax);
		burnoutTime = UnityEngine.Random.Range(minBurnoutTime, maxBurnoutTime);

		RaceTiming.Instance.GreenLightExpected -= GreenLightExpected;
		RaceTiming.Instance.EveryoneStaged -= HandleEveryoneStaged;
		RaceTiming.Instance.GreenLightExpected += GreenLightExpected;
		RaceTiming.Instance.EveryoneStaged += HandleEveryoneStaged;

		UIController.Instance.brakeButton.SetActive(false);

		RaceTiming.Instance.Staged -= HandleStaged;
		RaceTiming.Instance.DQ -= HandleDQ;
		RaceTiming.Instance.Staged += HandleStaged;
		RaceTiming.Instance.DQ += HandleDQ;

		maxRPM = carDrivetrain.maxRPM;

		// Drag is zeroed first, so originalDrag, which later restores are taken from, is captured
		// as that zeroed value.
		carRigidbody.drag = 0;
		originalDrag = carRigidbody.drag;

		if(!isAI) {
			UIController.Instance.shiftLabel.text = "Burnout";
			UIController.Instance.SetTireTemp(0);
			// The nitrous bottle starts each run at 145 and is shown on the gauge at once.
			currentBottlePressure = 145;
			SetNitrousPressure();

			// The utility gauge shows boost for power adders other than nitrous, bottle pressure
			// for nitrous, and is hidden when there is no power adder.
			if(GameState.CurrentVehicle.PowerAdder != null && GameState.CurrentVehicle.PowerAdder.Type != PowerAdderType.Nitrous) {
				UIController.Instance.utilityGaugeParent.SetActive(true);

				UIController.Instance.utilityGaugeTitle.text = "BOOST";

				UIController.Instance.utilityGaugeOutline.gameObject.SetActive(true);
				UIController.Instance.utilityGaugeOutlineNitrous.gameObject.SetActive(false);
			} else if(GameState.CurrentVehicle.PowerAdder != null && GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Nitrous) {
				UIController.Instance.utilityGaugeTitle.text = "PSI (x10)";
				UIController.Instance.utilityGaugeOutline.gameObject.SetActive(false);
				UIController.Instance.utilityGaugeOutlineNitrous.gameObject.SetActive(true);
			} else {
				UIController.Instance.utilityGaugeParent.SetActive(false);
			}

			if(GameState.currentRace.type != RaceType.HIREDGUN) {
				delayBox = currentVehicle.tune.delayBox;
			}

			if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
				carController.clutchDisengaged = true;
			}
		}

		// Start of the AI burnout timer compared with burnoutDelay in Update.
		loadTime = Time.time;

		if(!isAI) {
			UIController.Instance.HideAllTips();

			if(GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
				if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
					UIController.Instance.burnoutTip_Street.SetActive(true);
					UIController.Instance.tireTempTip_Street.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Only raises the flag. Update then holds the brake and clears slowRoll every frame before
	/// launch, and FixedUpdate stops the slow-roll push.
	/// </summary>
	private void HandleHardStop(int laneIndex) {
		if(laneIndex == myLaneIndex) {
			hardStop = true;
		}
	}

	private void HandleEveryoneStaged() {
		everyoneStaged = true;
	}

	/// <summary>
	/// Runs Initialize first, then refreshes the overrev limit from whichever vehicle is active. If
	/// neither vehicle is set, the previous maximumRevs is kept.
	/// </summary>
	private void HandleReset() {
		Initialize();
		Debug.Log("RESETTING");

		if(GameState.CurrentVehicle == null && GameState.CurrentHiredGunVehicle != null) {
			maximumRevs = GameState.CurrentHiredGunVehicle.MaxRevs();
		} else if(GameState.CurrentVehicle != null) {
			maximumRevs = GameState.CurrentVehicle.MaxRevs();
		}
	}

	/// <summary>
	/// A DQ for this lane holds the brake and stops any creep. isDQd is reset on the next
	/// Initialize.
	/// </summary>
	private void HandleDQ(int laneIndex) {
		if(laneIndex == myLaneIndex && carController != null) {
			isDQd = true;

			carController.brakeOverride = true;

			CancelRollForward();
		}
	}

	/// <summary>
	/// Detaches every RaceTiming handler that Initialize attached and sets destroyed, which makes
	/// the per-frame methods return early.
	/// </summary>
	public void Destroy() {
		RaceTiming.Instance.Reset -= HandleReset;
		RaceTiming.Instance.Staged -= HandleStaged;
		RaceTiming.Instance.DQ -= HandleDQ;
		RaceTiming.Instance.HardStop -= HandleHardStop;
		RaceTiming.Instance.GreenLightExpected -= GreenLightExpected;
		RaceTiming.Instance.EveryoneStaged -= HandleEveryoneStaged;

		destroyed = true;
	}

	/// <summary>
	/// Target position from the latest network packet, with y pinned to 0.55.
	/// </summary>
	private Vector3 latestCorrectPos;

	private Quaternion latestCorrectRot;

	/// <summary>
	/// Position of the remote car when that packet arrived; SyncedMovement interpolates from here.
	/// </summary>
	private Vector3 onUpdatePos;

	/// <summary>
	/// Seconds since the latest packet, used as the interpolation clock.
	/// </summary>
	float fraction;

	/// <summary>
	/// Change in z between the last two packets, which drives the remote wheel spin.
	/// </summary>
	float offsetValue;

	float lastUpdate;

	#region Chutes/Purge

	/// <summary>
	/// Deploys the chutes found by SetupPurgeAndParachutes.
	/// </summary>
	public void PullParachutes() {
		chuteDeployer.Deploy();
	}

	float targetBottlePressure = 100.0f;

	/// <summary>
	/// Clamped to [20, 200]. With a nitrous power adder it rises 0.01 per FixedUpdate and drops 0.5
	/// per frame while the purge button is held.
	/// </summary>
	float currentBottlePressure = 100.0f;

	/// <summary>
	/// Finds the chute deployer and the two purge particle systems by child path under Car, and
	/// matches audio sources by clip name regardless of case; when several match, the last one
	/// wins. The turbo search runs again outside the purge block so that turboSound is found even
	/// without a purge system. Update calls this again when a remote car first shows up.
	/// </summary>
	public void SetupPurgeAndParachutes() {
		AudioSource[] sounds = gameObject.GetComponents<AudioSource>();

		var chuteSystem = this.myTransform.Find("Car/ParachuteSystem");

		if(chuteSystem != null) {
			chuteDeployer = chuteSystem.Find("Parachutes").Find("ChuteContainer").GetComponent<ChuteDeployer>();
		} else {
			Debug.Log("No chute!");
		}

		var purgeSystem = this.myTransform.Find("Car/PurgeSystem");

		if(purgeSystem != null) {
			purge = new ParticleSystem[] {
				purgeSystem.Find("Purge1").GetComponent<ParticleSystem>(),
				purgeSystem.Find("Purge2").GetComponent<ParticleSystem>()
					};

			foreach(AudioSource source in sounds) {
				if(source.clip.name.ToLower() == "purge") {
					purgeSound = source;
				}

				if(source.clip.name.ToLower() == "turbo") {
					turboSound = source;
				}
			}
		}

		foreach(AudioSource source in sounds) {
			if(source.clip.name.ToLower() == "turbo") {
				turboSound = source;
			}
		}
	}

	/// <summary>
	/// Remote-facing purge toggle. It does nothing unless both purge systems exist. The second
	/// system lights only with doublePurge, while turning off stops both; purgeSound must be set.
	/// </summary>
	public void Purge(bool on) {
		if(purge == null || purge.Length < 2) {
			return;
		}

		if(purge.Length == 1 && purge[0] == null) {
			return;
		}

		if(purge.Length == 2 && (purge[0] == null || purge[1] == null)) {
			return;
		}

		if(on && !disablePurge) {
			if(!purge[0].isPlaying || !purge[0].enableEmission) {
				purge[0].Play();
				purge[0].enableEmission = true;
			}

			if(doublePurge) {
				if(!purge[1].isPlaying || !purge[1].enableEmission) {
					purge[1].Play();
					purge[1].enableEmission = true;
				}
			}

			// if the purge sound isn't already playing, play it

			if(!purgeSound.isPlaying) {
				purgeSound.Play();
			}
		} else {
			if(purge[0].isPlaying) {
				purge[0].Stop();
				purge[0].enableEmission = false;
			}

			if(purge[1].isPlaying) {
				purge[1].Stop();
				purge[1].enableEmission = false;
			}

			if(purgeSound.isPlaying) {
				purgeSound.Stop();
			}
		}
	}

	#endregion

	private void CancelRollForward() {
		rollForward = false;
	}

	/// <summary>
	/// Creeping also enables race timing for this car's lane: the opponent lane for the AI, the
	/// player lane otherwise.
	/// </summary>
	private void StartRollForward() {
		rollForward = true;

		if(isAI) {
			RaceTiming.Instance.enableTiming[RaceTiming.Instance.opponentLaneIndex] = true;
		} else {
			RaceTiming.Instance.enableTiming[RaceTiming.Instance.playerLaneIndex] = true;
		}
	}

	public bool everyoneStaged = false;

	public bool hardStop = false;

	bool wasSpinning = false;

	/// <summary>
	/// The camera retarget runs before the ownership guard, so the camera also moves when a remote
	/// car stages in its lane. For the owned car the brake is set and the creep stopped at each
	/// beam. A full stage sets staged and the one-shot justFullyStaged; otherwise the pre-stage
	/// time is recorded.
	/// </summary>
	private void HandleStaged(int laneIndex, bool fullyStaged) {
		if(laneIndex == myLaneIndex) {
			UIController.Instance.carCamera.GetComponent<CarCameras>().lookOffsetXTarget = 0;
			UIController.Instance.carCamera.GetComponent<CarCameras>().streetDistanceTarget = 4.5f;
		}

		if(this == null || destroyed || (!photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER)) {
			return;
		}

		if(laneIndex == myLaneIndex) {
			carController.brakeOverride = true;
			throttlePercentage = 0;

			CancelRollForward();

			if(fullyStaged) {
				if(currentVehicle != null && (currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel)) {
					UIController.Instance.shiftLabel.text = "Gas";
				} else {
					if(!isAI) {
						UIController.Instance.shiftLabel.text = "Shift";
					}
				}

				staged = true;
				justFullyStaged = true;
				if(!isAI && GameState.currentRace.isTutorial) {
					Tutorial.Instance.Staged();
				}

				if(!isAI && GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
					if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
						UIController.Instance.stageTip_Street.SetActive(false);
						UIController.Instance.fullyStagedTip_Street.SetActive(true);
					} else {
						UIController.Instance.stageTip_ProMod.SetActive(false);

						if(GameState.currentEvent.VehicleClass == VehicleClass.FunnyCar) {
							UIController.Instance.stageTip_FunnyCar.SetActive(false);
							UIController.Instance.launchTip_FunnyCar.SetActive(true);
							UIController.Instance.launchTip_FunnyCarArrow.SetActive(true);
						}
					}
				}
			} else {
				preStagedTime = Time.time;
				preStaged = true;
				if(!isAI && GameState.currentRace.isTutorial) {
					Tutorial.Instance.PreStaged();
				}

				if(!isAI && GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
					if(GameState.currentEvent.VehicleClass == VehicleClass.ProMod || GameState.CurrentVehicle.category == VehicleCategory.Outlaw) {
						UIController.Instance.stageTip_ProMod.SetActive(true);
					}

					if(GameState.currentEvent.VehicleClass == VehicleClass.FunnyCar) {
						UIController.Instance.stageTip_FunnyCar.SetActive(true);
					}

					if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
						UIController.Instance.stageTip_Street.SetActive(true);
						UIController.Instance.burnoutCompleteTip_Street.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Records when the green light is due. ProMod, Outlaw and nitro cars add 0.3 s, so for them
	/// the AI reaction delay counts from 0.3 s later.
	/// </summary>
	private void GreenLightExpected(int laneIndex, float expectedTime) {
		if(this == null || destroyed || (!photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER)) {
			return;
		}

		if(laneIndex == myLaneIndex) {
			expectedGreenTime = expectedTime;

			if(currentVehicle.Class == VehicleClass.ProMod || currentVehicle.category == VehicleCategory.Outlaw || currentVehicle.IsNitro()) {
				expectedGreenTime += 0.3f;
			}
		}
	}

	/// <summary>
	/// Body speed is rounded to an int after scaling the rigidbody velocity by 2.23, then used to
	/// size all four roll-coal plumes.
	/// </summary>
	void LateUpdate() {
		int speed = 0;

		if(carDrivetrain != null) {
			speed = Mathf.RoundToInt(carDrivetrain.gameObject.GetComponent<Rigidbody>().velocity.magnitude * 2.23f);
		}

		RollCoal(rollCoalLeft, speed);
		RollCoal(rollCoalRight, speed);
		RollCoal(rollCoalHood, speed);
		RollCoal(rollCoalSingleStack, speed);
	}

	#region Roll Coal

	/// <summary>
	/// Three speed bands set the particle lifetime, speed and size; at 40 or less nothing is
	/// changed and the last values remain. For example, a speed of 90 falls in the middle band:
	/// lifetime 0.8, speed 6, size 3.
	/// </summary>
	public void RollCoal(ParticleSystem particles, int speed) {
		if(particles != null && particles.gameObject != null && particles.gameObject.activeInHierarchy) {
			if(particles != null && speed > 100) {
				particles.startLifetime = .6f;
				particles.startSpeed = 8;
				particles.startSize = 4;
			} else if(particles != null && speed > 80) {
				particles.startLifetime = .8f;
				particles.startSpeed = 6;
				particles.startSize = 3;
			} else if(particles != null && speed > 40) {
				particles.startLifetime = .9f;
				particles.startSpeed = 5;
				particles.startSize = 2.5f;
			}
		}
	}

	#endregion

	/// <summary>
	/// Runs only for the owned car, or for any car outside multiplayer, and needs a current race.
	/// </summary>
	void FixedUpdate () {
		if(this == null || GameState.currentRace == null || destroyed || (!photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER)) {
			return;
		}

		// calculate distance for prestage or staged

		float targetDistance = RaceTiming.Instance.preStagedBeam.position.z;

		// The creep targets the pre-stage beam until the car has pre-staged, then the stage beam.
		if(preStaged) {
			targetDistance = RaceTiming.Instance.stagedBeam.position.z;
		}

		// After launch, while moving forward, a pitch x angle between 40 and 355 degrees pushes
		// the car backward in proportion to 355 - x. For example, x = 345 gives angle 10 and 4000
		// units of force.
		if(launched) {
			if(carRigidbody.velocity.z >= 0) {
				if(this.transform.rotation.eulerAngles.x < 355 && this.transform.rotation.eulerAngles.x > 40) {
					var angle = 355 - this.transform.rotation.eulerAngles.x;
					carRigidbody.AddForce(-Vector3.forward * (angle * 400));
				}
			}
		}

		if(!isAI) {
			CheckSpin();

			if(GameState.CurrentVehicle.PowerAdder != null && GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Nitrous) {
				currentBottlePressure = Mathf.Clamp(currentBottlePressure + .01f, 20, 200);
			}

			// Holding two fingers, or the right mouse button, during a run cuts throttle and holds
			// the brake. Full throttle comes back on the first frame without the hold once more
			// than one second has passed since the hold began: a hold from t = 10 released at t =
			// 10.4 keeps braking until just after t = 11.
			if(Input.touchCount > 1 || Input.GetMouseButton(1)) {
				if(launched && !RaceTiming.Instance.runComplete[myLaneIndex]) {
					if(doubleTapStart == 0) {
						doubleTapStart = Time.time;
					}

					carController.brakeOverride = true;
					throttlePercentage = 0;
					carController.throttleOverride = 0;
					carController.fullThrottleOverride = false;
				}
			} else {
				if(launched && !blewUp && !RaceTiming.Instance.runComplete[myLaneIndex] && Time.time - doubleTapStart > 1f && doubleTapStart > 0f) {
					carController.brakeOverride = false;
					throttlePercentage = 1;
					carController.throttleOverride = 1;
					carController.fullThrottleOverride = true;

					doubleTapStart = 0f;
				}
			}

			// Above 4000 RPM at full throttle all four plumes play and their tint moves toward
			// rollCoalEndColor. Below 4000 or off throttle they fade toward rollCoalStartColor,
			// and below 3000 they stop, so between 3000 and 4000 they keep emitting while fading.
			// The right plume fades from the left material's colour.
			if(rollCoalLeft != null) {
				if(carDrivetrain.rpm > 4000 && carController.throttleOverride == 1) {
					Color toColor = rollCoalLeftMaterial.GetColor("_TintColor");
					Color toColorHood = rollCoalHoodMaterial.GetColor("_TintColor");
					Color toColorSingle = rollCoalSingleMaterial.GetColor("_TintColor");

					if(!rollCoalLeft.isPlaying) {
						rollCoalLeft.Play();
					}

					rollCoalLeftMaterial.SetColor("_TintColor", Color.Lerp(toColor, rollCoalEndColor, rollCoalFadeDamping * Time.deltaTime));

					if(!rollCoalRight.isPlaying) {
						rollCoalRight.Play();
					}

					rollCoalRightMaterial.SetColor("_TintColor", Color.Lerp(toColor, rollCoalEndColor, rollCoalFadeDamping * Time.deltaTime));

					if(!rollCoalSingleStack.isPlaying) {
						rollCoalSingleStack.Play();
					}

					rollCoalSingleMaterial.SetColor("_TintColor", Color.Lerp(toColorSingle, rollCoalEndColor, rollCoalFadeDamping * Time.deltaTime));

					if(!rollCoalHood.isPlaying) {
						rollCoalHood.Play();
					}

					rollCoalHoodMaterial.SetColor("_TintColor", Color.Lerp(toColorHood, rollCoalEndColor, rollCoalFadeDamping * Time.deltaTime));
				}

				if(carDrivetrain.rpm < 4000 || carController.throttleOverride != 1) {
					if(rollCoalLeft.isPlaying) {
						var current = rollCoalLeftMaterial.GetColor("_TintColor");

						rollCoalLeft.GetComponent<Renderer>().material.SetColor("_TintColor", Color.Lerp(current, rollCoalStartColor, rollCoalFadeDamping * Time.deltaTime));
						rollCoalRight.GetComponent<Renderer>().material.SetColor("_TintColor", Color.Lerp(current, rollCoalStartColor, rollCoalFadeDamping * Time.deltaTime));
					}
				}

				if(carDrivetrain.rpm < 4000 || carController.throttleOverride != 1) {

					if(rollCoalSingleStack.isPlaying) {
						var current = rollCoalSingleMaterial.GetColor("_TintColor");

						rollCoalSingleStack.GetComponent<Renderer>().material.SetColor("_TintColor", Color.Lerp(current, rollCoalStartColor, rollCoalFadeDamping * Time.deltaTime));
					}
				}

				if(carDrivetrain.rpm < 4000 || carController.throttleOverride != 1) {

					if(rollCoalHood.isPlaying) {
						var current = rollCoalHoodMaterial.GetColor("_TintColor");

						rollCoalHood.GetComponent<Renderer>().material.SetColor("_TintColor", Color.Lerp(current, rollCoalStartColor, rollCoalFadeDamping * Time.deltaTime));
					}
				}

				if(carDrivetrain.rpm < 3000) {
					if(rollCoalLeft.isPlaying) {
						rollCoalLeft.Stop();
						rollCoalRight.Stop();
					}
				}

				if(carDrivetrain.rpm < 3000) {
					if(rollCoalHood.isPlaying) {
						rollCoalHood.Stop();
					}
				}

				if(carDrivetrain.rpm < 3000) {
					if(rollCoalSingleStack.isPlaying) {
						rollCoalSingleStack.Stop();
					}
				}
			}
		}

		// distanceToCarBody is the unsigned gap between the absolute z values of the contact point
		// and the beam; the signed value is negative while the contact point has a lower z than
		// the beam. Example: contact z -20 and beam z -5 give 15 and -15.
		float distanceToCarBody = Mathf.Abs(Mathf.Abs(contactPoint.position.z) - Mathf.Abs(targetDistance));
		float distanceToCarPrestagedPoint = (contactPoint.position.z - targetDistance);

		// check if running the rollforward (or "creeping")
		if(rollForward) {
			// last ditch effort to turn off force if velocity is somehow still traveling in the wrong direction
			// and avoid pushing the car back the wrong way

			if(carRigidbody.velocity.z >= 0) {
				carController.brakeOverride = false;

				float minRollForce = 1;

				if(preStaged) {
					minRollForce = 500;
				}

				float rollForce = Mathf.Clamp(distanceToCarBody * 180, minRollForce, 500000);
				float capForce = (17 - distanceToCarBody) * 200; // used right before prestaging

				if(carRigidbody.velocity.magnitude < 3) {
					carRigidbody.AddForce(Vector3.forward * rollForce);
				}

				// slow down the roll creeping way before the beams when not prestaged
				// this prevents running up to the beams and thus taking a couple of transition seconds to wait
				// for full stage after pizzle is complete

				if(burnoutComplete && !preStaged && distanceToCarPrestagedPoint < 5f) {

					// Before pre-stage, inside 5 units of the beam after the burnout, speed above
					// 0.7 is met by a braking force of (17 - distance) × 200.
					if(carRigidbody.velocity.magnitude > 0.7f) {
						carRigidbody.AddForce(-Vector3.forward * capForce);
					}
				}

				if(carRigidbody.velocity.magnitude > 5.2f) {
					carRigidbody.AddForce(-Vector3.forward * 4000);
				}
			} else {
				carRigidbody.AddForce(Vector3.forward * 8000);
			}
		}

		// Fuel cars at full throttle get a downward force at a point 10 units behind the body's
		// position.
		if(throttlePercentage == 1 && currentVehicle != null) {
			if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
				carRigidbody.AddForceAtPosition(Vector3.down * 1000, carRigidbody.transform.position + Vector3.forward * -10);
			}
		}

		if(slowRoll && !hardStop) {
			carRigidbody.AddForce(Vector3.forward * 1000);
		}

		// reaction time helper

		if(launched && Time.time - launchedTime < launchHelperDuration) {
			if(currentVehicle == null || (currentVehicle != null && (currentVehicle.category != VehicleCategory.FunnyCar && currentVehicle.category != VehicleCategory.TopFuel))) {
				float helperScalar = 1 - (Time.time - launchedTime) / launchHelperDuration;

				// determine a launch "bump" using the car's max power

				if(launchHelperAmount < 0) {
					// Example: maxPower 1050 normalises to (1050 - 500) / 1100 = 0.5. A player in
					// a class other than ProMod, Outlaw or Street then gets 0.5 × 10000 ×
					// gripPercentage, ProMod or Outlaw 40% of that, Street a flat 0.05, and the AI
					// 0.5 × 6000 = 3000.
					launchHelperAmount = (carDrivetrain.maxPower - launchHelperPowerMin) / (launchHelperPowerMax - launchHelperPowerMin);

					if(!isAI) {
						if(GameState.CurrentVehicle.Class == VehicleClass.ProMod || GameState.CurrentVehicle.category == VehicleCategory.Outlaw) {
							launchHelperAmount *= launchHelperMax * .4f * gripPercentage;
						} else {
							if(GameState.CurrentVehicle.Class == VehicleClass.Street) {
								launchHelperAmount *= 0.1f;
							} else {
								launchHelperAmount *= launchHelperMax * gripPercentage;
							}
						}
					} else {
						launchHelperAmount *= launchHelperMax * .6f;
					}
				}

				if(helperScalar > 0 && launchHelperAmount > 0) {
					carRigidbody.AddForce(Vector3.forward * (helperScalar * launchHelperAmount));
				}
			}
		}

		// Funny-car thrust as acceleration: 40 for the first 1.5 s, scaled by
		// fuelCarGripPercentage, then 50. Both are scaled by powerPercentage and by 1 - 1.05 ×
		// spinLoss; a spinLoss of 0.2 gives a factor of 0.79, so 50 becomes 39.5.
		if(launched && throttlePercentage == 1 && currentVehicle != null && currentVehicle.category == VehicleCategory.FunnyCar && !RaceTiming.Instance.runComplete[myLaneIndex]) {
			if(Time.time - launchedTime > 1.5f) { // more than halfway
				carRigidbody.AddForce(Vector3.forward * (50 * powerPercentage * (1 - (carDrivetrain.spinLoss * 1.05f))), ForceMode.Acceleration);
			} else {
				carRigidbody.AddForce(Vector3.forward * (40 * powerPercentage * (1 - (carDrivetrain.spinLoss * 1.05f)) * fuelCarGripPercentage), ForceMode.Acceleration);
			}

			Debug.Log(powerPercentage);
		}

		// Top-fuel thrust follows the same formula in three steps: 54, with tire grip, until 1.5
		// s, then 50 until 2.5 s, then 62.
		if(launched && throttlePercentage == 1 && currentVehicle != null && currentVehicle.category == VehicleCategory.TopFuel && !RaceTiming.Instance.runComplete[myLaneIndex]) {
			if(Time.time - launchedTime > 2.5f) {
				carRigidbody.AddForce(Vector3.forward * (62 * powerPercentage * (1 - (carDrivetrain.spinLoss * 1.05f))), ForceMode.Acceleration);
			} else if(Time.time - launchedTime > 1.5f) {
				carRigidbody.AddForce(Vector3.forward * (50 * powerPercentage * (1 - (carDrivetrain.spinLoss * 1.05f))), ForceMode.Acceleration);
			} else {
				carRigidbody.AddForce(Vector3.forward * (54 * powerPercentage * (1 - (carDrivetrain.spinLoss * 1.05f)) * fuelCarGripPercentage), ForceMode.Acceleration);
			}
		}

		// Clutch dynamics start on any step after launch, before the run is complete, in which
		// they are not already enabled.
		if(clutchDynamics != null && launched && !clutchDynamics.enableDynamics && !RaceTiming.Instance.runComplete[myLaneIndex]) {
			clutchDynamics.StartDynamics();
		}

		// During a burnout, cars other than Street, and Outlaws, are pushed forward at 10 units of
		// acceleration while their z velocity is below 13.
		if (burnoutStarted) {
			if (currentVehicle.Class != VehicleClass.Street || GameState.CurrentVehicle.category == VehicleCategory.Outlaw) {
				if (carRigidbody.velocity.z < 13)
					carRigidbody.AddForce (Vector3.forward * 10, ForceMode.Acceleration);
			}
		}

		// After the burnout, a car that backs into pre-stage is pulled back: more than 20 ahead of
		// the beam at distance/2 until its z velocity reaches -10, between 10 and 20 at distance/4
		// until -5. Once it is more than 1 unit behind the beam, and 5 s have passed since the
		// burnout ended, it starts creeping forward.
		if(setupPrestage && burnoutComplete && !preStaged) {
			if(distanceToCarPrestagedPoint > 20) {
				if(carRigidbody.velocity.z > -10) {
					carRigidbody.AddForce(Vector3.forward * (-distanceToCarBody / 2), ForceMode.Acceleration);
				}
			} else if(distanceToCarPrestagedPoint > 10) {
				if(carRigidbody.velocity.z > -5) {
					carRigidbody.AddForce(Vector3.forward * (-distanceToCarBody / 4), ForceMode.Acceleration);
				}
			}

			if(distanceToCarPrestagedPoint < -1 && Time.time - burnoutCompleteTime > 5) {
				StartRollForward();

				setupPrestage = false;

				if(isAI) {
					RaceTiming.Instance.enableTiming[RaceTiming.Instance.opponentLaneIndex] = true;
				} else {
					RaceTiming.Instance.enableTiming[RaceTiming.Instance.playerLaneIndex] = true;
				}
			}
		}
	}

	/// <summary>
	/// Spin above 0.1 picks a random slide side on its first frame, then pushes at a point 0.35
	/// above the body and shifts it right by spinAmount × 0.003 (spin 50 gives 0.15). Without spin,
	/// the groove target is moved to the opposite side of the car, and a correction of offset ×
	/// 1.2, capped at ±20, is computed.
	/// </summary>
	private void Wiggle(float spinAmount) {
		// if wheels just spun

		if(spinAmount > 0.1f) {
			if(!wasSpinning) {
				if(UnityEngine.Random.Range(0f, 1f) > 0.5f) {
					slideDirection = Vector3.right;
				} else {
					slideDirection = Vector3.left;
				}

				wasSpinning = true;
			}

			// wiggle it to mimic what a tire spin would do to the nose

			float wiggleAmount = spinAmount * 0.003f;

			myRigidBody.AddForceAtPosition(wiggleAmount * slideDirection, myRigidBody.transform.position + Vector3.up * .35f, ForceMode.Acceleration);
			myRigidBody.MovePosition(myRigidBody.position + Vector3.right * wiggleAmount);
		} else {
			float groovePosition = RaceTiming.Instance.lanePositionsX[RaceTiming.Instance.playerLaneIndex] + grooveCutOff;

			float playerOffsetToGroove = myRigidBody.transform.position.x - groovePosition;

			if(playerOffsetToGroove < 0) {
				if(grooveCutOff < 0 || grooveCutOff == 0) {
					grooveCutOff = UnityEngine.Random.Range(grooveCutOffMin, grooveCutOffMax);
					// correct towards the right
				}
			}

			if(playerOffsetToGroove > 0) {
				if(grooveCutOff > 0 || grooveCutOff == 0) {
					grooveCutOff = UnityEngine.Random.Range(grooveCutOffMin, grooveCutOffMax) * -1;
				}
			}

			float correctionPower = playerOffsetToGroove * 1.2f;

			if(Mathf.Abs(correctionPower) > 20) {
				correctionPower = correctionPower < 0 ? -20 : 20;
			}

			Debug.Log("Correcting with: " + correctionPower);

			Debug.Log("Correcting");

			wasSpinning = false;
		}
	}

	/// <summary>
	/// Applies the edited tune to the live drivetrain after the power cache and power curve are
	/// cleared. For non-nitro cars, first to sixth gear go into gearRatios indices 2 to 7, along
	/// with final drive, rev limit, launch RPM, shift light and rear suspension, with rates scaled
	/// by 1000. Nitro cars pass the tune to ClutchDynamics. Clearing tuneChanged makes this run
	/// once per change.
	/// </summary>
	private void UpdateTune() {
		Debug.Log ("UPDATING TUNE!");

		carDrivetrain.maxPowerCache = 0;

		GameState.CurrentVehicle.ClearPowerCalculation ();
		carDrivetrain.PowerCalculation = GameState.CurrentVehicle.PowerCalculation;

		if (!currentVehicle.IsNitro ()) {
			var tune = currentVehicle.tune;

			carDrivetrain.gearRatios [2] = tune.firstRatio;
			carDrivetrain.gearRatios [3] = tune.secondRatio;
			carDrivetrain.gearRatios [4] = tune.thirdRatio;
			carDrivetrain.gearRatios [5] = tune.fourthRatio;
			carDrivetrain.gearRatios [6] = tune.fifthRatio;
			carDrivetrain.gearRatios [7] = tune.sixthRatio;

			carDrivetrain.finalDriveRatio = tune.rearRatio;

			carDrivetrain.maxRPM = tune.maxRPM;
			// The cached maxRPM is what the launch restores after launch control has lowered the
			// drivetrain limit.
			this.maxRPM = tune.maxRPM;

			launchRPM = tune.launchRPM;
			Dashboard.Instance.shiftLightRPM = tune.shiftLight;

			carAxles.rearAxle.bumpRate = tune.rearCompression * 1000;
			carAxles.rearAxle.reboundRate = tune.rearRebound * 1000;
			carAxles.rearAxle.suspensionTravel = tune.rearTravel;
			carAxles.rearAxle.suspensionRate = tune.rearStiffness * 1000;

			if (this.wheelieBar != null) {
				this.wheelieBar.UpdateHeight (tune.wheelieBarHeight);
			}
		}
		else if (currentVehicle.IsNitro () && clutchDynamics != null) {
			clutchDynamics.UpdateTune ();
		}
		
		currentVehicle.tuneChanged = false;
	}

	/// <summary>
	/// Per-frame control. A remote copy only interpolates. The owned car handles run completion and
	/// shifting, then either player input or AI timing, then the grip ramp, the throttle copy, RPM
	/// sync and flames.
	/// </summary>
	private void Update () {
		if(this == null || destroyed || GameState.currentRace == null) {
			return;
		}

		if(!isAI && currentVehicle != null && currentVehicle.tuneChanged) {
			currentVehicle.LoadUserData(GameState.CurrentVehicleKey);

			UpdateTune();
		}

		if(myTransform == null) {
			myTransform = this.transform;
		}

		// A car without a parent is put under the track object.
		if(myTransform.parent == null) {
			myTransform.parent = UIController.Instance.track.transform;
		}

		// On the first frame a remote car is seen, it is registered as the network car, its
		// drivetrain is marked as networked, its clutch is handed to AI mode, and it is placed at
		// a fixed spawn in the lane opposite the player. Both interpolation points are set to that
		// spawn so the first packet does not lerp from elsewhere.
		if(!photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER && !isDyno) {
			if(MultiplayerManager.Instance.networkCar != this) {
				MultiplayerManager.Instance.networkCar = this;

				MultiplayerManager.Instance.HaveNetworkCar();

				UIController.Instance.HideWaiting();

				gameObject.GetComponent<Drivetrain>().isNetworkedCar = true;

				this.carDrivetrain = gameObject.GetComponent<Drivetrain>();
				this.carAxles = gameObject.GetComponent<Axles>();

				if(gameObject.GetComponent<ClutchDynamics>() != null) {
					gameObject.GetComponent<ClutchDynamics>().isAI = true;
				}

				this.myTransform.position = new Vector3(RaceTiming.Instance.lanePositionsX[RaceTiming.Instance.playerLaneIndex == 0 ? 1 : 0], 0.437494f, -73.8639f);
				this.myTransform.localRotation = Quaternion.Euler(0, 0, 0);

				latestCorrectPos = this.myTransform.position;
				onUpdatePos = this.myTransform.position;

				SetupPurgeAndParachutes();
			}

			SyncedMovement();

			return;
		}

		// Outside the remote path, a multiplayer car does nothing until hadNetworkedCar is set;
		// Initialize clears it.
		if(GameState.currentRace.type == RaceType.MULTIPLAYER && !MultiplayerManager.Instance.hadNetworkedCar) {
			return;
		}

		if(carDrivetrain == null) {
			return;
		}

		#region check run complete

		// Every frame after the run is complete the car coasts to a stop: no throttle, brake on,
		// clutch out, drag 0.2 and clutch dynamics stopped. The player's chute request is consumed
		// once, because the UI flag is cleared, and is mirrored to the other client in
		// multiplayer.
		if(RaceTiming.Instance.runComplete[myLaneIndex]) {
			throttlePercentage = 0;

			carController.throttleOverride = 0;
			carController.fullThrottleOverride = false;
			carController.brakeOverride = true;

			carController.clutchDisengaged = true;

			carDrivetrain.gameObject.GetComponent<Rigidbody>().drag = 0.2f;

			if(clutchDynamics != null && clutchDynamics.enableDynamics) {
				clutchDynamics.Stop();
			}

			if(!isAI && UIController.Instance.DeployedChutes) {
				CarCameras.DeployedChutes = true;

				UIController.Instance.DeployedChutes = false;

				if(chuteDeployer != null) {
					chuteDeployer.Deploy();
				}

				UIController.Instance.RotateParachuteHandle();

				if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
					MultiplayerManager.Instance.PullParachutes();
				}
			}
		}

		#endregion

		if(launched && currentVehicle != null) {
			if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {

				// Fuel cars shift themselves above 9000 RPM, at most once a second. At the last
				// gear index lastShift still advances, but the gear stays.
				if(carDrivetrain.rpm > 9000 && Time.time - lastShift > 1) {
					if(carDrivetrain.gear < carDrivetrain.gearRatios.Length - 1) {
						carDrivetrain.gear += 1;
					}

					lastShift = Time.time;
				}
			}
		}

		if(isAI) {
			// do a ai shift when car reaches target rpm

			if(launched && carDrivetrain.rpm > nextShiftRPM && Time.time - lastShift > shiftDelay) {
				if(carDrivetrain.gear < carDrivetrain.gearRatios.Length - 1) {
					carDrivetrain.gear += 1;
				}

				lastShift = Time.time;

				// The next AI shift point is drawn again after each shift, so shift RPMs vary
				// slightly.
				nextShiftRPM = shiftPoints * UnityEngine.Random.Range(1 - shiftPointSwingPercentage, 1 + shiftPointSwingPercentage);
			}

			// check for prestage

			if(!staged && preStaged && Time.time - preStagedTime > fullStageDelay) {
				StartRollForward();
			}

			// set player should be in a position to run

			if(staged && !launched && justFullyStaged && (currentVehicle.Class == VehicleClass.FunnyCar || currentVehicle.Class == VehicleClass.TopFuel)) {
				carController.clutchDisengaged = true;

				carRigidbody.drag = originalDrag;
				justFullyStaged = false;
			} else if(staged && !launched && justFullyStaged && (currentVehicle.Class == VehicleClass.ProMod || currentVehicle.category == VehicleCategory.Outlaw)) {
				if(everyoneStaged) {
					carController.clutchDisengaged = true;

					carRigidbody.drag = originalDrag;

					carDrivetrain.maxRPM = launchRPM;
					carDrivetrain.revLimiterTime = 0;
					throttlePercentage = 1;
					launchControlActivated = true;

					justFullyStaged = false;
				}
			} else if(staged && !launched && justFullyStaged && !currentVehicle.IsNitro() && currentVehicle.Class != VehicleClass.ProMod && currentVehicle.category != VehicleCategory.Outlaw) {
				carController.clutchDisengaged = true;

				carRigidbody.drag = originalDrag;

				carDrivetrain.maxRPM = launchRPM;
				carDrivetrain.revLimiterTime = 0;
				throttlePercentage = 1;
				launchControlActivated = true;

				justFullyStaged = false;
			}

			// The AI burnout starts burnoutDelay seconds after load and ends burnoutTime seconds
			// after it starts.
			if(!burnoutStarted && !burnoutComplete && Time.time - loadTime > burnoutDelay) {
				StartBurnout();
			}
			
			if(burnoutStarted && !burnoutComplete && Time.time - burnoutStartTime > burnoutTime) {
				StopBurnout();
			}
		}

		if(!isAI) {
			if(GameState.CurrentVehicle.PowerAdder != null && GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Nitrous) {
				SetNitrousPressure();
			}

			#region touch devices

			// Holding the Purge collider before staging drains 0.5 bottle pressure per frame and
			// lights the first purge system, plus the second with doublePurge. Each system that
			// turns on is mirrored with PurgeOn in multiplayer. Releasing the button turns off
			// every emitting system, with a PurgeOff each, and stops the sound.
			if(Input.GetMouseButton(0)) {
				RaycastHit hit = new RaycastHit();

				Ray r = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);

				if(Physics.Raycast(r, out hit, 100)) {
					if(hit.collider.gameObject.name == "Purge") {
						if(!staged && !launched) {
							currentBottlePressure = Mathf.Clamp(currentBottlePressure - .5f, 20, 200);

							if(purge != null && purge.Length > 0) {
								int index = 0;

								foreach(ParticleSystem particles in purge) {
									if(!particles.enableEmission) {
										// must be the last nitrous value edited OR the doubledin' clears the single cannon

										if(index == 0 || (index == 1 && doublePurge)) {
											particles.enableEmission = true;
											particles.Play();

											if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
												MultiplayerManager.Instance.PurgeOn();
											}
										}
									}

									if(!purgeSound.isPlaying) {
										purgeSound.Play();
									}

									index++;
								}

								index = 0;
							}
						}
					}
				}
			} else {
				if(purge != null && purge.Length > 0) {
					foreach(ParticleSystem particles in purge) {
						if(particles.enableEmission) {
							particles.enableEmission = false;
							particles.Stop();

							if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
								MultiplayerManager.Instance.PurgeOff();
							}
						}
					}

					if(purgeSound.isPlaying) {
						purgeSound.Stop();
					}
				}
			}

			// figure raycast for touches here too so touches work

			if(staged && !launched && Input.GetMouseButton(0)) {
				RaycastHit hit = new RaycastHit();

				Ray r = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);

				if(Physics.Raycast(r, out hit, 100)) {
					if(currentVehicle != null && currentVehicle.IsNitro() && hit.collider.gameObject.name == "Shift") {
						UIController.Instance.pedal.height = 250;
						UIController.Instance.pedal.width = 250;

						carController.brakeOverride = false;

						triggerLaunch = true;
						launchControlActivated = true;
						throttlePercentage = 1;
					} else if(hit.collider.gameObject.name == "LaunchControl") {
						if((!launchControlActivated)) {
							if(currentVehicle == null || (currentVehicle != null && !currentVehicle.IsNitro())) {
								carRigidbody.drag = originalDrag;

								carDrivetrain.maxRPM = launchRPM;
								carDrivetrain.revLimiterTime = 0;
								throttlePercentage = 1;
								launchControlActivated = true;

								carController.brakeOverride = true;

								if(!isAI && GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
									if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
										UIController.Instance.launchTip_Street.SetActive(true);
										UIController.Instance.fullyStagedTip_Street.SetActive(false);
									}
								}
							}
						}
					}
				}
			}

			// check for holding down the nitrous button or staging buttons

			if(staged || preStaged) {
				if(!launched && Input.GetMouseButton(0)) {
					RaycastHit hit = new RaycastHit();

					Ray r = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);

					if(Physics.Raycast(r, out hit, 100)) {
						if(currentVehicle != null) {
							if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
								if(hit.collider.gameObject.name == "LaunchControl") {
									carController.brakeOverride = false;

									slowRoll = true;
								}
							}
						}

						if(currentVehicle != null) {
							if(currentVehicle.category == VehicleCategory.ProMod || currentVehicle.category == VehicleCategory.Outlaw || (currentVehicle.Class == VehicleClass.Street && GameState.EnableProStreetStage)) {
								if(hit.collider.gameObject.name == "Shift") {
									carController.brakeOverride = false;

									slowRoll = true;
								}
							}
						}
					}
				}
			}

			// shake the camera according to acceleration to make it more "aggressive"

			if(launched && !RaceTiming.Instance.runComplete[myLaneIndex]) {
				// Camera shake grows with drivetrain velocity and never falls below 0.05; a velo
				// of 330 gives 0.4. A completed run sets the shake to 0.
				UIController.Instance.ShakeCamera(Mathf.Max((carDrivetrain.velo / 165) * .2f, 0.05f), 2);
			} else if(RaceTiming.Instance.runComplete[myLaneIndex]) {
				UIController.Instance.ShakeCamera(0, 2);
			}

			// check to see if the car has pulled an overrev

			if(launched && carDrivetrain.rpm > maximumRevs && !blewUp && canBlowUp && startedToOverrevTime > 0) {
				// The overrev clock starts on the first frame above maximumRevs, and only an
				// upshift or a reset sets it to zero. Dropping back under the limit does not. The
				// engine blows when it is over the limit again more than blowUpThreshold seconds
				// after that first overrev. Funny cars and top fuel never blow here.
				if(Time.time - startedToOverrevTime > blowUpThreshold) {
					if(currentVehicle == null || (currentVehicle != null && (currentVehicle.category != VehicleCategory.FunnyCar && currentVehicle.category != VehicleCategory.TopFuel))) {
						if(smokeBlowup != null) {
							smokeBlowup.Play();
						}

						UIController.Instance.BlownUp();

						carController.fullThrottleOverride = false;
						throttlePercentage = 0.2f;

						// offthrottle is for shutting of pressure to hold the gear and shift even when on the gas

						if(clutchDynamics != null) {
							clutchDynamics.offThrottle = true;
						}

						blewUp = true;
					}
				}
			} else if(launched && carDrivetrain.rpm > maximumRevs && startedToOverrevTime == 0f) {
				startedToOverrevTime = Time.time;
			}

			// Any release brings the pedal graphic back to 300 from the 250 used while pressed.
			if(Input.GetMouseButtonUp(0)) {
				UIController.Instance.pedal.height = 300;
				UIController.Instance.pedal.width = 300;
			}

			if(staged && !launched && Input.GetMouseButtonUp(0)) {
				// A release counts toward the delay box only when launch control was armed.
				if(launchControlActivated) {
					launchReleased = Time.time;
				}
			}

			if(((staged || preStaged) && !launched && Input.GetMouseButtonUp(0) && slowRoll) || (hardStop && !launched)) {
				carController.brakeOverride = true;
				slowRoll = false;
			}

			// check to see if delay box amount has passed to allow the launch
			// otherwise, it'll be triggered by the raycast for the staging button

			if(launchReleased > 0 && (Time.time - launchReleased >= delayBox)) {
				triggerLaunch = true;
			}

			// Releasing Brake after launch goes back to full throttle, unless the engine has
			// blown. Releasing Shift in a fuel car lifts off the throttle through
			// clutchDynamics.offThrottle, which must be set.
			if(Input.GetMouseButtonUp(0)) {
				RaycastHit hit = new RaycastHit();

				Ray r = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);

				if(Physics.Raycast(r, out hit, 100)) {

					if(hit.collider.gameObject.name == "Brake" && !blewUp) {
						braking = false;

						if(launched) {
							carController.fullThrottleOverride = true;
							carController.brakeOverride = false;
							throttlePercentage = 1;
						}
					}

					if(currentVehicle != null) {
						if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
							UIController.Instance.pedal.height = 300;
							UIController.Instance.pedal.width = 300;

							if(hit.collider.gameObject.name == "Shift" && !blewUp) {
								if(!launchControlActivated && launched) {
									carController.fullThrottleOverride = false;
									throttlePercentage = 0;

									clutchDynamics.offThrottle = true;
								}
							}
						}
					}
				}
			}

			// Player launch. SetTireGrip runs first so that rear grip reflects the burnout's tire
			// temperature, then first gear is selected, with an extra shake for fuel cars. Fuel
			// cars keep the clutch out for ClutchDynamics while others engage it. The drivetrain
			// rev limit returns to the cached maxRPM, and the launch time and lastShift start the
			// helper, thrust and grip-ramp windows.
			if(staged && !launched && triggerLaunch && launchControlActivated) {
				SetTireGrip();

				if(currentVehicle != null && currentVehicle.category == VehicleCategory.FunnyCar) {
					carDrivetrain.gear = 2;
					UIController.Instance.ExplosiveShake(0.1f, .05f, 2);
				} else if(currentVehicle != null && currentVehicle.category == VehicleCategory.TopFuel) {
					carDrivetrain.gear = 2;
					UIController.Instance.ExplosiveShake(0.2f, .05f, 1.5f);
				} else {
					carDrivetrain.gear = 2;
				}

				if(currentVehicle != null) {
					if(currentVehicle.category != VehicleCategory.FunnyCar && currentVehicle.category != VehicleCategory.TopFuel) {
						carController.fullThrottleOverride = true;
						carController.clutchDisengaged = false;
						throttlePercentage = 1;
					} else {
						carController.fullThrottleOverride = true;
						carController.clutchDisengaged = true;
					}
				} else {
					carController.fullThrottleOverride = true;
					carController.clutchDisengaged = false;
					throttlePercentage = 1;
				}

				launchedTime = Time.time;

				launched = true;
				lastShift = Time.time;
				UIController.Instance.enableRPMFlash = true;

				Dashboard.Instance.launched = true;

				if(!isAI && GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
					if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
						UIController.Instance.launchTip_Street.SetActive(false);
						UIController.Instance.shiftTip_Street.SetActive(true);
					}

					if(GameState.currentEvent.VehicleClass == VehicleClass.FunnyCar) {
						UIController.Instance.launchTip_FunnyCar.SetActive(false);
						UIController.Instance.launchTip_FunnyCarArrow.SetActive(false);
					}
				}

				// for scaling RPM rev speed

				carDrivetrain.maxRPM = maxRPM;

				if(currentVehicle != null && currentVehicle.IsNitro()) {
					carDrivetrain.revLimiterTime = 0;
				} else {
					carDrivetrain.revLimiterTime = 0.1f;
				}

				// end launch control

				launchControlActivated = false;
				carController.brakeOverride = false;

				if(GameState.currentRace.isTutorial) {
					Tutorial.Instance.Launched();
				}

				UIController.Instance.brakeButton.SetActive(true);
			}

			// Lifting during a burnout ends it, warning if the tire gauge is still under
			// burnoutWarning.
			if(burnoutStarted && !burnoutComplete) {
				if(Input.GetMouseButtonUp(0)) {
					UIController.Instance.pedal.height = 300;
					UIController.Instance.pedal.width = 300;

					StopBurnout();

					if(UIController.Instance.tireTemp.value < burnoutWarning) {
						UIController.Instance.PopMessage("Your burnout wasn't long enough, next time make sure to hold down the burnout button until the tire temp guage is in the upper green. A bad burnout will cause your tires to spin on launch.", true);
					} else if(!isAI && GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
						if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
							UIController.Instance.PopMessage("Good burnout! Now your car will roll forward and \"Pre-Stage\".", true);
						}
					}
				}
			}

			if(burnoutStarted && !burnoutComplete) {
				// Tire temperature climbs 15 per second of burnout, so it reaches 100 and ends the
				// burnout after about 6.7 s. Between burnout and launch, nitro tires ease toward
				// 20 and others lose 0.01 per second.
				UIController.Instance.SetTireTemp((Time.time - burnoutStartTime) * (15));

				if(UIController.Instance.tireTemp.value >= 100) {
					StopBurnout();
				}
			} else if(burnoutComplete && !launched) {
				if(currentVehicle.IsNitro()) {
					UIController.Instance.SetTireTemp(Mathf.Lerp(UIController.Instance.tireTemp.value, 20, Time.deltaTime * 0.1f));
				} else {
					UIController.Instance.SetTireTemp(UIController.Instance.tireTemp.value - (Time.deltaTime * (0.01f)));
				}
			}

			// Pressing Shift after launch gives fuel cars full throttle; other cars go up one gear
			// unless at the last index, which also restarts the overrev clock. Before launch, a
			// pre-staged car of a tap-to-stage class that is not disqualified creeps into stage,
			// and otherwise, if there has been no burnout yet, the burnout starts. Pressing Brake
			// after launch cuts throttle unless the engine has blown.
			if(Input.GetMouseButtonDown(0)) {
				// check raycast against button to invoke it, which will call the mobile car controller's method, so it's the same
				// as "touching" the button

				RaycastHit hit = new RaycastHit();

				Ray r = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);

				if(Physics.Raycast(r, out hit, 100)) {
					if(hit.collider.gameObject.name == "Shift") {
						UIController.Instance.pedal.height = 250;
						UIController.Instance.pedal.width = 250;

						if(launched) {
							if(currentVehicle != null && (currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel)) {
								carController.fullThrottleOverride = true;
								throttlePercentage = 1;
								clutchDynamics.offThrottle = false;
							} else {
								if(carDrivetrain.gearRatios.Length - 1 > carDrivetrain.gear) {
									carDrivetrain.gear++;

									startedToOverrevTime = 0f;

									if(!isAI && GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
										if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
											UIController.Instance.shiftTip_Street.SetActive(false);
										}
									}
								}
							}
						} else {
							if(preStaged && !staged && !RaceTiming.Instance.disqualified[RaceTiming.Instance.playerLaneIndex] && currentVehicle.category != VehicleCategory.Outlaw && currentVehicle.Class != VehicleClass.ProMod && !currentVehicle.IsNitro() && (currentVehicle.Class != VehicleClass.Street || !GameState.EnableProStreetStage)) {
								StartRollForward();
							} else if(!burnoutComplete) {
								StartBurnout();
							}
						}
					}

					if(hit.collider.gameObject.name == "Brake") {
						if(!blewUp) {
							braking = true;

							if(launched) {
								carController.fullThrottleOverride = false;
								carController.brakeOverride = true;

								throttlePercentage = 0;
							}
						}
					}
				}
			}

			#endregion
		} else {
			// An AI nitro car, armed by the reaction branch below, launches here on the next
			// frame. The clutch is engaged for non-fuel cars and kept out for fuel cars, and the
			// drivetrain rev limit is restored.
			if(staged && !launched) {
				if(triggerLaunch && launchControlActivated) {

					if(currentVehicle != null && currentVehicle.IsNitro()) {
						carDrivetrain.gear = 2;
					}

					if(currentVehicle != null) {
						if(currentVehicle.category != VehicleCategory.FunnyCar && currentVehicle.category != VehicleCategory.TopFuel) {
							carController.fullThrottleOverride = true;
							carController.clutchDisengaged = false;

							throttlePercentage = 1;
						} else {
							carController.fullThrottleOverride = true;
							carController.clutchDisengaged = true;
							throttlePercentage = 1;
						}
					} else {
						carController.fullThrottleOverride = true;
						carController.clutchDisengaged = false;
						throttlePercentage = 1;
					}

					launchedTime = Time.time;

					launched = true;
					lastShift = Time.time;

					// for scaling RPM rev speed

					carDrivetrain.maxRPM = maxRPM;

					if(currentVehicle != null) {
						if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
							carDrivetrain.revLimiterTime = 0;
						} else {
							carDrivetrain.revLimiterTime = 0;
						}
					} else {
						carDrivetrain.revLimiterTime = 0;
					}

					// end launch control

					launchControlActivated = false;
					carController.brakeOverride = false;
				}
			}

			if(staged && !launched) {
				// An expectedGreenTime of 0 means no green has been announced. Example: green at
				// 20.0, plus 0.3 for ProMod, and a randomReaction of 1.05 give a launch after t =
				// 21.35. A non-nitro AI launches right here and puts the rear grip back to the
				// original value, since SetTireGrip skips the AI.
				if(expectedGreenTime != 0 && Time.time - expectedGreenTime > randomReaction) {
					if(currentVehicle.IsNitro()) {
						carDrivetrain.revLimiterTime = 0;

						carController.brakeOverride = false;

						triggerLaunch = true;
						launchControlActivated = true;
						carController.fullThrottleOverride = true;
						throttlePercentage = 1;

						clutchDynamics.isAI = true;
						clutchDynamics.offThrottle = false;
					} else {
						carDrivetrain.gear = 2;

						// Fire launch automatically when needed

						carController.brakeOverride = false;
						carController.fullThrottleOverride = true;
						carController.clutchDisengaged = false;

						launchedTime = Time.time;

						launched = true;

						// restore rear traction after force launch

						carAxles.rearAxle.forwardGripFactor = originalRearGrip;
						carAxles.rearAxle.wheels[0].forwardGripFactor = originalRearGrip;
						carAxles.rearAxle.wheels[1].forwardGripFactor = originalRearGrip;

						// for scaling RPM rev speed

						carDrivetrain.maxRPM = maxRPM;
						carDrivetrain.revLimiterTime = 0.1f;

						launchControlActivated = false;

						throttlePercentage = 1;
					}
				}
			}
		}

		// For gripGainTime seconds after launch, if the player's rear grip is under 80% of the
		// original, it is set to 0.8 × original × elapsed / gripGainTime, a value that starts at
		// 0. Example: an original of 4 gives 1.6 at 0.1 s.
		if(!isAI && launched && (Time.time - launchedTime < gripGainTime)) {
			if(carAxles.rearAxle.forwardGripFactor < originalRearGrip * 0.8f) {
				float gripAmount = ((Time.time - launchedTime) / gripGainTime);
				float targetGrip = originalRearGrip * 0.8f * gripAmount;

				carAxles.rearAxle.forwardGripFactor = targetGrip;
				carAxles.rearAxle.wheels[0].forwardGripFactor = targetGrip;
				carAxles.rearAxle.wheels[1].forwardGripFactor = targetGrip;
			}
		}

		if(carController != null) {
			carController.throttleOverride = throttlePercentage;
		}

		if(GameState.currentRace.type == RaceType.MULTIPLAYER) {
			if(photonView.isMine) {
				// sudo limit on RPM packets
				if(Mathf.Abs(carDrivetrain.rpm - lastRPM) > 500) {
					MultiplayerManager.Instance.SendRPM((int)carDrivetrain.rpm);
					lastRPM = carDrivetrain.rpm;
				}
			}
		}

		// flames

		if(carDrivetrain.rpm > 5000) {
			if(carController.fullThrottleOverride || throttlePercentage == 1) {
				ControlFlames(true, carDrivetrain.rpm);
			} else {
				ControlFlames(false, carDrivetrain.rpm);
			}
		} else {
			ControlFlames(false, carDrivetrain.rpm);
		}

		ApplyResistance();
	}

	/// <summary>
	/// Pitch rises and volume falls with RPM: 4500 RPM gives pitch 1.2 and volume 0.1.
	/// </summary>
	private void ControlTurbo(float rpm) {
		turboSound.pitch = rpm / 9000f + 0.7f;
		turboSound.volume = 0.6f - (rpm) / 9000;

		if(!turboSound.isPlaying)
			turboSound.Play();
	}

	/// <summary>
	/// Every active flame system gets a lifetime of (rpm / 5000 - 1) × 0.2; 7500 RPM gives 0.1, and
	/// 5000 or less gives zero or below.
	/// </summary>
	private void ControlFlames(bool on, float rpm) {
		foreach(ParticleSystem fire in flames) {
			if(fire.gameObject.activeInHierarchy) {
				if(on && fire.isStopped) {
					fire.Play();
				} else if(!on && fire.isPlaying) {
					fire.Stop();
				}

				fire.startLifetime = ((rpm / 5000) - 1) * 0.2f;
			}
		}
	}

	/// <summary>
	/// Slip of the first powered wheel is divided by the gear index clamped to [1, 6]. For example,
	/// slip 12 at index 2 gives 6, above 3, so the traction indicator shows. It is shown only after
	/// the burnout and is hidden once the race is over.
	/// </summary>
	private void CheckSpin() {
		if(carDrivetrain == null) {
			return;
		}

		float spinAmount = carDrivetrain.poweredWheels[0].slipVelo / Mathf.Clamp(carDrivetrain.gear, 1, 6);

		if(!RaceTiming.Instance.raceOver && burnoutComplete) {
			if(spinAmount > 3) {
				UIController.Instance.ShowTractionControl(true);
			} else if(spinAmount <= 3) {
				UIController.Instance.ShowTractionControl(false);
			}
		} else if(RaceTiming.Instance.raceOver) {
			UIController.Instance.ShowTractionControl(false);
		}
	}

	/// <summary>
	/// The text shows rounded bottle pressure, and the gauge maps pressure / 200 onto 0 to 50: 145
	/// gives 0.725 and a needle at 36.25, while 200 fills the gauge.
	/// </summary>
	void SetNitrousPressure() {
		UIController.Instance.utilityGaugeValue.text = (Mathf.RoundToInt(currentBottlePressure)).ToString();

		float targetPercentile = currentBottlePressure / 100 / 2;
		UIController.Instance.utilityGauge.SetValue(Mathf.Lerp(0, 50, targetPercentile));
	}

	/// <summary>
	/// The owner writes its local position and rotation. A receiver records the z change since the
	/// previous packet for the wheel spin, pins the target height to 0.55, restarts interpolation
	/// from the current position, and snaps an inactive object straight to the target after
	/// activating it.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if(myTransform == null) {
			return;
		}

		if(stream.isWriting) {
			Vector3 pos = myTransform.localPosition;
			Quaternion rot = myTransform.localRotation;

			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
		} else {
			Vector3 posTarget = Vector3.zero;
			Quaternion rotTarget = Quaternion.identity;

			stream.Serialize(ref posTarget);
			stream.Serialize(ref rotTarget);
			
			Vector3 predictedDiff = posTarget - latestCorrectPos;

			offsetValue = posTarget.z - latestCorrectPos.z;

			latestCorrectPos = new Vector3(posTarget.x, 0.55f, posTarget.z);

			onUpdatePos = myTransform.localPosition;

			fraction = 0;

			if(!gameObject.activeSelf) {
				gameObject.SetActive(true);
				myTransform.localPosition = latestCorrectPos;
			}

			latestCorrectRot = rotTarget;
		}
	}

	/// <summary>
	/// Moves from the position held when the packet arrived to the packet target with t = fraction
	/// × 2, so the target is reached 0.5 s after the packet. Wheels spin at offsetValue × 15 only
	/// while the car is advancing; an offset of 2 gives 30.
	/// </summary>
	void SyncedMovement () {
		fraction += Time.deltaTime;

		Vector3 newPos = latestCorrectPos;

		currentOffset = Mathf.Lerp(currentOffset, offsetValue, Time.deltaTime);

		myTransform.localPosition = Vector3.Lerp(onUpdatePos, newPos, fraction * 2);

		// try and sync revs based on offset

		if(offsetValue > 0) {
			carAxles.rearAxle.leftWheel.angularVelocity = offsetValue * 15f;
			carAxles.rearAxle.rightWheel.angularVelocity = offsetValue * 15f;
			carAxles.frontAxle.leftWheel.angularVelocity = offsetValue * 15f;
			carAxles.frontAxle.rightWheel.angularVelocity = offsetValue * 15f;
		} else {
			carAxles.rearAxle.leftWheel.angularVelocity = 0;
			carAxles.rearAxle.rightWheel.angularVelocity = 0;
			carAxles.frontAxle.leftWheel.angularVelocity = 0;
			carAxles.frontAxle.rightWheel.angularVelocity = 0;
		}
	}

	/// <summary>
	/// Player-only grip at launch. Tire temperature peaks at 50: gripPercentage = min(|1.1 - |temp
	/// / 50 - 1||, 1), so 50 gives 1, 25 gives 0.6, and 0 or 100 give 0.1. Effective grip is 1.5 +
	/// (original - 1.5) × gripPercentage, but never below half the wear-scaled grip nor below 2.2.
	/// For example, original 4 at temperature 25 gives 3.0. Fuel cars keep the original grip and
	/// get fuelCarGripPercentage = 1 - (1 - tire condition) × 0.5, so condition 0.8 gives 0.9.
	/// </summary>
	private void SetTireGrip() {
		if(isAI) {
			return;
		}

		float totalDelta = originalRearGrip - tireGripLow;

		gripPercentage = Mathf.Min(Mathf.Abs(1.1f - Mathf.Abs(((UIController.Instance.tireTemp.value / 50) - 1))), 1);

		float tireWear = currentVehicle.PartsWear.Tires.Condition;
		float chassisWear = currentVehicle.PartsWear.Chassis.DegradationLevel;

		float startingGrip = (originalRearGrip * tireWear) * chassisWear;

		Debug.Log("originalRearGrip: " + originalRearGrip);
		Debug.Log("tireWear: " + tireWear);
		Debug.Log("chassisWear: " + chassisWear);
		Debug.Log("startingGrip: " + startingGrip);

		effectiveGrip = Mathf.Max(tireGripLow + (totalDelta * gripPercentage), startingGrip / 2);

		if(currentVehicle != null) {
			if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
				effectiveGrip = startingGrip;
			}
		}

		Debug.Log("ORIGINAL GRIP: " + originalRearGrip);
		Debug.Log("EFFECTIVE GRIP: " + effectiveGrip);

		Debug.Log("GRIP %: " + gripPercentage);
		Debug.Log("GRIP RANGE: " + totalDelta);

		// traction floor governor for sanity

		effectiveGrip = Mathf.Max(effectiveGrip, 2.2f);

		if(currentVehicle != null) {
			if(currentVehicle.category == VehicleCategory.FunnyCar || currentVehicle.category == VehicleCategory.TopFuel) {
				carAxles.rearAxle.forwardGripFactor = originalRearGrip;
				carAxles.rearAxle.wheels[0].forwardGripFactor = originalRearGrip;
				carAxles.rearAxle.wheels[1].forwardGripFactor = originalRearGrip;

				fuelCarGripPercentage = 1 - (1 - ((GameState.CurrentVehicle.PartsWear.Tires.Condition + GameState.CurrentVehicle.PartsWear.Tires.Condition) / 2)) * .5f;
			} else {
				carAxles.rearAxle.forwardGripFactor = effectiveGrip;
				carAxles.rearAxle.wheels[0].forwardGripFactor = effectiveGrip;
				carAxles.rearAxle.wheels[1].forwardGripFactor = effectiveGrip;
			}
		} else {
			carAxles.rearAxle.forwardGripFactor = effectiveGrip;
			carAxles.rearAxle.wheels[0].forwardGripFactor = effectiveGrip;
			carAxles.rearAxle.wheels[1].forwardGripFactor = effectiveGrip;
		}
	}

	/// <summary>
	/// Front grip 2 and rear grip 0 let the rear wheels spin while the front holds. Clutch in,
	/// brake off, first gear and full throttle spin them; smoke plays, thinned on quality level 1,
	/// and the state is mirrored in multiplayer.
	/// </summary>
	void StartBurnout() {
		if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
			MultiplayerManager.Instance.SendBurnoutState(1);
		}

		carAxles.frontAxle.forwardGripFactor = 2;
		carAxles.frontAxle.wheels[0].forwardGripFactor = 2;
		carAxles.frontAxle.wheels[1].forwardGripFactor = 2;

		carAxles.rearAxle.forwardGripFactor = 0;
		carAxles.rearAxle.wheels[0].forwardGripFactor = 0;
		carAxles.rearAxle.wheels[1].forwardGripFactor = 0;

		burnoutStartTime = Time.time;
		burnoutStarted = true;

		carController.clutchDisengaged = false;
		carController.brakeOverride = false;

		carDrivetrain.gear = 2;

		throttlePercentage = 1;

		if(this.graphicsQuality == 1) {
			smokeLeft.emissionRate = 5;
			smokeRight.emissionRate = 5;
		}

		smokeLeft.Play();
		smokeRight.Play();
	}

	/// <summary>
	/// Ends the burnout: front grip is restored, rear grip and inertia are set to 3 until
	/// SetTireGrip at launch, and the smoke stops. A car 15 or more units behind the pre-stage beam
	/// creeps straight away. Otherwise Outlaw, non-Street and pro-street cars back up through
	/// setupPrestage, and other Street cars creep. With no current vehicle, neither happens.
	/// </summary>
	void StopBurnout() {
		if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
			MultiplayerManager.Instance.SendBurnoutState(0);
		}

		if(UIController.Instance.proDashboard && !isAI) {
			UIController.Instance.SetSecondPump(true);
		}

		burnoutComplete = true;

		burnoutCompleteTime = Time.time;

		burnoutStarted = false;
		burnoutStoppedTime = Time.time;

		carController.clutchDisengaged = true;

		throttlePercentage = 0;

		carAxles.frontAxle.forwardGripFactor = originalFrontGrip;
		carAxles.frontAxle.wheels[0].forwardGripFactor = originalFrontGrip;
		carAxles.frontAxle.wheels[1].forwardGripFactor = originalFrontGrip;

		carAxles.rearAxle.forwardGripFactor = 3;
		carAxles.rearAxle.wheels[0].forwardGripFactor = 3;
		carAxles.rearAxle.wheels[1].forwardGripFactor = 3;

		carAxles.rearAxle.wheels[0].rotationalInertia = 3;
		carAxles.rearAxle.wheels[1].rotationalInertia = 3;

		smokeLeft.Stop();
		smokeRight.Stop();

		if(!isAI) {
			UIController.Instance.shiftLabel.text = "Stage";
			if(GameState.currentRace.isTutorial) {
				Tutorial.Instance.BurnoutComplete();
			}

			if(GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) {
				if(GameState.currentEvent.VehicleClass == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw) {
					UIController.Instance.burnoutTip_Street.SetActive(false);
					UIController.Instance.tireTempTip_Street.SetActive(false);
				}
			}
		}

		float targetDistance = RaceTiming.Instance.preStagedBeam.position.z;

		float distanceToCarBody = Mathf.Abs(Mathf.Abs(contactPoint.position.z) - Mathf.Abs(targetDistance));
		float distanceToCarPrestagedPoint = (contactPoint.position.z - targetDistance);

		if(currentVehicle != null) {
			Debug.Log("Distance to Prestage: " + distanceToCarPrestagedPoint);

			if(distanceToCarPrestagedPoint <= -15) {
				setupPrestage = false;

				StartRollForward();
			} else {
				if(currentVehicle.category == VehicleCategory.Outlaw || currentVehicle.Class != VehicleClass.Street || (currentVehicle.Class == VehicleClass.Street && GameState.EnableProStreetStage)) {
					setupPrestage = true;
				} else {
					setupPrestage = false;

					StartRollForward();
				}
			}
		}
	}

	/// <summary>
	/// Mirrors the remote car's burnout smoke: state 0 stops it, any other value starts it if it is
	/// not already playing.
	/// </summary>
	public void SetBurnout(int state) {
		if(state == 0 && smokeLeft.isPlaying) {
			smokeLeft.Stop();
			smokeRight.Stop();
		} else if(state != 0) {
			if(!smokeLeft.isPlaying) {
				smokeLeft.Play();
				smokeRight.Play();
			}
		}
	}

	public void SetThrottle(bool full) {
		carController.fullThrottleOverride = full;
	}

	/// <summary>
	/// Applies a networked RPM to a remote car, with flames above 5000, and writes it into the
	/// drivetrain when there is one.
	/// </summary>
	public void SetRPM(int rpm) {
		ControlFlames(rpm > 5000, rpm);

		if(carDrivetrain != null) {
			carDrivetrain.rpm = rpm;
		}
	}

	public void ApplyResistance() {
	}

	private void RotateWheel(Transform wheel) {
		wheel.Rotate(100, 0, 0);
	}
}
