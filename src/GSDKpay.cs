/*
 * Wraps the GSDK payment SDK for in-game purchases through one shared instance. Init must run
 * first: it reads the channel name, turns on order recovery (补单) for channels in a fixed list,
 * registers returnCheckOrder, and builds the shop list from the price table. CallPay blocks a
 * second purchase while one is pending, fills the shared payinfo from the table row for the prop
 * ID and starts GSDK.StartPayAsync. On success the result grants diamonds or coins through
 * BuySuccess and deletes the recorded order from GameManager. RecordPayStr stores an order ID with
 * its prop ID through GameManager.
 */
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using UnityEngine;
using System;

public class GSDKpay
{
	/// <summary>
	/// When true, RecordPayStr records orders on every platform, not only on Android; Init sets it
	/// for the listed channels.
	/// </summary>
	public static bool IsCheckOrder=false;//开启补单
	/// <summary>
	/// Test switch: on Windows it forces every pay result to FAIL inside the SDK callback.
	/// </summary>
	private static bool openWindowsCheckOrder=false; //(仅限于window开启，判断平台为windows下，并支付失败时触发补单，用于测试)

	private static GSDKpay _instance=new GSDKpay();
	public static GSDKpay GetInstance()
	{
		return _instance;
	}

    

    /// <summary>
    /// Caller's callback for the current purchase; it is invoked only on success and cleared when
    /// any result arrives.
    /// </summary>
    public Action<PayInfo,PayResultInfo> payCallback;
    /// <summary>
    /// One PayInfo is reused for all purchases, so returnCheckOrder records the prop of the most
    /// recently started purchase.
    /// </summary>
    private PayInfo payinfo = new PayInfo();
    /// <summary>
    /// Purchase lock: false while a payment is pending, and set back to true when the SDK result
    /// arrives or BuySuccess runs.
    /// </summary>
    private bool cancontrol = true;

    //购买道具id列表
    private int[] propIDList1 = new int[] {1,2,3, 4,5,6 };
    //道具id,rmb(分),道具名称,道具描述,加钻石,加金币
    public string[][] prop = new string[][]
    {
            new string[]{ "001", "500", "50钻石", "50钻石","50","0" },
            new string[]{ "002", "1000","110钻石","110钻石","110","0" },
            new string[]{ "003", "2000","240钻石","240钻石","240","0" },
            new string[]{ "004", "500","25000金币","25000金币","0","25000" },
            new string[]{ "005", "1000","55000金币","55000金币","0","55000" },
            new string[]{ "006", "2000","120000金币","120000金币","0","120000" },
            new string[]{ "007", "200","地爆天星","地爆天星","0","0" },
            new string[]{ "008", "200","全屏轰炸","全屏轰炸","0","0" },
            new string[]{ "009", "200","终极召唤","终极召唤","0","0" }
    };

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        Debug.Log("GSDKChannelName:" + GSDK.Instance.GSDKChannelName);
        Debug.Log("IsInternalNetworkPlatform:" + GSDK.Instance.IsInternalNetworkPlatform());
        IsInternalNetwork = GSDK.Instance.IsInternalNetworkPlatform();

        GetShopList();

        // The channel name must match one entry exactly; the comparison is case-sensitive.
        string[] checkOrderList=new string[] { "sharpTV", "youguTV", "a17TV", "xiaoyTV","hisenseTV", "coocaaTV", "PPTV", "tclTV", "sfTV", "zhixiangTV",
               "hwTV","citicTV","putaoTV","dawanTV","canTV","dbTV","eGameTV","cwszTV",
               "meizuTV","wjTV","domyTV","netctrTV","miTV","leTV", "tykjTV","aliTV" };
        for (int i = 0; i < checkOrderList.Length; i++)
        {
            if (checkOrderList[i] == GSDK.Instance.GSDKChannelName)
            {
                IsCheckOrder = true;
                Debug.Log("开启补单~");
                break;
            }
        }

