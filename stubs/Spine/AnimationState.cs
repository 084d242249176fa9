// Stand-in for the Spine runtime's animation tracks (Spine.AnimationState, TrackEntry) for blank skeletons: every
// animation lasts 1 s; one named "attack..." raises an event named after itself half-way through.
using System.Collections.Generic;

namespace Spine
{
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

	public class TrackEntry
	{
		public Animation animation;
		internal bool loop;
		internal float time, delay;
		internal TrackEntry next;

		// How many of the animation's events lie at or before time t.
		internal int Raised(float t)
		{
			float half = animation.duration / 2;
			if (!animation.name.StartsWith("attack") || t < half)
				return 0;
			return loop ? (int)((t - half) / animation.duration) + 1 : 1;
		}
	}

	public class AnimationState
	{
		SkeletonData data;
		List<TrackEntry> tracks = new List<TrackEntry>();
		public event EventDelegate Event;

		public AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			tracks[trackIndex] = new TrackEntry { animation = data.FindAnimation(animationName), loop = loop };
			return tracks[trackIndex];
		}

		// Queues an animation to start once the one before it has played for delay seconds (<= 0: its length + delay).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
				return SetAnimation(trackIndex, animationName, loop);
			while (last.next != null)
				last = last.next;
			last.next = new TrackEntry { animation = data.FindAnimation(animationName), loop = loop };
			last.next.delay = delay > 0 ? delay : last.animation.duration + delay;
			return last.next;
		}

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null)
					continue;
				float last = current.time;
				current.time += delta;
				for (int n = current.Raised(current.time) - current.Raised(last); n > 0 && Event != null; n--)
					Event(this, i, new Event(new EventData(current.animation.name)));
				TrackEntry next = current.next;
				if (next != null && tracks[i] == current && current.time >= next.delay)
				{
					next.time = current.time - next.delay;
					tracks[i] = next;
				}
			}
		}
	}
}
