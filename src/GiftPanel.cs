/*
 * Runs a treasure-chest purchase panel kept as one shared instance. Init wires the buttons and
 * caches the texts and the chest skeleton. Each Show(true) calls Refresh, which clears the last
 * result and rolls which of two chests is offered, and so its price. Buy checks the cost, draws a
 * reward for that chest, plays the open animation and grants the reward. It then starts a
 * 1.5-second coroutine that reveals either the hero card or the coin text. The anim flag is set
 * while that coroutine runs and blocks Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 宝箱
/// </summary>
public class GiftPanel : PanelBase
{
    /// <summary>
    /// True from the start of a BoxAnim coroutine until it ends; Close does nothing while it is
    /// set.
    /// </summary>
    private bool anim = false;
    /// <summary>
    /// The hero model placed under the item node by the hero BoxAnim; Refresh destroys it before
    /// the next roll.
    /// </summary>
    private GameObject HeroObj;
    /// <summary>
    /// Set only by Refresh, to 100 or 200; Buy maps 100 to box 1 and any other value to box 2.
    /// </summary>
    private int price;
    private Text priceText;
    private Text nameText;
    private Image diimage;
    private Text rewardText;
    private SkeletonAnimation skeleton;
    private MonoComponent mono;
    private static GiftPanel _instance;
    public GiftPanel()
    {

    }
    /// <summary>
    /// Creates the instance on first use; the panel has no transform until Init is called with one.
    /// </summary>
    public static GiftPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GiftPanel();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        transform = t;
        // Both BoxAnim coroutines are started on this component.
        mono = t.gameObject.AddComponent<MonoComponent>();
        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        // OK and Close share one handler, so both respect the anim lock.
        t.FindChild("OKBtn").GetComponent<Button>().onClick.AddListener(Close);
        t.FindChild("BuyBtn").GetComponent<Button>().onClick.AddListener(Buy);
        priceText = t.FindChild("BuyBtn/price").GetComponent<Text>();
        skeleton = t.FindChild("skeleton").GetComponent<SkeletonAnimation>();
        Transform itemt = t.FindChild("item");
        nameText = itemt.FindChild("name").GetComponent<Text>();
        diimage = itemt.FindChild("di").GetComponent<Image>();
        rewardText = itemt.FindChild("Text").GetComponent<Text>();
    }

    void Buy()
    {
        // Nothing below runs unless this money check passes.
        if (GameManager.GetInstance().IsMoneyEnough(2, price, true))
        {
            RewardInfo rinfo = null;
            if (price == 100)
            {
                rinfo = GameManager.GetInstance().GetRewardByBox(1);
            }
            else
            {
                rinfo = GameManager.GetInstance().GetRewardByBox(2);
            }

            skeleton.state.SetAnimation(0, "open", false);
            // For a hero reward, count is used as the hero id passed to GetHeroInfo.
            if (rinfo.type == RewardType.Hero)
            {
                RoleInfo roleInfo = GameManager.GetInstance().GetHeroInfo(rinfo.count);
                diimage.sprite = GameManager.GetInstance().GetSprite("UI/pubquality/"+roleInfo.quality);
                nameText.text = roleInfo.name;
                string color = string.Empty;
                // Only quality S gets the orange S-grade label; every other quality is labelled
                // A-grade in cyan.
                if (roleInfo.quality == Quality.S)
                {
                    color = "<color=#FF7800>S级英雄-";
                }
                else
                {
                    color = "<color=#53E4FE>A级英雄-";
                }
                rewardText.text = "恭喜您获得了" + color + roleInfo.name + "</color>";
                mono.StartCoroutine(BoxAnim(roleInfo));
            }
            else
            {
                transform.FindChild("coin/Text").GetComponent<Text>().text = " 恭喜您获得了<color=#FF7800>"+rinfo.count+"金币</color>";
                mono.StartCoroutine(BoxAnim(rinfo.count));
            }
            if (rinfo != null)
            {
                // The reward is granted at once, while BoxAnim is still waiting to reveal it.
                GameManager.GetInstance().GetReward(rinfo.type, rinfo.count);
            }
          
        }
    }

    IEnumerator BoxAnim(int coin)
    {
        // Hiding the Buy button here means another purchase is only possible after Refresh shows
        // it again.
        anim = true;
        transform.FindChild("talk").gameObject.SetActive(false);
        transform.FindChild("BuyBtn").gameObject.SetActive(false);
        UIControl.GetInstance().ChooseBtn(null);
        // The wait gives the open animation started in Buy time to play before the chest is
        // hidden.
        yield return new WaitForSeconds(1.5f);
        skeleton.gameObject.SetActive(false);
        transform.FindChild("OKBtn").gameObject.SetActive(true);
        // TV navigation slot 0 is pointed at the OK button so focus follows the visible button;
        // Refresh points it back at Buy.
        ControlUITV uitv = transform.GetComponent<ControlUITV>();
        uitv.buttons[0] = transform.FindChild("OKBtn").GetComponent<TVBtn>();
        uitv.refresh();
        transform.FindChild("coin").gameObject.SetActive(true);

       

        anim = false;
    }

    IEnumerator BoxAnim(RoleInfo info)
    {
        anim = true;
        transform.FindChild("talk").gameObject.SetActive(false);
        transform.FindChild("BuyBtn").gameObject.SetActive(false);
        UIControl.GetInstance().ChooseBtn(null);
        yield return new WaitForSeconds(1.5f);
        skeleton.gameObject.SetActive(false);
        transform.FindChild("OKBtn").gameObject.SetActive(true);
        ControlUITV uitv = transform.GetComponent<ControlUITV>();
        uitv.buttons[0] = transform.FindChild("OKBtn").GetComponent<TVBtn>();
        uitv.refresh();
        transform.FindChild("item").gameObject.SetActive(true);

        //英雄动作
        string heroActionName = "hero0" + info.id + "-1";

        // The prefab path is built from the hero id, so id 5 gives role/hero05-1; if nothing
        // loads, no model is shown but the card text still is.
        GameObject rpref = Resources.Load("role/" + heroActionName) as GameObject;
        if (rpref != null)
        {
            GameObject hero = GameObject.Instantiate(rpref) as GameObject;
            hero.transform.SetParent(transform.FindChild("item"));
            hero.name = heroActionName;
            hero.transform.localPosition = new Vector3(0f, 12f, 0f);
            hero.transform.localScale = Vector3.one;
            hero.transform.localScale = new Vector3(160f, 160f, 1f);
            hero.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().renderer.sortingOrder = 3;
            // A timeScale of 0 holds the model still, and the model and its shadow both get
            // sorting order 3.
            hero.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().timeScale = 0;
            hero.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 3;
            HeroObj = hero;
        }
        // The lock lifts only after the model is placed, so Close cannot run while the reveal is
        // half built.
        anim = false;
    }

    void Close()
    {
        if (!anim)
        {
            Show(false);
        }
    }

    /// <summary>
    /// Returns the panel to its pre-purchase state and rolls a new chest, and so runs on every
    /// Show(true).
    /// </summary>
    void Refresh()
    {
        if (HeroObj)
        {
            GameObject.Destroy(HeroObj);
        }
        skeleton.transform.localPosition = new Vector3(0f,-7f);
        
        skeleton.gameObject.SetActive(true);
        transform.FindChild("talk").gameObject.SetActive(true);
        transform.FindChild("BuyBtn").gameObject.SetActive(true);
        ControlUITV uitv = transform.GetComponent<ControlUITV>();
        uitv.buttons[0] = transform.FindChild("BuyBtn").GetComponent<TVBtn>();
        uitv.refresh();

        transform.FindChild("item").gameObject.SetActive(false);
        transform.FindChild("coin").gameObject.SetActive(false);
        transform.FindChild("OKBtn").gameObject.SetActive(false);
        // The int form of Random.Range leaves out 100, so 0 to 99 come out; 0 through 50 covers 51
        // of them, giving the 100-price chest (skin 2) a 51 in 100 chance and the 200-price chest
        // (skin 1) 49 in 100.
        int probability = Random.Range(0, 100);
        if (probability <= 50)
        {
            skeleton.initialSkinName = "2";
            // Reset rebuilds the skeleton so the new initialSkinName shows before idle1 starts.
            skeleton.Reset();
            skeleton.state.SetAnimation(0, "idle1", true);
            price = 100;

        }
        else
        {
            skeleton.initialSkinName = "1";
            skeleton.Reset();
            skeleton.state.SetAnimation(0, "idle1", true);
            price = 200;
        }

        priceText.text = price + string.Empty;
    }

    /// <summary>
    /// Opening always rerolls and registers with UIControl; hiding closes the panel through
    /// UIControl.
    /// </summary>
    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            Refresh();
            UIControl.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
        
    }
}
