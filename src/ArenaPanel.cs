/*
 * Drives the ranked arena screen as a lazily created singleton whose Init binds its buttons and
 * child widgets once. Show(true) registers the panel with UIControl and fills the player's rank,
 * name and stars from the save data. The rank button fills two fixed sets of rankui rows from
 * GameManager's top-ten and nearby-player lists and hides rows that have no entry. The start
 * button only sets the arena mode and opens the preparation panel. StartFindEnemy, called from
 * elsewhere, hides the buttons and runs a coroutine on the attached MonoComponent. That coroutine
 * shows the player, waits, picks an AI opponent by rank, waits again and then enters battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaPanel:PanelBase
{
    Text aiNameText;
    Text myNameText;
    Image myrankImage;
    Image airankImage;
    Text myrankText;
    Text airankText;
    /// <summary>
    /// Star objects under the loading screen's self and them light containers; the first N are lit
    /// to show a star count of N.
    /// </summary>
    List<GameObject> mystarlist = new List<GameObject>();
    List<GameObject> aistarlist = new List<GameObject>();

    Text rankText;
    Image rankImage;
    Text nameText;
    /// <summary>
    /// Filled in Init from the children castlered01 through castlered03; the array length sets how
    /// many are looked up.
    /// </summary>
    Text[] castlered = new Text[3];
    /// <summary>
    /// Row widgets for the top-ten board and the player's neighbourhood board, one per child of
    /// each list container, kept in hierarchy order.
    /// </summary>
    List<rankui> top10list = new List<rankui>();
    List<rankui> mylist = new List<rankui>();
    List<GameObject> starlist = new List<GameObject>();

    /// <summary>
    /// Added to the panel's GameObject in Init and used to run the matchmaking coroutine.
    /// </summary>
    MonoComponent mono;

    static ArenaPanel _instance;

    public ArenaPanel()
    {
    }

    /// <summary>
    /// Init must still be called once with the panel root before any other member is used, because
    /// every widget field is set there.
    /// </summary>
    public static ArenaPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ArenaPanel();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        // Each call adds another MonoComponent to the root, so Init belongs in one-time setup.
        mono = t.gameObject.AddComponent<MonoComponent>();
        transform = t;
        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        t.FindChild("StartBtn").GetComponent<Button>().onClick.AddListener(Start);
        t.FindChild("NoteBtn").GetComponent<Button>().onClick.AddListener(Note);
        t.FindChild("RankBtn").GetComponent<Button>().onClick.AddListener(Rank);

        Transform rankTran = t.FindChild("RankPanel");
        rankTran.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(CloseRankPanel);

        Transform noteTran = t.FindChild("NotePanel");
        noteTran.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(CloseNotePanel);

        Transform detail = t.FindChild("detail");
        rankText = detail.FindChild("rank").GetComponent<Text>();
        // Every child of detail/light becomes one star, so the number of children caps how many
        // stars can be shown.
        foreach (Transform var in detail.FindChild("light"))
        {
            starlist.Add(var.gameObject);
        }

        Transform list = rankTran.FindChild("rank01/list");
        // Row indices start at 1 and follow child order.
        int i = 1;
        foreach (Transform var in list)
        {
            rankui r = new rankui();
            r.Init(var, i++);
            top10list.Add(r);
        }

        list = rankTran.FindChild("rank02/list");
        i = 1;
        foreach (Transform var in list)
        {
            rankui r = new rankui();
            r.Init(var,i++);
            mylist.Add(r);
        }

        for (int j = 0; j < castlered.Length; j++)
        {
            castlered[j] = t.FindChild("castlered0" + (j + 1)).GetComponent<Text>();
        }

        nameText = detail.FindChild("name").GetComponent<Text>();
        rankImage = detail.FindChild("icon").GetComponent<Image>();


        Transform loadingTran = t.FindChild("loading");
        aiNameText = loadingTran.FindChild("them/name").GetComponent<Text>();
        myNameText = loadingTran.FindChild("self/name").GetComponent<Text>();
        airankImage = loadingTran.FindChild("them/icon").GetComponent<Image>();
        myrankImage = loadingTran.FindChild("self/icon").GetComponent<Image>();
        foreach (Transform var in loadingTran.FindChild("them/light"))
        {
            aistarlist.Add(var.gameObject);
        }
        foreach (Transform var in loadingTran.FindChild("self/light"))
        {
            mystarlist.Add(var.gameObject);
        }
        myrankText = loadingTran.FindChild("self/rank").GetComponent<Text>();
        airankText = loadingTran.FindChild("them/rank").GetComponent<Text>();
    }

    void Close()
    {
        Show(false);
    }

    void CloseNotePanel()
    {
        // Removes the sub-panel from UIControl's tracking before hiding it, the reverse of the
        // add-then-show order used when opening it.
        UIControl.GetInstance().closeUI(transform.FindChild("NotePanel").gameObject);
        transform.FindChild("NotePanel").gameObject.SetActive(false);
    }

    void CloseRankPanel()
    {
        UIControl.GetInstance().closeUI(transform.FindChild("RankPanel").gameObject);
        transform.FindChild("RankPanel").gameObject.SetActive(false);
    }

    void Rank()
    {
        UIControl.GetInstance().addUI(transform.FindChild("RankPanel").gameObject);
        transform.FindChild("RankPanel").gameObject.SetActive(true);
        // Rows are filled by position. With a five-entry list and ten rows, rows 6 to 10 get null
        // and rankui.Refresh hides them.
        List<rankuiinfo> top10infos = GameManager.GetInstance().GetTop10List();
        for (int i = 0; i < top10list.Count; i++)
        {

            if (i < top10infos.Count)
            {
                top10list[i].Refresh(top10infos[i], 1);
            }
            else
            {
                top10list[i].Refresh(null,1);
            }
        }

        // Type 2 makes rankui highlight the row whose name matches the player's nickname.
        List<rankuiinfo> myrankinfos = GameManager.GetInstance().GetMyRankList();
        for (int i = 0; i < mylist.Count; i++)
        {
            if (i < myrankinfos.Count)
            {
                mylist[i].Refresh(myrankinfos[i],2);
            }
            else
            {
                mylist[i].Refresh(null,2);
            }
        }        
    }

    void Start()
    {
        // Clearing the current level marks the coming battle as an arena match; the enemy search
        // itself starts only when StartFindEnemy is called.
        BattleApplication.gamemode = GameMode.ARENA;
        BattleApplication.currentlevel = null;
        PreparePanel.GetInstance().Show(true);
    }

    public void StartFindEnemy()
    {
        // Hides the main buttons so they cannot be pressed again while the search coroutine runs.
        ShowBtns(false);
        UIControl.GetInstance().changeUI(transform.FindChild("loading").gameObject);
        transform.FindChild("loading").gameObject.SetActive(true);
        mono.StartCoroutine(startGame());
    }

    void ShowBtns(bool b)
    {
        transform.FindChild("RankBtn").gameObject.SetActive(b);
        transform.FindChild("StartBtn").gameObject.SetActive(b);
        transform.FindChild("NoteBtn").gameObject.SetActive(b);
    }

    IEnumerator startGame()
    {
        // First phase: only the player's side and the waiting text show. The opponent side and the
        // vs mark appear after 2 seconds, and the battle loads 2.5 seconds after that.
        transform.FindChild("loading/vs").gameObject.SetActive(false);
        transform.FindChild("loading/text").gameObject.SetActive(true);
        transform.FindChild("loading/them").gameObject.SetActive(false);
        RankInfo myinfo = GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.rank);
        myrankImage.sprite = GameManager.GetInstance().GetSprite("UI/rank/" + myinfo.pic);
        myrankImage.SetNativeSize();
        myrankText.text = myinfo.name;
        myNameText.text = GameManager.GetInstance().savedata.account.nickname;
        int mystar = GameManager.GetInstance().savedata.account.rankstar;
        // Stars are lit for indices below the saved star count. With rankstar 2 and three star
        // objects, the first two are on.
        for (int i = 0; i < mystarlist.Count; i++)
        {
            if (i < mystar)
            {
                mystarlist[i].SetActive(true);
            }
            else
            {
                mystarlist[i].SetActive(false);
            }
        }

        yield return new WaitForSeconds(2);
        transform.FindChild("loading/text").gameObject.SetActive(false);
        transform.FindChild("loading/vs").gameObject.SetActive(true);
        transform.FindChild("loading/them").gameObject.SetActive(true);
        // Stored on BattleApplication so the battle screen can later show the same opponent.
        BattleApplication.aiinfo = GameManager.GetInstance().GetAIByRank();
        aiNameText.text = BattleApplication.aiinfo.name;
        RankInfo aiinfo = GameManager.GetInstance().GetRankInfo(BattleApplication.aiinfo.rank);
        airankImage.sprite = GameManager.GetInstance().GetSprite("UI/rank/" + aiinfo.pic);
        airankImage.SetNativeSize();
        airankText.text = aiinfo.name;
        // Range with int bounds excludes the upper bound, so the opponent shows 0 to 3 stars at
        // random, independent of its rank.
        int airandomstar = UnityEngine.Random.Range(0, 4);
        for (int i = 0; i < aistarlist.Count; i++)
        {
            if (i < airandomstar)
            {
                aistarlist[i].SetActive(true);
            }
            else
            {
                aistarlist[i].SetActive(false);
            }
        }

        SoundManager.PlaySound("buttonarena");
        yield return new WaitForSeconds(2.5f);
        // Hides the panel and resets the loading view for the next search before switching to
        // battle.
        Show(false);
        transform.FindChild("loading").gameObject.SetActive(false);
        UIControl.GetInstance().GotoBattle();
    }


    void Note()
    {
        UIControl.GetInstance().addUI(transform.FindChild("NotePanel").gameObject);
        transform.FindChild("NotePanel").gameObject.SetActive(true);
    }

    void Refresh()
    {
        // Re-reads the saved account each time the panel opens, so a rank or star change after a
        // battle shows on return.
        RankInfo info = GameManager.GetInstance().GetRankInfo(GameManager.GetInstance().savedata.account.rank);
        nameText.text = GameManager.GetInstance().savedata.account.nickname;
        rankImage.sprite = GameManager.GetInstance().GetSprite("UI/rank/" + info.pic);
        rankImage.SetNativeSize();
        rankText.text = info.name;
        for (int i = 0; i < starlist.Count; i++)
        {
            if (i < GameManager.GetInstance().savedata.account.rankstar)
            {
                starlist[i].SetActive(true);
            }
            else
            {
                starlist[i].SetActive(false);
            }
        }
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            // Restores the buttons that StartFindEnemy hid.
            ShowBtns(true);
            UIControl.GetInstance().addUI(transform.gameObject);
            Refresh();
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }
}




/// <summary>
/// One ranking row's data: the display name, the rank key passed to GetRankInfo, and the number
/// shown in the row's text label.
/// </summary>
public class rankuiinfo
{
    public string name;
    public int rank;
    public int id;
}


/// <summary>
/// Binds one ranking row's three labels; the number it shows comes from rankuiinfo.id in Refresh.
/// </summary>
public class rankui : PanelBase
{
    Text rankText;
    Text nameText;
    Text idText;
    public rankui()
    {

    }

    public void Init(Transform t, int id)
    {
        this.transform = t;
        idText = t.FindChild("text").GetComponent<Text>();
        nameText = t.FindChild("name").GetComponent<Text>();
        rankText = t.FindChild("rank").GetComponent<Text>();
    }

    public void Refresh(rankuiinfo info,int toptype)
    {
        // A null entry hides the row. Type 2 rows also get a background and text colour, with a
        // green tint for the player's own row and white otherwise; type 1 rows keep the colours
        // they already have.
        if (info != null)
        {
            transform.gameObject.SetActive(true);
            idText.text = info.id + "";
            nameText.text = info.name;
            rankText.text = GameManager.GetInstance().GetRankInfo(info.rank).name;

            if (toptype == 2)
            {
                if (info.name == GameManager.GetInstance().savedata.account.nickname)
                {
                    transform.FindChild("Image").GetComponent<Image>().sprite =GameManager.GetInstance().GetSprite("UI/top/2");
                    rankText.color = nameText.color = new Color(0.21176471f, 1, 0.47058824f);
                }
                else
                {
                    transform.FindChild("Image").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("UI/top/1");
                    rankText.color = nameText.color = Color.white;
                }
            }
        }
        else
        {
            transform.gameObject.SetActive(false);
        }
    }
}
