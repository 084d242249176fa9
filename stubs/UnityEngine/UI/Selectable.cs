// Stand-in for the Unity engine's UI controls (Selectable, Button, Slider, InputField): they hold their state.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public bool IsInteractable() { return interactable && enabled && gameObject.activeInHierarchy; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>
		/// The event data is ignored, so a click with any mouse button invokes onClick, unlike
		/// Unity's Button, which reacts only to the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable())
				onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		float min, max = 1f, current;
		public float minValue { get { return min; } set { min = value; this.value = current; } }
		public float maxValue { get { return max; } set { max = value; this.value = current; } }
		public virtual float value { get { return current; } set { current = Mathf.Clamp(value, min, max); } }
	}

	public class InputField : Selectable
	{
		string value = "";
		public string text { get { return value; } set { this.value = value ?? ""; } }
		public bool isFocused { get; private set; }
		public void ActivateInputField()
		{
			if (IsInteractable())
				isFocused = true;
		}
		protected virtual void OnDisable() { isFocused = false; }
	}
}
