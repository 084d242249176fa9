/*
 * Base combat unit for heroes and monsters. Init wires the Spine skeleton, hp bar and base stats
 * and registers the role in the battle's list; subclasses then scale the stats. Each frame,
 * BaseUpdate (called from the subclass Update) moves the role toward a target role or the enemy
 * tower and starts attack animations. The damage itself lands when Spine fires named animation
 * events, which HandleEvent maps to single, line, area or projectile hits. LoseHp applies the
 * defence formula and flashes the mesh red; on death it takes the role out of the battle list and
 * hands it to WaitDestroy.
 */
using UnityEngine;
using Spine;
using System.Collections;
using System.Collections.Generic;

public class Role : MonoBehaviour {

	public RoleInfo info;
	public Transform weaponpos;
	public RoleType type;
	private float speed = 1;
	private float attcd = 1;
	/// <summary>
	/// Starts at 15, so the first normal attack is not held back unless attcd is above 15.
	/// </summary>
	private float attcdcounting = 15f;
	private float attdis = 1;
	public bool attackTower;
	public Role targetrole;
	public List<string> attanims = new List<string>();
	public string skillanim = string.Empty;
	private float changerolecounting;
	private float safetimecounting;
	/// <summary>
	/// Starts at 10, the threshold Attack checks, so the skill is ready on the first attack check;
	/// after a cast it needs 10 seconds again.
	/// </summary>
	private float skillcdcounting = 10;
	private string currentanim = string.Empty;

	public int hp;
	public int maxhp;
	private int att;
	private int def;
	public HpSlider hpslider;
	public SkeletonAnimation skeleton;
	private MaterialPropertyBlock mpb;
	private IEnumerator hiteffect;
	private MeshRenderer meshRenderer;
	public SpriteRenderer shadow;
	public Transform rootbone;

	private static Dictionary<string, int> cz;

	/// <summary>
	/// Needs type and any info set beforehand, since the hp bar kind and the stats come from them;
	/// Hero and Monster set both before calling it.
	/// </summary>
	public void Init()
	{
		skeleton = transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>();
		meshRenderer = skeleton.GetComponent<MeshRenderer>();
		mpb = new MaterialPropertyBlock();
		// Each call adds another handler, so running Init twice on one role would make every event
		// hit twice.
		skeleton.state.Event += HandleEvent;

		if(weaponpos == null)
			weaponpos = skeleton.transform.FindChild("weaponpos");
		// A role without info is no boss, as the defaults below make it an ordinary role.
		hpslider = UIControl.GetInstance().InitHp(transform.FindChild("head"), type, info != null && info.boss);
		if(info == null || !info.boss)
			hpslider.gameObject.SetActive(false);
		if(transform.FindChild("Shadow"))
			shadow = transform.FindChild("Shadow").GetComponent<SpriteRenderer>();
		
		if(info != null)
		{
			hp = maxhp = info.hp;
			att = info.att;
			def = info.def;
			speed = info.speed;
			attcd = info.attcd;
			// The ±0.2 jitter gives roles sharing the same info slightly different stopping
			// distances.
			attdis = info.attdis + Random.Range(-0.2f, 0.2f);
		}
		else
		{
			att = 1;
			hp = maxhp = 100;
			def = 0;
			speed = Random.Range(0.5f, 1.2f);
			attcd = Random.Range(1.0f, 2);
			attdis = Random.Range(0.5f, 3);
		}

		// Registration lets the battle find this role as a target; LoseHp and Surrender remove it
		// again.
		Battle.GetInstance().rolelist.Add(this);
	}

	public void MonsterLvAdd(float value)
	{
		// Each stat is scaled and floored, and hp is reset to full: maxhp 100 at value 1.5 gives
		// hp and maxhp 150.
		hp = maxhp = Mathf.FloorToInt(maxhp * value);
		att = Mathf.FloorToInt(att * value);
		def = Mathf.FloorToInt(def * value);
	}

