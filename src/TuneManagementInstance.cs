/*
 * One line in the tune list: ResetScreen sets tuneName and then calls Instantiate to show it, and
 * the buttons forward to mainScreen. ResetScreen never sets mainScreen, so it must already be
 * assigned on the prefab.
 */
using UnityEngine;

public class TuneManagementInstance : MonoBehaviour
{
	public string tuneName;
	public TuneManagement mainScreen;
	public UILabel tuneNameLabel;

	public void Instantiate()
	{
		tuneNameLabel.text = tuneName;
	}

	public void LoadTune()
	{
		Debug.Log("Loading tune");
		mainScreen.LoadTune(tuneName);
	}

	public void DeleteTune()
	{
		Debug.Log("Deleting tune");
		mainScreen.DeleteTune(tuneName);
	}
}
