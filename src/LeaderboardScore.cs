/*
 * Fills one leaderboard row. Populate stores the values and clears all four place markers. It
 * rounds numeric scores to three places with Utility.Round, fills the labels, and then turns on at
 * most one marker chosen by rank.
 */
using UnityEngine;

public class LeaderboardScore : MonoBehaviour {
	public UILabel racerNameLabel;
    public UILabel scoreLabel;
    public UILabel rankLabel;
    public UILabel teamNameLabel;

    public GameObject firstPlace, secondPlace, thirdPlace, defaultPlace;

    int rank;
    string scoreFormat;
    string racerName;
    string score;
    string teamName;
	
	public void Populate(int rank, string scoreFormat, string racerName, string teamName, string score)
    {
        this.rank = rank;
        this.scoreFormat = scoreFormat;
        this.racerName = racerName;
        this.score = score;
        this.teamName = teamName;

        firstPlace.SetActive(false);
        secondPlace.SetActive(false);
        thirdPlace.SetActive(false);
        defaultPlace.SetActive(false);

        float scoreFloat = 0f;
        // A score that doesn't parse as a float is shown exactly as given.
        if (float.TryParse(score, out scoreFloat))
        {
            score = Utility.Round(scoreFloat,3).ToString();
        }

        racerNameLabel.text = racerName;
        scoreLabel.text = score;
        // A rank of 5 is shown as "5)".
        rankLabel.text = rank.ToString() + ")";
        // A null or empty team name displays "None".
        if (teamName != null && teamName != string.Empty)
        {
            teamNameLabel.text = teamName;
        }
        else
        {
            teamNameLabel.text = "None";
        }
        // Ranks 1 to 3 get their own marker and other ranks up to 10 get the default marker. Ranks
        // above 10 show none.
        if (rank == 1)
        {
            firstPlace.SetActive(true);
        }
        else if (rank == 2)
        {
            secondPlace.SetActive(true);
        }
        else if (rank == 3)
        {
            thirdPlace.SetActive(true);
        }
        else if (rank <= 10)
        {
            defaultPlace.SetActive(true);
        }
    }
}
