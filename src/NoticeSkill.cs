using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib.Pay;

/// <summary>
/// The in-battle screen-clearing skill offer (pay item 8, "全屏轰炸"). The battle pauses while it
/// is open, as with PausePanel; only a paid answer fires Battle.UseSkill.
/// </summary>
public class NoticeSkill : NoticePanel
{
	private static NoticeSkill _instance = null;
	private bool madePause;

	public static NoticeSkill GetInstance()
	{
		if (_instance == null)
		{
			_instance = new NoticeSkill();
		}
		return _instance;
	}

	public override void Init(Transform t)
	{
		base.Init(t);
		t.FindChild("NoBtn").GetComponent<Button>().onClick.AddListener(ClickNo);
	}

	/// <summary>
	/// Battle asks again on every Down press, also while the offer is already open.
	/// </summary>
	public new void Show()
	{
		if (!transform.gameObject.activeSelf)
		{
			Show(true);
		}
	}

	protected override void ClickYes()
	{
		Show(false);
		GSDKpay.GetInstance().CallPay(8, Paid);
	}

	void Paid(PayInfo info, PayResultInfo result)
	{
		Battle.GetInstance().UseSkill();
	}

	void ClickNo()
	{
		Show(false);
	}

	override public void Show(bool b)
	{
		base.Show(b);
		// a pause it did not make (the pause menu's) stays when the offer closes
		if (b)
		{
			madePause = Time.timeScale != 0;
		}
		if (!madePause)
		{
			return;
		}
		Time.timeScale = b ? 0 : 1;
		if (b)
		{
			SoundManager.Pause();
		}
		else
		{
			SoundManager.Continue();
		}
	}
}
