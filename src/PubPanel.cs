/*
 * Runs a hero shop and a rob-battle preview. PubPanel lists the offers stored in
 * GameManager.savedata.pubsaves, PubReviewPanel shows one offer and buys it, and RobPanel previews
 * an AI opponent before a ROB battle. Each panel is a lazily created singleton that Init binds to
 * a scene Transform, so Init must run before Show or any UI method. Offers are rolled per quality,
 * reordered by quality and saved. They are rerolled when the oldest offer's calendar day has
 * passed or 12 hours have elapsed, and a per-frame countdown also rerolls at its deadline. A
 * purchase in the review panel calls back into PubPanel.UpdateData, which replaces the bought
 * slot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Shop list panel; slot i of ItemList always shows pubsaves[i], so the order of the saved list is
/// the on-screen order.
/// </summary>
public class PubPanel : PanelBase {
    private static PubPanel _instance;

    private GameObject BackBtn;
    private GameObject RefreshBtn;
    private GameObject PubReviewPanelObj;
    private Text refreshtime;
    /// <summary>
    /// Added to the panel's GameObject in Init; its OnUpdate callback drives update every frame.
    /// </summary>
    MonoComponent mono;

    /// <summary>
    /// One PubItem per child of shopItems, in hierarchy order; the child count caps how many offers
    /// can be shown.
    /// </summary>
    List<PubItem> ItemList = new List<PubItem>();
    /// <summary>
    /// Deadline for the automatic reroll; DateTime.MinValue means no countdown is running.
    /// </summary>
    private DateTime nextrefreshtime;

    public PubPanel()
    {
        
    }

    /// <summary>
    /// Created on first call without a transform; Init supplies it.
    /// </summary>
    public static PubPanel GetInstance() {
        if (_instance == null) {
            _instance = new PubPanel();
        }
        return _instance;
    }

	/// <summary>
	/// Caches children by path; if a named child is missing, FindChild returns null and the
	/// following .gameObject or GetComponent call throws NullReferenceException.
	/// </summary>
	public void Init(Transform tran)
	{
		transform = tran;
		BackBtn = transform.FindChild ("BackButton").gameObject;
        RefreshBtn = transform.FindChild("RefreButton").gameObject;
        BackBtn.transform.GetComponent<Button> ().onClick.AddListener (BackButton);
        RefreshBtn.transform.GetComponent<Button>().onClick.AddListener(RefreButton);
        refreshtime = transform.FindChild("refreshtime/time").GetComponent<Text>();

        Transform shops = transform.FindChild ("shopItems").transform;
        // Cleared first so a repeated Init rebuilds the slots instead of appending a second set.
        ItemList.Clear();
        foreach(Transform item in shops)
        {
            PubItem itembtn = new PubItem();
            itembtn.Init(item);
            ItemList.Add(itembtn);
            TVBtn tvbtn = item.GetComponent<TVBtn>();
        }
        PubReviewPanelObj = transform.FindChild("PubReviewPanel").gameObject;
        // The review panel is a shared singleton; a null transform means it has not been bound
        // yet, so it is bound once to this panel's child.
        if (PubReviewPanel.GetInstance().transform == null)
        {
            PubReviewPanel.GetInstance().Init(PubReviewPanelObj.transform);
        }
        ResetUI();
        // Added last because update reads refreshtime and savedata, which must already be set when
        // the first callback arrives.
        mono = transform.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = update;
	}

    public override void Show(bool b)
    {
        // Runs before the panel is shown so expired offers are rerolled before UpdateData fills the
        // slots. The result is unused; checkrefresh always returns false.
        checkrefresh();
        base.Show(b);
        if(b)
        {
            UpdateData();
            // While guiding, the panel is shown but not registered with UIControl.
            if (GameManager.GetInstance().guiding == false)
            {
                UIControl.GetInstance().addUI(transform.gameObject);
            }
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }

    /// <summary>
    /// Keeps ControlUITV focus on something visible. If the focused button was hidden (for example,
    /// a slot emptied by UpdateUI), focus moves to the first active shop slot, or to the refresh
    /// button when no slot is active.
    /// </summary>
    public void refreshChooseBtn()
    {
        ControlUITV ui = transform.GetComponent<ControlUITV>();
        if (ui != null && ui.nowBtn != null && ui.nowBtn.gameObject.activeSelf == false)
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (ItemList[i].transform.gameObject.activeSelf)
                {
                    ui.ChangeChooseBtn(ItemList[i].transform.GetComponent<TVBtn>());
                    break;
                }
            }
            if (ui.nowBtn.gameObject.activeSelf == false)
            {
                ui.ChangeChooseBtn(RefreshBtn.GetComponent<TVBtn>());
            }
        }
    }

    /// <summary>
    /// Initial state: review view hidden, offer list visible.
    /// </summary>
    void ResetUI()
    {
        PubReviewPanelObj.SetActive(false);
        ActiveShopItems(true);
    }

    /// <summary>
    /// Finds the earliest refreshTime among the offers and rerolls everything if that time is on
    /// another calendar day or at least 12 hours old. Example: oldest offer at 23:00, now 01:00 the
    /// next day, so DayOfYear differs and the offers reroll after only 2 hours. Offers from 08:00
    /// with now at 20:30 reroll on the 12.5-hour rule.
    /// </summary>
    bool checkrefresh()
    {
        DateTime minTime = DateTime.MinValue;
        for (int i = 0; i < GameManager.GetInstance().savedata.pubsaves.Count; i++)
        {
            DateTime datetime = GameManager.GetInstance().savedata.pubsaves[i].refreshTime;
            // DateTime.MinValue serves as "unset", so the first entry is always taken.
            if (minTime == DateTime.MinValue || datetime < minTime)
            {
                minTime = datetime;
            }
        }
        // With no offers there is nothing to expire; UpdateData rolls a fresh set.
        if (minTime != DateTime.MinValue)
        {
            DateTime nowtime = DateTime.Now;
            TimeSpan ts = nowtime - minTime;
            // Year is compared as well because DayOfYear alone can match across different years.
            if (nowtime.Year != minTime.Year || nowtime.DayOfYear != minTime.DayOfYear || ts.TotalHours >= 12)
            {
                Debug.Log("刷新~~~");
                refreshAllShop();
            }
        }
        return false;
    }

    /// <summary>
    /// Per frame: shows HH:MM:SS until nextrefreshtime, then rerolls once. Clearing nextrefreshtime
    /// stops it firing again until UpdateData sets a new deadline.
    /// </summary>
    void update()
    {
        // An empty offer list hides the countdown and skips the timer entirely; offers show it again.
        if (GameManager.GetInstance().savedata.pubsaves.Count == 0)
        {
            // Hides the countdown's parent object, not just its text.
            refreshtime.transform.parent.gameObject.SetActive(false);
            return;
        }
        refreshtime.transform.parent.gameObject.SetActive(true);
        DateTime nowtime = System.DateTime.Now;

        //刷新倒计时
        if (nextrefreshtime != DateTime.MinValue)
        {
            // Example: 1 h 5 min 9 s left prints "01:05:09". The deadline is set 12 hours after an
            // offer time, so Hours stays below 24 and the day part of the TimeSpan is not needed.
            TimeSpan ts = nextrefreshtime - nowtime;
            if (ts.TotalSeconds > 0)
            {
                refreshtime.text = (ts.Hours < 10 ? "0" + ts.Hours : string.Empty + ts.Hours) + ":" +
                    (ts.Minutes < 10 ? "0" + ts.Minutes : string.Empty + ts.Minutes) + ":" +
                    (ts.Seconds < 10 ? "0" + ts.Seconds : string.Empty + ts.Seconds);
            }
            else
            {
                Debug.Log("0点刷新~~~~~~" + nowtime.ToString());
                // Cleared before refreshAllShop so this branch runs once; UpdateData then sets a
                // new deadline.
                nextrefreshtime = DateTime.MinValue;
                refreshtime.text = string.Empty;
                refreshAllShop();
            }
        }
    }

    /// <summary>
    /// Clearing the list makes UpdateData take its full-roll branch.
    /// </summary>
    public void refreshAllShop()
    {
        GameManager.GetInstance().savedata.pubsaves.Clear();
        UpdateData();
    }

    /// <summary>
    /// Rolls or repairs the offer list, saves it when changed, sets the next deadline and redraws.
    /// An empty list takes the full-roll branch. Otherwise, only slots that are bought or whose
    /// hero is already owned get replaced.
    /// </summary>
    public void UpdateData()
    {
        if (GameManager.GetInstance().savedata.pubsaves.Count == 0)
        {
            // Quality is read as the integers 1 through the number of Quality members, because of
            // the cast of i + 1.
            for (int i = 0; i < Enum.GetValues(typeof(Quality)).Length; i++)
            {
                List<RoleInfo> qualitylist = GameManager.GetInstance().GetHeroInfoByQuality((Quality)(i + 1));
                if (qualitylist.Count > 0)
                {
                    // -1 marks an unused pick; at most two offers per quality.
                    int[] finallist = new int[2] { -1, -1 };
                    // With more than two candidates, two distinct indices are drawn, redrawing
                    // while the new index is already picked. With one or two candidates, they are
                    // taken in order.
                    if (qualitylist.Count > 2)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            int index = UnityEngine.Random.Range(0, qualitylist.Count);
                            while (System.Array.IndexOf(finallist, index) != -1)
                            {
                                index = UnityEngine.Random.Range(0, qualitylist.Count);
                            }
                            finallist[j] = index;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < qualitylist.Count; j++)
                        {
                            finallist[j] = j;
                        }
                    }
                    // EPIC keeps only its first pick.
                    if (i + 1 == (int)Quality.EPIC)
                    {
                        finallist[1] = -1;
                    }
                    else if (i + 1 == (int)Quality.NORMAL && GameManager.GetInstance().guiding)
                    {
                        for (int j = 0; j < qualitylist.Count; j++)
                        {
                            if (qualitylist[j].id == 2)
                            {
                                finallist[1] = j;
                            }
                        }
                    }
                    foreach (int index in finallist)
                    {
                        if (index >= 0)
                        {
                            RoleInfo info = qualitylist[index];
                            PubSave pubsave = new PubSave();
                            pubsave.id = info.id;
                            // Every offer rolled here gets the current time, so the whole set
                            // expires together.
                            pubsave.refreshTime = System.DateTime.Now;
                            pubsave.buytime = 0;
                            GameManager.GetInstance().savedata.pubsaves.Add(pubsave);
                        }
                    }
                }
            }
            // Adjacent swaps move higher-quality offers toward the end of the list, so lower
            // qualities fill the first slots.
            for (int ii = 0; ii < GameManager.GetInstance().savedata.pubsaves.Count; ii++)
            {
                for (int jj = ii; jj < GameManager.GetInstance().savedata.pubsaves.Count - 1; jj++)
                {
                    RoleInfo info1 = GameManager.GetInstance().GetHeroInfo(GameManager.GetInstance().savedata.pubsaves[jj].id);
                    RoleInfo info2 = GameManager.GetInstance().GetHeroInfo(GameManager.GetInstance().savedata.pubsaves[jj + 1].id);
                    if (info1.quality > info2.quality)
                    {
                        PubSave pubsave = GameManager.GetInstance().savedata.pubsaves[jj];
                        GameManager.GetInstance().savedata.pubsaves[jj] = GameManager.GetInstance().savedata.pubsaves[jj + 1];
                        GameManager.GetInstance().savedata.pubsaves[jj + 1] = pubsave;
                    }
                }
            }
            GameManager.GetInstance().SaveDataPubSaves(GameManager.GetInstance().savedata.pubsaves, true);
        }
        else
        {
            // Set when any slot qualified for replacement, so the list is reordered and saved only
            // if something may have changed.
            bool rerolled = false;
            for (int i = 0; i < GameManager.GetInstance().savedata.pubsaves.Count; i++)
            {
                // A slot is replaced if it was bought (buytime > 0) or the player already owns
                // that hero.
                if (GameManager.GetInstance().savedata.pubsaves[i].buytime > 0 || GameManager.GetInstance().GetHeroSaveInfo(GameManager.GetInstance().savedata.pubsaves[i].id) != null)
                {
                    rerolled = true;
                    RoleInfo tempinfo = GameManager.GetInstance().GetHeroInfo(GameManager.GetInstance().savedata.pubsaves[i].id);
                    // Candidates share the old offer's quality, so the slot keeps its quality
                    // tier.
                    List<RoleInfo> templist = GameManager.GetInstance().GetHeroInfoByQuality(tempinfo.quality);
                    for (int j = 0; j < templist.Count; j++)
                    {
                        // Drops candidates that are already offered, including this slot's own
                        // hero; j-- compensates for the shift after RemoveAt.
                        if (GameManager.GetInstance().GetPubSaveByID(templist[j].id) != null)
                        {
                            templist.RemoveAt(j);
                            j--;
                        }
                    }
                    if (templist.Count > 0)
                    {
                        // The new offer gets a fresh refreshTime, so it expires later than the
                        // rest of the list.
                        int randindex = UnityEngine.Random.Range(0, templist.Count);
                        PubSave pubsave = new PubSave();
                        pubsave.id = templist[randindex].id;
                        pubsave.refreshTime = System.DateTime.Now;
                        pubsave.buytime = 0;
                        GameManager.GetInstance().savedata.pubsaves[i] = pubsave;
                    }
                    else
                    {

                    }

                    // Only reached when no replacement was found and the slot is still marked
                    // bought. That slot is then dropped, and the loop steps back so the entry
                    // shifted into it is checked too.
                    if (GameManager.GetInstance().savedata.pubsaves[i].buytime > 0)
                    {
                        GameManager.GetInstance().savedata.pubsaves.RemoveAt(i);
                        i--;
                    }
                }
            }
            if (rerolled)
            {
                for (int ii = 0; ii < GameManager.GetInstance().savedata.pubsaves.Count; ii++)
                {
                    for (int jj = ii; jj < GameManager.GetInstance().savedata.pubsaves.Count - 1; jj++)
                    {
                        RoleInfo info1 = GameManager.GetInstance().GetHeroInfo(GameManager.GetInstance().savedata.pubsaves[jj].id);
                        RoleInfo info2 = GameManager.GetInstance().GetHeroInfo(GameManager.GetInstance().savedata.pubsaves[jj + 1].id);
                        if (info1.quality > info2.quality)
                        {
                            PubSave pubsave = GameManager.GetInstance().savedata.pubsaves[jj];
                            GameManager.GetInstance().savedata.pubsaves[jj] = GameManager.GetInstance().savedata.pubsaves[jj + 1];
                            GameManager.GetInstance().savedata.pubsaves[jj + 1] = pubsave;
                        }
                    }
                }
                GameManager.GetInstance().SaveDataPubSaves(GameManager.GetInstance().savedata.pubsaves, true);
            }
        }

        // The next deadline is the oldest offer plus 12 hours, for example an oldest offer at
        // 09:15 gives 21:15. With no offers, the deadline is now plus 12 hours.
        DateTime minTime = DateTime.MinValue;
        for (int i = 0; i < GameManager.GetInstance().savedata.pubsaves.Count; i++)
        {
            DateTime datetime = GameManager.GetInstance().savedata.pubsaves[i].refreshTime;
            if (minTime == DateTime.MinValue || datetime < minTime)
            {
                minTime = datetime;
            }
        }
        if (minTime != DateTime.MinValue)
        {
            nextrefreshtime = minTime.AddHours(12);
        }
        else
        {
            nextrefreshtime = System.DateTime.Now.AddHours(12);
        }

        UpdateUI();
    }
    /// <summary>
    /// Fills slots from the offer list; extra slots get null data and are hidden. For example, 5
    /// slots and 3 offers hide slots 3 and 4.
    /// </summary>
    public void UpdateUI()
    {
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (i < GameManager.GetInstance().savedata.pubsaves.Count)
            {
                ItemList[i].updateData(GameManager.GetInstance().savedata.pubsaves[i]);
                ItemList[i].transform.gameObject.SetActive(true);
            }
            else
            {
                ItemList[i].updateData(null);
                ItemList[i].transform.gameObject.SetActive(false);
            }
        }
        // Runs after slot visibility changes so focus does not stay on a slot just hidden.
        refreshChooseBtn();
        // With no offers the refresh button is hidden, and update hides the countdown too.
        if (GameManager.GetInstance().savedata.pubsaves.Count == 0)
        {
            transform.FindChild("RefreButton").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("RefreButton").gameObject.SetActive(true);
        }
    }

    public void ActiveShopItems(bool b)
    {
        transform.FindChild("shopItems").gameObject.SetActive(b);
    }

    /// <summary>
    /// A null offer is ignored. The slot list is hidden while the review is open, and
    /// PubReviewPanel.Show(false) shows it again.
    /// </summary>
    public void ShowPubReviewPanel(PubSave pubdata)
    {
        if (pubdata != null)
        {
            ActiveShopItems(false);
            PubReviewPanel.GetInstance().Show(true);
            PubReviewPanel.GetInstance().UpdateData(pubdata);
        }
    }

	/// <summary>
	/// Closes the shop, then opens a pending gift once and clears the flag so it does not reopen.
	/// </summary>
	void BackButton()
	{
		Show (false);
        if(GameApplication.openGift == true)
        {
            MainPanel.GetInstance().OpenGift();
            GameApplication.openGift = false;
        }
	}

    /// <summary>
    /// Discards every offer, bought or not, and rolls a fresh set, but only when IsMoneyEnough
    /// returns true.
    /// </summary>
    void RefreButton()
    {
        if(GameManager.GetInstance().IsMoneyEnough(2,20,true))
        {
            refreshAllShop();
        }
    }
}

/// <summary>
/// Detail view for one offer; thisshopsave holds the offer being shown and the one onBuyBtn acts
/// on.
/// </summary>
public class PubReviewPanel : PanelBase
{
    private static PubReviewPanel _instance;

    private GameObject BuyBtn;
    private GameObject BackBtn;

    PubSave thisshopsave;

    Image qualityimage;
    Text destext;
    Slider hpSlider;
    Slider attSlider;
    Slider fySlider;
    Text hptext;
    Text atttext;
    Text fytext;
    GameObject herostar1;
    GameObject herostar2;
    GameObject herostar3;
    Text pricetext;

    public PubReviewPanel()
    {

    }

    public static PubReviewPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PubReviewPanel();
        }
        return _instance;
    }

    /// <summary>
    /// Bound once by PubPanel.Init; looks up children by fixed paths, and ResetUI at the end needs
    /// all of them cached.
    /// </summary>
    public void Init(Transform tran)
    {
        transform = tran;
        BuyBtn = transform.FindChild("BuyButton").gameObject;
        pricetext = BuyBtn.transform.FindChild("price").GetComponent<Text>();
        BackBtn = transform.FindChild("BackButton").gameObject;
        BuyBtn.transform.GetComponent<Button>().onClick.AddListener(onBuyBtn);
        BackBtn.transform.GetComponent<Button>().onClick.AddListener(onBackBtn);
        qualityimage = transform.FindChild("Image_bg/Image_qua").GetComponent<Image>();
        destext = transform.FindChild("Image_bg1/Image_bg3/destext").GetComponent<Text>();
        hpSlider = transform.FindChild("Image_bg1/Image_bg4/hp/Slider").GetComponent<Slider>();
        attSlider = transform.FindChild("Image_bg1/Image_bg4/att/Slider").GetComponent<Slider>();
        fySlider = transform.FindChild("Image_bg1/Image_bg4/fy/Slider").GetComponent<Slider>();
        hptext = transform.FindChild("Image_bg1/Image_bg5/hptext/text").GetComponent<Text>();
        atttext = transform.FindChild("Image_bg1/Image_bg5/atttext/text").GetComponent<Text>();
        fytext = transform.FindChild("Image_bg1/Image_bg5/fytext/text").GetComponent<Text>();
        herostar1 = transform.FindChild("HeroIcon/star1").gameObject;
        herostar2 = transform.FindChild("HeroIcon/star2").gameObject;
        herostar3 = transform.FindChild("HeroIcon/star3").gameObject;
        ResetUI();
    }

    /// <summary>
    /// Closing also restores PubPanel's slot list, which ShowPubReviewPanel hid.
    /// </summary>
    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            if (GameManager.GetInstance().guiding == false)
            {
                UIControl.GetInstance().addUI(transform.gameObject);
            }
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
            PubPanel.GetInstance().ActiveShopItems(true);
        }
    }

    /// <summary>
    /// Destroys the hero models under the three star holders. Object.Destroy is deferred to the end
    /// of the frame, so childCount does not shrink while these loops run.
    /// </summary>
    void ResetUI()
    {
        for (int i = 0; i < herostar1.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(herostar1.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < herostar2.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(herostar2.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < herostar3.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(herostar3.transform.GetChild(i).gameObject);
        }
        hpSlider.value = 0;
        attSlider.value = 0;
        fySlider.value = 0;

        hptext.text = "0";
        atttext.text = "0";
        fytext.text = "0";

        pricetext.text = string.Empty;
    }

    public void showHero(bool b)
    {
        transform.FindChild("HeroIcon").gameObject.SetActive(b);
    }

    /// <summary>
    /// A null offer is ignored and the previous content stays. The slider values are potential /
    /// 100, so an HpPotential of 75 gives 0.75.
    /// </summary>
    public void UpdateData(PubSave shopdata)
    {
        if (shopdata == null)
        {
            return;
        }
        thisshopsave = shopdata;
        UpdateIcon();

        RoleInfo info = GameManager.GetInstance().GetHeroInfo(thisshopsave.id);
        destext.text = info.des;
        // Stats shown are Role.GetRoleHp/Att/Def called with the fixed arguments 1, 1.
        hptext.text = Role.GetRoleHp(info, 1, 1).ToString();
        atttext.text = Role.GetRoleAtt(info, 1, 1).ToString();
        fytext.text = Role.GetRoleDef(info, 1, 1).ToString();
        hpSlider.value = info.HpPotential * 1.0f / 100;
        attSlider.value = info.AttPotential * 1.0f / 100;
        fySlider.value = info.DefPotential * 1.0f / 100;
        pricetext.text = info.price + string.Empty;
    }

    /// <summary>
    /// Clears old models, then loads up to three prefabs named role/hero0{id}-{star} for stars 1 to
    /// 3. For id 12 the first is role/hero012-1. A missing prefab leaves that holder empty.
    /// </summary>
    void UpdateIcon()
    {
        if (thisshopsave == null)
        {
            ResetUI();
            return;
        }
        ResetUI();
        herostar1.SetActive(true);
        herostar2.SetActive(true);
        herostar3.SetActive(true);

        RoleInfo info = GameManager.GetInstance().GetHeroInfo(thisshopsave.id);
        // The quality sprite is picked by the enum's name under UI/heroquality/.
        qualityimage.sprite = GameManager.GetInstance().GetSprite("UI/heroquality/" + info.quality.ToString());
        //头像
        string heroName = "hero0" + thisshopsave.id;
        GameObject heroObj = Resources.Load("role/" + heroName + "-" + 1) as GameObject;
        if (heroObj != null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(heroObj) as GameObject;
            obj.transform.SetParent(herostar1.transform);
            obj.name = heroName + "-" + 1;
            obj.transform.localPosition = new Vector3(9, -88, 0);
            obj.transform.localScale = Vector3.one;
            // The prefab must contain a child named "New SkeletonAnimation", which is scaled up by
            // 50 to fit the icon.
            obj.transform.FindChild("New SkeletonAnimation").transform.localScale = new Vector3(50, 50, 1);
        }
        heroObj = Resources.Load("role/" + heroName + "-" + 2) as GameObject;
        if (heroObj != null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(heroObj) as GameObject;
            obj.transform.SetParent(herostar2.transform);
            obj.name = heroName + "-" + 2;
            obj.transform.localPosition = new Vector3(9, -88, 0);
            obj.transform.localScale = Vector3.one;
            obj.transform.FindChild("New SkeletonAnimation").transform.localScale = new Vector3(50, 50, 1);
        }
        heroObj = Resources.Load("role/" + heroName + "-" + 3) as GameObject;
        if (heroObj != null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(heroObj) as GameObject;
            obj.transform.SetParent(herostar3.transform);
            obj.name = heroName + "-" + 3;
            obj.transform.localPosition = new Vector3(9, -88, 0);
            obj.transform.localScale = Vector3.one;
            obj.transform.FindChild("New SkeletonAnimation").transform.localScale = new Vector3(50, 50, 1);
        }
    }

    /// <summary>
    /// Buys only if the offer is unbought and the hero is not already owned, and only when
    /// IsMoneyEnough returns true for the hero's price type and price.
    /// </summary>
    void onBuyBtn()
    {
        if (thisshopsave == null)
        {
            return;
        }
        if (thisshopsave.buytime == 0)
        {
            if (GameManager.GetInstance().GetHeroSaveInfo(thisshopsave.id) == null)
            {
                RoleInfo info = GameManager.GetInstance().GetHeroInfo(thisshopsave.id);
                if (GameManager.GetInstance().IsMoneyEnough(info.pricetype, info.price, true))
                {
                    Debug.Log("酒馆购买:" + thisshopsave.id);
                    GameManager.GetInstance().BuyPubSaveById(thisshopsave.id);
                    // Called after BuyPubSaveById so the slot counts as bought or owned, and
                    // UpdateData replaces it with a new offer.
                    PubPanel.GetInstance().UpdateData();
                    Show(false);
                    SoundManager.PlaySound("starup");
                    NoticeBuyHero.GetInstance().Refresh(thisshopsave.id);
                }
            }
            else
            {
                Debug.Log("已拥有该英雄!");
            }
        }
        else
        {
            Debug.Log("已经买过了:" + thisshopsave.id);
        }
    }

    void onBackBtn()
    {
        Show(false);
    }
}

/// <summary>
/// Preview of the current rob opponent, taken from account.robai each time the panel is shown.
/// </summary>
public class RobPanel : PanelBase
{

    Text coinText;
    Text nameText;
    Text heronameText;
    Text percentText;
    heroiconUI heroui;

    Text rankText;
    Image rankImage;
    Text countText;

    private static RobPanel _instance;
    public RobPanel()
    {

    }

    /// <summary>
    /// Opponent whose data Refresh displays and Start hands to BattleApplication.
    /// </summary>
    AIInfo currentAI;

    /// <summary>
    /// One label per castle part: life, defence and attack, in that order.
    /// </summary>
    Text[] castleblue = new Text[3];
    /// <summary>
    /// Hero models spawned by Refresh, destroyed on the next Refresh.
    /// </summary>
    List<GameObject> heroobjlist = new List<GameObject>();

    public static RobPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RobPanel();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        transform = t;
        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        t.FindChild("StartBtn").GetComponent<Button>().onClick.AddListener(Start);
        countText = t.FindChild("count").GetComponent<Text>();

        for (int i = 0; i < castleblue.Length; i++)
        {
            castleblue[i] = t.FindChild("castleblue0" + (i + 1)).GetComponent<Text>();
        }
        coinText = transform.FindChild("reward/count").GetComponent<Text>();
        nameText = transform.FindChild("name").GetComponent<Text>();
        heronameText = transform.FindChild("heroname").GetComponent<Text>();
        percentText = transform.FindChild("percent").GetComponent<Text>();
        rankText = transform.FindChild("ranktext").GetComponent<Text>();
        rankImage = transform.FindChild("rankImage").GetComponent<Image>();
        heroui = new heroiconUI();
        heroui.Init(transform.FindChild("hero"));
    }

    /// <summary>
    /// Needs at least one rob attempt left. It sets BattleApplication's mode, opponent and a null
    /// level before PreparePanel opens, so these must be set first.
    /// </summary>
    void Start()
    {
        if (GameManager.GetInstance().savedata.account.robcount > 0)
        {
            BattleApplication.gamemode = GameMode.ROB;
            BattleApplication.aiinfo = currentAI;
            BattleApplication.currentlevel = null;
            PreparePanel.GetInstance().Show(true);
        }
        else
        {
            NoticeUI.GetInstance().Refresh("今日挑战次数已用完");
        }
    }

    void Close()
    {
        Show(false);
    }

    /// <summary>
    /// Reloads the opponent, then rebuilds its models and labels. Up to three team heroes are
    /// spawned using the AI's star level, 80 units apart vertically starting at y = -80. The
    /// negative x scale mirrors them.
    /// </summary>
    void Refresh()
    {
        currentAI = GameManager.GetInstance().GetAIInfo(GameManager.GetInstance().savedata.account.robai);
        for (int i = 0; i < heroobjlist.Count; i++)
        {
            UnityEngine.Object.Destroy(heroobjlist[i]);
        }
        for (int i = 0; i < 3; i++)
        {
            if (i < currentAI.teamlist.Count)
            {
                string heroName = "hero0" + currentAI.teamlist[i] + "-" + currentAI.star;
                GameObject heroObj = Resources.Load("role/" + heroName) as GameObject;
                if (heroObj != null)
                {
                    GameObject obj = UnityEngine.Object.Instantiate(heroObj) as GameObject;
                    obj.transform.SetParent(transform);
                    obj.name = heroName;
                    obj.transform.localPosition = new Vector3(250, -80 + i * 80, 0);
                    obj.transform.localScale = new Vector3(-100, 100, 1);
                    obj.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 1;
                    heroobjlist.Add(obj);
                }
            }
        }

        // Reads castlelv[0] to castlelv[2], so the AI needs at least three castle levels.
        List<CastleInfo> castlelist = new List<CastleInfo>();
        for (int i = 0; i < 3; i++)
        {
            CastleInfo castleinfo = GameManager.GetInstance().GetCastleInfo(currentAI.castlelv[i]);
            castlelist.Add(castleinfo);
        }
        castleblue[0].text = "等级" + currentAI.castlelv[0] + " 生命:" + castlelist[0].def1;
        castleblue[1].text = "等级" + currentAI.castlelv[1] + " 防御:" + castlelist[1].def2;
        castleblue[2].text = "等级" + currentAI.castlelv[2] + " 攻击:" + castlelist[2].att;

        // The hero card shows a random member of the AI team, which can differ each time the panel
        // opens.
        RoleInfo info = GameManager.GetInstance().GetHeroInfo(currentAI.teamlist[UnityEngine.Random.Range(0,currentAI.teamlist.Count)]);
        heronameText.text = info.name;
        nameText.text = currentAI.name;
        percentText.text = currentAI.winper + "%";
        heroui.Refresh(info);
        RankInfo rankinfo = GameManager.GetInstance().GetRankInfo(currentAI.rank);
        rankText.text = rankinfo.name + string.Empty;
        rankImage.sprite = GameManager.GetInstance().GetSprite("UI/rank/" + rankinfo.pic);
        coinText.text = currentAI.coin + string.Empty;
        // The remaining count is shown against a fixed total of 5.
        countText.text = "今日挑战次数:" + GameManager.GetInstance().savedata.account.robcount + "/5";
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            UIControl.GetInstance().addUI(transform.gameObject);
            // Refresh runs on every show, so the preview follows account.robai at that moment.
            Refresh();
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
            if (GameApplication.openGift == true)
            {
                MainPanel.GetInstance().OpenGift();
                GameApplication.openGift = false;
            }
        }
    }
}
