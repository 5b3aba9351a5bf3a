using UnityEngine;

/// <summary>
/// Holds no behaviour, since both Unity callbacks are empty.
/// </summary>
public class Racer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
