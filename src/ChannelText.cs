using UnityEngine;
using GSDKUnityLib;

public class ChannelText : MonoBehaviour {

    // Use this for initialization
    void Start () {
        GetComponent<UnityEngine.UI.Text>().text = GSDK.Instance.GSDKChannelName + GSDK.Instance.PackageVersionName;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
