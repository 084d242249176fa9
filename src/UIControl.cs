using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// The UI root that outlives scene loads, and the remote's focus stack: the object on top of
/// controlList takes the keys through its ControlUITV. Also moves between scenes and spawns guides,
/// HP bars and damage numbers.
/// </summary>
public class UIControl : PanelBase
{
	static UIControl _instance;
	public static UIControl GetInstance()
	{
		if (_instance == null)
		{
			_instance = new UIControl();
		}
		return _instance;
	}

	/// <summary>
	/// Objects holding the remote's focus, the last one on top.
	/// </summary>
	public static List<GameObject> controlList = new List<GameObject>();

	/// <summary>
	/// Buttons Escape presses, searched in this order: resume a pause, close or go back, cancel,
	/// and a popup's only button.
	/// </summary>
	static string[] backNames = { "ContinueBtn", "CloseBtn", "BackBtn", "BackButton", "PauseBtn", "NoBtn", "YesBtn" };

	GameObject nextUI;
	List<Transform> hpbars = new List<Transform>();
	List<Transform> heads = new List<Transform>();

	public void Init(Transform t)
	{
		transform = t;
		Object.DontDestroyOnLoad(t.gameObject);
		t.gameObject.AddComponent<MonoComponent>().OnUpdate = Update;
		AccountPanel.GetInstance().Init(t.FindChild("AccountPanel"));
		MainPanel.GetInstance().Init(t.FindChild("MainPanel"));
		BattlePanel.GetInstance().Init(t.FindChild("BattlePanel"));
		NoticeUI.GetInstance().Init(t.FindChild("NoticeUI"));
		NoticeUpStar.GetInstance().Init(t.FindChild("NoticeUpStar"));
		NoticeUpLv.GetInstance().Init(t.FindChild("NoticeUpLv"));
		NoticeBuyHero.GetInstance().Init(t.FindChild("NoticeBuyHero"));
		NoticeUnlockRob.GetInstance().Init(t.FindChild("NoticeUnlockRob"));
		NoticeSkill.GetInstance().Init(t.FindChild("NoticeSkill"));
		// LevelPanel, RobPanel and ArenaPanel show it without checking it exists.
		PreparePanel.GetInstance().Init(MainPanel.GetInstance().CreatePanel("PreparePanel"));
		ChooseBtn(null);
	}

	/// <summary>
	/// Pushes go (again on top if it was already on the stack) and gives it the focus; a panel
	/// that was not on the stack starts at its first button, one that was keeps its focus.
	/// </summary>
	public void addUI(GameObject go)
	{
		ApplyChange();
		Cover(go);
		bool enter = !controlList.Remove(go);
		controlList.Add(go);
		Focus(go, enter);
	}

	/// <summary>
	/// Takes go off the stack; the focus goes back to the new top. Objects never pushed are ignored.
	/// </summary>
	public void closeUI(GameObject go)
	{
		ApplyChange();
		int i = controlList.IndexOf(go);
		if (i < 0)
		{
			return;
		}
		controlList.RemoveAt(i);
		if (i == controlList.Count && i > 0)
		{
			Focus(controlList[i - 1], false);
		}
	}

	/// <summary>
	/// Replaces the whole stack with go from the next frame on, so the key press that led here does
	/// not also press go's first button.
	/// </summary>
	public void changeUI(GameObject go)
	{
		ApplyChange();
		nextUI = go;
	}

	public void changeUIImmediately(GameObject go)
	{
		nextUI = null;
		Cover(go);
		bool enter = !controlList.Contains(go);
		controlList.Clear();
		controlList.Add(go);
		Focus(go, enter);
	}

	/// <summary>
	/// A pending changeUI takes effect before any later stack change, keeping their order.
	/// </summary>
	void ApplyChange()
	{
		if (nextUI)
		{
			changeUIImmediately(nextUI);
		}
		nextUI = null;
	}

	/// <summary>
	/// The top's focused button gives up its highlight while go takes the focus; Focus shows it
	/// again when its panel is back on top.
	/// </summary>
	void Cover(GameObject go)
	{
		GameObject top = controlList.Count > 0 ? controlList[controlList.Count - 1] : null;
		ControlUITV ctrl = top && top != go ? top.GetComponent<ControlUITV>() : null;
		if (ctrl && ctrl.nowBtn)
		{
			ctrl.nowBtn.Choose(false);
		}
	}

	void Focus(GameObject go, bool enter)
	{
		ControlUITV ctrl = go.GetComponent<ControlUITV>();
		if (ctrl)
		{
			ctrl.Focus(enter);
		}
	}

