using UnityEngine;

public class ClutchTimerSettings : MonoBehaviour {
	public int timerNumber;
	public UILabel timerTitle;
	public UILabel lockup;
	public UILabel timing;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// DataLoggerScreen.Instance must be set when this runs.
	/// </summary>
	public void ModifyTimer() {
		DataLoggerScreen.Instance.ModifyClutchTimer(timerNumber);
	}
}
