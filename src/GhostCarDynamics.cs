/*
 * Spins a ghost car's wheels. Start collects up to four child transforms whose names contain
 * "wheel", and Update turns each by 100 degrees about local x every frame.
 */
using UnityEngine;

public class GhostCarDynamics : MonoBehaviour {
	Transform[] wheels = new Transform[4];
	// Use this for initialization
	void Start () {
		int wheelIndex = 0;
		foreach(Transform child in transform) {
			if(child.name.Contains("wheel") && wheelIndex < wheels.Length) {
				wheels[wheelIndex] = child;
				wheelIndex ++;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		RotateWheel(wheels[0]);
		RotateWheel(wheels[1]);
		RotateWheel(wheels[2]);
		RotateWheel(wheels[3]);
	}

	void RotateWheel(Transform wheel) {
		wheel.Rotate(100f, 0f, 0f);
	}
}
