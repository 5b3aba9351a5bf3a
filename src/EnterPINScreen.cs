/*
 * Handles a numeric keypad with three uses chosen by the mode flags when Done is pressed. With
 * isRemote set, the code is sent to a web service whose comma-separated reply grants currency,
 * progress, membership and tokens. With unlockingBeta set, a web service validates the code to
 * unlock the beta. Otherwise the code is matched against multiplayer race passwords to join a
 * race. OnEnable calls Clear, which resets isRemote, so a caller must set isRemote after the
 * screen becomes active.
 */
using UnityEngine;
using System.Collections;

public class EnterPINScreen : MonoBehaviour {
		
	public UILabel current;
	public GameObject cancelButton;
	public bool isRemote;
	public bool unlockingBeta;
	
	/// <summary>
	/// Set in Start, and in OnEnable if it is still null, so it can be reached before Start has
	/// run.
	/// </summary>
	public static EnterPINScreen Instance;
	
	/// <summary>
	/// Set by Done just before the matching coroutine starts, which then reads it.
	/// </summary>
	private string url = string.Empty;
	
	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	public void OnEnable() {
		if (Instance == null) {
			Instance = this;
		}
		
		Clear();
	}

	/// <summary>
	/// Locked mode hides Cancel, so the beta code must be entered before the screen can close.
	/// </summary>
	public void GameLocked() {
		cancelButton.SetActive(false);
		unlockingBeta = true;
		isRemote = false;
	}
	
	/// <summary>
	/// Removes the last character and does nothing on empty input.
	/// </summary>
	public void Backspace() {
		if (current.text.Length > 0) {
			current.text = current.text.Substring(0, (current.text.Length - 1));
		}
	}
	
	public void Clear() {
		current.text = string.Empty;
		// Clearing also leaves remote mode, but unlockingBeta is kept.
		isRemote = false;
		
	}
	
	/// <summary>
	/// Allows at most one decimal point, e.g. with "1.2" already typed, a further "." is ignored.
	/// </summary>
	public void Entry(string character) {
		
		if (current.text.Contains(".") && character == ".") {
			return;
		}
		
		current.text = current.text + character;
	}
	
	/// <summary>
	/// Outside remote and beta mode, cancelling returns to the Multiplayer screen.
	/// </summary>
	public void Cancel() {
		gameObject.SetActive(false);
		GameState.NotBusy();
		
		// This is applicable to join races only, and we want them to see it
		if (!isRemote && !unlockingBeta) {
			UIController.Instance.ShowScreen("Multiplayer", true, false, true, true, false, false, true);
		}
		
	}
	
