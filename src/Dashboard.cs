/*
 * Drives the player's dashboard UI from the car's drivetrain and rigidbody: gear, mph speed, RPM,
 * boost and shift light. It updates only for a human player's own car during a race; otherwise it
 * latches neverUpdate and stops for good. After launch it simulates clutch slip: RPM is held at a
 * ceiling that falls from 8200 to 7380 over 4 seconds, until speed-derived RPM passes it.
 */
using UnityEngine;

[RequireComponent (typeof (AxisCarController))]
[RequireComponent (typeof (Drivetrain))]
[RequireComponent (typeof (MobileCarControllerProxy))]
public class Dashboard : MonoBehaviour {
	public bool activate;
	public float shiftLightRPM = 7000f;
	public AxisCarController carController;
	public Drivetrain drivetrain;
	public MobileCarControllerProxy controllerProxy;

	private bool neverUpdate;

	public static Dashboard Instance;
	public bool launched;
	bool slip;
	float slipTime = 3f;
	float slipStart = 340f;
	float slipCurrent;
	float slipStartTime;
	float rpmPercentage = 100f;
	public bool slipComplete;


	// Use this for initialization
	void Start () {
		if(UIController.Instance.proDashboard)
			UIController.Instance.SetSecondPump(false);
		
		UIController.Instance.maxRPMCache = 0f;
		UIController.Instance.peakRPMCache = 0f;
	}

	void FixedUpdate() {
	}

	// Update is called once per frame
	void Update () {
		// The first non-AI dashboard claims Instance, even if it later stops updating.
		if(Dashboard.Instance == null && !controllerProxy.isAI)
			Dashboard.Instance = this;
		
		if(neverUpdate) return;
		// The pro dashboard refreshes only on every 10th frame.
		if (UIController.Instance.proDashboard && Time.frameCount % 10 != 0 ) return;
		
		if(GameState.currentRace == null || neverUpdate || controllerProxy.isAI || (!controllerProxy.IsMine && GameState.currentRace.type == RaceType.MULTIPLAYER)) {
			neverUpdate = true;
			return;
		}

		UIController.Instance.SetStagingDepth(RaceTiming.Instance.stagingDepth[RaceTiming.Instance.playerLaneIndex]);
		UIController.Instance.gear.text = (drivetrain.gear -1).ToString();
		// Multiplying by 2.23 converts m/s to mph. The fake RPM is 24.23 per mph, so 100 mph gives
		// 2423.
		int speed = Mathf.RoundToInt(drivetrain.gameObject.GetComponent<Rigidbody>().velocity.magnitude * 2.23f); //mph
		float fakeRPM = speed * 24.23f;
		// A vacuum reading, shown when no boost value replaces it.
		float psi = Random.Range(-3.5f, -0.5f);

		if(slip) {
			drivetrain.useManualRPM = true;
			float timeSlipping = Time.time - slipStartTime;
			// Lerp clamps, so the ceiling falls from 100% to 90% of 8200 over 4 seconds and then
			// holds at 7380.
			rpmPercentage = Mathf.Lerp(100f, 90f, timeSlipping * 0.25f);
			float maxRPM = 8200f * (rpmPercentage * 0.01f);
			
			if(fakeRPM > maxRPM) {
				slip = false;
				slipComplete = true;
			}
			
			else {
				fakeRPM = maxRPM;
				
			}

			// Above 7500 the RPM forced onto the drivetrain is raised by 10 to 30 percent; at slip
			// start, 8200 × 1.3 = 10660.
			if(fakeRPM > 8000f) drivetrain.manualRPM = fakeRPM * 1.3f;
			else if(fakeRPM > 7750f) drivetrain.manualRPM = fakeRPM * 1.2f;
			else if(fakeRPM > 7500f) drivetrain.manualRPM = fakeRPM * 1.1f;
			else drivetrain.manualRPM = fakeRPM;
		}

		else {
			drivetrain.useManualRPM = false;
		}

		if(GameState.CurrentVehicle.IsNitro() && launched) {
			UIController.Instance.SetRPM((int)Mathf.Min(fakeRPM, 9500f));
		}

		else {
			UIController.Instance.SetRPM((int)drivetrain.rpm);
		}

		if(GameState.CurrentVehicle.IsNitro()) {
			// Above 4000 rpm a nitro car shows its MaxPSI plus or minus 5%.
			if(drivetrain.rpm > 4000f) psi = Random.Range(GameState.CurrentVehicle.PowerAdder.MaxPSI * 0.95f, GameState.CurrentVehicle.PowerAdder.MaxPSI * 1.05f);
			UIController.Instance.SetBoost(psi);
		}

		else if(GameState.CurrentVehicle.PowerAdder != null && GameState.CurrentVehicle.PowerAdder.Type != PowerAdderType.Nitrous) {
			// Other power adders show vacuum when off full throttle, and the calculated boost at
			// the current RPM when at full throttle.
			if(drivetrain.throttle != 1f) UIController.Instance.SetBoost(Random.Range(-1f, -5f));
			else UIController.Instance.SetBoost(GameState.CurrentVehicle.PowerCalculation.GetPowerAdder(drivetrain.rpm));
		}

		if(!GameState.CurrentVehicle.IsNitro()) drivetrain.useManualRPM = false;

		// Slip starts on the frame after launch and never restarts once slipComplete is set.
		if(!slip && launched && !slipComplete) {
			slip = true;
			slipCurrent = slipStart;
			slipStartTime = Time.time;
		}

		UIController.Instance.speed.text = speed.ToString();
		if(drivetrain.rpm > shiftLightRPM) UIController.Instance.ShowShiftLight(true);
		else UIController.Instance.ShowShiftLight(false);
	}
}
