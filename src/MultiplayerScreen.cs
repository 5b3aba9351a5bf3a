using UnityEngine;

/// <summary>
/// The Multiplayer screen. MultiplayerManager asks it to reload the open races when the lobby is
/// joined or a join fails; the lobby list is rebuilt while it is showing a track.
/// </summary>
public class MultiplayerScreen : MonoBehaviour
{
	public static MultiplayerScreen Instance;

	public Lobby lobby;

	void Awake()
	{
		Instance = this;
	}

	public void LoadRaces()
	{
		if (lobby != null && lobby.gameObject.activeInHierarchy && lobby.track != null)
		{
			lobby.Refresh();
		}
	}
}
