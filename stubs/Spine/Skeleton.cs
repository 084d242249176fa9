// Stand-in for the Spine runtime's skeleton data (Spine.Skeleton, SkeletonData, Slot, Animation, Event, EventData)
// of blank skeletons: any named animation exists and lasts 1 s, any named slot exists.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string name;
		public float duration;

		public Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}
	}

	public class EventData
	{
		public string name;

		public EventData(string name)
		{
			this.name = name;
		}
	}

	public class Event
	{
		public EventData Data { get; private set; }

		public Event(EventData data)
		{
			Data = data;
		}
	}

	public class SkeletonData
	{
		public Animation FindAnimation(string animationName)
		{
			return new Animation(animationName, 1f);
		}
	}

	public class Slot
	{
		public float r = 1, g = 1, b = 1, a = 1;
		public string attachment;
	}

	public class Skeleton
	{
		public SkeletonData data;
		Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

		public Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		public Slot FindSlot(string slotName)
		{
			if (!slots.ContainsKey(slotName))
				slots[slotName] = new Slot();
			return slots[slotName];
		}
	}
}
