/*
 * A screen that lists the current vehicle's saved tunes, one prefab line per tune, and lets the
 * player save, load or delete them. ResetScreen rebuilds the list whenever the screen opens or a
 * tune is saved, loaded or deleted. Each line forwards its button presses back through
 * TuneManagementInstance to LoadTune or DeleteTune, and deleting goes through a confirmation box
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TuneManagement : MonoBehaviour
{
	public UILabel tuneName;

	public GameObject tuneLinePrefab;
	public List<GameObject> tuneLines;
	public GameObject tuneLinePanel;
	public UIGrid tuneLineGrid;

	public void OnEnable()
	{
		ResetScreen();
	}

	/// <summary>
	/// Destroys the old lines before spawning new ones, so each rebuild shows each tune once.
	/// </summary>
	public void ResetScreen()
	{
		for ( int i = 0; i < tuneLines.Count; i++)
		{
			Destroy(tuneLines[i]);
		}
		tuneLines.Clear();

		var tunes = GameState.CurrentVehicle.GetTunes();

		//spawn lines
		int lineIndex = 0;
		foreach ( var tune in tunes)
		{
			var line = (GameObject)Instantiate(tuneLinePrefab);
			line.GetComponent<TuneManagementInstance>().tuneName = tune.tuneName;
			line.GetComponent<TuneManagementInstance>().Instantiate();
			tuneLines.Add(line);
			line.transform.parent = tuneLineGrid.transform;
			line.transform.localScale = new Vector3(1,1,1);
			// Lines are stacked 70 units apart: the third line (index 2) is at y -140.
			line.transform.localPosition = new Vector3(0,(-lineIndex*70),0);
			line.SetActive(true);

			lineIndex++;
		}

		if ( GameState.CurrentVehicle.CurrentTune != string.Empty)
			tuneName.text = GameState.CurrentVehicle.CurrentTune;
		else
			tuneName.text = "NOT NAMED";
		// Invoke calls the method by name, so renaming RepositionGrid would silently stop the grid
		// from being laid out.
		Invoke("RepositionGrid",0.1f);
	}

	public void RepositionGrid()
	{
		tuneLineGrid.Reposition();
	}

	public void SaveTune()
	{
		// Rejects an empty name and the "NOT NAMED" placeholder that ResetScreen writes, in any
		// letter case.
		if ( tuneName.text == string.Empty || tuneName.text.ToUpper() == "NOT NAMED")
		{
			UIController.Instance.PopMessage("You have to provide a tune name",true);
		}
		else
		{
			GameState.CurrentVehicle.SaveTune(tuneName.text);
			ResetScreen();
			UIController.Instance.PopMessage("Tune saved.",true);
		}
	}

	public void LoadTune(string name)
	{
		// Matches the tune by name without regard to letter case, then saves the vehicle before
		// the tune screen reads the tune.
		GameState.CurrentVehicle.tune = GameState.CurrentVehicle.GetTunes().Find(t=>t.tuneName.ToUpper()==name.ToUpper());
		GameState.CurrentVehicle.CurrentTune = name;
		GameState.CurrentVehicle.Save();
		TuneScreen.Instance.LoadTune();
		ResetScreen();
	}

	public void DeleteTune(string name)
	{
		var yesAction = new EventDelegate();
		// The name is captured by the closure, so the tune chosen at the time of the click is
		// deleted once the player confirms.
		yesAction.Set(this,()=>{UIController.Instance.HideYesNoBox();DeleteTuneForReal(name);});
		
		var noAction = new EventDelegate();
		noAction.Set(this,()=>{UIController.Instance.HideYesNoBox();});
		
		UIController.Instance.ShowYesNoBox("Yes!","No Thanks",yesAction,noAction,null,"Are you sure you want to delete this tune?");
	}

	public void DeleteTuneForReal(string name)
	{
		TuneTable tuneToDelete = null;

		// Checks case-insensitively that the tune exists and only then deletes it; the name is
		// passed on as received.
		foreach( var tune in GameState.CurrentVehicle.GetTunes())
		{
			if ( tune.tuneName.ToUpper() == name.ToUpper())
				tuneToDelete = tune;
		}

		if ( tuneToDelete != null)
		{
			GameState.CurrentVehicle.DeleteTune(name);
			ResetScreen();
		}
	}
}
