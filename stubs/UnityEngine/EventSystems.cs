// Stand-in for the Unity engine's UnityEngine.EventSystems: the event system and pointer clicks.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem currentSystem;
		// No scene here holds an EventSystem, so a plain one answers when none was set.
		public static EventSystem current
		{
			get { return currentSystem ?? (currentSystem = new EventSystem()); }
			set { currentSystem = value; }
		}
	}

	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);

		// Calls the function on every component of the target that handles T (behaviours only when enabled and active).
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null)
				return false;
			List<T> handlers = new List<T>();
			foreach (Component c in target.transform.GetComponents<Component>())
				if (c is T h && (!(c is Behaviour b) || b.enabled && b.gameObject.activeInHierarchy))
					handlers.Add(h);
			foreach (T h in handlers)
				functor(h, eventData);
			return handlers.Count > 0;
		}
	}
}
