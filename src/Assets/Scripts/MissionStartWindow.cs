using UnityEngine;

public class MissionStartWindow : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel messageLabel;
	
	//start button, its click is sent here by message
	void OnStartButton()
	{
		gameObject.SetActive(false);
		
		//the mission's timer and controls start once the loading label is hidden
		GameController.SharedController().loadingLabel.gameObject.SetActive(false);
	}
}
