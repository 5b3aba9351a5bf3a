/*
 * Models launch traction for a car. Each physics step after StartDynamics, it weighs clutch lockup
 * (a time table) times engine power share against grip (a speed table times a distance-based track
 * table). The excess or shortfall becomes drivetrain spin loss. While spinning, it pushes the
 * player's car sideways and colours the UI spin lights; otherwise it pulls the car toward a lane
 * target that jumps between sides, making it weave. Stop ends this, hands the per-step log to
 * GameState and leaves only a centring force running.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClutchDynamics : MonoBehaviour {

    public CarDynamics carDynamics;
    public Drivetrain carDriveTrain;
    public Rigidbody carRigidBody;
    public bool enableDynamics = false;
    
    /// <summary>
    /// Lockup fraction per breakpoint, paired index by index with clutchLockupTiming (seconds since
    /// StartDynamics), so both arrays must be the same length.
    /// </summary>
    private float[] clutchLockupSettings = new float[] { .18f, .22f, .35f, 1.0f, 1.0f, 1.0f };
    private float[] clutchLockupTiming = new float[] { 0.0f, .6f, 1.0f, 2.7f, 3.5f, 4f };
    private float currentLockup = 0f;
    private float dynamicsStartTime = 0f;

    /// <summary>
    /// Track grip breakpoints are spread evenly over the distance span in
    /// CurrentTrackGripPercentage; gripBySpeed breakpoints sit every 33 mph from 0.
    /// </summary>
    private float[] trackGrip = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1f, 1f };
    private float[] gripBySpeed = new float[] { .15f, .2f, .25f, .38f, .60f, .8f, .95f, 1f };

    private int currentLockupIndex = 0;

    private float lastVelocity = 0f;

    private bool wasSpinning = false;
    private string lockupLog = string.Empty;

    public bool dynamicsStopped = false;
    /// <summary>
    /// Sideways offset of the groove target from the lane centre; its sign flips as the car crosses
    /// the target, with magnitude between grooveCutOffMin and grooveCutOffMax.
    /// </summary>
    private float grooveCutOff = 0f;
    private float grooveCutOffMin = 0.5f;
    private float grooveCutOffMax = 1.0f;
    private Vector3 slideDirection = Vector3.zero;

    public float spinLoss = 0.25f;
    private List<string> dataPoints = new List<string>();
    private string gripLog = string.Empty;

    public bool enableWiggle = false;
    public bool offThrottle = false;

    public bool isAI = false;
    private float aiSkill = 1.0f;

	void Start () {
        // Player nitro vehicles use their own tuned clutch tables; AI cars and other vehicles keep
        // the defaults above.
        if (!isAI && GameState.CurrentVehicle != null && GameState.CurrentVehicle.IsNitro())
        {
            clutchLockupSettings = GameState.CurrentVehicle.GetClutchLockup();
            clutchLockupTiming = GameState.CurrentVehicle.GetClutchTiming();
        }
        if (GameState.currentEvent != null)
        {
            trackGrip = GameState.currentEvent.TrackGrip;
        }
        currentLockup = clutchLockupSettings[0];
        carRigidBody = GetComponent<Rigidbody>();

        dynamicsStopped = false;
	}

    public void UpdateTune()
    {
        if (!isAI)
        { 
            clutchLockupSettings = GameState.CurrentVehicle.GetClutchLockup();
            clutchLockupTiming = GameState.CurrentVehicle.GetClutchTiming();

            Debug.Log("UPDATED TUNE in ClutchDynamics");
        }
        // Resets the cached lockup to the first entry of whichever table is now in use.
        currentLockup = clutchLockupSettings[0];
    }

    void FixedUpdate()
    {
        if (enableDynamics)
        {
            float currentTime = Time.time - dynamicsStartTime;
            // Rotation about Y and Z is locked on every step while dynamics run, so the side
            // forces applied above the car's position move it without yawing or rolling it.
            this.carRigidBody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

            // Velocity magnitude in m/s times 2.23 gives roughly mph, rounded to a whole number
            // before the grip lookup.
            int currentSpeed = Mathf.RoundToInt(carRigidBody.velocity.magnitude * 2.23f);
            float currentSpeedGrip = CurrentSpeedGrip(currentSpeed);
            float currentTrackGrip = CurrentTrackGripPercentage(RaceTiming.Instance.PlayerDistance());
            float currentLockupPercent = CurrentLockupPercentage(currentTime);
            if (!isAI)
            {
                UIController.Instance.SetLockup((int)(currentLockupPercent * 100f));
            }

            // Algebraically speed grip times track grip; for example 0.226 at 50 mph with full
            // track grip.
            float gripDifferential = currentSpeedGrip - ((currentSpeedGrip) * (1f -currentTrackGrip));

            // Half the drivetrain power at the current rpm, taken as a share of the class maximum.
            float currentPower = carDriveTrain.PowerCalculation.GetPower(carDriveTrain.rpm) / 2f;
            float maxPower = RaceDifficulty.GetMaxPower(GameState.CurrentVehicle.Class);
            float currentPowerPercent = currentPower / maxPower;

            // Demand over grip, minus one, so 0 is balanced. Lockup 1.0, power share 0.8 and grip
            // 0.5 give 0.6, a spin; lockup 0.2, power share 0.5 and grip 0.226 give about -0.56, a
            // bog.
            float spinDiff = ((currentLockupPercent * currentPowerPercent) / (gripDifferential)) - 1f;

            // A band of ±0.15 around balance counts as neither spinning nor bogging and gives zero
            // spin loss.
            if (spinDiff > 0.15f)
            {
                // The side is chosen once per spin episode and kept until spinDiff drops back, so
                // the push does not flip every step.
                if (!wasSpinning)
                {
                    if (Random.Range(0.0f, 1.0f) > 0.5)
                    {
                        slideDirection = Vector3.right;
                    }
                    else
                    {
                        slideDirection = Vector3.left;
                    }
                    wasSpinning = true;
                }
                // Capped at 0.4. With spinDiff 0.6 this gives 0.24, a lights severity of 2.4 (red)
                // and a slide acceleration of 7.2.
                carDriveTrain.spinLoss = Mathf.Min(Mathf.Abs(spinDiff * 0.4f), 0.4f);
                if (!isAI)
                {
                    SetSpinLights(carDriveTrain.spinLoss * 10f);
                }
                float slideForce = (carDriveTrain.spinLoss ) * 30f;
                
                if (!isAI)
                {
                    carRigidBody.AddForceAtPosition(slideForce * slideDirection, this.carRigidBody.transform.position + Vector3.up * 0.35f, ForceMode.Acceleration);
                }
            }
            else
            {
                if (spinDiff < -0.15f)
                {
                    // Bogging also costs power, at half the shortfall and with no cap.
                    carDriveTrain.spinLoss = Mathf.Abs(spinDiff * 0.5f);
                }
                else
                {
                    carDriveTrain.spinLoss = 0f;
                }

                if (!isAI)
                {
                    SetSpinLights(0f);
                }

                // The target x is the player lane's x plus the current cut-off, so the pull aims
                // at a point beside the lane centre.
                float groovePosition = RaceTiming.Instance.lanePositionsX[RaceTiming.Instance.playerLaneIndex] + grooveCutOff; //dertorted by cut off
                float xDeviation = this.carRigidBody.transform.position.x - groovePosition;
                 
                // When the car is left of the target, the cut-off becomes positive; when right,
                // negative. The sign test stops it being re-rolled on every step on the same side,
                // so the target keeps jumping across and the car weaves.
                if (xDeviation < 0)
                {
                    if (grooveCutOff < 0f || grooveCutOff == 0f)
                    {
                        grooveCutOff = UnityEngine.Random.Range(grooveCutOffMin, grooveCutOffMax);
                    }
                }
                else if (xDeviation > 0)
                {
                    if (grooveCutOff > 0.0f || grooveCutOff == 0f)
                    {
                        grooveCutOff = UnityEngine.Random.Range(grooveCutOffMin, grooveCutOffMax) * -1f;
                    }
                }

               // Restoring acceleration proportional to deviation: 3 per unit capped at 20, or 10
               // per unit capped at 30 when off the throttle. Vector3.left times a positive
               // deviation pushes left, back toward the target.
               float segmentForce = 3f * xDeviation;
                if (offThrottle)
                {
                    segmentForce = 10f * xDeviation;
                    
                    if (Mathf.Abs(segmentForce) > 30f)
                    {
                        segmentForce = (segmentForce < 0 ? -30 : 30);
                    }
                }
                else if (Mathf.Abs(segmentForce) > 20f)
                {
                    segmentForce = (segmentForce < 0 ? -20 : 20);
                }

                if (enableWiggle && !isAI)
                {
                    // Applied 0.4 above the car's position in Acceleration mode, so the car's mass
                    // does not scale it; AI cars are not pushed.
                    carRigidBody.AddForceAtPosition(Vector3.left * segmentForce, this.carRigidBody.transform.position + Vector3.up * 0.4f, ForceMode.Acceleration);
                }

                wasSpinning = false;
            }

            if (!isAI)
            {
                // One CSV row per step: elapsed seconds, throttle, spinDiff offset by 0.05 plus
                // ±0.02 random noise, and lockup.
                string timeLog = currentTime.ToString("0.00") + "," + carDriveTrain.throttle.ToString("0.000") + "," + ((spinDiff + 0.05f) + UnityEngine.Random.Range(-0.02f, 0.02f)).ToString("0.000") + "," + (currentLockupPercent).ToString("0.000");
                gripLog += timeLog + "\r\n";
                dataPoints.Add(timeLog);
            }
        }
        else if (dynamicsStopped)
        {
            // After Stop the groove target is no longer re-rolled, and the pull is 10 per unit of
            // deviation with no cap.
            float groovePosition = RaceTiming.Instance.lanePositionsX[RaceTiming.Instance.playerLaneIndex] +  grooveCutOff; //dertorted by cut off
            float xDeviation = this.carRigidBody.transform.position.x - groovePosition;

            float segmentForce = 10f * xDeviation;

            if (enableWiggle && !isAI)
            {
                carRigidBody.AddForceAtPosition(Vector3.left * segmentForce, this.carRigidBody.transform.position + Vector3.up * 0.4f, ForceMode.Acceleration);
            }
        }
    }

    public void Stop()
    {
        // Clearing enableDynamics and setting dynamicsStopped moves FixedUpdate into its
        // centring-only branch.
        enableDynamics = false;
        dynamicsStopped = true;
        if (!isAI)
        {
            // Passes the list reference itself, so GameState gets every row collected since
            // dynamics began.
            GameState.LastDataLog = dataPoints;
        }       
    }

    /// <summary>
    /// Piecewise-linear lookup in gripBySpeed. The loop finds the first breakpoint above speed and
    /// steps back one; no breakpoint above (231 mph or more) gives -1, which maps to the last
    /// entry. For 50 mph, breakpoint 66 is hit at i=2, so segment 1 gives 0.2 + 17/33 × 0.05 ≈
    /// 0.226.
    /// </summary>
    public float CurrentSpeedGrip(float speed)
    {
        int currentSpeedIndex = -1;
        float currentSpeedGrip = 0f;
        float stepLength = 33f;

        for (int i = 0; i < gripBySpeed.Length; i++)
        {
            if ((i * stepLength) > speed)
            {
                currentSpeedIndex = i - 1;
                break;
            }
        }
        if (currentSpeedIndex == -1 || currentSpeedIndex == (gripBySpeed.Length - 1))
        {
            currentSpeedIndex = gripBySpeed.Length - 1;
            currentSpeedGrip = gripBySpeed[currentSpeedIndex];
        }
        else
        {
            int nextSpeedIndex = currentSpeedIndex + 1;
            float currentGrip = gripBySpeed[currentSpeedIndex];
            float nextGrip = gripBySpeed[nextSpeedIndex];
            float currentStepSpeed = currentSpeedIndex * stepLength;
            float stepGrip = nextGrip - currentGrip;
            float stepDiff = speed - currentStepSpeed;
            if (currentStepSpeed == speed)
            {
                currentSpeedGrip = gripBySpeed[currentSpeedIndex];
            }
            else
            {
                var percentOfStep = stepDiff / stepLength;
                currentSpeedGrip = currentGrip + percentOfStep * stepGrip;
            }
        }
        return currentSpeedGrip;
    }

    /// <summary>
    /// Same interpolation over trackGrip, with the 1320 span split into equal steps (165 each for
    /// eight entries). Distances at or past the last breakpoint (1155 for eight entries) use the
    /// last entry.
    /// </summary>
    public float CurrentTrackGripPercentage(float distanceTraveled)
    {
        int currentStepIndex = -1;
        float currentTrackGrip = 0f;
        float stepLength = 1320f / trackGrip.Length;
        
        for (int i = 0; i < trackGrip.Length; i++)
        {
            if ((i * stepLength) > distanceTraveled)
            {
                currentStepIndex = i - 1;
                break;
            }
        }
        if (currentStepIndex == -1 || currentStepIndex == (trackGrip.Length - 1))
        {
            currentStepIndex = trackGrip.Length - 1;
            currentTrackGrip = trackGrip[currentStepIndex];
        }
        else
        {
            int nextStepIndex = currentStepIndex + 1;
            float currentGrip = trackGrip[currentStepIndex];
            float nextGrip = trackGrip[nextStepIndex];
            float currentStepDistance = currentStepIndex * stepLength;
            float stepGrip = nextGrip - currentGrip;
            float stepDiff = distanceTraveled - currentStepDistance;
            if (currentStepDistance == distanceTraveled)
            {
                currentTrackGrip = trackGrip[currentStepIndex];
            }
            else
            {
                var percentOfStep = stepDiff / stepLength;
                currentTrackGrip = currentGrip + percentOfStep * stepGrip;
                
            }
        }
        return currentTrackGrip;
    }

    /// <summary>
    /// Interpolates lockup over clutchLockupTiming. At 0.3 s, 0.6 is the first time above it, so
    /// segment 0 gives 0.18 + 0.5 × 0.04 = 0.20. From the last timing onward, and also if the first
    /// timing is above elapsedTime, the last setting is used. The index and result are stored in
    /// fields.
    /// </summary>
    public float CurrentLockupPercentage(float elapsedTime)
    {
        currentLockupIndex = -1;
        for (int i = 0; i < clutchLockupTiming.Length; i++)
        {
            if (clutchLockupTiming[i] > elapsedTime)
            {
                currentLockupIndex = i - 1;
                break;
            }
        }
        if (currentLockupIndex == -1 || currentLockupIndex == (clutchLockupSettings.Length - 1))
        {
            currentLockupIndex = clutchLockupSettings.Length - 1;
            currentLockup = clutchLockupSettings[currentLockupIndex];
        }
        else
        {
            int nextLockupIndex = currentLockupIndex + 1;
            float currentTime = clutchLockupTiming[currentLockupIndex];
            float nextTime = clutchLockupTiming[nextLockupIndex];
            // Shadows the field. The result goes to this.currentLockup, and the final return reads
            // the field, because this local is out of scope there.
            float currentLockup = clutchLockupSettings[currentLockupIndex];
            float nextLockup = clutchLockupSettings[nextLockupIndex];
            float stepTime = nextTime - currentTime;
            float stepLockup = nextLockup - currentLockup;
            float stepDiff = elapsedTime - currentTime;
            if (currentTime == elapsedTime)
            {
                this.currentLockup = clutchLockupSettings[currentLockupIndex];
            }
            else
            {
                var percentOfStep = stepDiff / stepTime;
                this.currentLockup = currentLockup + percentOfStep * stepLockup;
            }
        }

        return currentLockup;
    }

    public void SetSpinLights(float severity)
    {
        // Severity is spinLoss × 10, so 0 to 4: from 2.2 red, above 1.5 white, otherwise dark
        // green.
        if (severity >= 2.2f)
        {
            SetSpinLightsColor(Color.red);
        }
        else if (severity < 2.2f && severity > 1.5f)
        {
            SetSpinLightsColor(Color.white);
        }
        else
        {
            SetSpinLightsColor(new Color(0f, 75f/255f, 7f/255f));
        }
    }

    private void SetSpinLightsColor(Color color)
    {
        foreach (var light in UIController.Instance.spinLights)
        {
            // Assigns only when the colour differs, skipping redundant writes on every step.
            if (light.color != color)
            {
                light.color = color;
            }
        }
    }

    public void StartDynamics()
    {
        enableDynamics = true;
        // Time base for the lockup table; FixedUpdate measures elapsed time from this moment.
        dynamicsStartTime = Time.time;
    }
}
