// Stand-in for the Unity engine's GameObject: components, active state and the messages it brings, GameObject.Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool inScene;   // false for the templates Resources.Load makes: outside the scene, no messages
		internal bool blank;     // from missing art: FindChild and GetComponent<T> make what is missing
		internal bool fresh;     // made by the public constructor and not yet parented
		internal bool keep;      // DontDestroyOnLoad

		public Transform transform { get; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
			fresh = true;
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transform = new RectTransform();
			Attach(transform, false);
			if (inScene)
				Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && active && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			RefreshTree();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in require.types)
					if (needed != null && Find(needed) == null)
						AddComponent(needed);
			return Attach((Component)Activator.CreateInstance(componentType, true), true);
		}

		internal Component Attach(Component c, bool refresh)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && inScene)
			{
				Engine.behaviours.Add(mb);
				if (refresh)
					mb.Refresh();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		// A blank object answers a concrete component it lacks with a new blank one.
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			if (c == null && blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				c = AddComponent(type);
			return c;
		}

		internal Component Find(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(all, includeInactive);
			return all.SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		internal void Collect(List<GameObject> all, bool includeInactive = true)
		{
			all.Add(this);
			foreach (Transform child in transform.children)
				if (includeInactive || child.gameObject.active)
					child.gameObject.Collect(all, includeInactive);
		}

		// Sends Awake/OnEnable/OnDisable to the behaviours whose state changed under this object; starts particles and sound that play on awake.
		internal void RefreshTree()
		{
			foreach (Component c in components.ToArray())
				c.Refresh();
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active)
					child.gameObject.RefreshTree();
		}

		// An active object by name, or by a path of names ("a/b").
		public static GameObject Find(string name)
		{
			string[] names = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.name == names[0] && go.activeInHierarchy)
				{
					Transform t = go.transform.Walk(names.Skip(1), false);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
			return null;
		}
	}
}
