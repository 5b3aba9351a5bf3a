/*
 * Drives a two-lane drag-racing start tree on screen from events raised by a RaceTiming instance.
 * Each light is a pair of GameObjects: an unlit one in a plain array and a lit one at the same
 * index in the matching "On" array. ToggleLight swaps which of the pair is active. In each lane
 * the staging arrays use slots 0 and 1 for pre-stage and 2 and 3 for stage, while the main arrays
 * hold slots 0 to 2 for the yellow handler, green at 3 and red at 4. Lane 0 is the left side, and
 * most handlers treat any other value as the right.
 */
using UnityEngine;

public class UITree : MonoBehaviour {

	public GameObject[] leftStagedLights;
	public GameObject[] rightStagedLights;
	public GameObject[] leftLights;
	public GameObject[] rightLights;

	public GameObject fullTreeLabel;
	public GameObject proTreeLabel;
	public GameObject instantTreeLabel;

	public GameObject[] leftStagedLightsOn;
	public GameObject[] rightStagedLightsOn;
	public GameObject[] leftLightsOn;
	public GameObject[] rightLightsOn;
	
	public UIWidget[] leftStagedLightsWidget;
	public UIWidget[] rightStagedLightsWidget;
	public UIWidget[] leftLightsWidget;
	public UIWidget[] rightLightsWidget;
	
	public UIWidget[] leftStagedLightsOnWidget;
	public UIWidget[] rightStagedLightsOnWidget;
	public UIWidget[] leftLightsOnWidget;
	public UIWidget[] rightLightsOnWidget;

    public Texture greenOn;
    public Texture greenOff;
    public Texture yellowOn;
    public Texture yellowOff;
    public Texture redOn;
    public Texture redOff;

	/// <summary>
	/// Event source for the whole tree; Start subscribes every handler on it, so it must be
	/// assigned before Start runs.
	/// </summary>
	public RaceTiming timing;

	// Use this for initialization
	void Start () {
		// Subscriptions happen in Start, which Unity calls after the first OnEnable, so the
		// all-off reset in OnEnable is done before any event can arrive.
		timing.RedLight += HandleRedLight;
		timing.GreenLight += HandleGreenLight;
		timing.YellowLight += HandleYellowLight;
		timing.Staged += HandleStaged;
		timing.Reset += HandleReset;
		timing.DeepStaged +=  DeepStaged;

        timing.LightPreStaged += LightPreStaged;
        timing.LightStaged += LightStaged;
	}

    void OnEnable()
    {
        // Puts both lanes' main lights and every staging light into their unlit state each time
        // the component is enabled.
        AllOff(0);
        AllOff(1);
        StagingOff();
    }
    
    /// <summary>
    /// Sets the stage pair (slots 2 and 3) of one lane: isLit true swaps to the lit objects, false
    /// swaps back to the unlit ones.
    /// </summary>
    private void LightStaged(int laneIndex, bool isLit)
    {
        if (laneIndex == 0)
        {
            if (!isLit)
            {
                ToggleLight(leftStagedLightsOn[2], leftStagedLights[2]);
                ToggleLight(leftStagedLightsOn[3], leftStagedLights[3]);
            }
            else
            {
                ToggleLight(leftStagedLights[2], leftStagedLightsOn[2]);
                ToggleLight(leftStagedLights[3], leftStagedLightsOn[3]);
            }
        }
        else
        {
            if (!isLit)
            {
                ToggleLight(rightStagedLightsOn[2], rightStagedLights[2]);
                ToggleLight(rightStagedLightsOn[3], rightStagedLights[3]);
            }
            else
            {
                ToggleLight(rightStagedLights[2], rightStagedLightsOn[2]);
                ToggleLight(rightStagedLights[3], rightStagedLightsOn[3]);
            }
        }
    }
    
    /// <summary>
    /// Works like LightStaged but on the pre-stage pair at slots 0 and 1.
    /// </summary>
    private void LightPreStaged(int laneIndex, bool isLit)
    {
        if (laneIndex == 0)
        {
            if (!isLit)
            {
                ToggleLight(leftStagedLightsOn[0], leftStagedLights[0]);
                ToggleLight(leftStagedLightsOn[1], leftStagedLights[1]);
            }
            else
            {
                ToggleLight(leftStagedLights[0], leftStagedLightsOn[0]);
                ToggleLight(leftStagedLights[1], leftStagedLightsOn[1]);
            }
        }
        else
        {
            if (!isLit)
            {
                ToggleLight(rightStagedLightsOn[0], rightStagedLights[0]);
                ToggleLight(rightStagedLightsOn[1], rightStagedLights[1]);
            }
            else
            {
                ToggleLight(rightStagedLights[0], rightStagedLightsOn[0]);
                ToggleLight(rightStagedLights[1], rightStagedLightsOn[1]);
            }
        }
    }

