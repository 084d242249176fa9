/*
 * Builds the battle-result, pause and castle menu screens as singletons made on first use; each
 * wraps a scene Transform handed to Init. Init must run before Show or any button fires, because
 * it caches child references and wires the click listeners. Result-panel exits write
 * GameApplication.backtype and then call UIControl.BacktoMain. Most Show(true) overrides refresh
 * their content, switch the sound and register the GameObject with UIControl. Arena panels read
 * rank and rankstar from the saved account, the win panel reveals mission stars over a coroutine,
 * and the castle upgrade panel reads three CastleSave entries and checks currency through
 * GameManager before raising a level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
/// <summary>
/// Shown after an arena defeat, including when the player quits an arena battle from PausePanel.
/// That path removes a rank star first, so Refresh displays the reduced count.
/// </summary>
public class LosePanelArena:PanelBase
{
	Text rankText;
	Image rankImage;
	static LosePanelArena _instance;
	/// <summary>
	/// Plain class, not a component: it is created with new on first call, and its transform stays
	/// null until Init assigns one.
	/// </summary>
	public static LosePanelArena GetInstance()
	{
		if(_instance==null)
		{
			_instance=new LosePanelArena();
		}
		return _instance;
	}
	/// <summary>
	/// Star objects from the children of detail/light; Refresh turns on the first rankstar of them.
	/// </summary>
	List<GameObject> starlist=new List<GameObject>();
	public void Init(Transform t)
	{
		transform=t;
		t.FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(BackBtn);

		Transform tf=t.FindChild("detail");
		rankText=tf.FindChild("rank").GetComponent<Text>();
		rankImage=tf.FindChild("icon").GetComponent<Image>();
		// Enumerating a Transform yields its direct children in sibling order, so list index i is
		// the i-th child.
		foreach(Transform tff in tf.FindChild("light"))
		{
			starlist.Add(tff.gameObject);
		}
	}
	void Refresh()
	{
		// The saved rank selects the RankInfo whose name and pic drive the label and icon.
		RankInfo rankinfo=GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.rank);
		rankText.text=rankinfo.name;
		// For example, rankstar 2 with five star objects turns indices 0 and 1 on and 2 to 4 off;
		// a rankstar of five or more lights them all.
		for(int i=0;i<starlist.Count;i++)
		{
			if(i<GameManager.GetInstance().savedata.account.rankstar)
			{
				starlist[i].SetActive(true);
			}else
			{
				starlist[i].SetActive(false);
			}
		}

		
		rankImage.sprite=GameManager.GetInstance().GetSprite("UI/rank/"+rankinfo.pic);

		// Resizes the Image to the pixel size of the sprite just assigned, so icons of different
		// sizes keep their proportions.
		rankImage.SetNativeSize();
	}
	void BackBtn()
	{
		// Every exit from these panels writes a BackType here before BacktoMain is called.
		GameApplication.backtype=BackType.BATTLE;
		
		Show(false);
		
		UIControl.GetInstance().BacktoMain();
	}
	
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			Refresh();
			SoundManager.Stop();
			SoundManager.PlaySound("lose");
			// Result panels replace the current screen through changeUI, while PausePanel and
			// CastlePanel stack with addUI and leave with closeUI.
			UIControl.GetInstance().changeUI(transform.gameObject);

		}

	}
}
/// <summary>
/// Four exits after a rob defeat that differ only in the BackType they store; each hides the panel
/// and then returns to the main screen.
/// </summary>
public class LosePanelRob:PanelBase
{
	static LosePanelRob _instance;
	public static LosePanelRob GetInstance()
	{
		if(_instance==null)
		{
			_instance=new LosePanelRob();
		}
		return _instance;
	}
	public void Init(Transform t)
	{
		transform=t;
		t.FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(BackBtn);
		t.FindChild("PubBtn").GetComponent<Button>().onClick.AddListener(PubBtn);
		t.FindChild("CastleBtn").GetComponent<Button>().onClick.AddListener(CastleUpdateBtn);
		t.FindChild("TrainBtn").GetComponent<Button>().onClick.AddListener(TrainBtn);
	}
	void PubBtn()
	{
		GameApplication.backtype=BackType.PUB;
		
		Show(false);
		
		UIControl.GetInstance().BacktoMain();
	}
	void CastleUpdateBtn()
	{
		GameApplication.backtype=BackType.CASTLEUP;
		
		Show(false);
		
		UIControl.GetInstance().BacktoMain();
	}
	void TrainBtn()
	{
		GameApplication.backtype=BackType.TRAIN;
		
		Show(false);
		
		UIControl.GetInstance().BacktoMain();
	}
	void BackBtn()
	{
		GameApplication.backtype=BackType.BATTLE;
		
		Show(false);
		
		UIControl.GetInstance().BacktoMain();
	}


	
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			SoundManager.Stop();
			SoundManager.PlaySound("lose");
			UIControl.GetInstance().changeUI(transform.gameObject);
			
		}
		
	}
}
/// <summary>
/// Battle overlay: every button path sets Time.timeScale back to 1 before the panel closes.
/// </summary>
public class PausePanel:PanelBase
{
	static PausePanel _instance;
	public static PausePanel GetInstance()
	{
		if(_instance==null)
		{
			_instance=new PausePanel();
		}
		return _instance;
	}
	/// <summary>
	/// Exactly two mission rows, filled by Init from condition/mission1 and condition/mission2;
	/// Refresh indexes them as 0 and 1.
	/// </summary>
	List<battlemissionUI> missions=new List<battlemissionUI>();
	public void Init(Transform t)
	{
		transform=t;
		t.FindChild("AgainBtn").GetComponent<Button>().onClick.AddListener(AgainBtn);
		t.FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(BackBtn);
		t.FindChild("ContinueBtn").GetComponent<Button>().onClick.AddListener(ContinueBtn);

		Transform tf=t.FindChild("condition");
		for(int i=0;i<2;i++)
		{
			Transform mi=tf.FindChild("mission"+(i+1));
			battlemissionUI bmUI=new battlemissionUI();
			bmUI.Init(mi);
			missions.Add(bmUI);
		}
	}
	void AgainBtn()
	{
		// Time scale is restored before GotoBattle so the retried battle does not start with time
		// still scaled.
		Time.timeScale=1;
		Show(false);
		UIControl.GetInstance().GotoBattle();
	}
	void BackBtn()
	{
		// Level and rob modes leave directly with BATTLEGIVEUP. Any other mode removes one rank
		// star before LosePanelArena is shown, so its Refresh already reflects the loss, and then
		// calls Battle.GG with RoleType.HERO.
		if(BattleApplication.gamemode==GameMode.LEVEL)
		{
			GameApplication.backtype=BackType.BATTLEGIVEUP;
			UIControl.GetInstance().BacktoMain();
		}else if(BattleApplication.gamemode==GameMode.ROB)
		{
			GameApplication.backtype=BackType.BATTLEGIVEUP;
			UIControl.GetInstance().BacktoMain();
		}else
		{
			GameManager.GetInstance().MinusRankStar();
			LosePanelArena.GetInstance().Show(true);
			Battle.GetInstance().GG(RoleType.HERO);
		}
		// Runs after every branch; Show(false) takes the overlay off the UIControl stack through
		// closeUI.
		Time.timeScale=1;
		Show(false);
	}
	void ContinueBtn()
	{
		// Resumes the sound and time scale that the overlay was holding, then closes it.
		SoundManager.Continue();
		Time.timeScale=1;
		Show(false);
	}
	public void Refresh()
	{
		// Mission results are read live from Battle each time the overlay opens, so they reflect
		// the battle's current state.
		bool mission01=Battle.GetInstance().GetMission01();
		bool mission02=Battle.GetInstance().GetMission02();
		missions[0].Refresh(mission01);
		missions[1].Refresh(mission02);
		// Only level mode keeps AgainBtn. With three buttons, Back sits at x 0 and Continue at
		// 143; with two, they are placed symmetrically at -88 and 88.
		if(BattleApplication.gamemode==GameMode.LEVEL)
		{
			transform.FindChild("AgainBtn").gameObject.SetActive(true);
			transform.FindChild("BackBtn").localPosition=new Vector3(0,-16);
			transform.FindChild("ContinueBtn").localPosition=new Vector3(143,-16);
		}else if(BattleApplication.gamemode==GameMode.ROB)
		{
			transform.FindChild("AgainBtn").gameObject.SetActive(false);
			transform.FindChild("BackBtn").localPosition=new Vector3(-88,-16);
			transform.FindChild("ContinueBtn").localPosition=new Vector3(88,-16);
		}else 
		{
			transform.FindChild("AgainBtn").gameObject.SetActive(false);
			transform.FindChild("BackBtn").localPosition=new Vector3(-88,-16);
			transform.FindChild("ContinueBtn").localPosition=new Vector3(88,-16);
		}
		
	}
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			Refresh();
			UIControl.GetInstance().addUI(transform.gameObject);
		}else
		{
			UIControl.GetInstance().closeUI(transform.gameObject);
		}
	}
}
public class WinPanel:PanelBase
{
	/// <summary>
	/// The MonoComponent added in Init lets this plain class start coroutines on the panel's
	/// GameObject.
	/// </summary>
	MonoComponent mono;
	static WinPanel _instance;
	public static WinPanel GetInstance()
	{
		if(_instance==null)
		{
			_instance=new WinPanel();
		}
		return _instance;
	}
	List<Image> starlist=new List<Image>();
	List<battlemissionUI> missions=new List<battlemissionUI>();
	public void Init(Transform t)
	{
		transform=t;
		mono=t.gameObject.AddComponent<MonoComponent>();
		t.FindChild("AgainBtn").GetComponent<Button>().onClick.AddListener(AgainBtn);
		t.FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(BackBtn);
		t.FindChild("NextBtn").GetComponent<Button>().onClick.AddListener(NextBtn);
		Transform tf=t.FindChild("stars");
		// Collects the Image on each child of stars; Refresh hides them by disabling the Image
		// component rather than the GameObject.
		foreach(Transform tff in tf)
		{
			starlist.Add(tff.GetComponent<Image>());
		}
		Transform conditiontf=t.FindChild("condition");
		for(int i=0;i<2;i++)
		{
			Transform mi=conditiontf.FindChild("mission"+(i+1));
			battlemissionUI bmUI=new battlemissionUI();
			bmUI.Init(mi);
			missions.Add(bmUI);
		}
	}
	void AgainBtn()
	{
		Show(false);
		UIControl.GetInstance().GotoBattle();
	}
	void BackBtn()
	{
		GameApplication.backtype=BackType.BATTLEGIVEUP;
		
		Show(false);
		
		UIControl.GetInstance().BacktoMain();
	}
	/// <summary>
	/// Looks up the level whose id is one above the current one. For example, id 7 looks up 8,
	/// which becomes BattleApplication.currentlevel. If none exists, currentlevel is left
	/// unchanged, and either way the panel returns to the main screen.
	/// </summary>
	void NextBtn()
	{
		Show(false);
		GameApplication.backtype=BackType.BATTLEGIVEUP;
		LevelInfo nextlevel=GameManager.GetInstance().GetLevelInfo(BattleApplication.currentlevel.id+1);
		if(nextlevel!=null)
		{
			BattleApplication.currentlevel=nextlevel;
			UIControl.GetInstance().BacktoMain();
		}else
		{
			UIControl.GetInstance().BacktoMain();
		}
	}
	/// <summary>
	/// The caller passes whether each mission was met. The panel is first reset to a blank state
	/// (stars, buttons and mission marks hidden), then starAnim reveals the marks, the stars won and
	/// finally the buttons, so the player cannot leave partway through.
	/// </summary>
	public void Refresh(bool mission1,bool mission2)
	{
		for(int i=0;i<starlist.Count;i++)
		{
			starlist[i].enabled=false;
		}
		
		transform.FindChild("AgainBtn").gameObject.SetActive(false);
		transform.FindChild("BackBtn").gameObject.SetActive(false);
		transform.FindChild("NextBtn").gameObject.SetActive(false);
		for(int i=0;i<missions.Count;i++)
		{
			missions[i].Close();
		}
		mono.StartCoroutine(starAnim(mission1,mission2));
	}
	/// <summary>
	/// Timeline: first mission mark at 0.5 s, second at 0.8 s, buttons at 1.3 s. WaitForSeconds
	/// counts scaled time, so the sequence stalls while Time.timeScale is 0.
	/// </summary>
	IEnumerator starAnim(bool mission1,bool mission2)
	{
		yield return new WaitForSeconds(0.5f);
		missions[0].Refresh(mission1);


		yield return new WaitForSeconds(0.3f);
		missions[1].Refresh(mission2);
		// One star for winning and one for each mission met, as the level's save counts them.
		int starcount = 1 + (mission1 ? 1 : 0) + (mission2 ? 1 : 0);
		for(int i=0;i<starlist.Count;i++)
		{
			starlist[i].enabled=i<starcount;
		}


		yield return new WaitForSeconds(0.5f);
		
		
		transform.FindChild("AgainBtn").gameObject.SetActive(true);
		transform.FindChild("BackBtn").gameObject.SetActive(true);
		transform.FindChild("NextBtn").gameObject.SetActive(true);
		// Needs a ControlUITV component on the panel root; refresh is called once the buttons are
		// active again.
		transform.GetComponent<ControlUITV>().refresh();
	}
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			SoundManager.Stop();
			UIControl.GetInstance().changeUI(transform.gameObject);
		}
	}
}
/// <summary>
/// One mission row: the check mark object gou and the star are always toggled together, and Close
/// is the same as Refresh(false).
/// </summary>
public class battlemissionUI
{
	Text missiontext;
	GameObject gou;
	GameObject star;
	public void Init(Transform t)
	{
		missiontext=t.FindChild("mission").GetComponent<Text>();
		gou=t.FindChild("gou").gameObject;
		star=t.FindChild("star").gameObject;
	}
	public void Refresh(bool ok)
	{
		gou.SetActive(ok);
		star.SetActive(ok);
	}
	public void Close()
	{
		gou.SetActive(false);
		star.SetActive(false);
	}

}
/// <summary>
/// Mirrors LosePanelArena but leaves with BATTLEGIVEUP and plays winarena. It shows whatever rank
/// and rankstar the saved account holds when Show(true) runs.
/// </summary>
public class WinPanelArena:PanelBase
{
	Text rankText;
	Image rankImage;
	static WinPanelArena _instance;
	public static WinPanelArena GetInstance()
	{
		if(_instance==null)
		{
			_instance=new WinPanelArena();
		}
		return _instance;
	}
	List<GameObject> starlist=new List<GameObject>();
	public void Init(Transform t)
	{
		transform=t;
		t.FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(BackBtn);
		Transform tf=t.FindChild("detail");
		rankText=tf.FindChild("rank").GetComponent<Text>();
		rankImage=tf.FindChild("icon").GetComponent<Image>();
		foreach(Transform tff in tf.FindChild("light"))
		{
			starlist.Add(tff.gameObject);
		}
	}
	void BackBtn()
	{
		GameApplication.backtype=BackType.BATTLEGIVEUP;
		Show(false);

		UIControl.GetInstance().BacktoMain();
	}
	void Refresh()
	{
		RankInfo rankinfo=GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.rank);
		rankText.text=rankinfo.name;
		for(int i=0;i<starlist.Count;i++)
		{
			if(i<GameManager.GetInstance().savedata.account.rankstar)
			{
				starlist[i].SetActive(true);
			}else
			{
				starlist[i].SetActive(false);
			}
		}

		
		rankImage.sprite=GameManager.GetInstance().GetSprite("UI/rank/"+rankinfo.pic);

		rankImage.SetNativeSize();
	}
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			Refresh();
			SoundManager.Stop();
			SoundManager.PlaySound("winarena");
			UIControl.GetInstance().changeUI(transform.gameObject);
		}
	}
}
/// <summary>
/// Rob victory screen; the coin amount is supplied through Refresh, separately from Show.
/// </summary>
public class WinPanelRob:PanelBase
{
	Text coinText;
	static WinPanelRob _instance;
	public static WinPanelRob GetInstance()
	{
		if(_instance==null)
		{
			_instance=new WinPanelRob();
		}
		return _instance;
	}
	public void Init(Transform t)
	{
		transform=t;
		t.FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(BackBtn);
		
		Transform tf=t.FindChild("coin");
		coinText=tf.GetComponent<Text>();
	}
	void BackBtn()
	{
		GameApplication.backtype=BackType.BATTLEGIVEUP;
		
		Show(false);
		
		UIControl.GetInstance().BacktoMain();
	}
	/// <summary>
	/// Displays the reward and credits it at once. Refresh(150) shows 150 and adds 150 coins, and
	/// each further call credits the amount again.
	/// </summary>
	public void Refresh(int wincoin)
	{
		// Appending an empty string converts the int to its text form.
		coinText.text=wincoin+"";
		GameManager.GetInstance().AddCoin(wincoin);
	}
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			SoundManager.Stop();
			SoundManager.PlaySound("win");
			UIControl.GetInstance().changeUI(transform.gameObject);
		}
	}
}
/// <summary>
/// Castle hub that opens the hero and shop panels and updates a notice line as the focused button
/// changes.
/// </summary>
public class CastlePanel:PanelBase
{
	static CastlePanel _instance;
	public static CastlePanel GetInstance()
	{
		if(_instance==null)
		{
			_instance=new CastlePanel();
		}
		return _instance;
	}
	public void Init(Transform t)
	{
		transform=t;
		t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
		t.FindChild("ShopBtn").GetComponent<Button>().onClick.AddListener(ShopBtn);
		t.FindChild("HeroBtn").GetComponent<Button>().onClick.AddListener(HeroBtn);
		// Focus callbacks from TVBtn set the notice by btnIndex 1, 2 or 3; any other index leaves
		// the text unchanged.
		t.FindChild("ShopBtn").GetComponent<TVBtn>().tvonchoose=OnChoose;
		t.FindChild("HeroBtn").GetComponent<TVBtn>().tvonchoose=OnChoose;
		t.FindChild("CastleUpdateBtn").GetComponent<TVBtn>().tvonchoose=OnChoose;
		noteText=t.FindChild("notice/Text").GetComponent<Text>();
	}
	Text noteText;
	void OnChoose(object o)
	{
		TVBtn tvbtn=(TVBtn)o;
		switch(tvbtn.btnIndex)
		{
		case 1:
			noteText.text="升级城堡是制胜的关键!";
			break;
		case 2:
			noteText.text="查看英雄属性";
			break;
		case 3:
			noteText.text="金币钻石样样都有!";
			break;
		}
	}
	/// <summary>
	/// On first use, the HeroPanel prefab is loaded from Resources and instantiated under
	/// MainPanel's InitPanel, inactive until Show. A null transform means Init has not run yet, so
	/// later clicks reuse the same instance.
	/// </summary>
	void HeroBtn()
	{
	
		if(HeroPanel.GetInstance().transform==null)
		{
			GameObject prefab=Resources.Load("UI/HeroPanel") as GameObject;
			GameObject gui=GameObject.Instantiate(prefab) as GameObject;
			gui.SetActive(false);
			gui.transform.SetParent(MainPanel.GetInstance().transform.FindChild("InitPanel"));
			gui.name="HeroPanel";
			// SetParent keeps the world position by default, so local scale and position are reset
			// to put the panel at the parent's origin at unit size.
			gui.transform.localScale=Vector3.one;
			gui.transform.localPosition=Vector3.zero;
			HeroPanel.GetInstance().Init(gui.transform);
		}
		HeroPanel.GetInstance().Show(true);
	
	}
	/// <summary>
	/// Same lazy creation as HeroBtn, using the ShopPanel prefab and ShopUI.
	/// </summary>
	void ShopBtn()
	{
		if(ShopUI.GetInstance().transform==null)
		{
			GameObject prefab=Resources.Load("UI/ShopPanel") as GameObject;
			GameObject gui=GameObject.Instantiate(prefab) as GameObject;
			gui.SetActive(false);
			gui.transform.SetParent(MainPanel.GetInstance().transform.FindChild("InitPanel"));
			gui.name="ShopPanel";
			gui.transform.localScale=Vector3.one;
			gui.transform.localPosition=Vector3.zero;
			ShopUI.GetInstance().Init(gui.transform);
		}
		ShopUI.GetInstance().Show(true);
	}
	/// <summary>
	/// After hiding, a pending openGift flag opens the gift through MainPanel and is cleared, so
	/// the gift opens only once.
	/// </summary>
	public void Close()
	{
		Show(false);
		if(GameApplication.openGift)
		{
			MainPanel.GetInstance().OpenGift();
			GameApplication.openGift=false;
		}
	}
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			UIControl.GetInstance().addUI(transform.gameObject);
			if(GameManager.GetInstance().savedata.account.lead[2]==0)
			{
				UIControl.GetInstance().InitGuide(5);
			}
		}else 
		{
			// With more than one entry in UIControl.controlList, this panel is popped through
			// closeUI; otherwise the UI switches directly to the main panel.
			if(UIControl.controlList.Count>1)
			{
				UIControl.GetInstance().closeUI(transform.gameObject);
			}else
			{
				UIControl.GetInstance().changeUIImmediately(MainPanel.GetInstance().transform.gameObject);
			}

		}

	}
}
/// <summary>
/// Three upgrade tracks: castlesaves[0] is def1, [1] is def2 and [2] is att, while upToLvCastle
/// takes the matching slot numbers 1, 2 and 3.
/// </summary>
public class CastleUpPanel:PanelBase
{
	static CastleUpPanel _instance;
	public static CastleUpPanel GetInstance()
	{
		if(_instance==null)
		{
			_instance=new CastleUpPanel();
		}
		return _instance;
	}
	GameObject Def1uiObj;
	GameObject Def2uiObj;
	GameObject AttuiObj;
	public void Init(Transform tran)
	{
		transform=tran;
		transform.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(CloseBtn);
		Def1uiObj=transform.FindChild("Def1ui").gameObject;
		Def2uiObj=transform.FindChild("Def2ui").gameObject;
		AttuiObj=transform.FindChild("Attui").gameObject;
		Def1uiObj.transform.FindChild("btn").GetComponent<Button>().onClick.AddListener(upDef1Btn);
		Def2uiObj.transform.FindChild("btn").GetComponent<Button>().onClick.AddListener(upDef2Btn);
		AttuiObj.transform.FindChild("btn").GetComponent<Button>().onClick.AddListener(upAttBtn);
	}
	/// <summary>
	/// For each track it shows the saved level, the stat for that level, and the price and currency
	/// sprite of the current level's CastleInfo, which is the cost charged to reach the next level.
	/// If no CastleInfo exists for lv+1, the price row is hidden and the max marker is shown.
	/// </summary>
	void RefreshAll()
	{
		List<CastleSave> castlesaves=GameManager.GetInstance().savedata.castlesaves;
		CastleSave csdata=castlesaves[0];
		CastleInfo csinfo=GameManager.GetInstance().GetCastleInfo(csdata.lv);
		if(GameManager.GetInstance().GetCastleInfo(csdata.lv+1)==null)
		{
			Def1uiObj.transform.FindChild("pricetext").gameObject.SetActive(false);
			Def1uiObj.transform.FindChild("max").gameObject.SetActive(true);
		}
		Def1uiObj.transform.FindChild("lvtext/text").GetComponent<Text>().text=""+csdata.lv;
		Def1uiObj.transform.FindChild("shuxtext/text").GetComponent<Text>().text=""+csinfo.def1;
		Def1uiObj.transform.FindChild("pricetext/text").GetComponent<Text>().text=""+csinfo.price;
		Def1uiObj.transform.FindChild("pricetext/pricetype").GetComponent<Image>().sprite=GameManager.GetInstance().GetPriceSprite(csinfo.pricetype);

		CastleSave csdata2=castlesaves[1];
		CastleInfo csinfo2=GameManager.GetInstance().GetCastleInfo(csdata2.lv);
		if(GameManager.GetInstance().GetCastleInfo(csdata2.lv+1)==null)
		{
			Def2uiObj.transform.FindChild("pricetext").gameObject.SetActive(false);
			Def2uiObj.transform.FindChild("max").gameObject.SetActive(true);
		}
		Def2uiObj.transform.FindChild("lvtext/text").GetComponent<Text>().text=""+csdata2.lv;
		Def2uiObj.transform.FindChild("shuxtext/text").GetComponent<Text>().text=""+csinfo2.def2;
		Def2uiObj.transform.FindChild("pricetext/text").GetComponent<Text>().text=""+csinfo2.price;
		Def2uiObj.transform.FindChild("pricetext/pricetype").GetComponent<Image>().sprite=GameManager.GetInstance().GetPriceSprite(csinfo2.pricetype);


		CastleSave csdata3=castlesaves[2];
		CastleInfo csinfo3=GameManager.GetInstance().GetCastleInfo(csdata3.lv);
		if(GameManager.GetInstance().GetCastleInfo(csdata3.lv+1)==null)
		{
			AttuiObj.transform.FindChild("pricetext").gameObject.SetActive(false);
			AttuiObj.transform.FindChild("max").gameObject.SetActive(true);
		}
		AttuiObj.transform.FindChild("lvtext/text").GetComponent<Text>().text=""+csdata3.lv;
		AttuiObj.transform.FindChild("shuxtext/text").GetComponent<Text>().text=""+csinfo3.att;
		AttuiObj.transform.FindChild("pricetext/text").GetComponent<Text>().text=""+csinfo3.price;
		AttuiObj.transform.FindChild("pricetext/pricetype").GetComponent<Image>().sprite=GameManager.GetInstance().GetPriceSprite(csinfo3.pricetype);
	}
	/// <summary>
	/// The next level is found as csinfo.id+1. For example, at level 3 the price of info 3 is
	/// checked and the save is raised to id 4. The upgrade runs only when IsMoneyEnough returns
	/// true for that price type and amount.
	/// </summary>
	void upDef1Btn()
	{
		CastleSave csdata=GameManager.GetInstance().savedata.castlesaves[0];
		CastleInfo csinfo=GameManager.GetInstance().GetCastleInfo(csdata.lv);

		CastleInfo nextinfo=GameManager.GetInstance().GetCastleInfo(csinfo.id+1);
		if(nextinfo!=null)
		{
			if(GameManager.GetInstance().IsMoneyEnough(csinfo.pricetype,csinfo.price,true))
			{
					SoundManager.PlaySound("starup");
					NoticeUI.GetInstance().Refresh("升级成功");
					Debug.Log("升级 Def1 "+nextinfo.id);
					GameManager.GetInstance().upToLvCastle(1,nextinfo.id);

				// Re-reads the save data so the new level and price appear immediately.
				RefreshAll();

			}
		}else
		{
			NoticeUI.GetInstance().Refresh("已满级");
			Debug.Log("已满级~~");
		}

	}
	void upDef2Btn()
	{
		CastleSave csdata=GameManager.GetInstance().savedata.castlesaves[1];
		CastleInfo csinfo=GameManager.GetInstance().GetCastleInfo(csdata.lv);
		
		CastleInfo nextinfo=GameManager.GetInstance().GetCastleInfo(csinfo.id+1);
		if(nextinfo!=null)
		{
			if(GameManager.GetInstance().IsMoneyEnough(csinfo.pricetype,csinfo.price,true))
			{
					SoundManager.PlaySound("starup");
					NoticeUI.GetInstance().Refresh("升级成功");
					Debug.Log("升级 Def2 "+nextinfo.id);
					GameManager.GetInstance().upToLvCastle(2,nextinfo.id);

				RefreshAll();
			}
		}else
		{
			NoticeUI.GetInstance().Refresh("已满级");
			Debug.Log("已满级~~");
		}
		
	}
	/// <summary>
	/// Same flow as upDef1Btn for the attack track, castlesaves[2] and slot 3.
	/// </summary>
	void upAttBtn()
	{
		CastleSave csdata=GameManager.GetInstance().savedata.castlesaves[2];
		CastleInfo csinfo=GameManager.GetInstance().GetCastleInfo(csdata.lv);
		
		CastleInfo nextinfo=GameManager.GetInstance().GetCastleInfo(csinfo.id+1);
		if(nextinfo!=null)
		{
			if(GameManager.GetInstance().IsMoneyEnough(csinfo.pricetype,csinfo.price,true))
			{
					SoundManager.PlaySound("starup");
					NoticeUI.GetInstance().Refresh("升级成功");
					Debug.Log("升级 Att "+nextinfo.id);
					GameManager.GetInstance().upToLvCastle(3,nextinfo.id);

				RefreshAll();
			}
		}else
		{
			NoticeUI.GetInstance().Refresh("已满级");
			Debug.Log("已满级~~");
		}
		
	}
	/// <summary>
	/// Refreshes all three tracks before display. While GameManager.guiding is true, the panel is
	/// shown without being registered through addUI.
	/// </summary>
	public override void Show (bool b)
	{
		base.Show (b);
		if(b)
		{
			RefreshAll();
			if(GameManager.GetInstance().savedata.account.lead[2]==0)
			{
				UIControl.GetInstance().InitGuide(5);
			}
			if(!GameManager.GetInstance().guiding)
			{
				UIControl.GetInstance().addUI(transform.gameObject);
			}
		}else 
		{
			if(UIControl.controlList.Count>1)
			{
				UIControl.GetInstance().closeUI(transform.gameObject);
			}else
			{
				UIControl.GetInstance().changeUIImmediately(MainPanel.GetInstance().transform.gameObject);
			}
		}
	}
	/// <summary>
	/// Same closing behaviour as CastlePanel.Close, including the one-time gift.
	/// </summary>
	void CloseBtn()
	{
		Show(false);
		if(GameApplication.openGift)
		{

			MainPanel.GetInstance().OpenGift();
			GameApplication.openGift=false;
		}
	}
}
