// Stand-in for spine-unity's AtlasRegionAttacher (with Apply public, as the game calls it): puts the named atlas
// region into each listed slot of a blank skeleton.
using System;
using UnityEngine;

public class AtlasRegionAttacher : MonoBehaviour
{
	[Serializable]
	public class SlotRegionPair
	{
		public string slot;
		public string region;
	}

	public SlotRegionPair[] attachments = new SlotRegionPair[0];

	public void Apply(SkeletonRenderer renderer)
	{
		foreach (SlotRegionPair pair in attachments)
			renderer.skeleton.FindSlot(pair.slot).attachment = pair.region;
	}
}