    /// <summary>
    /// Turns the lane's pre-stage pair (slots 0 and 1) off and leaves the stage pair at 2 and 3 as
    /// it was.
    /// </summary>
    private void DeepStaged(int laneIndex)
    {
        if (laneIndex == 0)
        {
            ToggleLight(leftStagedLightsOn[0], leftStagedLights[0]);
            ToggleLight(leftStagedLightsOn[1], leftStagedLights[1]);
        }
        else
        {
            ToggleLight(rightStagedLightsOn[0], rightStagedLights[0]);
            ToggleLight(rightStagedLightsOn[1], rightStagedLights[1]);
        }
    }
    
    /// <summary>
    /// Turns all eight staging lights off; HandleReset repeats the same eight swaps after clearing
    /// the main lights.
    /// </summary>
    void StagingOff()
    {
        ToggleLight(leftStagedLightsOn[0], leftStagedLights[0]);
        ToggleLight(leftStagedLightsOn[1], leftStagedLights[1]);
        ToggleLight(leftStagedLightsOn[2], leftStagedLights[2]);
        ToggleLight(leftStagedLightsOn[3], leftStagedLights[3]);
        
        ToggleLight(rightStagedLightsOn[0], rightStagedLights[0]);
        ToggleLight(rightStagedLightsOn[1], rightStagedLights[1]);
        ToggleLight(rightStagedLightsOn[2], rightStagedLights[2]);
        ToggleLight(rightStagedLightsOn[3], rightStagedLights[3]);
    }

    /// <summary>
    /// Returns the whole tree to idle: every main light in both lanes goes off, then every staging
    /// light.
    /// </summary>
    private void HandleReset()
    {
        AllOff(0);
        AllOff(1);

        ToggleLight(leftStagedLightsOn[0], leftStagedLights[0]);
        ToggleLight(leftStagedLightsOn[1], leftStagedLights[1]);
        ToggleLight(leftStagedLightsOn[2], leftStagedLights[2]);
        ToggleLight(leftStagedLightsOn[3], leftStagedLights[3]);

        ToggleLight(rightStagedLightsOn[0], rightStagedLights[0]);
        ToggleLight(rightStagedLightsOn[1], rightStagedLights[1]);
        ToggleLight(rightStagedLightsOn[2], rightStagedLights[2]);
        ToggleLight(rightStagedLightsOn[3], rightStagedLights[3]);

        ToggleLight(leftLightsOn[4], leftLights[4]);
        ToggleLight(rightLightsOn[4], rightLights[4]);
    }
    
    /// <summary>
    /// The pre-stage pair always comes on, and the stage pair follows only when fullyStaged is
    /// true. Unlike the other handlers, a lane index other than 0 or 1 changes nothing here.
    /// </summary>
    private void HandleStaged(int laneIndex, bool fullyStaged)
    {
        if (laneIndex == 0)
        {
            ToggleLight(leftStagedLights[0], leftStagedLightsOn[0]);
            ToggleLight(leftStagedLights[1], leftStagedLightsOn[1]);
            if (fullyStaged)
            {
                ToggleLight(leftStagedLights[2], leftStagedLightsOn[2]);
                ToggleLight(leftStagedLights[3], leftStagedLightsOn[3]);
            }
        }
        else if (laneIndex == 1)
        {
            ToggleLight(rightStagedLights[0], rightStagedLightsOn[0]);
            ToggleLight(rightStagedLights[1], rightStagedLightsOn[1]);
            if (fullyStaged)
            {
                ToggleLight(rightStagedLights[2], rightStagedLightsOn[2]);
                ToggleLight(rightStagedLights[3], rightStagedLightsOn[3]);
            }
        }
    }
    
