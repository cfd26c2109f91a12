/*
 * Fills the menu's two labels once, when the script starts: the energy count from Controller and
 * the high-score rank from KTGameCenter.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
	public UILabel energyLabel;
	public UILabel rankLabel;
	
	void Start()
	{
		UpdateEnergy();
		UpdateRank();
	}
	
	public void UpdateEnergy()
	{
		energyLabel.text = Controller.SharedController().GetEnergyCount().ToString();
	}
	
	public void UpdateRank()
	{
		rankLabel.text = "Rank: " + KTGameCenter.SharedCenter().highScoreRank;
	}
}
