/*
 * A message window whose text and OK action depend on its type. Its only type, kVideoAd, asks
 * about a video, and confirming calls ShowChartboost on the shared AdManager before the window
 * destroys itself.
 */
using UnityEngine;

public class Window : MonoBehaviour
{
	public enum WindowType
	{
		kVideoAd
	}
	
	public UILabel messageLabel;
	private WindowType windowType;
	
	public void Init(WindowType type)
	{
		windowType = type;
		
		if (type == WindowType.kVideoAd)
		{
			messageLabel.text = "Watch a short video?";
		}
	}
	
	//ok button, its click is sent here by message
	void OnOkButton()
	{
		if (windowType == WindowType.kVideoAd)
		{
			AdManager.SharedController().ShowChartboost();
		}
		
		Destroy(gameObject);
	}
}
