// stand-in for the Unity engine (not Unity's code): values, settings, sound, bodies, animation,
// camera and local notifications, only the members the game calls
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	//a turn, kept as its angles
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		internal Quaternion(Vector3 eulerAngles)
		{
			this.eulerAngles = eulerAngles;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1;
		}

		public static Color Lerp(Color a, Color b, float t)
		{
			t = System.Math.Clamp(t, 0, 1);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t);
		}
	}

	public enum KeyCode
	{
		B,
		UpArrow,
		RightArrow
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}
	}

	public static class SystemInfo
	{
		//set by the host as the device would report it
		public static string operatingSystem = System.Environment.OSVersion.VersionString;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static Material skybox;
	}

	public class Material : Object
	{
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Animation : Behaviour
	{
		private string playing;

		public void Play(string animation)
		{
			playing = animation;
		}

		/// <summary>
		/// IsPlaying stays true for the last name passed to Play until another name is played,
		/// because nothing ends the animation in this stub; in Unity it turns false once the
		/// animation finishes.
		/// </summary>
		public bool IsPlaying(string name)
		{
			return playing == name;
		}
	}

	public class Camera : Behaviour
	{
		//the camera of the object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
	}

	//sound is not played here: Play only records it
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(float length)
		{
			this.length = length;
		}
	}

	public enum AudioRolloffMode
	{
		Linear
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool playOnAwake = true;
		public bool mute;
		public AudioClip clip;
		public AudioRolloffMode rolloffMode;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// In this stub isPlaying becomes true and never goes back to false; in Unity it turns
		/// false when the clip finishes playing.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class LocalNotification
	{
		public System.DateTime fireDate;
		public string alertBody;
	}

	//keeps the notifications the device would show later
	public static class NotificationServices
	{
		private static List<LocalNotification> scheduled = new List<LocalNotification>();

		public static LocalNotification[] scheduledLocalNotifications
		{
			get { return scheduled.ToArray(); }
		}

		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			scheduled.Add(notification);
			Debug.Log("notification at " + notification.fireDate + ": " + notification.alertBody);
		}
	}
}
