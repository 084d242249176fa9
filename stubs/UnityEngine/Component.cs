// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: messages found by name, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }

		// the engine's old shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// The engine's own reaction to its object's active (and enabled) state changing: see MonoBehaviour, ParticleSystem, AudioSource.
		internal virtual void Refresh() { }

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledState = true;

		public bool enabled
		{
			get { return enabledState; }
			set
			{
				if (enabledState == value)
					return;
				enabledState = value;
				Refresh();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, started, on;   // on: OnEnable sent (active and enabled)

		// Awake when first active, then OnEnable/OnDisable as "active and enabled" changes; deactivation stops coroutines.
		internal override void Refresh()
		{
			if (destroyed)
				return;
			if (!awoken && gameObject.activeInHierarchy)
			{
				awoken = true;
				Send("Awake");
			}
			bool live = !destroyed && gameObject.activeInHierarchy;
			if (live && enabled && !on)
			{
				on = true;
				Send("OnEnable");
			}
			else if (!(live && enabled) && on)
			{
				on = false;
				Send("OnDisable");
			}
			if (!live)
				StopAllCoroutines();
		}

		// Calls a message method of any access declared by the script; an exception is logged, as the engine does.
		internal void Send(string message)
		{
			Type type = GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				messages[(type, message)] = m;
			}
			if (m == null)
				return;
			try
			{
				if (m.ReturnType == typeof(IEnumerator))
					StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
				else
					((Action)m.CreateDelegate(typeof(Action), this))();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(methodName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null)
					return StartCoroutine((IEnumerator)m.Invoke(this, null));
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		// Stops the coroutine started with this very enumerator.
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.coroutines.Where(c => ReferenceEquals(c.owner, this) && c.routine == routine).ToArray())
				c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines.Where(c => ReferenceEquals(c.owner, this)).ToArray())
				c.Stop();
		}
	}
}
