/*
 * A hero role set up from its profession and quality. InitSelf sets the side, runs Role.Init,
 * fills the normal attack animations and, at A or S quality, picks a skill animation. It then
 * scales the stats. On the monster side it faces left and takes level and star from the AI
 * opponent; otherwise it uses the player's save.
 */
using UnityEngine;

public class Hero : Role {

	public ProfessionType protype;

	public Hero()
	{

	}

	public void InitSelf(RoleType roletype)
	{
		type = roletype;
		// Init has to run first: it reads type for the hp bar, and the stat scaling below works on
		// the values it loads.
		Init();

		switch(protype)
		{
		case ProfessionType.WARRIOR1:
			attanims.Add("attack1");
			break;
		case ProfessionType.WARRIOR2:
			attanims.Add("attack2");
			break;
		case ProfessionType.WARRIOR3:
			attanims.Add("attack1");
			attanims.Add("attack2");
			break;
		case ProfessionType.MAGE:
			attanims.Add("attack1");
			break;
		case ProfessionType.BOWMAN:
			attanims.Add("attack3");
			break;
		}

		// Only A and S quality assign skillanim, and WARRIOR2 assigns nothing at either; an empty
		// skillanim makes Attack skip the skill.
		if(info.quality == Quality.A)
		{
			switch(protype)
			{
			case ProfessionType.WARRIOR1:
				skillanim = "attack1_a";
				break;
			case ProfessionType.WARRIOR2:
				break;
			case ProfessionType.WARRIOR3:
				skillanim = "attack2_a";
				break;
			case ProfessionType.MAGE:
				skillanim = "attack4_s";
				break;
			case ProfessionType.BOWMAN:
				skillanim = "attack3_a";
				break;
			}
		}
		if(info.quality == Quality.S)
		{
			switch(protype)
			{
			case ProfessionType.WARRIOR1:
				skillanim = "attack1_s";
				break;
			case ProfessionType.WARRIOR2:
				break;
			case ProfessionType.WARRIOR3:
				skillanim = "attack2_s";
				break;
			case ProfessionType.MAGE:
				skillanim = "attack4_s";
				break;
			case ProfessionType.BOWMAN:
				skillanim = "attack3_s";
				break;
			}
		}

		skeleton.transform.localScale = new Vector3(0.32f, 0.32f);

		if(type == RoleType.MONSTER)
		{
			FacetoRight(false);
			HeroLvStarAdd(BattleApplication.aiinfo);
		}
		else
		{
			HeroLvStarAdd();
		}
	}
	
	// Update is called once per frame
	void Update () {
		BaseUpdate();
	}
}
