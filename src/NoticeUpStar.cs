/*
 * Shows a single popup after a hero's star rank rises. Init must run first: it binds the panel's
 * Transform and wires the confirm button, which only hides the panel. Refresh opens the panel and
 * swaps in a new hero model loaded from a prefab named after the hero's id and star. It also sets
 * the quality frame, the star caption and as many star icons as the star count. Showing pauses the
 * sound manager, plays a sound and registers the panel with UIControl; hiding resumes sound and
 * unregisters it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using GSDKUnityLib;
using LitJson;

public class NoticeUpStar : PanelBase
{

    
    private GameObject heroObj;
    /// <summary>
    /// Created lazily by GetInstance. The class is plain C#, not a component, so it can be built
    /// with new.
    /// </summary>
    private static NoticeUpStar _instance = null;

    public static NoticeUpStar GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NoticeUpStar();
        }
        return _instance;
    }
    public void Init(Transform t)
    {
        // Every other method reads this inherited transform, so Refresh or Show called before Init
        // has nothing to work on.
        transform = t;
        t.FindChild("YesBtn").GetComponent<Button>().onClick.AddListener(ClickYes);
    }

    void ClickYes()
    {
        Show(false);
    }
    public void Refresh(int heroid)
    {
        Show(true);
        RoleInfo info = GameManager.GetInstance().GetHeroInfo(heroid);
        HeroSave save = GameManager.GetInstance().GetHeroSaveInfo(heroid);

        // Unity's bool conversion is false for both null and an already destroyed object, so a
        // first call or an earlier destroy skips this.
        if (heroObj)
        {
            UnityEngine.Object.Destroy(heroObj);
        }

        // For example, hero id 3 at star 2 gives "hero03-2". If no such prefab exists under
        // Resources/role, no model is shown.
        string heroname = "hero0" + save.id + "-" + save.star;
        GameObject prefab = Resources.Load("role/" + heroname) as GameObject;
        if (prefab != null)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

            go.transform.SetParent(transform);
            go.name = heroname;
            // The model sits 40 units above the panel's centre.
            go.transform.localPosition = new Vector3(0, 40, 0);
            go.transform.localScale = Vector3.one;
            go.transform.localScale = new Vector3(160, 160, 1);

            // Sorting order 5 over 4 draws the skeleton above its shadow.
            go.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().renderer.sortingOrder = 5;
            go.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 4;

            heroObj = go;
        }

        Image di = transform.FindChild("quality").GetComponent<Image>();
        di.sprite = GameManager.GetInstance().GetSprite("UI/heroquality/" + info.quality.ToString());
        di.SetNativeSize();

        transform.FindChild("starText").GetComponent<Text>().text = "星级" + save.star;

        // Star icons are matched to children by order, so star 3 with five children shows the
        // first three and hides the other two.
        int i = 0;
        foreach (Transform child in transform.FindChild("starlist"))
        {
            if (i < save.star)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
            i++;
        }
    }

   
    override public void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            // Background sound is paused before the star-up sound plays, so that sound plays alone
            // until the panel is hidden.
            SoundManager.Pause();
            SoundManager.PlaySound("starup");
            UIControl.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            SoundManager.Continue();
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }

}
