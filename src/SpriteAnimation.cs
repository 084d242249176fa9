/*
 * Steps a SpriteRenderer through animSprite on fixed steps; at the end it either wraps to the
 * first sprite or, when loop is off, destroys itself or its parent.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    public bool loop = true;
    public bool destroyparent =false;
    public int changepicPerFrame = 4;
    public Sprite[] animSprite;

    private int playindex;
    private SpriteRenderer render;

    private int frame=0;

    // Use this for initialization
    void Start()
    {
        render = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        // With changepicPerFrame 4 the comparison sees 0 through 4, so the sprite changes on the
        // fifth fixed step and frame resets.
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
                    if (destroyparent)
                    {
                        // destroyparent requires the object to have a parent.
                        Destroy(transform.parent.gameObject);
                    }
                    else 
                    {
                        Destroy(gameObject);
                    }
                    return;
                }
               
            }
            render.sprite = animSprite[playindex];
            frame = 0;
        }
    }
}
