/*
 * Holds an inspector-set array of button objects; its Start and Update do nothing.
 */
using UnityEngine;

public class TopMenu : MonoBehaviour {

	public GameObject[] buttons;

	void Start () {
	}

	void Update () {
		
	}
}
