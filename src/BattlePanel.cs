/*
 * Drives the in-battle HUD as a lazily created singleton. Its Init binds every widget, initialises
 * the win, lose and pause panels under the same root, and builds one CardUI per child of cardlist
 * while registering each card's TVBtn with ControlUITV. Battle logic pushes state in through the
 * Refresh methods: health per side, energy count and fill, countdowns, time-over and auto-fight
 * overlays, and card states. RefreshCardCD subtracts Time.deltaTime, so it must be called once per
 * frame for cooldowns to run in real time. A card click asks Battle to summon its hero and starts
 * the cooldown only on success. LosePanel offers a retry, or a return to the main screen with a
 * BackType that tells the main screen where to go.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattlePanel : PanelBase
{
    Slider hpslider01;
    Slider hpslider02;
    Text hptext01;
    Text hptext02;
    Text mptimeText;
    Text mpcountText;
    Text starttimeText;

    Slider mpslider;
    Text timeText;
    Text levelText;

    /// <summary>
    /// Energy pip objects under mp/light; RefreshMp lights the first count of them.
    /// </summary>
    List<GameObject> mplist = new List<GameObject>();

    /// <summary>
    /// One card per child of cardlist in hierarchy order; RefreshCard assigns team heroes to the
    /// cards by the same index.
    /// </summary>
    public List<CardUI> cardlist = new List<CardUI>();

    MonoComponent mono;


    static BattlePanel _instance;

    public BattlePanel()
    {

    }

    public static BattlePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattlePanel();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        this.transform =t;
        mono = t.gameObject.AddComponent<MonoComponent>();
        // The result and pause panels are initialised here because they live under the battle
        // panel's root.
        WinPanel.GetInstance().Init(t.FindChild("WinPanel"));
        WinPanelRob.GetInstance().Init(t.FindChild("WinPanelRob"));
        WinPanelArena.GetInstance().Init(t.FindChild("WinPanelArena"));
        LosePanel.GetInstance().Init(t.FindChild("LosePanel"));
        LosePanelRob.GetInstance().Init(t.FindChild("LosePanelRob"));
        LosePanelArena.GetInstance().Init(t.FindChild("LosePanelArena"));
        PausePanel.GetInstance().Init(t.FindChild("PausePanel"));

        t.FindChild("PauseBtn").GetComponent<Button>().onClick.AddListener(PauseBtn);

        timeText = t.FindChild("time").GetComponent<Text>();
        starttimeText = t.FindChild("starttime").GetComponent<Text>();
        levelText = t.FindChild("level").GetComponent<Text>();

        Transform cardlistContent = t.FindChild("cardlist");
        // ControlUITV.buttons must already have a slot for every card child. Slots are filled in
        // card order, and refresh runs once after all are set.
        ControlUITV controlUITV=t.GetComponent<ControlUITV>();
        int j = 0;
        foreach (Transform var in cardlistContent)
        {
            CardUI card = new CardUI();
            card.Init(var);
            cardlist.Add(card);

            controlUITV.buttons[j++] = var.GetComponent<TVBtn>();
        }
        controlUITV.refresh();

        Transform mptf = t.FindChild("mp");
        mpcountText = mptf.FindChild("count").GetComponent<Text>();
        mpslider = mptf.FindChild("Slider").GetComponent<Slider>();
        mptimeText = mptf.FindChild("time").GetComponent<Text>();
        foreach (Transform var in mptf.FindChild("light"))
        {
            mplist.Add(var.gameObject);
        }

        hpslider01 = t.FindChild("hpSlider01").GetComponent<Slider>();
        hptext01 = hpslider01.transform.FindChild("value").GetComponent<Text>();

        hpslider02 = t.FindChild("hpSlider02").GetComponent<Slider>();
        hptext02 = hpslider02.transform.FindChild("value").GetComponent<Text>();
    }

    void PauseBtn()
    {
        // Pausing works only while setup or the battle is running; otherwise the button does
        // nothing. A timeScale of 0 stops deltaTime-driven updates, including card cooldowns,
        // until it is set back.
        if (Battle.GetInstance().battlestart || Battle.GetInstance().teamstart)
        {
            PausePanel.GetInstance().Show(true);
            Time.timeScale = 0;
            SoundManager.Pause();
        }
    }

    public void RefreshRankInfo()
    {
        // Widgets are looked up by path on every call. In arena mode this reads
        // BattleApplication.aiinfo, so it must run after the opponent has been chosen.
        Transform robinfo = transform.FindChild("robinfo");
        if (BattleApplication.gamemode == GameMode.ARENA)
        {
            robinfo.gameObject.SetActive(true);
            RankInfo myinfo = GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.rank);
            Image myicon = robinfo.FindChild("self/icon").GetComponent<Image>();
            Text myRankText = robinfo.FindChild("self/rank").GetComponent<Text>();
            Text myNameText = robinfo.FindChild("self/name").GetComponent<Text>();
            myicon.sprite = GameManager.GetInstance().GetSprite("UI/rank/" + myinfo.pic);
            myicon.SetNativeSize();
            myRankText.text = myinfo.name;
            myNameText.text = GameManager.GetInstance().savedata.account.nickname;


            Image aiicon = robinfo.FindChild("ai/icon").GetComponent<Image>();
            Text aiRankText = robinfo.FindChild("ai/rank").GetComponent<Text>();
            Text aiNameText = robinfo.FindChild("ai/name").GetComponent<Text>();
            RankInfo aiinfo = GameManager.GetInstance().GetRankInfo(BattleApplication.aiinfo.rank);
            aiicon.sprite = GameManager.GetInstance().GetSprite("UI/rank/" + aiinfo.pic);
            aiicon.SetNativeSize();
            aiNameText.text = BattleApplication.aiinfo.name;
            aiRankText.text = aiinfo.name;
        }
        else
        {
            robinfo.gameObject.SetActive(false);
        }
    }

    public void RefreshHp(RoleType type, float hp, float maxhp)
    {

        // The player's castle (HERO) feeds the first bar and the enemy castle the second. The text
        // truncates to ints, so 99.7 of 200 shows as 99/200.
        if (type == RoleType.HERO)
        {
            hpslider01.value = hp / maxhp;
            hptext01.text = (int)hp + "/" + (int)maxhp;
        }
        else
        {
            hpslider02.value = hp / maxhp;
            hptext02.text = (int)hp + "/" + (int)maxhp;
        }
    }

    public void RefreshTimeOver(bool b)
    {
        transform.FindChild("timeover").gameObject.SetActive(b);
    }

    public void RefreshMpTime(float sec, int mp)
    {
        // -100 marks a full bar. Otherwise the fill is mp * 0.2 plus a 0.14 share that grows as
        // sec falls from 7 to 0; with mp 2 and sec 3.5 this gives 0.4 + 0.07 = 0.47.
        if (sec == -100)
        {
            mpslider.value = 1;
        }
        else
        {
            mpslider.value = (7 - sec) / 7 * 0.14f + mp * 0.2f;
        }
    }

    public void RefreshMpTime(float per)
    {
        // Sets the fill directly, for callers that already have the fraction.
        mpslider.value = per;
    }


    IEnumerator scalemp(Transform target)
    {
        // Grows the scale by 1.2 per second until x reaches 1.4, then shrinks it by 1.6 per second
        // back to 1, stepping once per fixed update. The last step can end slightly past either
        // bound.
        while (target.localScale.x < 1.4f)
        {
            target.localScale = new Vector3(target.localScale.x + 0.4f * Time.deltaTime * 3, target.localScale.y + 0.4f * Time.deltaTime * 3, 1);
            yield return new WaitForFixedUpdate();
        }
        while (target.localScale.x > 1f)
        {
            target.localScale = new Vector3(target.localScale.x - 0.4f * Time.deltaTime * 4, target.localScale.y - 0.4f * Time.deltaTime * 4, 1);
            yield return new WaitForFixedUpdate();
        }
    }

    public void RefreshLevelName(string s)
    {
        levelText.text = s;
    }

    public void RefreshMp(int count,bool anim = false)
    {
        mpcountText.text = count + "";
        for (int i = 0; i < mplist.Count; i++)
        {
            if (i < count)
            {
                // Only the newest lit pip pulses, and stopping every coroutine on mono first keeps
                // a single pulse running. With count 3 and anim true, pip index 2 pulses.
                if (anim&&i == count - 1)
                {
                    mono.StopAllCoroutines();
                    mono.StartCoroutine(scalemp(mplist[i].transform));
                }
                mplist[i].SetActive(true);
            }
            else
            {
                mplist[i].SetActive(false);
            }
        }
    }

    public void RefreshStartTime(int sec)
    {
        // Zero clears the label. Otherwise only the seconds modulo 60 are shown under a fixed
        // label, so 75 shows 15.
        if (sec == 0)
        {
            starttimeText.text = string.Empty;
        }
        else
        {
            int s = sec % 60;
            starttimeText.text = "布阵阶段\n" + s;
        }
    }

    public void RefreshAutoFight(bool open)
    {
        GameObject go= transform.FindChild("autofight").gameObject;
        go.SetActive(open);
        // While a guide is running, UIControl's focus is left alone. Otherwise focus moves to the
        // overlay when it opens and back to the battle panel when it closes.
        if (open)
        {
            if(!GameManager.GetInstance().guiding)
                 UIControl.GetInstance().changeUIImmediately(go);
        }
        else
        {
            if (!GameManager.GetInstance().guiding)
                UIControl.GetInstance().changeUIImmediately(transform.gameObject);
        }
    }

    public void RefreshTime(int sec)
    {
        // Formats as minutes:seconds with the seconds padded to two digits, so 125 shows 2:05.
        int s = sec % 60;
        timeText.text = sec/60+":" + (s < 10 ? "0" : string.Empty) + s;
    }


    public void RefreshCardState()
    {
        for (int i = 0; i < cardlist.Count; i++)
        {
            cardlist[i].RefreshState();
        }
    }

    public void RefreshCardCD()
    {
        for (int i = 0; i < cardlist.Count; i++)
        {
            cardlist[i].RefreshCD();
        }
    }


    public void RefreshCard()
    {
        // Copies the saved team so the save is not changed. Remove drops only the first 0, so a
        // team of 5,0,7,0 gives cards 5 and 7, and the remaining 0 hides the third card.
        List<int> list = new List<int>(GameManager.GetInstance().savedata.account.teamlist);
        list.Remove(0);

        for (int i = 0; i < cardlist.Count; i++)
        {
            if (i < list.Count)
            {
                cardlist[i].Refresh(list[i]);
            }
            else
            {
                cardlist[i].Refresh(0);
            }
        }
    }

    public void Clear()
    {
        // Destroy takes effect at the end of the frame, so the children are still present for the
        // rest of the current one.
        Transform gameui = transform.FindChild("gameui");
        foreach (Transform var in gameui)
        {
            GameObject.Destroy(var.gameObject);
        }
    }

}

/// <summary>
/// Card for one summonable hero. callcount holds the remaining summons, with 1000 meaning no limit,
/// and cdcounting holds the seconds left on the cooldown, with 0 or less meaning ready.
/// </summary>
public class CardUI
{
    HeroSave save;
    public RoleInfo info;
    int callcount;
    public float cdcounting;

    Image di;
    Image icon1;
    Image icon2;
    Text nameText;
    Text costText;
    Text lvText;
    Text countText;

    Transform transform;

    public CardUI()
    {

    }

    public void Init(Transform t)
    {
        transform = t;
        di = t.FindChild("di").GetComponent<Image>();
        icon1 = t.FindChild("icon1").GetComponent<Image>();
        icon2 = t.FindChild("icon2").GetComponent<Image>();
        nameText = t.FindChild("name").GetComponent<Text>();
        costText = t.FindChild("cost").GetComponent<Text>();
        lvText = t.FindChild("lv").GetComponent<Text>();
        countText = t.FindChild("count").GetComponent<Text>();

        t.GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void RefreshCD()
    {
        if (info == null)
        {
            return;
        }

        // The fill runs from 0 just after a summon to 1 when ready. With callcd 10 and 4 seconds
        // left it is 0.6.
        if (cdcounting > 0)
        {
            cdcounting -= Time.deltaTime;
            if (cdcounting <= 0)
            {
                icon2.fillAmount = 1;
            }
            else
            {
                icon2.fillAmount = (info.callcd - cdcounting) / info.callcd;
            }
        }
    }

    public void RefreshState()
    {
        // Shows the over mask when the battle's mp is below the hero's cost. With no summons left,
        // the mask is left as it was.
        if (callcount > 0)
        {
            if (info != null && Battle.GetInstance().mp >= info.cost)
            {
                transform.FindChild("over").gameObject.SetActive(false);               
            }
            else
            {
                transform.FindChild("over").gameObject.SetActive(true);
            }
        }
    }

    void SetCountState(bool open)
    {
        transform.FindChild("over").gameObject.SetActive(!open);
    }

    public void Refresh(int id)
    {
        // Id 0 marks an empty slot: info is cleared so clicks and cooldown updates do nothing, and
        // the card is hidden. Any other id resets the cooldown and fill and reloads the sprites
        // and labels.
        if (id == 0)
        {
            info = null;
            transform.gameObject.SetActive(false);
            return;
        }
        transform.gameObject.SetActive(true);
        info = GameManager.GetInstance().GetHeroInfo(id);
        save = GameManager.GetInstance().GetHeroSaveInfo(info.id);

        di.sprite = GameManager.GetInstance().GetSprite("UI/battle/" + (int)info.quality);
        icon1.sprite = icon2.sprite = GameManager.GetInstance().GetSprite("UI/heroicon/" + id);
        cdcounting = 0;
        icon2.fillAmount = 1;

        // A callcount of 0 in the hero data means unlimited summons, stored as 1000 with no count
        // text.
        if (info.callcount == 0)
        {
            callcount = 1000;
            countText.text = string.Empty;
        }
        else
        {
            callcount = info.callcount;

            countText.text = "x" + callcount;
        }
        SetCountState(true);


        nameText.text = info.name;
        costText.text = info.cost + "";
        lvText.text = string.Empty + save.lv;
    }

    public void OnClick()
    {
        if (info == null)
        {
            return;
        }

        // Heroes with unlimited summons pass this check whatever callcount holds. The cooldown
        // starts, and a limited hero's count drops, only when CallHero returns true, so a failed
        // summon leaves the card ready.
        if (callcount > 0 || info.callcount == 0)
        {
            if (cdcounting <= 0)
            {
                if (Battle.GetInstance().CallHero(info, save))
                {
                    cdcounting = info.callcd;
                    if (info.callcount != 0)
                    {
                        callcount--;
                        countText.text = "x" + callcount;
                        if (callcount == 0)
                        {
                            SetCountState(false);
                        }
                    }
                }
            }
            else
            {
                Debug.Log("还在CD中");
                SoundManager.PlaySound("cant");
            }
        }
        else
        {
            Debug.Log("没次数了");
        }
    }
}

/// <summary>
/// Defeat screen. The upgrade and back buttons set GameApplication.backtype before returning to the
/// main screen, so the main screen knows which screen to open. The retry button closes the panel
/// and reloads the battle directly.
/// </summary>
public class LosePanel : PanelBase
{
    static LosePanel _instance;

    public LosePanel()
    {

    }

    public static LosePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LosePanel();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        transform = t;
        t.FindChild("AgainBtn").GetComponent<Button>().onClick.AddListener(AgainBtn);
        t.FindChild("BackBtn").GetComponent<Button>().onClick.AddListener(BackBtn);

        t.FindChild("PubBtn").GetComponent<Button>().onClick.AddListener(PubBtn);
        t.FindChild("CastleBtn").GetComponent<Button>().onClick.AddListener(CastleUpdateBtn);
        t.FindChild("TrainBtn").GetComponent<Button>().onClick.AddListener(TrainBtn); 
    }

    void PubBtn()
    {
        GameApplication.backtype = BackType.PUB;
        Show(false);
        UIControl.GetInstance().BacktoMain();
    }

    void CastleUpdateBtn()
    {
        GameApplication.backtype = BackType.CASTLEUP;
        Show(false);
        UIControl.GetInstance().BacktoMain();
    }

    void TrainBtn()
    {
        GameApplication.backtype = BackType.TRAIN;
        Show(false);
        UIControl.GetInstance().BacktoMain();
    }

    void AgainBtn()
    {
        Show(false);
        UIControl.GetInstance().GotoBattle();
    }

    void BackBtn()
    {
        GameApplication.backtype = BackType.BATTLE;
        Show(false);
        UIControl.GetInstance().BacktoMain();
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            // Stops sound and gives this panel the UI focus when shown; hiding relies only on the
            // base Show.
            SoundManager.Stop();
            UIControl.GetInstance().changeUI(transform.gameObject);
            
        }
    }
}
