/*
 * Runs the coin factory tutorial as a chain of numbered child steps, up to 15. Each step's btn
 * advances it through continueGuide once the step's text has finished typing. Start also adds 100
 * to the factory's savings when they are below 100, then redraws the factory panel. After the last
 * step the guide calls SetLead(1, 2), clears guiding, destroys itself and opens the factory panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guide04 : MonoBehaviour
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
        // Savings of 100 or more are left untouched.
        if (GameManager.GetInstance().savedata.coinfactorysave.coinsavings < 100)
        {
            GameManager.GetInstance().AddCoinFactorySave(100);
            GoldFactoryPanel.GetInstance().UpdateUi();
        }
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
            // Hides the current step before index moves on, because index is the only link back to
            // that step.
            this.transform.FindChild(index + "").gameObject.SetActive(false);
            index++;
            Transform newui = this.transform.FindChild(index + "");
            if (newui == null)
            {
                GameManager.GetInstance().SetLead(1, 2);
                GameManager.GetInstance().guiding = false;
                GameObject.Destroy(this.gameObject);
                //引导组4
                UIControl.GetInstance().changeUIImmediately(GoldFactoryPanel.GetInstance().transform.gameObject);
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
