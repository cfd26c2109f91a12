using UnityEngine;

public class CameraScript : MonoBehaviour
{
	//true while the camera turns around the goat at the start of the round
	[HideInInspector]public bool startingRotation;
	
	//seconds the opening turn takes
	public float rotationTime = 3;
	private float turned;
	
	void Start()
	{
		startingRotation = true;
		turned = 0;
	}
	
	void Update()
	{
		if (!startingRotation)
		{
			return;
		}
		
		float angle = 360 * Time.deltaTime / rotationTime;
		turned += angle;
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + angle, transform.localEulerAngles.z);
		
		//one full turn
		if (turned >= 360)
		{
			startingRotation = false;
		}
	}
}
