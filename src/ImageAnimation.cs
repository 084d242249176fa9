/*
 * Plays a frame animation on a UI Image by stepping through animSprite on fixed steps and resizing
 * to each sprite; at the end it loops, hides the object, or stays on the last sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using ThinksquirrelSoftware.Utilities;

public class ImageAnimation : MonoBehaviour
{
    public bool loop = false;
    public bool overhide=true;
    public int changepicPerFrame = 4;
    public Sprite[] animSprite;

    private int playindex;
    private Image render;

    private int frame=0;

    void Start()
    {
        render = GetComponent<Image>();
    }

    void FixedUpdate()
    {
        // The post-increment compares before adding, so with 4 the switch comes on the fifth fixed
        // step.
        if (frame++ >= changepicPerFrame)
        {
            playindex++;
            if (playindex >= animSprite.Length)
            {
                if (loop)
                {
                    playindex = 0;
                }
                else
                {
                    if(overhide)
                    {
                        gameObject.SetActive(false);
                    }
                    return;
                }
            }
            render.sprite = animSprite[playindex];
            render.SetNativeSize();
            frame = 0;
        }
    }

    public void Reset()
    {
        playindex = frame = 0;
        // Reactivation is needed because overhide may have hidden the object.
        gameObject.SetActive(true);
    }

}
