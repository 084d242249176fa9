using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial steps are child objects named "1", "2", ...; index names the active one, and a gap in
/// the numbering ends the guide early.
/// </summary>
public class Guide01 : MonoBehaviour
{
    /// <summary>
    /// 当前说话
    /// </summary>
    private SlowlyTalk currenttalk;
    /// <summary>
    /// 当前序号
    /// </summary>
    private int index = 1;
    void Start()
    {
        this.transform.FindChild("3/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn3);
        this.transform.FindChild("4/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn4);
        this.transform.FindChild("5/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn5);
        this.transform.FindChild("8/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn8);
        UIControl.GetInstance().changeUI(this.transform.FindChild("1").gameObject);
        // Wires continueGuide on every numbered step until the first missing name, so a step
        // button can have both its own handler and continueGuide; the own handler was added first
        // and runs first, but step 6's is added after the loop and runs after continueGuide.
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
        this.transform.FindChild("6/btn").GetComponent<Button>().onClick.AddListener(OnClickBtn6);
        currenttalk = this.transform.FindChild("1/Text").GetComponent<SlowlyTalk>();
        GameManager.GetInstance().guiding = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 点击挑战按钮
    /// </summary>
    private void OnClickBtn3()
    {
        if (currenttalk == null || currenttalk.over)
        {
            MainPanel.GetInstance().LevelBtn();
        }
    }
    /// <summary>
    /// 点击地图按钮
    /// </summary>
    private void OnClickBtn4()
    {
        if (currenttalk == null || currenttalk.over)
        {
            LevelPanel.GetInstance().ChooseBigLevel(1);
        }
    }
    /// <summary>
    /// 点击关卡按钮
    /// </summary>
    private void OnClickBtn5()
    {
        if (currenttalk == null || currenttalk.over)
        {
            LevelPanel.GetInstance().ChooseSmallLevel(1);
        }
    }
    /// <summary>
    /// 点击进入战斗按钮
    /// </summary>
    private void OnClickBtn6()
    {
        // The index > 6 escape lets the battle button work even if step 6's text has not finished
        // typing once the guide has moved past it.
        if (currenttalk == null || currenttalk.over || index > 6)
        {
            LevelPanel.GetInstance().Show(false);
            PreparePanel.GetInstance().Show(false);
            UIControl.GetInstance().GotoBattle();
            // Hides the current step without advancing index, so the guide stays on this step
            // while the battle runs.
            OpenCurrent(false);
        }
    }
    /// <summary>
    /// 继续引导
    /// </summary>
    private void continueGuide()
    {
        if (currenttalk == null || currenttalk.over)
        {
            OpenCurrent(false);
            index++;
            Transform newui = this.transform.FindChild(index + "");
            // Running past the last numbered child destroys the guide and hands the screen to the
            // battle panel.
            if (newui == null)
            {
                GameObject.Destroy(this.gameObject);
                //引导组1
                UIControl.GetInstance().changeUI(BattlePanel.GetInstance().transform.gameObject);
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
    public void OpenCurrent(bool b)
    {
        this.transform.FindChild(index + "").gameObject.SetActive(b);
    }


    /// <summary>
    /// 点击继续游戏按钮
    /// </summary>
    private void OnClickBtn8()
    {
        if (currenttalk == null || currenttalk.over)
        {
            GameManager.GetInstance().guiding = false;
            // Records tutorial progress as SetLead(1, 1) only after the text is done, so an early
            // click does not mark the guide finished.
            GameManager.GetInstance().SetLead(1, 1);
        }
    }
}
