/*
 * Runs the shop panel, its six coin and diamond packs, and recovery for payments that were made
 * but not delivered. Each pack button opens a confirmation whose accept action calls CallPay with
 * that pack's product number. Budan walks the saved payment records and starts an order check for
 * each eligible one. The check's callback clears the pending flag, and on success delivers the
 * pack and deletes the record. GetTargetAct and GetNoticeWord let other code offer the smallest
 * pack that covers a shortfall.
 */
using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib.Pay.CheckOrder;
using GSDKUnityLib.Pay;
using GSDKUnityLib;

public class ShopUI : PanelBase {
    private static ShopUI _instance;

    public static ShopUI GetInstance() {
        if(_instance == null) {
            _instance = new ShopUI();
        }
        return _instance;
    }


    public void Init(Transform t) {
        transform = t;
        t.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
        t.FindChild("grid/coin01").GetComponent<Button>().onClick.AddListener(buycoin01btn);
        t.FindChild("grid/coin02").GetComponent<Button>().onClick.AddListener(buycoin02btn);
        t.FindChild("grid/coin03").GetComponent<Button>().onClick.AddListener(buycoin03btn);
        t.FindChild("grid/diamond01").GetComponent<Button>().onClick.AddListener(buydiamond01btn);
        t.FindChild("grid/diamond02").GetComponent<Button>().onClick.AddListener(buydiamond02btn);
        t.FindChild("grid/diamond03").GetComponent<Button>().onClick.AddListener(buydiamond03btn);
        t.FindChild("BudanBtn").GetComponent<Button>().onClick.AddListener(Budan);

        // The recovery button appears only when order checking is turned on.
        if(!GSDKpay.IsCheckOrder) {
            transform.FindChild("BudanBtn").gameObject.SetActive(false);
        }
    }

    private void Budan() {
        Debug.Log("点击补单~~~~~~~" + GameManager.GetInstance().savedata.paystrList.Count);
        // Walking from the end keeps earlier indices valid if a record is removed during the loop.
        for(int n = GameManager.GetInstance().savedata.paystrList.Count -1 ; n >= 0 ; n--) {
            if(!GameManager.GetInstance().savedata.paystrList[n].hasSendMessage) {
                // A record is retried only while it has not been sent, its count is under 3 and it
                // has an order ID.
                if(GameManager.GetInstance().savedata.paystrList[n].count < 3) {
                    if(!string.IsNullOrEmpty(GameManager.GetInstance().savedata.paystrList[n].orderid)) {
                        Debug.Log("开始补单~~~orderid:" + GameManager.GetInstance().savedata.paystrList[n].orderid);
                        // The record is marked pending before the asynchronous check starts;
                        // callback clears the mark.
                        GameManager.GetInstance().UpdatePayStatus(GameManager.GetInstance().savedata.paystrList[n].orderid, true);
                        GSDK.Instance.StartCheckOrderAsync(GameManager.GetInstance().savedata.paystrList[n].orderid, callback);
                    }
                }


            }
        }
      
    }

    private void callback(CheckOrderResultInfo result) {
        Debug.Log("收到回调" + result.Status + "订单号" + result.Order);
        GameManager.GetInstance().UpdatePayStatus(result.Order, false);
        if(result.Status == ECheckOrderResultStatus.Success) {
            Debug.Log("验证成功，发货: " + result.Order);
            // The product ID is looked up before the record is deleted, because deleting removes
            // the only link from order to product. If no record matches, an empty product ID is
            // delivered.
            if(result.Order != string.Empty) {
                string propid = string.Empty;
                foreach(paystrInfo sInfo in GameManager.GetInstance().savedata.paystrList) {
                    if(sInfo.orderid == result.Order) {
                        propid = sInfo.propid;
                        break;
                    }
                }
                GameManager.GetInstance().DeletePayStr(result.Order);
                PayInfo payinfo = new PayInfo();
                payinfo.PropID = propid;
                GSDKpay.GetInstance().BuySuccess(payinfo);

            }
 
        } else {
            // A failed check keeps the record and passes 1 to UpdatePayStr for that order.
            GameManager.GetInstance().UpdatePayStr(result.Order, 1);
            Debug.Log(string.Format("验证失败 {0} {1}", result.Status, (int)result.Status));
        }
    }


    private void Close() {
        Show(false);
    }

