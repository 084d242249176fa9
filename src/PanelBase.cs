/*
 * Keeps a Transform and shows or hides its GameObject.
 */
using UnityEngine;

public class PanelBase {

    public  Transform transform;

    virtual public void Show(bool b)
    {
        transform.gameObject.SetActive(b);
    }

    public void Show()
    {
        Show(true);
    }
}
