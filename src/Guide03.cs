/*
 * Runs the training tutorial through numbered child steps, up to 15, each advanced by
 * continueGuide once its text has finished. Start first resets hero 1's training level, level and
 * star to 1, so every run starts from the same hero state. It then binds extra handlers that open
 * training, pick the hero, finish the level-up, raise the star and close. After the last step the
 * guide calls SetLead(3, 1), clears guiding, returns to the main panel and grants 50 diamonds with
 * a notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guide03 : MonoBehaviour {

    /// <summary>
    /// 当前说话
    /// </summary>
    private SlowlyTalk currenttalk;
    /// <summary>
    /// 当前序号
    /// </summary>
    private int index = 1;
    // Use this for initialization
    void Start()
    {
        // Bound before the continueGuide loop, so on a shared button these run before the step
        // advances.
        this.transform.FindChild("5/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn5);
        this.transform.FindChild("7/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn7);
        this.transform.FindChild("8/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn8);
        UIControl.GetInstance().changeUI(this.transform.FindChild("1").gameObject);
        for (int i = 0; i < 15; i++)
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
        currenttalk = this.transform.FindChild("1/Text").GetComponent<SlowlyTalk>();
        GameManager.GetInstance().guiding = true;
        //引导训练
        this.transform.FindChild("2/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn2);
        // These handlers are bound after the loop, so each runs after continueGuide has already
        // moved index on the same click.
        this.transform.FindChild("4/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn4);
        this.transform.FindChild("6/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn6);
        this.transform.FindChild("9/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn9);
        //重置艾伦的训练等级、等级和星级
        GameManager.GetInstance().ResetTrainLv(1);
        GameManager.GetInstance().UpToLvHeroSave(1,1);
        GameManager.GetInstance().UpToStarHeroSave(1, 1);
    }

    // Update is called once per frame
    void Update()
    {

    }
    //引导训练
    private void OnClickBtn2()
    {
        MainPanel.GetInstance().TrainBtn();
    }
    //点击训练
    private void OnClickBtn4()
    {
        TrainPanel.GetInstance().HeroUpdateBtn();
        TrainPanel.GetInstance().herolist[0].OnChoose(null);
    }
    /// <summary>
    /// 点击英雄
    /// </summary>
    private void OnClickBtn5()
    {
        if ((currenttalk == null) || (currenttalk.over))
        {
            TrainPanel.GetInstance().ClickHero(GameManager.GetInstance().GetHeroSaveInfo(1));
        }
    }
    /// <summary>
    /// 秒杀
    /// </summary>
    private void OnClickBtn6()
    {
        // Runs after continueGuide. If the step advanced, index is 7, so the check passes even
        // though the new step's text is only starting. If step 6's text was unfinished, index
        // stays 6 and nothing happens.
        if ((currenttalk == null) || (currenttalk.over) || (index != 6))
        {
            TrainPanel.GetInstance().LvOverByGuide();

            TrainPanel.GetInstance().Close();
        }
    }
    /// <summary>
    /// 关闭
    /// </summary>
    private void OnClickBtn7()
    {
        if ((currenttalk != null) && (currenttalk.over))
        {
        }
    }
    /// <summary>
    /// 点击升星
    /// </summary>
    private void OnClickBtn8()
    {
        if ((currenttalk == null) || (currenttalk.over))
        {
            TrainPanel.GetInstance().HeroStarBtn();
            TrainPanel.GetInstance().herolist[0].OnChoose(null);
        }
    }
    /// <summary>
    /// 点击进阶
    /// </summary>
    private void OnClickBtn9()
    {
        
        // Same ordering as step 6: an advance makes index 10 and lets this through. It then acts
        // only while hero 1's star is still 1.
        if ((currenttalk == null) || (currenttalk.over) || (index != 9))
        {
            if (GameManager.GetInstance().GetHeroSaveInfo(1).star == 1)
            {
                TrainPanel.GetInstance().ClickHero(GameManager.GetInstance().GetHeroSaveInfo(1));
                TrainPanel.GetInstance().Close();
                TrainPanel.GetInstance().Close();
            }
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
                GameManager.GetInstance().SetLead(3, 1);
                GameManager.GetInstance().guiding = false;
                GameObject.Destroy(this.gameObject);
                //引导组3
                TrainPanel.GetInstance().Close();
                UIControl.GetInstance().changeUIImmediately(MainPanel.GetInstance().transform.gameObject);
                // The 50 diamonds are granted only here, once the step after the last child is not
                // found.
                GameManager.GetInstance().GetReward(RewardType.Diamond, 50);
                NoticeUI.GetInstance().Refresh("新手奖励领取成功!", RewardType.Diamond, 50);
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
