/*
 * Tints five named slots of the Spine skeleton once in Start with the colors set on the component,
 * so later field changes have no effect.
 */
using UnityEngine;

public class SlotColorChange : MonoBehaviour
{
    SkeletonAnimation skeleton;
    /// <summary>
    /// Unlike the other slot colors, headcolor and haircolor have no white default.
    /// </summary>
    public Color headcolor;
    public Color haircolor;
    public Color backcolor = Color.white;
    public Color meleecolor01 = Color.white;
    public Color meleecolor02 = Color.white;
    // Use this for initialization
    void Start()
    {
        skeleton = GetComponent<SkeletonAnimation>();
        // Each slot name must exist in the skeleton, because the found slot is used directly.
        skeleton.skeleton.FindSlot("head_point").SetColor(headcolor);
        skeleton.skeleton.FindSlot("hair_point").SetColor(haircolor);
        skeleton.skeleton.FindSlot("meleeweapon1_point").SetColor(meleecolor01);
        skeleton.skeleton.FindSlot("meleeweapon2_point").SetColor(meleecolor02);
        skeleton.skeleton.FindSlot("back_point").SetColor(backcolor);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
