/*
 * Drives one card in the tavern list. Init caches the card's widgets, adopts any model already
 * under heroIcon, hooks the click and clears the card. updateData stores a PubSave and redraws the
 * card: bought marker, quality frame, price icon and amount, name, and a frozen hero model. An
 * existing model is reused when its name matches, otherwise it is replaced. Clicking a card that
 * holds data opens PubPanel's review panel for it.
 */
using UnityEngine;
using System;
using GSDKUnityLib;
using UnityEngine.UI;

public class PubItem
{
    public Transform transform;
    /// <summary>
    /// Null means an empty card; clicks are ignored while it is null.
    /// </summary>
    private PubSave pubdata;
    private Text nametext;
    private GameObject yigoumai;
    private GameObject HeroObj;
    private GameObject heroIconUi;
    private Image qualityImage;
    private Image priceImage;
    private Text pricetext;
    public void Init(Transform tran)
    {
        transform = tran;
        nametext = transform.FindChild("nametext").GetComponent<Text>();
        
        yigoumai = transform.FindChild("yigoumai").gameObject;
        heroIconUi = transform.FindChild("heroIcon").gameObject;
        qualityImage = transform.FindChild("Image").GetComponent<Image>();
        priceImage = transform.FindChild("pricetext/pricetype").GetComponent<Image>();
        pricetext = transform.FindChild("pricetext/text").GetComponent<Text>();
        HeroObj = findHeroObj();
  
        transform.GetComponent<Button>().onClick.AddListener(OnClick);

        ResetUI();
    }

    private void OnClick()
    {
        if (pubdata != null)
        {
            PubPanel.GetInstance().ShowPubReviewPanel(pubdata);
        }
    }

    /// <summary>
    /// Returns the first child of the model holder, or null if there is none, and stores that child
    /// in HeroObj as well.
    /// </summary>
    private GameObject findHeroObj() 
    {
        foreach (Transform child in heroIconUi.transform)
        {
            HeroObj = child.gameObject;
            return HeroObj;
        }
        return null;
    }

    /// <summary>
    /// Destroy is deferred to the frame end, so the children are also detached: the holder is empty
    /// at once and no doomed model is found again within this frame.
    /// </summary>
    private void ResetUI() 
        {
            nametext.text = string.Empty;
            yigoumai.SetActive(false);

            for (int i = 0; i < heroIconUi.transform.childCount; i++)
            {
                UnityEngine.Object.Destroy(heroIconUi.transform.GetChild(i).gameObject);
            }
            heroIconUi.transform.DetachChildren();
            HeroObj = null;
            
        
        }

    public void updateData(PubSave _pubdata) {
        pubdata = _pubdata;
        updateUi();
    
    }

    private void updateUi() 
    {
        if (pubdata == null)
        {
            ResetUI();
            return;
        }

        // More than one model under the holder triggers a full clear, so at most one is kept for
        // reuse.
        if (heroIconUi.transform.childCount>1)
        {
            ResetUI();
        }

        // A buytime above zero shows the bought marker.
        if (pubdata.buytime > 0)
        {
            yigoumai.SetActive(true);
                
        }
        else
        {
            yigoumai.SetActive(false);
        }
        RoleInfo info = GameManager.GetInstance().GetHeroInfo(pubdata.id);
        qualityImage.sprite = GameManager.GetInstance().GetSprite("UI/pubquality/"+info.quality.ToString());
        priceImage.sprite = GameManager.GetInstance().GetPriceSprite(info.pricetype);
        pricetext.text = info.price.ToString();
        nametext.text = info.name; 

        //setHero; 
        string heroname = "hero0" + pubdata.id + "-3";
        // For example, id 12 gives "hero012-3": cards always show the star-3 model. A model of a
        // different hero is destroyed and then rebuilt below.
        HeroObj = findHeroObj();
        if (HeroObj != null)
        {
            if (HeroObj.name != heroname)
            {
                UnityEngine.Object.Destroy(HeroObj);
                HeroObj = null;
            }

        }
        if (HeroObj == null)
        {
            GameObject prefab = Resources.Load("role/" + heroname) as GameObject;
           
                if (prefab != null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

                    go.transform.SetParent(heroIconUi.transform);
                    go.name = heroname;
                    // x comes from the hero's uioffset, so each hero can be shifted within the
                    // card.
                    go.transform.localPosition = new Vector3(info.uioffset, -48, 0);
                    go.transform.localScale = Vector3.one;
                    go.transform.FindChild("New SkeletonAnimation").transform.localScale = new Vector3(50, 50, 1);
                    // A time scale of 0 freezes the skeleton in its first pose.
                    go.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().timeScale = 0;
                    HeroObj = go;
                }
            
        }
    }
}
