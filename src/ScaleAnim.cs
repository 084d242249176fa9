/*
 * Plays a short flip: the object mirrors its x scale four times 0.1 seconds apart while the
 * parent's randBtn image is hidden, then hides itself and shows that image again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScaleAnim : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    public void Play() 
    {
        if (transform.parent.gameObject.activeSelf) 
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.one;
            // Stopping first means a repeated Play restarts the flip rather than running two at
            // once.
            StopAllCoroutines();
            StartCoroutine(startanim());
        }
    }

    IEnumerator startanim()
    {
        transform.parent.FindChild("randBtn").GetComponent<Image>().enabled = false;
        for (int i = 0; i < 4; i++) 
        {
            // From 1 the x scale goes -1, 1, -1, 1, ending unmirrored, and y and z are forced to
            // 1.
            transform.localScale = new Vector3(transform.localScale.x * -1, 1, 1);
            yield return new WaitForSeconds(0.1f);
        }
        gameObject.SetActive(false);
        transform.parent.FindChild("randBtn").GetComponent<Image>().enabled = true;
    }
}
