/*
 * Once Activate is called, plays the run animation and then sets velocity to 10 units per second
 * forward each physics step.
 */
using UnityEngine;

public class Gastaroid : MonoBehaviour {
	
	bool shouldMove;
	// Use this for initialization
	void Start ()
	{
		shouldMove = false;
	}
	
	void FixedUpdate()
	{
		if (shouldMove)
		{
			rigidbody.velocity = transform.forward * 10;
		}
	}
	
	public void Activate()
	{
		if (!shouldMove)
		{
			//play the animation
			animation.Play("run");
			shouldMove = true;
		}
	}
}
