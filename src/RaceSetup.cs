/*
 * Builds a drag race scene: it spawns the player's car and an optional opponent or replay ghost,
 * tunes both cars' physics, gearing and sound, sets the tachometer redline, wires both cars into
 * the race timer and loads the track scene. Setup is the single entry point and runs the private
 * steps in a fixed order. SetupCars fills the playerCar, aiCar and controller fields that every
 * later step reads. The race type and vehicle in GameState decide every branch: regular, hired
 * gun, multiplayer, test-n-tune, bracket and nitro classes.
 */
using UnityEngine;

public class RaceSetup : MonoBehaviour {

    /// <summary>
    /// Race timer that SetupCars and SetupTiming fill with controllers, lane index, dial-ins and
    /// wheel contact transforms before SetupTiming calls its Initialize.
    /// </summary>
    public RaceTiming timing;

    /// <summary>
    /// Lateral X offset for each lane, indexed by lane index. Setup replaces this initial pair
    /// before SetupCars reads it, so these initializer values never reach the ghost placement.
    /// </summary>
    public float[] lanePositions = { -6.95f, 7.7f};

    public CarCameras carCamera;
    public MultiplayerManager multiplayerManager;
    public Transform cameraStart;
    public GameObject trackCity;
    public GameObject trackCounty;
    public GameObject trackState;
    public GameObject trackNational;
    public GameObject trackCityCenter;
    public GameObject trackWarehouse;
    public GameObject trackWorld;
    public GameObject trackDrag;
    public GameObject trackAirport;

    public GameObject redline;
    public GameObject peakRPM;

    /// <summary>
    /// Parent transform for both cars and for any prefab made by CreateTrack.
    /// </summary>
    public GameObject track;

    /// <summary>
    /// Kept between Setup calls so the next SetupCars can destroy the previous ghost before it
    /// builds a new one.
    /// </summary>
    public GameObject ghostCar;

    GameObject playerCar;
    GameObject aiCar;

    public Material daySkybox, nightSkybox;

    /// <summary>
    /// Stored by Setup; decides whether SetupCars spawns the opponent and whether SetupTiming wires
    /// an AI controller and lane.
    /// </summary>
    bool createAI;

    /// <summary>
    /// The two lane indices always differ; Setup derives the opponent's lane from the player's.
    /// </summary>
    int playerLaneIndex;
    int opponentLaneIndex;

    /// <summary>
    /// Cached by SetupCars and read by ConfigureCars; aiCarController stays unset when no AI is
    /// created.
    /// </summary>
    MobileCarControllerProxy playerCarController;
    MobileCarControllerProxy aiCarController;

    /// <summary>
    /// Prepares a full race. If any step throws, the remaining steps are skipped and the message
    /// and stack trace are shown in a UI popup.
    /// </summary>
    public void Setup(int playerLaneIndex, bool createAI) {
        try {
            // Clears UI state left over from a previous run: listed cars, parachute handle angle,
            // chute flags in both UI and camera, and the oil overlay.
            UIController.Instance.ClearCars();
            UIController.Instance.parachuteHandle.rotation = Quaternion.Euler(0.0f, 0.0f, -1f);
            UIController.Instance.DeployedChutes = false;
            UIController.Instance.cameraOil.SetActive(false);
            CarCameras.DeployedChutes = false;
            this.playerLaneIndex = playerLaneIndex;
            // The opponent takes the other lane. Lane 0 gives 1, and any other value gives 0.
            opponentLaneIndex = (playerLaneIndex == 0 ? 1 : 0);
            this.createAI = createAI;

            // These offsets are later used to place the ghost car in the opponent's lane.
            lanePositions = new float[] { -4.404506f, 4.912721f };


            // The order matters. SetupCars must run first because ConfigureCars, SetRedline,
            // SetupTiming and the camera hookup below all dereference playerCar or the controllers
            // it sets.
            SetupCamera();
            SetupCars();
            ConfigureCars();
            SetRedline();
            SetupTiming();
            SetupTrack();

            // Mutes all audio through the global listener when sound is disabled in settings.
            AudioListener.pause = !GameState.EnableSound;

            // Points the race camera at the newly built player car; this needs SetupCars to have
            // run.
            carCamera.SetCar(playerCar.transform);
		} catch (System.Exception ex) {
			// The popup shows both the exception message and the stack trace, joined by " || ".
			UIController.Instance.PopMessage("Error loading a track: " + ex.Message + " || " + ex.StackTrace, true);
		}
    }

