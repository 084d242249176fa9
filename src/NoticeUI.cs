using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The game's one general popup: a message, a yes/no question, or a reward. It stacks over the
/// screen with addUI and gives the focus back with closeUI.
/// </summary>
public class NoticeUI : NoticePanel
{
	static NoticeUI _instance;
	public static NoticeUI GetInstance()
	{
		if (_instance == null)
		{
			_instance = new NoticeUI();
		}
		return _instance;
	}

	Action yesAction;
	Action<object> yesObjAction;
	object yesArg;

	public override void Init(Transform t)
	{
		base.Init(t);
		t.FindChild("NoBtn").GetComponent<Button>().onClick.AddListener(ClickNo);
	}

	public void Refresh(string msg)
	{
		Open(msg, false);
	}

	/// <summary>
	/// A question; yes runs onYes after the popup closes. cancel shows the No button.
	/// </summary>
	public void Refresh(string msg, Action onYes, bool cancel)
	{
		Open(msg, cancel);
		yesAction = onYes;
	}

	/// <summary>
	/// A reward notice: the coin or diamond icon and amount, or the hero's icon (count is then the
	/// hero id, as in GameManager.GetReward).
	/// </summary>
	public void Refresh(string msg, RewardType type, int count)
	{
		Open(msg, false);
		Transform reward = transform.FindChild("reward");
		reward.gameObject.SetActive(true);
		Image icon = reward.FindChild("icon").GetComponent<Image>();
		if (type == RewardType.Hero)
		{
			icon.sprite = GameManager.GetInstance().GetSprite("UI/heroicon/" + count);
			reward.FindChild("count").GetComponent<Text>().text = string.Empty;
		}
		else
		{
			icon.sprite = GameManager.GetInstance().GetPriceSprite(type == RewardType.Coin ? 1 : 2);
			reward.FindChild("count").GetComponent<Text>().text = "x" + count;
		}
		icon.SetNativeSize();
	}

	/// <summary>
	/// A question whose yes passes arg to onYes.
	/// </summary>
	public void Refresh(string msg, Action<object> onYes, bool cancel, object arg)
	{
		Open(msg, cancel);
		yesObjAction = onYes;
		yesArg = arg;
	}

	void Open(string msg, bool cancel)
	{
		yesAction = null;
		yesObjAction = null;
		yesArg = null;
		transform.FindChild("Text").GetComponent<Text>().text = msg;
		transform.FindChild("NoBtn").gameObject.SetActive(cancel);
		transform.FindChild("reward").gameObject.SetActive(false);
		Show(true);
	}

	/// <summary>
	/// Closes first, so an answer that opens another notice finds this one free.
	/// </summary>
	protected override void ClickYes()
	{
		Action act = yesAction;
		Action<object> objact = yesObjAction;
		object arg = yesArg;
		Show(false);
		if (act != null)
		{
			act();
		}
		if (objact != null)
		{
			objact(arg);
		}
	}

	void ClickNo()
	{
		Show(false);
	}
}
