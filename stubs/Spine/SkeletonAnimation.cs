// Stand-in for spine-unity's components (SkeletonRenderer, SkeletonAnimation, SkeletonExtensions.SetColor) for blank
// skeletons: the skeleton and its tracks are built on first use or by Reset, and Update plays the tracks.
using UnityEngine;
using Spine;

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonRenderer : MonoBehaviour
{
	public string initialSkinName;
	protected Skeleton built;

	public Skeleton skeleton
	{
		get
		{
			if (built == null)
				Reset();
			return built;
		}
	}

	public virtual void Reset()
	{
		built = new Skeleton(new SkeletonData());
	}
}

public class SkeletonAnimation : SkeletonRenderer
{
	public float timeScale = 1;
	// The animation the skeleton starts with on track 0, looping.
	public string AnimationName = "idle";
	Spine.AnimationState tracks;

	public Spine.AnimationState state
	{
		get
		{
			if (tracks == null)
				StartTracks();
			return tracks;
		}
	}

	public override void Reset()
	{
		base.Reset();
		StartTracks();
	}

	void StartTracks()
	{
		tracks = new Spine.AnimationState(skeleton.data);
		if (!string.IsNullOrEmpty(AnimationName))
			tracks.SetAnimation(0, AnimationName, true);
	}

	void Update()
	{
		state.Update(Time.deltaTime * timeScale);
	}
}

public static class SkeletonExtensions
{
	public static void SetColor(this Slot slot, Color color)
	{
		slot.r = color.r;
		slot.g = color.g;
		slot.b = color.b;
		slot.a = color.a;
	}
}
