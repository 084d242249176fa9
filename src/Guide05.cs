using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Castle upgrade guide; it has no step-specific handlers, only continueGuide.
/// </summary>
public class Guide05 : MonoBehaviour
{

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
    }

    // Update is called once per frame
    void Update()
    {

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
                // Progress is saved before the 5000-coin reward, so finishing the guide grants the
                // coins once per completed run.
                GameManager.GetInstance().SetLead(1, 3);
                GameManager.GetInstance().guiding = false;
                GameObject.Destroy(this.gameObject);
                //引导组5
                // The remote cannot reach CastleUpdateBtn while the guide holds the focus, so the guide opens the panel it hands over to,
                // above the castle screen it started on: back leaves the one, then the other.
                UIControl.GetInstance().changeUIImmediately(CastlePanel.GetInstance().transform.gameObject);
                CastleUpPanel.GetInstance().Show(true);
                GameManager.GetInstance().GetReward(RewardType.Coin, 5000);
                NoticeUI.GetInstance().Refresh("新手奖励领取成功!", RewardType.Coin, 5000);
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
