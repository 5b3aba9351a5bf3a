/*
 * Switches detail by activating object groups: level 1 hides both medium and high, 2 shows only
 * medium, and 3 shows both; any other value changes nothing.
 */
using UnityEngine;

public class LOD : MonoBehaviour {
	public GameObject[] medium;
	public GameObject[] high;

	public void SetLOD(int level) {
		switch(level) {
		case 1:
			ToggleObjects(medium, false);
			ToggleObjects(high, false);
			break;
		case 2:
			ToggleObjects(medium, true);
			ToggleObjects(high, false);
			break;
		case 3:
			ToggleObjects(medium, true);
			ToggleObjects(high, true);
			break;
		}
	}

	private void ToggleObjects(GameObject[] array, bool makeActive) {
		foreach(GameObject ob in array) {
			ob.SetActive(makeActive);
		}
	}
}
