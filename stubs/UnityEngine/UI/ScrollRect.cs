// Stand-in for the Unity engine's UI ScrollRect: it holds the content it scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
	}
}
