// Stand-in for the Unity engine's Transform: the hierarchy (paths, children, parents) and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// As the engine's enumerator: by index over the children as they are at each step.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentTransform)
				return;
			for (Transform p = parent; p != null; p = p.parentTransform)
				if (p == this)
					return;
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = null;
			if (parent != null)
			{
				// what is made under a blank object is blank too
				if (gameObject.fresh && parent.gameObject.blank)
					gameObject.blank = true;
				parent.Link(this);
			}
			gameObject.fresh = false;
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
			}
			gameObject.RefreshTree();
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
				child.SetParent(null);
		}

		internal void Link(Transform child)
		{
			child.parentTransform = this;
			children.Add(child);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// A child by name or "a/b" path (inactive ones too); a blank object makes what it lacks.
		public Transform Find(string name)
		{
			// Unity's Find returns null for a missing child; this stub does so only under an
			// object that is not blank.
			return Walk(name.Split('/'), gameObject.blank);
		}

		internal Transform Walk(IEnumerable<string> names, bool make)
		{
			Transform t = this;
			foreach (string n in names)
			{
				Transform next = t.children.Find(c => c.name == n);
				if (next == null)
				{
					if (!make)
						return null;
					next = new GameObject(n, t.gameObject.inScene) { blank = true }.transform;
					t.Link(next);
				}
				t = next;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	// Every object carries a RectTransform here, so UI references (ScrollRect.content) resolve on any object.
	public sealed class RectTransform : Transform
	{
	}
}
