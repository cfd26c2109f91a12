// stand-in for the Unity engine (not Unity's code): scripts, run by EngineHost's frame step
// through their own Awake, OnEnable, Start, Update, FixedUpdate and OnDisable, with coroutines and invokes
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		private List<Routine> routines = new List<Routine>();
		private List<Repeat> repeats = new List<Repeat>();

		private class Routine
		{
			public IEnumerator body;
			public float untilTime;
			public int untilFrame;
		}

		private class Repeat
		{
			public string methodName;
			public float nextTime;
			public float rate;
		}

		public static void print(object message)
		{
			System.Console.WriteLine(message);
		}

		//runs the routine to its first yield now, the rest in later frames
		public void StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine();
			r.body = routine;
			if (Resume(r))
			{
				routines.Add(r);
			}
		}

		//stops the routines of this script made by the method of that name
		public void StopCoroutine(string methodName)
		{
			routines.RemoveAll(delegate(Routine r) { return r.body.GetType().Name.StartsWith("<" + methodName + ">"); });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Repeat repeat = new Repeat();
			repeat.methodName = methodName;
			repeat.nextTime = Time.time + time;
			repeat.rate = repeatRate;
			repeats.Add(repeat);
		}

		public void CancelInvoke(string methodName)
		{
			repeats.RemoveAll(delegate(Repeat r) { return r.methodName == methodName; });
		}

		internal void Call(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(this, null);
			}
		}

		internal override void DestroyNow()
		{
			if (awoken && !destroyed)
			{
				Call("OnDisable");
			}
			base.DestroyNow();
		}

		//invokes and coroutines that are due
		internal void RunTimers()
		{
			foreach (Repeat repeat in repeats.ToArray())
			{
				while (!destroyed && repeats.Contains(repeat) && Time.time >= repeat.nextTime)
				{
					repeat.nextTime += repeat.rate;
					Call(repeat.methodName);
				}
			}
			foreach (Routine r in routines.ToArray())
			{
				if (!destroyed && routines.Contains(r) && Time.time >= r.untilTime && EngineHost.frame >= r.untilFrame && !Resume(r))
				{
					routines.Remove(r);
				}
			}
		}

		private bool Resume(Routine r)
		{
			if (!r.body.MoveNext())
			{
				return false;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.untilTime = wait == null ? 0 : Time.time + wait.seconds;
			r.untilFrame = EngineHost.frame + 1;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class HideInInspector : System.Attribute
	{
	}
}