    /// <summary>
    /// lightIndex is one past the slot to light, so lightIndex 1 lights slot 0.
    /// </summary>
    private void HandleYellowLight(int laneIndex, int lightIndex)
    {
        // On non-PRO trees the lane is cleared first so only one light shows at a time; for
        // example lightIndex 2 clears slots 0 to 4, and the lane step below then lights slot 1.
        if(GameState.currentRace.treeType != TreeType.PRO)
        {
            AllOff(laneIndex);
        } else
        {
            // PRO trees light three slots at once in both lanes; lightIndex 3 lights slots 2, 1
            // and 0. A lightIndex below 3 on this path gives a negative index and throws
            // IndexOutOfRangeException.
            ToggleLight(leftLights[lightIndex - 1], leftLightsOn[lightIndex - 1]);
            ToggleLight(leftLights[lightIndex - 2], leftLightsOn[lightIndex - 2]);
            ToggleLight(leftLights[lightIndex - 3], leftLightsOn[lightIndex - 3]);
            ToggleLight(rightLights[lightIndex - 1], rightLightsOn[lightIndex - 1]);
            ToggleLight(rightLights[lightIndex - 2], rightLightsOn[lightIndex - 2]);
            ToggleLight(rightLights[lightIndex - 3], rightLightsOn[lightIndex - 3]);
        }
        
        // On the PRO path this lights a slot that was already lit above, so nothing more changes.
        if(laneIndex == 0){
            ToggleLight(leftLights[lightIndex - 1], leftLightsOn[lightIndex - 1]);
        } else {
            ToggleLight(rightLights[lightIndex - 1], rightLightsOn[lightIndex - 1]);
        }
    }
    
    /// <summary>
    /// Red is slot 4, and it is lit without clearing the lane's other lights.
    /// </summary>
    private void HandleRedLight(int laneIndex)
    {
        if(laneIndex == 0){
            ToggleLight(leftLights[4], leftLightsOn[4]);
        } else {
            ToggleLight(rightLights[4], rightLightsOn[4]);
        }
    }
    
    /// <summary>
    /// Instant trees show slots 0 to 3 together with the green, while other trees clear the lane
    /// first so green stands alone.
    /// </summary>
    private void HandleGreenLight(int laneIndex)
    {
        if(RaceTiming.Instance.treeType == TreeType.INSTANT){
            InstantAllOn(laneIndex);
        } else {
            AllOff(laneIndex);	
        }
        
        // Slot 3 is green; on instant trees InstantAllOn has already lit it.
        if(laneIndex == 0){
            ToggleLight(leftLights[3], leftLightsOn[3]);
        } else {
            ToggleLight(rightLights[3], rightLightsOn[3]);
        }
    }

    /// <summary>
    /// Widget form of the swap: the hidden light stays drawn but is dimmed to 5% alpha, and the
    /// shown light is set to fully opaque white.
    /// </summary>
    void ToggleLight(UIWidget lightHide, UIWidget lightShow)
    {
        lightHide.color = new Color(1f, 1f, 1f, 0.05f);
        lightShow.color = new Color(1f, 1f, 1f, 1f);
    }
    
    /// <summary>
    /// Hide runs before show, so if the same object is passed as both arguments it ends up active.
    /// </summary>
    void ToggleLight(GameObject lightHide, GameObject lightShow)
    {
        lightHide.SetActive(false);
        lightShow.SetActive(true);
    }

    /// <summary>
    /// Lights slots 0 to 3 of one lane and leaves red at slot 4 alone; lane 0 is left, and any
    /// other value is right.
    /// </summary>
    public void InstantAllOn(int laneIndex)
    {
        Debug.Log("ASDFASDFASDFASDF");

        if(laneIndex == 0){
            ToggleLight(leftLights[0], leftLightsOn[0]);
            ToggleLight(leftLights[1], leftLightsOn[1]);
            ToggleLight(leftLights[2], leftLightsOn[2]);
            ToggleLight(leftLights[3], leftLightsOn[3]);
        } else {
            ToggleLight(rightLights[0], rightLightsOn[0]);
            ToggleLight(rightLights[1], rightLightsOn[1]);
            ToggleLight(rightLights[2], rightLightsOn[2]);
            ToggleLight(rightLights[3], rightLightsOn[3]);
        }
    }

    /// <summary>
    /// Swaps all five main slots of a lane, red included, back to their unlit objects.
    /// </summary>
    public void AllOff(int laneIndex)
    {
        if(laneIndex == 0)
        {
            ToggleLight(leftLightsOn[0], leftLights[0]);
            ToggleLight(leftLightsOn[1], leftLights[1]);
            ToggleLight(leftLightsOn[2], leftLights[2]);
            ToggleLight(leftLightsOn[3], leftLights[3]);
            ToggleLight(leftLightsOn[4], leftLights[4]);
        }
        else
        {
            ToggleLight(rightLightsOn[0], rightLights[0]);
            ToggleLight(rightLightsOn[1], rightLights[1]);
            ToggleLight(rightLightsOn[2], rightLights[2]);
            ToggleLight(rightLightsOn[3], rightLights[3]);
            ToggleLight(rightLightsOn[4], rightLights[4]);
        }
    }

    // Update is called once per frame
    void Update ()
    {
    }
}
