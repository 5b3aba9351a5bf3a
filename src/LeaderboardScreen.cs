/*
 * Drives a two-level leaderboard screen. OnEnable fetches the list of boards through cloudManager,
 * or reuses it if it was loaded within the last 60 s, and builds a LeaderboardSummary row for each
 * board. Choosing a board calls ShowScores, which fetches the scores or reads them from
 * scoreCache, and ShowScoresList builds a LeaderboardScore row for each entry. The waiting icon
 * stays on during a request and is cleared by the callbacks. The back button shows only in the
 * scores view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LeaderboardScreen : MonoBehaviour
{
    public GameObject leaderboardSummary;
    public GameObject leaderboardScore;

    public GameObject leaderboardsMain;
    public GameObject scoresMain;

    public GameObject waitingIcon;

    public UIGrid leaderboardsGrid;
    public UIGrid scoresGrid;

    public UILabel title;

    public GameObject backButton;

    /// <summary>
    /// Time.time of the last successful list load. Zero means never loaded, which forces a fetch.
    /// </summary>
    float leaderboardsLoadedTime;

    Dictionary<string, object>[] leaderboards = new Dictionary<string,object>[0];
    /// <summary>
    /// Score rows per board, keyed by the board id as a string.
    /// </summary>
    Dictionary<string, Dictionary<string, object>[]> scoreCache = new Dictionary<string,Dictionary<string,object>[]>();

    Dictionary<int, GameObject> leaderboardEntries = new Dictionary<int,GameObject>();
    Dictionary<int, GameObject> scoreEntries = new Dictionary<int,GameObject>();

    void OnEnable()
    {
        leaderboardsMain.SetActive(false);
        scoresMain.SetActive(false);
        backButton.SetActive(false);
        LoadLeaderboards();
        title.text = "Leaderboards";
    }

    void LoadLeaderboards()
    {
        // If the list was loaded at t=30, opening at t=80 reuses it and opening at t=95 refetches.
        if (Time.time - leaderboardsLoadedTime > 60f || leaderboardsLoadedTime == 0)
        {
            waitingIcon.SetActive(true);
            UIController.Instance.cloudManager.GetLeaderboards(LeaderboardsLoaded);
        }
        else
        {
            ShowLeaderboards(false);
            Debug.Log("Not time to load leaderboards yet");
        }
    }

    private void LeaderboardsLoaded(CloudRequest response)
    {
        waitingIcon.SetActive(false);
        // On an error the load time isn't updated, so the next open retries. A success without
        // data records the time but doesn't show the list.
        if (!response.HadError)
        {
            leaderboardsLoadedTime = Time.time;
            if (response.HasData)
            {
                Debug.Log("Got leaderboards: " + response.Response.Count());
                leaderboards = response.Response;
                ShowLeaderboards(true);
            }
        }
        else
        {
            Debug.Log("Error loading leaderboards: " + response.Error);
        }
    }

    public void ShowLeaderboards()
    {
        ShowLeaderboards(false);
    }

    public void ShowLeaderboards(bool refresh)
    {
        title.text = "Leaderboards";
        // Only a refresh destroys and rebuilds the rows. Otherwise the existing rows are just
        // shown again.
        if (refresh)
        {
            foreach (Transform child in leaderboardsGrid.transform)
            {
                Destroy(child.gameObject);
            }

            // i is the 1-based position, and a board is added only when its ListOrder equals that
            // position. The response has to come sorted with no gaps: ListOrder values 1, 2, 4
            // show only the first two boards.
            for (int i = 1; i <= leaderboards.Count(); i++)
            {
                Dictionary<string, object> leaderboard = leaderboards[i - 1];
                if (int.Parse(leaderboard["ListOrder"].ToString()) == i)
                {
                    GameObject newLeaderboardObject = (GameObject)GameObject.Instantiate(leaderboardSummary);
                    newLeaderboardObject.transform.parent = leaderboardsGrid.transform;
                    newLeaderboardObject.transform.localScale = new Vector3(1, 1, 1);
                    newLeaderboardObject.transform.localPosition = Vector3.zero;

                    newLeaderboardObject.SetActive(true);
                    LeaderboardSummary newLeaderboard = newLeaderboardObject.GetComponent<LeaderboardSummary>();
                    newLeaderboard.Populate(leaderboard["Name"].ToString(), int.Parse(leaderboard["LeaderboardId"].ToString()), leaderboard["Ordering"].ToString(), leaderboard["ScoreField"].ToString(), leaderboard["ScoreFormat"].ToString(), this);

                }


            }
        }
        // Asks UIGrid to lay the children out again.
        leaderboardsGrid.repositionNow = true;
        leaderboardsMain.SetActive(true);
        scoresMain.SetActive(false);
        backButton.SetActive(false);
    }

    public void ShowScores(int leaderboardId, string sortOrder, string leaderboardName)
    {
        Debug.Log("Showing scores for: " + leaderboardId);
        title.text = leaderboardName;
        leaderboardsMain.SetActive(false);
        
        // The score cache uses the same 60 s window as the board list. A board that was never
        // fetched always triggers a request.
        if (Time.time - leaderboardsLoadedTime > 60f || leaderboardsLoadedTime == 0 || !scoreCache.ContainsKey(leaderboardId.ToString()))
        {
            waitingIcon.SetActive(true);
            UIController.Instance.cloudManager.GetLeaderboardScores(sortOrder, leaderboardId, HandleScoresResult);
        }
        else
        {
            // The cached path skips the waiting icon. ShowScoresList turns the icon off either
            // way.
            ShowScoresList(scoreCache[leaderboardId.ToString()]);
        }

    }

    public void ShowScoresList(Dictionary<string, object>[] scores)
    {
        foreach (Transform child in scoresGrid.transform)
        {
            Destroy(child.gameObject);
        }

        // Ranks are 1-based positions in the response, so the order of the rows sets the displayed
        // rank.
        for (int i = 1; i <= scores.Count(); i++)
        {
            Dictionary<string, object> score = scores[i - 1];
            GameObject newLeaderboardScoreObject = (GameObject)GameObject.Instantiate(leaderboardScore);
            newLeaderboardScoreObject.transform.parent = scoresGrid.transform;
            newLeaderboardScoreObject.transform.localScale = new Vector3(1, 1, 1);
            newLeaderboardScoreObject.transform.localPosition = Vector3.zero;
            newLeaderboardScoreObject.SetActive(true);
            LeaderboardScore newLeaderboardScore = newLeaderboardScoreObject.GetComponent<LeaderboardScore>();
            // Each score row needs DisplayName, TeamName and Score keys. Their values are read
            // through ToString.
            newLeaderboardScore.Populate(i, "0.000", score["DisplayName"].ToString(), score["TeamName"].ToString(), score["Score"].ToString());
        }
        scoresGrid.repositionNow = true;
        scoresMain.SetActive(true);
        backButton.SetActive(true);
        waitingIcon.SetActive(false);
    }

    public void HandleScoresResult(CloudRequest request)
    {
        // On success the list is shown and then cached. On an error the screen falls back to the
        // board list.
        if (!request.HadError)
        {
            ShowScoresList(request.Response);
            // This key must equal leaderboardId.ToString() as used in ShowScores, or cached lists
            // are never found. A refetched list replaces the cached one.
            scoreCache[request.RequestData[1].Value.ToString()] = request.Response;
        }
        else if (request.HadError)
        {
            Debug.Log("Couldn't get scores: " + request.Error);
            waitingIcon.SetActive(false);
            ShowLeaderboards(false);
        }
        else
        {
            Debug.Log("Couldn't get scores - No data");
        }
    }

}
