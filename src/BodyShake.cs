/*
 * Rolls an object around its local Z axis while the linked drivetrain's throttle is below 1,
 * swinging toward a random angle that changes side each interval.
 */
using UnityEngine;

public class BodyShake : MonoBehaviour {
	public Transform myTransform;
	public Drivetrain vehicleDrivetrain;
	public float shakeTime;
	public float currentShakeTarget;
	public float currentShakeValue;
	public float minShakeMagnitude = 2;
	public float maxShakeMagnitude = 2;
	public float shakeResetInterval = 0.1f;
	public float shakeSpeed = 2f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if ((vehicleDrivetrain != null) && (vehicleDrivetrain.throttle < 1)) {
			// A target of zero means no swing has started yet. A new target is picked once more
			// than shakeResetInterval seconds have passed.
			if ((currentShakeTarget == 0) || ((Time.time - shakeTime) > shakeResetInterval)) {
				currentShakeTarget = Random.Range(minShakeMagnitude, maxShakeMagnitude);
				// Flipping the sign against the current angle makes each new target lie on the
				// opposite side. With the defaults of 2 and 2, the angle swings between +2 and -2
				// degrees.
				if (currentShakeValue > 0) {
					currentShakeTarget *= -1;
				}
				shakeTime = Time.time;
			}

			// The angle eases toward the target by the fraction deltaTime*shakeSpeed each frame.
			// At 60 fps with speed 2, it closes about 3% of the gap per frame.
			currentShakeValue = Mathf.Lerp(currentShakeValue, currentShakeTarget, Time.deltaTime * shakeSpeed);

			Vector3 currentEulerAngles = myTransform.localEulerAngles;
			myTransform.localRotation = Quaternion.Euler(new Vector3(currentEulerAngles.x, currentEulerAngles.y, currentShakeValue));
		}
	}
}
