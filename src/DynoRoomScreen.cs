/*
 * Drives the dyno room, where the current vehicle is revved on a roller and its power output is
 * shown. ShowDyno runs on every enable: it builds a fresh vehicle and tunes its controller,
 * drivetrain and sounds for the dyno. It then sets the rigidbody on the roller. RunNow starts a
 * full-throttle pull and spends one dyno run. Update ends the pull once rpm passes maxRPM, and
 * after resultsDelay real seconds ShowResults reads the Dynometer figures into the labels. The
 * started and runComplete flags are shared by these methods and keep a pull from starting twice or
 * overlapping a results wait.
 */
using UnityEngine;

public class DynoRoomScreen : MonoBehaviour {
	public UILabel maxHP;
	public UILabel maxTQ;
	public UILabel avgHP;
	public UILabel avgTQ;
	public UILabel runsLeft;
	
	/// <summary>
	/// True only while a pull is in progress; RunNow sets it and Update clears it at the rev limit.
	/// </summary>
	private bool started;
	public int currentPowerAdder = 1;
	/// <summary>
	/// Set at the rev limit and cleared once results are shown; while set, RunNow will not start
	/// another pull.
	/// </summary>
	private bool runComplete;
	private float runCompleteTime;
	public Dynometer dynometer;
	/// <summary>
	/// Angular drag applied when a pull starts; FixedUpdate then eases it down toward
	/// leastAngularDrag.
	/// </summary>
	public float maxAngularDrag = 50f;
	public float leastAngularDrag;
	/// <summary>
	/// Interpolation factor for FixedUpdate's Lerp, clamped by Unity to 0..1; at 1 the drag reaches
	/// leastAngularDrag in a single physics step.
	/// </summary>
	public float dragDamping = 1f;
	private Rigidbody vehicleRigidbody;
		
	public GameObject vehicle;
	public Transform rollerContact;
	public GameObject results;
	public GameObject footer;
	public GameObject dynoRoom;
	public GameObject damageScreen;
	public GameObject graph;
	public GameObject startButton;
	public GameObject buyRunsScreen;

	public UILabel option1Cost;
	
	public UILabel option2Cost;
	
	public UILabel option3Cost;
	
	private AxisCarController carController;
	private Drivetrain carDrivetrain;
	private SoundController carSounds;
	private Vehicle vehicleData;

	public GameObject exclamation;

	/// <summary>
	/// Gold prices indexed by option (0, 1, 2), paired with the run counts passed by BuyOption1..3.
	/// </summary>
	public int[] optionCosts = new int[] {100, 200, 300};
	/// <summary>
	/// Member prices for the same three options; BuyOption and ShowDyno pick this array whenever
	/// GameState.IsMember is true.
	/// </summary>
	public int[] optionCostsMembers = new int[] {80, 160, 240};

	/// <summary>
	/// Seconds of real time between the end of a pull and the results screen.
	/// </summary>
	public float resultsDelay = 3f;
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Rebuilds the whole dyno scene every time the screen is activated.
	/// </summary>
	void OnEnable() {
		ShowDyno();
	}
	
	void FixedUpdate () {
	
		// Eases drag down during a pull, e.g. with maxAngularDrag 50, leastAngularDrag 0 and
		// dragDamping 0.5 it goes 50, 25, 12.5 over successive physics steps.
		if (started && vehicleRigidbody.angularDrag > leastAngularDrag) {
			vehicleRigidbody.angularDrag = Mathf.Lerp(vehicleRigidbody.angularDrag, leastAngularDrag, dragDamping);
		}
	}
	void Update() {
		if (started) {
			// maxRPM is set to 7000 in ShowDyno, so a pull ends just past that.
			if (carDrivetrain.rpm > carDrivetrain.maxRPM) {
				Debug.Log("Stopping run...");
				carController.fullThrottleOverride = false;
				carController.clutchDisengaged = true;
				// Drag is zeroed after the pull, which lets the engine and roller coast freely.
				vehicleRigidbody.angularDrag = 0f;
				
				started = false;
				runComplete = true;
				// Real time is used so the results delay does not depend on Time.timeScale.
				runCompleteTime = Time.realtimeSinceStartup;
			}
		}
		
		// Fires once per completed pull because runComplete is cleared in the same step.
		if (runComplete && (Time.realtimeSinceStartup > (runCompleteTime + resultsDelay))) {
			Debug.Log("Showing results...");
			ShowResults();
			runComplete = false;
			started = false;
		}
	}
	
