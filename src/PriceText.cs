using UnityEngine;
using GSDKUnityLib;
public class PriceText : MonoBehaviour {

    public int pricermb = 0;

	// Use this for initialization
	void Start ()
    {
        // With the exchange name "Currency", pricermb counts hundredths of yuan, e.g. 600 shows
        // 6元; otherwise the GSDK converts it and appends its own currency name.
        if (GSDK.Instance.GetExchangeName() == "Currency")
        {
            GetComponent<UnityEngine.UI.Text>().text = pricermb * 0.01f + "元"; 
        }
        else
        GetComponent<UnityEngine.UI.Text>().text = GSDK.Instance.GetExchangePrice((float)pricermb) + GSDK.Instance.GetExchangeName();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
