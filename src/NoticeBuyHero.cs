using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Hero hired" notice after buying in the pub: the new hero (level 1, star 1), its name and
/// quality. The pub has already played the cue.
/// </summary>
public class NoticeBuyHero : NoticePanel
{
	private GameObject heroObj;
	private static NoticeBuyHero _instance = null;

	public static NoticeBuyHero GetInstance()
	{
		if (_instance == null)
		{
			_instance = new NoticeBuyHero();
		}
		return _instance;
	}

	public void Refresh(int heroid)
	{
		Show(true);
		RoleInfo info = GameManager.GetInstance().GetHeroInfo(heroid);
		heroObj = NoticeUpLv.InitHero(transform, heroObj, heroid, 1);
		transform.FindChild("name").GetComponent<Text>().text = info.name;
		Image di = transform.FindChild("quality").GetComponent<Image>();
		di.sprite = GameManager.GetInstance().GetSprite("UI/heroquality/" + info.quality.ToString());
		di.SetNativeSize();
	}
}