	/// <summary>
	/// Starts a pull only when the player has runs left or is a Gold member, no pull is running or
	/// waiting for results, and the Tune screen is not active.
	/// </summary>
	public void RunNow() {

		bool tuneScreenVisible = false;

		// Scans every registered screen by name; the Tune screen being active blocks a run.
		for (int i = 0; i < UIController.Instance.screens.Length; i++) {
			if (UIController.Instance.screens[i].name == "Tune" && UIController.Instance.screens[i].activeInHierarchy) {
				tuneScreenVisible = true;
			}
		}
		
		if (GameState.DynoBalance > 0 || GameState.MemberLevel == MemberLevel.Gold) {
			if (!started && !runComplete && !tuneScreenVisible) {
				Debug.Log("Running");
				started = true;
				// Heavy drag at the start loads the engine, and FixedUpdate then eases it off.
				vehicleRigidbody.angularDrag = maxAngularDrag;
				
				carController.clutchDisengaged = false;
				carController.fullThrottleOverride = true;
				
				// A run is spent for Gold members too; only the entry check lets them in with no
				// balance.
				GameState.SpendDyno();
			}
		}
	}
	
	
	/// <summary>
	/// Option 1 grants 20 runs; its price comes from index 0 of the cost arrays.
	/// </summary>
	public void BuyOption1() {
		BuyOption(0, 20);
	}
	
	public void BuyOption2() {
		BuyOption(1, 50);
	}
	
	public void BuyOption3() {
		BuyOption(2, 100);
	}
	
	/// <summary>
	/// Charges the member or regular price for the option and, on success, adds the runs and closes
	/// the buy screen. For example, option 1 (index 1, 50 runs) costs 200 gold, or 160 for members.
	/// </summary>
	void BuyOption(int option, int runs) {
		
		int costOfOption = optionCosts[option];
		
		if (GameState.IsMember) {
			costOfOption = optionCostsMembers[option];
		}
		
		// Any status other than Success is treated as not enough gold.
		PurchaseStatus purchaseResult = Purchase.ItemForGold(costOfOption);
		
		if (purchaseResult == PurchaseStatus.Success) {
			
			GameState.AddDynoRuns(runs);
			buyRunsScreen.SetActive(false);
			
			UIController.Instance.PopMessage("Runs added! Thanks!", true);
			
		} else {
			
			// Sends the player to the BuyCoins screen so they can buy gold and try again.
			UIController.Instance.ShowScreen("BuyCoins", true, false, true, true, false, false, true);
			
			UIController.Instance.PopMessage("You don't have enough gold. You can purchase some here.", true);
		}
		
	}
	
	public void ShowRepairDamage() {
		damageScreen.SetActive(true);
	}
	
	/// <summary>
	/// Re-evaluates the warning icon after the damage screen closes, using the same 0.9 condition
	/// threshold as ShowDyno.
	/// </summary>
	public void CloseRepairDamage() {
		damageScreen.SetActive(false);
		
		
		if (GameState.CurrentVehicle.PartsWear.Engine.Condition <= 0.9f || GameState.CurrentVehicle.PartsWear.Tires.Condition <= 0.9f) {
			exclamation.SetActive(true);
		} else {
			exclamation.SetActive(false);
		}
	}
	
