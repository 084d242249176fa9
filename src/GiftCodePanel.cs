/*
 * Shows a gift-code panel that submits the typed code for the player's account and grants the
 * reward the server returns. Confirming first makes sure the save has a UID, then asks the server
 * for the account ID, creating a character when none exists, and only then starts the submit
 * coroutine on the MonoComponent that Init attaches. The server's numeric answer decides whether
 * diamonds or coins are granted. Init must run before Show or any click, because it binds the
 * transform and the coroutine host.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using GSDKUnityLib;

public class GiftCodePanel : PanelBase {
    private MonoComponent mono;

    private static GiftCodePanel _instance;
    private static string cdkurl = "http://gateway.example/api/activecode?";

    public static GiftCodePanel GetInstance() {
        if(_instance == null) {
            _instance = new GiftCodePanel();
        }
        return _instance;
    }

    public void Init(Transform t) {
        transform = t;
        t.FindChild("BackButton").GetComponent<Button>().onClick.AddListener(ClickNo);
        t.FindChild("main/YesBtn").GetComponent<Button>().onClick.AddListener(ClickYes);

        // Hosts the SubmitCdKey coroutines; ClickYes uses it, so it must exist before the first
        // confirm.
        mono = transform.gameObject.AddComponent<MonoComponent>();
        // For this fixed set of channel names, the "code" child is hidden and "main" is moved to
        // the panel's origin.
        if(GSDK.Instance.GSDKChannelName == "cyberTV" || GSDK.Instance.GSDKChannelName == "leTV"
            || GSDK.Instance.GSDKChannelName == "eGameINTV" || GSDK.Instance.GSDKChannelName == "tjltINTV"
            || GSDK.Instance.GSDKChannelName == "tjltTV" || GSDK.Instance.GSDKChannelName == "eGameTV"
            || GSDK.Instance.GSDKChannelName == "domyTV") {
            t.FindChild("main").localPosition = Vector3.zero;
            t.FindChild("code").gameObject.SetActive(false);
        }

    }

    IEnumerator SubmitCdKey(string cdkey, string accountid) {
        string url = cdkurl + "id=" + accountid + "&code=" + cdkey;
        WWW www = new WWW(url);
        Debug.Log(url);
        yield return www;

        if(www.error != null) {
            NoticeUI.GetInstance().Refresh("提交失败");
        }else {
            JsonData json = JsonMapper.ToObject(www.text);
            Debug.Log("json:" + json.ToJson());
            // A missing or non-boolean "status" field throws here, so no notice appears for that
            // response.
            bool status = (bool) json["status"];

           
            if(status) {
                string datastr = json["data"].ToString();

                int count;
                if(int.TryParse(datastr, out count)) {
                    // The amount picks the currency: 1 to 9999 gives diamonds, 10000 or more gives
                    // coins. For example, "500" grants 500 diamonds and "20000" grants 20000
                    // coins. Zero or a negative number grants nothing and shows no notice.
                    if(count > 0 && count < 10000) {
                        GameManager.GetInstance().AddDiamond(count);
                        NoticeUI.GetInstance().Refresh("成功领取" + count + "个钻石");
                    } else if(count >= 10000) {
                        GameManager.GetInstance().AddCoin(count);
                        NoticeUI.GetInstance().Refresh("成功领取" + count + "个金币");
                    }
                }
                else {
                    Debug.Log("激活码内容错误！");
                    NoticeUI.GetInstance().Refresh("礼包码不正确！");
                }
            }else {
                NoticeUI.GetInstance().Refresh("礼包码不正确！");
            }
        }
    }

    void ClickYes() {

        InputField input = transform.FindChild("main/Input").GetComponent<InputField>();
        // Newlines are stripped before the checks, so input made only of line breaks counts as
        // empty and nothing is submitted.
        input.text = input.text.Replace("\n", string.Empty);

        if(input.text!= null && input.text!= string.Empty ) {
            // This code never reaches the server. In a debug build it switches on test payment,
            // and in any build it returns here.
            if(input.text == "paytestopen") {
                if(Debug.isDebugBuild) {
                    GSDKpay.openTestPay = true;
                }
                return;
            }
        }else {
            return;
        }

        string uid = System.Guid.NewGuid().ToString() + string.Empty ;
        // A new GUID is kept only when the saved UID is empty or "0"; otherwise the stored UID is
        // reused, so each account keeps one identity.
        if(string.IsNullOrEmpty(GameManager.GetInstance().savedata.account.UID) || GameManager.GetInstance().savedata.account.UID == "0") {
             GameManager.GetInstance().SetUID(uid);
        }else {
            uid = GameManager.GetInstance().savedata.account.UID;
        }
        try {
            testHttp.GetInstance().getsave(uid, doc => {

                if((int)doc["staut"] == 1) {

                    // An AccountID of "-1" means the server has no character for this UID, so one
                    // is created and the code is sent with the new ID.
                    if((string)doc["AccountID"] == "-1") {

                        testHttp.GetInstance().CreateNewCharacter(uid, doc1 => {

                            if((int)doc1["staut"] == 1) {
                                string account = (string)doc1["AccountID"];

                                if(account != "-1") {
                                    mono.StartCoroutine(SubmitCdKey(input.text, account));
                                }

                            }
                        });

                    }
                    else {


                        string AccountID = (string)doc["AccountID"];
                        mono.StartCoroutine(SubmitCdKey(input.text, AccountID));

                    }
                }
            });
        }
        catch(System.Exception ex) {
            Debug.LogError(ex.Message);
        }
    }
    
    void ClickNo() {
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
}
