/*
 * Drives the goat through one state at a time. Each action sets State and plays the matching clip
 * through SetState, and most also set the rigidbody's velocity. Explode throws the goat up and
 * starts ComeDown, which drops it after one second and makes it idle after another, unless
 * CreateRagdoll has set hasDied in between. The first instance to wake becomes the one that
 * SharedController returns.
 */
using UnityEngine;
using System.Collections;

public class GoatController : MonoBehaviour
{
	public enum GoatState
	{
		kGoatStateIdle,
		kGoatStateWalking,
		kGoatStateRunning,
		kGoatStateJumping,
		kGoatStateAttacking,
		kGoatStateBreathingFire,
		kGoatStateExploding,
		kGoatStateExplodingDown,
		kGoatStateDying,
		kGoatStateDeath
	}
	
	//static shared instance
	private static GoatController sharedInstance;
	
	[HideInInspector]public GoatState State;
	[HideInInspector]public bool hasDied;
	[HideInInspector]public bool isElevating;
	
	//effects around the goat
	public GameObject rainEffect;
	public GameObject fireRainEffect;
	
	//speeds
	public float walkSpeed = 5;
	public float runSpeed = 10;
	public float jumpSpeed = 8;
	public float explosionSpeed = 15;
	
	void Awake()
	{
		// A second GoatController does not replace the first as the shared one.
		if (sharedInstance == null)
		{
			sharedInstance = this;
		}
	}
	
	public static GoatController SharedController()
	{
		return sharedInstance;
	}
	
	public void Walk(Vector2 value)
	{
		SetState(GoatState.kGoatStateWalking, "walk");
		// Speed follows the stick's y value. A y of 0.8 with walkSpeed 5 gives 4 units a second
		// along the goat's facing, and a negative y moves it backwards.
		rigidbody.velocity = transform.forward * (value.y * walkSpeed);
	}
	
	public void Run(Vector2 value)
	{
		SetState(GoatState.kGoatStateRunning, "run");
		rigidbody.velocity = transform.forward * (value.y * runSpeed);
	}
	
	public void Jump()
	{
		SetState(GoatState.kGoatStateJumping, "jump");
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpSpeed, rigidbody.velocity.z);
	}
	
	//the higher jump
	public void Jump2()
	{
		SetState(GoatState.kGoatStateJumping, "jump2");
		// Keeps the horizontal velocity and sets the rise to 1.5 times jumpSpeed, which is 12 with
		// the default of 8.
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpSpeed * 1.5f, rigidbody.velocity.z);
	}
	
	public void Attack()
	{
		SetState(GoatState.kGoatStateAttacking, "attack");
	}
	
	public void BreathFire()
	{
		SetState(GoatState.kGoatStateBreathingFire, "fire");
	}
	
	public void BecomeIdle()
	{
		SetState(GoatState.kGoatStateIdle, "idle");
		rigidbody.velocity = Vector3.zero;
	}
	
	//thrown up by a bomb, then it comes down and stands again
	public void Explode()
	{
		SetState(GoatState.kGoatStateExploding, "explode");
		rigidbody.velocity = new Vector3(0, explosionSpeed, 0);
		
		StopCoroutine("ComeDown");
		StartCoroutine(ComeDown());
	}
	
	IEnumerator ComeDown()
	{
		yield return new WaitForSeconds(1);
		
		// hasDied is checked after each wait, so a death during the fall is not undone by the fall
		// step or the idle step.
		if (!hasDied)
		{
			SetState(GoatState.kGoatStateExplodingDown, "fall");
			rigidbody.velocity = new Vector3(0, -explosionSpeed, 0);
		}
		
		yield return new WaitForSeconds(1);
		
		if (!hasDied)
		{
			BecomeIdle();
		}
	}
	
	//end of the goat's life
	public void CreateRagdoll()
	{
		hasDied = true;
		SetState(GoatState.kGoatStateDeath, "death");
		rigidbody.velocity = Vector3.zero;
	}
	
	void SetState(GoatState state, string clip)
	{
		State = state;
		animation.Play(clip);
	}
}
