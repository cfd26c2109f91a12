using UnityEngine;

public class GoatBombScript : MonoBehaviour
{
	//seconds before the bomb goes off
	public int countdown = 3;
	private int count;
	
	public void Set()
	{
		count = countdown;
	}
	
	//invoked every second by GameController
	void StartCount()
	{
		count --;
		
		if (count == 0)
		{
			CancelInvoke("StartCount");
			
			GameController.SharedController().PlayExplosion(gameObject);
			GameController.SharedController().TogglePlaceBomb();
		}
	}
}