    /// <summary>
    /// Applies vehicle stats, tune, cosmetics and sound to the player car. Unless the race is
    /// multiplayer or test-n-tune, it also derives a matched opponent power, weight, grip and
    /// gearing for the AI car. It relies on playerCar, aiCar and the controllers set by SetupCars.
    /// </summary>
    public void ConfigureCars() {

        // Hired gun races use a loaner vehicle, so the owned vehicle's saved data is loaded only
        // for other race types.
        if(GameState.currentRace.type != RaceType.HIREDGUN)
            GameState.CurrentVehicle.LoadUserData(GameState.CurrentVehicleKey);

        // Each base stat comes from the owned vehicle when one is set, and otherwise from the
        // hired gun vehicle.
        float powerNoAdders = GameState.CurrentVehicle == null ?
             GameState.CurrentHiredGunVehicle.TotalPowerNoAdders : GameState.CurrentVehicle.TotalPowerNoAdders;

        float weight = GameState.CurrentVehicle == null ?
            GameState.CurrentHiredGunVehicle.TotalWeight : GameState.CurrentVehicle.TotalWeight;

        float grip = GameState.CurrentVehicle == null ?
            GameState.CurrentHiredGunVehicle.TotalGrip : GameState.CurrentVehicle.TotalGrip;

        WheelieBar wheelieBars = playerCar.GetComponent<WheelieBar>();
        Drivetrain drivetrain = playerCar.GetComponent<Drivetrain>();
        ApplyVehicleStyle styleController = playerCar.GetComponent<ApplyVehicleStyle>();
        SoundController soundController = playerCar.GetComponent<SoundController>();
        Axles axles = playerCar.GetComponent<Axles>();
        MobileCarControllerProxy carController = playerCar.GetComponent<MobileCarControllerProxy>();

        Dashboard dashboardController = playerCar.transform.Find("Dashboard").GetComponent<Dashboard>();



        TuneTable tune = null;

        // Top Fuel and Funny Car get the pro dashboard, and their wheelie bars are built at the
        // tuned height.
        if(GameState.CurrentVehicle.category == VehicleCategory.TopFuel ||
            GameState.CurrentVehicle.category == VehicleCategory.FunnyCar) {
            UIController.Instance.ShowProDash();

            wheelieBars.Height = GameState.CurrentVehicle.tune.wheelieBarHeight;
            wheelieBars.Initialize();
        }
        else {
            UIController.Instance.ShowNormalDash();
        }

        // Pro Mod cars always show wheelie bars, whether or not the part is installed.
        if(GameState.CurrentVehicle.category == VehicleCategory.ProMod) {
            styleController.showWheelieBars = true;

            wheelieBars.Height = GameState.CurrentVehicle.tune.wheelieBarHeight;
            wheelieBars.Initialize();
        }


        // For owned vehicles the player's saved tune drives the gearing and suspension below;
        // hired guns get a generated tune in the else branch.
        if (GameState.currentRace.type != RaceType.HIREDGUN) {

            tune = GameState.CurrentVehicle.tune;

            if (wheelieBars != null) {
                // Wheelie bars are built only when the car has either the full or the single
                // wheelie bar modification installed.
                if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Wheelie Bar").id)
                    || GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Single Wheelie Bar").id)) {

                    wheelieBars.Height = GameState.CurrentVehicle.tune.wheelieBarHeight;
                    wheelieBars.Initialize();
                }
            }

            if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Black Wheels").id))
                styleController.isBlackWheels = true;
            else
                styleController.isBlackWheels = false;

            // The paint flags use HasModification, while the checks above use
            // HasModificationInstalled.
            styleController.isExtraGloss = GameState.CurrentVehicle.HasModification(Modification.GetByName("Chrome Paint").id);
            styleController.isMatte = GameState.CurrentVehicle.HasModification(Modification.GetByName("Matte Paint").id);
            // The mechanic chassis tune takes precedence; only without it does a Street class car
            // get its redline recomputed.
            if(GameState.CurrentVehicle.mechanicChassisTuneOn) {
                GameState.CurrentVehicle.SetMechanicChassisTune(true);
            }
            else if(GameState.CurrentVehicle.Class == VehicleClass.Street) {
                GameState.CurrentVehicle.SetRedline();
            }
            // Max power and max torque are both set to the halved peak that PowerCalculation
            // reports.
            drivetrain.PowerCalculation = GameState.CurrentVehicle.PowerCalculation;
            drivetrain.maxPower = GameState.CurrentVehicle.PowerCalculation.MaxPowerHalved;
            drivetrain.maxTorque = GameState.CurrentVehicle.PowerCalculation.MaxPowerHalved;

            // For nitro classes the controller's power slider is the car's power as a fraction of
            // the class maximum. For example, a maxPower of 500 in a class capped at 1000 gives
            // 0.5.
            if (GameState.CurrentVehicle.IsNitro()) {

                powerNoAdders = drivetrain.maxPower;

                float minPower = RaceDifficulty.GetMinPower(GameState.CurrentVehicle.Class);
                float maxPower = RaceDifficulty.GetMaxPower(GameState.CurrentVehicle.Class);

                float sliderPosition = powerNoAdders / maxPower;

                carController.powerPercentage = sliderPosition;
            }

            // Nitro cars use a fixed 915 mass instead of their stat weight; the weight variable
            // still holds the stat weight for opponent matching later.
            if (GameState.CurrentVehicle.IsNitro()) {
                playerCar.GetComponent<Rigidbody>().mass = 915f; //Nitro engines are heavy
            }
            else {
                playerCar.GetComponent<Rigidbody>().mass = weight;
            }
            // Rear grip is scaled by tire wear. For example, a grip of 4 with tires at 0.75 gives
            // 3 on the axle and on both rear wheels.
            axles.rearAxle.forwardGripFactor = grip * GameState.TireStatePercentage;
            axles.rearAxle.wheels[0].forwardGripFactor = grip * GameState.TireStatePercentage;
            axles.rearAxle.wheels[1].forwardGripFactor = grip * GameState.TireStatePercentage;

            // The turbo sound is on for diesels, or for a turbo power adder at stage 3 or higher.
            if (GameState.CurrentVehicle.category == VehicleCategory.Diesel)
                soundController.enableTurbo = true;
            else if (GameState.CurrentVehicle.PowerAdder != null &&
                     GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Turbo &&
                      GameState.CurrentVehicle.PowerAdder.Stage > 2)
                soundController.enableTurbo = true;
            else
                soundController.enableTurbo = false;

            // The two-step sound needs a turbo at stage 4 or higher and is never enabled for
            // diesels.
            if (GameState.CurrentVehicle.PowerAdder != null &&
                     GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Turbo &&
                      GameState.CurrentVehicle.PowerAdder.Stage > 3 && GameState.CurrentVehicle.category != VehicleCategory.Diesel)
                soundController.enableTwoStep = true;
            else
                soundController.enableTwoStep = false;
        }
        else {

            // Hired guns get a tune generated from base power, with the rear ratio set to the
            // tune's computed final ratio.
            tune = TuneTable.GetTune(GameState.CurrentHiredGunVehicle.basePower, null);
            tune.rearRatio = tune.FinalRatio();

            powerNoAdders = GameState.CurrentHiredGunVehicle.basePower;
            weight = GameState.CurrentHiredGunVehicle.baseWeight;
            grip = GameState.CurrentHiredGunVehicle.baseGrip;

            // Hired gun cars cannot blow their engine.
            playerCarController.canBlowUp = false;


            drivetrain.maxPower = powerNoAdders;
            drivetrain.maxTorque = powerNoAdders;
            // The hired gun power curve is built from the raw base power with a fixed 7000 rpm
            // argument, and grip here is not scaled by tire wear.
            drivetrain.PowerCalculation = new PowerCalculation(powerNoAdders, 7000f, null);
            playerCar.GetComponent<Rigidbody>().mass = weight;
            axles.rearAxle.forwardGripFactor = grip;
            axles.rearAxle.wheels[0].forwardGripFactor = grip;
            axles.rearAxle.wheels[1].forwardGripFactor = grip;

            if (wheelieBars != null)
                wheelieBars.Initialize();

            if (playerCar.GetComponent<ApplyVehicleStyle>() != null) {
				//Styles are not implemented for hired guns
            }
        }

