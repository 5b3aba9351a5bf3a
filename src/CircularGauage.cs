/*
 * Turns a needle about z to show value within minValue..maxValue, subtracting up to maxRotation
 * degrees from the needle's starting angle.
 */
using UnityEngine;

public class CircularGauage : MonoBehaviour {

	public float minValue;
	public float maxValue;
	public float maxRotation;
	public Transform needle;
	public float value;
	public float lastValue;
	public float rotationOffset;
	public bool smoothRotation;
	
	void Start() {
		// The starting z angle becomes the zero point that every later rotation is measured from.
		rotationOffset = needle.rotation.eulerAngles.z;
	}
	
	void Update() {
		if(value != lastValue) {
			// The needle eases a tenth of the way each frame; value stays the target.
			float shownValue = value;
			if(smoothRotation) {
				shownValue = Mathf.Lerp(lastValue, value , 0.1f);
			}
			
			// With range 0..8000, maxRotation 240 and a shown value of 4000, the fraction is 0.5,
			// so the needle sits 120° below the offset.
			float normalizedValue = (shownValue - minValue) / (maxValue - minValue); 
			float degreesOfRotation = maxRotation * normalizedValue;
			needle.rotation = Quaternion.Euler(0, 0, rotationOffset - degreesOfRotation);
			lastValue = shownValue;
		}
	}

	public void SetValue(float value) {
		// Clamped, so the needle never turns beyond the zero point or maxRotation.
		this.value = Mathf.Clamp(value, minValue, maxValue);
	}
}