	/// <summary>
	/// Each stat becomes floor((current + lv * grow) * star * factor), with factor 0.7 for B, 0.8
	/// for A and 1 otherwise. For att 10, lv 5, attgrow 2 and star 3 at A, that is (10 + 10) * 3 *
	/// 0.8 = 48. It scales whatever att, hp and def already hold, so it belongs once, after Init.
	/// </summary>
	public void HeroLvStarAdd(AIInfo ai)
	{
		float modelvalue = 1;
		switch(info.quality)
		{
		case Quality.B:
			modelvalue = 0.7f;
			break;
		case Quality.A:
			modelvalue = 0.8f;
			break;
		case Quality.S:
			modelvalue = 1f;
			break;
		}

		att = Mathf.FloorToInt((att + ai.lv * info.attgrow) * ai.star * modelvalue);
		hp = maxhp = Mathf.FloorToInt((hp + ai.lv * info.hpgrow) * ai.star * modelvalue);
		def = Mathf.FloorToInt((def + ai.lv * info.defgrow) * ai.star * modelvalue);
	}

	/// <summary>
	/// Same formula, with level and star read from the player's save for this hero's id.
	/// </summary>
	public void HeroLvStarAdd()
	{
		HeroSave save = GameManager.GetInstance().GetHeroSaveInfo(info.id);

		float modelvalue = 1;
		switch(info.quality)
		{
		case Quality.B:
			modelvalue = 0.7f;
			break;
		case Quality.A:
			modelvalue = 0.8f;
			break;
		case Quality.S:
			modelvalue = 1f;
			break;
		}

		att = Mathf.FloorToInt((att + save.lv * info.attgrow) * save.star * modelvalue);
		hp = maxhp = Mathf.FloorToInt((hp + save.lv * info.hpgrow) * save.star * modelvalue);
		def = Mathf.FloorToInt((def + save.lv * info.defgrow) * save.star * modelvalue);
	}

	/// <summary>
	/// Gives the value HeroLvStarAdd would produce for a new role with this info, level and star,
	/// without a live role.
	/// </summary>
	public static int GetRoleAtt(RoleInfo ri, int lv, int star)
	{
		float modelvalue = 1;
		switch(ri.quality)
		{
		case Quality.B:
			modelvalue = 0.7f;
			break;
		case Quality.A:
			modelvalue = 0.8f;
			break;
		case Quality.S:
			modelvalue = 1f;
			break;
		}
		return Mathf.FloorToInt((ri.att + lv * ri.attgrow) * star * modelvalue);
	}

	public static int GetRoleHp(RoleInfo ri, int lv, int star)
	{
		float modelvalue = 1;
		switch(ri.quality)
		{
		case Quality.B:
			modelvalue = 0.7f;
			break;
		case Quality.A:
			modelvalue = 0.8f;
			break;
		case Quality.S:
			modelvalue = 1f;
			break;
		}
		return Mathf.FloorToInt((ri.hp + lv * ri.hpgrow) * star * modelvalue);
	}

	public static int GetRoleDef(RoleInfo ri, int lv, int star)
	{
		float modelvalue = 1;
		switch(ri.quality)
		{
		case Quality.B:
			modelvalue = 0.7f;
			break;
		case Quality.A:
			modelvalue = 0.8f;
			break;
		case Quality.S:
			modelvalue = 1f;
			break;
		}
		return Mathf.FloorToInt((ri.def + lv * ri.defgrow) * star * modelvalue);
	}

