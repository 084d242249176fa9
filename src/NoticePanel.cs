using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup whose YesBtn closes it, as NoticeUpStar's does; it stacks over the screen with addUI and
/// gives the focus back with closeUI.
/// </summary>
public class NoticePanel : PanelBase
{
	public virtual void Init(Transform t)
	{
		transform = t;
		t.FindChild("YesBtn").GetComponent<Button>().onClick.AddListener(ClickYes);
	}

	protected virtual void ClickYes()
	{
		Show(false);
	}

	public override void Show(bool b)
	{
		base.Show(b);
		if (b)
		{
			UIControl.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControl.GetInstance().closeUI(transform.gameObject);
		}
	}
}