	/// <summary>
	/// Only a trimmed reply of exactly "1" unlocks; any other reply shows the invalid-PIN message
	/// and keeps the screen open.
	/// </summary>
	IEnumerator UnlockBeta() {
		Debug.Log("Making request");
		
		WWW www = new WWW(url);
		
		yield return www;
		
		string unlockString = www.text.Trim();
		Debug.Log("GOT BACK: " + unlockString);
		
		if (unlockString == "1") {
			UIController.Instance.PopMessage("Welcome to the Pro Series BETA!", true);
			gameObject.SetActive(false);
			cancelButton.SetActive(true);
			
			unlockingBeta = false;
			isRemote = false;
			
			// Persists the unlocked state through DataStore.
			DataStore.SetInt("BUL", 1);
			
		} else {
			UIController.Instance.PopMessage("Invalid BETA PIN.", true);
		}
	}
	
	
	/// <summary>
	/// Applies the remote reply, whose first five fields are gold, cash, career level, ads and
	/// membership, with dyno runs, spin tokens and prestige tokens as optional sixth to eighth
	/// fields.
	/// </summary>
	IEnumerator MakeWebRequest() {
		
		Debug.Log("Making request");
		
		WWW www = new WWW(url);
		
		yield return www;
		
		string unlockString = www.text.Trim();
		
		int gold = 0;
		long cash = 0;
		int level = 0;
		int ads = 0;
		int membership = 0;
		int dynoRuns = 0;
		int spinTokens = 0;
		int prestigeTokens = 0;
		
		string[] data = unlockString.Split(',');
		
		// A field that fails to parse stays 0, and zero fields are skipped below, e.g.
		// "10,5000,0,1,2" adds 10 gold and 5000 cash, disables ads and sets Gold membership.
		int.TryParse(data[0], out gold);
		long.TryParse(data[1], out cash);
		int.TryParse(data[2], out level);
		int.TryParse(data[3], out ads);
		int.TryParse(data[4], out membership);
		
		if (data.Length > 5) {
			int.TryParse(data[5], out dynoRuns);
			
			if (dynoRuns > 0) {
				GameState.AddDynoRuns(dynoRuns);
			}
		}
		
		if (data.Length > 6) {
			int.TryParse(data[6], out spinTokens);
			
			if (spinTokens > 0) {
				GameState.AddSpinTokens(spinTokens);
			}
		}
		
		
		if (data.Length > 7) {
			int.TryParse(data[7], out prestigeTokens);
			
			if (prestigeTokens > 0) {
				GameState.AddPrestigeTokens(prestigeTokens);
			}
		}
		
		if (gold > 0) {
			GameState.AddGold(gold);
		}
		
		if (cash > 0) {
			GameState.AddCash(cash);
		}
		
		if (level > 0) {
			GameState.CareerProgress = level;
		}
		
		if (ads > 0) {
			GameState.EnableAds = false;
		}
		
		// Any positive membership marks the player as a member, but only 1 (Silver) and 2 (Gold)
		// change the level.
		if (membership > 0) {
			
			if (membership == 1) {
				GameState.MemberLevel = MemberLevel.Silver;
			} else if (membership == 2) {
				GameState.MemberLevel = MemberLevel.Gold;	
			}
			
			GameState.IsMember = true;
		}
		
		UIController.Instance.PopMessage("Success - thanks!", true);
		
		gameObject.SetActive(false);
		
		Debug.Log("Response: " + www.text);
		
	}
	
	public void Done() {
		Debug.Log("Done entering passcode");
		
		bool inList = false;
		
		// The mode flags are checked in order, so remote takes precedence over beta unlocking.
		if (isRemote) {
			Debug.Log("Is Remote!");
			url = "https://www.dragtools.example/NoLimit/Remote/RemotePS.aspx?password=" + WWW.EscapeURL(current.text);
			StartCoroutine(MakeWebRequest());
			
		} else if(unlockingBeta) {
			url = "https://www.dragtools.example/NoLimit/Remote/BETA/nolimitbeta.aspx?pin=" + WWW.EscapeURL(current.text);
			StartCoroutine(UnlockBeta());
			
		} else {
			
			foreach(MultiplayerRace race in MultiplayerManager.Instance.GetRaces(false)) {
				string password = race.password;
				// Races without a password can never be joined from here; the typed text must
				// equal a non-empty password exactly.
				if (race.password != null && race.password != string.Empty && password == current.text) {
					
					// When the wager exceeds the player's cash, the race is still allowed if the
					// wager's gold equivalent is affordable.
					if (race.payout > GameState.Cash) {
						if (Utility.CashCostToGoldCost(race.payout) > GameState.Gold) {
							UIController.Instance.BuyGold("You don't have enough cash for that wager. You can buy gold to continue.");
							gameObject.SetActive(false);
							return;
						}
					}
					
					Debug.Log("Found the race!!");
					
					MultiplayerManager.Instance.JoinRace(race);
					
					inList = true;
					gameObject.SetActive(false);
				}
			}
			
			// The message appears only when no race password matched.
			if (!inList) {
				UIController.Instance.PopMessage("Race not found!", true);
			}
		}
	}
	
	
	public void Entry1() {
		Entry("1");	
	}
	
	public void Entry2() {
		Entry("2");
	}
	
	public void Entry3() {
		Entry("3");	
	}
	
	public void Entry4() {
		Entry("4");	
	}
	
	public void Entry5() {
		Entry("5");	
	}
	
	public void Entry6() {
		Entry("6");	
	}
	
	public void Entry7() {
		Entry("7");	
	}
	
	public void Entry8() {
		Entry("8");	
	}
	
	public void Entry9() {
		Entry("9");	
	}
	
	public void Entry0() {
		Entry("0");	
	}
	
	public void EntryPoint() {
		Entry(".");	
	}
	
}
