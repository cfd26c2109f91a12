/*
 * Launches the rocket once: Activate plays its launch clip, and from then on every physics step
 * holds its velocity straight up at speed.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour
{
	public float speed = 20;
	bool isLaunched;
	
	void FixedUpdate()
	{
		if (isLaunched)
		{
			rigidbody.velocity = new Vector3(0, speed, 0);
		}
	}
	
	public void Activate()
	{
		if (!isLaunched)
		{
			//play the animation
			animation.Play("launch");
			isLaunched = true;
		}
	}
}
