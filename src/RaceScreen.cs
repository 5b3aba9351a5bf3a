using UnityEngine;

/// <summary>
/// The Race screen. Its pages, such as the career race list and the test and tune page "Tune",
/// are shown by name. It holds the ghost switch for test and tune and starts the test run.
/// </summary>
public class RaceScreen : ScreenController
{
	public static RaceScreen Instance;

	public GameObject[] pages;
	public GameObject careerRaces;
	public UILabel ghostLabel;

	/// <summary>
	/// While on, a test and tune run is recorded and the previous run races alongside as a ghost.
	/// </summary>
	public bool ghostOn;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		ShowGhost();
	}

	public override void ShowScreen(string name)
	{
		foreach (GameObject page in pages)
		{
			page.SetActive(page.name == name);
		}
	}

	public void ShowCareerRaces()
	{
		ShowScreen(careerRaces.name);
		careerRaces.SetActive(true);
	}

	public void ToggleGhost()
	{
		ghostOn = !ghostOn;
		ShowGhost();
	}

	/// <summary>
	/// Test and tune: a solo run on the current track with no opponent and no event.
	/// </summary>
	public void TestAndTune()
	{
		if (GameState.CurrentVehicle == null)
		{
			UIController.Instance.PopMessage(UIController.BUY_CAR);
			return;
		}
		GameState.currentEvent = null;
		GameState.currentRace = new Race(RaceType.TESTNTUNE);
		// The integer Range excludes its maximum, so the lane is 0 or 1.
		UIController.Instance.StartRace(Random.Range(0, 2), false);
	}

	void ShowGhost()
	{
		if (ghostLabel != null)
		{
			ghostLabel.text = ghostOn ? "Ghost: ON" : "Ghost: OFF";
		}
	}
}
