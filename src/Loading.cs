/*
 * Scene that shows a progress bar while another scene loads, defaulting to the battle scene when
 * LoadName is empty. Start hides the main UI, stops sound, shows a random tip, and on guided runs
 * reopens the current guide step. It then runs LoadScene, which for battles first instantiates
 * inactive copies of the team prefabs and two effects. The async load is held back from activation
 * while the bar animates, then released.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class Loading : MonoBehaviour {
    private AsyncOperation loadOperation;
    /// <summary>
    /// Target scene name, set before this scene loads; an empty value means battle.
    /// </summary>
    public static string LoadName = string.Empty;
    Slider slider;
    /// <summary>
    /// Shown progress, which trails the real load progress so the bar moves at a steady rate.
    /// </summary>
    float displayProgress = -0.1f;
    void Start()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        if (slider == null)
        {
            slider = transform.FindChild("Slider").GetComponent<Slider>();
        }
        if (LoadName == string.Empty)
        {
            LoadName = "battle";
        }
        if (UIControl.GetInstance().transform)
        {
            UIControl.GetInstance().Show(false);
        }

        StartCoroutine(LoadScene());
        SoundManager.Stop();

        if (GameManager.GetInstance().guiding)
        {
            
            UIControl.GetInstance().transform.FindChild("Guide01(Clone)").gameObject.GetComponent<Guide01>().OpenCurrent(true);
        }
        transform.FindChild("Text").GetComponent<Text>().text = GameManager.GetInstance().randomTip();
    }
    /// <summary>
    /// 预加载
    /// </summary>
    private void preloadRole()
    {
        // Copies are parented under the scene object named Clear, which gets a DontDestroyOnLoad
        // component.
        Transform preTrans = GameObject.Find("Clear").transform;
        preTrans.gameObject.AddComponent<DontDestroyOnLoad>();
        for (int i = 0; i < GameManager.GetInstance().savedata.account.teamlist.Count; i++)
        {
            if (GameManager.GetInstance().savedata.account.teamlist[i] > 0)
            {
                // Only team ids above 0 are loaded, as role/hero0{id}-1.
                GameObject pre = Resources.Load("role/hero0" + GameManager.GetInstance().savedata.account.teamlist[i] + "-1") as GameObject;
                GameObject tmp = Instantiate(pre) as GameObject;
                tmp.transform.SetParent(preTrans);
                tmp.SetActive(false);
            }
        }
        // A set level adds its team monster prefab; only without a level is the AI team used
        // instead.
        if (BattleApplication.currentlevel != null)
        {
            GameObject pre = Resources.Load("role/team0" + BattleApplication.currentlevel.teammonster) as GameObject;
            GameObject tmp = Instantiate(pre) as GameObject;
            tmp.transform.SetParent(preTrans);
            tmp.SetActive(false);
        }else if(BattleApplication.aiinfo!=null)
        {
            for (int i = 0; i < BattleApplication.aiinfo.teamlist.Count; i++)
            {
                if (BattleApplication.aiinfo.teamlist[i] > 0)
                {
                    GameObject pre = Resources.Load("role/hero0" + BattleApplication.aiinfo.teamlist[i] + "-1") as GameObject;
                    GameObject tmp = Instantiate(pre) as GameObject;
                    tmp.transform.SetParent(preTrans);
                    tmp.SetActive(false);
                }
            }
        }
        // Effect copies stay active, unlike the role copies.
        for (int i = 0; i < 2; i++)
        {
            GameObject pre = Resources.Load("fx/init0" + (i + 1)) as GameObject;
            GameObject tmp = Instantiate(pre) as GameObject;
            tmp.transform.SetParent(preTrans);
        }
    }
    IEnumerator LoadScene()
    {
        if (LoadName == "battle")
        {
            preloadRole();
        }
        yield return new WaitForFixedUpdate();
        
        loadOperation = Application.LoadLevelAsync(LoadName);
        // With activation off, Unity reports progress stopping at 0.9, which is why the first loop
        // waits for 0.9.
        loadOperation.allowSceneActivation = false;
        while (loadOperation.progress < 0.9f)//0.9
        {
            // Adds 0.015 per fixed step without passing the real progress.
            while (displayProgress < loadOperation.progress)
            {
                displayProgress += 0.015f;
                if (displayProgress > loadOperation.progress)
                {
                    displayProgress = loadOperation.progress;
                }
                slider.value = displayProgress;
                yield return new WaitForFixedUpdate();
            }
            yield return new WaitForFixedUpdate();
        }
        // Fills the rest of the bar at the same rate, about 7 steps from 0.9 to 1.
        while (displayProgress<1)
        {
            slider.value = displayProgress;
            displayProgress += 0.015f;
            yield return new WaitForFixedUpdate();
        }
        slider.value = 1;
        // Holds the full bar for a second before switching scenes.
        yield return new WaitForSeconds(1);
        loadOperation.allowSceneActivation = true;
    }
}
