/*
 * Start-scene setup: caps the frame rate at 30, initializes the SDK and payment, and on Android
 * asks a Java storage helper for paths, storing the internal one in
 * GameManager.persistentdatapath. An arrow key, Return, the DPAD_CENTER key or joystick button 0
 * then loads the main scene through the loading scene, and Escape quits.
 */
using UnityEngine;
using System;
using System.IO;

public class StartMenu : MonoBehaviour {

	// Use this for initialization
	void Awake () {

        Application.targetFrameRate = 30;
        GSDKUnityLib.GSDK.Instance.Initialize();
        GSDKpay.GetInstance().Init();
        Debug.Log("GSDKChannelName "+ GSDKUnityLib.GSDK.Instance.GSDKChannelName);

        // Any failure in the Java calls, such as the class being unavailable, is logged and leaves
        // persistentdatapath unchanged.
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass jo = new AndroidJavaClass("com.daldemex.castle.Storage");
            string outpath = jo.CallStatic<string>("GetExternalStoragePath", context);
            string inpath = jo.CallStatic<string>("GetInternalStoragePath", context);

            // Both file paths are only logged; only the internal directory is kept.
            string outp = Path.Combine(outpath, "savedata.db");
            string inp = Path.Combine(inpath, "savedata.db");
            Debug.Log("通过安卓获取外gamea部路径:" + outp);
            Debug.Log("通过安卓获取内部路径:" + inp);

            GameManager.persistentdatapath = inpath;
        }
        catch (Exception e)
        {
            Debug.Log("路径获取错误" + e.Message);
        }
        }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.UpArrow)
            || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.DownArrow)
            || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Return)
            || Input.GetKeyDown(GameManager.DPAD_CENTER) || Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            GotoMain();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Loading.LoadName must be set before the loading scene starts so it knows which scene to open
    /// next.
    /// </summary>
    public void GotoMain()
    {
        Loading.LoadName = "main";
        Application.LoadLevel("loading");
    }

   
}