        // Tutorial races restart the tutorial from its beginning and show its current step.
        if (GameState.currentRace.isTutorial) {
            Tutorial.Instance.Reset();
            Tutorial.Instance.ShowStep();
            Tutorial.Instance.Show();
        }

        // Gear ratio slots 2 through 7 hold first through sixth gear; this method does not change
        // slots 0 and 1.
        drivetrain.gearRatios[2] = tune.firstRatio;
        drivetrain.gearRatios[3] = tune.secondRatio;
        drivetrain.gearRatios[4] = tune.thirdRatio;
        drivetrain.gearRatios[5] = tune.fourthRatio;
        drivetrain.gearRatios[6] = tune.fifthRatio;
        drivetrain.gearRatios[7] = tune.sixthRatio;
        drivetrain.finalDriveRatio = tune.rearRatio;
        drivetrain.maxRPM = tune.maxRPM;
        carController.launchRPM = tune.launchRPM;
        dashboardController.shiftLightRPM = tune.shiftLight;
        // Compression, rebound and stiffness tune values are stored scaled down by 1000, and
        // travel is used as is.
        axles.rearAxle.bumpRate = tune.rearCompression * 1000;
        axles.rearAxle.reboundRate = tune.rearRebound * 1000;
        axles.rearAxle.suspensionTravel = tune.rearTravel;
        axles.rearAxle.suspensionRate = tune.rearStiffness * 1000;