        // The recovery callback is registered only for listed channels.
        if (IsCheckOrder)
        {
            GSDK.Instance.SetReturnCheckOrder(returnCheckOrder);
        }
    }

    /// <summary>
    /// 补单回调
    /// </summary>
    /// <param name="checkorder"></param>
    public void returnCheckOrder(string checkorder)
    {
        Debug.Log("gsdkpay returnCheckOrder:" + checkorder);
        // A null or empty ID is ignored; otherwise it is wrapped in a fresh PayResultInfo and
        // recorded against the current payinfo.
        if (!string.IsNullOrEmpty(checkorder))
        {
            PayResultInfo payResult = new PayResultInfo();
            payResult.OrderIDStr = checkorder;
            RecordPayStr(this.payinfo, payResult);
        }
    }


    public static void RecordPayStr(PayInfo payInfo, PayResultInfo payResult)
    {
        // Android always records; other platforms record only when order recovery is on.
        if (IsCheckOrder || Application.platform == RuntimePlatform.Android)
        {
            if (payResult.OrderIDStr != string.Empty)
            {
                paystrInfo paystr = new paystrInfo();
                paystr.hasSendMessage = false;
                paystr.orderid = payResult.OrderIDStr;
                paystr.propid = payInfo.PropID;
                Debug.Log("记录订单号" + payResult.OrderIDStr + "订单字符串长度" + payResult.OrderIDStr.Length);
                // The stored entry starts with hasSendMessage false.
                GameManager.GetInstance().InsertPayStr(paystr);
            }
        }
    }


    public int[] GetPropList()
    {
        return propIDList1;
    }

    public string[][] myShopList;
    public void GetShopList()
    {
        int[] propIDList = GetPropList();
        // Each row is the same array object as in prop, not a copy. For example, prop ID 4 maps to
        // prop[3], the 25000-coin row; rows 7 to 9 are never listed.
        myShopList = new string[propIDList.Length][];
        for (int i = 0; i < propIDList.Length; i++)
        {
            myShopList[i] = prop[propIDList[i] - 1];
        }
    }

    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="propID">购买的道具ID</param>
	public void CallPay(int propID)
	{
		// The call proceeds if no payment is pending, or if the channel is one of the two names
		// that bypass the lock. Either way it claims the lock.
		if (cancontrol || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV") {
			cancontrol = false;
		} else {
			return;
		}
		// This overload leaves no callback, so the result reaches no caller.
		payCallback = null;
	    onpay(propID);
    }

    public void CallPay(int propID, Action<PayInfo,PayResultInfo> Callback)
    {
		if (cancontrol || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV") {
			cancontrol = false;
		} else {
			return;
		}
        payCallback = Callback;
        onpay(propID);
    }

    private void onpay(int propID)
    {
        // propID is 1-based. For example, propID 2 reads prop[1]: PropID "002", price 1000 fen (10
        // yuan), name "110钻石". Values outside 1 to 9 throw IndexOutOfRangeException.
        payinfo.PropID = prop[propID - 1][0];
        payinfo.PriceInCurrency = long.Parse(prop[propID - 1][1]);
        if (openTestPay)
        {
            // 100 fen is 1 yuan.
            payinfo.PriceInCurrency = 100;//改为1元支付
        }
        payinfo.PropName = prop[propID - 1][2];
        payinfo.PropDesc = prop[propID - 1][3];
        // User, server and account fields are always sent as "0".
        payinfo.UserID = "0";
        payinfo.ServerID = "0";
        payinfo.UserAccount = "0";
        if (openTestPay && IsInternalNetwork)
        {
        }

        GSDK.Instance.StartPayAsync(payinfo, (payResult) =>
        {
            // The lock is released first, whatever the outcome.
            cancontrol = true;
            if(Util.IsPlatformWindows() && openWindowsCheckOrder)
            {
                Debug.Log("补单测试,使支付失败！");
                payResult.Status=EPayResultStatus.FAIL;
            }

            if (payResult.Status == EPayResultStatus.SUCCESS)
            {
                Debug.Log("支付成功~~");
                BuySuccess(payinfo);
                // Removes the recorded order that matches this result's ID.
                GameManager.GetInstance().DeletePayStr(payResult.OrderIDStr);

                if (payCallback != null)
                {
                    payCallback(payinfo,payResult);
                    payCallback = null;
                }
            }
            else if (payResult.Status == EPayResultStatus.CANCEL)
            {
                Debug.Log("支付取消~~");
            }
            else
            {
                Debug.Log("支付失败~~");
            }
            // The callback is dropped on every outcome, so it cannot fire for a later purchase.
            if (payCallback != null)
            {
                payCallback = null;
            }
        });
    }

    public void BuySuccess(PayInfo info)
    {
        cancontrol = true;
        // PropID is parsed back to a number; IDs past the table length grant nothing.
        if (int.Parse(info.PropID) > prop.Length)
        {
            return;
        }
        string[] propInfo = prop[int.Parse(info.PropID) - 1];
        // Integer division; rmb is only logged. For example, "003" gives prop[2]: 2000 / 100 = 20,
        // and 240 diamonds.
        int rmb = int.Parse(propInfo[1]) / 100;
        int getDiamond = int.Parse(propInfo[4]);
        int getCoin = int.Parse(propInfo[5]);
        Debug.Log("充值成功 PropID = " + info.PropID + " rmb(分)= " + propInfo[1] + " getDiamond= " + getDiamond + "  getCoin=" + getCoin);
        // Diamonds take precedence over coins. Rows with both values at 0 (007 to 009) grant
        // nothing and play no sound.
        if(getDiamond>0)
        {
            GameManager.GetInstance().AddDiamond(getDiamond);
            NoticeUI.GetInstance().Refresh("购买成功");

            // Plays Resources/Sound/up at the origin at half volume.
            AudioClip msound = Resources.Load("Sound/up") as AudioClip;
            AudioSource.PlayClipAtPoint(msound, Vector2.zero, 0.5f);

        }else if(getCoin>0)
        {
            GameManager.GetInstance().AddCoin(getCoin);
            NoticeUI.GetInstance().Refresh("购买成功");

            AudioClip msound = Resources.Load("Sound/up") as AudioClip;
            AudioSource.PlayClipAtPoint(msound, Vector2.zero, 0.5f);

        }
        else
        {
        }
    }

	/// <summary>
	/// 测试支付功能（该字段只用于控制支付流程，与是否是外网包及打包无关）
	/// </summary>
	public static bool openTestPay = false;

	/// <summary>
	/// 是否是内网包（该字段只用于控制开关）
	/// </summary>
	public static bool IsInternalNetwork = false;
}
