/*
 * Shows one clickable leaderboard summary. Populate stores the board's id, ordering and name, sets
 * the name label and asks cloudManager for the board's leader. PopulateLeader fills the leader
 * line from the first response row when it arrives. ShowScores hands the stored id, ordering and
 * name back to the LeaderboardScreen that created the row.
 */
using UnityEngine;

public class LeaderboardSummary : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel leaderLabel;

    string leaderboardName;
    int id;
    string ordering;
    string scoreField;
    string scoreFormat;

    LeaderboardScreen mainScreen;

    public void Populate(string name, int id, string ordering, string scoreField, string scoreFormat, LeaderboardScreen mainScreen)
    {
        this.leaderboardName = name;
        this.id = id;
        this.ordering = ordering;
        this.scoreField = scoreField;
        this.scoreFormat = scoreFormat;
        nameLabel.text = this.leaderboardName;
        this.mainScreen = mainScreen;
        UIController.Instance.cloudManager.GetLeaderboardLeader(ordering, id, PopulateLeader);
    }

    public void PopulateLeader(CloudRequest request)
    {
        if (!request.HadError && request.HasData)
        {
            // Builds a line such as "Leader: <name> (<team>)  @ <score>". The team part is added
            // only when the team name is non-empty, and the score is rounded as in
            // LeaderboardScore.
            string leaderboardLeader = "Leader: " + request.Response[0]["DisplayName"].ToString();
            if (request.Response[0]["TeamName"].ToString() != string.Empty)
            {
                leaderboardLeader += " (" + request.Response[0]["TeamName"].ToString() + ") ";
            }
            float scoreFloat = 0f;
            string score = request.Response[0]["Score"].ToString();
            if (float.TryParse(score, out scoreFloat))
            {
                score = Utility.Round(scoreFloat, 3).ToString();
            }

            leaderboardLeader += " @ " + score;
            leaderLabel.text = leaderboardLeader;
        }
        else
        {
            // On an error or an empty response, the leader line is cleared.
            leaderLabel.text = string.Empty;
        }
    }

    public void ShowScores()
    {
        mainScreen.ShowScores(id, ordering, leaderboardName);
    }


}
