using UnityEngine;

/// <summary>
/// One-time popup telling that rob mode is now open (GameApplication shows it on unlocking).
/// </summary>
public class NoticeUnlockRob : NoticePanel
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

	override public void Show(bool b)
	{
		base.Show(b);
		if (b)
		{
			SoundManager.PlaySound("starup");
		}
	}
}
