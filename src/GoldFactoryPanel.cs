/*
 * Runs a gold factory screen that fills a coin store over time and tracks a timed level upgrade,
 * working with the shared UpLvGoldFactoryPanel. Init caches the widgets, sets up the upgrade panel
 * once and hooks the private Update into the per-frame callback of a MonoComponent. Show(true)
 * loads or creates the factory save, pays offline earnings at most once, and redraws. Update then
 * adds coins in 60-second steps from the current level's hourly rate. While isonuplv is set,
 * Update also counts down to uplvnexttime and calls overNow, which raises toprank by one. Progress
 * lives in savedata.coinfactorysave, where an uplvtime of "0" means no upgrade is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GoldFactoryPanel : PanelBase
{
    private static GoldFactoryPanel _instance;
    private MonoComponent mono;
    private Text nowtimetext;
    private Text daojishitimetext;
    private Text savingtext;

    private GameObject BackBtn;
    private GameObject GetBtn;
    private GameObject UpLvBtn;

    private GameObject NextAttribute;
    private GameObject NowAttribute;
    private GameObject HasBeMaxLv;

    private GameObject UpLvGoldFactoryPanelobj;

    /// <summary>
    /// Cleared by the first GetOfflineReward call that finds a save, so offline earnings are added
    /// at most once per instance.
    /// </summary>
    private bool isFirstOpen = true;

    /// <summary>
    /// Starts as DateTime.MinValue, which Update treats as not yet started and replaces with the
    /// current time.
    /// </summary>
    private DateTime lastGetTime;

    /// <summary>
    /// Length in seconds of one online payout step.
    /// </summary>
    private int onlineRefreshTime = 60;
    /// <summary>
    /// Level data for the current toprank, loaded by UpdateData; Update's payouts and the upgrade
    /// panel's progress bar both read it.
    /// </summary>
    public CoinFacInfo _coinfacinfo;
    public bool isonuplv;
    /// <summary>
    /// End time of the running upgrade, parsed from the save's uplvtime; it means something only
    /// while isonuplv is true.
    /// </summary>
    public DateTime uplvnexttime;

    public GoldFactoryPanel() { }

    public static GoldFactoryPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GoldFactoryPanel();
        }
        return _instance;
    }

    public void Init(Transform tran)
    {
        transform = tran;
        nowtimetext = transform.FindChild("nowtimetext/text").GetComponent<Text>();
        daojishitimetext = transform.FindChild("daojishitimetext/text").GetComponent<Text>();
        savingtext = transform.FindChild("savingtext/text").GetComponent<Text>();
        BackBtn = transform.FindChild("BackButton").gameObject;
        GetBtn = transform.FindChild("GetButton").gameObject;
        UpLvBtn = transform.FindChild("UpLvButton").gameObject;
        BackBtn.transform.GetComponent<Button>().onClick.AddListener(BackButton);
        GetBtn.transform.GetComponent<Button>().onClick.AddListener(GetButton);
        UpLvBtn.transform.GetComponent<Button>().onClick.AddListener(UpLvButton);
        NowAttribute = transform.FindChild("NowAttribute").gameObject;
        UpLvGoldFactoryPanelobj = transform.FindChild("UpLvGoldFactoryPanel").gameObject;

        UpLvGoldFactoryPanelobj.SetActive(false);
        // The upgrade panel is set up only by the first Init that finds it without a transform.
        if (UpLvGoldFactoryPanel.GetInstance().transform == null)
        {
            UpLvGoldFactoryPanel.GetInstance().Init(UpLvGoldFactoryPanelobj.transform);
        }
        ResetUI();
        // An existing MonoComponent is reused, so a repeated Init does not stack a second one.
        mono = transform.gameObject.GetComponent<MonoComponent>();
        if (mono == null)
        {
            mono = transform.gameObject.AddComponent<MonoComponent>();
        }
        // From here on, the private Update runs every frame for as long as that component does.
        mono.OnUpdate = Update;
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            UIControl.GetInstance().addUI(transform.gameObject);
            // Order matters here. UpdateData creates the save if it is missing and loads
            // _coinfacinfo, and GetOfflineReward relies on that save existing.
            UpdateData();
            GetOfflineReward();
            UpdateUi();
            if (isonuplv)
            {
                UpLvGoldFactoryPanel.GetInstance().Show(true);
            }
            if (GameManager.GetInstance().savedata.account.lead[1] == 0)
            {
                UIControl.GetInstance().InitGuide(4);
            }
        }
        else
        {
             // Hiding switches UIControl to the main panel instead of closing this one.
             UIControl.GetInstance().changeUI(MainPanel.GetInstance().transform.gameObject);
        }
    }
    //清空文本重置ui界面
    private void ResetUI()
    {
        nowtimetext.text = string.Empty;
        daojishitimetext.text = string.Empty;
        savingtext.text = string.Empty;
        NowAttribute.SetActive(false);
    }

    //获取离线奖金
    public void GetOfflineReward()
    {
        if (isFirstOpen)
        {
            if (GameManager.GetInstance().savedata.coinfactorysave != null)
            {
                isFirstOpen = false;
                string onlineTimeStr = GameManager.GetInstance().savedata.coinfactorysave.lasttimeonline;
                // An empty string or "0" means no stored time, and then nothing is paid.
                if (onlineTimeStr != string.Empty && onlineTimeStr != "0")
                {
                    DateTime onlineTime;
                    // A time that can't be read counts from now, so it pays the one minute below
                    // rather than the minutes since year one.
                    if (!DateTime.TryParse(onlineTimeStr, out onlineTime))
                    {
                        onlineTime = DateTime.Now;
                    }
                    // Whole minutes offline are truncated; a stored time in the future or under a
                    // minute ago gives 0 or less and is raised to 1.
                    int timeSpaceInt = (int)(DateTime.Now - onlineTime).TotalMinutes;
                    if (timeSpaceInt <= 0)
                    {
                        timeSpaceInt = 1;
                    }
                    Debug.Log("离线分钟：" + timeSpaceInt);
                    if (timeSpaceInt > 0)
                    {
                        CoinFacInfo info = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank);
                        // Earnings are minutes / 60 times the hourly rate, truncated: 90 minutes
                        // at 200 per hour gives 300.
                        float getCountF = timeSpaceInt / 60f * info.coinperhour;
                        int getCount = (int)getCountF;
                        Debug.Log("离线奖励 getcount:" + getCountF + " addcount:" + getCount);
                        GameManager.GetInstance().AddCoinFactorySave(getCount);
                        // The UI is redrawn only when the panel has a transform and is active.
                        if ((transform) && transform.gameObject.activeSelf)
                        {
                            UpdateUi();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the upgrade, either when the countdown runs out or after a paid skip. It clears the
    /// timer in the save, raises toprank by one and shows a notice. It then returns both panels to
    /// their idle display.
    /// </summary>
    public void overNow()
    {
        isonuplv = false;
        GameManager.GetInstance().savedata.coinfactorysave.uplvtime = "0";
        GameManager.GetInstance().UpdateCoinFactorySave(GameManager.GetInstance().savedata.coinfactorysave);
        GameManager.GetInstance().RefreshTopRank(GameManager.GetInstance().savedata.account.toprank + 1);
        NoticeUI.GetInstance().Refresh("升级完成~");
        UpdateUi();
        UpLvGoldFactoryPanel.GetInstance().refreshStat(false);
    }

    private void Update()
    {
        if (isonuplv)
        {
            // While upgrading, each frame either passes the time left to the upgrade panel or,
            // once it reaches zero, finishes the upgrade.
            TimeSpan span = uplvnexttime - DateTime.Now;
            if (span.TotalSeconds > 0)
            {
                UpLvGoldFactoryPanel.GetInstance().refreshTime(span);
            }
            else
            {
                Debug.Log("完成升级~~~");
                overNow();
            }
        }
        if (GameManager.GetInstance().savedata.coinfactorysave != null)
        {
            if (lastGetTime == DateTime.MinValue)
            {
                lastGetTime = DateTime.Now;
            }
            if (lastGetTime != DateTime.MinValue)
            {
                TimeSpan span = DateTime.Now - lastGetTime;
                if (span.TotalSeconds >= 1)
                {
                    // Payouts come in whole steps: after 130 seconds, mo is 2 and yu is 10, and
                    // lastGetTime is set 10 seconds back so those seconds count toward the next
                    // step.
                    if ((int)span.TotalSeconds >= onlineRefreshTime)
                    {
                        int mo = (int)span.TotalSeconds / onlineRefreshTime;
                        int yu = (int)span.TotalSeconds % onlineRefreshTime;
                        lastGetTime = DateTime.Now.AddSeconds(-yu);
                        // Each step pays 60/3600 of the hourly rate, so two steps at 300 per hour
                        // give 10; an amount from 0 up to just below 1 is raised to 1, so every
                        // step pays something.
                        float getcount = (float)onlineRefreshTime * mo / 3600f * _coinfacinfo.coinperhour;
                        daojishitimetext.text = (onlineRefreshTime - yu).ToString();
                        int addcount = (int)getcount;
                        if (addcount >= 0 && addcount < 1)
                        {
                            addcount = 1;
                        }
                        GameManager.GetInstance().AddCoinFactorySave(addcount);
                        UpdateUi();
                        Debug.Log("~~~~~~~~ mo:" + mo + " yu:" + yu + " getcount:" + getcount + " addcount:" + addcount + " text:" + daojishitimetext.text);
                    }
                    else
                    {
                        // Below one step, the countdown shows the seconds left unrounded, such as
                        // 47.6 after 12.4 seconds.
                        daojishitimetext.text = (onlineRefreshTime - span.TotalSeconds).ToString();
                    }
                }
            }
        }
        if (nowtimetext != null)
        {
            nowtimetext.text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    /// <summary>
    /// Creates a save with no savings, the current time and no upgrade when none exists, then sets
    /// isonuplv from the stored uplvtime. _coinfacinfo is loaded before the closing Update call,
    /// which reads it for payouts.
    /// </summary>
    public void UpdateData()
    {
        if (GameManager.GetInstance().savedata.coinfactorysave == null)
        {
            CoinFactorySave savedata = new CoinFactorySave();
            savedata.coinsavings = 0;
            savedata.lasttimeonline = DateTime.Now.ToString();
            savedata.uplvtime = "0";
            GameManager.GetInstance().UpdateCoinFactorySave(savedata);
        }
        isonuplv = false;
        DateTime uplvtime;
       
        // Only a value other than "0" that parses as a date starts the countdown; any other value
        // leaves isonuplv false.
        if (GameManager.GetInstance().savedata.coinfactorysave.uplvtime != "0" && DateTime.TryParse(GameManager.GetInstance().savedata.coinfactorysave.uplvtime, out uplvtime))
        {
            uplvnexttime = uplvtime;
            isonuplv = true;
            UpLvGoldFactoryPanel.GetInstance().refreshStat(true);
        }
        _coinfacinfo = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank);
        Update();
    }

    public void UpdateUi()
    {
        
        if (GameManager.GetInstance().savedata.coinfactorysave != null)
        {
            CoinFacInfo info = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank);
            savingtext.text = GameManager.GetInstance().savedata.coinfactorysave.coinsavings + "/" + info.maxcoin;
            // The bar shows savings over the level's cap, so 150 of 600 fills a quarter of it.
            transform.FindChild("Fill").GetComponent<Image>().fillAmount = ((float)GameManager.GetInstance().savedata.coinfactorysave.coinsavings / info.maxcoin);
            NowAttribute.SetActive(true);
            NowAttribute.transform.FindChild("name").GetComponent<Text>().text = GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.toprank).name+"炼金炉";
            NowAttribute.transform.FindChild("icon").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/rank/"+GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.toprank).pic);
            NowAttribute.transform.FindChild("icon").GetComponent<Image>().SetNativeSize();
            NowAttribute.transform.FindChild("CoinPerHourtext/text").GetComponent<Text>().text = info.coinperhour + "/小时";
            NowAttribute.transform.FindChild("Pricetext/text").GetComponent<Text>().text = info.price.ToString();
            NowAttribute.transform.FindChild("NeedTimetext/text").GetComponent<Text>().text = info.needtime.ToString();
        }
    }

    private void BackButton()
    {
        Show(false);
    }

    private void GetButton()
    {
        // Harvesting is skipped when there is no save or nothing has been saved up; after a
        // harvest, the main panel's red point is refreshed.
        if (GameManager.GetInstance().savedata.coinfactorysave != null && GameManager.GetInstance().savedata.coinfactorysave.coinsavings > 0)
        {
            GameManager.GetInstance().HarvestCoinFactorySave();
            UpdateUi();
            MainPanel.GetInstance().RefreshRedPoint();
        }
    }

    private void UpLvButton()
    {
        UpLvGoldFactoryPanel.GetInstance().Show(true);
    }
}
