// Stand-in for the Unity engine's UnityEngine.Object: names, Instantiate, Destroy, DontDestroyOnLoad and the engine's null for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of every scene object. A destroyed instance compares equal to null and tests false.
	/// Destroy queues an object, and Engine.Frame removes it at the end of the frame through
	/// DestroyNow. Instantiate copies a whole hierarchy and points any reference into it at the
	/// matching copy.
	/// </summary>
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : objectName; }
			set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// As the engine: a destroyed object equals null and tests false.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed, yNull = (object)y == null || y.destroyed;
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.destroyed;
		}

		/// <summary>
		/// This is plain reference equality, so a destroyed object never Equals null here, while
		/// Unity's Equals treats a destroyed object as equal to null, as the == operator above
		/// does.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		// The object goes at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj && !Engine.pendingDestroy.Contains(obj))
				Engine.pendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.keep = true;
		}

		internal static void DestroyNow(Object obj)
		{
			// A Transform is quietly left alone here, whereas Unity refuses to destroy a Transform
			// and logs an error.
			if (obj.destroyed || obj is Transform)
				return;
			GameObject go = obj as GameObject;
			List<GameObject> all = new List<GameObject>();
			if (go != null)
				go.Collect(all);
			List<Component> parts = new List<Component>();
			foreach (GameObject g in all)
				parts.AddRange(g.components);
			if (go == null && obj is Component single)
				parts.Add(single);
			foreach (Component c in parts)
				if (c is MonoBehaviour mb && mb.on)
				{
					mb.on = false;
					mb.Send("OnDisable");
				}
			foreach (Component c in parts)
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.awoken)
						mb.Send("OnDestroy");
				}
				c.destroyed = true;
				c.go?.components.Remove(c);
			}
			foreach (GameObject g in all)
				g.destroyed = true;
			go?.transform.parent?.children.Remove(go.transform);
			obj.destroyed = true;
			Engine.objects.RemoveAll(o => o.destroyed);
			Engine.behaviours.RemoveAll(b => b.destroyed);
		}

		// Clones a whole hierarchy with its components, as the engine: references into the hierarchy point to the clones.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			root.RefreshTree();
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, true) { active = source.active, blank = source.blank };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true), false);
			foreach (Transform child in source.transform.children)
				go.transform.Link(CopyTree(child.gameObject, map).transform);
			return go;
		}

		// The engine copies serialized fields: all state of its own components, the public serializable fields of scripts.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b)
				((Behaviour)to).enabledState = b.enabledState;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				// Script fields are copied only when public, while Unity also copies non-public
				// fields marked SerializeField, which a clone made here does not take over.
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (engineType || f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType))
						f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t);
		}

		// A serializable class of the game's or one of the engine's own: copied by value.
		static bool Plain(Type t)
		{
			return !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
				return value is Delegate ? null : value;   // the engine keeps no delegates (runtime listeners)
			if (value is Object o)
				return map.TryGetValue(o, out Object clone) ? clone : o;
			Type t = value.GetType();
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					if (!(item is Delegate))
						copy.Add(CloneValue(item, map, depth));
				return copy;
			}
			if (depth >= 7 || !Plain(t))
				return value;
			object fresh = RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(fresh, CloneValue(f.GetValue(value), map, depth + 1));
			return fresh;
		}
	}
}
