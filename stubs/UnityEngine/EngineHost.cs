// stand-in for the Unity engine (not Unity's code): the scene's objects, scene loading, prefabs,
// time, keys and stored preferences; EngineHost is the host program's side and no Unity member
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> live = new List<GameObject>();
		internal static int frame;
		private static int building;
		private static Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		private static Dictionary<string, System.Func<GameObject>> prefabs = new Dictionary<string, System.Func<GameObject>>();
		private static Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>();
		private static Dictionary<Object, float> toDestroy = new Dictionary<Object, float>();

		//scenes are built by the host, not written
		public static void RegisterScene(string name, System.Action build)
		{
			scenes[name] = build;
		}

		//the prefab that Resources.Load gives for that name
		public static void RegisterPrefab(string name, System.Func<GameObject> build)
		{
			prefabs[name] = build;
		}

		//takes the object out of the scene: an asset that Instantiate copies
		public static GameObject Prefab(GameObject go)
		{
			live.Remove(go);
			foreach (Transform child in go.transform.children)
			{
				Prefab(child.gameObject);
			}
			return go;
		}

		//one frame: time moves on, the keys are down, the scripts run, then their invokes and coroutines
		public static void Step(float deltaTime, params KeyCode[] keys)
		{
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.keys = new List<KeyCode>(keys);

			List<MonoBehaviour> scripts = new List<MonoBehaviour>(Object.FindObjectsOfType<MonoBehaviour>(false));
			foreach (MonoBehaviour script in scripts)
			{
				if (Runs(script) && !script.started)
				{
					script.started = true;
					script.Call("Start");
				}
			}
			foreach (MonoBehaviour script in scripts)
			{
				if (Runs(script))
				{
					script.Call("FixedUpdate");
				}
			}
			foreach (MonoBehaviour script in scripts)
			{
				if (Runs(script))
				{
					script.Call("Update");
				}
			}
			foreach (MonoBehaviour script in scripts)
			{
				if (!script.destroyed)
				{
					script.RunTimers();
				}
			}
			foreach (KeyValuePair<Object, float> pair in new List<KeyValuePair<Object, float>>(toDestroy))
			{
				if (Time.time >= pair.Value)
				{
					toDestroy.Remove(pair.Key);
					Object.Destroy(pair.Key);
				}
			}
			Input.keys.Clear();
		}

		private static bool Runs(MonoBehaviour script)
		{
			return !script.destroyed && script.awoken && script.enabled && script.gameObject.activeInHierarchy;
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			toDestroy[obj] = Time.time + delay;
		}

		//Awake then OnEnable for the scripts of an active object that have not woken yet
		internal static void Awaken(GameObject go)
		{
			if (building > 0 || !go.activeInHierarchy || go.destroyed || !live.Contains(go))
			{
				return;
			}
			foreach (Component component in go.components.ToArray())
			{
				MonoBehaviour script = component as MonoBehaviour;
				if (script != null && !script.awoken)
				{
					script.awoken = true;
					script.Call("Awake");
					if (!script.destroyed)
					{
						script.Call("OnEnable");
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Awaken(child.gameObject);
			}
		}

		//the objects of the last scene go, but for those kept on load
		internal static void LoadScene(string name)
		{
			foreach (GameObject go in live.ToArray())
			{
				if (!go.destroyed && !go.transform.root.gameObject.keep)
				{
					Object.Destroy(go);
				}
			}
			Application.loadedLevelName = name;
			building++;
			scenes[name]();
			building--;
			foreach (GameObject go in live.ToArray())
			{
				if (go.transform.parent == null)
				{
					Awaken(go);
				}
			}
		}

		internal static GameObject LoadPrefab(string name)
		{
			GameObject prefab = null;
			if (!loadedPrefabs.TryGetValue(name, out prefab) && prefabs.ContainsKey(name))
			{
				building++;
				prefab = Prefab(prefabs[name]());
				building--;
				loadedPrefabs[name] = prefab;
			}
			return prefab;
		}
	}

	public static class Application
	{
		//set by the host
		public static RuntimePlatform platform;
		public static string loadedLevelName = string.Empty;

		public static void LoadLevel(string name)
		{
			EngineHost.LoadScene(name);
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return EngineHost.LoadPrefab(path);
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	public static class Time
	{
		public static float deltaTime;
		internal static float time;
	}

	public static class Input
	{
		internal static List<KeyCode> keys = new List<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key);
		}
	}

	//kept in memory only
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static int GetInt(string key)
		{
			object value;
			if (values.TryGetValue(key, out value) && value is int)
			{
				return (int)value;
			}
			return 0;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			if (values.TryGetValue(key, out value) && value is string)
			{
				return (string)value;
			}
			return string.Empty;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void Save()
		{
		}

		public static void DeleteAll()
		{
			values.Clear();
		}
	}
}
