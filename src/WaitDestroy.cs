/*
 * After a delay, fades a Text to transparent, with an optional Image following in step, then
 * destroys the GameObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WaitDestroy : MonoBehaviour {
    public Text text;
    //也能替代
    public Image image;
    public float waittime=0.2f;
	// Use this for initialization
	void Start () {
        if(text==null)
        {
            text=GetComponent<Text>();
        }
        StartCoroutine(waitDestroy());
	}
    IEnumerator waitDestroy()
    {
        if (text)
        {
            yield return new WaitForSeconds(waittime);
            // Each step subtracts Time.deltaTime, so a fully opaque text fades out in about one
            // second.
            while (text.color.a > 0)
            {

                float newalpha = text.color.a - Time.deltaTime;
                text.color = new Color(text.color.r, text.color.g, text.color.b, newalpha);
                if(image)
                {
                    // The image takes the text's new alpha, not its own value minus deltaTime.
                    image.color= new Color(image.color.r, image.color.g, image.color.b, newalpha);
                }
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            // Without a Text, the object is destroyed after the delay alone.
            yield return new WaitForSeconds(waittime);
        }
        Destroy(gameObject);
    }
}