	/// <summary>
	/// Resets the screen state and UI first, then replaces the vehicle and configures it.
	/// Everything after the vehicle is created depends on the components fetched from it, so those
	/// lookups must come before the Street/ProMod tuning.
	/// </summary>
	public void ShowDyno() {
		// The warning shows when the engine or the tires are at 90% condition or below.
		if (GameState.CurrentVehicle.PartsWear.Engine.Condition <= 0.9f || GameState.CurrentVehicle.PartsWear.Tires.Condition <= 0.9f) {
			exclamation.SetActive(true);
		} else {
			exclamation.SetActive(false);
		}
		
		// Also clears started, so a pull interrupted by leaving the screen does not resume.
		footer.SetActive(true);
		results.SetActive(false);
		graph.SetActive(false);
		started = false;
		
		Debug.Log("Showing dyno");
		UIController.Instance.onDyno = true;
		
		// Clears the flag ShowTune sets, so hiding the Tune screen from here no longer brings the
		// graph back.
		if (TuneScreen.Instance != null) {
			TuneScreen.Instance.ShowGraphOnHide = false;
		}
		
		// The price labels mirror the arrays that BuyOption charges from.
		if (GameState.IsMember) {
			
			option1Cost.text = optionCostsMembers[0].ToString() + " Gold";
			option2Cost.text = optionCostsMembers[1].ToString() + " Gold";
			option3Cost.text = optionCostsMembers[2].ToString() + " Gold";
			
		} else {
			option1Cost.text = optionCosts[0].ToString() + " Gold";
			option2Cost.text = optionCosts[1].ToString() + " Gold";
			option3Cost.text = optionCosts[2].ToString() + " Gold";
		}
		
		Debug.Log("Dyno balance: " + GameState.DynoBalance);
		
		// Offers to sell runs as soon as the balance is empty, unless the player is a Gold member.
		if (GameState.DynoBalance <= 0 && GameState.MemberLevel != MemberLevel.Gold) {
			buyRunsScreen.SetActive(true);
		} else {	
			buyRunsScreen.SetActive(false);
		}
		
		// Only one dyno vehicle exists at a time; the old one is destroyed before the new one is
		// built.
		if (vehicle != null) {
			GameObject.Destroy(vehicle);
			vehicle = null;
		}
		
		// The vehicle is built fresh each time, so the per-class changes below, such as the ProMod
		// wheel scaling, never stack across visits.
		vehicle = VehicleConfigurator.MakeVehicle(GameState.CurrentVehicle.key, true, false, true, false);

		vehicleRigidbody = vehicle.GetComponent<Rigidbody>();
		
		vehicleData = Vehicle.GetByKey(GameState.CurrentVehicle.key);
		vehicleData.LoadUserData(GameState.CurrentVehicle.key);
		
		Debug.Log("MECHANIC ENABLED? " + vehicleData.mechanicFuelTuneOn);
		
		carDrivetrain = vehicle.GetComponent<Drivetrain>();
		// The existing trailing comment covers why the cached calculation is cleared before the
		// dyno reads vehicleData.
		vehicleData.ClearPowerCalculation(); // Re-calculate the optimal mapping
		
		dynometer.vehicle = vehicleData;
		
		carController = vehicle.GetComponent<AxisCarController>();
		
		// Street cars use a 2000–6500 rpm power band and a 30 throttle time; every other class
		// uses 2500–6500 and 40.
		if (vehicleData.Class == VehicleClass.Street) {
			
			carDrivetrain.PowerCalculation = new PowerCalculation(2000f, 6500f);
			carController.minThrottle = 0.3f;
			carController.throttleTime = 30f;
			
		} else {
			
			carDrivetrain.PowerCalculation = new PowerCalculation(2500f, 6500f);
			carController.minThrottle = 0.3f;
			carController.throttleTime = 40f;
			
			if (vehicleData.Class == VehicleClass.ProMod) {
				
				Axles axles = vehicle.GetComponent<Axles>();
				
				// Rear wheels grow by 10% and front wheels by 20%, e.g. a 0.35 rear radius becomes
				// 0.385.
				axles.rearAxle.leftWheel.radius *= 1.1f;
				axles.rearAxle.rightWheel.radius *= 1.1f;
				axles.frontAxle.leftWheel.radius *= 1.2f;
				axles.frontAxle.rightWheel.radius *= 1.2f;
				
			}
			
		}
		
		Debug.Log("OT: " + vehicleData.OptimalBaseTiming().ToString());
		Debug.Log("OFR: " + vehicleData.OptimalBaseFuel().ToString());
		
		
		MobileCarControllerProxy mobileVehicleProxy = vehicle.GetComponent<MobileCarControllerProxy>();
		
		carController.smoothInput = true;
		mobileVehicleProxy.isDyno = true;
		
		carSounds = vehicle.GetComponent<SoundController>();
		carSounds.engineThrottlePitchFactor = 0.7f;	
		
		
		// This is the rev limit that Update uses to end each pull.
		carDrivetrain.maxRPM = 7000f;
		
		
		// Diesels always get the turbo sound with a lower pitch factor (0.4 instead of 0.7);
		// petrol cars get it only with a stage 3 or higher turbo.
		if (GameState.CurrentVehicle.category == VehicleCategory.Diesel) {
			carSounds.enableTurbo = true;
			carSounds.engineThrottlePitchFactor = 0.4f;
		} else if (GameState.CurrentVehicle.PowerAdder != null && GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Turbo && GameState.CurrentVehicle.PowerAdder.Stage >= 3) {
			carSounds.enableTurbo = true;
		} else {
			carSounds.enableTurbo = false;
		}
		
		vehicle.transform.parent = dynoRoom.transform;
		// Parenting and zero rotation must come first, because the wheel-contact offset below is
		// measured in the final orientation.
		vehicle.transform.rotation = Quaternion.Euler(0, 0, 0);
			
		// Get the wheel contact...
		Transform wheelContact = vehicle.transform.Find("RearWheelContact");
		
		// Figure out how to position the vehicle so that the rear wheel contact touches the 
		// roller point
		vehicle.transform.position += rollerContact.position - wheelContact.position;
		
		((Rigidbody)vehicle.transform.GetComponent(typeof(Rigidbody))).constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
		
		// The room is shown before the vehicle is activated, and the audio pause follows the sound
		// setting.
		results.SetActive(false);
		dynoRoom.SetActive(true);
		
		AudioListener.pause = !GameState.EnableSound;
		
		vehicle.SetActive(true);

	}
	
