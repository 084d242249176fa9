/*
 * Runs the team-preparation screen as a singleton. Init binds the controls, builds a teamUI for
 * each team slot and a heroprepareUI for each hero button, and hooks FixedUpdate through an added
 * MonoComponent. Clicking a slot calls Choose, which sorts the player's heroes into the chooser.
 * Focusing a hero button calls RefreshDetail, which redraws stats and the model and moves the
 * scroll target. Clicking a hero button calls HeroOn for the slot held in currentchoose and then
 * Close. FixedUpdate eases the hero list toward targetY, and Start launches the current game mode
 * only when the team has a hero.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PreparePanel : PanelBase
{
    /// <summary>
    /// Star icons under detail/star, in child order; RefreshDetail turns on the first save.star of
    /// them.
    /// </summary>
    private List<GameObject> starlist = new List<GameObject>();

    /// <summary>
    /// Y position of the scroll content that FixedUpdate eases toward; only ChangeScrollPos sets
    /// it.
    /// </summary>
    private int targetY = 0;

    private ScrollRect rect;

    private List<heroprepareUI> herolist = new List<heroprepareUI>();

    private Text nameText;
    private Text lvText;
    private Image qualityimage;
    private Text hpText;
    private Text attText;
    private Text defText;
    private Text callnumText;
    private Text attcdText;
    private Text attdisText;
    private Text speedText;
    private GameObject HeroObj;

    /// <summary>
    /// Entry i holds slot number i + 1, because Init numbers slots from 1; HeroOn relies on this
    /// when it reads currentchoose - 1.
    /// </summary>
    private List<teamUI> teamlist = new List<teamUI>();

    /// <summary>
    /// 0 means no slot has been chosen yet, and HeroOn does nothing in that state.
    /// </summary>
    private int currentchoose=0;


    private static PreparePanel _instance = null;

    public static PreparePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PreparePanel();
        }
        return _instance;
    }
    
    /// <summary>
    /// Runs through the MonoComponent hook added in Init. Each step covers 5 × deltaTime of the
    /// remaining gap and stops once the gap is within 0.1. The x position is pinned at -388.
    /// </summary>
    private void FixedUpdate()
    {
        if (Mathf.Abs(rect.content.localPosition.y-targetY)>0.1f)
        {
            rect.content.localPosition = Vector2.Lerp(rect.content.localPosition, new Vector2(-388, targetY), 5 * Time.deltaTime);
        }
    }
    /// <summary>
    /// idx is a 1-based button index, rows hold XCount buttons, and each row is 125 units tall. For
    /// example, XCount 4 and idx 9 fall in row 8 / 4 = 2, so targetY = 127.35 + 250 = 377.
    /// </summary>
    private void ChangeScrollPos(int idx, bool reset)
    {
        ControlUITV xuitv = transform.FindChild("ChooseHero").GetComponent<ControlUITV>();
        // Last button of the row after idx's, e.g. XCount 4 and idx 9 give 8 + 8 = 16, the button
        // whose activity is checked.
        int lastxidx = ((idx - 1) / xuitv.XCount * xuitv.XCount + xuitv.XCount * 2);
        // The list moves only when idx is in the first row, or when the row after idx's row
        // reaches an active button. Focusing a button in the last filled rows therefore leaves the
        // target unchanged. The length test comes first, so the array read happens only while
        // lastxidx is in range.
        if (idx <= xuitv.XCount || (lastxidx <= xuitv.buttons.Length && xuitv.buttons[lastxidx - 1].gameObject.activeSelf))
        {
            targetY = (int)(127.35f + ((idx - 1) / xuitv.XCount) * 125);
            // With reset set, the content jumps straight to the target instead of easing there;
            // Choose uses this to open the list at its top.
            if (reset)
            {
                rect.content.localPosition = new Vector2(-388, targetY);
            }
        }
    }
    /// <summary>
    /// Only the chosen slot's tile is redrawn. The one caller that moves a hero between slots also
    /// calls RefreshAll afterwards.
    /// </summary>
    public void HeroOn(int id)
    {
        if (currentchoose>=1)
        {
            GameManager.GetInstance().SetHeroOn(currentchoose,id);
            teamlist[currentchoose - 1].Refresh(GameManager.GetInstance().GetHeroInfo(id));
        }
    }

    /// <summary>
    /// A null btn skips scrolling. A null save removes the old model and leaves the texts
    /// unchanged. callnum is indexed by star - 1, so star 1 reads element 0, and star must be at
    /// least 1.
    /// </summary>
    public void RefreshDetail(HeroSave save,TVBtn btn)
    {
        if (btn != null)
        {
            ChangeScrollPos(btn.btnIndex, false);
        }
        if (HeroObj)
        {
            UnityEngine.Object.Destroy(HeroObj);
        }
        if (save != null)
        {
            RoleInfo info = GameManager.GetInstance().GetHeroInfo(save.id);
            nameText.text = info.name;
            lvText.text = "等级" + save.lv;
            callnumText.text =string.Empty+ info.callnum[save.star - 1];
            qualityimage.sprite = GameManager.GetInstance().GetSprite("UI/heroquality/"+info.quality.ToString());
            qualityimage.SetNativeSize();

            for (int j = 0; j < starlist.Count; j++)
            {
                if (j < save.star)
                {
                    starlist[j].SetActive(true);
                }
                else
                {
                    starlist[j].SetActive(false);
                }
            }

            attText.text = Role.GetRoleAtt(info, save.lv, save.star)+string.Empty;

            hpText.text = Role.GetRoleHp(info, save.lv, save.star) + string.Empty;

            defText.text = Role.GetRoleDef(info, save.lv, save.star) + string.Empty;

            // The model is named the same way as in NoticeUpStar. It goes under detail at (-185,
            // 50), and both its renderers use sorting order 3.
            string heroname = "hero0" + save.id + "-" + save.star;
            GameObject prefab = Resources.Load("role/" + heroname) as GameObject;
            if (prefab != null)
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

                go.transform.SetParent(transform.FindChild("ChooseHero/detail"));
                go.name = heroname;
                go.transform.localPosition = new Vector3(-185, 50, 0);
                go.transform.localScale = Vector3.one;
                go.transform.localScale = new Vector3(160, 160, 1);

                go.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().renderer.sortingOrder = 3;
                go.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 3;
                HeroObj = go; ;
            }
        }

    }

    /// <summary>
    /// Must run once before any other method. It looks up children by fixed names and paths, so a
    /// renamed child breaks the lookup.
    /// </summary>
    public void Init(Transform t)
    {
        transform = t;
        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        t.FindChild("StartBtn").GetComponent<Button>().onClick.AddListener(Start);

        //teamlist
        Transform tlistgrid = t.FindChild("grid");
        // Slot numbers start at 1, which is what teamUI passes back to Choose.
        int index = 1;
        foreach (Transform child in tlistgrid)
        {
            teamUI childui = new teamUI();
            childui.Init(child,index++);
            teamlist.Add(childui);
        }

        //herolist
        Transform hlistgrid = t.FindChild("ChooseHero/scroll/grid");

        foreach (Transform child in hlistgrid)
        {
            heroprepareUI childUi = new heroprepareUI();
            childUi.Init(child);
            herolist.Add(childUi);
        }

        // The class is not a component and gets no Unity callbacks, so it borrows FixedUpdate
        // through this added MonoComponent.
        MonoComponent mono=t.gameObject.AddComponent<MonoComponent>();
        mono.OnFixedUpdate = FixedUpdate;

        rect = t.FindChild("ChooseHero/scroll").GetComponent<ScrollRect>();

        Transform detail = t.FindChild("ChooseHero/detail");



        nameText = detail.FindChild("nameText").GetComponent<Text>();
        lvText = detail.FindChild("lvText").GetComponent<Text>();
        qualityimage = detail.FindChild("quality").GetComponent<Image>();
        attText = detail.FindChild("att").GetComponent<Text>();
        hpText = detail.FindChild("hp").GetComponent<Text>();
        defText = detail.FindChild("def").GetComponent<Text>();
        callnumText = detail.FindChild("callnum").GetComponent<Text>();
        attcdText = detail.FindChild("attcd").GetComponent<Text>();
        attdisText = detail.FindChild("attdis").GetComponent<Text>();
        speedText = detail.FindChild("speed").GetComponent<Text>();
        foreach (Transform child in detail.FindChild("star"))
        {
            starlist.Add(child.gameObject);
        }
        
    }

    /// <summary>
    /// Moves the list to the first row at once, then records the slot. Heroes are sorted with
    /// HeroComparer and fill the buttons in that order. Buttons past the hero count get null and
    /// hide themselves, and heroes beyond the button count are not shown. The ChooseHero sub-panel
    /// then opens and is registered with UIControl.
    /// </summary>
    public void Choose(int teamid)
    {
        ChangeScrollPos(1, true);
        currentchoose = teamid;
        List<HeroSave> myheros = GameManager.GetInstance().GetMyHeroList();
        myheros.Sort(new HeroComparer());

        for (int i = 0; i < herolist.Count; i++)
        {
            if (i < myheros.Count)
            {
                herolist[i].Rfresh(myheros[i]);
            }
            else
            {
                herolist[i].Rfresh(null);
            }
        }
        transform.FindChild("ChooseHero").gameObject.SetActive(true);
        UIControl.GetInstance().addUI(transform.FindChild("ChooseHero").gameObject);
    }

    /// <summary>
    /// Bound to StartBtn; as a method of a plain class it gets no Unity Start call. With no team
    /// members, only a notice is shown.
    /// </summary>
    void Start()
    {
        int teamcount = GameManager.GetInstance().GetTeamCount();
        if (teamcount > 0)
        {

           switch (BattleApplication.gamemode)
            {
                    case GameMode.LEVEL:
                        LevelPanel.GetInstance().Show(false);
                        //关卡界面     
                        UIControl.GetInstance().GotoBattle();
                        break;
                    case GameMode.ROB:
                        // Robbing spends one attempt and sets a random AI opponent first. With no
                        // attempts left, nothing starts, but the panel still hides below.
                        if (GameManager.GetInstance().savedata.account.robcount > 0)
                        {
                            GameManager.GetInstance().SetRobAI(GameManager.GetInstance().GetAIByRob());
                            GameManager.GetInstance().SetRobCount(GameManager.GetInstance().savedata.account.robcount - 1);
                            //随机对手进入战斗界面

                            RobPanel.GetInstance().Show(false);
                            UIControl.GetInstance().GotoBattle();
                            
                        }
                        break;

                    case GameMode.ARENA:
                            ArenaPanel.GetInstance().StartFindEnemy();
                        break;
            }
            
            

            // Reached in every mode once the team has a hero.
            Show(false);
        }
        else
        {
            NoticeUI.GetInstance().Refresh("必须上阵英雄才可出战");
        }
    }

    /// <summary>
    /// Back works in two steps: an open hero chooser closes first, otherwise the whole panel hides.
    /// heroprepareUI calls this after each pick to close the chooser.
    /// </summary>
    public void Close()
    {
        if (transform.FindChild("ChooseHero").gameObject.activeSelf)
        {
            UIControl.GetInstance().closeUI(transform.FindChild("ChooseHero").gameObject);
            transform.FindChild("ChooseHero").gameObject.SetActive(false);
        }
        else
        {
            Show(false);
        }
    }

    /// <summary>
    /// Reads account.teamlist[i] for each slot, so that list must be at least as long as the number
    /// of slots. teamUI.Refresh hides a slot's contents when it gets a null info.
    /// </summary>
    public void RefreshAll()
    {
        for (int i = 0; i < teamlist.Count; i++)
        {
            int id = GameManager.GetInstance().savedata.account.teamlist[i];
            RoleInfo info = GameManager.GetInstance().GetHeroInfo(id);

            teamlist[i].Refresh(info);
        }
    }

    /// <summary>
    /// Showing registers the panel with UIControl and redraws every slot from saved data.
    /// </summary>
    override public void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            UIControl.GetInstance().addUI(transform.gameObject);
            RefreshAll();
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }
}




/// <summary>
/// One team slot on the prepare screen. Clicking it opens the hero chooser for its slot number.
/// </summary>
public class teamUI:PanelBase
{
    private int id;
    private Image di;
    private Text nameText;
    private Text lvText;
    private Image icon;

    public void Init(Transform t,int teamid)
    {
        transform = t;
        id = teamid;
        di = t.FindChild("di").GetComponent<Image>();
        nameText = t.FindChild("name").GetComponent<Text>();
        icon = t.FindChild("icon2").GetComponent<Image>();
        lvText = t.FindChild("lv").GetComponent<Text>();
        t.GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        PreparePanel.GetInstance().Choose(id);

    }

    /// <summary>
    /// With null info, every child except "choose" is hidden. Otherwise those children are shown
    /// and filled with icon, name, quality frame and saved level.
    /// </summary>
    public void  Refresh(RoleInfo info)
    {
        if (info != null)
        {
            icon.sprite = GameManager.GetInstance().GetSprite("UI/heroicon/" + info.id);
            foreach (Transform child in transform)
            {
                if (child.name != "choose")
                {
                    child.gameObject.SetActive(true);
                }
            }
            nameText.text = info.name;
            di.sprite = GameManager.GetInstance().GetSprite("UI/battle/"+(int)info.quality);
            HeroSave save = GameManager.GetInstance().GetHeroSaveInfo(info.id);
            lvText.text = string.Empty+save.lv;
        }
        else
        {
            foreach (Transform child in transform)
            {
                if (child.name != "choose")
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }
}

/// <summary>
/// One button in the hero chooser. TVBtn focus shows the hero's details, and a click assigns the
/// hero to the chosen slot.
/// </summary>
public class heroprepareUI
{
    private Image icon;
    private GameObject on;
    private Image di;
    private Text lvText;
    private Text nameText;
    private TVBtn btn;
    private HeroSave herosave;
    private bool onBattle;
    private Transform transform;
    public void Init(Transform t)
    {
        transform = t;        
        t.GetComponent<Button>().onClick.AddListener(OnClick);
        btn = t.GetComponent<TVBtn>();
        btn.tvonchoose = OnChoose;
        on = t.FindChild("on").gameObject;
        icon = t.FindChild("icon2").GetComponent<Image>();
        di = t.FindChild("di").GetComponent<Image>();
        nameText = t.FindChild("name").GetComponent<Text>();
        lvText = t.FindChild("lv").GetComponent<Text>();
    }

    /// <summary>
    /// A null save hides the button. The "on" marker shows when IsOnBattle returns non-zero for the
    /// hero.
    /// </summary>
    public void Rfresh(HeroSave save)
    {
        herosave = save;
        if (save != null)
        {
            onBattle = GameManager.GetInstance().IsOnBattle(save.id) != 0 ? true : false;
            transform.gameObject.SetActive(true);
            RoleInfo info=GameManager.GetInstance().GetHeroInfo(save.id);
            di.sprite = GameManager.GetInstance().GetSprite("UI/battle/" + (int)info.quality);
            nameText.text =info.name;
            lvText.text = string.Empty+save.lv;
            icon.sprite = GameManager.GetInstance().GetSprite("UI/heroicon/"+info .id);
            if (onBattle)
            {
                on.SetActive(true);
            }
            else
            {
                on.SetActive(false);
            }
        }
        else
        {
            transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Passing btn lets RefreshDetail scroll the list to this button's index.
    /// </summary>
    void OnChoose(object o)
    {
        PreparePanel.GetInstance().RefreshDetail(herosave,btn);

    }

    /// <summary>
    /// A hero not on the team goes straight into the current slot. A hero already on the team is
    /// first taken off, then placed in the current slot, and every slot is redrawn because its old
    /// slot changed too. Close then closes the chooser, since it is open.
    /// </summary>
    void OnClick()
    {
        if (!onBattle)
        {
            PreparePanel.GetInstance().HeroOn(herosave.id);
        }
        else
        {
            GameManager.GetInstance().SetHeroOff(herosave.id);
            PreparePanel.GetInstance().HeroOn(herosave.id);
            PreparePanel.GetInstance().RefreshAll();
        }

        PreparePanel.GetInstance().Close();
    }
}