    override public void Show(bool b) {
        base.Show(b);
        if(b) {
            UIControl.GetInstance().addUI(transform.gameObject);
        } else {
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }

    /// <summary>
    /// Picks the smallest pack that covers the shortfall cha. Type 1 means coins and any other type
    /// means diamonds. For example, a shortfall of 30000 coins gives buycoin02, and 120 diamonds
    /// gives buydiamond03.
    /// </summary>
    public System.Action GetTargetAct(int type, int cha) {
        if(type == 1) {
            if(cha <= 25000) {
                return buycoin01;
            }else if(cha <= 55000) {
                return buycoin02;
            }else {
                return buycoin03;
            }
        }else {
            if(cha <= 50) {
                return buydiamond01;
            }else if(cha <= 110) {
                return buydiamond02;
            }else {
                return buydiamond03;
            }
        }
    }
    /// <summary>
    /// Uses the same thresholds as GetTargetAct, so the text matches the action it returns. When
    /// the exchange name is "Currency", fixed prices are shown. Otherwise the price comes from
    /// GetExchangePrice with 500, 1000 or 2000 for the three tiers.
    /// </summary>
    public string GetNoticeWord(int type, int cha) {
        if(type == 1) {
            if(cha <= 25000) {
                if(GSDK.Instance.GetExchangeName() == "Currency") {
                    return "金币不足\n是否花费5元购买25000金币";
                }else {
                    return "金币不足\n是否花费" + GSDK.Instance.GetExchangePrice(500) + GSDK.Instance.GetExchangeName() + "购买25000金币";
                }
            }else if(cha <= 55000) {
                if(GSDK.Instance.GetExchangeName() == "Currency") {
                    return "金币不足\n是否花费10元购买55000金币";
                }else {
                    return "金币不足\n是否花费" + GSDK.Instance.GetExchangePrice(1000) + GSDK.Instance.GetExchangeName() + "购买55000金币";
                }
            }else {
                if(GSDK.Instance.GetExchangeName() == "Currency") {
                    return "金币不足\n是否花费20元购买120000金币";
                }else {
                    return "金币不足\n是否花费" + GSDK.Instance.GetExchangePrice(2000) + GSDK.Instance.GetExchangeName() + "购买120000金币";
                }
            }
        }else {
            if(cha <= 50) {
                if(GSDK.Instance.GetExchangeName() == "Currency") {
                    return "钻石不足\n是否花费5元购买50钻石";
                }else {
                    return "钻石不足\n是否花费" + GSDK.Instance.GetExchangePrice(500) + GSDK.Instance.GetExchangeName() + "购买50钻石";
                }
            }else if(cha <= 110) {
                if(GSDK.Instance.GetExchangeName() == "Currency") {
                    return "钻石不足\n是否花费10元购买110钻石";
                }else {
                    return "钻石不足\n是否花费" + GSDK.Instance.GetExchangePrice(1000) + GSDK.Instance.GetExchangeName() + "购买110钻石";
                }
            }else {
                if(GSDK.Instance.GetExchangeName() == "Currency") {
                    return "钻石不足\n是否花费20元购买240钻石";
                }else {
                    return "钻石不足\n是否花费" + GSDK.Instance.GetExchangePrice(2000) + GSDK.Instance.GetExchangeName() + "购买240钻石";
                }
            }
        }
    }
   

    void buycoin01btn() {
        NoticeUI.GetInstance().Refresh("是否确认购买25000金币", buycoin01, true);
    }

    void buycoin02btn() {
        NoticeUI.GetInstance().Refresh("是否确认购买55000金币", buycoin02, true);
    }

    void buycoin03btn() {
        NoticeUI.GetInstance().Refresh("是否确认购买120000金币", buycoin03, true);
    }

    void buydiamond01btn() {
        NoticeUI.GetInstance().Refresh("是否确认购买50钻石", buydiamond01, true);
    }

    void buydiamond02btn() {
        NoticeUI.GetInstance().Refresh("是否确认购买110钻石", buydiamond02, true);
    }

    void buydiamond03btn() {
        NoticeUI.GetInstance().Refresh("是否确认购买240钻石", buydiamond03, true);
    }

    /// <summary>
    /// Product numbers 4 to 6 are the coin packs and 1 to 3 are the diamond packs. Each call passes
    /// an empty result callback.
    /// </summary>
    void buycoin01() {
        GSDKpay.GetInstance().CallPay(4,
                (payinfo, payresult) => {

                }
        );
    }

    void buycoin02() {
        GSDKpay.GetInstance().CallPay(5,
                (payinfo, payresult) => {

                }
        );
    }

    void buycoin03() {
        GSDKpay.GetInstance().CallPay(6,
                (payinfo, payresult) => {

                }
        );
    }

    void buydiamond01() {
        GSDKpay.GetInstance().CallPay(1,
                (payinfo, payresult) => {

                }
        );
    }

    void buydiamond02() {
        GSDKpay.GetInstance().CallPay(2,
                (payinfo, payresult) => {

                }
        );
    }

    void buydiamond03() {
        GSDKpay.GetInstance().CallPay(3,
                (payinfo, payresult) => {

                }
        );

    }

}
