/*
 * A side's castle. While the battle runs and attackswitch is on, it fires cannonballs from three
 * muzzles, each on its own timer, at enemy roles within that muzzle's height band. LoseHp takes
 * damage unless GodMode's invulnerability window is still counting down, and it pushes hp to the
 * battle panel. At zero hp it calls Battle.GG with its side. Reset sets attack, defence and full
 * hp.
 */
using UnityEngine;
using System.Collections.Generic;

public class Castle : MonoBehaviour {

	private float godcounting;

	public GameObject[] castles;
	public bool attackswitch;
	private float attcd = 1.5f; //攻击cd
	private int att = 20; //攻击值
	public RoleType type;
	public List<Transform> paoPos = new List<Transform>();//出炮口位置
	private int hp;
	private int maxhp;
	private int defend01;
	private int defend02;
	private GameObject paodanobj;
	private int def;

	/// <summary>
	/// There is one elapsed-time counter per muzzle, and the firing loop indexes paoPos with the
	/// same index, so paoPos needs at least three entries.
	/// </summary>
	private float[] atttimecounting = new float[3];

	private float getTargetCounting;

	//当前打击目标
	private List<Role> targetlist = new List<Role>();

	// Use this for initialization
	void Start () {
		paodanobj = Resources.Load("Weapon/pao01") as GameObject;
	}

	public void Reset(int a, int h, int d)
	{
		// An attack value of 0 switches firing off.
		attackswitch = a==0?false:true;
		att = a;
		def = d;
		hp = maxhp = h;
		BattlePanel.GetInstance().RefreshHp(type, hp, maxhp);
		transform.FindChild("broke").gameObject.SetActive(false);
	}

	public float GetHpPercent()
	{
		return (float)hp / (float)maxhp;
	}
	
	// Update is called once per frame
	void Update () {
		if(Battle.GetInstance().battlestart && attackswitch)
		{
			if(godcounting > 0)
			{
				godcounting -= Time.deltaTime;
			}
			getTargetCounting += Time.deltaTime;
			// The target list is refreshed from the battle once per second of elapsed time, not
			// every frame.
			if(getTargetCounting >= 1)
			{
				targetlist = Battle.GetInstance().GetCastleRole(type);
				getTargetCounting = 0;
			}
			for(int i=0;i<atttimecounting.Length;i++)
			{
				atttimecounting[i] += Time.deltaTime;
				if(atttimecounting[i] >= attcd)
				{
					float miny = 0;
					float maxy = 0;
					// Muzzle 0 takes roles at y 0.33 and above, muzzle 1 any height from -10 up to
					// 10, and muzzle 2 roles below y 0.
					switch(i)
					{
					case 0:
						miny = 0.33f;
						maxy = 10;
						break;
					case 1:
						miny = -10;
						maxy = 10;
						break;
					case 2:
						miny = -10;
						maxy = 0;
						break;
					}
					Role target = null;
					for(int j=0;j<targetlist.Count;j++)
					{
						float distance = targetlist[j].transform.position.y - paoPos[i].position.y;
						if(targetlist[j].transform.position.y >= miny)
						{
							if(targetlist[j].transform.position.y < maxy)
							{
								if(target == null)
								{
									target = targetlist[j];
								}
								else if(distance < target.transform.position.y - paoPos[i].position.y)
								{
									target = targetlist[j];
								}
							}
						}
					}
					// With no role in the band, the counter stays past attcd, so that muzzle fires
					// on the first frame a target appears.
					if(target)
					{
						//pao
						GameObject paoobj = Instantiate(paodanobj, paoPos[i].position, paodanobj.transform.rotation) as GameObject;
						Weapon weapon = paoobj.GetComponent<Weapon>();
						weapon.Init(target.skeleton.renderer.sortingOrder+1, target, att, null);
						weapon.targetType = type==RoleType.HERO?RoleType.MONSTER:RoleType.HERO;
						atttimecounting[i] = 0;
					}
				}
			}
		}
	}

	public void LoseHp(int att)
	{
		if(godcounting > 0)
			return;
		// Damage is att squared over att plus def, floored, with a minimum of 1. For att 20 and
		// def 5 that is 400 / 25 = 16.
		int damage = Mathf.FloorToInt((float)(att * att) / (float)(att + def));
		if(damage < 1)
			damage = 1;
		hp -= damage;
		if(hp <= 0)
		{
			hp = 0;
			SoundManager.PlaySound("castlebroken");
			transform.FindChild("broke").gameObject.SetActive(true);
			Battle.GetInstance().GG(type);
		}
		else
		{
			SoundManager.PlaySound("castlehit");
		}
		BattlePanel.GetInstance().RefreshHp(type, hp, maxhp);
	}

	public void GodMode(int time)
	{
		godcounting = time;
	}

	public void ResetCastlePic(bool b)
	{
		castles[0].SetActive(b);
	}
}