        // Idle engine sound is set by power band. For example, a maxPower of 650 falls in the
        // over-600 band and gives pitch factor 4 and volume 0.7. Diesels and cars at 300 or below
        // keep the prefab's values.
        if(GameState.CurrentVehicle.resourceName.Contains("Diesel")) {

        }
        else if(drivetrain.maxPower > 900) {
            soundController.engineNoThrottlePitchFactor = 1;
            soundController.engineNoThrottleVolume = 1;
        }
        else if(drivetrain.maxPower > 800) {
            soundController.engineNoThrottlePitchFactor = 2;
            soundController.engineNoThrottleVolume = 0.9f;
        }
        else if(drivetrain.maxPower > 700) {
            soundController.engineNoThrottlePitchFactor = 3;
            soundController.engineNoThrottleVolume = 0.8f;
        }
        else if(drivetrain.maxPower > 600) {
            soundController.engineNoThrottlePitchFactor = 4;
            soundController.engineNoThrottleVolume = 0.7f;
        }
        else if(drivetrain.maxPower > 500) {
            soundController.engineNoThrottlePitchFactor = 5;
            soundController.engineNoThrottleVolume = 0.6f;
        }
        else if(drivetrain.maxPower > 400) {
            soundController.engineNoThrottlePitchFactor = 6;
            soundController.engineNoThrottleVolume = 0.6f;
        }
        else if(drivetrain.maxPower > 300) {
            soundController.engineNoThrottlePitchFactor = 7;
            soundController.engineNoThrottleVolume = 0.5f;
        }




        // Throttle pitch is 0.7 for Funny Car and Top Fuel, 0.4 for other non-diesels, and
        // unchanged for diesels.
        if(GameState.CurrentVehicle.resourceName.Contains("Diesel")) {

        }
        else if(GameState.CurrentVehicle.category == VehicleCategory.FunnyCar || GameState.CurrentVehicle.category == VehicleCategory.TopFuel) {
            soundController.engineThrottlePitchFactor = 0.7f;
        }
        else {
            soundController.engineThrottlePitchFactor = 0.4f;
        }






        // Both branches enable the launch button and shake the camera the same way; only the label
        // differs, reading "Stage" for nitro classes.
        if(GameState.CurrentVehicle.category == VehicleCategory.FunnyCar || GameState.CurrentVehicle.category == VehicleCategory.TopFuel) {
            UIController.Instance.launchLabel.text = "Stage";
            UIController.Instance.launchButton.SetActive(true);
            UIController.Instance.ShakeCamera(0.01f, 5);
        }
        else {
            UIController.Instance.launchLabel.text = "Launch";
            UIController.Instance.launchButton.SetActive(true);
            UIController.Instance.ShakeCamera(0.01f, 5);
        }



