// Stands in for Unity's engine (UnityEngine): a scene object holding components, with its own
// active flag, tag and layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		// A prefab asset: outside the scene, no script of it runs.
		internal bool isAsset;
		// Came from a scene or a prefab placeholder: see Placeholders.
		internal bool lenient;
		readonly Transform myTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			lenient = StandInEngine.BuildingScene;
			myTransform = new Transform();
			myTransform.Attach(this);
			components.Add(myTransform);
			if (!asset) StandInEngine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return myTransform; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { return !isAsset && !destroyed && activeFlag && (myTransform.parent == null || myTransform.parent.gameObject.activeInHierarchy); }
		}

		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			List<GameObject> before = myTransform.Hierarchy().Where(g => g.activeInHierarchy).ToList();
			activeFlag = value;
			StandInEngine.ActiveChanged(before, myTransform.Hierarchy().Where(g => g.activeInHierarchy).ToList());
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			StandInEngine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return Placeholders.MissingComponent(this, type);
		}

		public T[] GetComponents<T>() where T : class
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			return myTransform.Hierarchy().Where(g => includeInactive || g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!StandInEngine.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in myTransform.Hierarchy().ToList())
				any |= StandInEngine.Deliver(g, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in StandInEngine.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
				{
					Transform t = parts.Length > 1 ? root.transform.FindStrict(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return StandInEngine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return StandInEngine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return StandInEngine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