	/// <summary>
	/// The else-if chain runs at most one branch. Listed events hit a line band or circle, summon
	/// events spawn a monster, and any other name starting with 'a' falls to the single-target hit.
	/// </summary>
	private void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// Each pair is handed to GetLineRangeRole as the band's two distances, together with
		// whether the skeleton is flipped.
		if(e.Data.name == "attack1_1") //1道菱形
		{
			AttackFinal(0, 2);
		}
		else if(e.Data.name == "attack1_2")
		{
			AttackFinal(2, 3);
		}
		else if(e.Data.name == "attack1_3")
		{
			AttackFinal(3, 4);
		}
		else if(e.Data.name == "attack1_5") //第5次普攻
		{
			AttackFinal(0, 2.5f);
		}
		else if(e.Data.name == "attack1_6")
		{
			AttackFinal(2, 3.5f);
		}
		else if(e.Data.name == "attack1_7")
		{
			AttackFinal(2, 3.5f);
		}
		else if(e.Data.name == "attack1_8")
		{
			AttackFinal(3.5f, 4.5f);
		}
		else if(e.Data.name == "attack1_9") //B技能
		{
			AttackFinal(2.0f, 2.5f);
		}
		else if(e.Data.name == "attack1_10")
		{
			AttackFinal(2.5f, 2.7f);
		}
		else if(e.Data.name == "attack1_11")
		{
			AttackFinal(2.7f, 3);
		}
		else if(e.Data.name == "attack1_12")
		{
			AttackFinal(3, 3.3f);
		}
		else if(e.Data.name == "attack1_13")
		{
			AttackFinal(3.3f, 3.6f);
		}
		else if(e.Data.name == "attack1_14")
		{
			AttackFinal(3.6f, 4.0f);
		}
		else if(e.Data.name == "attack1_15")
		{
			AttackFinal(4.0f, 4.3f);
		}
		else if(e.Data.name == "attack1_16")
		{
			AttackFinal(4.3f, 4.7f);
		}
		else if(e.Data.name == "attack1_17")
		{
			AttackFinal(4.7f, 5.1f);
		}
		else if(e.Data.name == "attack1_4") //终结技
		{
			AttackFinal(0, 3.5f);
		}
		else if(e.Data.name == "attackrange1")
		{
			AttackFinal(2);
		}
		else if(e.Data.name == "attackrange2")
		{
			AttackFinal(2.5f);
		}
		else if(e.Data.name == "attack2_1")
		{
			AttackFinal(0, 2);
		}
		else if(e.Data.name == "call_1")
		{
			// a is +1 when the skeleton's x scale is positive and -1 when flipped, so the summon
			// offset follows the facing.
			float a = skeleton.transform.localScale.x > 0 ? 1 : -1;
			Battle.GetInstance().InitMonster(15, transform.position + new Vector3(1 * a,0));
		}
		else if(e.Data.name == "call_2")
		{
			float a = skeleton.transform.localScale.x > 0 ? 1 : -1;
			Battle.GetInstance().InitMonster(15, transform.position + new Vector3(0.5f * a, 0.3f));
		}
		else if(e.Data.name == "call_3")
		{
			float a = skeleton.transform.localScale.x > 0 ? 1 : -1;
			Battle.GetInstance().InitMonster(15, transform.position + new Vector3(0.5f * a, -0.3f));
		}
		else if(e.Data.name[0] == 'a') //攻击
		{
			AttackFinal();
		}