        // The opponent is tuned only in races with a local AI opponent; multiplayer and
        // test-n-tune skip this block.
        if (GameState.currentRace.type != RaceType.MULTIPLAYER && GameState.currentRace.type != RaceType.TESTNTUNE) {

            // Opponent power starts at the race's minimum and keeps that value unless a branch
            // below raises or replaces it.
            float opponentPower = GameState.currentRace.opponentPowerMin;
            bool leveling = false;

            if (!GameState.CurrentVehicle.IsNitro()) {

                // In hired gun races the opponent gets the player's base power times the race's
                // skill factor.
                if (GameState.currentRace.type == RaceType.HIREDGUN) {
                    opponentPower = powerNoAdders * GameState.currentRace.opponentSkill;
                }
                else {
                    // When the player out-powers the race minimum in a non-bracket race, the
                    // opponent is drawn near the player's power. For example, power 500 with range
                    // 0.1 gives a value between 440 and 550. The leveling flag then also matches
                    // the AI's weight to the player's.
                    if(powerNoAdders > opponentPower && !GameState.currentRace.isBracket) {
                        float openRacePower = Random.Range(powerNoAdders - (powerNoAdders * (GameState.currentRace.opponentPowerRange * 1.2f)),
                            powerNoAdders + (powerNoAdders * GameState.currentRace.opponentPowerRange));

                        // Outside quick races the first draw is saved under the race id and reused
                        // on later attempts, so a retry faces the same opponent power.
                        if (GameState.currentRace.type != RaceType.QUICK) {
                            float racePower = DataStore.GetFloat("RacePower_" + GameState.currentRace.id.ToString(), openRacePower);
                            opponentPower = racePower;
                            DataStore.SetFloat("RacePower_" + GameState.currentRace.id.ToString(), racePower);
                        }
                        else {
                            opponentPower = openRacePower;
                        }

                        // The drawn power is capped at 1.3 times the race minimum. For example, a
                        // minimum of 400 caps it at 520.
                        opponentPower = Mathf.Min(GameState.currentRace.opponentPowerMin * 1.3f, opponentPower);

                        leveling = true;
                    }
                }
                // The AI gets the same halved-peak max power and torque treatment as the player's
                // owned car.
                PowerCalculation pc = new PowerCalculation(opponentPower, 7000f, null);
                aiCar.GetComponent<Drivetrain>().PowerCalculation = pc;
                aiCar.GetComponent<Drivetrain>().maxPower = pc.MaxPowerHalved;
                aiCar.GetComponent<Drivetrain>().maxTorque = pc.MaxPowerHalved;
            }
            else {

                // Nitro opponents are scaled by race difficulty instead. For example, a class
                // range of 200 to 1000 at difficulty 0.5 gives 600, which sets the slider to 600 /
                // 1000 = 0.6.
                PowerCalculation pc = new PowerCalculation(opponentPower, 7000f, null);
                aiCar.GetComponent<Drivetrain>().PowerCalculation = pc;

                float minPower = RaceDifficulty.GetMinPower(GameState.CurrentVehicle.Class);
                float maxPower = RaceDifficulty.GetMaxPower(GameState.CurrentVehicle.Class);
                float normalized = minPower + (maxPower - minPower) * GameState.currentRace.difficulty;
                float sliderPosition = normalized / maxPower;

                aiCarController.powerPercentage = sliderPosition;
            }

            // This reduction happens after the AI's PowerCalculation is built, so it only affects
            // the tune lookup below.
            if(GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.FastEliminator)
                opponentPower *= 0.7f;

            // The AI tune is looked up from the opponent power and the player's vehicle, and
            // supplies gearing, grip, weight, reaction and launch rpm.
            TuneTable tuneAI = TuneTable.GetTune(opponentPower, GameState.CurrentVehicle);

            
            // Nitro opponents use the default tune's rear ratio and a fixed rear grip of 7.
            if (GameState.CurrentVehicle.IsNitro()) {

                tuneAI.LoadDefaults(GameState.CurrentVehicle);

                aiCar.GetComponent<Drivetrain>().finalDriveRatio = tuneAI.rearRatio;
                aiCar.GetComponent<Axles>().rearAxle.forwardGripFactor = 7f;
                aiCar.GetComponent<Axles>().rearAxle.wheels[0].forwardGripFactor = 7f;
                aiCar.GetComponent<Axles>().rearAxle.wheels[1].forwardGripFactor = 7f;
                aiCarController.originalRearGrip = 7f;
            }
            else {
                // Other opponents get the tune's grip varied randomly by up to 10 percent either
                // way. originalRearGrip records the value used.
                float aiGrip = tuneAI.grip * Random.Range(0.9f, 1.1f);
                aiCar.GetComponent<Drivetrain>().finalDriveRatio = tuneAI.FinalRatio();
                aiCar.GetComponent<Axles>().rearAxle.forwardGripFactor = aiGrip;
                aiCar.GetComponent<Axles>().rearAxle.wheels[0].forwardGripFactor = aiGrip;
                aiCar.GetComponent<Axles>().rearAxle.wheels[1].forwardGripFactor = aiGrip;
                aiCarController.originalRearGrip = aiGrip;
            }


            // Outside brackets, an AI heavier than the player is clamped to 1 to 5 percent above
            // the player's stat weight. A leveled AI takes the player's weight, and otherwise the
            // tune's weight is used.
            if (tuneAI.weight > weight && !GameState.currentRace.isBracket)
                aiCar.GetComponent<Rigidbody>().mass = weight * Random.Range(1.01f, 1.05f);
            else if(leveling)
                aiCar.GetComponent<Rigidbody>().mass = weight;
            else
                aiCar.GetComponent<Rigidbody>().mass = tuneAI.weight;

            // Pro Mod opponents carry an extra 5 percent mass on top of whichever weight was
            // chosen.
            if (GameState.CurrentVehicle.Class == VehicleClass.ProMod)
                aiCar.GetComponent<Rigidbody>().mass = aiCar.GetComponent<Rigidbody>().mass * 1.05f;

            // The AI shifts at its power curve's peak rpm, rounded to an integer, and its rev
            // limit sits 300 rpm above that.
            float peakRPM = aiCar.GetComponent<Drivetrain>().PowerCalculation.GetPeakRPM();

            aiCarController.shiftPoints = Mathf.RoundToInt(peakRPM);

            aiCarController.maxReaction = tuneAI.reaction;
            aiCarController.launchRPM = tuneAI.launchRPM;

            // Only first through fifth gear are set for the AI.
            aiCar.GetComponent<Drivetrain>().gearRatios[2] = tuneAI.firstRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[3] = tuneAI.secondRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[4] = tuneAI.thirdRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[5] = tuneAI.fourthRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[6] = tuneAI.fifthRatio;
            aiCar.GetComponent<Drivetrain>().maxRPM = peakRPM + 300;

        }