	/// <summary>
	/// Hides the graph while tuning and marks the Tune screen to show the graph again when it is
	/// hidden.
	/// </summary>
	public void ShowTune() {
		graph.SetActive(false);
		UIController.Instance.ShowScreen("Tune", false, false, true, false, false, false, true);
		TuneScreen.Instance.ShowGraphOnHide = true;
	}
	
	/// <summary>
	/// Switches from the room to the results panel and fills the labels from the dynometer.
	/// </summary>
	void ShowResults() {
		footer.SetActive(false);
		
		// Gold members have no run count, so the label is blanked.
		if (GameState.MemberLevel != MemberLevel.Gold) {
			runsLeft.text = "You have " + GameState.DynoBalance.ToString() + " runs left.";
		} else {
			runsLeft.text = string.Empty;
		}
		
		results.SetActive(true);
		dynoRoom.SetActive(false);
		graph.SetActive(true);
		
		dynometer.maxRPM = 10000;
		DynometerResults dynoResults = dynometer.Calculate(new Vector2(-0.005f, 0.005f));
		// The "0" format rounds to a whole number, e.g. 412.6 shows as 413.
		maxHP.text = dynoResults.MaxHP.y.ToString("0");
		maxTQ.text = dynoResults.MaxTQ.y.ToString("0");	
		avgHP.text = dynoResults.AverageHP.ToString("0");
		avgTQ.text = dynoResults.AverageTQ.ToString("0");
	}
}
