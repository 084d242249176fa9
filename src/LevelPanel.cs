/*
 * Drives the level-select screen: a horizontal chapter list, the stage grid for one chapter, and a
 * stage detail pane. LevelPanel is a lazily created singleton that builds one BiglvBtn and one
 * boxBtn per chapter and one SmalllvBtn per stage cell. The button classes call back into
 * LevelPanel.GetInstance(), so Init must run first. Stages are numbered globally as (chapter - 1)
 * * 20 + stage, and GetLevelRecord is compared against that number to decide what is unlocked.
 * Show(true) resets to the chapter view, scrolls to the record's chapter and refreshes star counts
 * and reward boxes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class LevelPanel : PanelBase
{
    /// <summary>
    /// X position the chapter list's content eases toward in FixedUpdate; set by OnChooseBigLevel.
    /// </summary>
    int targetX;
    ScrollRect rect;

    List<GameObject> detailstarlist = new List<GameObject>();
    Text nameText;
    Text fullstarText;
    Text desText;
    /// <summary>
    /// 1-based chapter whose stages are shown; RefreshDetail and ChooseSmallLevel use it to build
    /// the global stage number.
    /// </summary>
    int currentbiglevel;
    int currentsmalllevel;
    GameObject biglevelobj;


    List<Image> iconlist = new List<Image>();
    List<BiglvBtn> biglevelbtns = new List<BiglvBtn>();
    List<SmalllvBtn> smalllevelbtns = new List<SmalllvBtn>();
    MonoComponent mono;
    List<boxBtn> baoxiangbtns = new List<boxBtn>();
    static LevelPanel _instance;
    public static LevelPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LevelPanel();
        }
        return _instance;
    }
    /// <summary>
    /// Must run before any other member, since every lookup and button list is built here. Chapter
    /// and stage ids are 1-based and come from the children's hierarchy order under each content
    /// node, so reordering those children renumbers them. Each chapter child also holds the
    /// "baoxiangbtn" box button, so box j belongs to chapter j. The detail icons are looked up as
    /// icon1..icon3, so those three children must exist.
    /// </summary>
    public void Init(Transform t)
    {
        transform = t;
        BoxDetailPanel.GetInstance().Init(t.FindChild("boxdetail"));
        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        biglevelobj = t.FindChild("biglevel").gameObject;
        rect = t.FindChild("biglevel").GetComponent<ScrollRect>();



        Transform biglevelt = transform.FindChild("biglevel/content");
        int j = 0;
        foreach (Transform obj in biglevelt)
        {
            BiglvBtn bigbtn = new BiglvBtn();
            bigbtn.Init(obj, j + 1);
            biglevelbtns.Add(bigbtn);

            boxBtn boxbtn = new boxBtn();
            boxbtn.Init(obj.FindChild("baoxiangbtn"), j + 1);
            baoxiangbtns.Add(boxbtn);
            j++;
        }


        Transform smalllevelt = transform.FindChild("smalllevel/content");
        j = 0;
        foreach (Transform t1 in smalllevelt)
        {
            SmalllvBtn smalllv = new SmalllvBtn();
            smalllv.Init(t1, j + 1);
            smalllevelbtns.Add(smalllv);
            j++;
        }

        Transform detailt = transform.FindChild("smalllevel/detail");
        nameText = detailt.FindChild("name").GetComponent<Text>();
        foreach (Transform t2 in detailt.FindChild("star"))
        {
            detailstarlist.Add(t2.gameObject);
        }
        fullstarText = detailt.FindChild("clear").GetComponent<Text>();
        desText = detailt.FindChild("des").GetComponent<Text>();

        for (int i = 1; i <= 3; i++)
        {
            iconlist.Add(detailt.FindChild("icon" + i).GetComponent<Image>());
        }
        // The MonoComponent's OnFixedUpdate delegate is what drives this panel's FixedUpdate each
        // physics step.
        mono = transform.gameObject.AddComponent<MonoComponent>();
        mono.OnFixedUpdate = FixedUpdate;
    }
    /// <summary>
    /// Eases the content a fraction 5 * Time.deltaTime of the remaining gap per step and stops once
    /// within 0.1 units; y is always driven to 0.
    /// </summary>
    private void FixedUpdate()
    {
        if (Mathf.Abs(rect.content.localPosition.x - targetX) > 0.1f)
        {
            rect.content.localPosition = Vector2.Lerp(rect.content.localPosition, new Vector2(targetX, 0), 5 * Time.deltaTime);
        }
    }
    void Update()
    {
        
    }
    /// <summary>
    /// Back button works one layer at a time: it closes an open box detail first, then returns from
    /// the stage grid to the chapter list, and only then hides the whole panel.
    /// </summary>
    private void Close()
    {
        if (BoxDetailPanel.GetInstance().transform.gameObject.activeSelf)
        {
            BoxDetailPanel.GetInstance().Show(false);
        }
        else if (transform.FindChild("smalllevel").gameObject.activeSelf)
        {
            transform.FindChild("biglevel").gameObject.SetActive(true);
            // Pairs with the addUI in ChooseBigLevel so the UIControl registration of the stage
            // grid is undone when leaving it.
            UIControl.GetInstance().closeUI(transform.FindChild("smalllevel").gameObject);
            transform.FindChild("smalllevel").gameObject.SetActive(false);
        }
        else
        {
            Show(false);
        }
    }
    /// <summary>
    /// Switches to the stage grid for chapter id and picks the initially focused cell. Example:
    /// record 45 gives ceil(45/20) = 3, so chapter 3 focuses stage 45 % 20 = 5. Record 40 gives
    /// chapter 2 and 40 % 20 = 0, which is mapped to stage 20. Any other chapter focuses stage 1.
    /// </summary>
    public void ChooseBigLevel(int id)
    {
        currentbiglevel = id;
        transform.FindChild("biglevel").gameObject.SetActive(false);
        Transform t = transform.FindChild("smalllevel");
        UIControl.GetInstance().addUI(t.gameObject);
        t.gameObject.SetActive(true);
        ControlUITV control = t.GetComponent<ControlUITV>();
        int level = GameManager.GetInstance().GetLevelRecord();
        int big = Mathf.CeilToInt(level / (float)20);
        if (currentbiglevel == big)
        {
            control.ChangeChooseBtn(level % 20 == 0 ? 20 : level % 20);
        }
        else
        {
            control.ChangeChooseBtn(1);
        }
        // Every cell re-reads its save here; the cached save is later used by RefreshDetail when a
        // cell gets focus.
        for (int i = 0; i < smalllevelbtns.Count; i++)
        {
            smalllevelbtns[i].Refresh(currentbiglevel);
        }
    }
    /// <summary>
    /// Fills the detail pane for stage id of the current chapter. A null save means the stage has
    /// never been cleared, so no stars are shown. If no LevelInfo exists for the number, stage 1
    /// is shown, as ChooseSmallLevel plays it.
    /// </summary>
    public void RefreshDetail(int id, LevelSave s)
    {
        currentsmalllevel = id;
        LevelInfo info = GameManager.GetInstance().GetLevelInfo((currentbiglevel - 1) * 20 + id);
        if (info == null)
        {
            info = GameManager.GetInstance().GetLevelInfo(1);
        }
        desText.text = info.des;
        nameText.text = info.name;
        // Slots past the end of the monster list reuse its first entry, so the list needs at least
        // one entry.
        for (int i = 0; i < iconlist.Count; i++)
        {
            if (i < info.appearmonsterlist.Count)
            {
                iconlist[i].sprite = GameManager.GetInstance().GetSprite("UI/monstericon/" + info.appearmonsterlist[i]);
            }
            else
            {
                iconlist[i].sprite = GameManager.GetInstance().GetSprite("UI/monstericon/" + info.appearmonsterlist[0]);
            }
        }
        if (s != null)
        {
            for (int i = 0; i < detailstarlist.Count; i++)
            {
                if (i < s.star)
                {
                    detailstarlist[i].SetActive(true);
                }
                else
                {
                    detailstarlist[i].SetActive(false);
                }
            }
            if (s.star == 3)
            {
                fullstarText.text = " ";
            }
            else
            {
                fullstarText.text = string.Empty;
            }
        }
        else
        {
            for (int i = 0; i < detailstarlist.Count; i++)
            {
                detailstarlist[i].SetActive(false);
            }
            fullstarText.text = string.Empty;
        }
    }
    /// <summary>
    /// Stage numbers above the record are rejected with a notice unless
    /// GameApplication.alllevelopen is set. Otherwise it stores the LevelInfo, falling back to
    /// stage 1 when none exists, in BattleApplication, sets LEVEL mode and opens PreparePanel.
    /// </summary>
    public void ChooseSmallLevel(int id)
    {
        int level = GameManager.GetInstance().GetLevelRecord();
        if ((currentbiglevel - 1) * 20 + id > level&&!GameApplication.alllevelopen)
        {
            NoticeUI.GetInstance().Refresh("尚未解锁");
        }
        else
        {
            LevelInfo info = GameManager.GetInstance().GetLevelInfo((currentbiglevel - 1) * 20 + id);
            if (info == null)
            {
                info = GameManager.GetInstance().GetLevelInfo(1);
            }
            
            BattleApplication.currentlevel = info;
            BattleApplication.gamemode = GameMode.LEVEL;
            PreparePanel.GetInstance().Show(true);
        }
    }
    /// <summary>
    /// Focuses the chapter holding the record, capped at 10, and snaps the list there via reset =
    /// true. Example: record 205 gives ceil(10.25) = 11, capped to 10.
    /// </summary>
    private void ChangeBigLvChoose()
    {
        int level = GameManager.GetInstance().GetLevelRecord();
        int big = Mathf.CeilToInt(level / (float)20);
        if (big > 10)
        {
            big = 10;
        }
        ControlUITV control = transform.GetComponent<ControlUITV>();
        control.ChangeChooseBtn(big);
        OnChooseBigLevel(big,true);
    }
    public void RefreshStar()
    {
        foreach (BiglvBtn obj in biglevelbtns)
        {
            obj.RefreshStar();
        }
        foreach (boxBtn b in baoxiangbtns)
        {
            b.RefreshStat();
        }
    }
    /// <summary>
    /// Scrolls only once the chosen chapter index is 4 or more, or when reset is true, moving 270
    /// units per chapter past the fourth. Example: idx 6 gives tmp 2 and target -547 - 540 = -1087.
    /// With reset, idx 2 clamps tmp to 0 and snaps to -547. Without reset, idx 2 changes nothing.
    /// Reset also sets the position immediately, so no easing happens.
    /// </summary>
    public void OnChooseBigLevel(int idx,bool reset)
    {
        if (idx >= 4||reset)
        {
            int tmp = idx - 4;
            if (tmp < 0)
            {
                tmp = 0;
            }
            if (reset)
            {
                rect.content.transform.localPosition = new Vector3(-547 - tmp * 270, 0);
            }
            targetX = -547 - tmp * 270;
        }
    }
    /// <summary>
    /// Both show and hide reset the panel to the chapter view. Registration with UIControl is
    /// skipped while the guide runs.
    /// </summary>
    public override void Show(bool b)
    {
        base.Show(b);
        transform.FindChild("biglevel").gameObject.SetActive(true);
        transform.FindChild("smalllevel").gameObject.SetActive(false);
        if (b)
        {
            if (!GameManager.GetInstance().guiding)
            {
                UIControl.GetInstance().addUI(transform.gameObject);
            }
            ChangeBigLvChoose();
            RefreshStar();
        }
        else
        {
            if (!GameManager.GetInstance().guiding)
            {
                UIControl.GetInstance().closeUI(transform.gameObject);
            }
        }
    }

}
/// <summary>
/// One chapter tile; levelid is its 1-based chapter number.
/// </summary>
public class BiglvBtn : PanelBase
{
    Text nameText;//level name
    Text starcountText;//stars
    GameObject lockobj;

    int levelid;
    public void Init(Transform t, int id)
    {
        transform = t;
        levelid = id;
        lockobj = t.FindChild("lock").gameObject;
        nameText = t.FindChild("name").GetComponent<Text>();
        starcountText = t.FindChild("starcount").GetComponent<Text>();
        setlevelname(id);
        t.GetComponent<TVBtn>().tvonchoose = OnChoose;
        t.GetComponent<Button>().onClick.AddListener(OnClick);
        RefreshStar();
    }
    /// <summary>
    /// Ids outside 1..10 leave the name unchanged.
    /// </summary>
    private void setlevelname(int id)
    {
        switch (id)
        {
            case 1:
                nameText.text = "地精森林";
                break;
            case 2:
                nameText.text = "兽人部落";
                break;
            case 3:
                nameText.text = "恶魔之城";
                break;
            case 4:
                nameText.text = "时空王国";
                break;
            case 5:
                nameText.text = "保卫皇城";
                break;
            case 6:
                nameText.text = "地精森林";
                break;
            case 7:
                nameText.text = "兽人部落";
                break;
            case 8:
                nameText.text = "恶魔之城";
                break;
            case 9:
                nameText.text = "时空王国";
                break;
            case 10:
                nameText.text = "保卫皇城";
                break;
        }
    }
    private void OnChoose(object o)
    {
        LevelPanel.GetInstance().OnChooseBigLevel((o as TVBtn).btnIndex,false);
    }
    /// <summary>
    /// A chapter counts as reached when its number is at most ceil(record / 20). Past that point
    /// the tile is greyed to RGB 90/255, its star count and box are hidden, and the name reads ???.
    /// Reached tiles show the chapter's stars out of 60, which is 20 stages times 3 stars.
    /// </summary>
    public void RefreshStar()
    {
        int level = GameManager.GetInstance().GetLevelRecord();
        int big = Mathf.CeilToInt(level / (float)20);
        if (levelid > big)
        {
            lockobj.SetActive(false);
            transform.FindChild("Image").gameObject.SetActive(false);
            transform.FindChild("starcount").gameObject.SetActive(false);
            transform.FindChild("icon").GetComponent<Image>().color = new Color(90.0f / 255.0f, 90.0f / 255.0f, 90.0f / 255.0f);
            transform.FindChild("baoxiangbtn").gameObject.SetActive(false);
            nameText.text = "???";
        }
        else
        {
            lockobj.SetActive(false);
            transform.FindChild("Image").gameObject.SetActive(true);
            transform.FindChild("starcount").gameObject.SetActive(true);
            transform.FindChild("icon").GetComponent<Image>().color = Color.white;
            transform.FindChild("baoxiangbtn").gameObject.SetActive(true);
            // Restores the real name, which an earlier locked refresh may have replaced with ???.
            setlevelname(levelid);
            int nowstar = GameManager.GetInstance().GetLevelChapterStar(levelid);
            starcountText.text = nowstar.ToString() + "/" + (20*3);
        }
    }
    /// <summary>
    /// Uses the same reached test as RefreshStar, bypassed by GameApplication.alllevelopen.
    /// </summary>
    private void OnClick()
    {
        int level = GameManager.GetInstance().GetLevelRecord();
        int big = Mathf.CeilToInt(level / (float)20);
        if (levelid > big&&!GameApplication.alllevelopen)
        {
            NoticeUI.GetInstance().Refresh("尚未解锁");
            return;
        }
        LevelPanel.GetInstance().ChooseBigLevel(levelid);
    }
}
/// <summary>
/// One cell in the stage grid; levelid is its 1-based position within the chapter, not the global
/// stage number.
/// </summary>
public class SmalllvBtn : PanelBase
{
    /// <summary>
    /// Save read by the last Refresh; OnChoose passes it to the detail pane, so it holds whatever
    /// chapter Refresh last received.
    /// </summary>
    LevelSave save;
    int levelid = 0;
    List<GameObject> starlist = new List<GameObject>();
    public void Init(Transform t, int id)
    {
        transform = t;
        levelid = id;
        t.FindChild("Text").GetComponent<Text>().text = id + string.Empty;
        Transform starTrans = t.FindChild("star");
        foreach (Transform t2 in starTrans)
        {
            starlist.Add(t2.gameObject);
        }
        t.GetComponent<Button>().onClick.AddListener(OnClick);
        t.GetComponent<TVBtn>().tvonchoose = OnChoose;
    }
    /// <summary>
    /// Picks the cell look and whether TV navigation may focus it. A saved stage shows its stars
    /// and is choosable. An unsaved stage is choosable only when its global number equals the
    /// record, for example chapter 2 cell 5 with record 25. Cell 20 uses its own sprite variants in
    /// both looks.
    /// </summary>
    public void Refresh(int big)
    {
        bool canchoose = false;
        save = GameManager.GetInstance().GetLevelSave(big,levelid);
        if (save == null)
        {
            for (int i = 0; i < starlist.Count; i++)
            {
                starlist[i].SetActive(false);
            }
            int level = GameManager.GetInstance().GetLevelRecord();
            if (level == (big-1)*20+levelid)
            {
                canchoose = true;
                if (levelid != 20)
                {
                    transform.GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/UI_zz_gk");
                }
                else
                {
                    transform.GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/UI_zz_gk2");
                }
            }
            else
            {
                canchoose = false;
                if (levelid != 20)
                {
                    transform.GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/UI_zz_gk3");
                }
                else
                {
                    transform.GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/UI_zz_gk4");
                }
            }
        }
        else
        {
            canchoose = true;
            if (levelid != 20)
            {
                transform.GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/UI_zz_gk");
            }
            else
            {
                transform.GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/UI_zz_gk2");
            }
            for (int i = 0; i < starlist.Count; i++)
            {
                if (i < save.star)
                {            
                    starlist[i].SetActive(true);
                }
                else
                {
                    starlist[i].SetActive(false);
                }
            }
        }
        // alllevelopen makes every cell focusable regardless of progress.
        transform.GetComponent<TVBtn>().canchoose = canchoose || GameApplication.alllevelopen;
    }
    private void OnChoose(object o)
    {
        LevelPanel.GetInstance().RefreshDetail(levelid,save);
    }
    private void OnClick()
    {
        LevelPanel.GetInstance().ChooseSmallLevel(levelid);
    }
}
/// <summary>
/// Reward chest for chapter levelid; its animation reflects whether a star reward can be claimed.
/// </summary>
public class boxBtn : PanelBase
{
    int levelid;
    SkeletonAnimation skeleton;
    int canGetStat = 0;
    int[] rewardStar = new int[] { 10, 30, 60 };
    public void Init(Transform t, int id)
    {
        transform = t;
        levelid = id;
        t.GetComponent<Button>().onClick.AddListener(OnClick);
        skeleton = t.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>();
        t.GetComponent<TVBtn>().tvonchoose = OnChoose;
    }
    /// <summary>
    /// State 1 plays idle, 2 plays tips and 3 plays open. With no reward save, 10 or more chapter
    /// stars give state 2, otherwise 1. With a save, entries at index 0, 1 and 2 need 10, 30 and 60
    /// stars, and later indices need 1. A 0 entry means unclaimed; the first unclaimed, reachable
    /// entry gives state 2 and stops. If no entry is 0, the state stays 3. Example: [1,0,0] with 25
    /// stars fails both 30 and 60, so the state is 1.
    /// </summary>
    public void RefreshStat()
    {
        List<int> statlist = GameManager.GetInstance().GetLevelStarRewardSave(levelid);
        int current = GameManager.GetInstance().GetLevelChapterStar(levelid);
        int boxstate = 3;
        if (statlist == null)
        {
            if (current >= 10)
            {
                boxstate = 2;
            }
            else
            {
                boxstate = 1;
            }
        }
        else
        {
            for (int i = 0; i < statlist.Count; i++)
            {
                int needstar = 1;
                switch (i + 1)
                {
                    case 1:
                        needstar = 10;
                        break;
                    case 2:
                        needstar = 30;
                        break;
                    case 3:
                        needstar = 60;
                        break;
                }
                if (statlist[i] == 0)
                {
                    if (current >= needstar)
                    {
                        boxstate = 2;
                        break;
                    }
                    else
                    {
                        boxstate = 1;
                    }
                }
                
            }
        }
        if (boxstate == 1)
        {
            skeleton.state.SetAnimation(0, "idle", true);
        }
        else if (boxstate == 2)
        {
            skeleton.state.SetAnimation(0, "tips", true);
        }
        else
        {
            skeleton.state.SetAnimation(0, "open", true);
        }

    }
    
    /// <summary>
    /// Reset false, so focusing the box only moves the scroll target and the list eases there.
    /// </summary>
    private void OnChoose(object o)
    {
        LevelPanel.GetInstance().OnChooseBigLevel((o as TVBtn).IndexX+1,false);
    }
    private void OnClick()
    {
        BoxDetailPanel.GetInstance().Refresh(levelid);
    }
}
