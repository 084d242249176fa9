/*
 * Types a Text component's text out one character per tick, keeping rich text tags whole, and
 * reports when it is done. Awake takes the label's text and clears the label. FixedUpdate then
 * appends characters at an interval set by speed. Once everything is shown it sets over, shows
 * OverOpen and hides each object in OverCloseList. The guide scripts wait on over before they move
 * on.
 */
using UnityEngine;

using System.Collections.Generic;
using UnityEngine.UI;

public class SlowlyTalk : MonoBehaviour
{
    
    // 文字输出速度  
    public float speed = 1.0f;
    // Text组件  
    private Text label;
    // 最后输出的文字  
    string talkFinal = "";
    // 当前输出的文字  
    string currenttalk = "";
    // 计时器  
    float timecounting = 100;
    
   
    void Awake()
    {
        label = GetComponent<Text>();
       talkFinal = label.text;
        label.text = "";
    }

    void FixedUpdate()
    {
        // With empty text nothing runs, so over stays false.
        if (talkFinal.Length > 0)
        {
            timecounting += Time.deltaTime;
            // The interval is 0.07 / speed seconds, so speed 2 gives one step every 0.035 s.
            // Because timecounting starts at 100, the first step comes on the first tick.
            if (timecounting > 0.07f * (1.0f / speed))
            {
                timecounting = 0.0f;
                if (currenttalk.Length < talkFinal.Length)
                {
                    while (true)
                    {
                        currenttalk += talkFinal[currenttalk.Length];
                        if (currenttalk.Length >= talkFinal.Length)
                        {
                            break;
                        }
                        char nowread = currenttalk[currenttalk.Length - 1];
                        // An opening '<' pulls in every character up to the matching '>' on the
                        // same tick, so a tag never shows half typed. Each whole tag flips
                        // checkcolor.
                        if (nowread == '<')
                        {
                            while (currenttalk.Length < talkFinal.Length)
                            {
                                currenttalk += talkFinal[currenttalk.Length];
                                if (currenttalk.Length >= talkFinal.Length)
                                {
                                    break;
                                }
                                nowread = currenttalk[currenttalk.Length - 1];
                                if (nowread == '>')
                                {
                                    break;
                                }
                            }
                            if (checkcolor)
                            {
                                checkcolor = false;
                            }
                            else
                            {
                                checkcolor = true;
                            }
                        }
                        break;
                    }
                    // While checkcolor is set, a closing color tag is appended. For
                    // '<color=red>Hi</color>', after the opening tag and 'H' the label holds
                    // '<color=red>H</color>'.
                    label.text = currenttalk + (checkcolor ? "</color>" : "");
                }
                else
                {
                    // Reached on the tick after the last character and on every later tick, so
                    // OverOpen and OverCloseList are applied again each time.
                    over = true;
                    if (OverOpen)
                    {
                        if (!OverOpen.activeSelf)
                        {
                            OverOpen.SetActive(true);
                        }
                    }

                    if (OverCloseList.Count > 0)
                    {
                        for(int i=0;i<OverCloseList.Count;i++)
                        {
                            OverCloseList[i].SetActive(false);
                        }
                    }
                }

            }
        }
    }
    //显示对象下面所有子对象
    void showchild()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置文字到完成  
    /// </summary>
    public void SetToEnd()
    {
        // over is not set here. The next passing tick finds the text complete and sets it.
        currenttalk = talkFinal;
        GetComponent<Text>().text = currenttalk;
    }

    /// <summary>
    /// 当前说话状态是否结束，可开始下一个说话
    /// </summary> 
    public bool canContinue()
    {
        if(talkFinal.Length>0)
        {
            if (currenttalk.Length == talkFinal.Length)
            {
                return true;
            }
            else return false;
        }
        return true;
    }
    /// <summary>
    /// 是否结束
    /// </summary>
    public bool over = false;

    /// <summary>
    /// 结束后需要显示的ui
    /// </summary>
    public GameObject OverOpen;
    /// <summary>
    /// 结束后需要隐藏的内容
    /// </summary>
    public List<GameObject> OverCloseList = new List<GameObject>();

    private bool checkcolor=false;
}