	/// <summary>
	/// Runs every frame on the UI root (not while it is hidden for loading): pending changeUI,
	/// HP bars following their roles, and the remote's keys for the top of the stack.
	/// </summary>
	void Update()
	{
		ApplyChange();
		for (int i = hpbars.Count - 1; i >= 0; i--)
		{
			if (hpbars[i] && heads[i])
			{
				hpbars[i].position = heads[i].position;
			}
			else
			{
				hpbars.RemoveAt(i);
				heads.RemoveAt(i);
			}
		}
		if (controlList.Count == 0)
		{
			return;
		}
		GameObject top = controlList[controlList.Count - 1];
		if (!top || !top.activeInHierarchy)
		{
			return;
		}
		ControlUITV ctrl = top.GetComponent<ControlUITV>();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Back(top);
		}
		else if (ctrl == null)
		{
			return;
		}
		else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(GameManager.DPAD_CENTER) || Input.GetKeyDown(KeyCode.Joystick1Button0))
		{
			if (ctrl.nowBtn)
			{
				ctrl.nowBtn.tvOnClick();
			}
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			ctrl.Move(-1, 0);
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			ctrl.Move(1, 0);
		}
		else if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			ctrl.Move(0, -1);
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			ctrl.Move(0, 1);
		}
	}

	/// <summary>
	/// Escape: clicks the back button of the top object (its direct children and its ControlUITV
	/// buttons), else of the panels holding it (sub-panels close through their panel's button).
	/// The main menu itself has none: quitting is the start screen's job. A panel that has hidden
	/// all its buttons is busy (the arena's opponent search) and is left alone.
	/// </summary>
	void Back(GameObject top)
	{
		ControlUITV ctrl = top.GetComponent<ControlUITV>();
		for (Transform t = top.transform; t && t != transform && t != MainPanel.GetInstance().transform; t = t.parent)
		{
			ControlUITV panel = t.GetComponent<ControlUITV>();
			if (t != top.transform && panel && panel.buttons.Length > 0 && panel.FirstBtn() == null)
			{
				return;
			}
			for (int n = 0; n < backNames.Length; n++)
			{
				Transform b = Child(t, backNames[n]);
				if (b == null && t == top.transform && ctrl)
				{
					foreach (TVBtn tv in ctrl.buttons)
					{
						if (tv && tv.name == backNames[n] && tv.gameObject.activeSelf)
						{
							b = tv.transform;
						}
					}
				}
				if (b)
				{
					ExecuteEvents.Execute(b.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
					return;
				}
			}
		}
	}

	/// <summary>
	/// An active direct child by name, found by iterating: objects from views answer FindChild with
	/// a blank child.
	/// </summary>
	Transform Child(Transform t, string name)
	{
		foreach (Transform c in t)
		{
			if (c.name == name && c.gameObject.activeSelf)
			{
				return c;
			}
		}
		return null;
	}

	/// <summary>
	/// Leaves the battle for the main scene through the loading scene; the main scene opens what
	/// GameApplication.backtype names.
	/// </summary>
	public void BacktoMain()
	{
		BattlePanel.GetInstance().Show(false);
		BattlePanel.GetInstance().Clear();
		Loading.LoadName = "main";
		Application.LoadLevel("loading");
	}

	/// <summary>
	/// Starts (or restarts) a battle through the loading scene. A running guide keeps its step on
	/// the stack, since the battle scene then does not take the focus.
	/// </summary>
	public void GotoBattle()
	{
		MainPanel.GetInstance().Show(false);
		BattlePanel.GetInstance().Clear();
		nextUI = null;
		if (!GameManager.GetInstance().guiding)
		{
			controlList.Clear();
		}
		Loading.LoadName = "battle";
		Application.LoadLevel("loading");
	}

	/// <summary>
	/// Creates guide n as "Guide0n(Clone)" right under the UI root; it starts itself. A request
	/// for a guide that is already running is ignored.
	/// </summary>
	public void InitGuide(int n)
	{
		foreach (Transform c in transform)
		{
			if (c.name == "Guide0" + n + "(Clone)")
			{
				return;
			}
		}
		GameObject go = Object.Instantiate(Resources.Load("UI/Guide0" + n)) as GameObject;
		go.transform.SetParent(transform);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The shared highlight (child "choose" of the root) over a button without its own; null hides it.
	/// </summary>
	public void ChooseBtn(Transform t)
	{
		Transform choose = transform.FindChild("choose");
		choose.gameObject.SetActive(t != null);
		if (t != null)
		{
			choose.position = t.position;
		}
	}

	/// <summary>
	/// An HP bar under BattlePanel/gameui that follows the role's head: heroes green, monsters red,
	/// bosses bigger. BattlePanel.Clear removes what is left.
	/// </summary>
	public HpSlider InitHp(Transform head, RoleType side, bool boss)
	{
		GameObject go = Object.Instantiate(Resources.Load("UI/HpSlider")) as GameObject;
		go.transform.SetParent(BattlePanel.GetInstance().transform.FindChild("gameui"));
		go.transform.localScale = boss ? new Vector3(1.5f, 1.5f, 1) : Vector3.one;
		go.transform.position = head.position;
		go.transform.FindChild("fill").GetComponent<Image>().color = side == RoleType.HERO ? new Color(0, 1, 0) : Color.red;
		hpbars.Add(go.transform);
		heads.Add(head);
		return go.GetComponent<HpSlider>();
	}

	/// <summary>
	/// A fading damage number at pos; red when a hero is hit, white when a monster is.
	/// </summary>
	public void InitDamage(int damage, Vector3 pos, RoleType side)
	{
		GameObject go = Object.Instantiate(Resources.Load("UI/Damage")) as GameObject;
		go.transform.SetParent(BattlePanel.GetInstance().transform.FindChild("gameui"));
		go.transform.localScale = Vector3.one;
		go.transform.position = pos;
		Text text = go.GetComponent<Text>();
		text.text = "-" + damage;
		text.color = side == RoleType.HERO ? Color.red : Color.white;
	}
}
