/*
 * Loads the scene named sceneName when clicked.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {
	
	public string sceneName;
	
	public void OnClick()
	{
        Debug.Log("CLICK!");
        Application.LoadLevel(sceneName);
	}
}
