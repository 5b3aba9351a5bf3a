/*
 * Sends every game-server command the client uses. Each public method builds an ordered list of
 * name/value pairs that starts with the Command, wraps it in a CloudRequest with a callback, and
 * runs the request's Send coroutine on this component. Replies come back through callbacks: either
 * ones the caller passes in, or private handlers here that log errors, store the installation id
 * in GameState, or load saved data into DataStore and refresh the UI. Credentials are not added
 * here; Send appends GameState.PlayerId and PasswordHash. Coroutines belong to the component that
 * starts them, so disabling or destroying this object stops pending requests and their callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

public class CloudManager : MonoBehaviour {

	/// <summary>
	/// Set in Start, so a script that reads it before this component's Start has run gets null; the
	/// most recently started instance wins.
	/// </summary>
	public static CloudManager Instance;

	public GameObject waitingIcon;

	private void Start() {
		Instance = this;
	}

	public void CheckLogin(string email, string racerName, string passwordHash, CloudRequest.Complete callBack) {

		// Pair order matters because the request hash joins the values in list order, so
		// reordering or adding pairs changes the hash the server has to reproduce. Send appends
		// GameState's PlayerId and PasswordHash after these pairs, so the form can carry two
		// PasswordHash fields.
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "CheckLogin"),
			new KeyValuePair<string, object>("Email", email),
			new KeyValuePair<string, object>("DisplayName", racerName),
			new KeyValuePair<string, object>("PasswordHash", passwordHash)
		};
		
		CloudRequest request = new CloudRequest(data, callBack);
		// The reply goes straight to the caller's callBack, which also runs on HTTP failure and so
		// has to test HadError itself.
		StartCoroutine(request.Send());
	}

	public void CreatePlayer(DateTime dateCreated, string email, string racerName, string realName, string passwordHash, string teamName) {
		// DateCreated reaches the form through Convert.ToString and the hash through ToString.
		// Both use the current culture's default date format, so the two texts match.
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "CreatePlayer"),
			new KeyValuePair<string, object>("DateCreated", dateCreated),
			new KeyValuePair<string, object>("Email", email),
			new KeyValuePair<string, object>("RacerName", racerName),
			new KeyValuePair<string, object>("RealName", realName),
			new KeyValuePair<string, object>("PasswordHash", passwordHash),
			new KeyValuePair<string, object>("TeamName", teamName)
		};
		CloudRequest request = new CloudRequest(data, CreatePlayerResult);
		StartCoroutine(request.Send());
	}

	private void CreatePlayerResult(CloudRequest result) {
		if(!CheckError(result)) {

		}
	}

	public void SubmitInstallationId(int playerId, string installationId) {
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "SubmitInstallationId"),
			new KeyValuePair<string, object>("InstallationId", installationId)
		};
		CloudRequest request = new CloudRequest(data, SubmitInstallationIdResult);
		StartCoroutine(request.Send());
	}

	private void SubmitInstallationIdResult(CloudRequest result) {
		// The id is stored only from a clean reply and only while GameState still holds 0, so the
		// first successful reply wins and later ones never overwrite it. The value is the first
		// record's PlayerInstallationId, parsed as a long.
		if(result.HasData && !result.HadError && GameState.PlayerInstallationId == 0) {
			GameState.PlayerInstallationId = long.Parse(result.Response[0]["PlayerInstallationId"].ToString());
		}
		else {
			// Logs all three conditions so the log shows which one blocked the update; an id that
			// was already set also ends up here.
			Debug.Log("Couldn't set PlayerInstallationId " + result.HasData + ", " + result.HadError + ", " + GameState.PlayerInstallationId);
			if(result.HadError) {
				Debug.Log(result.Error);
			}
		}
	}

	/// <summary>
	/// Sends only the command; the player is identified by the credentials Send appends, and the
	/// reply is only checked for errors.
	/// </summary>
	public void GotNLBonus() {
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "GotNLBonus")
		};
		CloudRequest request = new CloudRequest(data, GotNLBonusCallback);
		StartCoroutine(request.Send());
	}

	private void GotNLBonusCallback(CloudRequest result) {
		if(result.HadError) {
			Debug.Log(result.Error);
		}
	}

	/// <summary>
	/// LeaderboardId is an int and uses the integer field overload. RunId (a long) and Score (a
	/// float) are not ints, so they are sent as text in the current culture.
	/// </summary>
	public void SubmitScore(int leaderboardId, long runId, float score) {
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "SubmitScore"),
			new KeyValuePair<string, object>("LeaderboardId", leaderboardId),
			new KeyValuePair<string, object>("RunId", runId),
			new KeyValuePair<string, object>("Score", score)
		};
		CloudRequest request = new CloudRequest(data, SubmitScoreResult);
		StartCoroutine(request.Send());
	}

	private void SubmitScoreResult(CloudRequest result) {
		if(result.HadError) {
			Debug.Log(result.Error);
		}
	}

	/// <summary>
	/// A caller-supplied callBack replaces RestoreBalanceDataResult entirely, so it then has to
	/// deserialize BalanceData and refresh the UI itself.
	/// </summary>
	public void RestoreBalanceData(CloudRequest.Complete callBack = null) {
		
		Debug.Log("Restoring balance data");

		List<KeyValuePair<string, object>> data = new List<KeyValuePair<string, object>>();
		data.Add(new KeyValuePair<string, object>("Command", "GetPlayerBalanceData"));

		if(callBack == null) {
			callBack = RestoreBalanceDataResult;
		}

		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	public void RestoreBalanceDataResult(CloudRequest response) {
		// HadError is tested first and forces the JSON to be parsed; the other checks make sure a
		// non-empty reply arrived before the first record's BalanceData is read. That text
		// replaces the local data through DataStore.DeserializeData, and then the balances on
		// screen are redrawn.
		if(!response.HadError && response.HasData && response.ReturnData != null && response.ReturnData != string.Empty) {
			DataStore.DeserializeData(response.Response[0]["BalanceData"].ToString());
			UIController.Instance.RefreshBalances();
		}
		
		if(response.HadError) {
			Debug.Log(response.Error);
		}
	}

	/// <summary>
	/// Mirrors RestoreBalanceData for the misc payload; a supplied callBack again replaces the
	/// default handler.
	/// </summary>
	public void RestoreMiscData(CloudRequest.Complete callBack = null) {
		
		Debug.Log("Restoring balance data");

		List<KeyValuePair<string, object>> data = new List<KeyValuePair<string, object>>();
		data.Add(new KeyValuePair<string, object>("Command", "GetPlayerMiscData"));

		if(callBack == null) {
			callBack = RestoreMiscDataResult;
		}

		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	public void RestoreMiscDataResult(CloudRequest response) {
		// Uses the same guard as the balance handler but reads the MiscData field; it still
		// finishes with RefreshBalances.
		if(!response.HadError && response.HasData && response.ReturnData != null && response.ReturnData != string.Empty) {
			DataStore.DeserializeData(response.Response[0]["MiscData"].ToString());
			UIController.Instance.RefreshBalances();
		}
		
		if(response.HadError) {
			Debug.Log(response.Error);
		}
	}

	/// <summary>
	/// Serializes DataStore at the moment of the call, so later changes need another submit.
	/// PlayerInstallationId is still 0 until SubmitInstallationIdResult has stored a value.
	/// </summary>
	public void SubmitBalanceData() {

		Debug.Log("Submitting balance data");

		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "SetPlayerBalanceData"),
			new KeyValuePair<string, object>("PlayerInstallationId", GameState.PlayerInstallationId),
			new KeyValuePair<string, object>("BalanceData", DataStore.SerializeBalanceData())
		};
		CloudRequest request = new CloudRequest(data, SubmitBalanceDataResult);
		StartCoroutine(request.Send());
	}

	public void SubmitBalanceDataResult(CloudRequest response) {
		if(response.HadError) {
			Debug.Log(response.Error);
		}
	}

	public void SubmitMiscData() {

		Debug.Log("Submitting Misc data");

		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "SetPlayerMiscData"),
			new KeyValuePair<string, object>("PlayerInstallationId", GameState.PlayerInstallationId),
			new KeyValuePair<string, object>("MiscData", DataStore.SerializeMiscData())
		};
		CloudRequest request = new CloudRequest(data, SubmitMiscDataResult);
		StartCoroutine(request.Send());
	}

	public void SubmitMiscDataResult(CloudRequest response) {
		if(response.HadError) {
			Debug.Log(response.Error);
		}
	}

	public void SubmitBalanceSnapshot() {
		
		// While the player is logged out, nothing is sent and no callback runs.
		if(!GameState.LoggedIn) {
			return;
		}

		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "SubmitBalanceSnapshot"),
			new KeyValuePair<string, object>("GameId", GameState.GAME_ID),
			new KeyValuePair<string, object>("PlayerInstallationId", GameState.PlayerInstallationId),
			new KeyValuePair<string, object>("Cash", GameState.Cash),
			new KeyValuePair<string, object>("Gold", GameState.Gold)
		};

		CloudRequest request = new CloudRequest(data, SubmitBalanceSnapshotResult);
		StartCoroutine(request.Send());
	}

	public void SubmitBalanceSnapshotResult(CloudRequest response) {
		if(response.HadError) {
			Debug.Log(response.Error);
		}
	}

	/// <summary>
	/// The caller's callback gets the raw reply and has to check HadError and read Response itself.
	/// </summary>
	public void GetLeaderboards(CloudRequest.Complete callBack) {
		
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "GetLeaderboards")
		};
		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	public void GetLeaderboardScores(string sortOrder, int leaderboardId, CloudRequest.Complete callBack) {
		
		var data = new List<KeyValuePair<string, object>>();
		// The sort order only chooses between two commands. ToUpper makes the test
		// case-insensitive, so "asc" selects ASC and any other string, including an empty one,
		// selects DESC. A null sortOrder throws before anything is sent.
		if(sortOrder.ToUpper() == "ASC") {
			data.Add(new KeyValuePair<string, object>("Command", "GetLeaderboardScoresASC"));
		}
		else {
			data.Add(new KeyValuePair<string, object>("Command", "GetLeaderboardScoresDESC"));
		}
		data.Add(new KeyValuePair<string, object>("LeaderboardId", leaderboardId));

		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	public void GetLeaderboardLeader(string sortOrder, int leaderboardId, CloudRequest.Complete callBack) {
		
		var data = new List<KeyValuePair<string, object>>();
		if(sortOrder.ToUpper() == "ASC") {
			data.Add(new KeyValuePair<string, object>("Command", "GetLeaderboardLeaderASC"));
		}
		else {
			data.Add(new KeyValuePair<string, object>("Command", "GetLeaderboardLeaderDESC"));
		}
		data.Add(new KeyValuePair<string, object>("LeaderboardId", leaderboardId));

		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	/// <summary>
	/// Every timeslip value is sent in this fixed order, and the hash depends on that order.
	/// IsBracket is turned into 1 or 0 so it uses the integer field overload (true becomes 1).
	/// Combination is read from GameState.CurrentVehicle at call time.
	/// </summary>
	public void SubmitRun(Timeslip timeslip, int opponentPlayerId, int raceId, int raceTypeId, bool isBracket, int distance, string combination, CloudRequest.Complete callBack) {
		//submit a run on a timeslip
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "SubmitRun"),
			new KeyValuePair<string, object>("GameId", GameState.GAME_ID),
			new KeyValuePair<string, object>("ReactionTime", timeslip.reactionTime),
			new KeyValuePair<string, object>("SixtyFootTime", timeslip.sixtyFootTime),
			new KeyValuePair<string, object>("Trap330Time", timeslip.trap330Time),
			new KeyValuePair<string, object>("Trap660Time", timeslip.trap660Time),
			new KeyValuePair<string, object>("ThreeThirtyFootTime", timeslip.threeThirtyFootTime),
			new KeyValuePair<string, object>("SixSixtyFootTime", timeslip.sixSixtyFootTime),
			new KeyValuePair<string, object>("ThousandFootTime", timeslip.thousandFootTime),
			new KeyValuePair<string, object>("Trap1Time", timeslip.trap1Time),
			new KeyValuePair<string, object>("FinishTime", timeslip.finishTime),
			new KeyValuePair<string, object>("DialInTime", timeslip.dialTime),
			new KeyValuePair<string, object>("Trap330MPH", timeslip.trap330MPH),
			new KeyValuePair<string, object>("Trap660MPH", timeslip.trap660MPH),
			new KeyValuePair<string, object>("Trap1320MPH", timeslip.trap1320MPH),
			new KeyValuePair<string, object>("OverUnderTime", timeslip.overUnderTime),
			new KeyValuePair<string, object>("Won", timeslip.won),
			new KeyValuePair<string, object>("Disqualified", timeslip.disqualified),
			new KeyValuePair<string, object>("OpponentPlayerId", opponentPlayerId),
			new KeyValuePair<string, object>("Combination", GameState.CurrentVehicle.FullComboString()),
			new KeyValuePair<string, object>("PlayerInstallationId", GameState.PlayerInstallationId),
			new KeyValuePair<string, object>("RaceId", raceId),
			new KeyValuePair<string, object>("RaceTypeId", raceTypeId),
			new KeyValuePair<string, object>("IsBracket", isBracket ? 1 : 0),
			new KeyValuePair<string, object>("RaceDistance", distance)
		};
		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	public void CreateNewRacer(string email, string racerName, string passwordHash, string teamName, CloudRequest.Complete callBack) {
		// Sends the same CreatePlayer command as CreatePlayer, with these differences: DisplayName
		// replaces RacerName, DateCreated and RealName are left out, and the caller's callback
		// replaces the internal handler.
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "CreatePlayer"),
			new KeyValuePair<string, object>("Email", email),
			new KeyValuePair<string, object>("DisplayName", racerName),
			new KeyValuePair<string, object>("PasswordHash", passwordHash),
			new KeyValuePair<string, object>("TeamName", teamName)
		};
		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	public void UpdatePlayerInfo(string racerName, string teamName, CloudRequest.Complete callBack) {
		// Carries no player id of its own; the player being updated is whichever one Send's
		// appended GameState credentials identify.
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "UpdatePlayerInfo"),
			new KeyValuePair<string, object>("DisplayName", racerName),
			new KeyValuePair<string, object>("TeamName", teamName)
		};
		CloudRequest request = new CloudRequest(data, callBack);
		StartCoroutine(request.Send());
	}

	public void UpdatePassword(int playerId, string passwordHash, string newPasswordHash) {
		// PlayerId and PasswordHash here come from the arguments. Send also appends GameState's
		// values when they are set, so the form may hold both twice.
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "UpdatePassword"),
			new KeyValuePair<string, object>("PlayerId", playerId),
			new KeyValuePair<string, object>("PasswordHash", passwordHash),
			new KeyValuePair<string, object>("NewPasswordHash", newPasswordHash)
		};
		CloudRequest request = new CloudRequest(data, UpdatePasswordResult);
		StartCoroutine(request.Send());
	}

	private void UpdatePasswordResult(CloudRequest result) {
		if(!CheckError(result)) {

		}
	}

	public void EmailExists(string email, CloudRequest.Complete callback) {
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "EmailExists"),
			new KeyValuePair<string, object>("Email", email)
		};
		CloudRequest request = new CloudRequest(data, callback);
		StartCoroutine(request.Send());
	}

	public void RacerNameExists(string racerName, CloudRequest.Complete callback) {
		// The server command is DisplayNameExists with a DisplayName field; the caller's callback
		// reads the answer.
		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "DisplayNameExists"),
			new KeyValuePair<string, object>("DisplayName", racerName)
		};
		CloudRequest request = new CloudRequest(data, callback);
		StartCoroutine(request.Send());
	}

	/// <summary>
	/// Returns true when data was expected but no reply arrived, or when the first record has a
	/// non-null ERROR. Because &amp;&amp; binds tighter than ||, the first half is (!HasData
	/// &amp;&amp; shouldHaveData). Example: if Response has not been read yet, a body of "[]" has
	/// only 2 characters, so HasData is false and the default call reports an error. An HTTP
	/// failure leaves ReturnData null and falls into the same half.
	/// </summary>
	private bool CheckError(CloudRequest result, bool shouldHaveData = true) {
		var hasError = false;
		
		if(!result.HasData && shouldHaveData || (result.HasData && result.Response != null && result.Response.Length > 0 && result.Response[0].ContainsKey("ERROR") && result.Response[0]["ERROR"] != null)) {
			hasError = true;
		}
		
		if(hasError) {
		}

		return hasError;
	}

	

	void ShowWaitingIcon() {
		if(waitingIcon != null) {
			waitingIcon.SetActive(true);
		}
	}

	void HideWaitingIcon() {
		if(waitingIcon != null) {
			waitingIcon.SetActive(false);
		}
	}
}
