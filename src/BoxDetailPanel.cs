/*
 * Shows a chapter's three star chests, lets the player take each one once the chapter's stars
 * reach its threshold, and sets each chest's animation to match. Init must run first: it binds the
 * panel's transform and the three chest buttons. Refresh then stores the level id that every later
 * click uses, shows the panel and redraws the chests. Each click goes through TakeReward, which
 * checks the stars and the saved claim list, grants and saves the reward, and calls Refresh again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 宝箱滑出面板
/// </summary>
public class BoxDetailPanel : PanelBase
{
    //关卡id
    private int levelid;
    private static BoxDetailPanel _instance;

    public static BoxDetailPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BoxDetailPanel();
        }

        return _instance;
    }

    public void Init(Transform t)
    {
        this.transform = t;

        t.FindChild("baoxiangbtn1").GetComponent<Button>().onClick.AddListener(Click1);
        t.FindChild("baoxiangbtn2").GetComponent<Button>().onClick.AddListener(Click2);
        t.FindChild("baoxiangbtn3").GetComponent<Button>().onClick.AddListener(Click3);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    private void TakeReward(int id)
    {
        // Stars are counted for levelid, so Refresh must have run before any click reaches here.
        int nowstar = GameManager.GetInstance().GetLevelChapterStar(this.levelid);

        // Chests 1 to 3 need 10, 30 and 60 stars. With 35 stars, chests 1 and 2 pass, and chest 3
        // gets the notice quoting 60.
        int needstar = 1;
        switch (id)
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

        if (nowstar >= needstar)
        {
            List<int> list = GameManager.GetInstance().GetLevelStarRewardSave(this.levelid);

            // A null list means nothing is saved yet, which counts as unclaimed. Otherwise entry
            // id-1 holds the 1-based chest, and 0 means it has not been taken.
            if (list == null || list[id - 1] == 0)
            {
                LevelStarReward lsr = GameManager.GetInstance().GetLevelStarReward(this.levelid);

                // The notice below reports only the type and count of this reward's first entry.
                GameManager.GetInstance().GetReward(lsr.rewardList[id - 1]);

                GameManager.GetInstance().SetLevelStarRewardSave(this.levelid, id);


                //刷新星星
                LevelPanel.GetInstance().RefreshStar();

                // Redraws with the newly saved list, so the taken chest switches to its open
                // animation.
                Refresh(this.levelid);
                //提醒获取成功
                NoticeUI.GetInstance().Refresh("成功获得星星奖励！", lsr.rewardList[id - 1][0].rewardtype, lsr.rewardList[id - 1][0].count);
            }
            else
            {
                NoticeUI.GetInstance().Refresh("奖励已经领取");
            }
        }
        else
        {
            NoticeUI.GetInstance().Refresh("本章星星数达到" + needstar + "才可开启");
        }
    }


    private void Click1()
    {
        TakeReward(1);
    }

    private void Click2()
    {
        TakeReward(2);
    }

    private void Click3()
    {
        TakeReward(3);
    }

    public void Refresh(int id)
    {
        this.levelid = id;

        Show(true);

        List<int> list = GameManager.GetInstance().GetLevelStarRewardSave(id);

        int nowstar = GameManager.GetInstance().GetLevelChapterStar(id);

        // The star label is always shown out of 60, the last chest's threshold.
        this.transform.FindChild("starcount").GetComponent<Text>().text = nowstar + "/60";

        for (int i = 0; i < 3; i++)
        {
            // A saved 1 means opened. Any other value, or no saved list, goes to the star check,
            // which gives tips when the chest can be taken and idle when it cannot.
            if (list != null && list[i] == 1)
            {
                this.transform.FindChild("baoxiangbtn" + (i + 1) + "/New SkeletonAnimation").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "open", true);
            }
            else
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

                if (nowstar >= needstar)
                {
                    this.transform.FindChild("baoxiangbtn" + (i + 1) + "/New SkeletonAnimation").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "tips", true);
                }
                else
                {
                    this.transform.FindChild("baoxiangbtn" + (i + 1) + "/New SkeletonAnimation").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle", true);
                }
            }
        }
    }

    public override void Show(bool b)
    {
        base.Show(b);

        if (b)
        {
            //放入缓存
            UIControl.GetInstance().addUI(this.transform.gameObject);
        }
        else
        {
            //从缓存移除
            UIControl.GetInstance().closeUI(this.transform.gameObject);
        }
    }
}
