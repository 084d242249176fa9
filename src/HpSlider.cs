using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示血条
/// </summary>
public class HpSlider : MonoBehaviour {

    /// <summary>
    /// 血条的slider
    /// </summary>
    private Slider slider;
    // Use this for initialization
    void Awake () {
        // Needs a Slider on the same object; SetValue uses the slider's own range.
        slider = GetComponent<Slider>();
    }
    /// <summary>
    /// 血量百分比
    /// </summary>
    public void SetValue(float v)
    {
        slider.value = v;
    }
}
