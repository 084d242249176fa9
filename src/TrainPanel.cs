/*
 * Runs a training-ground screen with three jobs: a timed upgrade of the ground itself, timed level
 * training for one hero at a time, and paid star upgrades for heroes. Init binds child widgets and
 * button listeners, and hooks Update and FixedUpdate to a MonoComponent added to the panel root.
 * Show(true) calls RefreshAll, which loads the save-derived fields (info, updatetime, targettime,
 * herosave, trainneedtime, targettraintime) that Update reads every frame to draw countdowns and
 * progress bars. The button handlers open the UpdatePanel, ChooseHero, StarPanel and LvPanel
 * layers and register them with UIControl unless a guide is running; Close unwinds them one layer
 * per call. In GameManager's save data, trainsave.updatetime "0" marks no pending ground upgrade
 * and trainsave.heroid 0 marks no hero in training.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using LitJson;
using Spine;

/// <summary>
/// Obtained through GetInstance; Init must receive the panel root before Show or the update
/// callbacks run, because they use the transform and widget fields set there.
/// </summary>
public class TrainPanel : PanelBase
{
    /// <summary>
    /// Local y the hero grid's content scrolls toward; ChangeScrollPos sets it and FixedUpdate
    /// eases toward it.
    /// </summary>
    int targetY;
    ScrollRect rect;

    /// <summary>
    /// One wrapper per child of ChooseHero/scroll/grid, in child order, filled once by Init and
    /// rebound by RefreshHeroList.
    /// </summary>
    public List<trainheroiconUI> herolist = new List<trainheroiconUI>();
	/// <summary>
	/// Model instances showing the current star (01) and next star (02) in StarPanel; ChooseHero
	/// destroys them before loading new ones.
	/// </summary>
	GameObject herostarobj01;
	GameObject herostarobj02;
	/// <summary>
	/// Model of the trained hero in LvPanel; Update animates it, and ChooseHero, HeroUpdateBtn and
	/// TrainYes replace or move it.
	/// </summary>
	GameObject herolvobj;
	GameObject herolvobj02;
	/// <summary>
	/// Save of the hero now in training, reloaded by RefreshAll and RefreshTraining while
	/// trainsave.heroid is non-zero.
	/// </summary>
	HeroSave herosave;
	/// <summary>
	/// Total minutes the current training run takes, from GetHeroUpdateTime(start level, target
	/// level).
	/// </summary>
	float trainneedtime;

	/// <summary>
	/// Seconds since the trained hero's last attack animation; Update resets it once it passes 2.
	/// </summary>
	float animCDCounting= 0;

    /// <summary>
    /// Each frame, first advances the ground-upgrade countdown, then the hero-training view; the
    /// second part runs even during a guide.
    /// </summary>
    void Update()
    {
        // The upgrade countdown is skipped while a guide runs, so a finished upgrade is not
        // completed automatically during it.
        if (updatetime != "0" && !GameManager.GetInstance().guiding)
        {
			TimeSpan span = targettime - DateTime.Now;
			// Once the target time has passed, the upgrade is completed here just as OverBtn does,
			// but without charging; RefreshUpdateState then rereads updatetime from the save.
			if (span.TotalSeconds <= 0)
			{
				// 训练完成
				GameManager.GetInstance().SetTrainUpdateOver();
				GameManager.GetInstance().SetTrainLvUp();
				SoundManager.PlaySound("starup");
				NoticeUI.GetInstance().Refresh("训练场升级成功");
				RefreshUpdateState();
				// With a hero in training, RefreshTraining recomputes herosave, trainneedtime and
				// targettraintime from the save after the level change.
				if (GameManager.GetInstance().savedata.trainsave.heroid != 0)
				{
					RefreshTraining();
				}
			}
			else
			{
				// Zero-padded hours, minutes and seconds; for example 1 h 5 min 9 s gives
				// "01:05:09".
				timeText.text = (span.Hours < 10 ? "0" + span.Hours : "" + span.Hours) + ":" + (span.Minutes < 10 ? "0" + span.Minutes : "" + span.Minutes) + ":" + (span.Seconds < 10 ? "0" + span.Seconds : "" + span.Seconds);
				// needtime is in minutes, so both sides are converted to seconds: needtime 10
				// gives 600 s, and 150 s left gives (600 - 150) / 600 = 0.75.
				slider.fillAmount = ((float)(info.needtime * 60 - span.TotalSeconds)) / (info.needtime * 60);
			}
		}
		
		// The red dot is hidden every frame and shown again further down only while a finished
		// training waits to be collected.
		transform.FindChild ("HeroUpdateBtn/red").gameObject.SetActive (false);
		if (GameManager.GetInstance ().savedata.trainsave.heroid != 0) {
			TimeSpan span1 = targettraintime - DateTime.Now;

			if (herolvobj) {

				this.animCDCounting += Time.deltaTime;

				var h = herolvobj.GetComponent<Hero>();

				// An empty attanims list means the Hero component was never initialised (the
				// loaders disable it), so it is set up here once, and its Spine events are wired
				// to PlayHitFx.
				if(h.attanims.Count == 0)
				{
					h.info = GameManager.GetInstance().GetHeroInfo(GameManager.GetInstance().savedata.trainsave.heroid);
					h.InitSelf(RoleType.HERO);

					h.skeleton.state.Event += PlayHitFx;
				}

				// About every 2 seconds the first attack animation plays once, and idle is queued
				// to start after that animation's length.
				if (this.animCDCounting > 2) {
					h.SetAnimation(h.attanims [0], false, false);
					h.AddAnimation ("idle",h.getAnimationLength(h.attanims [0]));
					this.animCDCounting = 0;
				}
			}

			// The level reached so far comes from elapsed minutes, total minus remaining:
			// trainneedtime 60 with 20 minutes left passes 40. After the end, remaining is
			// negative, so elapsed exceeds the total.
			int lv = GameManager.GetInstance ().GetHeroLvByTime (herosave.lv, GameManager.GetInstance().savedata.trainsave.targetlv, trainneedtime - (float)span1.TotalMinutes);
			trainlvText.text = "" + lv;
			// Finished state: full bar, the button becomes "complete training" and moves to the
			// centre.
			if (span1.TotalSeconds <= 0) {
				traintimeText.text = "训练完成";
				trainslider.fillAmount = 1;
				finishbtn.FindChild ("Text").GetComponent<Text> ().text = "完成训练";
				if (!GameManager.GetInstance ().guiding) {
					finishbtn.localPosition = new Vector3 (0, -174,0);
					// Runs once per finish, because overbtn is hidden here; it moves LvPanel's TV
					// focus to button 2 before overbtn disappears.
					if (overbtn.gameObject.activeSelf) {
						ControlUITV ct = transform.FindChild ("LvPanel").GetComponent<ControlUITV> ();
						ct.ChangeChooseBtn (2);
						ct.XInit = 1;
						overbtn.gameObject.SetActive (false);
					}
				}
				transform.FindChild ("HeroUpdateBtn/red").gameObject.SetActive (true);
				transform.FindChild ("LvPanel/ing/text").GetComponent<Text> ().text = "";
			} else {
				// Running state: the finish button acts as "stop training" and sits right of
				// overbtn, whose price covers the levels from the current level to the target.
				finishbtn.FindChild ("Text").GetComponent<Text> ().text = "停止训练";
				transform.FindChild ("LvPanel/ing/OverBtn/price").GetComponent<Text> ().text = "" + GameManager.GetInstance ().GetTrainPrice (lv, GameManager.GetInstance().savedata.trainsave.targetlv);
				transform.FindChild ("LvPanel/ing/text").GetComponent<Text> ().text = "训练中..";
				finishbtn.localPosition = new Vector3 (160, -174,0);
				overbtn.gameObject.SetActive (true);
				traintimeText.text = (span1.Hours < 10 ? "0" + span1.Hours : "" + span1.Hours) + ":" + (span1.Minutes < 10 ? "0" + span1.Minutes : "" + span1.Minutes) + ":" + (span1.Seconds < 10 ? "0" + span1.Seconds : "" + span1.Seconds);
				// Same elapsed/total ratio as the upgrade bar, with trainneedtime converted from
				// minutes to seconds.
				trainslider.fillAmount = ((float)(trainneedtime * 60 - span1.TotalSeconds)) / (trainneedtime * 60);
			}
		}
    }


	/// <summary>
	/// When the current training ends: trainsave.traintime parsed, plus trainneedtime minutes.
	/// </summary>
	DateTime targettraintime;

	Text traintimeText;
	Image trainslider;
	Transform finishbtn;
	Transform overbtn;
	Text trainlvText;
    Image slider;
    Text timeText;
    /// <summary>
    /// Copy of trainsave.updatetime; "0" means no upgrade is running, and any other value is a date
    /// string parsed into targettime.
    /// </summary>
    string updatetime;
    DateTime targettime;

    /// <summary>
    /// Opening reloads all state and re-shows the top-level elements that the sub-panel buttons
    /// hide; closing refreshes the main panel's red points and unregisters from UIControl.
    /// </summary>
    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            RefreshAll();

            // During a guide the panel is not registered with UIControl; the sub-panel openers
            // follow the same rule.
            if (!GameManager.GetInstance().guiding)
                UIControl.GetInstance().addUI(transform.gameObject);
			transform.FindChild ("di").gameObject.SetActive (true);
			transform.FindChild ("notice").gameObject.SetActive (true);
			transform.FindChild ("HeroStarBtn").gameObject.SetActive (true);
			transform.FindChild ("HeroUpdateBtn").gameObject.SetActive (true);
        }
        else
        {
            MainPanel.GetInstance().RefreshRedPoint();
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }
    /// <summary>
    /// Eases the grid content toward (-388, targetY) by a fraction of 5 × step per fixed step,
    /// stopping within 0.1 units in y. Inside FixedUpdate, Unity's Time.deltaTime returns the fixed
    /// step.
    /// </summary>
    void FixedUpdate()
    {
        if (Mathf.Abs(rect.content.localPosition.y - targetY) > 0.1f)
        {
            rect.content.localPosition = Vector2.Lerp(rect.content.localPosition, new Vector2(-388,targetY), 5 * Time.deltaTime);
        }
    }


    /// <summary>
    /// Must be called once with the panel root: it stores it as transform and caches widgets and
    /// listeners that every other method relies on.
    /// </summary>
    public void Init(Transform t)
    {
        transform = t;

        // Update and FixedUpdate reach Unity's frame loop through the delegates of this added
        // component.
        MonoComponent mono = t.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = Update;

        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        t.FindChild("TrainUpdateBtn").GetComponent<Button>().onClick.AddListener(TrainUpdateBtn);
        t.FindChild("HeroUpdateBtn").GetComponent<Button>().onClick.AddListener(HeroUpdateBtn);
        t.FindChild("HeroStarBtn").GetComponent<Button>().onClick.AddListener(HeroStarBtn);

        // Focus changes on the three top buttons go to OnChoose, which writes the matching hint
        // into notice.
        t.FindChild("TrainUpdateBtn").GetComponent<TVBtn>().tvonchoose = OnChoose;
        t.FindChild("HeroUpdateBtn").GetComponent<TVBtn>().tvonchoose = OnChoose;
        t.FindChild("HeroStarBtn").GetComponent<TVBtn>().tvonchoose = OnChoose;


        // Grid children become herolist entries in hierarchy order, which is the order
        // RefreshHeroList fills them in.
        Transform tfgrid = t.FindChild("ChooseHero/scroll/grid");
        foreach (Transform child in tfgrid)
        {
            trainheroiconUI item = new trainheroiconUI();
            item.Init(child);
            herolist.Add(item);
        }


        mono.OnFixedUpdate = FixedUpdate;
        rect = t.FindChild("ChooseHero/scroll").GetComponent<ScrollRect>();

        // Widgets of the ground-upgrade layer; slider and timeText are the ones Update drives.
        Transform tf = t.FindChild("UpdatePanel");
        slider = tf.FindChild("ing/Fill").GetComponent<Image>();
        timeText = tf.FindChild("ing/time").GetComponent<Text>();
        tf.FindChild("UpdateBtn").GetComponent<Button>().onClick.AddListener(UpdateTrainBtn);
        tf.FindChild("ing/OverBtn").GetComponent<Button>().onClick.AddListener(OverBtn);

		// Widgets of the hero-training "ing" view, refreshed every frame by Update while a hero
		// trains.
		Transform lvpanel = t.FindChild("LvPanel");
		traintimeText = lvpanel.FindChild("ing/time").GetComponent<Text>();
		trainslider = lvpanel.FindChild("ing/Fill").GetComponent<Image>();
		trainlvText = lvpanel.FindChild("ing/lv").GetComponent<Text>();
		finishbtn = lvpanel.FindChild("ing/FinishBtn");
		overbtn = lvpanel.FindChild("ing/OverBtn");
		finishbtn.GetComponent<Button>().onClick.AddListener(FinishBtn);
		overbtn.GetComponent<Button>().onClick.AddListener(LvOverBtn);
    }

    /// <summary>
    /// Shows a hint for the focused top button: btnIndex 5 the ground upgrade, 1 hero levels, 2
    /// hero stars. Any other index leaves the text as it was.
    /// </summary>
    void OnChoose(object o)
    {
        Text notice = transform.FindChild("notice/Text").GetComponent<Text>();
        switch (((TVBtn)o).btnIndex)
        {
            case 5:
                notice.text = "升级训练场，可以提高英雄的等级上限";
                break;
				case 1:
                notice.text = "升级英雄，可以大幅提高战力";
                break;
			case 2:
				notice.text = "英雄升星，可以大幅提高战力并改变形态";
                break;
        }

    }


	/// <summary>
	/// idx is a 1-based grid index. Scrolling is allowed for the first row, or when the button at
	/// btnindex exists and is active. The row is (idx - 1) / XCount: XCount 4 and idx 9 give row 2,
	/// btnindex 10 and targetY (int)(127.35 + 250) = 377.
	/// </summary>
	void ChangeScrollPos(int idx, bool reset)
	{
        ControlUITV xuitv = transform.FindChild("ChooseHero").GetComponent<ControlUITV>();
        int btnindex = (idx - 1) / xuitv.XCount  + xuitv.XCount * 2;
        if(idx <= xuitv.XCount || (btnindex <= xuitv.buttons.Length && xuitv.buttons[btnindex - 1].gameObject.activeSelf))
        {
            targetY = (int)(127.35f + (idx - 1) / xuitv.XCount * 125);
            // reset snaps the content immediately; otherwise FixedUpdate eases toward targetY.
            if (reset)
                rect.content.localPosition = new Vector2(-388, targetY);
        }
	}

	/// <summary>
	/// Opens the ground-upgrade layer and fills it from the save before it is registered.
	/// </summary>
	public void TrainUpdateBtn()
	{
		Transform tf = transform.FindChild("UpdatePanel");
		tf.gameObject.SetActive (true);
		RefreshUpdateState ();
		if (!GameManager.GetInstance ().guiding)
			UIControl.GetInstance ().addUI (tf.gameObject);
	}

    /// <summary>
    /// Rebuilds UpdatePanel from the save: the idle view with current and next level, or the
    /// running view with countdown and quick-finish price. It also resets info and updatetime,
    /// which Update and the buttons read.
    /// </summary>
    void RefreshUpdateState()
    {
        info = GameManager.GetInstance().GetTrainInfo(GameManager.GetInstance().savedata.trainsave.lv);

        Transform tf = transform.FindChild("UpdatePanel");
        Transform ingtf = tf.FindChild("ing");
        Transform currenttf = tf.FindChild("current");
        Transform nexttf = tf.FindChild("next");

        Text currentnote = currenttf.FindChild("note").GetComponent<Text>();
        Text nextnote = nexttf.FindChild("note").GetComponent<Text>();
        Text currentlv = currenttf.FindChild("lv").GetComponent<Text>();
        Text nextlv = nexttf.FindChild("lv").GetComponent<Text>();

        Transform tfbtn = tf.FindChild("UpdateBtn");
        Transform tfoverbtn = ingtf.FindChild("OverBtn");
        Text pricetxt = tfbtn.FindChild("price").GetComponent<Text>();
        Image moneyicon = tfbtn.FindChild("Image").GetComponent<Image>();

		ControlUITV ctr = tf.GetComponent<ControlUITV> ();

        updatetime = GameManager.GetInstance().savedata.trainsave.updatetime;
        // Idle: the current level's cap is shown, and the next level's cap is shown only if
        // GetTrainInfo returns one.
        if (updatetime == "0")
        {
			currenttf.gameObject.SetActive (true);
			ingtf.gameObject.SetActive (false);
            currentnote.text = "英雄等级上限 " + info.max;
            currentlv.text = "等级 " + GameManager.GetInstance().savedata.trainsave.lv;
            nextlv.text = "等级 " + (GameManager.GetInstance().savedata.trainsave.lv + 1);
            TrainInfo next = GameManager.GetInstance().GetTrainInfo(GameManager.GetInstance().savedata.trainsave.lv + 1);
            if (next != null)
            {
                currenttf.localPosition = new Vector3(-212, 0);
                nexttf.gameObject.SetActive(true);
                nextnote.text = "英雄等级上限 " + next.max;
				// The TV focus list's first slot points at the upgrade button in the idle state
				// and at the quick-finish button in the running state.
				ctr.buttons[0] = tfbtn.GetComponent<TVBtn> ();
                tfbtn.gameObject.SetActive(true);
                moneyicon.sprite = GameManager.GetInstance().GetPriceSprite(info.pricetype);
                moneyicon.SetNativeSize();
                pricetxt.text = info.price + "";
            }
            else
            {
                currenttf.localPosition = Vector2.zero;
                nexttf.gameObject.SetActive(false);
                tfbtn.gameObject.SetActive(false);
				ctr.buttons = new TVBtn[0];
            }
        }
        else
        {
			ingtf.gameObject.SetActive (true);
            nexttf.gameObject.SetActive(false);
			currenttf.gameObject.SetActive (false);
            // targettime must be set here for Update's countdown; timeText stays blank until the
            // next Update writes it.
            targettime = DateTime.Parse(updatetime);
            tfoverbtn.FindChild("price").GetComponent<Text>().text = info.quickprice + "";
            timeText.text = "";
            tfbtn.gameObject.SetActive(false);
			ctr.buttons[0] = tfoverbtn.GetComponent<TVBtn> ();
        }
		// Lets ControlUITV pick up the button slots changed above.
		ctr.refresh ();
    }

    /// <summary>
    /// Guide path: starts the upgrade with no level or money check.
    /// </summary>
    public void UpdateByGuide()
    {
        GameManager.GetInstance().SetTrainUpdateTime();
        RefreshUpdateState();
    }
    /// <summary>
    /// Starts an upgrade only when none is running, a next level exists and IsMoneyEnough accepts
    /// the price in info.pricetype.
    /// </summary>
    void UpdateTrainBtn()
    {
        if (updatetime == "0" && GameManager.GetInstance().GetTrainInfo(GameManager.GetInstance().savedata.trainsave.lv + 1) != null && GameManager.GetInstance().IsMoneyEnough(info.pricetype, info.price, true))
        {
            GameManager.GetInstance().SetTrainUpdateTime();
            RefreshUpdateState();
        }
    }

    /// <summary>
    /// TrainInfo for the ground's current level (cap, price, price type, quick price, needtime),
    /// reloaded by RefreshAll and RefreshUpdateState.
    /// </summary>
    TrainInfo info;
    /// <summary>
    /// Pays info.quickprice in currency type 2 to finish a running upgrade at once, with the same
    /// steps Update takes when the timer ends.
    /// </summary>
    void OverBtn()
    {
        if (updatetime != "0" && GameManager.GetInstance().IsMoneyEnough(2, info.quickprice, true))
        {
            GameManager.GetInstance().SetTrainUpdateOver();
            GameManager.GetInstance().SetTrainLvUp();
			SoundManager.PlaySound ("starup");
			NoticeUI.GetInstance().Refresh("训练场升级");
            RefreshUpdateState();
        }
    }
    /// <summary>
    /// Guide path: finishes the upgrade without charging.
    /// </summary>
    public void OverByGuide()
    {
		SoundManager.PlaySound ("starup");
        GameManager.GetInstance().SetTrainUpdateOver();
        GameManager.GetInstance().SetTrainLvUp();
        RefreshUpdateState();
    }
    // 英雄列表
    void RefreshHeroList(bool sort)
    {
        if (sort)
        {
            List<HeroSave> list = GameManager.GetInstance().GetMyHeroList();
            list.Sort(new HeroComparer());

            for (int i = 0; i < herolist.Count; i++)
            {
                if (i < list.Count)
                    herolist[i].Rfresh(list[i]);
                else
                    herolist[i].Rfresh(null);
            }
        }
        else
        {
            for (int i = 0; i < herolist.Count; i++)
            {
                herolist[i].Refresh();
            }
        }
    }

    /// <summary>
    /// Closes one layer per call, checked in this order: UpdatePanel, then ChooseHero (which also
    /// hides StarPanel and LvPanel), then LvPanel, and finally the panel itself. Each layer close
    /// re-shows the top-level elements.
    /// </summary>
    public void Close()
    {
		if (transform.FindChild ("UpdatePanel").gameObject.activeSelf) {
			transform.FindChild ("di").gameObject.SetActive (true);
			transform.FindChild ("notice").gameObject.SetActive (true);
			transform.FindChild ("HeroStarBtn").gameObject.SetActive (true);
			transform.FindChild ("HeroUpdateBtn").gameObject.SetActive (true);
			UIControl.GetInstance().closeUI(transform.FindChild ("UpdatePanel").gameObject);
			transform.FindChild ("UpdatePanel").gameObject.SetActive(false);
		}else if (transform.FindChild ("ChooseHero").gameObject.activeSelf) {
			transform.FindChild ("di").gameObject.SetActive (true);
			transform.FindChild ("notice").gameObject.SetActive (true);
			transform.FindChild ("HeroStarBtn").gameObject.SetActive (true);
			transform.FindChild ("HeroUpdateBtn").gameObject.SetActive (true);
			if (transform.FindChild ("StarPanel").gameObject.activeSelf) {
				transform.FindChild ("StarPanel").gameObject.SetActive (false);
			}
			if (transform.FindChild ("LvPanel").gameObject.activeSelf) {
				transform.FindChild ("LvPanel").gameObject.SetActive (false);
			}
			UIControl.GetInstance ().closeUI (transform.FindChild ("ChooseHero").gameObject);
			transform.FindChild ("ChooseHero").gameObject.SetActive (false);
		} else if (transform.FindChild ("LvPanel").gameObject.activeSelf) {
			transform.FindChild ("di").gameObject.SetActive (true);
			transform.FindChild ("notice").gameObject.SetActive (true);
			transform.FindChild ("HeroStarBtn").gameObject.SetActive (true);
			transform.FindChild ("HeroUpdateBtn").gameObject.SetActive (true);
			UIControl.GetInstance().closeUI(transform.FindChild ("LvPanel").gameObject);
			transform.FindChild ("LvPanel").gameObject.SetActive (false);
		}else 
		{
			Show (false);
			// A pending gift request is passed to the main panel once, and the flag is cleared.
			if (GameApplication.openGift) {
				MainPanel.GetInstance ().OpenGift ();
				GameApplication.openGift = false;
			}
		}
    }


	//英雄列表点击
	public void ClickHero(HeroSave save){
		// StarPanel open means the click buys a star; LvPanel open means it starts training. With
		// neither open, nothing happens.
		RoleInfo info = GameManager.GetInstance ().GetHeroInfo (save.id);
		if (transform.FindChild ("StarPanel").gameObject.activeSelf) {
			int price = GameManager.GetInstance ().GetUpdateStarPrice (info.quality, save.star);
			// Stars top out at 3; below that, a guide skips payment, and otherwise the price is
			// charged in currency type 2.
			if (save.star < 3) {
				if(GameManager.GetInstance().guiding || GameManager.GetInstance ().IsMoneyEnough (2, price, true)){
					GameManager.GetInstance ().UpAddStarHeroSave (save.id, 1);
					NoticeUpStar.GetInstance().Refresh(save.id);
					// Re-renders StarPanel for the clicked hero; btn null leaves the scroll where
					// it is.
					ChooseHero(save,null);
				}
			} else {
				NoticeUI.GetInstance().Refresh("此英雄已经升至最高星级");
			}
		}else if(transform.FindChild ("LvPanel").gameObject.activeSelf){
			// A new training starts only when no hero is training and the hero is below level 100.
			if (GameManager.GetInstance ().savedata.trainsave.heroid == 0) {
				if (save.lv < 100) {
					// During a guide, training starts at once; otherwise a confirmation dialog
					// calls TrainYes with save.
					if(GameManager.GetInstance().guiding)
					{
						TrainYes(save);
					}else
						NoticeUI.GetInstance().Refresh("是否开始训练英雄<color=#53E4FE>" +info.name + "</color>"
							, TrainYes, true, save);
				} else {
					NoticeUI.GetInstance().Refresh("英雄已满级!");
				}
			}
		}
	}

	// 进入训练界面 开始训练界面
	void TrainYes(object obj)
	{
		// Switches from hero choice to the running training view after recording the hero and
		// target level in the save.
		HeroSave save = (HeroSave)obj;
		transform.FindChild ("ChooseHero").gameObject.SetActive (false);
		UIControl.GetInstance ().closeUI (transform.FindChild ("ChooseHero").gameObject);
		if (!GameManager.GetInstance ().guiding)
			UIControl.GetInstance ().addUI (transform.FindChild ("LvPanel").gameObject);
		int lv = save.lv;
		// Target is 5 levels up, capped at 100: level 94 gives 99, and 95 or 97 give 100, because
		// a gap of exactly 5 already falls into the cap branch.
		if ((100 - save.lv) > 5) {
			lv = save.lv + 5;
		} else {
			lv = 100;
		}
		GameManager.GetInstance().SetTrainHero(save.id, lv);
		SoundManager.PlaySound ("trainstart");

		Transform tf = transform.FindChild ("LvPanel");
		tf.FindChild ("pre").gameObject.SetActive (false);
		tf.FindChild ("ing").gameObject.SetActive (true);
		// Sets herosave, trainneedtime and targettraintime, which Update needs from the next frame
		// on.
		RefreshTraining();
		// The model loaded by ChooseHero is moved out of pre/current (hidden with "pre") onto
		// LvPanel at the training position.
		if(herolvobj)
		{
			herolvobj.transform.parent = tf;
			herolvobj.transform.localPosition = new Vector3(-133, 40, 0);
		}
	}

	// 训练跳转
	void GotoTrainUpdate () {
		TrainUpdateBtn ();
	}

	/// <summary>
	/// Fills StarPanel with current versus next-star stats when it is open, and otherwise fills
	/// LvPanel's pre view with current versus target-level stats.
	/// </summary>
	public void ChooseHero(HeroSave save, TVBtn btn)
	{
		// A btn scrolls the grid to its row with easing; ClickHero passes null.
		if(btn!=null)ChangeScrollPos(btn.btnIndex, false);
		RoleInfo info = GameManager.GetInstance().GetHeroInfo(save.id);

		Transform starpanel = transform.FindChild ("StarPanel");
		Transform lvpanel = transform.FindChild ("LvPanel");
		if (starpanel.gameObject.activeSelf) {
            Text maxtxt = starpanel.FindChild("maxText").GetComponent<Text>();
			Transform tf = starpanel.FindChild ("pre");
			Transform current = tf.FindChild ("current");
			Transform next = tf.FindChild ("next");
			Text price = next.FindChild ("price").GetComponent<Text> ();

			Text att = current.FindChild ("att").GetComponent<Text> ();
			Text hp = current.FindChild ("hp").GetComponent<Text> ();
			Text def = current.FindChild ("def").GetComponent<Text> ();
			Text callnumtxt = current.FindChild ("callnum").GetComponent<Text> ();
			Text startxt = current.FindChild ("starText").GetComponent<Text> ();
			Transform tfstar = current.FindChild ("starlist");
			// Star icons are collected in hierarchy order; the first save.star of them are shown.
			List<Transform> starlist0 = new List<Transform>();
			foreach (Transform startf in tfstar) {
				starlist0.Add (startf);
			}

			Text att1 = next.FindChild ("att").GetComponent<Text> ();
			Text hp1 = next.FindChild ("hp").GetComponent<Text> ();
			Text def1 = next.FindChild ("def").GetComponent<Text> ();
			Text callnumtxt1 = next.FindChild ("callnum").GetComponent<Text> ();
			Text startxt1 = next.FindChild ("starText").GetComponent<Text> ();
			Transform tfstar1 = next.FindChild ("starlist");
			List<Transform> starlist1 = new List<Transform>();
			foreach (Transform startf in tfstar1) {
				starlist1.Add (startf);
			}

			Image quality0 = current.FindChild ("quality").GetComponent<Image> ();
			Image quality1 = next.FindChild ("quality").GetComponent<Image> ();
			quality0.sprite = GameManager.GetInstance ().GetSprite ("UI/heroquality/" + info.quality);
			quality0.SetNativeSize ();
			quality1.sprite = GameManager.GetInstance ().GetSprite ("UI/heroquality/" + info.quality);
			quality1.SetNativeSize ();

			startxt.text = "星数" + save.star;
			startxt1.text = "星数" + (save.star + 1);
			hp.text = Role.GetRoleHp(info, save.lv, save.star) + "";
			att.text = Role.GetRoleAtt(info,save.lv, save.star) + "";
			def.text = Role.GetRoleDef(info, save.lv, save.star) + "";
			// callnum is indexed by star - 1, so stars 1 to 3 read indices 0 to 2.
			callnumtxt.text = info.callnum[save.star-1] + "";
			for(int i=0;i<starlist0.Count;i++)
			{
				if(i<save.star)
				{
					starlist0[i].gameObject.SetActive(true);
				}else
				{
					starlist0[i].gameObject.SetActive(false);
				}
			}
			// Models from the previous selection are destroyed so only one pair exists.
			if(herostarobj01)
				UnityEngine.Object.Destroy(herostarobj01);
			if(herostarobj02)
				UnityEngine.Object.Destroy(herostarobj02);
				//英雄加载 设置显示的英雄
			string resname = "hero0" + save.id + "-" + save.star;
			// Prefab path is "role/hero0" + id + "-" + star, for example id 5 with star 2 gives
			// "role/hero05-2"; if it does not load, no model is shown.
			GameObject tempres = Resources.Load("role/" + resname) as GameObject;
			if (tempres != null)
			{
                GameObject tempobj = UnityEngine.Object.Instantiate(tempres) as GameObject;
                tempobj.transform.SetParent(current);
                tempobj.name = resname;
                // At 3 stars, the hero's uioffset shifts the model sideways.
                tempobj.transform.localPosition = new Vector3(49+(save.star==3?info.uioffset:0), 50, 0);
                tempobj.transform.localScale = Vector3.one;
                tempobj.transform.localScale = new Vector3(160, 160, 1);
                // The shadow gets sorting order 1 within its sorting layer.
                tempobj.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 1;
				herostarobj01 = tempobj;
			}
			// The next-star column exists only below 3 stars, where callnum[save.star] is the next
			// star's value.
			if(save.star<3)
			{
                // The arrow and yellow tint appear only when the next star raises callnum.
                if(info.callnum[save.star] > info.callnum[save.star-1])
                {
                    next.FindChild("callcountarrow").gameObject.SetActive(true);
                    callnumtxt1.color = new Color(251/255f, 255/255f, 0/255f);
                    }
                else
                {
                    next.FindChild("callcountarrow").gameObject.SetActive(false);
                    callnumtxt1.color = Color.white;
                }

				price.text = "" + GameManager.GetInstance ().GetUpdateStarPrice (info.quality, save.star);
                next.gameObject.SetActive(true);
                maxtxt.text = "";

				hp1.text = Role.GetRoleHp(info, save.lv, save.star+1) + "";
				att1.text = Role.GetRoleAtt(info,save.lv, save.star+1) + "";
				def1.text = Role.GetRoleDef(info, save.lv, save.star+1) + "";
				callnumtxt1.text = info.callnum[save.star] + "";
				for(int i=0;i<starlist1.Count;i++)
				{
					if(i< save.star+1)
					{
						starlist1[i].gameObject.SetActive(true);
					}else
					{
						starlist1[i].gameObject.SetActive(false);
					}
				}
				//英雄加载 设置显示的英雄
				resname = "hero0" + save.id + "-" + (save.star+1);
				tempres = Resources.Load("role/" + resname) as GameObject;
				if (tempres != null)
				{
					GameObject tempobj = UnityEngine.Object.Instantiate(tempres) as GameObject;
					tempobj.transform.SetParent(starpanel);
                    tempobj.name = resname;
                    tempobj.transform.localPosition = new Vector3(138 + ((save.star + 1)==3 ? info.uioffset:0), 50, 0);
					tempobj.transform.localScale = Vector3.one;
                    tempobj.transform.localScale = new Vector3(160, 160, 1);
                    tempobj.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 1;
					herostarobj02 = tempobj;
				}
                // The current column moves left beside next, or is centred at max stars.
                current.localPosition = new Vector3(-379, 0);
			}else
			{
                current.localPosition = new Vector3(-125, 0);
                maxtxt.text = "";
                next.gameObject.SetActive(false);
			}
		}else{

			// Level branch: two copies of the same prefab fill pre/current and pre/next; only the
			// first is kept in herolvobj, with its Hero component disabled until Update
			// initialises it.
			if(herolvobj)
				UnityEngine.Object.Destroy(herolvobj);
			if(herolvobj02)
				UnityEngine.Object.Destroy(herolvobj02);
			string resname = "hero0" + save.id + "-" + save.star;
			GameObject tempres = Resources.Load("role/" + resname) as GameObject;
			if (tempres != null)
			{
				GameObject tempobj = UnityEngine.Object.Instantiate(tempres) as GameObject;
				tempobj.transform.SetParent(lvpanel.FindChild("pre/current"));
				tempobj.name = resname;

                tempobj.transform.localPosition = new Vector3(-318 + (save.star == 3 ? info.uioffset : 0), 50, 0);
				tempobj.transform.localScale = Vector3.one;
				tempobj.transform.localScale = new Vector3(160, 160, 1);
   				tempobj.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 1;
                tempobj.GetComponent<Hero>().enabled = false;
					herolvobj = tempobj;
					tempobj = UnityEngine.Object.Instantiate(tempres) as GameObject;
					tempobj.transform.SetParent(lvpanel.FindChild("pre/next"));
					tempobj.name = resname;
                    tempobj.transform.localPosition = new Vector3(-29 + (save.star == 3 ? info.uioffset : 0), 50, 0);
					tempobj.transform.localScale = Vector3.one;
					tempobj.transform.localScale = new Vector3(160,160, 1);
					tempobj.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 1;
					herolvobj02 = tempobj;
			}
			Transform tfpre = lvpanel.FindChild("pre");
			Transform tfing = lvpanel.FindChild("ing");
			Image quality2 = tfing.FindChild("quality").GetComponent<Image>();
			Text maxtxt = tfpre.FindChild("maxText").GetComponent<Text>();
			Transform current = tfpre.FindChild("current");
			Transform next = tfpre.FindChild("next");
			Image quality = current.FindChild("quality").GetComponent<Image>();
			Image quality1 = next.FindChild("quality").GetComponent<Image>();
			Text currentlv = current.FindChild("lv").GetComponent<Text>();
			Text nextlv =  next.FindChild("lv").GetComponent<Text>();
			Text att = current.FindChild ("att").GetComponent<Text> ();
			Text hp = current.FindChild ("hp").GetComponent<Text> ();
			Text def = current.FindChild ("def").GetComponent<Text> ();
			Text att1 = next.FindChild ("att").GetComponent<Text> ();
			Text hp1 = next.FindChild ("hp").GetComponent<Text> ();
			Text def1 = next.FindChild ("def").GetComponent<Text> ();
			Transform tfstar = current.FindChild ("starlist");
			List<Transform> starlist0 = new List<Transform>();
			foreach (Transform startf in tfstar) {
				starlist0.Add (startf);
			}
			Transform tfstar1 = next.FindChild ("starlist");
			List<Transform> starlist1 = new List<Transform>();
			foreach (Transform startf in tfstar1) {
				starlist1.Add (startf);
			}
			// Both star rows are set from starlist0's count, so next's starlist needs at least as
			// many icons as current's.
			for(int i=0;i<starlist0.Count;i++)
			{
				if(i<save.star)
				{
					starlist0[i].gameObject.SetActive(true);
					starlist1[i].gameObject.SetActive(true);
				}else
				{
					starlist0[i].gameObject.SetActive(false);
					starlist1[i].gameObject.SetActive(false);
				}
			}
			// At level 100 only the current column shows; otherwise the target matches TrainYes's
			// rule of 5 levels up, capped at 100.
			if (save.lv >= 100) {
				next.gameObject.SetActive (false);
                maxtxt.text = "";
                current.localPosition = new Vector3(217, 0);
			} else {
                current.localPosition = new Vector3(-15, 0);
                maxtxt.text = "";
				next.gameObject.SetActive (true);
				int targetlv = 100;
				if ((100 - save.lv) > 5) {
					targetlv = save.lv + 5;
				}
				nextlv.text = "" + targetlv;
					hp1.text = Role.GetRoleHp(info, targetlv, save.star) + "";
					att1.text = Role.GetRoleAtt(info, targetlv, save.star) + "";
					def1.text = Role.GetRoleDef(info, targetlv, save.star) + "";
			}
			currentlv.text = "" + save.lv;
			hp.text = Role.GetRoleHp(info, save.lv, save.star) + "";
				att.text = Role.GetRoleAtt(info, save.lv, save.star) + "";
				def.text = Role.GetRoleDef(info, save.lv, save.star) + "";
			quality.sprite = GameManager.GetInstance ().GetSprite ("UI/heroquality/" + info.quality);
			quality1.sprite = GameManager.GetInstance ().GetSprite ("UI/heroquality/" + info.quality);
			quality.SetNativeSize ();
			quality1.SetNativeSize ();
			quality2.sprite = GameManager.GetInstance ().GetSprite ("UI/heroquality/" + info.quality);
			quality2.SetNativeSize ();

		}
	}

	// 完成训练
	public void FinishBtn()
	{
		if (GameManager.GetInstance ().savedata.trainsave.heroid != 0) {
			TimeSpan span = targettraintime - DateTime.Now;
			int lv = GameManager.GetInstance ().GetHeroLvByTime (herosave.lv, GameManager.GetInstance().savedata.trainsave.targetlv, trainneedtime - (float)span.TotalMinutes);
			UIControl.GetInstance ().closeUI (transform.FindChild ("LvPanel").gameObject);
			transform.FindChild ("ChooseHero").gameObject.SetActive (true);
			UIControl.GetInstance ().addUI (transform.FindChild ("ChooseHero").gameObject);
			// Levels are granted only if any were gained; otherwise the "training ended" notice is
			// shown.
			if (lv > herosave.lv) {
				int oldlv = herosave.lv;
				GameManager.GetInstance ().UpToLvHeroSave (GameManager.GetInstance().savedata.trainsave.heroid, lv);
				NoticeUpLv.GetInstance ().Refresh (herosave.id, oldlv);
			} else {
				NoticeUI.GetInstance ().Refresh ("训练结束");
			}
			GameManager.GetInstance ().SetTrainOver ();
			Transform tf = transform.FindChild ("LvPanel");
			tf.FindChild ("pre").gameObject.SetActive (true);
			tf.FindChild ("ing").gameObject.SetActive (false);
			RefreshHeroList(false);
		}
	}

	// 英雄等级训练结束
	public void LvOverBtn()
	{
		TimeSpan span = targettraintime - DateTime.Now;
		int lv = GameManager.GetInstance().GetHeroLvByTime (herosave.lv, GameManager.GetInstance().savedata.trainsave.targetlv, trainneedtime - (float)span.TotalMinutes);
		int price = GameManager.GetInstance ().GetTrainPrice (lv, GameManager.GetInstance().savedata.trainsave.targetlv);
		if(GameManager.GetInstance().IsMoneyEnough(2,price,true))
		{
			int oldlv = herosave.lv;
			GameManager.GetInstance().UpToLvHeroSave(GameManager.GetInstance().savedata.trainsave.heroid, GameManager.GetInstance().savedata.trainsave.targetlv);
			GameManager.GetInstance().SetTrainOver();
			UIControl.GetInstance().closeUI(transform.FindChild ("LvPanel").gameObject);
			UIControl.GetInstance().addUI(transform.FindChild("ChooseHero").gameObject);
			transform.FindChild ("ChooseHero").gameObject.SetActive(true);
			Transform tf = transform.FindChild ("LvPanel");
			tf.FindChild ("pre").gameObject.SetActive (true);
			tf.FindChild ("ing").gameObject.SetActive (false);
			NoticeUpLv.GetInstance ().Refresh (herosave.id, oldlv);
			RefreshHeroList(false);
		}
	}

	/// <summary>
	/// Guide path of LvOverBtn: no charge, and ChooseHero is registered with UIControl only outside
	/// a guide.
	/// </summary>
	public void LvOverByGuide()
	{
		int oldlv = herosave.lv;
		GameManager.GetInstance().UpToLvHeroSave(GameManager.GetInstance().savedata.trainsave.heroid, GameManager.GetInstance().savedata.trainsave.targetlv);
		GameManager.GetInstance().SetTrainOver();
		UIControl.GetInstance().closeUI(transform.FindChild ("LvPanel").gameObject);
		if(!GameManager.GetInstance().guiding)
			UIControl.GetInstance().addUI(transform.FindChild("ChooseHero").gameObject);
		transform.FindChild ("ChooseHero").gameObject.SetActive(true);
		Transform tf = transform.FindChild ("LvPanel");
		tf.FindChild ("pre").gameObject.SetActive (true);
		tf.FindChild ("ing").gameObject.SetActive (false);
		NoticeUpLv.GetInstance ().Refresh (herosave.id, oldlv);
		RefreshHeroList(false);
	}

	/// <summary>
	/// Opens LvPanel: with a hero training, it shows the running view and its model; otherwise it
	/// shows the pre view with the hero grid.
	/// </summary>
	public void HeroUpdateBtn()
	{
		ChangeScrollPos (1, true);
		Transform tf = transform.FindChild ("LvPanel");

		tf.gameObject.SetActive(true);
		if (GameManager.GetInstance ().savedata.trainsave.heroid != 0) {
			
			HeroSave save = GameManager.GetInstance ().GetHeroSaveInfo (GameManager.GetInstance ().savedata.trainsave.heroid);

			// Only herolvobj is replaced here; the model sits on the LvPanel root at scale 130
			// with Hero disabled, as Update expects.
			if(herolvobj)
				UnityEngine.Object.Destroy(herolvobj);
			string resname = "hero0" + save.id + "-" + save.star;
			GameObject tempres = Resources.Load("role/" + resname) as GameObject;
			if (tempres != null)
			{
				GameObject tempobj = UnityEngine.Object.Instantiate(tempres) as GameObject;
				tempobj.transform.SetParent(tf);
				tempobj.name = resname;
                tempobj.transform.localPosition = new Vector3(-133, 40, 0);
				tempobj.transform.localScale = Vector3.one;
                tempobj.transform.localScale = new Vector3(130, 130, 1);
                tempobj.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 1;
				herolvobj = tempobj;
                tempobj.GetComponent<Hero>().enabled = false;
			}

			if (!GameManager.GetInstance ().guiding)
				UIControl.GetInstance ().addUI (transform.FindChild ("LvPanel").gameObject);
			RefreshTraining ();
		} else {
			tf.FindChild ("pre").gameObject.SetActive (true);
			tf.FindChild ("ing").gameObject.SetActive (false);
			transform.FindChild ("ChooseHero").gameObject.SetActive (true);
			transform.FindChild ("ChooseHero").GetComponent<ControlUITV>().ChangeChooseBtn (1);
			if (!GameManager.GetInstance ().guiding)
				UIControl.GetInstance ().addUI (transform.FindChild ("ChooseHero").gameObject);
		}
		// The top-level elements are hidden while a sub-panel is open; Close and Show(true) bring
		// them back.
		transform.FindChild ("di").gameObject.SetActive (false);
		transform.FindChild ("notice").gameObject.SetActive (false);
		transform.FindChild ("HeroStarBtn").gameObject.SetActive (false);
		transform.FindChild ("HeroUpdateBtn").gameObject.SetActive (false);

	}

	/// <summary>
	/// Shows LvPanel's running view and reloads the training timing fields from the save.
	/// </summary>
	void RefreshTraining()
	{
		// The hero's info is read before the heroid check, so callers call this only with a hero
		// in training.
		RoleInfo info = GameManager.GetInstance().GetHeroInfo(GameManager.GetInstance().savedata.trainsave.heroid);
		Transform tf = transform.FindChild ("LvPanel");
		tf.FindChild ("pre").gameObject.SetActive (false);
		Transform ingtf = tf.FindChild ("ing");
		ingtf.gameObject.SetActive (true);
		Image quality = ingtf.FindChild ("quality").GetComponent<Image> ();
		quality.sprite = GameManager.GetInstance ().GetSprite ("UI/heroquality/" + info.quality);
		quality.SetNativeSize ();
		if (GameManager.GetInstance ().savedata.trainsave.heroid != 0) {
			herosave = GameManager.GetInstance ().GetHeroSaveInfo (GameManager.GetInstance ().savedata.trainsave.heroid);
			trainneedtime = GameManager.GetInstance ().GetHeroUpdateTime (herosave.lv,GameManager.GetInstance().savedata.trainsave.targetlv);
			targettraintime = DateTime.Parse (GameManager.GetInstance().savedata.trainsave.traintime).AddMinutes (trainneedtime);
		}
	}

	/// <summary>
	/// Opens StarPanel together with the hero grid, focused and scrolled to the first hero.
	/// </summary>
	public void HeroStarBtn()
	{
		Transform tf = transform.FindChild ("StarPanel");
		tf.gameObject.SetActive(true);

		transform.FindChild ("ChooseHero").gameObject.SetActive (true);
		transform.FindChild ("ChooseHero").GetComponent<ControlUITV>().ChangeChooseBtn (1);
		if (!GameManager.GetInstance ().guiding)
			UIControl.GetInstance ().addUI (transform.FindChild ("ChooseHero").gameObject);
		ChangeScrollPos (1, true);
		transform.FindChild ("di").gameObject.SetActive (false);
		transform.FindChild ("notice").gameObject.SetActive (false);
		transform.FindChild ("HeroStarBtn").gameObject.SetActive (false);
		transform.FindChild ("HeroUpdateBtn").gameObject.SetActive (false);
	}

	/// <summary>
	/// Reloads every field Update depends on, then rebinds the hero list sorted.
	/// </summary>
	public void RefreshAll()
	{
		info = GameManager.GetInstance().GetTrainInfo(GameManager.GetInstance().savedata.trainsave.lv);
		updatetime = GameManager.GetInstance().savedata.trainsave.updatetime;
		if (updatetime != "0")
		{
			targettime = DateTime.Parse(updatetime);
		}
		if (GameManager.GetInstance ().savedata.trainsave.heroid != 0) {
			herosave = GameManager.GetInstance ().GetHeroSaveInfo (GameManager.GetInstance ().savedata.trainsave.heroid);
			trainneedtime = GameManager.GetInstance ().GetHeroUpdateTime (herosave.lv, GameManager.GetInstance().savedata.trainsave.targetlv);
			targettraintime = DateTime.Parse (GameManager.GetInstance().savedata.trainsave.traintime).AddMinutes (trainneedtime);
		}
		RefreshHeroList (true);
	}

	/// <summary>
	/// Any Spine event from the trained hero's animations restarts the hit effect animation in
	/// LvPanel.
	/// </summary>
	private void PlayHitFx(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		this.transform.FindChild ("LvPanel/ing/fx").GetComponent<ImageAnimation> ().Reset ();
	}


	private static TrainPanel _instance;

	/// <summary>
	/// Creates the single instance on first call; Init must still be called on it with the panel
	/// root.
	/// </summary>
	public static TrainPanel GetInstance()
	{
		if (_instance == null)
		{
			_instance = new TrainPanel();
		}
		return _instance;
	}
}