		// Evaluated independently of the chain above; only "bone_open" triggers a hit here.
		switch(e.Data.name)
		{
		case "bone_open":
			AttackFinal();
			break;
		}
	}

	/// <summary>
	/// Hits every enemy GetRoundRangeRole returns for this range around rootbone. Like the other
	/// overloads, an info weapon other than "0" fires a projectile instead, and attackTower
	/// redirects the hit to the tower.
	/// </summary>
	private void AttackFinal(float range)
	{
		if(attackTower) //打塔
		{
			if(info!=null && info.weapon != "0") //有飞行道具
			{
				InitWeapon(info.weapon);
			}
			else
			{
				// Integer Random.Range excludes its upper bound, so damage varies by -3 to +2.
				Battle.GetInstance().LoseHp(att + Random.Range(-3,3), type, getTargetTower());
			}
		}
		else if(targetrole) //打人
		{
			if(info != null && info.weapon != "0") //有飞行道具
			{
				InitWeapon(info.weapon);
			}
			else
			{
				List<Role> rolelist = Battle.GetInstance().GetRoundRangeRole(type==RoleType.HERO?RoleType.MONSTER:RoleType.HERO, range, rootbone.position);
				for(int i=0;i<rolelist.Count;i++)
				{
					rolelist[i].Damage(att + Random.Range(-3,3));
				}
			}
		}
	}

	private void AttackFinal(float dis1, float dis2)
	{
		if(attackTower)
		{
			if(info!=null && info.weapon != "0") //有飞行道具
			{
				InitWeapon(info.weapon);
			}
			else
			{
				Battle.GetInstance().LoseHp(att + Random.Range(-3,3), type, getTargetTower());
			}
		}
		else if(targetrole)
		{
			if(info != null && info.weapon != "0") //有飞行道具
			{
				InitWeapon(info.weapon);
			}
			else
			{
				List<Role> rolelist = Battle.GetInstance().GetLineRangeRole(type==RoleType.HERO?RoleType.MONSTER:RoleType.HERO, dis1, dis2, transform.position,skeleton.transform.localScale.x < 0);
				for(int i=0;i<rolelist.Count;i++)
				{
					rolelist[i].Damage(att + Random.Range(-3,3));
				}
			}
		}
	}

	private void AttackFinal()
	{
		if(attackTower) //打塔
		{
			if(info!=null && info.weapon != "0") //有飞行道具
			{
				InitWeapon(info.weapon);
			}
			else
			{
				Battle.GetInstance().LoseHp(att + Random.Range(-3,3), type, getTargetTower());
			}
		}
		else if(targetrole) //打人
		{
			if(info != null && info.weapon != "0") //有飞行道具
			{
				InitWeapon(info.weapon);
				SoundManager.PlaySound("attack02");
			}
			else
			{
				SoundManager.PlaySound("attack01", 0.15f);
				targetrole.Damage(att + Random.Range(-3,3));
			}
		}
	}

	/// <summary>
	/// Spawns at weaponpos, or 0.3 above the role when there is none. The projectile's sorting
	/// order is 10 above the skeleton's, and its damage is att -2 to +2.
	/// </summary>
	private void InitWeapon(string n)
	{
		GameObject weaponobj = Resources.Load("weapon/"+n) as GameObject;
		Vector3 createpos = transform.position + Vector3.up * 0.3f;
		if(weaponpos)
		{
			createpos = weaponpos.position;
		}
		GameObject _weapon = Instantiate(weaponobj, createpos, weaponobj.transform.localRotation) as GameObject;
		Weapon weapon = _weapon.GetComponent<Weapon>();
		if(attackTower)
		{
			weapon.Init(skeleton.renderer.sortingOrder + 10, getTargetTower(), att + Random.Range(-2,3), this);
		}
		else
		{
			weapon.Init(skeleton.renderer.sortingOrder + 10, targetrole, att + Random.Range(-2,3), this);
		}
	}


	/// <summary>
	/// A ready skill takes priority over a normal attack. Either clip plays and idle is queued
	/// after the clip's length, which returns currentanim to idle for the next check.
	/// </summary>
	private void Attack()
	{
		if(skillanim != string.Empty && skillcdcounting >= 10)
		{
			//放技能
			SetAnimation(skillanim, false, true);
			AddAnimation("idle", getAnimationLength(skillanim));
			skillcdcounting = 0;
		}
		else
		{
			if(attcdcounting >= attcd)
			{
				// Normal attacks only start from idle or run, so an attack clip in progress is not
				// cut off.
				if(currentanim=="idle" || currentanim=="run")
				{
					string anim = string.Empty;

					if(type == RoleType.MONSTER)
					{
						// For info id 35, index 0 of attanims is only drawn within 2.5 units of
						// the target; farther away, the draw starts at index 1.
						if(info != null && info.id == 35)
						{
							if(targetrole && Vector2.Distance(transform.position, targetrole.transform.position) <= 2.5f)
							{
								anim = attanims[Random.Range(0, attanims.Count)];
							}
							else
							{
								anim = attanims[Random.Range(1, attanims.Count)];
							}
						}
						else
						{
							anim = attanims[Random.Range(0, attanims.Count)];
						}
					}
					else
					{
						anim = attanims[Random.Range(0, attanims.Count)];
					}
					
					attcdcounting = 0;
					SetAnimation(anim, false, true);
					AddAnimation("idle", getAnimationLength(anim));
				}
			}
			else
			{
				// While cooling down, a running role switches to idle.
				if(currentanim == "run")
				{
					SetAnimation("idle", false, true);
				}
			}
		}
	}

	/// <summary>
	/// Hits on a dead role are ignored, and living ones go through the defence formula.
	/// </summary>
	public void Damage(int att)
	{
		if(hp > 0)
			LoseHp(att, true);
	}

	//所有role都调用的方法
	public void BaseUpdate()
	{
		// Nothing runs before the battle starts, and a dead role stops here, leaving only its
		// death animation.
		if(Battle.GetInstance().battlestart)
		{
			if(hp <= 0)
				return;
			
			// The clip on track 0 decides this frame's logic: movement and target choice below run
			// only while it is idle or run.
			currentanim = skeleton.state.GetCurrent(0).animation.name;
			
			attcdcounting += Time.deltaTime;
			safetimecounting += Time.deltaTime;
			skillcdcounting += Time.deltaTime;
			
			// Within this class, attackTower is only ever set to true, so after reaching the tower
			// a role keeps attacking it.
			if(attackTower) //专打塔
			{
				Attack();
			}
			else if(currentanim=="idle" || currentanim=="run")
			{
				if(targetrole && targetrole.hp > 0) //有攻击目标
				{
					if(MovetoTarget(targetrole.transform.position)) //走到目标旁边
					{
						Attack();
					}
					else
					{
						//未走到
						changerolecounting += Time.deltaTime;
						// While the role walks without reaching its target, the battle re-picks
						// the target once per second.
						if(changerolecounting >= 1)
						{
							targetrole = Battle.GetInstance().GetTargetRole(this);
							changerolecounting = 0;
						}
					}
				}
				else //没有攻击目标
				{
					// With no living target, the role asks the battle for one and walks toward the
					// enemy tower meanwhile; reaching it switches to tower attacks.
					targetrole = Battle.GetInstance().GetTargetRole(this);
					if(MovetoTarget(getTargetTower())) //走到塔旁边
					{
						attackTower = true;
					}
				}
			}
			
			switch(type)
			{
			case RoleType.HERO:
				HeroLogic();
				break;
			case RoleType.MONSTER:
				MonsterLogic();
			break;
			}
		}
	}

	//从塔的动画root到攻击目标的距离
	private Vector3 getTargetTower()
	{
		// Targets x +4.6 for heroes or -4.6 for monsters, with y drawn 30% of the way from 1.75
		// toward the role's own height. A role at y 0.75 gets 1.75 - 1.0 * 0.7 = 1.05.
		float offset = 1.75f - transform.position.y;
		float dis = type==RoleType.HERO ? 4.6f : -4.6f;
		return new Vector3(dis,1.75f - offset * 0.7f);
	}

	public float getAnimationLength(string n)
	{
		// n must name an animation in this skeleton's data.
		Spine.Animation anim = skeleton.skeleton.data.FindAnimation(n);
		return anim.duration;
	}

	public void SetAnimation(string n, bool restart, bool loop)
	{
		// Keeps a running animation from restarting unless restart forces it.
		if(skeleton.state.GetCurrent(0).animation.name != n || restart)
			skeleton.state.SetAnimation(0, n, loop );
	}

	public void AddAnimation(string n, float time)
	{
		// Queues a looping clip on track 0 to start time seconds after the previous entry; Attack
		// passes the attack clip's length.
		skeleton.state.AddAnimation(0, n, true, time);
	}

	private void HeroLogic()
	{

	}

	private void MonsterLogic()
	{

	}

	public void FacetoRight(bool b)
	{
		// Only the sign of the x scale changes, and z is set to 1.
		if(b)
			skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x) *1,skeleton.transform.localScale.y,1);
		else
			skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x) *-1,skeleton.transform.localScale.y,1);
	}

	//移动到接触目标
	private bool MovetoTarget(Vector3 target)
	{
		// Arrival needs both a distance within attdis and a vertical gap under 0.5. With attdis 1,
		// a target 0.8 to the side and 0.6 above is at distance 1 but still not reached.
		float ydistance = Mathf.Abs(transform.position.y - target.y);
		if(Vector2.Distance(transform.position, target) <= attdis && ydistance < 0.5f )
		{
			return true;
		}
		Vector3 dir = (target - transform.position).normalized;
		// Once the rows are within 0.5, vertical movement stops and the role walks along x only.
		if(ydistance < 0.5f )
		{
			dir = new Vector3(dir.x, 0);
		}
		// Moves at half of speed per second.
		transform.position += dir * speed * Time.deltaTime * 0.5f;

		SetAnimation("run",false,true);
		FacetoRight((target.x > transform.position.x));

		return false;
	}

	IEnumerator hitEffect()
	{
		if(mpb != null && meshRenderer != null)
		{
			// The last material's colour is kept, and the restore step writes back its rgb with
			// alpha forced to 1.
			Color originalcolor = skeleton.renderer.materials[skeleton.renderer.materials.Length - 1].color;
			mpb.SetColor("_Color",Color.red);
			meshRenderer.SetPropertyBlock(mpb);

			yield return new WaitForSeconds(0.15f);

			mpb.SetColor("_Color",new Color(originalcolor.r,originalcolor.g,originalcolor.b,1f));
			meshRenderer.SetPropertyBlock(mpb);
		}
	}
	
	public void LoseHp(int att, bool calculate)
	{
		int damage = att;
		if(calculate)
		{
			damage = Mathf.FloorToInt((float)(att * att) / (float)(att + def));
		}
		if(damage < 1)
			damage = 1;
		hp -= damage;
		UIControl.GetInstance().InitDamage(damage, transform.FindChild("head").position + Vector3.up * 0.5f, type);

		// Stopping the previous flash keeps an older coroutine from restoring the colour during
		// the new one.
		if(hiteffect != null)
			StopCoroutine(hiteffect);
		hiteffect = hitEffect();
		StartCoroutine(hiteffect);

		if(hp > 0)
		{
			safetimecounting = 0;
			// For non-bosses, Init hid the bar, so it first appears on a hit the role survives.
			if(hpslider)
			{
				hpslider.gameObject.SetActive(true);
				hpslider.SetValue((float)hp/(float)maxhp);
			}
		}
		else
		{
			//NPC镰刀消失
			if(type == RoleType.HERO || Battle.GetInstance().mode == BattleMode.AI)
			{
				AtlasRegionAttacher[] attacher = skeleton.GetComponents<AtlasRegionAttacher>();
				for(int i=0;i<attacher.Length;i++)
				{
					if(attacher[i].attachments[0].slot == "meleeweapon1_point")
					{
						attacher[i].attachments[0].region = "point";
						attacher[i].Apply(skeleton);
					}
					else if(attacher[i].attachments[0].slot == "meleeweapon2_point")
					{
						attacher[i].attachments[0].region = "point";
						attacher[i].Apply(skeleton);
					}
					else if(attacher[i].attachments[0].slot == "bow_point")
					{
						attacher[i].attachments[0].region = "point";
						attacher[i].Apply(skeleton);
					}
				}
			}
			if(hpslider)
				Destroy(hpslider.gameObject);
			// Leaving the list at once keeps the dying role out of later target searches; the
			// object goes to a WaitDestroy with a 4-second wait.
			Battle.GetInstance().rolelist.Remove(this);
			if(shadow)
				shadow.enabled = false;
			SetAnimation("dead", false, false);
			WaitDestroy wait = this.gameObject.AddComponent<WaitDestroy>();
			wait.waittime = 4;
		}
	}

	/// <summary>
	/// Heroes, and any role in AI battles, loop a surrender animation; other monsters play dead,
	/// leave the battle list and get a 2-second WaitDestroy.
	/// </summary>
	public void Surrender()
	{
		bool b = false;
		if(type == RoleType.HERO)
		{
			b = true;
		}
		else if(Battle.GetInstance().mode == BattleMode.AI)
		{
			b = true;
		}
		else
		{
			if(hpslider)
				Destroy(hpslider.gameObject);
			Battle.GetInstance().rolelist.Remove(this);
			if(shadow)
				shadow.enabled = false;
			SetAnimation("dead", true, false);
			WaitDestroy wait = this.gameObject.AddComponent<WaitDestroy>();
			wait.waittime = 2;
		}

		if(b)
		{
			SetAnimation("surrender", true, true);
		}
	}

	public void Victory()
	{
		// Slows the skeleton to 70% speed for the looping victory animation.
		skeleton.timeScale = 0.7f;
		SetAnimation("victory", true, true);
	}
}