        // Opponent cosmetics are applied only when an AI car with a style component exists and the
        // race is not test-n-tune.
        if (aiCar != null && aiCar.GetComponent<ApplyVehicleStyle>() != null && GameState.currentRace.type != RaceType.TESTNTUNE) {
            var applyStyle = aiCar.GetComponent<ApplyVehicleStyle>();

            aiCar.GetComponent<WheelieBar>().Initialize();

            applyStyle.useAlternativeMaterial = true;
            Name styleName = Names.Get(GameState.currentRace.opponentName);

            // A hood scoop is shown when the opponent's power adder name contains "BLOWN", in any
            // letter case.
            if (GameState.currentRace.opponentPoweradder != null &&
                (GameState.currentRace.opponentPoweradder.ToUpper().Contains("BLOWN"))) {

                applyStyle.showScoop = true;
            }
            else {

                applyStyle.showScoop = false;
            }


            // Wheelie bars appear on opponents whose rear grip is above 3, which includes every
            // nitro opponent at grip 7.
            if(aiCarController != null && aiCarController.originalRearGrip > 3.0f) {
                applyStyle.showWheelieBars = true;
            }
            else {
                applyStyle.showWheelieBars = false;
            }
				

            // The style is built from the current style settings and recolored with the opponent
            // name's base color when that name is found.
            var style = Style.Translate(applyStyle, null);

            if (styleName != null)
                style.Color = styleName.BaseColor;

            applyStyle.SetAccessories(style);
        }
    }

    /// <summary>
    /// Places the race camera at the start marker's position and rotation.
    /// </summary>
    void SetupCamera() {

        carCamera.transform.position = cameraStart.position;
        carCamera.transform.rotation = cameraStart.rotation;
    }

    /// <summary>
    /// Loads a prefab from Resources, puts it under the track at a uniform scale, and returns it
    /// inactive.
    /// </summary>
    GameObject CreateTrack(string resourceName) {

        var go = (GameObject)Instantiate(Resources.Load(resourceName));
        go.transform.parent = track.transform;
        go.transform.localScale = new Vector3(0.9784736f, 0.9784736f, 0.9784736f);
        go.SetActive(false);
        return go;
    }
    /// <summary>
    /// Deactivates an existing track object. If none exists, it creates one only when the current
    /// race's location id is in trackIDs, and writes the new object back through the ref parameter.
    /// </summary>
    void SetupOrDisableTrack(ref GameObject go, string resourceName, int[] trackIDs) {

        if (go != null)
            go.SetActive(false);
        else {
            foreach (int raceLocationID in trackIDs) {
                if (GameState.currentRace.locationID == raceLocationID) {
                    go = CreateTrack(resourceName);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resolves which track scene to use and loads it only when it differs from the one already in
    /// use.
    /// </summary>
    void SetupTrack() {

		Debug.Log("SETTING UP TRACK!"); 
        var trackValue = GameState.CurrentTrack;
        // With no current track set, North3 is used.
        if (trackValue == null)
            trackValue = "North3";

        // The name checks ignore letter case. Every variant 3 maps to North3 and every variant 2
        // maps to West2, so a name such as "south2" becomes "West2".
        if (trackValue.ToUpper() == "EAST3" || trackValue.ToUpper() == "SOUTH3" || trackValue.ToUpper() == "WEST3")
            trackValue = "North3";
        if (trackValue.ToUpper() == "EAST2" || trackValue.ToUpper() == "SOUTH2" || trackValue.ToUpper() == "NORTH2")
            trackValue = "West2";

				// The resolved name is saved so later reads of CurrentTrack see the remapped
				// value.
				GameState.CurrentTrack = trackValue;

				Debug.Log("Setting up track: " + GameState.CurrentTrack);

        // A new scene is loaded when no track details object exists or when its TrackName differs
        // from the resolved name.
        if (UIController.Instance.trackDetails == null ||
            (UIController.Instance.trackDetails != null &&
            UIController.Instance.trackDetails.GetComponent<TrackData>().TrackName != trackValue)) {
            // Any exception while destroying the old track details object is ignored, and loading
            // continues.
            try {
                if (UIController.Instance.trackDetails != null)
                    Destroy(UIController.Instance.trackDetails);
            }
            catch (System.Exception) {
            }
            try {
                // Adds the named scene on top of the current one, keeping the cars and UI already
                // built.
                Application.LoadLevelAdditive(trackValue);
			} catch (System.Exception ex) {
				UIController.Instance.PopMessage("Error loading a track: " + ex.Message + " || " + ex.StackTrace, true);
			}
        }
        else {
            // The same track is still present, so it is reactivated instead of reloaded.
            UIController.Instance.trackDetails.SetActive(true);
        }
    }



    /// <summary>
    /// Rotates the tachometer redline marker to match the car's rev limit.
    /// </summary>
    void SetRedline() {
        if (redline != null) {
            float rpm = 7500f;
            if (GameState.currentRace.type == RaceType.HIREDGUN) {
                rpm = GameState.CurrentHiredGunVehicle.MaxRevs();
            }
            else {
                // Owned cars use the power curve's peak rpm, capped at the vehicle's maximum revs.
                rpm = GameState.CurrentVehicle.PowerCalculation.GetPeakRPM();
                if (rpm > GameState.CurrentVehicle.MaxRevs())
                    rpm = GameState.CurrentVehicle.MaxRevs();
            }

            // The angle falls by 39 degrees per 1500 rpm. For example, 7500 rpm gives (1 - 1) *
            // -39 + 25 = 25 and a marker at 35, while 9000 rpm gives -14 and a marker at -4.
            float normalizedRPM = (1f - (9000f - rpm) / 1500f) * -39f + 25f;

            Debug.Log("Max RPM: " + rpm);
            redline.transform.rotation = Quaternion.Euler(0, 0, normalizedRPM + 10);
            
        }
    }

    /// <summary>
    /// Creates the player car, the optional AI opponent or replay ghost, and their controllers,
    /// then parents the cars under the track.
    /// </summary>
    void SetupCars() {

        if (GameState.currentRace.type != RaceType.HIREDGUN && GameState.currentRace.type != RaceType.MULTIPLAYER) {
            playerCar = VehicleConfigurator.MakeVehicle(
                GameState.CurrentVehicle.key, true, false, true, false);
        }
		else
        if(GameState.currentRace.type == RaceType.MULTIPLAYER) {
		
			// Multiplayer cars are spawned through Photon at the origin so other clients also see
			// them. VehicleData is added when missing and filled from the vehicle key before
			// styling.
			playerCar = PhotonNetwork.Instantiate (GameState.CurrentVehicle.resourceName, Vector3.zero, Quaternion.identity, 0);
			var styleController = playerCar.GetComponent<ApplyVehicleStyle>();
			var vehicleData = playerCar.GetComponent<VehicleData>();
			if (vehicleData == null)
					playerCar.AddComponent<VehicleData>();
			vehicleData = playerCar.GetComponent<VehicleData>();
			vehicleData.Data = Vehicle.GetByKey (GameState.CurrentVehicle.key);
			VehicleConfigurator.ApplyStyle(playerCar, styleController, vehicleData);
			VehicleConfigurator. AddBodyShake(playerCar, vehicleData);
		}
		else
		if (GameState.currentRace.type == RaceType.HIREDGUN) {
            // Hired gun races first resolve the loaner vehicle for this race id, which
            // ConfigureCars and SetRedline then read.
            GameState.CurrentHiredGunVehicle = Race.HiredGunVehicle(GameState.currentRace.id);
            playerCar = GameObject.Instantiate((GameObject)Resources.Load(GameState.CurrentHiredGunVehicle.resourceName));
        }

        // The UI switches views using the "Cameras" child of the player car.
        UIController.Instance.carCameras = playerCar.transform.Find("Cameras");
        UIController.Instance.ShowView();

        // Any ghost from a previous setup is destroyed before a new one can be built.
        if (ghostCar != null) {
            Destroy(ghostCar);
            ghostCar = null;
        }

        // In test-n-tune with the ghost on, the saved replay for this vehicle is loaded and the
        // recorder is cleared so it records the player car from the start.
        if (GameState.currentRace.type == RaceType.TESTNTUNE && RaceScreen.Instance.ghostOn) {
           
            UIController.Instance.replayManagerReplay.Load(GameState.CurrentVehicle.resourceName + "_Replay");
            UIController.Instance.replayManager.Clear();
            UIController.Instance.replayManager.recordTarget = playerCar.transform;
        }

        GameState.playerLaneIndex = playerLaneIndex;
        if (createAI) {
            // The opponent is instantiated from the race's opponent resource.
            aiCar = GameObject.Instantiate((GameObject)Resources.Load(GameState.currentRace.opponentResourceName));
        }
        else if (GameState.currentRace.type == RaceType.TESTNTUNE && UIController.Instance.replayManagerReplay.replayLoaded
                 && RaceScreen.Instance.ghostOn) {

            // The ghost is a copy of the player's own vehicle with its control, dynamics,
            // drivetrain and rigidbody removed, so the replay alone moves it.
            aiCar = VehicleConfigurator.MakeVehicle(GameState.CurrentVehicle.key, true, false, true, false);
            ghostCar = aiCar;

            Destroy(aiCar.GetComponent<AxisCarController>());
            Destroy(aiCar.GetComponent<CarDynamics>());
            Destroy(aiCar.GetComponent<Drivetrain>());

            Utility.RemoveAllComponents(aiCar, true, true, false);

            Destroy(aiCar.GetComponent<Rigidbody>());
            aiCar.AddComponent<GhostCarDynamics>();


            // Removing mesh colliders keeps the ghost from hitting the player car.
            var colliders = aiCar.transform.GetComponentsInChildren<MeshCollider>();

            foreach(var c in colliders) {
                Destroy(c);
            }

            UIController.Instance.replayManagerReplay.replayTarget = aiCar.transform;
            UIController.Instance.replayManagerReplay.overridePositions = new Vector3(1, 0, 0);
            // The ghost is placed in the opponent's lane. For example, player lane 0 gives
            // lanePositions[1], 4.912721.
            float xPosition = lanePositions[playerLaneIndex == 0 ? 1 : 0];
            UIController.Instance.replayManagerReplay.positionOverrideValue = new Vector3(xPosition, 0, 0);



            // The ghost starts inactive.
            aiCar.SetActive(false);
        }

        // The player controller is cached for ConfigureCars and handed to the timer.
        playerCarController = playerCar.GetComponent<MobileCarControllerProxy>();
        playerCarController.myLaneIndex = playerLaneIndex;
        playerCarController.isAI = false;
		playerCarController.currentVehicle = GameState.CurrentVehicle;
		timing.playerCarController = playerCarController;

        if (createAI) {
            aiCarController = aiCar.GetComponent<MobileCarControllerProxy>();
            // SetupTiming later overwrites this with opponentLaneIndex.
            aiCarController.myLaneIndex = playerLaneIndex; //Keeps AI independent from players position           
            aiCarController.isAI = true;
			// The AI gets its own clone of the opponent vehicle.
			aiCarController.currentVehicle = Vehicle.GetByResourceName(GameState.currentRace.opponentResourceName).Clone();
			timing.aiCarController = aiCarController;
        }
       
        // Two slots, indexed by lane; SetupTiming fills them.
        UIController.Instance.activeVehicles = new GameObject[2];

        playerCar.transform.parent = track.transform;
        if (createAI)
            aiCar.transform.parent = track.transform;
        
    }


    /// <summary>
    /// Resets the timing boards and win lights, decides bracket mode, sets dial-ins and wires each
    /// lane's car into the timer, calling Initialize last once every field is set.
    /// </summary>
    void SetupTiming() {

        if (UIController.Instance.leftTimingBoard != null) {
            UIController.Instance.leftTimingBoard.text = "----";
            UIController.Instance.rightTimingBoard.text = "----";
        }
        // Both win lights go to a dim green.
        UIController.Instance.leftWinLightMaterial.color = new Color(0f, 0.1f, 0f);
        UIController.Instance.rightWinLightMaterial.color = new Color(0f, 0.1f, 0f);

        timing.playerCarController = playerCar.GetComponent<MobileCarControllerProxy>();

		// For multiplayer races, bracket rules apply to the BRACKET type and the three INDEX
		// types; other races use their own bracket flag.
		if(GameState.currentRace is MultiplayerRace) {

			var mpRace = (MultiplayerRace)GameState.currentRace;
			if(mpRace.multiplayerRaceType == MultiplayerRaceType.BRACKET
			   || mpRace.multiplayerRaceType == MultiplayerRaceType.INDEX590
			   || mpRace.multiplayerRaceType == MultiplayerRaceType.INDEX1050
			   || mpRace.multiplayerRaceType == MultiplayerRaceType.INDEX890)

				timing.isBracket = true;
			else
				timing.isBracket = false;
			
		} else {
			timing.isBracket = GameState.currentRace.isBracket;
		}

		// In bracket races the opponent's dial-in goes into the timer. The displays use three
		// decimals, so 8.5 shows as "8.500", and the player's dial is on the left when the player
		// is in lane 0.
		if (timing.isBracket) {
            timing.dialIn[opponentLaneIndex] = GameState.currentRace.opponentDialIn;
            UIController.Instance.dialLabel.SetActive(true);
			if(playerLaneIndex == 0) {
				UIController.Instance.rightDial.text = timing.dialIn[1].ToString("0.000");
				UIController.Instance.leftDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
			} else {
				UIController.Instance.leftDial.text = timing.dialIn[0].ToString("0.000");
				UIController.Instance.rightDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
			}
		}
        else {
            // Non-bracket races clear both lanes' dial-ins.
            timing.dialIn[opponentLaneIndex] = 0;
			timing.dialIn[playerLaneIndex] = 0;
            UIController.Instance.dialLabel.SetActive(false);
        }

        // The AI is moved into the opponent's lane, replacing the lane value SetupCars gave it.
        if (createAI) {
            timing.aiCarController = aiCar.GetComponent<MobileCarControllerProxy>();
            timing.aiCarController.myLaneIndex = opponentLaneIndex;
            timing.aiCarController.isAI = true;
        }


        timing.playerLaneIndex = playerLaneIndex;
        // The timer tracks each car through its "FrontWheelContact" and "wheelRL" child
        // transforms.
        timing.vehicleContact[playerLaneIndex] = playerCar.transform.Find("FrontWheelContact");
        timing.vehicleContactRear[playerLaneIndex] = playerCar.transform.Find("wheelRL");
        UIController.Instance.activeVehicles[playerLaneIndex] = playerCar;

        if (createAI) {
            timing.vehicleContact[opponentLaneIndex] = aiCar.transform.Find("FrontWheelContact");
            timing.vehicleContactRear[opponentLaneIndex] = aiCar.transform.Find("wheelRL");
            UIController.Instance.activeVehicles[opponentLaneIndex] = aiCar;
        }
        else {
            // Without an AI the opponent's front contact is cleared.
            timing.vehicleContact[opponentLaneIndex] = null;
        }

        timing.Initialize();
    }

}
