/*
 * Runs a two-lane drag race from staging to result. Each frame, Update compares the z position of
 * each lane's contact point with the starting line and moves that lane's RunStage from NONE
 * through PRESTAGED, STAGED and TREESTARTED to STARTED, lighting the tree and raising events as it
 * goes. Initialize must run first: Update does nothing until it sets initialized, and it rebuilds
 * every per-lane array for the new race. Once all lanes are staged, a shared delay sets when each
 * lane's tree starts and the tree type sets when green comes; a lane's launch time is measured
 * against its green to get the reaction time. While a lane runs, CheckLane interpolates the moment
 * each distance mark is crossed into that lane's Timeslip, and when a finish condition holds,
 * CalculateSlips picks the winner and RaceComplete fires.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Every two-element array here is indexed by lane. Index 0 is the left lane and index 1 the right,
/// which is how SetTimingBoard and the LightOn/LightOff pair map them to boards and bulbs.
/// </summary>
public class RaceTiming : MonoBehaviour
{

	/// <summary>
	/// Raised with the lane, its Timeslip and the mark reached. During a run the mark is SIXTY,
	/// SIXSIXTY, THOUSAND or FINISHED; when the race ends it is RACEOVER, raised once for each
	/// lane.
	/// </summary>
	public event IntervalTimeHandler IntervalTime;

	public event YellowLightHandler YellowLight;

	public event RedLightHandler RedLight;

	public event GreenLightHandler GreenLight;

	public event DeepStagedHandler DeepStaged;

	public event LightPreStagedHandler LightPreStaged;

	public event LightStagedHandler LightStaged;

	public event DQHandler DQ;

	public event HardStopHandler HardStop;

	/// <summary>
	/// Raised once per lane, when that lane's tree is triggered, with the Time.time at which green
	/// is due for the current tree type.
	/// </summary>
	public event GreenLightExpectedHandler GreenLightExpected;

	public event StagedHandler Staged;

	public event RaceCompleteHandler RaceComplete;

	/// <summary>
	/// Raised near the end of Initialize, after all race state has been cleared and the tree labels
	/// set.
	/// </summary>
	public event ResetHandler Reset;

	public event EveryoneStagedHandler EveryoneStaged;

	// Static
	public static RaceTiming Instance = null;

	// Public
	public MobileCarControllerProxy playerCarController;
	/// <summary>
	/// Optional: Initialize calls Initialize on it only when one is assigned, while
	/// playerCarController has no such check.
	/// </summary>
	public MobileCarControllerProxy aiCarController;
	/// <summary>
	/// Set by Initialize: true only when the opponent lane has a contact point. When true, Update
	/// waits for enableTiming on both lanes before running the start sequence.
	/// </summary>
	public bool bothLanes;
	public Transform startingLine;
	public Transform preStagedBeam;
	public Transform stagedBeam;
	public bool raceOver;
	public bool isProTree;
	public bool isInstantGreen;
	/// <summary>
	/// Per-lane front contact point. Its world z drives staging, launch and distance. A null entry
	/// marks an empty lane, and most per-lane code skips that lane.
	/// </summary>
	public Transform[] vehicleContact;

	public bool isBracket;

	public int playerLaneIndex = 0;
	public int opponentLaneIndex;

	/// <summary>
	/// Zero means no delay has been picked yet. Initialize clears it, so Update picks a new value
	/// once per race.
	/// </summary>
	public float baseDelay = 0.0f;
	
	public bool otherPlayerStaged = false;

	public UITree uiTree;
	public TreeType treeType = TreeType.FULL;
	/// <summary>
	/// Set by Initialize to four frames after the frame in which it runs.
	/// </summary>
	public int unlockZTargetFrame;

	// Private
	private float stagedTime = 0.0f;
	/// <summary>
	/// Time.time when the multiplayer start countdown began. autoStartActivated is true while that
	/// countdown runs, and dqComplete stops it from being armed again once it has expired.
	/// </summary>
	private float autoStartBegin;
	private bool autoStartActivated;
	private bool dqComplete;
	/// <summary>
	/// Optional rear contact points, read only by ShowStagingLights, so either end of the car can
	/// light the pre-stage and staged bulbs.
	/// </summary>
	public Transform[] vehicleContactRear = new Transform[2];
	/// <summary>
	/// Gates all per-lane staging and timing in Update. Initialize resets both entries to false,
	/// and Update's start sequence waits until the needed lanes are enabled.
	/// </summary>
	public bool[] enableTiming = {false,false};
	/// <summary>
	/// Metres travelled since the lane's launch z, written by CheckLane and converted to feet by
	/// PlayerDistance.
	/// </summary>
	public float[] distanceTraveled = new float[2];
	/// <summary>
	/// Scaled offset of the contact z from a point 0.4 units past the starting line.
	/// ShowStagingLights and the deep-stage check compare it with fixed bands.
	/// </summary>
	public float[] stagingDepth = new float[2];
	/// <summary>
	/// Bulb order as used in this class: 0 pre-stage, 1 staged, 2 to 4 the ambers, 5 green, and 6
	/// the bulb lit together with RedLight. rightLights uses the same order.
	/// </summary>
	public GameObject[] leftLights;
	public GameObject[] rightLights;
	public Material lightOn;
	public Material lightOff;
	public bool[] greenOn = new bool[2];
	/// <summary>
	/// Mark distances are in world units measured from the z where the lane launched, and match the
	/// metre values of the foot counts in their comments.
	/// </summary>
	float sixtyFootDistance = 18.288f; // 60 ft
	float sixSixtyMPHTrapDistance = 182.88f; // 600 ft
	float sixSixtyFootDistance = 201.168f; // 660 ft
	/// <summary>
	/// Each MPH trap starts 18.288 (60 ft) before the mark it pairs with: 100.505 − 82.217, 201.168
	/// − 182.88, 304.8 − 286.512 and 402.336 − 384.048 all give 18.288. Trap speed is therefore 60
	/// feet divided by the time between the two crossings.
	/// </summary>
	float threeThirtyMPHTrapDistance = 82.217f;
	float threeThirtyFootDistance = 100.505f;
	float thousandFootMPHTrapDistance = 286.512f; // 940 ft
	float thousandFootDistance = 304.8f;  // 1000 ft
	float finishMPHTrapDistance = 384.048f; // 1260 ft
	float finishDistance = 402.336f; // 1320 ft
	float halfMileDistance = 804.672f; // 2640 ft
	float halfMileMPHTrapDistance = 786.384f; // 2580 ft
	float mileDistance = 1609.344f; // 5280 ft
	float mileMPHTrapDistance = 1591.056f; // 5220 ft
	/// <summary>
	/// One Timeslip per lane. Initialize replaces both, and MultiplayerRunComplete can overwrite a
	/// lane's entry with one received from the network.
	/// </summary>
	public Timeslip[] timeslips = new Timeslip[2];

	// public properties
	public bool[] runComplete = new bool[2];
	public bool initialized = false;
	public RaceStage raceStage = RaceStage.NONE;
	/// <summary>
	/// Counts Update frames while the player's run is in progress, that is after its startTime is
	/// set and before it completes. CalculateFPS divides it by the run's real duration.
	/// </summary>
	public int frameCount = 0;

	/// <summary>
	/// X position of each lane's car, chosen in Initialize from the track name.
	/// </summary>
	public float[] lanePositionsX;
	/// <summary>
	/// Set when any lane finishes in multiplayer. Once someoneDoneTime is more than 20 seconds old,
	/// Update ends the race even if the other lane never finishes.
	/// </summary>
	public bool someoneDone;
	public float someoneDoneTime = 0f;

	/// <summary>
	/// Last sampled distance per lane. Before launch it is measured from the staged z; once
	/// CheckLane runs, it is measured from the launch z.
	/// </summary>
	private float[] previousDistance = new float[2];
	/// <summary>
	/// Elapsed run time at the previous CheckLane sample. CorrectTime adds the interpolated part of
	/// the current frame to it.
	/// </summary>
	private float[] previousInterval = new float[2];
	/// <summary>
	/// Time.time of the previous CheckLane sample, used with previousDistance to bracket a mark
	/// crossing.
	/// </summary>
	private float[] previousTime = new float[2];

	private float[] oneAmberTime = new float[2];
	private float[] twoAmberTime = new float[2];
	private float[] threeAmberTime = new float[2];
	private float[] greenTime = new float[2];
	/// <summary>
	/// Time.time when the lane's tree was triggered. Zero means not triggered, and the three tree
	/// handlers return at once in that case.
	/// </summary>
	private float[] triggeredTime = new float[2];
	public TreeStatus[] treeStatus = new TreeStatus[2];
	private TreeStatus[] previousTreeStatus = new TreeStatus[2];
	public float[] dialIn = new float[2];
	/// <summary>
	/// Seconds after stagedTime before each lane's tree is triggered. Both lanes get baseDelay, and
	/// in bracket races one lane also gets the dial-in difference.
	/// </summary>
	private float[] afterStageDelay = new float[2];
	/// <summary>
	/// Contact z recorded when the lane staged. It is the reference for street-class launch
	/// detection and for pre-launch distance.
	/// </summary>
	private float[] stagedPosition = new float[2];
	private bool[] hasStaged = new bool[2];
	/// <summary>
	/// Keeps the reaction time for each lane from being computed more than once per race.
	/// </summary>
	private bool[] reactionSet = new bool[2];
	/// <summary>
	/// Contact z at launch. CheckLane measures all distances from it.
	/// </summary>
	private float[] timingStartPosition = new float[2];
	/// <summary>
	/// Set when a lane stages, either locally in CheckStaged or from the network in
	/// MultiplayerUpdate. It arms and cancels the multiplayer start countdown.
	/// </summary>
	private bool[] autoStartReady = {false,false};
	/// <summary>
	/// Length in seconds of the multiplayer start countdown.
	/// </summary>
	private float autoStartTimer = 10;
	public bool[] disqualified = new bool[2] {false, false};
	public RunStage[] runStage = new RunStage[2];
	/// <summary>
	/// DateTime ticks of the previous multiplayer frame. A tick is 100 ns, so the 30,000,000
	/// threshold in Update is three seconds.
	/// </summary>
	public long lastFrameTime = 0;
	/// <summary>
	/// Time.time of the previous Update. It is written as the last step of Update, so launch
	/// interpolation reads the previous frame's time.
	/// </summary>
	public float lastFrameTimeRT = 0;
	/// <summary>
	/// Added to every mark time after 60 ft. CheckLane sets it to zero when the lane crosses 60 ft.
	/// </summary>
	public float[] laneTimingOffset = new float[2];
	/// <summary>
	/// The lane that reached STAGED while the other had not. -1 means neither lane has staged yet
	/// this race.
	/// </summary>
	public int laneStagedFirst = -1;

	/// <summary>
	/// Set once a staged car rolls far enough forward. SetTreeLights then leaves the pre-stage bulb
	/// off for that lane.
	/// </summary>
	public bool[] deepStaged = new bool[2] {false, false};
	
	void Start()
	{
		
	}

	/// <summary>
	/// Prepares a new race and must run before Update does anything. It places the cars, clears
	/// every per-lane array and flag, sets the tree type from the current race, then raises Reset.
	/// </summary>
	public void Initialize()
	{
		// Instance is set even when the method returns early below.
		Instance = this;
        // With no contact point in either lane, initialized stays unset, so Update returns at once
        // on every frame.
        if (vehicleContact[0] == null && vehicleContact[1] == null)
        {
            return;
        }

		baseDelay = 0;
		otherPlayerStaged = false;
		someoneDone = false;
		someoneDoneTime = 0f;

        // The opponent lane is always the other of 0 and 1.
        opponentLaneIndex = playerLaneIndex == 0 ? 1 : 0;
        
        lanePositionsX = new float[] { -7.2f, 7.9f };

		if (GameState.CurrentTrack != null)
		{
			// A track name containing "1" or "2" gets the narrower lane positions, for example
			// "Track2" places the cars at x −4.6 and 5.4 instead of −7.2 and 7.9.
			if (GameState.CurrentTrack.Contains("1") || GameState.CurrentTrack.Contains("2"))
			{
				lanePositionsX = new float[] { -4.6f, 5.4f };
			}
		}

		// Clearing lastFrameTime keeps the three-second multiplayer frame-gap check from firing on
		// the first frame of the new race.
		lastFrameTime = 0;
		lastFrameTimeRT = 0;
		frameCount = 0;

		autoStartBegin = 0;
		autoStartActivated = false;
		// Arrays are replaced rather than cleared, so any reference to the old arrays held
		// elsewhere keeps the previous race's values.
		autoStartReady = new bool[2];
		enableTiming = new bool[2];

		disqualified = new bool[2];
		deepStaged = new bool[2];
		dqComplete = false;
		raceOver = false;
		timeslips = new Timeslip[2];
		runStage = new RunStage[2];
		timeslips[0] = new Timeslip();
		timeslips[1] = new Timeslip();
		initialized = true;
		UIController.Instance.startWarning.SetActive(false);
		raceStage = RaceStage.NONE;
		treeStatus[0] = TreeStatus.NONE;
		treeStatus[1] = TreeStatus.NONE;
		greenOn = new bool[2];
		previousDistance = new float[2];
		previousInterval = new float[2];
		previousTime = new float[2];
		runComplete = new bool[2];
		stagedTime = 0;
		oneAmberTime = new float[2];
		twoAmberTime = new float[2];
		threeAmberTime = new float[2];
		stagingDepth = new float[2];
		greenTime = new float[2];
		triggeredTime = new float[2];
		treeStatus = new TreeStatus[2];
		previousTreeStatus = new TreeStatus[2];
		afterStageDelay = new float[2];
		stagedPosition = new float[2];
		hasStaged = new bool[2];
		reactionSet = new bool[2];
		laneTimingOffset = new float[2];
		laneStagedFirst = -1;

		// The player's car is moved to its lane x at a fixed height and z. For non-nitro vehicles,
		// sideways position is frozen along with Y rotation.
		if (vehicleContact[playerLaneIndex] != null)
		{
			vehicleContact[playerLaneIndex].parent.transform.position = new Vector3(lanePositionsX[playerLaneIndex], 0.5f, -75.8639f);
			vehicleContact[playerLaneIndex].parent.gameObject.SetActive(true);
			if (!GameState.CurrentVehicle.IsNitro())
			{
				vehicleContact[playerLaneIndex].parent.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY;
			}
			else
			{
				vehicleContact[playerLaneIndex].parent.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY;
			}
			// Here bothLanes is only false for now; the opponent block below sets it true if that
			// lane has a contact point.
			bothLanes = false;
		}

		if (vehicleContact[opponentLaneIndex] != null)
		{
			// The opponent's constraints also follow the player's vehicle type, because they are
			// decided by GameState.CurrentVehicle.
			vehicleContact[opponentLaneIndex].parent.transform.position = new Vector3(lanePositionsX[opponentLaneIndex], 0.5f, -75.8639f);
			vehicleContact[opponentLaneIndex].parent.gameObject.SetActive(true);
			if (!GameState.CurrentVehicle.IsNitro())
			{
				vehicleContact[opponentLaneIndex].parent.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY;
			}
			else
			{
				vehicleContact[opponentLaneIndex].parent.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY;
			}
			bothLanes = true;
		}

		
		// No null check here, so a player car controller must be assigned before Initialize runs.
		playerCarController.Initialize();

		if (aiCarController != null)
		{
            aiCarController.Initialize();
        }

        UIController.Instance.playerDQ.SetActive(false);
        TreeLightsOff();
        if (Tutorial.Instance != null)
        {
            Tutorial.Instance.Hide();   
        }

		// Exactly one tree label is shown. treeType and the isInstantGreen and isProTree flags are
		// set to match, and Update and HandleTree rely on them.
		if (GameState.currentRace.treeType == TreeType.INSTANT)
		{
			uiTree.instantTreeLabel.SetActive(true);
			uiTree.proTreeLabel.SetActive(false);
			uiTree.fullTreeLabel.SetActive(false);
			isInstantGreen = true;
			treeType = TreeType.INSTANT;
		}
		else if (GameState.currentRace.treeType == TreeType.PRO)
		{
			uiTree.instantTreeLabel.SetActive(false);
			uiTree.proTreeLabel.SetActive(true);
			uiTree.fullTreeLabel.SetActive(false);
			isInstantGreen = false;
			isProTree = true;
			treeType = TreeType.PRO;
		}
		else
		{
			uiTree.instantTreeLabel.SetActive(false);
			uiTree.proTreeLabel.SetActive(false);
			uiTree.fullTreeLabel.SetActive(true);
			isInstantGreen = false;
			isProTree = false;
			treeType = TreeType.FULL;
		}

		if (Reset != null)
		{
			Reset();
		}

		// Set to four frames after the current frame.
		unlockZTargetFrame = Time.frameCount + 4;
	}

	/// <summary>
	/// Stores the opponent's dial-in in the lane opposite the player and shows it with three
	/// decimals. When the player is on lane 1, the opponent's dial goes on the left board;
	/// otherwise it goes on the right.
	/// </summary>
	public void SetOpponentDialIn(float opponentDialIn)
	{
		dialIn[(playerLaneIndex == 0) ? 1 : 0] = opponentDialIn;

		if (playerLaneIndex == 1)
		{
			UIController.Instance.leftDial.text = opponentDialIn.ToString("0.000");
		}
		else
		{
			UIController.Instance.rightDial.text = opponentDialIn.ToString("0.000");
		}
	}

	/// <summary>
	/// Drives the pre-stage and staged bulbs, and their events, on every frame while a lane is
	/// still below PRESTAGED. After that, SetTreeLights controls those bulbs. Example: a front
	/// contact at the line minus 0.4 gives (−0.8) × 18 = −14.4, which lights pre-stage but not
	/// staged.
	/// </summary>
	private void ShowStagingLights(int lane)
	{
		if (vehicleContact[lane] != null)
		{
			if (runStage[lane] < RunStage.PRESTAGED)
			{
				stagingDepth[lane] = (vehicleContact[lane].position.z - (startingLine.position.z + 0.4f)) * 18;
				// With no rear point, −1000 lies outside both bands below, so only the front
				// contact can light the bulbs.
				var vehicleContactRearStagingDepth = -1000f;
				if (vehicleContactRear[lane] != null)
				{
					vehicleContactRearStagingDepth = (vehicleContactRear[lane].position.z - (startingLine.position.z + 0.4f)) * 18;
				}

				// The pre-stage band is (−20, 0]: the contact is at or behind the point 0.4 past
				// the line, but not more than 20 scaled units back.
				if ((stagingDepth[lane] <= 0 && stagingDepth[lane] > -20) || (vehicleContactRearStagingDepth <= 0 && vehicleContactRearStagingDepth > -20))
				{
					if (LightPreStaged != null)
					{
						LightPreStaged(lane, true);
					}

					LightOn(lane, 0);
				}
				else
				{
					if (LightPreStaged != null)
					{
						LightPreStaged(lane, false);
					}

					LightOff(lane, 0);
				}

				// The staged band is [−10, 10] around that point. It overlaps the pre-stage band,
				// so a depth of −5 lights both bulbs.
				if ((stagingDepth[lane] >= -10 && stagingDepth[lane] <= 10) || (vehicleContactRearStagingDepth >= -10 && vehicleContactRearStagingDepth <= 10))
				{
					if (LightStaged != null)
					{
						LightStaged(lane, true);
					}

					LightOn(lane, 1);

				}
				else
				{
					LightOff(lane, 1);

					if (LightStaged != null)
					{
						LightStaged(lane, false);
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Per frame, launched records which lanes left the line this frame. The multiplayer check
		// near the end of Update uses it.
		int opposingLaneIndex = playerLaneIndex == 0 ? 1 : 0;
		bool[] launched = new bool[2];

		if (!initialized)
			return;
		
		// Staging bulbs are refreshed before any state change in this frame.
		ShowStagingLights(0);
		ShowStagingLights(1);
		// frameCount only follows the player's lane. CalculateFPS uses it for the player's run.
		if (timeslips[playerLaneIndex].startTime > 0 && !runComplete[playerLaneIndex]) {
			frameCount++;
		}
		// CheckLane runs before launch detection below, so a lane that launches this frame takes
		// its first timing sample on the next frame.
		if (vehicleContact[0] != null && runStage[0] >= RunStage.STARTED && !runComplete[0] && enableTiming[0]) {
			CheckLane(0);
		} 
		if (vehicleContact[1] != null && runStage[1] >= RunStage.STARTED && !runComplete[1] && enableTiming[1]) {
			CheckLane(1);
		} 


		// Lanes advance at most one stage per frame here: CheckPreStaged on NONE, then CheckStaged
		// on PRESTAGED. A car already past the line still takes two frames to reach STAGED.
		if (runStage[0] == RunStage.NONE && enableTiming[0])
		{
			CheckPreStaged(0);
		}


		if (runStage[1] == RunStage.NONE && enableTiming[1])
		{
			CheckPreStaged(1);
		}
        
		if (runStage[0] == RunStage.PRESTAGED && enableTiming[0])
		{
			CheckStaged(0);
		}

		if (runStage[1] == RunStage.PRESTAGED && enableTiming[1])
		{
			CheckStaged(1);
		}

		// Frame-gap watchdog for multiplayer rooms with at least two players. If more than three
		// seconds of wall-clock time pass between frames, the local player's lane is disqualified.
		if (PhotonNetwork.inRoom && GameState.currentRace.type == RaceType.MULTIPLAYER && PhotonNetwork.room.playerCount > 1)
		{
			var t = System.DateTime.Now.Ticks;
			if (lastFrameTime > 0)
			{
				if (t - lastFrameTime > 30000000)
				{
					disqualified[playerLaneIndex] = true;
				}
			}

			lastFrameTime = t;
		}
        
		// Once any lane has pre-staged, the race is checked every frame for everyone being staged,
		// until raceStage reaches STAGED.
		if (runStage[0] >= RunStage.PRESTAGED || runStage[1] >= RunStage.PRESTAGED)
		{
			if (raceStage < RaceStage.STAGED)
			{
				CheckRaceStaged();
			}
		}

        // Nothing below runs until timing is enabled on every lane in use: both lanes when an
        // opponent is present, otherwise just the player's lane.
        if (bothLanes)
        {
            if (!enableTiming[0] || !enableTiming[1])
            {
                return;
            }
        }
        else
        {
            if (!enableTiming[playerLaneIndex])
            {
                return;
            }
        }
        

        // baseDelay is picked once per race. The instant check comes last, so it wins if both tree
        // flags are set. In multiplayer, the value is passed to MultiplayerManager.
        if (baseDelay == 0)
        {
            // A range from 5.0 to 5.0 always gives 5.0 for the full tree.
            baseDelay = UnityEngine.Random.Range(5.0f, 5.0f);

            if (isProTree)
            {
                baseDelay = UnityEngine.Random.Range(2.0f, 2.5f);
            }
            if (isInstantGreen)
            {
                baseDelay = UnityEngine.Random.Range(2.0f, 3.5f);
            }

            if (GameState.currentRace.type == RaceType.MULTIPLAYER)
            {
                MultiplayerManager.Instance.SetBaseDelay(baseDelay);
            }
        }

		// Starts the tree countdown once everyone is staged, or as soon as any lane is
		// disqualified. afterStageDelay becomes non-zero here, so this block runs once per race.
		if (raceStage == RaceStage.STAGED || disqualified[0] || disqualified[1])
		{
			if (afterStageDelay[0] == 0 || vehicleContact[0] == null)
            {
                if (afterStageDelay[1] == 0 || vehicleContact[1] == null)
				{
                    afterStageDelay[0] = baseDelay;
                    afterStageDelay[1] = baseDelay;
                    stagedTime = Time.time;

                    // Bracket handicap: the lane with the smaller dial-in waits longer. Example:
                    // dials 10.5 on lane 0 and 9.8 on lane 1 make slowerLane 1, so lane 1 waits
                    // baseDelay + 0.7 seconds.
                    if (isBracket)
                    {
                        float dialDelta = dialIn[0] - dialIn[1];
                        var slowerLane = 0;

                        if (dialIn[0] > dialIn[1])
                        {
                            slowerLane = 1;
                        }

                        afterStageDelay[slowerLane] = baseDelay + Mathf.Abs(dialDelta);
                    }

                    // The staged positions are re-sampled at this moment. They become the
                    // reference for street-class launch detection and pre-launch distance.
                    if (vehicleContact[0] != null)
                    {
                        stagedPosition[0] = vehicleContact[0].position.z;
                    }

                    if (vehicleContact[1] != null)
                    {
                        stagedPosition[1] = vehicleContact[1].position.z;
                    }

                    // PENDING moves raceStage past STAGED, which stops CheckRaceStaged. Both lanes
                    // are forced to at least STAGED, so an empty lane can still run its tree.
                    raceStage = RaceStage.PENDING;
                    if (runStage[0] < RunStage.STAGED)
                    {
                        runStage[0] = RunStage.STAGED;
                    }
					
                    treeStatus[0] = TreeStatus.STAGED;
                    SetTreeLights(0, treeType);

                    if (runStage[1] < RunStage.STAGED)
                    {
                        runStage[1] = RunStage.STAGED;
                    }
					
                    treeStatus[1] = TreeStatus.STAGED;
                    SetTreeLights(1, treeType);
				}
			}
		}

		// Reaction time is the launch time minus the lane's green time. It is computed once, only
		// after both exist. In multiplayer, only the local player's lane computes it here.
		if (timeslips[0].startTime > 0)
		{
			if (greenTime[0] > 0 && !reactionSet[0])
			{
				if (timeslips[0].reactionTime == 0)
				{
					if (!(GameState.currentRace.type == RaceType.MULTIPLAYER && playerLaneIndex != 0))
					{
						timeslips[0].reactionTime = timeslips[0].startTime - greenTime[0];
						// A negative reaction smaller in size than 0.001 is pushed to −0.001, so
						// any early start reads as at least −0.001 at three decimals.
						if (timeslips[0].reactionTime < 0 && timeslips[0].reactionTime > -0.001f)
						{
							timeslips[0].reactionTime = -0.001f;
						}
						reactionSet[0] = true;
						// A negative reaction means the car left before green: the red bulb is
						// lit, RedLight is raised, and in multiplayer the red light is reported.
						if (timeslips[0].reactionTime < 0)
						{
							LightOn(0, 6);
							if(RedLight != null)
							{
								RedLight(0);
							}

							if (GameState.currentRace.type == RaceType.MULTIPLAYER)
							{
								MultiplayerManager.Instance.SendRedlighted(playerLaneIndex);
							}
						}
					}
				}
			}
		}

		if (timeslips[1].startTime > 0)
		{
			if (greenTime[1] > 0 && !reactionSet[1])
			{
				if (timeslips[1].reactionTime == 0)
				{
					if (!(GameState.currentRace.type == RaceType.MULTIPLAYER && playerLaneIndex != 1))
					{
						timeslips[1].reactionTime = timeslips[1].startTime - greenTime[1];
						if (timeslips[1].reactionTime < 0 && timeslips[1].reactionTime > -0.001f)
						{
							timeslips[1].reactionTime = -0.001f;
						}
						reactionSet[1] = true;
						if (timeslips[1].reactionTime < 0)
						{
							LightOn(1, 6);
							if (RedLight != null)
							{
								RedLight(1);
							}

							if (GameState.currentRace.type == RaceType.MULTIPLAYER)
							{
								MultiplayerManager.Instance.SendRedlighted(playerLaneIndex);
							}
						}
					}
				}
			}
		}

		// deep stage cone ================================================================================================================
		// lane 0
		if (vehicleContact[0] != null && runStage[0] == RunStage.STAGED)
		{
			// Deep stage: while a lane is STAGED, a scaled depth above −3 (the car has rolled
			// forward past the staged point) marks the lane deep-staged and turns its pre-stage
			// bulb off.
			stagingDepth[0] =  (vehicleContact[0].position.z - (startingLine.position.z + 0.4f)) * 18;
			if (stagingDepth[0] > -3)
			{
				if (DeepStaged != null)
				{
					DeepStaged(0);
				}
				deepStaged[0] = true;
				LightOff(0, 0);
			}
		}

		// lane 1
		if (vehicleContact[1] != null && runStage[1] == RunStage.STAGED)
		{
			stagingDepth[1] = (vehicleContact[1].position.z - (startingLine.position.z + 0.4f)) * 18;
			if (stagingDepth[1] > -3)
			{
				if (DeepStaged != null)
				{
					DeepStaged(1);
				}
				deepStaged[1] = true;
				LightOff(1, 0);
			}
		}
		// ================================================================================================================================
		if (vehicleContact[0] != null)
		{
			if (runStage[0] == RunStage.STAGED || runStage[0] == RunStage.TREESTARTED)
			{
				if (timeslips[0].startTime == 0)
				{
					// HardStop is raised on every frame that a staged, not-yet-launched car is
					// less than 0.2 units behind the point 0.4 past the line.
					float dist = ((startingLine.position.z + 0.4f) - vehicleContact[0].position.z);
                    if (dist < 0.2f)
                    {
						if (HardStop != null)
						{
							HardStop(0);
						}
					}
				}
			}
		}
		if (vehicleContact[1] != null)
		{
			if ((runStage [1] == RunStage.STAGED || runStage [1] == RunStage.TREESTARTED)) {
				if (timeslips[1].startTime == 0)
				{
					float dist = ((startingLine.position.z + 0.4f) - vehicleContact[1].position.z);
                    if (dist < 0.2f) 
                    {
						if (HardStop != null)
						{
							HardStop (1);
						}
					}
				}
			}
		}

		//Pro street rules
		if ((((GameState.CurrentVehicle.Class == VehicleClass.Street && GameState.EnableProStreetStage) || GameState.CurrentVehicle.category == VehicleCategory.Outlaw || GameState.CurrentVehicle.Class != VehicleClass.Street) && (vehicleContact[0] != null && (vehicleContact[0].position.z > startingLine.position.z + 0.4f && ((runStage[0] == RunStage.STAGED || runStage[0] == RunStage.TREESTARTED) && timeslips[0].startTime == 0)))) ||
		    (GameState.CurrentVehicle.Class == VehicleClass.Street && !GameState.EnableProStreetStage && GameState.CurrentVehicle.category != VehicleCategory.Outlaw && vehicleContact[0] != null &&
		     ((Mathf.Abs(Mathf.Abs(vehicleContact [0].position.z) - Mathf.Abs(stagedPosition [0])) >= 0.1f) &&
		      (runStage[0] == RunStage.STAGED || runStage[0] == RunStage.TREESTARTED) && timeslips[0].startTime == 0)))
		{
			// Launch rule for lane 0. In pro-street, outlaw or non-street setups, the car launches
			// when its contact passes the line plus 0.4. Otherwise, it launches once it has moved
			// at least 0.1 from its staged z. In both cases the lane must be STAGED or TREESTARTED
			// and not yet started.
			float sDist = Mathf.Abs(Mathf.Abs(vehicleContact[0].position.z) - Mathf.Abs(stagedPosition[0]));

			Debug.Log("LEFT LAUNCHED: " + sDist);
            float startDist = Mathf.Abs(Mathf.Abs(startingLine.position.z + 0.4f) - Mathf.Abs(stagedPosition[0]));
			// The start is interpolated inside the frame. Example: previous distance 0.30, now
			// 0.50, target 0.40, frame gap 0.016 gives 0.016 × 0.5 = 0.008, so startTime becomes
			// lastFrameTimeRT + 0.008.
			float newTime = CorrectTime(0, sDist, Time.time, previousDistance[0], lastFrameTimeRT, startDist);
			if (GameState.CurrentVehicle.Class == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw)
			{
				// Street (non-outlaw) launches are interpolated to the 0.1-unit movement threshold
				// instead of the line distance.
				newTime = CorrectTime(0, sDist, Time.time, previousDistance[0], lastFrameTimeRT, 0.1f);
			}
            timeslips[0].startTime = lastFrameTimeRT + newTime;

            runStage[0] = RunStage.STARTED;
			launched[0] = true;
			// All CheckLane distances are measured from this z, so timing starts at zero distance
			// at the launch point.
			timingStartPosition[0] = vehicleContact[0].position.z;
			PlayReplay();
		}

		// Lane 1 uses the same launch rule and interpolation as lane 0.
		if ((((GameState.CurrentVehicle.Class == VehicleClass.Street && GameState.EnableProStreetStage) || (GameState.CurrentVehicle.category == VehicleCategory.Outlaw || GameState.CurrentVehicle.Class != VehicleClass.Street)) && (vehicleContact[1] != null && (vehicleContact[1].position.z > startingLine.position.z + 0.4f && ((runStage[1] == RunStage.STAGED || runStage[1] == RunStage.TREESTARTED) && timeslips[1].startTime == 0)))) ||
		    (GameState.CurrentVehicle.Class == VehicleClass.Street && !GameState.EnableProStreetStage && GameState.CurrentVehicle.category != VehicleCategory.Outlaw && vehicleContact[1] != null &&
		     ((Mathf.Abs(Mathf.Abs(vehicleContact [1].position.z) - Mathf.Abs(stagedPosition [1])) >= 0.1f) &&
		      (runStage[1] == RunStage.STAGED || runStage[1] == RunStage.TREESTARTED) && timeslips[1].startTime == 0)))
		{
			Debug.Log("Staged Position R: " + stagedPosition[1]);
			float sDist = Mathf.Abs(Mathf.Abs(vehicleContact[1].position.z) - Mathf.Abs(stagedPosition[1]));

            float startDist = Mathf.Abs(Mathf.Abs(startingLine.position.z + 0.4f) - Mathf.Abs(stagedPosition[1]));
			float newTime = CorrectTime(0, sDist,  Time.time, previousDistance[1], lastFrameTimeRT, startDist);
			if (GameState.CurrentVehicle.Class == VehicleClass.Street && GameState.CurrentVehicle.category != VehicleCategory.Outlaw)
			{
				newTime = CorrectTime(0, sDist, Time.time, previousDistance[1], lastFrameTimeRT, 0.1f);
			}
            timeslips[1].startTime = lastFrameTimeRT + newTime;

            runStage[1] = RunStage.STARTED;
			launched[1] = true;
			timingStartPosition[1] = vehicleContact[1].position.z;
			PlayReplay();
		}

        // Until launch, previousDistance tracks movement from the staged z, so the launch
        // interpolation has the previous frame's distance. Lane 0 waits for a recorded staged z;
        // lane 1 has no such check.
        if (vehicleContact[0] != null && runStage[0] < RunStage.STARTED && stagedPosition[0] != 0)
        {
			previousDistance[0] = Mathf.Abs(Mathf.Abs(vehicleContact[0].position.z) - Mathf.Abs(stagedPosition[0]));
        }

        if (vehicleContact[1] != null && runStage[1] < RunStage.STARTED)
        {
			previousDistance[1] = Mathf.Abs(Mathf.Abs(vehicleContact[1].position.z) - Mathf.Abs(stagedPosition[1]));
		}
        

		// A lane's tree is triggered once afterStageDelay has passed since stagedTime. Examples of
		// time from staging to green: full tree, 5.0 + 2.0 = 7.0 s; pro tree, 2.0–2.5 + 0.97;
		// instant tree, twice baseDelay, so 4–7 s.
		float delayTime = afterStageDelay[0];
		if (Time.time - stagedTime > delayTime && delayTime > 0 && (runStage[0] == RunStage.STAGED && raceStage == RaceStage.PENDING || runStage[0] > RunStage.STAGED))
		{
			if (triggeredTime[0] == 0)
			{
				triggeredTime[0] = Time.time;

				if (runStage[0] < RunStage.TREESTARTED)
				{
					runStage[0] = RunStage.TREESTARTED;
				}

				// The expected green is the instant tree's baseDelay after the trigger, 0.97 s for
				// the pro tree, and 2.0 s for the full tree.
				if (GreenLightExpected != null)
				{
					if (isInstantGreen)
					{
						GreenLightExpected(0, Time.time + baseDelay);
					}
					else if (isProTree)
					{
						GreenLightExpected(0, Time.time + 0.97f);
					}
					else
					{
						GreenLightExpected(0, Time.time + 2.0f);
					}
				}
			}
		}

		float delayTime2 = afterStageDelay[1];
		if (Time.time - stagedTime > delayTime2 && delayTime2 > 0 && (runStage[1] == RunStage.STAGED && raceStage == RaceStage.PENDING || runStage[1] > RunStage.STAGED))
		{
			if (triggeredTime[1] == 0)
			{
				triggeredTime[1] = Time.time;

				if (runStage[1] < RunStage.TREESTARTED)
				{
					runStage[1] = RunStage.TREESTARTED;
				}

				if (GreenLightExpected != null)
				{
					if (isInstantGreen)
					{
						GreenLightExpected(1, Time.time + baseDelay);
					}
					else if (isProTree)
					{
						GreenLightExpected(1, Time.time + 0.97f);
					}
					else
					{
						GreenLightExpected(1, Time.time + 2.0f);
					}
				}


			}
		}

		// Tree handlers run every frame from TREESTARTED on, including after launch. They stop
		// changing lights once the lane shows green.
		if (runStage[0] >= RunStage.TREESTARTED)
		{
			HandleTree(0);
		}

		if (runStage[1] >= RunStage.TREESTARTED)
		{
			HandleTree(1);
		}

		if (GameState.currentRace.type == RaceType.MULTIPLAYER)
		{
			// In multiplayer, a player launch in a frame where the player's lane has no green time
			// yet lights the red bulb and reports a red light at once.
			if (greenTime[playerLaneIndex] == 0 && launched[playerLaneIndex])
			{ 
				LightOn(playerLaneIndex, 6);
				MultiplayerManager.Instance.SendRedlighted(playerLaneIndex);
			}
		}

		// Holding R loads the TrackWork scene.
		if (Input.GetKey(KeyCode.R))
		{
			Application.LoadLevel("TrackWork");
		}

		// The race ends when any of these hold: both lanes are done (an empty lane counts as done
		// outside multiplayer); a lone player in a room has finished; one side is done and the
		// other is disqualified or there is only one car; or a lane finished more than 20 seconds
		// ago. Each condition requires !raceOver, so this block runs once.
		if ((((runComplete[0] || (vehicleContact[0] == null && GameState.currentRace.type != RaceType.MULTIPLAYER)) && (runComplete[1] || (vehicleContact[1] == null && GameState.currentRace.type != RaceType.MULTIPLAYER)) && !raceOver) ||
			
			((runComplete[0] || runComplete[1]) && (PhotonNetwork.inRoom && GameState.currentRace.type == RaceType.MULTIPLAYER && PhotonNetwork.room.playerCount == 1 && !raceOver)) ||

			( runComplete[playerLaneIndex] && ((disqualified[opposingLaneIndex] || !UIController.Instance.MultipleCars()) && !raceOver)) ||

			(runComplete[opposingLaneIndex] && (disqualified[playerLaneIndex]) && !raceOver)
			|| (someoneDone && Time.time - someoneDoneTime > 20f && !raceOver)
			|| (runComplete[playerLaneIndex] && !UIController.Instance.MultipleCars() && !raceOver)
			)
		) {
			if (GameState.currentRace.type == RaceType.TESTNTUNE && RaceScreen.Instance.ghostOn)
			{
				UIController.Instance.replayManager.StopRecording();
				UIController.Instance.replayManagerReplay.StopReplay();
				UIController.Instance.replayManager.Save(GameState.CurrentVehicle.resourceName + "_Replay");
			}
            // raceOver is set before the slip calculation and events, so this block does not run
            // again on later frames.
            raceOver = true;	
            CalculateSlips(playerLaneIndex, opposingLaneIndex);
 
            if (IntervalTime != null)
            {
                IntervalTime(0, timeslips[0], RunStage.RACEOVER);
            }

            if (IntervalTime != null)
            {
                IntervalTime(1, timeslips[1], RunStage.RACEOVER);
            }
            
            if (RaceComplete != null)
            {
                RaceComplete(timeslips);
            }
        }

		if (GameState.currentRace != null)
		{
			if (GameState.currentRace.type == RaceType.MULTIPLAYER)
			{
				if (!dqComplete)
				{
					// In multiplayer, the countdown is armed when exactly one lane is ready. It is
					// armed once, and not again after a disqualification has completed.
					if (autoStartReady[0] && !autoStartReady[1] || autoStartReady[1] && !autoStartReady[0])
					{
						if (!autoStartActivated)
						{
							autoStartBegin = Time.time;
							autoStartActivated = true;
						}
					}
				}
			}
		}

		if (autoStartActivated)
		{
			// When both lanes become ready, the countdown stops and the warning is hidden.
			if (autoStartReady[0] && autoStartReady[1])
			{
				autoStartActivated = false;
				UIController.Instance.startWarning.SetActive(false);
				autoStartActivated = false;
			}
			else
			{
				// Seconds left out of autoStartTimer. Example: 4 seconds after arming, 6 remain.
				// That is under 7, so the warning is shown.
				float timeleft = autoStartTimer - (Time.time - autoStartBegin);
				if (timeleft < 7 && !UIController.Instance.startWarning.activeSelf)
				{
					UIController.Instance.startWarning.SetActive(true);
				}

				// When time runs out, each lane that is not ready is disqualified: its red bulb is
				// lit and RedLight and DQ are raised. The player's DQ banner is shown if the
				// player's lane was one of them.
				if (timeleft < 0)
				{
					if (!autoStartReady[0])
					{
						timeslips[0].disqualified = true;
						if (RedLight != null)
						{
							RedLight(0);
						}
						LightOn(0, 6);
						disqualified[0] = true;
						if (GameState.currentRace.type == RaceType.MULTIPLAYER)
						{
							MultiplayerManager.Instance.SendRedlighted(playerLaneIndex);
						}
						if (DQ != null)
						{
							DQ(0);
						}
					}
                    
					if (!autoStartReady[1])
					{
						timeslips[1].disqualified = true;
						if (RedLight != null)
						{
							RedLight(1);
						}
						LightOn(1, 6);
						disqualified[1] = true;
						if (GameState.currentRace.type == RaceType.MULTIPLAYER)
						{
							MultiplayerManager.Instance.SendRedlighted(playerLaneIndex);
						}
						if (DQ != null)
						{
							DQ(1);
						}
					}

					if (disqualified[playerLaneIndex])
					{
						UIController.Instance.playerDQ.SetActive(true);
					}

					UIController.Instance.startWarning.SetActive(false);
					dqComplete = true;
					autoStartActivated = false;
				}
				else
				{
					UIController.Instance.startCountdown.text = Utility.Round(timeleft, 0).ToString();
				}
			}
		}

		// Must stay last in Update. The launch interpolation on the next frame needs this frame's
		// time as its previous time.
		lastFrameTimeRT = Time.time;
	}

    /// <summary>
    /// Fills over/under, margin and dial time in both slips, then sets won through a chain of rules
    /// in priority order. Example: lane 0 with dial 10.00, finish 10.05 and reaction 0.02 adjusts
    /// to 0.07; lane 1 with dial 9.50, finish 9.53 and reaction 0.06 adjusts to 0.09; margin 0.02.
    /// </summary>
    public void CalculateSlips(int playerLaneIndex, int opponentLaneIndex)
    {
        // Calculate over/under times.
        timeslips[0].overUnderTime = timeslips[0].finishTime - dialIn[0];
        timeslips[1].overUnderTime = timeslips[1].finishTime - dialIn[1];
        // Adjusted time is reaction plus over/under. In bracket races where both lanes are over
        // their dial, the lower adjusted time wins.
        float adjusted0FinishTime = timeslips[0].reactionTime + timeslips[0].overUnderTime;
        float adjusted1FinishTime = timeslips[1].reactionTime + timeslips[1].overUnderTime;
        // The margin is the gap between the sizes of the two adjusted times, and both slips get
        // the same value.
        float margin = Mathf.Abs(Mathf.Abs(adjusted0FinishTime) - Mathf.Abs(adjusted1FinishTime));

        timeslips[0].margin = margin;
        timeslips[1].margin = margin;

        timeslips[0].dialTime = dialIn[0];
        timeslips[1].dialTime = dialIn[1];

        // Determining winner.
        if (GameState.currentRace.type == RaceType.MULTIPLAYER &&
            (PhotonNetwork.inRoom && PhotonNetwork.room.playerCount < 2 || disqualified[opponentLaneIndex]))
        {
            // In multiplayer with the opponent gone from the room or disqualified, the player wins
            // unless the player has no finish time and the opponent has one.
            if (timeslips[playerLaneIndex].finishTime == 0 && timeslips[opponentLaneIndex].finishTime != 0)
            {
                timeslips[playerLaneIndex].won = false;
                timeslips[opponentLaneIndex].won = true;
            }
            else
            {
                timeslips[playerLaneIndex].won = true;
                timeslips[opponentLaneIndex].won = false;
            }
        }
        else if (GameState.currentRace.type == RaceType.MULTIPLAYER && Time.time - someoneDoneTime > 15)
        {
            // Multiplayer fallback once someoneDoneTime is more than 15 seconds old: lane 0 wins
            // if it has a finish time, otherwise lane 1 wins, and the losing lane is also marked
            // disqualified.
            if (timeslips[0].finishTime > 0)
            {
                timeslips[0].won = true;
                timeslips[1].won = false;
                disqualified[1] = true;
            }
            else
            {
                timeslips[0].won = false;
                timeslips[1].won = true;
                disqualified[0] = true;
            }
        }
        else if (timeslips[0].reactionTime < 0 && timeslips[1].reactionTime < 0)
        {
            // Both red-lighted; the earlier start loses.
            if (timeslips[0].reactionTime < timeslips[1].reactionTime)
            {
                timeslips[0].won = false;
                timeslips[1].won = true;
            }
            else
            {
                timeslips[0].won = true;
                timeslips[1].won = false;
            }
        }
        else if (timeslips[0].reactionTime < 0)
        {
            // Lane 0 red-lighted.
            timeslips[0].won = false;
            timeslips[1].won = true;
        }
        else if (timeslips[1].reactionTime < 0)
        {
            // Lane 1 red-lighted.
            timeslips[0].won = true;
            timeslips[1].won = false;
        }
        else if (timeslips[opponentLaneIndex].finishTime == 0 ||
                 timeslips[opponentLaneIndex].quarterMileTime == 0 &&
                 GameState.currentRace.DistanceInFeet() >= GameState.QUARTER_MILE)
        {
            // Opponent has no finish time.
            timeslips[playerLaneIndex].won = true;
            timeslips[opponentLaneIndex].won = false;
        }
        else if (!isBracket)
        {
            // Not a bracket race.
            if (timeslips[0].finishTime + timeslips[0].reactionTime < timeslips[1].finishTime + timeslips[1].reactionTime)
            {
                // Heads-up: the lower sum of finish and reaction wins, and a tie goes to lane 1.
                timeslips[0].won = true;
                timeslips[1].won = false;
            }
            else
            {
                timeslips[0].won = false;
                timeslips[1].won = true;
            }
        }
        // Bracket race.
        else if (timeslips[0].overUnderTime < 0 && timeslips[1].overUnderTime < 0)
        {
            // Both under their dial in; the one closer to it wins.
            if (timeslips[0].overUnderTime > timeslips[1].overUnderTime)
            {
                // Both under their dial: the over/under nearer zero (larger) wins, and a tie goes
                // to lane 1.
                timeslips[0].won = true;
                timeslips[1].won = false;
            }
            else
            {
                timeslips[0].won = false;
                timeslips[1].won = true;
            }
        }
        else if (timeslips[0].overUnderTime < 0)
        {
            // Lane 0 under, lane 1 over.
            timeslips[0].won = false;
            timeslips[1].won = true;
        }
        else if (timeslips[1].overUnderTime < 0)
        {
            // Lane 1 under, lane 0 over.
            timeslips[0].won = true;
            timeslips[1].won = false;
        }
        else
        {
            // Both over their dial in.
            if (adjusted1FinishTime < adjusted0FinishTime)
            {
                // Both over their dial: the lower adjusted time wins, and a tie goes to lane 0.
                timeslips[0].won = false;
                timeslips[1].won = true;
            }
            else
            {
                timeslips[0].won = true;
                timeslips[1].won = false;
            }
        }
    }

	/// <summary>
	/// Called at each launch. In Test-n-Tune with the ghost on, it starts recording and plays back
	/// a loaded replay. Update stops and saves the recording when the race ends.
	/// </summary>
	private void PlayReplay()
	{
		if (GameState.currentRace.type == RaceType.TESTNTUNE && RaceScreen.Instance.ghostOn)
		{
			UIController.Instance.replayManager.StartRecording();

			if (UIController.Instance.replayManagerReplay.replayLoaded)
			{
				UIController.Instance.replayManagerReplay.StartReplay();
			}
		}
	}

	/// <summary>
	/// Marks the race STAGED, and raises EveryoneStaged, once every lane is at least STAGED.
	/// Outside multiplayer an empty lane is ignored; in multiplayer every lane must stage.
	/// </summary>
	private void CheckRaceStaged()
	{
		if (raceStage >= RaceStage.STAGED)
			return;

		bool allStaged = true;
		for (int x = 0; x < runStage.Length && allStaged; x++)
		{
			if (runStage[x] < RunStage.STAGED)
			{
				if (vehicleContact[x] != null || GameState.currentRace.type == RaceType.MULTIPLAYER)
				{
					allStaged = false;
				}
			}
		}
        
		if (allStaged)
		{
			raceStage = RaceStage.STAGED;

			if (EveryoneStaged != null)
			{
				EveryoneStaged();
			}
		}
	}

	/// <summary>
	/// Applies a finished run received from the network. It replaces the lane's Timeslip, marks the
	/// lane complete, starts the 20-second end timer through someoneDone, and shows the finish time
	/// except in grudge races.
	/// </summary>
	public void MultiplayerRunComplete(int laneIndex, Timeslip timeslip)
	{
		someoneDone = true;
		someoneDoneTime = Time.time;
		runComplete[laneIndex] = true;
		timeslips[laneIndex] = timeslip;

		// Assumes GameState.currentRace is a MultiplayerRace whenever this is called.
		if (((MultiplayerRace)GameState.currentRace).multiplayerRaceType != MultiplayerRaceType.GRUDGE)
		{
			if (laneIndex == 0)
			{
				UIController.Instance.leftTimingBoard.text = timeslip.finishTime.ToString("0.000");
			}
			else if (laneIndex == 1)
			{
				UIController.Instance.rightTimingBoard.text = timeslip.finishTime.ToString("0.000");
			}
		}
	}

	/// <summary>
	/// Shows a red light reported for a remote lane without changing that lane's Timeslip or
	/// disqualified flag.
	/// </summary>
	public void MultiplayerRedlight(int laneIndex)
	{
		if (RedLight != null)
		{
			RedLight(laneIndex);
		}
			
		LightOn(laneIndex, 6);
	}

	#region Network Functions

	/// <summary>
	/// Applies a remote lane's tree and run stage. It mirrors the Staged event and arms
	/// autoStartReady on STAGED, as CheckStaged does locally. The passed Timeslip is not stored
	/// here.
	/// </summary>
	public void MultiplayerUpdate(TreeStatus treeStatus, RunStage runStage, Timeslip timeslip, int laneIndex)
	{
		this.treeStatus[laneIndex] = treeStatus;
		this.runStage[laneIndex] = runStage;

		if (Staged != null)
		{
			if (treeStatus == TreeStatus.PRESTAGED)
			{
				Staged(laneIndex, false);
			}

			if (treeStatus == TreeStatus.STAGED)
			{
				Staged(laneIndex, true);
			}
		}

		// A remote lane reporting STAGED also arms the multiplayer start timer for that lane,
		// whether or not anyone listens for Staged.
		if (treeStatus == TreeStatus.STAGED)
		{
			autoStartReady[laneIndex] = true;
		}

		SetTreeLights(laneIndex, treeType);
	}

	/// <summary>
	/// Moves a lane from NONE to PRESTAGED once its contact is within 0.5 units behind the starting
	/// line. It then reports the status in multiplayer and refreshes the tree lights.
	/// </summary>
	private void CheckPreStaged(int laneIndex)
	{
		if (vehicleContact[laneIndex] == null)
            return;

		if (vehicleContact[laneIndex].position.z > startingLine.position.z - 0.5f)
		{
			runStage[laneIndex] = RunStage.PRESTAGED;
			treeStatus[laneIndex] = TreeStatus.PRESTAGED;

			if (Staged != null)
			{
				Staged(laneIndex, false);
			}

			// Status is sent whenever a MultiplayerManager exists and the network is connected,
			// whatever the race type.
			if (MultiplayerManager.Instance != null && PhotonNetwork.connected)
			{
				MultiplayerManager.Instance.UpdateStatus(treeStatus[laneIndex], runStage[laneIndex], timeslips[laneIndex], laneIndex);
			}

			SetTreeLights(laneIndex, treeType);
		}
	}

	/// <summary>
	/// Moves a lane from PRESTAGED to STAGED once its contact reaches the starting line's z. It
	/// records the staged z, arms autoStartReady, reports the status, and refreshes the lights.
	/// </summary>
	private void CheckStaged(int laneIndex)
	{
		if (vehicleContact[laneIndex] == null)
			return;

		if (vehicleContact[laneIndex].position.z >= startingLine.position.z)
		{
            // This lane counts as staged first only if the other lane has not yet reached STAGED.
            if (runStage[(laneIndex == 0) ? 1 : 0] < RunStage.STAGED)
            {
                laneStagedFirst = laneIndex;
            }

			runStage[laneIndex] = RunStage.STAGED;
			treeStatus[laneIndex] = TreeStatus.STAGED;
			stagedPosition[laneIndex] = vehicleContact[laneIndex].position.z;
			autoStartReady[laneIndex] = true;
			Debug.Log("Staged " + laneIndex + ": " + stagedPosition[laneIndex]);
			if (Staged != null)
			{
				Staged(laneIndex, true);
			}

			if (MultiplayerManager.Instance != null && PhotonNetwork.connected)
			{
				MultiplayerManager.Instance.UpdateStatus(treeStatus[laneIndex], runStage[laneIndex], timeslips[laneIndex], laneIndex);
			}

			SetTreeLights(laneIndex, treeType);
		}
	}

	#endregion

	/// <summary>
	/// Player lane distance in feet: metres × 3.2808, so 402.336 m gives about 1320 ft.
	/// </summary>
	public float PlayerDistance()
	{
		return (distanceTraveled[playerLaneIndex] * 3.2808f);
	}

	/// <summary>
	/// Samples one running lane on each frame. When the lane crosses a mark between the previous
	/// and current sample, it interpolates the crossing time into the Timeslip, derives trap
	/// speeds, and ends the run at the race's distance.
	/// </summary>
	private void CheckLane(int laneIndex)
	{
		
		if (vehicleContact[laneIndex] == null)
			return;

		float interval = Time.time;
		// Elapsed run time for this sample. It is stored as previousInterval at the end, and it is
		// the base that CorrectTime builds on next frame.
		float determineInterval = interval - timeslips[laneIndex].startTime;

		// Only the first matching branch below runs each frame, so a mark crossed in the same
		// frame as an earlier one is not recorded: previousDistance moves past it before the next
		// check.
		float distance = vehicleContact[laneIndex].position.z - timingStartPosition[laneIndex];
		distanceTraveled[laneIndex] = distance;
		// 60
		if ((previousDistance[laneIndex] < sixtyFootDistance && distance >= sixtyFootDistance))
		{
			float changeInDistance = distance - previousDistance[laneIndex];
			float adjustedDistance = sixtyFootDistance - previousDistance[laneIndex];
			float deltaInterval = interval - previousTime[laneIndex];
            
			// Each float is a value between 0 and 1 representing where between two samples, a sample point (i.e. 60ft) was crossed.
			float distRatio = adjustedDistance / changeInDistance;

            Debug.Log("Lane staged first: " + laneStagedFirst);
			// Example: at elapsed 1.184 s the car was at 18.0; now it is at 18.6 after 0.02 s. The
			// ratio is 0.288 / 0.6 = 0.48, so the 60-foot time is 1.184 + 0.0096 = 1.1936.
			timeslips[laneIndex].sixtyFootTime = CorrectTime(distance, interval, sixtyFootDistance, laneIndex);

			// The offset is zeroed at 60 ft and then added to this and every later mark time.
			laneTimingOffset[laneIndex] = 0f;
			timeslips[laneIndex].sixtyFootTime += laneTimingOffset[laneIndex];

			if (IntervalTime != null)
			{
				IntervalTime(laneIndex, timeslips[laneIndex], RunStage.SIXTY);
			}
		}
		// 270
		else if (previousDistance[laneIndex] < threeThirtyMPHTrapDistance && distance >= threeThirtyMPHTrapDistance)
		{
			timeslips[laneIndex].trap330Time = CorrectTime(distance, interval, threeThirtyMPHTrapDistance, laneIndex) + laneTimingOffset[laneIndex];
		}
		// 330
		else if (previousDistance[laneIndex] < threeThirtyFootDistance && distance >= threeThirtyFootDistance)
		{
			timeslips[laneIndex].threeThirtyFootTime = CorrectTime(distance, interval, threeThirtyFootDistance, laneIndex) + laneTimingOffset[laneIndex];

			float determineInterval330 = (timeslips[laneIndex].threeThirtyFootTime - timeslips[laneIndex].trap330Time);

			// Trap speed is 60 feet over the trap time: 60 / (Δt × 88) × 60 = 3600 / (88Δt) mph.
			// Example: Δt = 0.40 s gives about 102.3 before Utility.Round.
			timeslips[laneIndex].trap330MPH = Utility.Round((float)(60d / (determineInterval330 * 88d) * 60d));

		}
		// 600
		else if (previousDistance[laneIndex] < sixSixtyMPHTrapDistance && distance >= sixSixtyMPHTrapDistance)
		{
			timeslips[laneIndex].trap660Time = CorrectTime(distance, interval, sixSixtyMPHTrapDistance, laneIndex) + laneTimingOffset[laneIndex];


		}
		// 660
		else if (previousDistance[laneIndex] < sixSixtyFootDistance && distance >= sixSixtyFootDistance)
		{
			timeslips[laneIndex].sixSixtyFootTime = CorrectTime(distance, interval, sixSixtyFootDistance, laneIndex) + laneTimingOffset[laneIndex];

			float determineInterval660 = (timeslips[laneIndex].sixSixtyFootTime - timeslips[laneIndex].trap660Time);

			timeslips[laneIndex].trap660MPH = Utility.Round((float)(60d / (determineInterval660 * 88d) * 60d));
			// finishMPH follows the latest trap reached, so a longer race overwrites it at each
			// later mark.
			timeslips[laneIndex].finishMPH = timeslips[laneIndex].trap660MPH;

			if (IntervalTime != null)
			{
				IntervalTime(laneIndex, timeslips[laneIndex], RunStage.SIXSIXTY);
			}

			// For 660-foot races, this mark ends the run. The finish time is interpolated to the
			// race's distance value, and the FPS and multiplayer report are produced here.
			if (GameState.currentRace.DistanceInFeet() == GameState.SIX_SIXTY_FEET)
			{
				if (IntervalTime != null)
				{
					IntervalTime(laneIndex, timeslips[laneIndex], RunStage.FINISHED);
				}

				runComplete[laneIndex] = true;
				timeslips[laneIndex].realTimeFinish = interval;
				timeslips[laneIndex].finishTime = CorrectTime(distance, interval, GameState.currentRace.distance, laneIndex) + laneTimingOffset[laneIndex];
				SetTimingBoard(laneIndex, timeslips[laneIndex]);
				timeslips[laneIndex].runFPS = CalculateFPS();

				if (GameState.currentRace.type == RaceType.MULTIPLAYER)
				{
					someoneDone = true;
					someoneDoneTime = Time.time;
					// In multiplayer, finishing also starts the 20-second end timer and sends the
					// slip through MultiplayerManager.
					MultiplayerManager.Instance.RunComplete(laneIndex, timeslips[laneIndex]);
				}
			}
		}
		// 940
		else if (previousDistance[laneIndex] < thousandFootMPHTrapDistance && distance >= thousandFootMPHTrapDistance)
		{
			timeslips[laneIndex].trap1000Time = CorrectTime(distance, interval, thousandFootMPHTrapDistance, laneIndex) + laneTimingOffset[laneIndex];
			

		}
		// 1000
		else if (previousDistance[laneIndex] < thousandFootDistance && distance >= thousandFootDistance)
		{
			timeslips[laneIndex].thousandFootTime = CorrectTime(distance, interval, thousandFootDistance, laneIndex) + laneTimingOffset[laneIndex];

			float determineInterval1000 = (timeslips[laneIndex].thousandFootTime - timeslips[laneIndex].trap1000Time);

			timeslips[laneIndex].trap1000MPH = Utility.Round((float)(60d / (determineInterval1000 * 88d) * 60d));
			timeslips[laneIndex].finishMPH = timeslips[laneIndex].trap1000MPH;

			if (IntervalTime != null)
			{
				IntervalTime(laneIndex, timeslips[laneIndex], RunStage.THOUSAND);
			}

			if (GameState.currentRace.DistanceInFeet() == GameState.THOUSAND_FEET)
			{
				if (IntervalTime != null)
				{
					IntervalTime(laneIndex, timeslips[laneIndex], RunStage.FINISHED);
				}

				runComplete[laneIndex] = true;
				timeslips[laneIndex].realTimeFinish = interval;
				timeslips[laneIndex].finishTime = CorrectTime(distance, interval, GameState.currentRace.distance, laneIndex) + laneTimingOffset[laneIndex];
				SetTimingBoard(laneIndex, timeslips[laneIndex]);
				timeslips[laneIndex].runFPS = CalculateFPS();

				if (GameState.currentRace.type == RaceType.MULTIPLAYER)
				{
					someoneDone = true;
					someoneDoneTime = Time.time;
					MultiplayerManager.Instance.RunComplete(laneIndex, timeslips[laneIndex]);
				}
			}
		}
		// 1260
		else if (previousDistance[laneIndex] < finishMPHTrapDistance && distance >= finishMPHTrapDistance)
		{
			timeslips[laneIndex].trap1Time = CorrectTime(distance, interval, finishMPHTrapDistance, laneIndex) + laneTimingOffset[laneIndex];


		}
		// 2580
		else if (previousDistance[laneIndex] < halfMileMPHTrapDistance && distance >= halfMileMPHTrapDistance)
		{
			timeslips[laneIndex].trapHalfMileTime = CorrectTime(distance, interval, halfMileMPHTrapDistance, laneIndex) + laneTimingOffset[laneIndex];


		}
		// 5220
		else if (previousDistance[laneIndex] < mileMPHTrapDistance && distance >= mileMPHTrapDistance)
		{
			timeslips[laneIndex].trapMileTime = CorrectTime(distance, interval, mileMPHTrapDistance, laneIndex) + laneTimingOffset[laneIndex];

		}
		// 1320
		else if (previousDistance[laneIndex] < finishDistance && distance >= finishDistance)
		{
			// The quarter-mile mark sets finishTime and quarterMileTime to the same interpolated
			// value. Longer races overwrite finishTime at later marks.
			timeslips[laneIndex].finishTime = CorrectTime(distance, interval, finishDistance, laneIndex) + laneTimingOffset[laneIndex];
			timeslips[laneIndex].realTimeFinish = interval;
			timeslips[laneIndex].quarterMileTime = CorrectTime(distance, interval, finishDistance, laneIndex) + laneTimingOffset[laneIndex];

			float determineInterval1320 = (timeslips[laneIndex].finishTime - timeslips[laneIndex].trap1Time);

			timeslips[laneIndex].trap1320MPH = Utility.Round((float)(60d / (determineInterval1320 * 88d) * 60d));
			timeslips[laneIndex].finishMPH = timeslips[laneIndex].trap1320MPH;

		
			// Only quarter-mile races end here. CalculateSlips uses a zero quarterMileTime to find
			// an opponent that did not finish a race of at least this length.
			if (GameState.currentRace.DistanceInFeet() == GameState.QUARTER_MILE)
			{
				if (IntervalTime != null)
				{
					IntervalTime(laneIndex, timeslips[laneIndex], RunStage.FINISHED);
				}

				runComplete[laneIndex] = true;
				SetTimingBoard(laneIndex, timeslips[laneIndex]);
				timeslips[laneIndex].runFPS = CalculateFPS();

				if (GameState.currentRace.type == RaceType.MULTIPLAYER)
				{
					someoneDone = true;
					someoneDoneTime = Time.time;
					MultiplayerManager.Instance.RunComplete(laneIndex, timeslips[laneIndex]);
				}
			}
		}
		// 2640
		else if (previousDistance[laneIndex] < halfMileDistance && distance >= halfMileDistance)
		{
			timeslips[laneIndex].realTimeFinish = interval;
			timeslips[laneIndex].halfMileTime = CorrectTime(distance, interval, halfMileDistance, laneIndex) + laneTimingOffset[laneIndex];
			// The half-mile and mile branches stamp realTimeFinish and finishTime before checking
			// the race length. Only a matching length completes the run.
			timeslips[laneIndex].finishTime = CorrectTime(distance, interval, halfMileDistance, laneIndex) + laneTimingOffset[laneIndex];

			float determineInterval2640 = (timeslips[laneIndex].halfMileTime - timeslips[laneIndex].trapHalfMileTime);

			timeslips[laneIndex].trapHalfMileMPH = Utility.Round((float)(60d / (determineInterval2640 * 88d) * 60d));
			timeslips[laneIndex].finishMPH = timeslips[laneIndex].trapHalfMileMPH;

			if (GameState.currentRace.DistanceInFeet() == GameState.HALF_MILE)
			{
				if (IntervalTime != null)
				{
					IntervalTime(laneIndex, timeslips[laneIndex], RunStage.FINISHED);
				}

				runComplete[laneIndex] = true;
				SetTimingBoard(laneIndex, timeslips[laneIndex]);
				timeslips[laneIndex].runFPS = CalculateFPS();

				if (GameState.currentRace.type == RaceType.MULTIPLAYER)
				{
					someoneDone = true;
					someoneDoneTime = Time.time;
					MultiplayerManager.Instance.RunComplete(laneIndex, timeslips[laneIndex]);
				}
			}
		}
		// 5280
		else if (previousDistance[laneIndex] < mileDistance && distance >= mileDistance)
		{
			timeslips[laneIndex].realTimeFinish = interval;
			timeslips[laneIndex].mileTime = CorrectTime(distance, interval, mileDistance, laneIndex) + laneTimingOffset[laneIndex];
			// At the mile mark, finishTime copies mileTime instead of interpolating again.
			timeslips[laneIndex].finishTime = timeslips[laneIndex].mileTime;

			float determineInterval5280 = (timeslips[laneIndex].mileTime - timeslips[laneIndex].trapMileTime);

			timeslips[laneIndex].trapMileMPH = Utility.Round((float)(60d / (determineInterval5280 * 88d) * 60d));
			timeslips[laneIndex].finishMPH = timeslips[laneIndex].trapMileMPH;

			if (GameState.currentRace.DistanceInFeet() == GameState.MILE)
			{
				if (IntervalTime != null)
				{
					IntervalTime(laneIndex, timeslips[laneIndex], RunStage.FINISHED);
				}

				runComplete[laneIndex] = true;
				SetTimingBoard(laneIndex, timeslips[laneIndex]);
				timeslips[laneIndex].runFPS = CalculateFPS();

				if (GameState.currentRace.type == RaceType.MULTIPLAYER)
				{
					someoneDone = true;
					someoneDoneTime = Time.time;
					MultiplayerManager.Instance.RunComplete(laneIndex, timeslips[laneIndex]);
				}
			}
		}


		// These updates must come after the checks above, because each check brackets a mark
		// between the previous sample and this one.
		previousDistance[laneIndex] = distance;
		previousTime[laneIndex] = interval;
		previousInterval[laneIndex] = determineInterval;
	}

	/// <summary>
	/// Average frame rate over the player's run. Example: 900 frames over realTimeFinish −
	/// startTime = 15 s gives 60. It reads the player's lane whichever lane finished.
	/// </summary>
	private float CalculateFPS()
	{
		return frameCount / (timeslips[playerLaneIndex].realTimeFinish - timeslips[playerLaneIndex].startTime);
	}

	/// <summary>
	/// Writes the finish time with three decimals to the lane's board when that board exists.
	/// </summary>
	private void SetTimingBoard(int laneIndex, Timeslip timeslip)
	{
		if (laneIndex == 0 && UIController.Instance.leftTimingBoard != null)
		{
			UIController.Instance.leftTimingBoard.text = timeslip.finishTime.ToString("0.000");
		}
		else if (laneIndex == 1 && UIController.Instance.rightTimingBoard != null)
		{
			UIController.Instance.rightTimingBoard.text = timeslip.finishTime.ToString("0.000");
		}
	}

	/// <summary>
	/// Linear interpolation within one frame. The part of the frame gap needed to go from
	/// previousDistance to targetDistance is added to baseTime. Example: previous 0.30, current
	/// 0.50, target 0.40, gap 0.02 gives baseTime + 0.01.
	/// </summary>
	private float CorrectTime(float baseTime, float currentDistance, float currentTime, float previousDistance, float previousTime, float targetDistance)
	{
		float changeInDistance = currentDistance - previousDistance;
		float adjustedDistance = targetDistance - previousDistance;
		float deltaInterval = currentTime - previousTime;

		// Calculate a correction time that serves as a baseline for all new samples.
		// Each float is a value between 0 and 1 representing where between two samples, a sample point (i.e. 60ft) was crossed.
		float distRatio = adjustedDistance / changeInDistance;

		return baseTime + (deltaInterval * distRatio);
	}

	/// <summary>
	/// Lane form of the interpolation. The frame gap and distances come from the lane's previous
	/// sample, and previousInterval is the base, so the result is the elapsed run time at which
	/// targetDistance was crossed.
	/// </summary>
	private float CorrectTime(float currentDistance, float currentTime, float targetDistance, int laneIndex)
	{
		float changeInDistance = currentDistance - previousDistance[laneIndex];
		float adjustedDistance = targetDistance - previousDistance[laneIndex];
		float deltaInterval = currentTime - previousTime[laneIndex];

		// Calculate a correction time that serves as a baseline for all new samples.
		// Each float is a value between 0 and 1 representing where between two samples, a sample point (i.e. 60ft) was crossed.
		float distRatio = adjustedDistance / changeInDistance;

		return previousInterval[laneIndex] + (deltaInterval * distRatio);
	}

	/// <summary>
	/// Chooses the light sequence by treeType. treeType is set in Initialize, so both lanes use the
	/// same tree.
	/// </summary>
	private void HandleTree(int laneIndex)
	{
		if (treeType == TreeType.INSTANT)
		{
			InstantTree(laneIndex);
		}
		else if (treeType == TreeType.PRO)
		{
            ProTree(laneIndex);
        }
        else
		{
            FullTree(laneIndex);
        }
	}



	/// <summary>
	/// Full tree: 0.5 s after the trigger one amber, 1.0 s two, 1.5 s three, 2.0 s green with
	/// greenTime stamped. Lights are refreshed only when the status changes.
	/// </summary>
	private void FullTree(int laneIndex)
	{
		if (triggeredTime[laneIndex] == 0)
			return;

		float delay = Time.time - triggeredTime[laneIndex];

		TreeStatus pretreeStatus = treeStatus[laneIndex];
		
		if (treeStatus[laneIndex] != TreeStatus.GREEN) {
		
			// Checking green first and the higher ambers before the lower ones means a late frame
			// jumps straight to the right step. For example, a first look at 1.6 s goes directly
			// to THREE_AMBER.
			if (delay >= 2.0f) {
				treeStatus [laneIndex] = TreeStatus.GREEN;
				greenTime [laneIndex] = Time.time;
				greenOn [laneIndex] = true;

			} else if (delay >= 1.5f && treeStatus [laneIndex] < TreeStatus.THREE_AMBER) {
				treeStatus [laneIndex] = TreeStatus.THREE_AMBER;
			} else if (delay >= 1.0f && treeStatus [laneIndex] < TreeStatus.TWO_AMBER) {
				treeStatus [laneIndex] = TreeStatus.TWO_AMBER;
			} else if (delay >= 0.5f && treeStatus [laneIndex] < TreeStatus.ONE_AMBER) {
				treeStatus [laneIndex] = TreeStatus.ONE_AMBER;
			}
		}

		if (pretreeStatus != treeStatus[laneIndex])
		{
            SetTreeLights(laneIndex, treeType);
		}

        
	}

	/// <summary>
	/// Pro tree: all ambers together at 0.5 s, then green at 0.97 s after the trigger, matching the
	/// 0.97 passed to GreenLightExpected.
	/// </summary>
	private void ProTree(int laneIndex)
	{
		if (triggeredTime[laneIndex] == 0)
			return;

		float delay = Time.time - triggeredTime[laneIndex];

		TreeStatus pretreeStatus = treeStatus[laneIndex];

		if (treeStatus[laneIndex] != TreeStatus.GREEN)
		{
			if (delay >= 0.97f)
			{
				treeStatus[laneIndex] = TreeStatus.GREEN;
				greenTime[laneIndex] = Time.time;
				greenOn[laneIndex] = true;
			} else if (delay >= 0.5f)
			{
				treeStatus [laneIndex] = TreeStatus.THREE_AMBER;
			}
		}

		if (pretreeStatus != treeStatus[laneIndex])
		{
            SetTreeLights(laneIndex, treeType);
		}
	}

	/// <summary>
	/// Instant tree: no ambers. Green comes baseDelay after the trigger, which itself came
	/// baseDelay after staging.
	/// </summary>
	private void InstantTree(int laneIndex)
	{
		if (triggeredTime[laneIndex] == 0)
			return;

		float delay = Time.time - triggeredTime[laneIndex];

		TreeStatus pretreeStatus = treeStatus[laneIndex];
        
		if (treeStatus[laneIndex] != TreeStatus.GREEN)
		{
			if (delay >= baseDelay)
			{
				treeStatus[laneIndex] = TreeStatus.GREEN;
				greenTime[laneIndex] = Time.time;
				greenOn[laneIndex] = true;

			}
		}
        
		if (pretreeStatus != treeStatus[laneIndex])
		{
            SetTreeLights(laneIndex, treeType);
		}
	}

    /// <summary>
    /// Sets bulbs from the lane's current stage and status. Bulbs are only turned on or off here,
    /// never reset as a whole, so the order of status changes decides what stays lit.
    /// </summary>
    private void SetTreeLights(int laneIndex, TreeType treeType)
    {
        // The pre-stage bulb stays on from PRESTAGED onward unless the lane went deep, and the
        // staged bulb stays on from STAGED onward.
        if (runStage[laneIndex] >= RunStage.PRESTAGED && !deepStaged[laneIndex])
        {
            LightOn(laneIndex, 0);
        }
        if (runStage[laneIndex] >= RunStage.STAGED)
        {
            LightOn(laneIndex, 1);
        }

        if (treeStatus[laneIndex] == TreeStatus.ONE_AMBER)
        {
            LightOn(laneIndex, 2);
            if (YellowLight != null)
            {
                YellowLight(laneIndex, 1);
            }
        }
        // On the full tree the ambers move down one at a time: two-amber turns bulb 2 off and bulb
        // 3 on, and three-amber turns bulb 3 off and bulb 4 on.
        if (treeStatus[laneIndex] == TreeStatus.TWO_AMBER)
        {
            LightOff(laneIndex, 2);
            if (YellowLight != null)
            {
                YellowLight(laneIndex, 2);
            }
            LightOn(laneIndex, 3);
        }
        // On the pro tree, three-amber lights bulbs 2, 3 and 4 together. YellowLight reports the
        // amber count for either tree.
        if (treeStatus[laneIndex] == TreeStatus.THREE_AMBER)
        {
            if (treeType == TreeType.PRO)
            {
                LightOn(laneIndex, 2);
                LightOn(laneIndex, 3);
            }
            else
            {
                LightOff(laneIndex, 3);
            }
            if (YellowLight != null)
            {
                YellowLight(laneIndex, 3);
            }
            LightOn(laneIndex, 4);
        }
        // On green, the instant tree lights bulbs 2 to 5 together; the other trees clear the
        // ambers and light only bulb 5. GreenLight is raised on each call made with GREEN status.
        if (treeStatus[laneIndex] == TreeStatus.GREEN)
        {
            if (treeType == TreeType.INSTANT)
            {
                LightOn(laneIndex, 2);
                LightOn(laneIndex, 3);
                LightOn(laneIndex, 4);
                LightOn(laneIndex, 5);
            }
            else
            {
                LightOff(laneIndex, 2);
                LightOff(laneIndex, 3);
                LightOff(laneIndex, 4);
                LightOn(laneIndex, 5);
            }

            if (GreenLight != null)
            {
                GreenLight(laneIndex);
            }
        }
    }

	/// <summary>
	/// Turns off all seven bulbs, 0 to 6, on both lanes. Initialize calls it so a new race starts
	/// dark.
	/// </summary>
	public void TreeLightsOff()
	{
		LightOff(0, 0);
		LightOff(0, 1);
		LightOff(0, 2);
		LightOff(0, 3);
		LightOff(0, 4);
		LightOff(0, 5);
		LightOff(0, 6);

		LightOff(1, 0);
		LightOff(1, 1);
		LightOff(1, 2);
		LightOff(1, 3);
		LightOff(1, 4);
		LightOff(1, 5);
		LightOff(1, 6);
	}

	/// <summary>
	/// Sets a bulb's material to lightOn. It returns without effect when the lane's bulb array is
	/// missing or shorter than the index.
	/// </summary>
	private void LightOn(int laneIndex, int light)
	{
		if ((laneIndex == 0 && (leftLights == null || leftLights.Length - 1 < light)) || (laneIndex == 1 && (rightLights == null || rightLights.Length - 1 < light)))
		{
			return;
		}

		if (laneIndex == 0)
		{
			leftLights[light].GetComponent<Renderer>().material = lightOn;
		} else
		{
			rightLights[light].GetComponent<Renderer>().material = lightOn;
		}
	}

	/// <summary>
	/// Same bounds check as LightOn. It also requires both bulb arrays to be non-empty before
	/// setting the lightOff material.
	/// </summary>
	private void LightOff(int laneIndex, int light)
	{
		if ((laneIndex == 0 && (leftLights == null || leftLights.Length - 1 < light)) || (laneIndex == 1 && (rightLights == null || rightLights.Length - 1 < light)))
		{
			return;
		}

		if (leftLights.Length > 0 && rightLights.Length > 0)
		{
			if (laneIndex == 0)
			{
				leftLights[light].GetComponent<Renderer>().material = lightOff;
			} else
			{
				rightLights[light].GetComponent<Renderer>().material = lightOff;
			}
		}
	}
}
