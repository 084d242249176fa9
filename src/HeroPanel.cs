/*
 * Runs the hero roster panel: a scrollable grid of icon slots filled from the player's saved
 * heroes, plus a detail pane for the chosen hero. Init builds one heroiconUI per grid child and
 * hooks FixedUpdate through a MonoComponent. When TV focus lands on a slot, its OnChoose calls
 * RefreshDetail, which fills in the stats, spawns the hero model and sets targetY. FixedUpdate
 * then eases the scroll content toward targetY each tick. Show(true) refills every slot and snaps
 * the scroll back to the first row.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HeroPanel : PanelBase {
    /// <summary>
    /// Scroll content Y that FixedUpdate eases toward; ChangeScrollPos sets it.
    /// </summary>
    private int targetY;
    private ScrollRect rect;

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
    private List<GameObject> starlist = new List<GameObject>();

    /// <summary>
    /// The hero model now in the detail pane; it is destroyed before each new one is loaded, so
    /// only one is shown at a time.
    /// </summary>
    private GameObject HeroObj;


    private static HeroPanel _instance;
    private List<heroiconUI> herolist = new List<heroiconUI>();

    public static HeroPanel GetInstance() {
        if(_instance == null) {
            _instance = new HeroPanel();
        }
        return _instance;
    }

    public void Close() {
        this.Show(false);
    }

    void FixedUpdate() {
        // Eases toward targetY until within 0.1. X stays at -388. With a deltaTime of 0.02, each
        // tick covers a tenth of the remaining gap.
        if(Mathf.Abs(rect.content.localPosition.y - targetY) > 0.1f) {

            rect.content.localPosition = Vector2.Lerp(rect.content.localPosition, new Vector2(-388, targetY), 5 * Time.deltaTime);
        }
    }

    public void Init(Transform t) {
        transform = t;
        MonoComponent mono = transform.gameObject.AddComponent<MonoComponent>();
        mono.OnFixedUpdate = FixedUpdate;
        rect = t.FindChild("scroll").GetComponent<ScrollRect>();

        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);

        Transform grid = t.FindChild("scroll/grid");
        foreach(Transform child in grid) {
            heroiconUI item = new heroiconUI();
            item.Init(child);
            herolist.Add(item);
        }

        Transform detail = t.FindChild("detail");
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


        foreach(Transform child in detail.FindChild("star")) {
            starlist.Add(child.gameObject);
        }
    }

    void ChangeScrollPos(int idx, bool reset) {
        ControlUITV ctrl = transform.GetComponent<ControlUITV>();
        
        // The check uses the button one row after the item's row, counted from the third row. With
        // XCount 4 and idx 9: (8/4) + 8 = 10, so button 10 (index 9) is checked, and the target
        // becomes 127.35 + 2*125 = 377. Items in the first row always scroll, and other rows
        // scroll only when that button exists and is active.
        int btnindex = (idx - 1) / ctrl.XCount + ctrl.XCount * 2;
        if(idx <= ctrl.XCount || (btnindex <= ctrl.buttons.Length && ctrl.buttons[btnindex - 1].gameObject.activeSelf)) {
            targetY = (int) (127.35f + (idx - 1) / ctrl.XCount * 125);
            if(reset) {
                rect.content.localPosition = new Vector2(-388, targetY);
            }
        }
    }

    public void RefreshDetail(HeroSave save, TVBtn btn) {
        ChangeScrollPos(btn.btnIndex, false);

        // The previous model is removed even when save is null. A null save also leaves the old
        // texts in place.
        if(HeroObj) {
            GameObject.Destroy(HeroObj);
        }
        if(save != null){
            RoleInfo info = GameManager.GetInstance().GetHeroInfo(save.id);
            nameText.text = info.name;
            lvText.text = "等级" + save.lv;
            // The star count is 1-based, so star 1 reads callnum[0].
            callnumText.text = "" + info.callnum[save.star - 1];

            // Shows the first save.star star objects and hides the rest.
            for(int i = 0; i < starlist.Count; i++) {
                if(i < save.star) {
                    starlist[i].SetActive(true);
                } else {
                    starlist[i].SetActive(false);
                }
            }

            attText.text = "" + Role.GetRoleAtt(info, save.lv, save.star);
            hpText.text = "" + Role.GetRoleHp(info, save.lv, save.star);
            defText.text = "" + Role.GetRoleDef(info, save.lv, save.star);
            // A lower attack cooldown reads as faster: up to 0.8 is fast, up to 1.2 is normal, and
            // above that is slow.
            if(info.attcd <= 0.8f) {
                attcdText.text = "快";
            }else if(info.attcd <= 1.2f) {
                attcdText.text = "普通";
            }else {
                attcdText.text = "慢";
            }
            // Higher movement speed reads as faster: up to 1 is slow, up to 1.2 is normal, and
            // above that is fast.
            if(info.speed <= 1) {
                speedText.text = "慢";
            }else if(info.speed <= 1.2f) {
                speedText.text = "普通";
            }else {
                speedText.text = "快";
            }
            if(info.attdis >= 1) {
                attdisText.text = "远程";
            }else {
                attdisText.text = "近战";
            }

            // The model name is built from the id and star, so id 3 at star 2 loads
            // "role/hero03-2". If the prefab is missing, no model is shown.
            string resname = "hero0" + save.id + "-" + save.star;
            GameObject prefab = Resources.Load("role/"+ resname) as GameObject;
            if(prefab != null) {
                GameObject role = GameObject.Instantiate(prefab) as GameObject;
                role.transform.SetParent(transform.FindChild("detail"));
				role.name = resname;
                role.transform.localPosition = new Vector3(-185, 58, 0);
                role.transform.localScale = Vector3.one;
                // The model is scaled to 160 on X and Y under the UI parent, and both its skeleton
                // and its shadow are drawn at sorting order 3.
                role.transform.localScale = new Vector3(160, 160, 1);
                role.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().renderer.sortingOrder = 3;
                role.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 3;
                HeroObj = role;
            }
        }
    }

    public void RefreshAll() {
        List<HeroSave> myheros = GameManager.GetInstance().GetMyHeroList();
        // Slot i shows hero i. Leftover slots get null, which hides them, and heroes beyond the
        // slot count are not shown.
        for(int i = 0; i < herolist.Count; i++) {
            if(i < myheros.Count) {
                herolist[i].Rfresh(myheros[i]);
            }else {
                herolist[i].Rfresh(null);
            }
        }
    }

    public override void Show(bool b) {
        base.Show(b);
        if(b) {
            RefreshAll();
            ChangeScrollPos(1, true);
            UIControl.GetInstance().addUI(transform.gameObject);
        } else {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }


}

/// <summary>
/// Drives one roster slot. It shows a saved hero's icon, quality background, name and level, opens
/// the detail pane on TV focus, and offers a jump to training on click.
/// </summary>
public class heroiconUI {
    protected HeroSave herosave;
    private Transform transform;
    private Image icon;
    private Image di;
    private Text lvText;
    private Text nameText;

    protected TVBtn btn;

    /// <summary>
    /// The optional "on" highlight child starts hidden.
    /// </summary>
    public void Init(Transform t) {
        transform = t;
        if(t.FindChild("on")) {
            t.FindChild("on").gameObject.SetActive(false);
        }

        t.GetComponent<Button>().onClick.AddListener(OnClick);
        btn = t.GetComponent<TVBtn>();
        btn.tvonchoose = OnChoose;

        icon = t.FindChild("icon2").GetComponent<Image>();
        di = t.FindChild("di").GetComponent<Image>();
        nameText = t.FindChild("name").GetComponent<Text>();
        lvText = t.FindChild("lv").GetComponent<Text>();
    }

    public void Refresh(RoleInfo info) {
        transform.gameObject.SetActive(true);

        // The quality background sprite is picked by the quality's integer value.
        di.sprite = GameManager.GetInstance().GetSprite("UI/battle/" + (int) info.quality);
        nameText.text = info.name;
        icon.sprite = GameManager.GetInstance().GetSprite("UI/heroicon/" + info.id);
    }

    /// <summary>
    /// A null save hides the slot. The saved hero is kept for OnChoose, so detail reflects the last
    /// save passed in.
    /// </summary>
    public void Rfresh(HeroSave save) {
        herosave = save;
		if(save != null){
		    transform.gameObject.SetActive(true);

		    RoleInfo info = GameManager.GetInstance().GetHeroInfo(save.id);
            
			di.sprite = GameManager.GetInstance().GetSprite("UI/battle/" + (int) info.quality);
			nameText.text = info.name;
            lvText.text = "" + save.lv;
			icon.sprite = GameManager.GetInstance().GetSprite("UI/heroicon/" + info.id);
		} else {
			transform.gameObject.SetActive(false);
		}
    }

    public virtual void OnChoose(object o) {
        HeroPanel.GetInstance().RefreshDetail(herosave, btn);
    }

    protected virtual void OnClick() {
        NoticeUI.GetInstance().Refresh("是否前往训练场", GotoTrain, true);

    }

    /// <summary>
    /// The hero and castle panels are closed before the training screen is opened.
    /// </summary>
    void GotoTrain() {
        HeroPanel.GetInstance().Close();
        CastlePanel.GetInstance().Close();
        MainPanel.GetInstance().TrainBtn();
    }


}
