/*
 * Makes a UI element selectable by focus as the selection moves between buttons. Choose(true)
 * shows the highlight, applies chooseScale and runs onChoose, which either sends a synthetic click
 * or calls tvonchoose, then applies the per-type effect: lifting the element by chooseAddY,
 * activating an InputField, or enabling a TweenScale on the "scale" child. Choose(false) undoes
 * each of these. Grid indices and the owning ControlUITV are stored for navigation code, and
 * openChoosePanel and CloseChoosePanel swap sprites inside the choose child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TVBtn : MonoBehaviour
{
    public enum btnType
    {
        NULL,
        ChangePos,
        INPUT,
        SCALE,
    }


    public btnType btntype;

    /// <summary>
    /// A static button never takes chooseScale when chosen and is held at its resting scale
    /// instead.
    /// </summary>
    public bool isStaticBtn;
    GameObject chooseEffect;
    public bool canEndToEnd = false;
    public ControlUITV myControlUITV;
    public bool canchoose = true;
    public bool touchToOnClick = false;
    public GameObject OnClickToOtherBtn;
    public int IndexX = -1;
    public int IndexY = -1;
    public int btnIndex = -1;

    public bool IsAnyKey;

    public int AppointLeftBtn = -1, AppointRightBtn = -1, AppointUpBtn = -1, AppointDownBtn = -1;

    /// <summary>
    /// Holds the state from the previous Choose call; it changes only at the end of Choose, so
    /// onChoose still sees the old value.
    /// </summary>
    bool isOnChoose = false;
    /// <summary>
    /// True only while onChoose sends its synthetic click, letting click handlers tell it apart
    /// from a real one.
    /// </summary>
    public bool isonChooseSendMessage = false;
    public System.Action<object> tvonclick, tvonchoose,tvchoosefalse;
    /// <summary>
    /// A chooseScale of 0 turns scaling off in both directions; a mylocalScale of 0 makes the
    /// resting scale 1.
    /// </summary>
    public float chooseScale = 1, mylocalScale = 1, chooseAddY;
    Vector3 myinitpos = Vector3.zero;
    /// <summary>
    /// The resting position is captured lazily on the first Choose of a ChangePos button, not in
    /// Awake.
    /// </summary>
    bool hasinitpos = false;
    public GameObject chooseAddYObj;
    bool chooseNow;
    public bool hasOpenChoosePanel;
    public float hasChangePosY;
    InputField inputfield;
    /// <summary>
    /// The choose child is looked up once here; without it, setChooseUIActive hands the transform
    /// to UIControl. chooseAddYObj defaults to this object, so ChangePos moves the button itself.
    /// </summary>
    void Awake()
    {
        if (transform.FindChild("choose"))
        {
            chooseEffect = transform.FindChild("choose").gameObject;
        }

        if (chooseAddYObj == null)
        {
            chooseAddYObj = transform.gameObject;
        }
        if (btntype == btnType.INPUT)
        {
            inputfield =GetComponent<InputField>();
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
    /// <summary>
    /// A registered tvonclick replaces the click entirely; otherwise a pointer click event runs on
    /// this object, so ordinary UI click handlers fire.
    /// </summary>
    public void tvOnClick()
    {
        if (tvonclick != null)
            tvonclick(this);
        else
        ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }
    public void ChooseNow(bool open)
    {
        Choose(open);
    }
    public void Choose(bool open)
    {
        setChooseUIActive(open);

        //我进入选择状态
        if (open && !isStaticBtn)
        {

            if (chooseScale != 0)
            {
                // new Vector3(x, y) leaves z at 0.
                transform.localScale = new Vector3(chooseScale, chooseScale);
            }

        }
        else//我未进入选择状态
        {
            // Also reached when a static button is chosen, which keeps it at its resting scale.
            if (chooseScale != 0)
            {

                if (mylocalScale != 0)
                {
                        transform.localScale = new Vector3(mylocalScale, mylocalScale);
                }
                else
                {
                    transform.localScale = Vector3.one;
                }
            }
        }

        if (open)
        {
            onChoose();
        }
        else
        {
            if (tvchoosefalse != null) {
                tvchoosefalse(this);
            }
            if (btntype == btnType.ChangePos)
            {
                if (chooseAddYObj == null)
                {
                    chooseAddYObj = transform.gameObject;
                }
                if (!hasinitpos && chooseAddYObj != null)
                {
                    hasinitpos = true;
                    myinitpos = chooseAddYObj.transform.localPosition;
                }
                if (hasinitpos)
                {
                    // Restores only the y coordinate and only if it differs, so x and z keep other
                    // changes: with rest y 0 and chooseAddY 10, the element goes to 10 when chosen
                    // and back to 0 here.
                    if (myinitpos.y != chooseAddYObj.transform.localPosition.y&&chooseAddYObj!=null)
                    {

                        chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x, myinitpos.y, chooseAddYObj.transform.localPosition.z);
                    }
                }
            }
            else if (btntype == btnType.INPUT)
            {
                if (inputfield)
                    inputfield.enabled = false;

            }
            else if(btntype==btnType.SCALE)
            {
                // Stops the tween and resets the child to scale 1, since the tween may have
                // stopped mid-way.
                transform.FindChild("scale").GetComponent<TweenScale>().enabled=false;
                transform.FindChild("scale").localScale = Vector3.one;
            }
        }

        isOnChoose=open ;
    }
    void onChoose()
    {
        // With touchToOnClick, choosing acts as a click, but only on the change from not chosen to
        // chosen and only while active, so repeated Choose(true) calls do not click again.
        if (touchToOnClick)
        {
            if (!isOnChoose && gameObject.activeInHierarchy)
            {
                isonChooseSendMessage = true;
                ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                isonChooseSendMessage = false;
            }
        }
        else
        {
            if (tvonchoose != null && gameObject.activeInHierarchy)
                tvonchoose(this);
        }
        if (btntype == btnType.ChangePos)
        {
            if (chooseAddYObj == null)
            {
                chooseAddYObj = transform.gameObject;
            }
            if (!hasinitpos && chooseAddYObj != null)
            {
                hasinitpos = true;
                myinitpos = chooseAddYObj.transform.localPosition;
            }
            if (hasinitpos)
            {
                // Adds chooseAddY only while the element sits at its resting y, so a second choose
                // does not stack: rest 0 with chooseAddY 10 stays at 10.
                if (myinitpos.y == chooseAddYObj.transform.localPosition.y&& chooseAddYObj != null)
                {

                    chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x, chooseAddYObj.transform.localPosition.y + chooseAddY, chooseAddYObj.transform.localPosition.z);
                }
            }
        }
        else if (btntype == btnType.INPUT)
        {
            // inputfield is fetched in Awake only for INPUT buttons; ActivateInputField gives it
            // keyboard focus.
            inputfield.enabled = true;
            inputfield.ActivateInputField();

        }
        else if (btntype == btnType.SCALE)
        {
            transform.FindChild("scale").GetComponent<TweenScale>().enabled = true;
        }
    }
   
    /// <summary>
    /// With its own choose child, the button toggles that child and passes null to
    /// UIControl.ChooseBtn; otherwise it passes its own transform. UIControl is only told on
    /// activation.
    /// </summary>
    void setChooseUIActive(bool Active)
    {

        if (chooseEffect)
        {
            chooseEffect.SetActive(Active);
            if(Active)
            UIControl.GetInstance().ChooseBtn(null);
        }
        else {
            if(Active)
            UIControl.GetInstance().ChooseBtn(transform);
        }
    }

    public void SetBtnIndex(int x, int y, int index)
    {
        IndexX = x;
        IndexY = y;
        btnIndex = index;
    }

    /// <summary>
    /// Returns a new two-element array of the grid coordinates; btnIndex is not included.
    /// </summary>
    public int[] GetBtnIndex()
    {
        return new int[] { IndexX, IndexY };
    }

    public void SetMyControlUITV(ControlUITV uitv, float scrollviewintX, float scrollviewintY)
    {
        myControlUITV = uitv;
    }

    /// <summary>
    /// Turns the highlight on, shows choosep in place of the two sprites, hides NOChoosePanel if it
    /// is showing, and returns false.
    /// </summary>
    public bool openChoosePanel() {
        
        setChooseUIActive(true);
        if (chooseEffect != null && chooseEffect.transform.FindChild("choosep"))
        {
            
            chooseEffect.transform.FindChild("choosep").gameObject.SetActive(true);
            if (chooseEffect.transform.FindChild("Sprite (1)"))
                chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(false);
            if (chooseEffect.transform.FindChild("Sprite"))
                chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(false);
        }

        if ( transform.FindChild("NOChoosePanel")&&transform.FindChild("NOChoosePanel").gameObject.activeSelf)
        {
            transform.FindChild("NOChoosePanel").gameObject.SetActive(false);
        }

        return false;

    }

    /// <summary>
    /// Reverses the sprite swap of openChoosePanel and shows NOChoosePanel, but leaves the choose
    /// child itself active.
    /// </summary>
    public void CloseChoosePanel()
    {

        if (chooseEffect != null && chooseEffect.transform.FindChild("choosep"))
        {
            chooseEffect.transform.FindChild("choosep").gameObject.SetActive(false);
            if (chooseEffect.transform.FindChild("Sprite (1)"))
                chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(true);
            if (chooseEffect.transform.FindChild("Sprite"))
                chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(true);
        }

        if (transform.FindChild("NOChoosePanel") && !transform.FindChild("NOChoosePanel").gameObject.activeSelf)
        {
            transform.FindChild("NOChoosePanel").gameObject.SetActive(true);
        }
    }
}
