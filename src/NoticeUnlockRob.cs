using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One-time popup telling that rob mode is now open (GameApplication shows it on unlocking).
/// </summary>
public class NoticeUnlockRob : PanelBase
{
	private static NoticeUnlockRob _instance = null;

	public static NoticeUnlockRob GetInstance()
	{
		if (_instance == null)
		{
			_instance = new NoticeUnlockRob();
		}
		return _instance;
	}

	public void Init(Transform t)
	{
		transform = t;
		t.FindChild("YesBtn").GetComponent<Button>().onClick.AddListener(ClickYes);
	}

	void ClickYes()
	{
		Show(false);
	}

	override public void Show(bool b)
	{
		base.Show(b);
		if (b)
		{
			SoundManager.PlaySound("starup");
			UIControl.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControl.GetInstance().closeUI(transform.gameObject);
		}
	}
}
