/*
 * Runs one battle between the player's red side and a blue side that is either scripted by a level
 * or driven by a simple AI, ticking through Update once Init has hooked it to a MonoComponent.
 * Either StartBattle overload resets mana, call counters and both castles and enters a 10-second
 * team phase (teamstart), which then hands over to the 180-second battle phase (battlestart) where
 * mana regenerates, the blue side spawns units and the clock runs until GG ends the battle. Units
 * are called through coroutines that pick spawn points from ten child transforms per side, show an
 * effect, wait 1.1 seconds and then instantiate prefabs. The shared rolelist holds the roles on
 * the field; the targeting queries scan it and SortRole reorders it for drawing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Battle
{
    /// <summary>
    /// Toggled with the Up arrow during either phase; while true, AutoLogic presses a ready card
    /// about once a second, and CallHero skips its "cant" sound.
    /// </summary>
    private bool autoFight;
    /// <summary>
    /// Seconds gathered since the last auto-fight attempt, reset to zero once it passes one second.
    /// </summary>
    private float autocounting;

    /// <summary>
    /// Set by the StartBattle overloads and read by Update to choose between LevelLogic and
    /// AILogic.
    /// </summary>
    public BattleMode mode;
    /// <summary>
    /// Seconds since the AI last tried to call a unit; once mp2 is above zero, it acts when this
    /// reaches 3, then resets it.
    /// </summary>
    private float aicounting;
    /// <summary>
    /// One cooldown for each entry of aiinfo.teamlist, built by the AI StartBattle and picked with
    /// the same random index as the team list.
    /// </summary>
    private List<CDCounting> aicdlist;
    /// <summary>
    /// Init fills each list with ten spawn points; indexes 0-4 serve units with attdis of 1 or more
    /// and 5-9 serve units with attdis below 1.
    /// </summary>
    private List<Transform> callPosred = new List<Transform>();
    private List<Transform> callPosblue = new List<Transform>();
    /// <summary>
    /// Copy of the level's timed spawns, consumed from the front at most one entry per frame, so
    /// entries fire in list order.
    /// </summary>
    private List<timemonsterStruct> timemonsterlist;
    private Castle castlered;
    private Castle castleblue;
    private SpriteRenderer backSprite;
    private SpriteRenderer broke1;
    private SpriteRenderer broke2;
    /// <summary>
    /// The team phase comes first and then the battle phase; GG clears both flags.
    /// </summary>
    public bool teamstart;
    public bool battlestart;
    /// <summary>
    /// Countdown in seconds: 10 during the team phase, then battletime during the battle phase.
    /// </summary>
    private float time;
    /// <summary>
    /// Player mana. Battle-phase regeneration only adds points while it is below 5; mp2 is the AI's
    /// mana and is kept the same way in AILogic.
    /// </summary>
    public int mp;
    public int mp2;
    /// <summary>
    /// Length of the battle phase; LevelLogic takes battletime - time as the seconds elapsed.
    /// </summary>
    private int battletime = 180;
    /// <summary>
    /// Units called so far, split by side and reach: 01/02 are red short/long reach and 03/04 are
    /// blue; team-phase placement staggers by these counts.
    /// </summary>
    private int totalcallcount01;
    private int totalcallcount02;
    private int totalcallcount03;
    private int totalcallcount04;
    /// <summary>
    /// Keeps the switch to the "notime" music to one time per battle.
    /// </summary>
    private bool changenottimemusic;
    public List<Role> rolelist = new List<Role>();
    private Transform transform;
    private MonoComponent mono;
    private static Battle _instance;        //静态单例实例，全局访问点

    public Battle() { }

    /// <summary>
    /// Creates the instance on first use. Init must run before Update or StartBattle, because both
    /// use mono, the castles and the spawn lists.
    /// </summary>
    public static Battle GetInstance()
    {

        if (_instance == null)
        {
            _instance = new Battle(); 
        }
        return _instance;
    }
    /// <summary>
    /// Caches the castles, the broken-castle sprites and the spawn points; posred and posblue each
    /// need at least ten children.
    /// </summary>
    public void Init(Transform t)
    {
        transform = t;
        mono = t.gameObject.AddComponent<MonoComponent>();
        // The MonoComponent forwards its update to Update and also hosts every coroutine this
        // class starts.
        mono.OnUpdate = Update;
        castlered = t.FindChild("castlered").GetComponent<Castle>();
        castleblue = t.FindChild("castleblue").GetComponent<Castle>();
        backSprite = t.FindChild("back").GetComponent<SpriteRenderer>();
        broke1 = castlered.transform.FindChild("broke").GetComponent<SpriteRenderer>();
        broke2 = castleblue.transform.FindChild("broke").GetComponent<SpriteRenderer>(); 
        Transform t1 = t.FindChild("posred");
        Transform t2 = t.FindChild("posblue");
        // Clearing first keeps a repeated Init from piling duplicate spawn points onto the lists.
        callPosred.Clear();
        callPosblue.Clear();

        for (int i = 0; i < 10; i++)
        {
            callPosred.Add(t1.GetChild(i));
        }
        for (int i = 0; i < 10; i++)
        {
            callPosblue.Add(t2.GetChild(i));
        } 
    }
    /// <summary>
    /// Starts at 1 so the first Update sorts at once; the two mana timers start at the 7-second
    /// regeneration period.
    /// </summary>
    float renderercounting = 1;
    float mpcounting = 7;
    float mpcounting2 = 7;
    /// <summary>
    /// Bubble-sorts rolelist by descending y, then gives later (lower) roles higher sortingOrder so
    /// they draw in front; y values 2, -1, 0 end as [2, 0, -1] with skeleton orders 2, 3, 4 and
    /// shadow orders 1, 2, 3.
    /// </summary>
    void SortRole()
    {
        for (int j = 0; j < rolelist.Count; j++)
        {
            for (int i = 0; i < rolelist.Count - 1 - j; i++)
            {
                if (rolelist[i].transform.position.y < rolelist[i + 1].transform.position.y)
                {
                    Role roleTemp = rolelist[i];
                    rolelist[i] = rolelist[i + 1];
                    rolelist[i + 1] = roleTemp; 
                } 
            }
        }
        for (int i = 0; i < rolelist.Count; i++)
        {
           // Each shadow sits one order below its own skeleton, and skeleton orders begin at 2 so
           // the first shadow still gets 1.
           rolelist[i].skeleton.renderer.sortingOrder = i+2;
           if (rolelist[i].shadow)
               rolelist[i].shadow.sortingOrder = i + 1; 
        }
    }
    /// <summary>
    /// Per-frame driver. Draw order is refreshed once a second even during guidance, but guidance
    /// returns before input, clocks and spawning, so the battle is frozen while it runs.
    /// </summary>
    void Update()
    {
        renderercounting += Time.deltaTime;
        if (renderercounting >= 1)
        {
            SortRole();
            renderercounting = 0;
        }
        if (GameManager.GetInstance().guiding)
        {
            return;
        }
        if (teamstart || battlestart)
        {
            // The toggle is ignored while the game is paused at timeScale 0.
            if (Input.GetKeyDown(KeyCode.UpArrow) && Time.timeScale != 0)
            {
                autoFight = !autoFight;
                BattlePanel.GetInstance().RefreshAutoFight(autoFight);
                if (autoFight)
                {
                    SoundManager.PlaySound("sure");
                }
                else
                {
                    SoundManager.PlaySound("cant");
                }
            }
            if (autoFight)
            {
                AutoLogic();
            }
        }
        if (teamstart)
        {
            // Team phase: in AI mode AILogic already runs, so the AI can spend its starting mana
            // before the battle; level mode spawns nothing yet.
            if (time > 0)
            {
                BattlePanel.GetInstance().RefreshCardCD();
                time -= Time.deltaTime;
                BattlePanel.GetInstance().RefreshStartTime(Mathf.CeilToInt(time));
                switch (mode)
                {
                    case BattleMode.LEVEL: break;
                    case BattleMode.AI:
                        AILogic();
                        break;
                }

                // When the countdown runs out, the clock restarts at battletime and the battle
                // phase begins on the next frame.
                if (time <= 0)
                {
                    BattlePanel.GetInstance().RefreshStartTime(0);
                    time = battletime;
                    teamstart = false;
                    battlestart = true;
                }
            }
            // The skill key is refused during the team phase.
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                SoundManager.PlaySound("cant");
            }
        }
        else if (battlestart)
        {
            if (time > 0)
            {
                // The Down arrow offers the skill only when at least one MONSTER role is on the
                // field.
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    bool hasmonster = false;
                    for (int i = 0; i < rolelist.Count; i++)
                    {
                        if (rolelist[i].type == RoleType.MONSTER)
                        {
                            hasmonster = true;
                            break;
                        }
                    }
                    if (hasmonster)
                    {
                        NoticeSkill.GetInstance().Show();
                    }
                    else
                    {
                        SoundManager.PlaySound("cant");
                    }
                }
                time -= Time.deltaTime;
                // Fires once, the first frame that 60 or fewer seconds remain.
                if (time <= 60 && !changenottimemusic)
                {
                    SoundManager.ChangeMusic("notime");
                    changenottimemusic = true;
                }
                BattlePanel.GetInstance().RefreshCardCD();
                BattlePanel.GetInstance().RefreshTime(Mathf.CeilToInt(time));
             
                switch (mode)
                {
                    case BattleMode.LEVEL:
                        LevelLogic();
                        break;
                    case BattleMode.AI:
                        AILogic();
                        break;
                }
                // Battle-phase regeneration adds one point every 7 seconds while mp is below 5; at
                // 5 the timer display gets -100 and mpcounting stops where it was.
                if (mp < 5)
                {
                    mpcounting -= Time.deltaTime;
                    BattlePanel.GetInstance().RefreshMpTime(mpcounting, mp);
                    if (mpcounting <= 0)
                    {
                        mpcounting = 7;
                        mp++;
                        BattlePanel.GetInstance().RefreshMp(mp,true);
                        BattlePanel.GetInstance().RefreshCardState();
                    }
                }
                else
                {
                    BattlePanel.GetInstance().RefreshMpTime(-100, mp);
                }
            }
            else if (battlestart)
            {               
                battlestart = false; 
                BattlePanel.GetInstance().RefreshTime(0);
                //游戏时间到，玩家失败
                GG(RoleType.HERO);
            }
        }
    }
    /// <summary>
    /// Starts the skill coroutine on the MonoComponent, since this class cannot run coroutines
    /// itself.
    /// </summary>
    public void UseSkill()
    {
        mono.StartCoroutine(UseSkillIenum());
    }
    /// <summary>
    /// Makes the red castle god-moded for 3 and spawns the effect under the battle panel, then
    /// after one second hits every MONSTER role. Going from the end keeps earlier indexes valid if
    /// LoseHp removes entries.
    /// </summary>
    IEnumerator UseSkillIenum()
    {
        castlered.GodMode(3);
        GameObject obj = Resources.Load("fx/skill") as GameObject;
        GameObject init = (GameObject)Object.Instantiate(obj);
        init.transform.parent = BattlePanel.GetInstance().transform;
        init.transform.localPosition = Vector2.zero;
        init.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(1);

        for (int i = rolelist.Count - 1; i >= 0; i--)
        {
            if (rolelist[i].type == RoleType.MONSTER)
            {
                if (rolelist[i].info != null && rolelist[i].info.boss)
                {
                    // Bosses lose a third of their max hp, truncated: maxhp 900 loses 300 and
                    // maxhp 1000 loses 333.
                    rolelist[i].LoseHp((int)(rolelist[i].maxhp / 3f), false);
                }
                else
                {
                    rolelist[i].LoseHp(99999, false);
                }
            }
        } 
    }
    /// <summary>
    /// About once a second, while mpcounting is positive, clicks the first card that has info and a
    /// finished cooldown, at most one card per tick.
    /// </summary>
    void AutoLogic()
    {
        autocounting += Time.deltaTime;
        if (autocounting > 1)
        {
            if (mpcounting > 0)
            {
                for (int i = 0; i < BattlePanel.GetInstance().cardlist.Count; i++)
                {
                    if (BattlePanel.GetInstance().cardlist[i].info != null && BattlePanel.GetInstance().cardlist[i].cdcounting <= 0)
                    {
                        BattlePanel.GetInstance().cardlist[i].OnClick();
                        break;
                    }
                }
            }
            autocounting = 0;
        }
    }
    /// <summary>
    /// Runs each frame of the battle phase in level mode. Fixed monsters repeat every duration
    /// seconds. Timed monsters fire once when the elapsed time reaches their mark: at time 150 the
    /// elapsed time is 30, so an entry marked 30 spawns.
    /// </summary>
    void LevelLogic()
    {
        for (int i = 0; i < BattleApplication.currentlevel.fixedmonster.Count; i++)
        {
            fixedtimemonster fixedMonster = BattleApplication.currentlevel.fixedmonster[i];
            fixedMonster.timecounting += Time.deltaTime;
            if (fixedMonster.timecounting >= fixedMonster.duration)
            {
                // Each fixed spawn calls a single monster; the counter restarts at zero, so any
                // time over duration is dropped.
                mono.StartCoroutine(waitInitMonster(fixedMonster.monster, 1));
                fixedMonster.timecounting = 0;
            }
        }
        if (timemonsterlist.Count > 0)
        {
            if (battletime - time >= timemonsterlist[0].time)
            {
                mono.StartCoroutine(waitInitMonster(timemonsterlist[0].monsterid, timemonsterlist[0].count));
                timemonsterlist.RemoveAt(0);
            }
        }
    }

  
    /// <summary>
    /// Mirrors the player's mana regeneration for mp2, ticks every cooldown, and every 3 seconds
    /// tries to call one random team member.
    /// </summary>
    void AILogic()
    {
        if (mp2 < 5)
        {
            mpcounting2 -= Time.deltaTime;
            if (mpcounting2 <= 0)
            {
                mpcounting2 = 7;
                mp2++;
            }
        }



        aicounting += Time.deltaTime;
        for (int j = 0; j < aicdlist.Count; j++)
        {
            aicdlist[j].Update();
        }

        if (mp2 > 0 && aicounting >= 3)
        {
            // Zero entries are removed in place from aiinfo.teamlist itself, so the shared list
            // stays without them afterward.
            List<int> aiteam = BattleApplication.aiinfo.teamlist;
            for (int i = aiteam.Count - 1; i >= 0; i--)
            {
                if (aiteam[i] == 0)
                {
                    aiteam.RemoveAt(i);
                }
            }
            // Random.Range with ints excludes the upper bound, so the index is always within
            // aiteam.
            int index = Random.Range(0, aiteam.Count);
            if (aicdlist[index].CanUse())
            {
                // The cooldown restarts as soon as it is usable, before the mana check, so a pick
                // the AI can't pay for still goes on cooldown.
                aicdlist[index].Reset();
                int heroid = aiteam[index];
                RoleInfo heroinfo = GameManager.GetInstance().GetHeroInfo(heroid);
                if (mp2 >= heroinfo.cost)
                {
                    mp2 = mp2 - heroinfo.cost;
                    mono.StartCoroutine(waitCallAI(heroinfo));
                }
            }
            // Reset whether or not a unit was called, so the AI tries at most once every 3
            // seconds.
            aicounting = 0;
        }
    }
    /// <summary>
    /// Returns the enemies close to the given side's castle: for HERO, monsters at x of -2 or less;
    /// otherwise, heroes at x of 2 or more.
    /// </summary>
    public List<Role> GetCastleRole(RoleType castletype)
    {
        List<Role> list = new List<Role>();
        if (castletype == RoleType.HERO)
        {
            for (int i = 0; i < rolelist.Count; i++)
            {
                if (rolelist[i].type == RoleType.MONSTER)
                {
                    if (rolelist[i].transform.position.x <= -2)
                    {
                        list.Add(rolelist[i]);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < rolelist.Count; i++)
            {
                if (rolelist[i].type == RoleType.HERO)
                {
                    if (rolelist[i].transform.position.x >= 2)
                    {
                        list.Add(rolelist[i]);
                    }
                }
            }
        }
        return list;
    }
    /// <summary>
    /// Returns the nearest opposing role that r may target, or null if there is none. Tower
    /// attackers count within 2 horizontal units. Other roles count when they are in r's lane (y
    /// within 0.7) and ahead of it, where heroes face +x and others face -x. Bosses outside the
    /// lane always count.
    /// </summary>
    public Role GetTargetRole(Role r)
    {
        Role target = null;
        bool left = r.type == RoleType.HERO;
        for (int i = 0; i < rolelist.Count; i++)
        {
            bool canadd = false;
            if (rolelist[i] != null && rolelist[i].type != r.type)
            {
                if (rolelist[i].attackTower)
                {
                    if (Mathf.Abs(rolelist[i].transform.position.x - r.transform.position.x) <= 2)
                    {
                        canadd = true;
                    }
                }
                else if (Mathf.Abs(rolelist[i].transform.position.y - r.transform.position.y) <= 0.7f)
                {
                    if (left)
                    {
                        if (rolelist[i].transform.position.x >= r.transform.position.x)
                        {
                            canadd = true;
                        }

                    }
                    else
                    {
                        if (rolelist[i].transform.position.x <= r.transform.position.x)
                        {
                            canadd = true;
                        }
                    }
                }
                else if(rolelist[i].info != null && rolelist[i].info.boss)
                {
                    canadd = true;
                }
                if (canadd)
                {
                    if (target)
                    {
                        // Distances are compared in 2D, so z plays no part in picking the nearest
                        // target.
                        if (Vector2.Distance(rolelist[i].transform.position, r.transform.position) < Vector2.Distance(target.transform.position, r.transform.position))
                        {
                            target = rolelist[i];
                        }
                    }
                    else
                    {
                        target = rolelist[i];
                    }
                }
            }
        }
        return target;
    }
    /// <summary>
    /// Collects roles of targettype that lie strictly left of pos, within dis horizontally and
    /// within 2 vertically.
    /// </summary>
    public List<Role> GetRangeRole(RoleType targettype, float dis, Vector3 pos)
    {
        List<Role> list = new List<Role>();
        for (int i = 0; i < rolelist.Count; i++)
        {
            if(rolelist[i].type == targettype)
            {
                if (Mathf.Abs(rolelist[i].transform.position.y - pos.y) <= 2)
                {
                    float d = Mathf.Abs(rolelist[i].transform.position.x - pos.x);
                    if (rolelist[i].transform.position.x < pos.x && d <= dis)
                    {
                        list.Add(rolelist[i]);
                    }
                } 
            }
        }
        return list;
    }
    /// <summary>
    /// Collects roles of targettype in a horizontal band on one side of pos, at least dis1 and
    /// under dis2 away, within 1 vertically; with dis1 1, dis2 3, pos.x 0 and left, x must fall in
    /// (-3, -1].
    /// </summary>
    public List<Role> GetLineRangeRole(RoleType targettype, float dis1, float dis2, Vector3 pos, bool left)
    {
        List<Role> list = new List<Role>();
        for (int i = 0; i < rolelist.Count; i++)
        {
            if (rolelist[i].type == targettype)
            {
                if (Mathf.Abs(rolelist[i].transform.position.y - pos.y) <= 1)
                {
                    float d = Mathf.Abs(rolelist[i].transform.position.x-pos.x);
                    if (left)
                    {
                        if (rolelist[i].transform.position.x < pos.x && d >= dis1 && d < dis2)
                        {
                            list.Add(rolelist[i]);
                        }
                    }
                    else
                    {
                        if (rolelist[i].transform.position.x > pos.x && d >= dis1 && d < dis2)
                        {
                            list.Add(rolelist[i]);
                        }
                    }
                } 
            }
        }
        return list;
    }
    /// <summary>
    /// Collects roles of targettype within range of pos by 2D distance; any z difference is
    /// ignored.
    /// </summary>
    public List<Role> GetRoundRangeRole(RoleType targettype, float range, Vector3 pos)
    {
        List<Role> list = new List<Role>();
        for (int i = 0; i < rolelist.Count; i++)
        {
            if (rolelist[i].type == targettype)
            {
                if (Vector2.Distance(rolelist[i].transform.position, pos) <= range)
                {
                    list.Add(rolelist[i]);
                }
            }
        }
        return list;
    }
    /// <summary>
    /// Spawns the AI's units as blue MONSTER roles. It picks positions, shows an effect at each
    /// one, waits 1.1 seconds and then instantiates callnum[star - 1] copies of the hero prefab.
    /// </summary>
    IEnumerator waitCallAI(RoleInfo info)
    {
        List<Vector3> poslist = new List<Vector3>();
        List<int> randpos = new List<int>();
        // In the battle phase, each unit takes a distinct random slot in its reach's row of five;
        // the team phase uses the counters instead.
        if (!teamstart)
        {
            if (info.attdis < 1)
            {
                for (int i = 5; i < 10; i++)
                {
                    randpos.Add(i);
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    randpos.Add(i);
                }
            }
        }
        for (int i = 0; i < info.callnum[BattleApplication.aiinfo.star - 1]; i++)
        {
            if (teamstart)
            {
                if (info.attdis < 1)
                {
                    // Team-phase slots cycle through the row and move by (1, -1) * count / 5 *
                    // 0.2; count 7 gives slot 5 + 2 = 7 moved by (0.28, -0.28).
                    poslist.Add(callPosblue[5 + totalcallcount03 % 5].position + new Vector3(1, -1) * ((float)totalcallcount03 / 5) * 0.2f);
                }
                else
                {
                    poslist.Add(callPosblue[totalcallcount04 % 5].position + new Vector3(1, -1) * ((float)totalcallcount04 / 5) * 0.2f);
                }
            }
            else
            {
                int randindex = Random.Range(0, randpos.Count);
                if (info.attdis < 1)
                {
                    poslist.Add(callPosblue[randpos[randindex]].position);
                }
                else
                {
                    poslist.Add(callPosblue[randpos[randindex]].position);
                }
                randpos.RemoveAt(randindex); 
            }
            if (info.attdis < 1)
            {
                totalcallcount03++;
            }
            else
            {
                totalcallcount04++;
            }

        }
        // The spawn effects play at every chosen position before the 1.1-second wait.
        for (int i = 0; i < info.callnum[BattleApplication.aiinfo.star - 1]; i++)
        {
            Vector3 pos =poslist[i]; 
            poslist.Add(pos);
            GameManager.GetInstance().InitFx("init01", pos);
        }
        yield return new WaitForSeconds(1.1f);
        for (int i = 0; i < info.callnum[BattleApplication.aiinfo.star - 1]; i++)
        {
            // The prefab is chosen by the hero id and the AI's star level; if none loads, that
            // unit is logged and skipped.
            GameObject obj = Resources.Load("role/hero0" + info.id + "-" + BattleApplication.aiinfo.star) as GameObject;
            if (obj)
            {
                GameObject init = (GameObject)Object.Instantiate(obj, poslist[i], new Quaternion());
                Hero hero = init.GetComponent<Hero>();
                hero.info = info;
                hero.InitSelf(RoleType.MONSTER);
            }
            else
            {
                Debug.LogError("出大事了 没人");
            }
        }

        SortRole();
        yield break;
    }
    /// <summary>
    /// Spends mana and starts waitCall, returning true; returns false outside both phases or when
    /// mp is below the cost.
    /// </summary>
    public bool CallHero(RoleInfo info, HeroSave save)
    {
        if (battlestart || teamstart)
        {
            if (mp >= info.cost)
            {
                mp -= info.cost;
                if (teamstart)
                {
                    // During the team phase the bar uses the same formula as startRecoverMp, since
                    // that coroutine's 0.5-second timer is still in charge.
                    BattlePanel.GetInstance().RefreshMpTime((0.5f - mpcounting) / 0.5f * 0.14f + mp * 0.2f);
                }
                else
                {
                    BattlePanel.GetInstance().RefreshMpTime(mpcounting, mp);
                }
                BattlePanel.GetInstance().RefreshMp(mp);
                BattlePanel.GetInstance().RefreshCardState();
                mono.StartCoroutine(waitCall(info, save));
                return true;
            }
            else
            {
                Debug.Log("没蓝了");
                if (!autoFight)
                {
                    SoundManager.PlaySound("cant");
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Spawns the player's units as red HERO roles. It places them like waitCallAI but takes the
    /// star from save, and when there is no current level or the level has id 1 it uses only the
    /// first three slots of each row.
    /// </summary>
    IEnumerator waitCall(RoleInfo info, HeroSave save)
    {
        List<Vector3> poslist = new List<Vector3>();
        List<int> randpos = new List<int>();
        if (!teamstart)
        {
            if (info.attdis < 1)
            {
                if (BattleApplication.currentlevel != null && BattleApplication.currentlevel.id != 1)
                {
                    for (int i = 5; i < 10; i++)
                    {
                        randpos.Add(i);
                    }
                }
                else
                {
                    randpos.Add(5);
                    randpos.Add(6);
                    randpos.Add(7);
                }
            }
            else
            {
                if (BattleApplication.currentlevel != null && BattleApplication.currentlevel.id != 1)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        randpos.Add(i);
                    }
                }
                else
                {
                    randpos.Add(0);
                    randpos.Add(1);
                    randpos.Add(2);
                }
            }
        }
        // callnum is indexed by star - 1, so star 1 reads the first entry.
        for (int i = 0; i < info.callnum[save.star - 1]; i++)
        {
            if (teamstart)
            {
                if (info.attdis < 1)
                {
                    poslist.Add(callPosred[5 + totalcallcount01 % 5].position + new Vector3(1, -1) * ((float)totalcallcount01 / 5) * 0.2f);
                }
                else
                {
                    poslist.Add(callPosred[totalcallcount02 % 5].position + new Vector3(1, -1) * ((float)totalcallcount02 / 5) * 0.2f);
                }
            }
            else
            {
                int randindex = Random.Range(0, randpos.Count);
                if (info.attdis < 1)
                {
                    poslist.Add(callPosred[randpos[randindex]].position);
                }
                else
                {
                    poslist.Add(callPosred[randpos[randindex]].position); 
                }
                randpos.RemoveAt(randindex);
            }
            if (info.attdis < 1)
            {
                totalcallcount01++;
            }
            else
            {
                totalcallcount02++;
            }
        }
        for (int i = 0; i < info.callnum[save.star - 1]; i++)
        {
            Vector3 pos = poslist[i];
            poslist.Add(pos);
            GameManager.GetInstance().InitFx("init01", pos);
        }
        yield return new WaitForSeconds(1.1f);
        // Each copy is a separate prefab instance given the same RoleInfo.
        for (int i = 0; i < info.callnum[save.star - 1]; i++)
        {
            GameObject obj = Resources.Load("role/hero0" + info.id + "-" + save.star) as GameObject;
            if (obj)
            {
                GameObject init = (GameObject)Object.Instantiate(obj, poslist[i], new Quaternion());
                Hero hero = init.GetComponent<Hero>();
                hero.info = info;
                hero.InitSelf(RoleType.HERO);
            }
            else
            {
                Debug.LogError("出大事了 没人");
            }
        }

        SortRole();
        yield break;
    }
    /// <summary>
    /// Spawns one monster at once at pos, with no effect and no delay.
    /// </summary>
    public void InitMonster(int id, Vector3 pos)
    {
        GameObject obj = Resources.Load("role/monster_" + id) as GameObject;
        GameObject init = (GameObject)Object.Instantiate(obj, pos, new Quaternion());
        Monster monster = init.GetComponent<Monster>();
        monster.info = GameManager.GetInstance().GetMonsterInfo(id);
        monster.InitSelf();
    }
    /// <summary>
    /// Spawns count monsters of one id on the blue side after 1.1 seconds, each in a distinct
    /// random slot of its reach's row; with no current level or at level id 1 only one slot is
    /// offered.
    /// </summary>
    IEnumerator waitInitMonster(int id, int count)
    {
        RoleInfo info = GameManager.GetInstance().GetMonsterInfo(id);
        List<Transform> callpos = new List<Transform>();
        if (info.attdis < 1)
        {
            if (BattleApplication.currentlevel != null && BattleApplication.currentlevel.id != 1)
            {
                for (int i = 5; i < callPosblue.Count; i++)
                {
                    callpos.Add(callPosblue[i]);
                }
            }
            else
            {
                callpos.Add(callPosblue[5]);
            }
        }
        else
        {
            if (BattleApplication.currentlevel != null && BattleApplication.currentlevel.id != 1)
            {
                for (int i = 0; i < 5; i++)
                {
                    callpos.Add(callPosblue[i]);
                }
            }
            else
            {
                callpos.Add(callPosblue[0]);
            }
        }
        yield return new WaitForSeconds(1.1f);
        for (int i = 0; i < count; i++)
        { 
            // Removing the chosen slot keeps any two monsters of one call from sharing a position.
            int rand = Random.Range(0, callpos.Count);
            Transform pos = callpos[rand];
            callpos.RemoveAt(rand);
            GameManager.GetInstance().InitFx("init02", pos.position);
            GameObject obj = Resources.Load("role/monster_" + id) as GameObject;
            GameObject init = (GameObject)Object.Instantiate(obj, pos.position, new Quaternion());
            Monster monster = init.GetComponent<Monster>();
            monster.info = GameManager.GetInstance().GetMonsterInfo(id);
            monster.InitSelf();
        }
    }
    /// <summary>
    /// Castle damage counts only in the battle phase; a HERO attacker hits the blue castle and any
    /// other hits the red one.
    /// </summary>
    public void LoseHp(int att, RoleType attr, Vector3 hitpos)
    {
        if (battlestart)
        {
            GameManager.GetInstance().InitFx("att01", hitpos);
            if (attr == RoleType.HERO)
            {
                castleblue.LoseHp(att);
            }
            else
            {
                castlered.LoseHp(att);
            }
        }
    }
    /// <summary>
    /// Starts an AI battle on scene 1 with the flag object shown. It builds one cooldown per AI
    /// team entry, resets all four call counters and both castles, and enters the team phase.
    /// </summary>
    public void StartBattle()
    {
        transform.FindChild("qizi").gameObject.SetActive(true);
        BattlePanel.GetInstance().RefreshTimeOver(false);
        BattlePanel.GetInstance().RefreshRankInfo();
        BattlePanel.GetInstance().RefreshTime(Mathf.CeilToInt(battletime));
        backSprite.sprite = GameManager.GetInstance().GetSprite("UI/scene/1");
        broke1.sprite = GameManager.GetInstance().GetSprite("UI/scene/broken/1");
        broke2.sprite = GameManager.GetInstance().GetSprite("UI/scene/broken/2");
        BattlePanel.GetInstance().RefreshLevelName(string.Empty);

        aicdlist = new List<CDCounting>();
        for (int i = 0; i < BattleApplication.aiinfo.teamlist.Count; i++)
        {
            CDCounting cd = new CDCounting();
            RoleInfo heroinfo = GameManager.GetInstance().GetHeroInfo(BattleApplication.aiinfo.teamlist[i]);
            cd.cd = heroinfo.callcd;
            aicdlist.Add(cd);
        }
        BattlePanel.GetInstance().RefreshAutoFight(autoFight);
        mode = BattleMode.AI;
        castleblue.ResetCastlePic(false);
        totalcallcount01 = totalcallcount02 = totalcallcount03 = totalcallcount04 = 0;
        BattlePanel.GetInstance().RefreshCard();
        BattlePanel.GetInstance().RefreshMpTime(-100, mp);
        // Clearing rolelist here and in the level overload starts each battle with no roles on the
        // list.
        rolelist.Clear();
        time = 10;
        // mp is then set back to 0 by startRecoverMp, which refills it over 2.5 seconds; mp2 keeps
        // its 5.
        mp = mp2 = 5;
        mono.StartCoroutine(startRecoverMp()); 

        BattlePanel.GetInstance().RefreshMp(mp);

        castlered.Reset(GameManager.GetInstance().GetCastleAtt(), GameManager.GetInstance().GetCastleHp(), GameManager.GetInstance().GetCastleDef());
        // The blue castle's three Reset values come from three different castle levels: index 2
        // for att, 0 for def1 and 1 for def2.
        castleblue.Reset(GameManager.GetInstance().GetCastleInfo(BattleApplication.aiinfo.castlelv[2]).att, GameManager.GetInstance().GetCastleInfo(BattleApplication.aiinfo.castlelv[0]).def1, GameManager.GetInstance().GetCastleInfo(BattleApplication.aiinfo.castlelv[1]).def2);

        teamstart = true;
        battlestart = false;
        changenottimemusic = false;
    }
    /// <summary>
    /// Starts a level battle. Levels come 20 to a chapter, and chapters 6 and up reuse the scenes
    /// of chapters 1-5. Id 45 gives chapter 3, scene 3 and name "3-5"; id 40 gives "2-20"; id 130
    /// gives chapter 7 and scene 2.
    /// </summary>
    public void StartBattle(LevelInfo info)
    {
        transform.FindChild("qizi").gameObject.SetActive(false);
        BattlePanel.GetInstance().RefreshTimeOver(false);
        BattlePanel.GetInstance().RefreshRankInfo();
        BattlePanel.GetInstance().RefreshTime(Mathf.CeilToInt(battletime));
        int chapter = (info.id - 1) / 20 + 1;
        int sceneid = chapter <= 5 ? chapter : chapter - 5;
        backSprite.sprite = GameManager.GetInstance().GetSprite("UI/scene/" + sceneid);
        // Each scene owns two broken-castle sprites, 2t-1 and 2t; sceneid 3 uses 5 and 6.
        broke1.sprite = GameManager.GetInstance().GetSprite("UI/scene/broken/" + (1 + (sceneid - 1) * 2)) ;
        broke2.sprite = GameManager.GetInstance().GetSprite("UI/scene/broken/" + sceneid * 2);
        BattlePanel.GetInstance().RefreshLevelName(chapter + "-" + (info.id % 20 == 0 ? 20 : info.id % 20));

        BattlePanel.GetInstance().RefreshAutoFight(autoFight);
        mode = BattleMode.LEVEL;
        // Chapters 1 and 6 pass true to ResetCastlePic, so the two chapters that share scene 1
        // also share that castle setting.
        castleblue.ResetCastlePic(chapter == 1||chapter==6 );
        for (int i = 0; i < info.fixedmonster.Count; i++)
        {
            // Fixed spawn timers are stored on the level data itself, so they must be zeroed for
            // each new run.
            info.fixedmonster[i].timecounting = 0;
        }
        // Only the red counters are reset here, since level mode calls blue units through
        // waitInitMonster, which does not use the blue counters.
        totalcallcount01 = totalcallcount02 = 0;
        timemonsterlist = new List<timemonsterStruct>(info.timemonsterlist);
        GameObject obj = Resources.Load("role/team0" + info.teammonster) as GameObject;
        Object.Instantiate(obj);
        BattlePanel.GetInstance().RefreshCard();
        BattlePanel.GetInstance().RefreshMpTime(-100, mp);
        rolelist.Clear();
        time = 10;
        mp = mp2 = 5;
        mono.StartCoroutine(startRecoverMp()); 

        BattlePanel.GetInstance().RefreshMp(mp);

        castlered.Reset(GameManager.GetInstance().GetCastleAtt(), GameManager.GetInstance().GetCastleHp(), GameManager.GetInstance().GetCastleDef());
        // In level mode the blue castle gets 0 attack, with hp and def taken from the current
        // level.
        castleblue.Reset(0, BattleApplication.currentlevel.hp,BattleApplication.currentlevel.def);

        teamstart = true;
        battlestart = false;
        changenottimemusic = false;
    }
    /// <summary>
    /// Sets mana to zero, waits out any guidance, then adds one point every 0.5 seconds until five
    /// have been added. The bar value is the fraction of the current tick times 0.14 plus mp times
    /// 0.2: mp 2 with 0.25 seconds left gives 0.07 + 0.4 = 0.47.
    /// </summary>
    IEnumerator startRecoverMp()
    {
        mp = 0;
        BattlePanel.GetInstance().RefreshCardState();
        while (GameManager.GetInstance().guiding)
        {
            yield return new WaitForFixedUpdate();
        }
        int addcount = 0;
        mpcounting = 0.5f;
        while (addcount < 5)
        {
            mpcounting -= Time.deltaTime;
            BattlePanel.GetInstance().RefreshMpTime((0.5f - mpcounting) / 0.5f * 0.14f + mp * 0.2f);
            if (mpcounting <= 0)
            {
                mpcounting = 0.5f;
                mp++;
                addcount++;
                BattlePanel.GetInstance().RefreshMp(mp,true);
                BattlePanel.GetInstance().RefreshCardState();
            }
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// Ends the battle with type as the losing side: roles of the other type play Victory, the
    /// losers Surrender, and the result panel is chosen by who lost and by the game mode.
    /// </summary>
    public void GG(RoleType type)
    {
        SoundManager.Stop();

        battlestart = teamstart = false;
        for (int i = rolelist.Count - 1; i >= 0; i--)
        {
            if (rolelist[i].type != type)
            {
                rolelist[i].Victory();
            }
            else
            {
                rolelist[i].Surrender();
            }
        }
        if (type == RoleType.HERO)
        {
            //失败
             mono.StartCoroutine(waitOpenLosePanel());
        }
        else
        {
            if (BattleApplication.gamemode == GameMode.LEVEL)
            {
                mono.StartCoroutine(waitOpenWinPanel());
            }
            else if (BattleApplication.gamemode == GameMode.ROB)
            {
                WinPanelRob.GetInstance().Show();
                WinPanelRob.GetInstance().Refresh(BattleApplication.aiinfo.coin);
            }
            else
            {
                // Modes other than LEVEL and ROB earn a rank star at once, while the win panel
                // waits 3 seconds.
                GameManager.GetInstance().AddRankStar();
                mono.StartCoroutine(waitOpenWinPanelArena());
            }
        }
    }
    /// <summary>
    /// First star condition: the red castle still has at least half of its hp.
    /// </summary>
    public bool GetMission01()
    {
        return castlered.GetHpPercent() >= 0.5f;
    }
    /// <summary>
    /// Second star condition: at least 120 of the 180 seconds remain, rounded up, so 119.2 seconds
    /// left still passes.
    /// </summary>
    public bool GetMission02()
    {
        return Mathf.CeilToInt(time) >= 120;
    }
    /// <summary>
    /// When the clock ran out, the time-over banner shows for one extra second, giving 3 seconds
    /// instead of 2 before the panel opens; the other-mode branch also takes a rank star away.
    /// </summary>
    IEnumerator waitOpenLosePanel()
    {
        SoundManager.PlaySound("lose");
        if (time <= 0)
        {
            BattlePanel.GetInstance().RefreshTimeOver(true);
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(2f);
        BattlePanel.GetInstance().RefreshTimeOver(false);
        if (BattleApplication.gamemode == GameMode.LEVEL)
        {
            LosePanel.GetInstance().Show();
        }
        else if (BattleApplication.gamemode == GameMode.ROB)
        {
            LosePanelRob.GetInstance().Show();
        }
        else
        {
            GameManager.GetInstance().MinusRankStar();
            LosePanelArena.GetInstance().Show();
        }
    }
    /// <summary>
    /// After 2 seconds, shows the win panel and saves 1 star plus one for each condition met, so
    /// meeting both saves 3.
    /// </summary>
    IEnumerator waitOpenWinPanel()
    {
        SoundManager.PlaySound("win");
        yield return new WaitForSeconds(2f);
        WinPanel.GetInstance().Show();
        bool mission1 = GetMission01();
        bool mission2 = GetMission02();
        WinPanel.GetInstance().Refresh(mission1, mission2);
        int starcount = 1;
        if (mission1)
        {
            starcount++;
        }
        if (mission2)
        {
            starcount++;
        }
        GameManager.GetInstance().UpdateLevelSave(BattleApplication.currentlevel.id, starcount);
    }
    IEnumerator waitOpenWinPanelArena()
    {
        SoundManager.PlaySound("win");
        yield return new WaitForSeconds(3f);
        WinPanelArena.GetInstance().Show();
    }
}
/// <summary>
/// Chooses where the blue side's units come from: LEVEL uses the level's fixed and timed spawns, AI
/// uses AILogic.
/// </summary>
public enum BattleMode
{
    LEVEL,
    AI,
}
