// stand-in for the in-app store plug-in, billing (not its code): nothing is ever paid here, so every purchase fails;
// only a test's own call of KTPurchaseSuccessful stands for a paid one
public class KTInApp
{
	private static KTInApp sharedInstance;

	public System.Action<string> KTPurchaseSuccessful;
	public System.Action<string> KTPurchaseFailed;
	public System.Action<string> KTRestorePurchaseSuccessful;
	public System.Action<string> KTRestorePurchaseFailed;

	public static KTInApp SharedController()
	{
		if (sharedInstance == null)
		{
			sharedInstance = new KTInApp();
		}
		return sharedInstance;
	}

	//the two options are not used here
	public void InitializeInApps(string[] productIds, string[] names, bool firstOption, bool secondOption)
	{
		UnityEngine.Debug.Log("KTInApp: store set up for " + string.Join(", ", productIds));
	}

	public void Purchase(string productId)
	{
		if (KTPurchaseFailed != null)
		{
			KTPurchaseFailed("not paid: " + productId);
		}
	}
}
