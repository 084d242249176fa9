using UnityEngine;

/// <summary>
/// Remote-control focus over a panel's buttons, laid out row by row in XCount columns. UIControl
/// hands the arrow keys to the one on top of its stack and clicks its nowBtn on OK.
/// </summary>
public class ControlUITV : MonoBehaviour
{
	public TVBtn[] buttons = new TVBtn[0];
	public int XCount = 1;
	/// <summary>
	/// 0-based index of the button that takes the focus when the panel is entered.
	/// </summary>
	public int XInit = 0;
	public TVBtn nowBtn;

	bool IsTop()
	{
		return UIControl.controlList.Count > 0 && UIControl.controlList[UIControl.controlList.Count - 1] == gameObject;
	}

	bool CanChoose(int i)
	{
		return i >= 0 && i < buttons.Length && buttons[i] != null && buttons[i].gameObject.activeSelf && buttons[i].canchoose;
	}

	int Columns()
	{
		return XCount > 0 ? XCount : 1;
	}

	/// <summary>
	/// The XInit button if it can take the focus, else the first one that can.
	/// </summary>
	public TVBtn FirstBtn()
	{
		if (CanChoose(XInit))
		{
			return buttons[XInit];
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			if (CanChoose(i))
			{
				return buttons[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Moves the focus; only the panel on top of the stack shows it (Choose), so callbacks of
	/// covered panels stay quiet.
	/// </summary>
	void SetNow(TVBtn btn)
	{
		if (nowBtn != null && nowBtn != btn)
		{
			nowBtn.Choose(false);
		}
		nowBtn = btn;
		if (nowBtn != null && IsTop())
		{
			nowBtn.Choose(true);
		}
	}

	/// <summary>
	/// Numbers the buttons: btnIndex 1-based row-major, IndexX the 0-based column.
	/// </summary>
	void SetIndex()
	{
		int cols = Columns();
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] != null)
			{
				buttons[i].SetMyControlUITV(this, 0, 0);
				buttons[i].SetBtnIndex(i % cols, i / cols, i + 1);
			}
		}
	}

	/// <summary>
	/// Renumbers the buttons and keeps the focus on one that is still there, shown and choosable.
	/// </summary>
	public void refresh()
	{
		SetIndex();
		if (nowBtn == null || System.Array.IndexOf(buttons, nowBtn) < 0 || !CanChoose(nowBtn.btnIndex - 1))
		{
			SetNow(FirstBtn());
		}
		else
		{
			SetNow(nowBtn);
		}
		// only the focused button keeps its highlight
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] != null && buttons[i] != nowBtn)
			{
				buttons[i].Choose(false);
			}
		}
	}

	/// <summary>
	/// Called by UIControl when this panel becomes the top: entering starts again at XInit,
	/// coming back (a popup closed) keeps the last focus.
	/// </summary>
	public void Focus(bool enter)
	{
		if (enter && nowBtn != null)
		{
			nowBtn.Choose(false);
			nowBtn = null;
		}
		refresh();
	}

	public void ChangeChooseBtn(int index)
	{
		SetIndex();
		if (index >= 1 && index <= buttons.Length)
		{
			SetNow(buttons[index - 1]);
		}
	}

	public void ChangeChooseBtn(TVBtn btn)
	{
		SetIndex();
		SetNow(btn);
	}

	/// <summary>
	/// One arrow press: an appointed neighbour (btnIndex) wins; otherwise steps through the grid,
	/// skipping hidden and unchoosable buttons, and wraps at the edge only with canEndToEnd.
	/// </summary>
	public void Move(int dx, int dy)
	{
		if (nowBtn == null || System.Array.IndexOf(buttons, nowBtn) < 0)
		{
			refresh();
			return;
		}
		SetIndex();
		int appoint = dx < 0 ? nowBtn.AppointLeftBtn : dx > 0 ? nowBtn.AppointRightBtn : dy < 0 ? nowBtn.AppointUpBtn : nowBtn.AppointDownBtn;
		if (appoint > 0)
		{
			if (CanChoose(appoint - 1))
			{
				SetNow(buttons[appoint - 1]);
			}
			return;
		}
		int cols = Columns();
		int rows = (buttons.Length + cols - 1) / cols;
		int x = (nowBtn.btnIndex - 1) % cols, y = (nowBtn.btnIndex - 1) / cols;
		for (int n = 0; n < buttons.Length; n++)
		{
			x += dx;
			y += dy;
			if (x < 0 || x >= cols || y < 0 || y >= rows)
			{
				if (!nowBtn.canEndToEnd)
				{
					return;
				}
				x = (x + cols) % cols;
				y = (y + rows) % rows;
			}
			if (CanChoose(y * cols + x))
			{
				SetNow(buttons[y * cols + x]);
				return;
			}
		}
	}
}
