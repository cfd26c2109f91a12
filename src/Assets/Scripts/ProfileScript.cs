/*
 * Sets three labels, each prefixed "Rank: ", from the shared KTGameCenter's high-score,
 * total-score and kills ranks whenever UpdateRanks is called.
 */
using UnityEngine;

public class ProfileScript : MonoBehaviour
{
	public UILabel highScoreRankLabel;
	public UILabel totalScoreRankLabel;
	public UILabel killsRankLabel;
	
	public void UpdateRanks()
	{
		highScoreRankLabel.text = "Rank: " + KTGameCenter.SharedCenter().highScoreRank;
		totalScoreRankLabel.text = "Rank: " + KTGameCenter.SharedCenter().totalScoreRank;
		killsRankLabel.text = "Rank: " + KTGameCenter.SharedCenter().killingsRank;
	}
}
