/*
 * Plays one-shot sounds through the first instance to wake, which SharedController returns. Each
 * call adds a fresh AudioSource for its clip and removes it after the clip's length, so several
 * sounds can play at the same time.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	//static shared instance
	private static SoundManager sharedInstance;
	
	public AudioClip cheerClip;
	public AudioClip gameOverClip;
	public AudioClip timeIncrementClip;
	
	void Awake()
	{
		if (sharedInstance == null)
		{
			sharedInstance = this;
		}
	}
	
	public static SoundManager SharedController()
	{
		return sharedInstance;
	}
	
	public void PlayCheerSound()
	{
		PlaySound(cheerClip);
	}
	
	public void PlayGameOverSound()
	{
		PlaySound(gameOverClip);
	}
	
	public void PlayTimeIncrementSound()
	{
		PlaySound(timeIncrementClip);
	}
	
	void PlaySound(AudioClip clip)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		
		source.volume = 1;
		source.playOnAwake = false;
		source.clip = clip;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.Play();
		Destroy(source, clip.length);
	}
}
