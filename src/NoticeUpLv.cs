using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Hero levelled up" notice after training: the hero's model, quality and old -> new level and
/// stats. The hero save already holds the new level.
/// </summary>
public class NoticeUpLv : NoticePanel
{
	private GameObject heroObj;
	private static NoticeUpLv _instance = null;

	public static NoticeUpLv GetInstance()
	{
		if (_instance == null)
		{
			_instance = new NoticeUpLv();
		}
		return _instance;
	}

	public void Refresh(int heroid, int oldlv)
	{
		Show(true);
		RoleInfo info = GameManager.GetInstance().GetHeroInfo(heroid);
		HeroSave save = GameManager.GetInstance().GetHeroSaveInfo(heroid);
		heroObj = InitHero(transform, heroObj, heroid, save.star);

		Image di = transform.FindChild("quality").GetComponent<Image>();
		di.sprite = GameManager.GetInstance().GetSprite("UI/heroquality/" + info.quality.ToString());
		di.SetNativeSize();

		transform.FindChild("lvText").GetComponent<Text>().text = "等级" + oldlv + " → " + save.lv;
		transform.FindChild("hpText").GetComponent<Text>().text = Role.GetRoleHp(info, oldlv, save.star) + " → " + Role.GetRoleHp(info, save.lv, save.star);
		transform.FindChild("attText").GetComponent<Text>().text = Role.GetRoleAtt(info, oldlv, save.star) + " → " + Role.GetRoleAtt(info, save.lv, save.star);
		transform.FindChild("defText").GetComponent<Text>().text = Role.GetRoleDef(info, oldlv, save.star) + " → " + Role.GetRoleDef(info, save.lv, save.star);
	}

	/// <summary>
	/// Replaces old with the model "role/hero0{id}-{star}" under parent, sized and sorted for the UI
	/// as in NoticeUpStar. Returns null when the prefab is missing.
	/// </summary>
	public static GameObject InitHero(Transform parent, GameObject old, int id, int star)
	{
		if (old)
		{
			UnityEngine.Object.Destroy(old);
		}
		string heroname = "hero0" + id + "-" + star;
		GameObject prefab = Resources.Load("role/" + heroname) as GameObject;
		if (prefab == null)
		{
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.transform.SetParent(parent);
		go.name = heroname;
		go.transform.localPosition = new Vector3(0, 40, 0);
		go.transform.localScale = new Vector3(160, 160, 1);
		go.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().renderer.sortingOrder = 5;
		go.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 4;
		return go;
	}

	/// <summary>
	/// Like NoticeUpStar: music pauses under the cue while it is open.
	/// </summary>
	override public void Show(bool b)
	{
		base.Show(b);
		if (b)
		{
			SoundManager.Pause();
			SoundManager.PlaySound("starup");
		}
		else
		{
			SoundManager.Continue();
		}
	}
}
