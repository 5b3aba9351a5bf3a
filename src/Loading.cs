/*
 * Start schedules LoadNextScene 0.1 s later through Invoke by method name. LoadNextScene sets the
 * status text and loads build index 1. Any exception's message and stack trace are written into
 * the label.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
	public UILabel loadingStatus;
    int dotCount = 0;
    public string dot = "-";

	void Start ()
	{
		Invoke ("LoadNextScene", .1f);
	}
	
	
	void LoadNextScene()
	{
        try
        {
            loadingStatus.text = "Loading... please wait!";
            Application.LoadLevel(1);
        }
        catch (System.Exception se)
        {
            loadingStatus.text = "Error loading..: " + se.Message + " || " + se.StackTrace;
        }
		
	}
}
