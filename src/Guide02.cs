/*
 * Runs the hiring tutorial as a chain of child steps named 1, 2, 3 and so on. Each step's btn
 * calls continueGuide, which moves on only once that step's text has finished typing. Start shows
 * step 1, marks the game as guiding and deletes the save of hero 2, which step 6 adds back. Steps
 * 2 and 4 open the guild and the hero's review panel. After the last step the guide destroys
 * itself and starts guide 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guide02 : MonoBehaviour {

    /// <summary>
    /// 当前说话
    /// </summary>
    private SlowlyTalk currenttalk;
    /// <summary>
    /// 当前序号
    /// </summary>
    private int index = 1;
	// Use this for initialization
	void Start () {
        // These are bound before the continueGuide loop, so they run ahead of it on the same
        // click. Steps 2 and 4 act whether or not the text has finished.
        this.transform.FindChild("2/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn2);
        this.transform.FindChild("4/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn4);
        UIControl.GetInstance().changeUI(this.transform.FindChild("1").gameObject);
        for (int i = 0; i < 10; i++)
        {
            if (this.transform.FindChild((i + 1) + "") != null)
            {
                this.transform.FindChild((i + 1) + "/btn").GetComponent<Button>().onClick.AddListener(continueGuide);
            }
            else
            {
                break;
            }
        }
        // Bound after the loop, so it runs after continueGuide on the same click and sees
        // currenttalk as already set for the next step.
        this.transform.FindChild("6/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn6);
        currenttalk = this.transform.FindChild("1/Text").GetComponent<SlowlyTalk>();
        GameManager.GetInstance().guiding = true;
        GameManager.GetInstance().DeleteHeroSaveById(2);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// 点击进入公会
    /// </summary>
    private void OnClickBtn2()
    {
        MainPanel.GetInstance().PubBtn();
    }
    /// <summary>
    /// 点击雇佣
    /// </summary>
    private void OnClickBtn4()
    {
        PubSave ps = GameManager.GetInstance().GetPubSaveByID(2);
        PubPanel.GetInstance().ShowPubReviewPanel(ps);
    }
    /// <summary>
    /// 确认雇佣
    /// </summary>
    private void OnClickBtn6()
    {
        if ((currenttalk == null) || (currenttalk.over))
        {
            // Re-adds hero 2, which Start deleted, before the shops are redrawn and the panels
            // closed.
            GameManager.GetInstance().AddHeroSaveById(2);
            GameManager.GetInstance().SetLead(2, 1);
            //刷新
            PubPanel.GetInstance().refreshAllShop();
            PubReviewPanel.GetInstance().Show(false);
            PubPanel.GetInstance().Show(false);
            SoundManager.PlaySound("starup");
        }
    }
    /// <summary>
    /// 继续引导
    /// </summary>
    private void continueGuide()
    {
        if (currenttalk == null || currenttalk.over)
        {
            this.transform.FindChild(index + "").gameObject.SetActive(false);
            index++;
            Transform newui = this.transform.FindChild(index + "");
            if (newui == null)
            {
                GameObject.Destroy(this.gameObject);
                UIControl.GetInstance().InitGuide(3);
                return;
            }
            //判断是否文字说明
            if (newui.FindChild("Text"))
            {
                currenttalk = newui.FindChild("Text").GetComponent<SlowlyTalk>();
            }
            else
            {
                currenttalk = null;
            }
            newui.gameObject.SetActive(true);
            UIControl.GetInstance().changeUIImmediately(newui.gameObject);
            return;
        }
    }
}
