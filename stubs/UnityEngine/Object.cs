// stand-in for the Unity engine (not Unity's code): objects, game objects, components and transforms,
// with just enough behaviour for the game's scripts to run outside Unity
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		//a destroyed object equals null and converts to false, as in Unity
		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.destroyed;
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		/// <summary>
		/// In this stub the object is destroyed at once, whereas Unity only marks it and destroys
		/// it after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj)
			{
				obj.DestroyNow();
			}
		}

		public static void Destroy(Object obj, float t)
		{
			EngineHost.DestroyLater(obj, t);
		}

		/// <summary>
		/// The stub casts the target to GameObject, so passing a component throws here, while Unity
		/// also accepts a component and keeps its object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree((GameObject)original, null, copies);
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, copies);
				}
			}
			EngineHost.Awaken(copy);
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		//all the objects of a type in the scene, inactive ones too when asked
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in EngineHost.live)
			{
				if (!includeInactive && !go.activeInHierarchy)
				{
					continue;
				}
				if (go is T)
				{
					found.Add(go as T);
				}
				foreach (Component component in go.components)
				{
					if (component is T)
					{
						found.Add(component as T);
					}
				}
			}
			return found.ToArray();
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			copy.transform.localScale = source.transform.localScale;
			copies[source] = copy;
			copies[source.transform] = copy.transform;

			for (int i = 1; i < source.components.Count; i++)
			{
				Component component = (Component)System.Activator.CreateInstance(source.components[i].GetType(), true);
				copy.Attach(component);
				copies[source.components[i]] = component;
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		//copies the script's own fields; references to parts of the original point at the copy's parts
		private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
		{
			// Copies every field, private ones included, while Unity's Instantiate copies only
			// serialized fields.
			for (System.Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(source);
					Object part = value as Object;
					if (!ReferenceEquals(part, null) && copies.ContainsKey(part))
					{
						value = copies[part];
					}
					field.SetValue(copy, value);
				}
			}
		}
	}

	public sealed class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		internal bool active = true;
		internal bool keep;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			EngineHost.live.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			EngineHost.Awaken(this);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return (T)component;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)System.Activator.CreateInstance(typeof(T));
			Attach(component);
			EngineHost.Awaken(this);
			return component;
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
		}

		/// <summary>
		/// Compares the whole name, while Unity's Find reads a name containing slashes as a path
		/// through child objects.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.live)
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.live)
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		//calls the method of that name on each script of the object, with the value when it takes one
		public void SendMessage(string methodName, object value)
		{
			// Calls the method on every kind of component and does nothing when no component has
			// it. Unity calls only MonoBehaviours and, by default, logs an error when there is no
			// receiver.
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
				{
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
		}

		internal override void DestroyNow()
		{
			destroyed = true;
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			foreach (Component component in components.ToArray())
			{
				component.DestroyNow();
			}
			transform.SetParent(null);
			EngineHost.live.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		internal override void DestroyNow()
		{
			destroyed = true;
			if (!(this is Transform))
			{
				owner.components.Remove(this);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	//positions and turns about y, plain arithmetic
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get
			{
				if (parentTransform == null)
				{
					return localPosition;
				}
				// Ignores the parent's scale and its turns about x and z, unlike Unity's
				// Transform.
				return parentTransform.position + TurnY(localPosition, parentTransform.eulerAngles.y);
			}
			set
			{
				if (parentTransform == null)
				{
					localPosition = value;
				}
				else
				{
					localPosition = TurnY(value - parentTransform.position, -parentTransform.eulerAngles.y);
				}
			}
		}

		public Vector3 eulerAngles
		{
			get
			{
				if (parentTransform == null)
				{
					return localEulerAngles;
				}
				return parentTransform.eulerAngles + localEulerAngles;
			}
			set
			{
				localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles;
			}
		}

		public Quaternion rotation
		{
			get { return new Quaternion(eulerAngles); }
			set { eulerAngles = value.eulerAngles; }
		}

		public Vector3 forward
		{
			get { return TurnY(new Vector3(0, 0, 1), eulerAngles.y); }
		}

		//setting the parent keeps the world position and turn
		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
			{
				if (child.gameObject.name == name)
				{
					return child;
				}
			}
			return null;
		}

		internal void SetParent(Transform value)
		{
			Vector3 worldPosition = position;
			Vector3 worldAngles = eulerAngles;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = value;
			if (value != null)
			{
				value.children.Add(this);
			}
			position = worldPosition;
			eulerAngles = worldAngles;
		}

		private static Vector3 TurnY(Vector3 v, float degrees)
		{
			double angle = degrees * System.Math.PI / 180;
			float sin = (float)System.Math.Sin(angle);
			float cos = (float)System.Math.Cos(angle);
			return new Vector3(v.x * cos + v.z * sin, v.y, v.z * cos - v.x * sin);
		}
	}
}
