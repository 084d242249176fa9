/*
 * On Start, plays a skill sound with a camera shake, waits 0.9 seconds, then activates each
 * waitobj in list order, each with its own sound and a 0.3 second gap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ThinksquirrelSoftware.Utilities;
using UnityEngine.UI;

public class SkillAnim : MonoBehaviour
{
    public List<GameObject> waitobj = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
        StartCoroutine(anim());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator anim() 
    {
        SoundManager.PlaySound("mp3001_01");
        ThinksquirrelSoftware.Utilities.CameraShake.Shake(10, new Vector3(0.3f, 0.3f, 1f), Vector3.zero, 0.3f, 50f, 0.2f, 0f, false);
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.6f);
        // An empty list ends the sequence right after the wait.
        for (int i = 0; i < waitobj.Count; i++) 
        {
            waitobj[i].SetActive(true);
            SoundManager.PlaySound("bg009",1f);
            yield return new WaitForSeconds(0.3f);
        }
       
    }

}
