/*
 * A monster role that can set itself up. When nothing has assigned info, Start calls InitSelf,
 * which takes the id from the object's name after the first underscore, loads that monster's info
 * and copies the shadow placement from the matching prefab. It then runs Role.Init, scales stats
 * by the level's monster multiplier in level mode, faces left and plays its appear sound.
 */
using UnityEngine;

public class Monster : Role {

	public string apearsound;

	// Use this for initialization
	void Start () {
		if(info == null)
		{
			InitSelf();
		}
	}

	public void InitSelf()
	{	
		type = RoleType.MONSTER;
		if(info == null)
		{
			string[] words = this.name.Split('_');
			// For a name like "monster_7", words[1] is "7"; a name without an underscore or a
			// number here throws.
			int id = int.Parse(words[1]);
			info = GameManager.GetInstance().GetMonsterInfo(id);

			GameObject monsterobj = Resources.Load("role/monster_"+id) as GameObject;
			if(transform.FindChild("Shadow"))
			{
				transform.FindChild("Shadow").localPosition = monsterobj.transform.FindChild("Shadow").localPosition;
				transform.FindChild("Shadow").localScale = monsterobj.transform.FindChild("Shadow").localScale;
			}
		}
		
		Init();

		if(Battle.GetInstance().mode == BattleMode.LEVEL)
			MonsterLvAdd(BattleApplication.currentlevel.monsterlv);
		this.transform.localScale = Vector3.one;
		FacetoRight(false);
		if(info != null && info.pos != Vector3.zero)
		{
			this.transform.position = info.pos;
		}
		if(apearsound != string.Empty)
		{
			SoundManager.PlaySound(apearsound);
		}
		if(info != null && info.boss)
		{
			SoundManager.ChangeMusic("notime");
		}
	}
	
	// Update is called once per frame
	void Update () {
		BaseUpdate();
	}
}
