using UnityEngine;

/// <summary>
/// The account part of the Settings screen: log in to a racer, or create one. The password goes
/// to the cloud, and is stored, only as its hash (GameState.PasswordHash).
/// </summary>
public class AccountScreen : MonoBehaviour {
	
	public UILabel email, racerName, password, teamName;
	
	public void LogIn() {
		CloudManager.Instance.CheckLogin(email.text, racerName.text, Utility.MD5(password.text), LoggedIn);
	}
	
	public void CreateAccount() {
		CloudManager.Instance.CreateNewRacer(email.text, racerName.text, Utility.MD5(password.text), teamName.text, LoggedIn);
	}
	
	/// <summary>
	/// An error reply is shown and nothing is stored. Otherwise the racer is stored as logged in,
	/// this installation is registered, and the balances and friends are refreshed.
	/// </summary>
	void LoggedIn(CloudRequest result) {
		if (!result.HasData || result.HadError) {
			UIController.Instance.PopMessage(result.Error, true);
			return;
		}
		
		GameState.PlayerId = int.Parse(result.Response[0]["PlayerId"].ToString());
		GameState.PasswordHash = Utility.MD5(password.text);
		GameState.RacerName = result.Response[0]["DisplayName"].ToString();
		GameState.TeamName = result.Response[0]["TeamName"].ToString();
		CloudManager.Instance.SubmitInstallationId(GameState.PlayerId, GameState.InstallationId);
		UIController.Instance.RefreshBalances();
		FriendsListScreen.Instance.LoadFriends();
	}
}
