/*
 * Once deployed, grows two chute objects toward a set local scale and position. Meanwhile it
 * swings their two anchors about z toward random angles, re-picked at random intervals. Nothing
 * moves until Deploy is called.
 */
using UnityEngine;

public class ChuteDeployer : MonoBehaviour {

    public GameObject chute1, chute2;
    public GameObject chuteAnchor1, chuteAnchor2;

    public Vector3 finalScale = new Vector3(16f, 16f, 3.0f);
    public Vector3 finalPosition = new Vector3(0f, 0f, 8f);

    public int randomStepMin = 10;
    public int randomStepMax = 60;
    private int randomStepIndex = 0;
    private int randomStep = 30;

    private float rotationTarget = 0;
    private float rotationTarget2 = 0;

    public float speed = 1.0f;
    public float speedRotate = 5.0f;
    private float currentRotation = 0.0f;

    private bool shouldDeploy = false;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Activates the game object before setting the flag, since Unity does not run FixedUpdate on
	/// an inactive object.
	/// </summary>
	public void Deploy () {
        this.gameObject.SetActive(true);
        shouldDeploy = true;
	}

    void FixedUpdate()
    {
        if (shouldDeploy)
        {
            // Each step closes a fixed fraction of the remaining gap, so the approach slows and
            // never quite arrives; with a 0.02 s fixed step and speed 1 that is 2% of the gap per
            // step.
            chute1.transform.localScale = Vector3.Lerp(chute1.transform.localScale, finalScale, Time.deltaTime * speed);
            chute1.transform.localPosition = Vector3.Lerp(chute1.transform.localPosition, finalPosition, Time.deltaTime * speed);

            chute2.transform.localScale = Vector3.Lerp(chute1.transform.localScale, finalScale, Time.deltaTime * speed);
            chute2.transform.localPosition = Vector3.Lerp(chute1.transform.localPosition, finalPosition, Time.deltaTime * speed);

            // Only z changes; x and y are rebuilt from the current Euler angles. LerpAngle takes
            // the shorter way round, so a target above 360 or below 0 still converges.
            chuteAnchor1.transform.rotation = Quaternion.Euler(chuteAnchor1.transform.rotation.eulerAngles.x, chuteAnchor1.transform.rotation.eulerAngles.y, Mathf.LerpAngle(chuteAnchor1.transform.rotation.eulerAngles.z, rotationTarget, Time.deltaTime * speedRotate));
            chuteAnchor2.transform.rotation = Quaternion.Euler(chuteAnchor2.transform.rotation.eulerAngles.x, chuteAnchor2.transform.rotation.eulerAngles.y, Mathf.LerpAngle(chuteAnchor2.transform.rotation.eulerAngles.z, rotationTarget2, Time.deltaTime * speedRotate));

            // randomStepIndex counts fixed steps; after more than randomStep of them, new targets
            // and a new interval are chosen.
            if(randomStepIndex > randomStep)
            {
                // The integer Range excludes its maximum, so the offset is -80 to 79 degrees from
                // the anchor's current angle, not from the previous target.
                rotationTarget = chuteAnchor1.transform.rotation.eulerAngles.z + Random.Range(-80, 80);
                rotationTarget2 = chuteAnchor2.transform.rotation.eulerAngles.z + Random.Range(-80, 80);
                randomStep = Random.Range(randomStepMin, randomStepMax);
                randomStepIndex = 0;
            }

            randomStepIndex++;
        }
    }
}
