using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The main menu and the bottom of the focus stack. Its buttons open the other screens, each made
/// on first use from Resources "UI/<name>" under the child InitPanel. A new player names himself
/// on its NamePanel first.
/// </summary>
public class MainPanel : PanelBase
{
	static MainPanel _instance;
	public static MainPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new MainPanel();
		}
		return _instance;
	}

	InputField nameInput;

	public void Init(Transform t)
	{
		transform = t;
		t.FindChild("LevelBtn").GetComponent<Button>().onClick.AddListener(LevelBtn);
		t.FindChild("PubBtn").GetComponent<Button>().onClick.AddListener(PubBtn);
		t.FindChild("CastleBtn").GetComponent<Button>().onClick.AddListener(CastleBtn);
		t.FindChild("TrainBtn").GetComponent<Button>().onClick.AddListener(TrainBtn);
		t.FindChild("GoldFactoryBtn").GetComponent<Button>().onClick.AddListener(GoldFactoryBtn);
		t.FindChild("ArenaBtn").GetComponent<Button>().onClick.AddListener(ArenaBtn);
		t.FindChild("RobBtn").GetComponent<Button>().onClick.AddListener(RobBtn);
		t.FindChild("GiftBtn").GetComponent<Button>().onClick.AddListener(OpenGift);
		t.FindChild("GiftCodeBtn").GetComponent<Button>().onClick.AddListener(GiftCodeBtn);
		Transform nametf = t.FindChild("NamePanel");
		nameInput = nametf.FindChild("InputField").GetComponent<InputField>();
		nametf.FindChild("randBtn").GetComponent<Button>().onClick.AddListener(RandomName);
		nametf.FindChild("OKBtn").GetComponent<Button>().onClick.AddListener(NameOK);
	}

	/// <summary>
	/// Makes a panel from Resources "UI/"+name, hidden under InitPanel at its origin, as
	/// CastlePanel.HeroBtn does; the caller Inits it.
	/// </summary>
	public Transform CreatePanel(string name)
	{
		GameObject prefab = Resources.Load("UI/" + name) as GameObject;
		GameObject gui = GameObject.Instantiate(prefab) as GameObject;
		gui.SetActive(false);
		gui.transform.SetParent(transform.FindChild("InitPanel"));
		gui.name = name;
		gui.transform.localScale = Vector3.one;
		gui.transform.localPosition = Vector3.zero;
		return gui.transform;
	}

	/// <summary>
	/// The account bar (coins, diamonds, name) belongs to the menu and hides with it in battle.
	/// </summary>
	public override void Show(bool b)
	{
		base.Show(b);
		AccountPanel.GetInstance().Show(b);
		if (b)
		{
			RefreshRob();
			RefreshRedPoint();
		}
	}

	public void LevelBtn()
	{
		if (LevelPanel.GetInstance().transform == null)
		{
			LevelPanel.GetInstance().Init(CreatePanel("LevelPanel"));
		}
		LevelPanel.GetInstance().Show(true);
	}

	public void PubBtn()
	{
		if (PubPanel.GetInstance().transform == null)
		{
			PubPanel.GetInstance().Init(CreatePanel("PubPanel"));
		}
		PubPanel.GetInstance().Show(true);
	}

	public void TrainBtn()
	{
		if (TrainPanel.GetInstance().transform == null)
		{
			TrainPanel.GetInstance().Init(CreatePanel("TrainPanel"));
		}
		TrainPanel.GetInstance().Show(true);
	}

	/// <summary>
	/// The castle hub; its CastleUpdateBtn opens CastleUpPanel, made alongside it.
	/// </summary>
	public void CastleBtn()
	{
		if (CastlePanel.GetInstance().transform == null)
		{
			CastlePanel.GetInstance().Init(CreatePanel("CastlePanel"));
			CastleUpPanel.GetInstance().Init(CreatePanel("CastleUpPanel"));
			CastlePanel.GetInstance().transform.FindChild("CastleUpdateBtn").GetComponent<Button>().onClick.AddListener(CastleUpBtn);
		}
		CastlePanel.GetInstance().Show(true);
	}

	void CastleUpBtn()
	{
		CastleUpPanel.GetInstance().Show(true);
	}

	void GoldFactoryBtn()
	{
		if (GoldFactoryPanel.GetInstance().transform == null)
		{
			GoldFactoryPanel.GetInstance().Init(CreatePanel("GoldFactoryPanel"));
		}
		GoldFactoryPanel.GetInstance().Show(true);
	}

	void ArenaBtn()
	{
		if (ArenaPanel.GetInstance().transform == null)
		{
			ArenaPanel.GetInstance().Init(CreatePanel("ArenaPanel"));
		}
		ArenaPanel.GetInstance().Show(true);
	}

	/// <summary>
	/// Rob stays locked until GameManager.UnlockRob (level record above 10).
	/// </summary>
	void RobBtn()
	{
		if (GameManager.GetInstance().savedata.account.unlockrob == 0)
		{
			NoticeUI.GetInstance().Refresh("尚未解锁");
			return;
		}
		if (RobPanel.GetInstance().transform == null)
		{
			RobPanel.GetInstance().Init(CreatePanel("RobPanel"));
		}
		RobPanel.GetInstance().Show(true);
	}

	/// <summary>
	/// The gift box ("宝箱") offer.
	/// </summary>
	public void OpenGift()
	{
		if (GiftPanel.GetInstance().transform == null)
		{
			GiftPanel.GetInstance().Init(CreatePanel("GiftPanel"));
		}
		GiftPanel.GetInstance().Show(true);
	}

	void GiftCodeBtn()
	{
		if (GiftCodePanel.GetInstance().transform == null)
		{
			GiftCodePanel.GetInstance().Init(CreatePanel("GiftCodePanel"));
		}
		GiftCodePanel.GetInstance().Show(true);
	}

	/// <summary>
	/// The new player's name screen: an input, a random-name dice and OK.
	/// </summary>
	public void OpenNamePanel()
	{
		GameObject go = transform.FindChild("NamePanel").gameObject;
		go.SetActive(true);
		nameInput.text = string.Empty;
		UIControl.GetInstance().addUI(go);
	}

	void RandomName()
	{
		transform.FindChild("NamePanel/dice").GetComponent<ScaleAnim>().Play();
		nameInput.text = GameManager.GetInstance().randomName();
	}

	/// <summary>
	/// An empty or banned name is refused with a notice; a good one is saved, and a player who has
	/// not seen the first guide starts it.
	/// </summary>
	void NameOK()
	{
		string s = nameInput.text.Trim();
		if (s == string.Empty)
		{
			NoticeUI.GetInstance().Refresh("昵称不能为空");
			return;
		}
		if (!GameManager.GetInstance().IsNameOK(s))
		{
			NoticeUI.GetInstance().Refresh("昵称含有非法字符，请重新输入");
			return;
		}
		GameManager.GetInstance().SetNickName(s);
		AccountPanel.GetInstance().RefreshName();
		GameObject go = transform.FindChild("NamePanel").gameObject;
		go.SetActive(false);
		UIControl.GetInstance().closeUI(go);
		UIControl.GetInstance().changeUIImmediately(transform.gameObject);
		if (GameManager.GetInstance().savedata.account.lead[0] == 0)
		{
			UIControl.GetInstance().InitGuide(1);
		}
	}

	/// <summary>
	/// Red dots ("red" under a button) for what waits to be collected: a finished hero training or
	/// training-ground upgrade, and the gold factory's savings.
	/// </summary>
	public void RefreshRedPoint()
	{
		SaveData save = GameManager.GetInstance().savedata;
		bool train = false;
		if (save.trainsave != null)
		{
			if (save.trainsave.updatetime != "0" && DateTime.Parse(save.trainsave.updatetime) <= DateTime.Now)
			{
				train = true;
			}
			HeroSave hero = GameManager.GetInstance().GetHeroSaveInfo(save.trainsave.heroid);
			if (save.trainsave.heroid != 0 && DateTime.Parse(save.trainsave.traintime).AddMinutes(GameManager.GetInstance().GetHeroUpdateTime(hero.lv, save.trainsave.targetlv)) <= DateTime.Now)
			{
				train = true;
			}
		}
		transform.FindChild("TrainBtn/red").gameObject.SetActive(train);
		transform.FindChild("GoldFactoryBtn/red").gameObject.SetActive(save.coinfactorysave != null && save.coinfactorysave.coinsavings > 0);
	}

	/// <summary>
	/// The lock over the rob button shows until rob is unlocked.
	/// </summary>
	public void RefreshRob()
	{
		transform.FindChild("RobBtn/lock").gameObject.SetActive(GameManager.GetInstance().savedata.account.unlockrob == 0);
	}
}
