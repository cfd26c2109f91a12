// stand-in for the ad plug-ins, Leadbolt and Chartboost (not their code): a scene holds it, and it logs the ad asked for
public class AdManager : UnityEngine.MonoBehaviour
{
	private static AdManager sharedInstance;

	void Awake()
	{
		if (sharedInstance == null)
		{
			sharedInstance = this;
		}
	}

	public static AdManager SharedController()
	{
		return sharedInstance;
	}

	public void ShowLeadbolt()
	{
		UnityEngine.Debug.Log("AdManager: Leadbolt ad asked for");
	}

	public void ShowChartboost()
	{
		UnityEngine.Debug.Log("AdManager: Chartboost video asked for");
	}
}
