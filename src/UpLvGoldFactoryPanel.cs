/*
 * Shows the gold factory's upgrade screen: current level stats beside the next level's, or a
 * max-level notice when no next entry exists. Starting an upgrade pays the current level's price
 * and writes an end time needtime minutes ahead into the save. GoldFactoryPanel.UpdateData then
 * picks up that time, sets isonuplv and switches this panel to its countdown state. After that,
 * GoldFactoryPanel's per-frame Update feeds the time left into refreshTime. The Over button pays
 * the quick price to finish at once through overNow.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UpLvGoldFactoryPanel : PanelBase
{
    private static UpLvGoldFactoryPanel _instance;
    private GameObject onUpLvUiobj;
    private Text uplvtimetextobj;
    private Text uplvneedtimetextobj;
    private GameObject BackBtn;
    private GameObject UpLvBtn;
    private GameObject OverBtn;
    private GameObject NextAttribute;
    private GameObject NowAttribute;
    private GameObject HasBeMaxLv;
    private Image fill;
    public UpLvGoldFactoryPanel() { }

    public static UpLvGoldFactoryPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new UpLvGoldFactoryPanel();
        }
        return _instance;
    }

    /// <summary>
    /// Binds the three buttons, caches the countdown widgets and hides every section until UpdateUi
    /// or refreshStat shows them.
    /// </summary>
    public void Init(Transform tran)
    {
        transform = tran;
        BackBtn = transform.FindChild("BackButton").gameObject;
        UpLvBtn = transform.FindChild("UpLvButton").gameObject;
        OverBtn = transform.FindChild("OverButton").gameObject;

        BackBtn.transform.GetComponent<Button>().onClick.AddListener(BackButton);
        UpLvBtn.transform.GetComponent<Button>().onClick.AddListener(UpLvButton);
        OverBtn.transform.GetComponent<Button>().onClick.AddListener(OverButton);
        NowAttribute = transform.FindChild("NowAttribute").gameObject;
        NextAttribute = transform.FindChild("NextAttribute").gameObject;
        HasBeMaxLv = transform.FindChild("HasBeMaxLv").gameObject;
        onUpLvUiobj = transform.FindChild("onUpLvUi").gameObject;
        uplvtimetextobj = onUpLvUiobj.transform.FindChild("uplvtimetext/text").GetComponent<Text>();
        uplvneedtimetextobj = onUpLvUiobj.transform.FindChild("uplvneedtimetext").GetComponent<Text>();
        fill = onUpLvUiobj.transform.FindChild("Fill").GetComponent<Image>();
        ResetUI();
    }

    private void ResetUI()
    {
        NowAttribute.SetActive(false);
        NextAttribute.SetActive(false);
        HasBeMaxLv.SetActive(false);
        onUpLvUiobj.SetActive(false);
        uplvtimetextobj.text = string.Empty;
        uplvneedtimetextobj.text = string.Empty;
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            UpdateUi();
            UIControl.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
       
    }

    public void refreshTime(TimeSpan span)
    {
        uplvtimetextobj.text = GoldFactoryPanel.GetInstance().uplvnexttime.ToString();
        // Each part is padded to two digits, so 1 h 5 min 9 s shows as 01:05:09; only the Hours
        // component is used, so whole days do not appear.
        uplvneedtimetextobj.text = (span.Hours < 10 ? "0" + span.Hours : string.Empty + span.Hours) + ":" + (span.Minutes < 10 ? "0" + span.Minutes : string.Empty + span.Minutes) + ":" + (span.Seconds < 10 ? "0" + span.Seconds : string.Empty + span.Seconds);
        if (GoldFactoryPanel.GetInstance()._coinfacinfo != null)
        {
            CoinFacInfo info = GoldFactoryPanel.GetInstance()._coinfacinfo;
            // Progress is elapsed seconds over total seconds, with needtime in minutes: needtime
            // 30 gives 1800 seconds, and 450 left gives (1800 - 450) / 1800 = 0.75.
            fill.fillAmount = (float)(info.needtime * 60 - span.TotalSeconds) / (info.needtime * 60);
        }
    }

    /// <summary>
    /// Swaps between the Upgrade button and the Over button, then points TV navigation slot 0 at
    /// whichever one is shown before refreshing it.
    /// </summary>
    public void refreshStat(bool isOnUpLv)
    {
        ControlUITV uitv = transform.GetComponent<ControlUITV>();
        if (isOnUpLv)
        {
            onUpLvUiobj.SetActive(true);
            UpLvBtn.SetActive(false);
            OverBtn.SetActive(true);
            uitv.buttons[0] = OverBtn.GetComponent<TVBtn>();
        }
        else
        {
            onUpLvUiobj.SetActive(false);
            uplvtimetextobj.text = string.Empty;
            uplvneedtimetextobj.text = string.Empty;
            UpLvBtn.SetActive(true);
            OverBtn.SetActive(false);
            uitv.buttons[0] = UpLvBtn.GetComponent<TVBtn>();
        }

        uitv.refresh();
    }

    private void UpdateUi()
    {
        if (GameManager.GetInstance().savedata.coinfactorysave != null)
        {
            CoinFacInfo info = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank);
            OverBtn.transform.FindChild("price").GetComponent<Text>().text = info.quickprice + string.Empty;
            UpLvBtn.transform.FindChild("price").GetComponent<Text>().text = info.price.ToString();
            NowAttribute.SetActive(true);
            NowAttribute.transform.FindChild("lvtext").GetComponent<Text>().text = GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.toprank).name;
            NowAttribute.transform.FindChild("CoinPerHourtext/text").GetComponent<Text>().text = info.coinperhour + "/小时";
            NowAttribute.transform.FindChild("MaxCointext/text").GetComponent<Text>().text = info.maxcoin.ToString();
            NowAttribute.transform.FindChild("NeedTimetext/text").GetComponent<Text>().text = info.needtime.ToString();
            // A missing entry for toprank + 1 marks the factory as being at its top level.
            CoinFacInfo uplvinfo = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank + 1);
            if (uplvinfo == null)
            {
                HasBeMaxLv.SetActive(true);
                NextAttribute.SetActive(false);
            }
            else
            {
                HasBeMaxLv.SetActive(false);
                NextAttribute.SetActive(true);
                // The next level is labelled by its id, while the current level shows its rank
                // name.
                NextAttribute.transform.FindChild("lvtext/text").GetComponent<Text>().text = uplvinfo.id.ToString();
                NextAttribute.transform.FindChild("CoinPerHourtext/text").GetComponent<Text>().text = uplvinfo.coinperhour + "/小时";
                NextAttribute.transform.FindChild("MaxCointext/text").GetComponent<Text>().text = uplvinfo.maxcoin.ToString();
                NextAttribute.transform.FindChild("NeedTimetext/text").GetComponent<Text>().text = uplvinfo.needtime.ToString();
            }
        }
    }

    /// <summary>
    /// While an upgrade runs, leaving this panel also hides the factory panel, which switches back
    /// to the main panel.
    /// </summary>
    private void BackButton()
    {
        Show(false);

        if (GoldFactoryPanel.GetInstance().isonuplv)
        {
            GoldFactoryPanel.GetInstance().Show(false);
        }
    }

    private void OverButton()
    {
        Debug.Log("GoldFactoryPanel.GetInstance().isonuplv ::" + GoldFactoryPanel.GetInstance().isonuplv);
        if (GoldFactoryPanel.GetInstance().isonuplv)
        {
            CoinFacInfo info = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank);
            // The quick price comes from the current level's entry and is checked only while an
            // upgrade is running.
            if (GameManager.GetInstance().IsMoneyEnough(2, info.quickprice, true))
            {
                Show(false);
                GoldFactoryPanel.GetInstance().overNow();
                UpdateUi();
            }
        }
    }

    private void UpLvButton()
    {
        // A second upgrade cannot start while one is running.
        if (GoldFactoryPanel.GetInstance().isonuplv)
        {
            return;
        }
        // Price and duration come from the current level's entry; the next level's entry only
        // decides whether an upgrade is possible.
        CoinFacInfo uplvinfo = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank);
        CoinFacInfo info = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank + 1);
        if (info != null)
        {
            if (GameManager.GetInstance().IsMoneyEnough(2, uplvinfo.price, true))
            {
                //updata
                GameManager.GetInstance().savedata.coinfactorysave.uplvtime = DateTime.Now.AddMinutes(uplvinfo.needtime).ToString();
                // The end time is saved as a string, then UpdateData parses it back, sets isonuplv
                // and puts this panel into its countdown state.
                GameManager.GetInstance().UpdateCoinFactorySave(GameManager.GetInstance().savedata.coinfactorysave);
                GoldFactoryPanel.GetInstance().UpdateData();
            }
        }
        else
        {
            Debug.Log("已升级到最高~");
        }
    }
}
