/*
 * Loads the game's fixed tables and the player's progress, keeps both in memory, and writes every
 * change to the progress straight back to a SQLite save file. Init runs the setup once.
 * InitLocalDB reads the bundled data.db into an in-memory database and fills localdata.
 * InitSaveData copies the bundled savedata.db template to persistent storage on first run and
 * loads it into savedata. Login then applies the daily reset. After that, each setter changes
 * savedata first, then opens the save file, runs its statement and closes it again, and readers
 * use only the in-memory copy. Lookups are linear scans by id, and level ids encode a chapter of
 * 20 levels as (chapter - 1) * 20 + index.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Not a Unity component. It is reached through GetInstance and held in a static field for the rest
/// of the process.
/// </summary>
public class GameManager
{
	public bool guiding;
	
	// test 全地图解锁
	public bool alllevelopen;
	
	
	public static KeyCode DPAD_CENTER = (KeyCode)10;
	
	
	/// <summary>
	/// Fixed game tables. LoadDBInfo appends every row to these lists, and nothing else in this
	/// class writes to them.
	/// </summary>
	public LocalData localdata = new LocalData();
	/// <summary>
	/// The player's progress, filled by LoadSaveData and kept in step with the save file by the
	/// setters below.
	/// </summary>
	public SaveData savedata = new SaveData();

	/// <summary>
	/// A single connection object is used for both databases. LoadDBInfo closes it after reading
	/// the bundled tables, and every later save operation opens it on saveData and closes it again
	/// before returning.
	/// </summary>
	private SQLiteDB db = new SQLiteDB();
	/// <summary>
	/// Starts as a bare file name. InitSaveData replaces it with the full persistent path, so any
	/// save write must come after InitSaveData.
	/// </summary>
	private string saveData = "savedata.db";
	
	
	/// <summary>
	/// Set only at the very end of Init. An exception part way through leaves it false, so the next
	/// Init call starts over.
	/// </summary>
	private bool isinit;
	
	private static GameManager _instance;
	
	/// <summary>
	/// When non-empty, this replaces Application.persistentDataPath as the root for the live save
	/// copy, both in LiveDatabasePath and when InitSaveData creates the folder. It must be set
	/// before Init.
	/// </summary>
	public static string persistentdatapath = string.Empty; //iospath
	
	
	public GameManager ()
	{
	}

	/// <summary>
	/// Creates the instance on the first call. The tables and the save stay empty until Init has
	/// run on it.
	/// </summary>
	public static GameManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GameManager();
		}
		return _instance;
	}
	
	/// <summary>
	/// The order of steps matters. LoadSaveData sorts pub entries through GetHeroInfo, so localdata
	/// must be loaded first. Login reads the loaded login date, and its AI pick needs both
	/// localdata.ais and the level saves.
	/// </summary>
	public void Init()
	{
		if(isinit)
		{
			return;
		}
		
		// The SDK and payment setup run before the loads. LoadSaveData reads the GSDKpay flags
		// IsInternalNetwork and IsCheckOrder.
		GSDKUnityLib.GSDK.Instance.Initialize (null);
		GSDKpay.GetInstance().Init();
		
		InitLocalDB();
		InitSaveData();
		
		Login();
		
		isinit = true;
	}
	
	
	//登录时检测是否刷新
	private void Login()
	{
		// Refreshes at most once per local calendar day. For example, a saved date from yesterday
		// 23:59 and a login today at 00:01 counts as a new day. A date that can't be parsed, such
		// as on a brand-new save, always triggers the refresh.
		bool refresh = false;
		
		DateTime lastdate;
		if (DateTime.TryParse(savedata.account.logindate, out lastdate))
		{
			if (lastdate.Date != DateTime.Now.Date)
			{
				refresh = true;
			}
		}
		else
		{
			refresh = true;
		}
		
		if (refresh)
		{
			// The new date is written first, so a later login on the same day parses it and skips
			// the reset.
			UpdateLoginDate();
			
			// 重置打劫信息
			SetRobCount(5);
			// Picks a fresh rob target by the player's level progress (see RandAIInfo) and saves
			// its id.
			GetInstance().SetRobAI(GetInstance().GetAIByRob());
		}
	}

	
	/// <summary>
	/// Loads the prefab at the Resources path and takes the sprite from its Image component, so the
	/// prefab must carry an Image.
	/// </summary>
	public Sprite GetSprite(string url)
	{
		return ((GameObject)Resources.Load(url)).GetComponent<Image>().sprite;
	}
	
	/// <summary>
	/// Uses the same split as IsMoneyEnough: price type 1 gets the first sprite, and any other
	/// value gets the second.
	/// </summary>
	public Sprite GetPriceSprite(int pricetype)
	{
		if (pricetype == 1)
		{
			return ((GameObject)Resources.Load("UI/UI_jb")).GetComponent<Image>().sprite;
		}
		else
		{
			return ((GameObject)Resources.Load("UI/UI_zs")).GetComponent<Image>().sprite;
		}
	}
	
	/// <summary>
	/// Spawns the named prefab from the fx Resources folder at pos. The new instance is neither
	/// stored nor returned.
	/// </summary>
	public void InitFx(string name, Vector3 pos)
	{
		GameObject fx = Resources.Load("fx/"+name) as GameObject;
		UnityEngine.Object.Instantiate(fx,pos,new Quaternion());
	}
	
	/// <summary>
	/// Same as the overload above, but also sets the ParticleRenderOder order on the spawned
	/// object, so that prefab must have the component.
	/// </summary>
	public void InitFx(string name, Vector3 pos, int order)
	{
		GameObject fx = Resources.Load("fx/"+name) as GameObject;
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(fx,pos,new Quaternion());
		obj.GetComponent<ParticleRenderOder>().order = order;
	}

	/// <summary>
	/// Checks for an exact, case-sensitive match against the WrongName table. A name that only
	/// contains a listed word still passes, and an empty list accepts every name.
	/// </summary>
	public bool IsNameOK(string s)
	{
		for (int i = 0; i < localdata.wrongnamelist.Count; i++)
		{
			if (localdata.wrongnamelist[i] == s)
			{
				return false;
			}
		}
		return true;
	}
	
	
	
	/// <summary>
	/// Quality 1 draws from A-quality heroes and any other value draws from S-quality heroes. Only
	/// heroes with no save record at all count as not owned. A record at level 0 still counts as
	/// owned here, unlike in GetHeroInfoByQuality.
	/// </summary>
	public RewardInfo GetRewardByBox(int quality)
	{
		RewardInfo info = new RewardInfo();
		info.type = RewardType.Hero;
		if (quality == 1)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < localdata.heros.Count; i++)
			{
				if (localdata.heros[i].quality == Quality.A)
				{
					HeroSave hero = GetHeroSaveInfo(localdata.heros[i].id);
					if (hero == null)
					{
						list.Add(localdata.heros[i].id);
					}
				}
			}
			if (list.Count > 0)
			{
				// For hero rewards, count carries the hero id. GetReward(type, count) passes it to
				// AddHeroSaveById.
				info.count = list[UnityEngine.Random.Range(0,list.Count)];
			}
			else
			{
				info.type = RewardType.Coin;
				// Random.Range with ints excludes the upper bound, so the coins run from 50000 to
				// 59999.
				info.count = UnityEngine.Random.Range(50000,60000);
			}	
		}
		else
		{
			List<int> list = new List<int>();
			for (int i = 0; i < localdata.heros.Count; i++)
			{
				if (localdata.heros[i].quality == Quality.S)
				{
					HeroSave hero = GetHeroSaveInfo(localdata.heros[i].id);
					if (hero == null)
					{
						list.Add(localdata.heros[i].id);
					}
				}
			}
			if (list.Count > 0)
			{
				info.count = list[UnityEngine.Random.Range(0,list.Count)];
			}
			else
			{
				info.type = RewardType.Coin;
				// Likewise, this gives 110000 to 129999 coins when every S hero is owned.
				info.count = UnityEngine.Random.Range(110000,130000);
			}
		}
		return info;
	}
	
	
	/// <summary>
	/// Collects AIs at the player's rank. Above rank 3, each AI exactly one rank higher is also
	/// added on its own 50% roll. For example, at rank 5 with two rank-5 AIs and four rank-6 AIs,
	/// the pool holds the two plus about two of the four. The result is null only when the AI table
	/// is empty.
	/// </summary>
	public AIInfo GetAIByRank()
	{
		List<AIInfo> list = new List<AIInfo>();
		
		for (int i = 0; i < localdata.ais.Count; i++)
		{
			// 普通对手
			if (localdata.ais[i].rank == savedata.account.rank)
			{
				list.Add(localdata.ais[i]);
			}
			
			// 继续升级速度 打比自己高1的概率 为 50% 
			if (savedata.account.rank > 3)
			{
				if (localdata.ais[i].rank == savedata.account.rank + 1)
				{
					if (UnityEngine.Random.Range(0,100) < 50)
					{
						list.Add(localdata.ais[i]);
					}
				}
			}
		}
		
		if (list.Count > 0)
		{
			return list[UnityEngine.Random.Range(0,list.Count)];
		}
		
		// Reached only when the first pass found nothing, so the list is still empty. It falls
		// back to every AI sharing the rank of the first row in the table.
		for (int i = 0; i < localdata.ais.Count; i++)
		{
			if (localdata.ais[i].rank == localdata.ais[0].rank)
			{
				list.Add(localdata.ais[i]);
			}
		}

		if (list.Count > 0)
		{
			return list[UnityEngine.Random.Range(0,list.Count)];
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Ignores the arena rank and bases the pick on level progress, through RandAIInfo.
	/// </summary>
	public int GetAIByRob()
	{
		return RandAIInfo().id;
	}
	
	/// <summary>
	/// Merges the player into the AI table order. The player takes the slot before the first AI
	/// whose rank is lower than the player's, so on a tie the player sorts after the AIs. For
	/// example, with AI ranks 10, 9, 8 and the player at 9, the result is AI10, AI9, the player,
	/// AI8. When the AI table runs out, the player's entry is appended and the loop stops, so the
	/// list can be shorter than ten.
	/// </summary>
	public List<rankuiinfo> GetTop10List()
	{
		int aiindex = 0;
		bool playeradded = false;
		
		List<rankuiinfo> list = new List<rankuiinfo>();
		for (int i = 0; i < 10; i++)
		{
			rankuiinfo info = new rankuiinfo();
			
			info.id = i + 1;
			
			if (aiindex < localdata.ais.Count)
			{
				if (!playeradded && savedata.account.rank > localdata.ais[aiindex].rank)
				{
					playeradded = true;
					info.name = savedata.account.nickname;
					info.rank = savedata.account.rank;
					list.Add(info);
				}
				else
				{
					info.name = localdata.ais[aiindex].name;
					info.rank = localdata.ais[aiindex].rank;
					list.Add(info);
					aiindex ++;
				}
			}
			else
			{
				info.name = savedata.account.nickname;
				info.rank = savedata.account.rank;
				list.Add(info);
				break;
			}
		}
		return list;
	}
	
	
	
	/// <summary>
	/// myrank is the player's 1-based place: one past the index of the first AI with a lower rank,
	/// or ais.Count + 1 when no AI is lower. The list is up to nine AIs above the player, then the
	/// player, then AIs below. The count check comes after each add, so with 50 AIs and myrank 21
	/// you get ids 12 to 20, the player at 21, and AI index 20 as id 22, which makes 11 entries.
	/// With myrank 1 you get the player plus nine AIs below.
	/// </summary>
	public List<rankuiinfo> GetMyRankList()
	{
		List<rankuiinfo> list = new List<rankuiinfo>();
		
		int myrank = localdata.ais.Count + 1;
		

		for (int i = 0; i < localdata.ais.Count; i++)
		{
			if (i < localdata.ais.Count && savedata.account.rank > localdata.ais[i].rank)
			{
				myrank = i + 1;
				break;
			}
		}
		
		// Starts with the AI just above the player, at index myrank - 2, and walks upward to at
		// most nine entries.
		for (int i = myrank - 1 - 1; i >= 0; i--)
		{
			rankuiinfo info = new rankuiinfo();
			info.id = i + 1;
			info.name = localdata.ais[i].name;
			info.rank = localdata.ais[i].rank;
			list.Add(info);
			
			if (list.Count >= 9)
			{
				break;
			}
		}
		// The upward walk collected the nearest entry first, so reversing restores the table order
		// from the top.
		list.Reverse();
		
		
		rankuiinfo myinfo = new rankuiinfo();
		myinfo.id = myrank;
		myinfo.name = savedata.account.nickname;
		myinfo.rank = savedata.account.rank;
		list.Add(myinfo);

		for (int i = myrank - 1; i < localdata.ais.Count; i++)
		{
			rankuiinfo info = new rankuiinfo();
			// AIs below the player move down one place because the player takes slot myrank.
			info.id = i + 2;
			info.name = localdata.ais[i].name;
			info.rank = localdata.ais[i].rank;
			list.Add(info);
			
			if (list.Count >= 10)
			{
				break;
			}
		}
		
		Debug.Log("自己名次" + myrank);
		
		return list;
		
	}
	
	
	public RankInfo GetRankInfo(int id)
	{
		for (int i = 0; i < localdata.ranks.Count; i++)
		{
			if (localdata.ranks[i].id == id)
			{
				return localdata.ranks[i];
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so every index is valid. An empty table
	/// gives an empty tip.
	/// </summary>
	public string randomTip()
	{
		if (localdata.tiplist.Count == 0)
		{
			return string.Empty;
		}
		return localdata.tiplist[UnityEngine.Random.Range(0,localdata.tiplist.Count)];
	}

	/// <summary>
	/// The two halves are drawn independently, so a first part can pair with a second part from any
	/// RandName row.
	/// </summary>
	public string randomName()
	{
		return localdata.name01list[UnityEngine.Random.Range(0,localdata.name01list.Count)] + localdata.name02list[UnityEngine.Random.Range(0,localdata.name02list.Count)];
	}
	
	/// <summary>
	/// The rank band comes from the next level to play, using integer division. A record of 1 gives
	/// (0 / 20 + 1) * 3 = 3, so ranks 0 to 3. A record of 45 gives (2 + 1) * 3 = 9, so ranks 6 to
	/// 9. From a record of 81 on, the product reaches 15 or more, and a record of 101 gives 18,
	/// which is capped at 16 for ranks 13 to 16. At least one AI must fall in the band, or the
	/// final index has nothing to pick.
	/// </summary>
	public AIInfo RandAIInfo()
	{
		int lv = GetLevelRecord();
		int rank = (((lv-1) / 20) + 1) * 3;
		
		if (rank > 16)
		{
			rank = 16;
		}
		
		List<AIInfo> list = new List<AIInfo>();
		
		for(int i = 0; i < localdata.ais.Count; i++)
		{
			if (localdata.ais[i].rank >= rank - 3 && localdata.ais[i].rank <= rank)
			{
				list.Add(localdata.ais[i]);
			}
		}
		
		return list[UnityEngine.Random.Range(0,list.Count)];
	}
	
	
	/// <summary>
	/// AI ids are not read from the table. LoadDBInfo numbers them 1, 2, 3 and so on in row order,
	/// so an id here is a row position.
	/// </summary>
	public AIInfo GetAIInfo(int id)
	{
		for (int i = 0; i < localdata.ais.Count; i++)
		{
			if(localdata.ais[i].id == id)
			{
				return localdata.ais[i];
			}
		}
		return null;
	}

	public RoleInfo GetHeroInfo(int id)
	{
		for (int i = 0; i < localdata.heros.Count; i++)
		{
			if(localdata.heros[i].id == id)
			{
				return localdata.heros[i];
			}
		}
		return null;
	}
	
	public RoleInfo GetMonsterInfo(int id)
	{
		for (int i = 0; i < localdata.monsters.Count; i++)
		{
			if(localdata.monsters[i].id == id)
			{
				return localdata.monsters[i];
			}
		}
		return null;
	}
	
	public LevelInfo GetLevelInfo(int id)
	{
		for (int i = 0; i < localdata.levels.Count; i++)
		{
			if(localdata.levels[i].id == id)
			{
				return localdata.levels[i];
			}
		}
		return null;
	}
	
	public LevelStarReward GetLevelStarReward(int id)
	{
		for (int i = 0; i < localdata.levelstarrewards.Count; i++)
		{
			if (localdata.levelstarrewards[i].id == id)
			{
				return localdata.levelstarrewards[i];
			}
		}
		return null;
	}
	
	public TrainInfo GetTrainInfo(int id)
	{
		for (int i = 0; i < localdata.trains.Count; i++)
		{
			if(localdata.trains[i].id == id)
			{
				return localdata.trains[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Entry k of heroupdateinfos, in table order, is the step from level k + 1 to level k + 2. For
	/// example, nowlv 3 and targetlv 5 sum entries 2 and 3. A target at or below the current level
	/// costs 0.
	/// </summary>
	public int GetTrainPrice(int nowlv, int targetlv)
	{
		int price = 0;
		for (int i = nowlv - 1; i < targetlv - 1; i++)
		{
			price += localdata.heroupdateinfos[i].quickprice;
		}
		return price;
	}
	
	/// <summary>
	/// Star 1 uses the base price and every other star value pays double. For example, quality A
	/// gives 180 at star 1 and 360 otherwise. Any quality other than B, A or S costs 200.
	/// </summary>
	public int GetUpdateStarPrice(Quality quality, int star)
	{
		if (quality == Quality.B)
		{
			if (star == 1)
			{
				return 120;
			}
			else
			{
				return 240;
			}
		}
		else if (quality == Quality.A)
		{
			if (star == 1)
			{
				return 180;
			}
			else
			{
				return 360;
			}
		}
		else if (quality == Quality.S)
		{
			if (star == 1)
			{
				return 240;
			}
			else
			{
				return 480;
			}
		}
		return 200;
	}
	
	

	/// <summary>
	/// Deducts the price when the player can pay it, so a true result means the money is already
	/// spent. Price type 1 uses coins and anything else uses diamonds. When the player is short and
	/// act is true, the shortfall goes to the shop notice. For example, 300 coins against a price
	/// of 500 passes 200. Nothing changes on false.
	/// </summary>
	public bool IsMoneyEnough(int pricetype, int price, bool act)
	{
		if (pricetype == 1)
		{
			if (savedata.account.coin >= price)
			{
				AddCoin(-price);
				return true;
			}
			else
			{
				if (act)
				{
					int addcount = price - savedata.account.coin;
					NoticeUI.GetInstance().Refresh(ShopUI.GetInstance().GetNoticeWord(pricetype,addcount),ShopUI.GetInstance().GetTargetAct(pricetype,addcount),true);
				}
			}
		}
		else
		{
			if ( savedata.account.diamond >= price)
			{
				AddDiamond(-price);
				return true;
			}
			else
			{
				if (act)
				{
					int addcount = price - savedata.account.diamond;
					NoticeUI.GetInstance().Refresh(ShopUI.GetInstance().GetNoticeWord(pricetype,addcount),ShopUI.GetInstance().GetTargetAct(pricetype,addcount),true);
				}
			}
		}
		return false;
	}

	public CoinFacInfo GetCoinFacInfoById(int id)
	{
		for (int i = 0; i < localdata.coinfacs.Count; i++)
		{
			if (localdata.coinfacs[i].id == id)
			{
				return localdata.coinfacs[i];
			}
		}
		return null;
	}
	
	
	public CastleInfo GetCastleInfo(int id)
	{
		for (int i = 0; i < localdata.castleinfos.Count; i++)
		{
			if (localdata.castleinfos[i].id == id)
			{
				return localdata.castleinfos[i];
			}
		}
		return null;
	}



	/// <summary>
	/// Chapter 2 covers level ids 21 to 40, and the method adds the best stars saved for each
	/// cleared level in that range.
	/// </summary>
	public int GetLevelChapterStar(int chapter)
	{
		int firstlevel = (chapter -1 ) * 20 + 1;
		int endlevel = chapter * 20;
		int chapterstar = 0;
		
		for (int i = 0; i < savedata.levelsaves.Count; i++)
		{
			if (savedata.levelsaves[i].id >= firstlevel && savedata.levelsaves[i].id <= endlevel)
			{
				chapterstar += savedata.levelsaves[i].star;
			}
		}
		
		return chapterstar;
	}
	
	
	
	/// <summary>
	/// The castle saves act as three fixed slots by index. Slot 0's level picks def1 as the HP,
	/// slot 1's picks def2, and slot 2's picks att, each from the castle row whose id equals that
	/// level.
	/// </summary>
	public int GetCastleHp()
	{
		return GetCastleInfo(savedata.castlesaves[0].lv).def1;
	}
	
	public int GetCastleDef()
	{
		return GetCastleInfo(savedata.castlesaves[1].lv).def2;
	}
	
	public int GetCastleAtt()
	{
		return GetCastleInfo(savedata.castlesaves[2].lv).att;
	}



	/// <summary>
	/// Uses the same step indexing as GetTrainPrice, but sums each step's time instead of its
	/// price.
	/// </summary>
	public float GetHeroUpdateTime(int lv, int targetlv)
	{
		float time = 0;
		for (int i = lv - 1; i < targetlv - 1; i++)
		{
			time += localdata.heroupdateinfos[i].time;
		}
		return time;
	}
	
	
	/// <summary>
	/// Spends the minute budget on each affordable step in turn, and does not stop at an
	/// unaffordable one. For example, step times 10, 20 and 5 from lv 1 to target 4 with 16
	/// minutes: pay 10 (6 left, lv 2), skip 20, pay 5 (1 left, lv 3), and the method returns 3.
	/// </summary>
	public int GetHeroLvByTime(int lv, int targetlv, float min)
	{
		int reachedlv = lv;
		float leftmin = min;
		for (int i = lv - 1; i < targetlv - 1; i++)
		{
			if (leftmin >= localdata.heroupdateinfos[i].time)
			{
				leftmin -= localdata.heroupdateinfos[i].time;
				reachedlv ++;
			}
		}
		return reachedlv;
	}



	/// <summary>
	/// Only ever raises the stored best. The UPDATE has no WHERE clause, so it writes every Account
	/// row, while the loader reads only the first.
	/// </summary>
	public void RefreshTopRank(int rank)
	{
		if (savedata.account.toprank < rank)
		{
			savedata.account.toprank = rank;
			db.Open(saveData);
			SQLiteQuery q = new SQLiteQuery(db, "UPDATE ACCOUNT SET TopRank=(?)");
			q.Bind(rank);
			q.Step();
			q.Release();
			db.Close();
		}
	}
	
	/// <summary>
	/// Four stars promote the player. A star count of 3 rising to 4 becomes rank + 1 with 0 stars
	/// and may raise the top rank. At the highest rank (ranks.Count) the stars stay at 3. Rank and
	/// stars are saved together as text, for example "7,2", which LoadSaveData splits back apart.
	/// </summary>
	public void AddRankStar()
	{
		savedata.account.rankstar ++;
		if (savedata.account.rankstar >= 4)
		{
			if (savedata.account.rank < localdata.ranks.Count)
			{
				savedata.account.rankstar = 0;
				savedata.account.rank ++;
				RefreshTopRank(savedata.account.rank);
			}
			else
			{
				savedata.account.rankstar = 3;
			}
		}
		string str = savedata.account.rank + "," + savedata.account.rankstar;
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE ACCOUNT SET RANK=(?)");
		query.Bind(str);
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	/// <summary>
	/// Dropping below 0 stars demotes the player to the previous rank with 3 stars. At rank 1 the
	/// stars stay at 0. The top rank is never lowered.
	/// </summary>
	public void MinusRankStar()
	{
		savedata.account.rankstar --;
		if (savedata.account.rankstar < 0)
		{
			if (savedata.account.rank > 1)
			{
				savedata.account.rankstar = 3;
				savedata.account.rank --;
			}
			else
			{
				savedata.account.rankstar = 0;
			}
		}
		string str = savedata.account.rank + "," + savedata.account.rankstar;
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE ACCOUNT SET RANK=(?)");
		query.Bind(str);
		query.Step();
		query.Release();
		db.Close();
	}

	/// <summary>
	/// big is the chapter and small the level within it. For example, big 3 and small 5 gives id
	/// 45.
	/// </summary>
	public LevelSave GetLevelSave(int big, int small)
	{
		for (int i = 0; i < savedata.levelsaves.Count; i++)
		{
			if (savedata.levelsaves[i].id == (big - 1) * 20 + small)
			{
				return savedata.levelsaves[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the highest saved level id plus 1, so gaps below it are ignored. With no saves it
	/// returns 1.
	/// </summary>
	public int GetLevelRecord()
	{
		int maxid = 0;
		for (int i = 0; i < savedata.levelsaves.Count; i++)
		{
			if (savedata.levelsaves[i].id >= maxid)
			{
				maxid = savedata.levelsaves[i].id;
			}
		}
		return maxid + 1;
	}
	
	
	/// <summary>
	/// Keeps only the best result. An equal or lower star count returns without writing, and an id
	/// not yet saved is appended and inserted.
	/// </summary>
	public void UpdateLevelSave(int id, int star)
	{
		for (int i = 0; i < savedata.levelsaves.Count; i++)
		{
			if (savedata.levelsaves[i].id == id)
			{
				if (savedata.levelsaves[i].star < star)
				{
					savedata.levelsaves[i].star = star;
					db.Open(saveData);
					SQLiteQuery query = new SQLiteQuery(db, "UPDATE Level Set Star=(?) WHERE ID=" + id);
					query.Bind(star);
					query.Step();
					query.Release();
					db.Close();
				}
				return;
			}
		}
		
		LevelSave save = new LevelSave();
		save.id = id;
		save.star = star;
		savedata.levelsaves.Add(save);
		db.Open(saveData);
		SQLiteQuery q = new SQLiteQuery(db,"INSERT INTO Level(ID,Star) VALUES(?,?)");
		q.Bind(save.id);
		q.Bind(save.star);
		q.Step();
		q.Release();
		db.Close();
	}
	
	
	/// <summary>
	/// pos is a 1-based slot, and id 0 marks an empty slot. The whole team is rewritten as a comma
	/// list. For example, team 3,0,7 with pos 2 and id 5 is saved as "3,5,7". The slot count comes
	/// from the saved Team string.
	/// </summary>
	public void SetHeroOn(int pos, int id)
	{
		savedata.account.teamlist[pos - 1] = id;

		string str = string.Empty;
		for (int i = 0; i < savedata.account.teamlist.Count; i++)
		{
			str += savedata.account.teamlist[i] + ",";
		}
		str = str.Remove(str.Length - 1);
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Account SET Team=(?)");
		query.Bind(str);
		query.Step();
		query.Release();
		db.Close();	
	}

	/// <summary>
	/// Fills the first empty slot only. When the team is full, the hero stays off the team without
	/// any notice.
	/// </summary>
	public void SetHeroOn(int id)
	{
		for (int i = 0; i < savedata.account.teamlist.Count; i++)
		{
			if (savedata.account.teamlist[i] == 0)
			{
				SetHeroOn(i+1, id);
				break;
			}
		}
	}
	
	/// <summary>
	/// Clears only the first slot holding this id.
	/// </summary>
	public void SetHeroOff(int id)
	{
		for (int i = 0; i < savedata.account.teamlist.Count; i++)
		{
			if (savedata.account.teamlist[i] == id)
			{
				SetHeroOn(i+1, 0);
				break;
			}
		}
	}
	
	/// <summary>
	/// Owned heroes are those with a record at level 1 or above.
	/// </summary>
	public List<HeroSave> GetMyHeroList()
	{
		List<HeroSave> list = new List<HeroSave>();
		
		for (int i = 0; i < savedata.herosaves.Count; i++)
		{
			if (savedata.herosaves[i].lv > 0)
			{
				list.Add(savedata.herosaves[i]);
			}
		}
		
		return list;
	}
	
	
	public int GetTeamCount()
	{
		int count = 0;
		for (int i = 0; i < savedata.account.teamlist.Count; i++)
		{
			if (savedata.account.teamlist[i] != 0)
			{
				count ++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Returns the 1-based slot the hero holds, or 0 when the hero is not on the team.
	/// </summary>
	public int IsOnBattle(int id)
	{
		for (int i = 0; i < savedata.account.teamlist.Count; i++)
		{
			if (savedata.account.teamlist[i] == id)
			{
				return i + 1;
			}
		}
		return 0;
	}
	
	

	
	
	public void UpdateLoginDate()
	{
		// The date is stored in the current culture's default format, and Login parses it back
		// with DateTime.TryParse under the current culture.
		savedata.account.logindate = DateTime.Now.ToString();
		db.Open(saveData);
		SQLiteQuery q = new SQLiteQuery(db,"UPDATE Account SET LoginDate=(?)");
		q.Bind(savedata.account.logindate);
		q.Step();
		q.Release();
		db.Close();
	}
	
	public void SetRobCount(int count)
	{
		savedata.account.robcount = count;
		
		db.Open(saveData);
		SQLiteQuery q = new SQLiteQuery(db,"UPDATE Account SET RobCount="+count);
		q.Step();
		q.Release();
		db.Close();
	}
	
	public void SetRobAI(int id)
	{
		savedata.account.robai = id;
		
		db.Open(saveData);
		SQLiteQuery q = new SQLiteQuery(db,"UPDATE Account SET RobAI="+id);
		q.Step();
		q.Release();
		db.Close();
	}
	
	
	
	/// <summary>
	/// For a Hero reward, count is the hero id, which is how GetRewardByBox fills it. Other reward
	/// types do nothing.
	/// </summary>
	public void GetReward(RewardType type, int count)
	{
		switch (type)
		{
		case RewardType.Coin:
			AddCoin(count);
			break;
		case RewardType.Diamond:
			AddDiamond(count);
			break;
		case RewardType.Hero:
			AddHeroSaveById(count);
			break;
		}
	}
	
	
	public void SetNickName(string s)
	{
		savedata.account.nickname = s;
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db,"UPDATE Account SET NickName=(?)");
		query.Bind(s);
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	
	
	
	/// <summary>
	/// id is a 1-based index into the three-entry lead list built by the loader. For example, lead
	/// 0,0,0 with SetLead(2, 3) saves "0,0,2".
	/// </summary>
	public void SetLead(int lead, int id)
	{
		savedata.account.lead[id - 1] = lead;
		string str = string.Empty;
		for (int i = 0; i < savedata.account.lead.Count; i++)
		{
			str += savedata.account.lead[i] + ",";
		}
		str = str.Remove(str.Length-1);
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Account SET Lead=(?)");
		query.Bind(str);
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	public void UnlockRob()
	{
		savedata.account.unlockrob = 1;
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Account SET UnlockRob=1");
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	/// <summary>
	/// Starts a training run. The start time is stored as text, and the hero and target level are
	/// saved alongside it.
	/// </summary>
	public void SetTrainHero(int id, int targetlv)
	{
		savedata.trainsave.heroid = id;
		savedata.trainsave.traintime = DateTime.Now.ToString();
		savedata.trainsave.targetlv = targetlv;
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Train SET HeroID=(?),TrainTime=(?),TargetLv=(?)");
		query.Bind(id);
		query.Bind(savedata.trainsave.traintime);
		query.Bind(targetlv);
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	/// <summary>
	/// The text "0" marks that no run is in progress. targetlv is left as it was.
	/// </summary>
	public void SetTrainOver()
	{
		savedata.trainsave.heroid = 0;
		savedata.trainsave.traintime = "0";

		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Train SET TrainTime=(?),HeroID=(?)");
		query.Bind(savedata.trainsave.traintime);
		query.Bind(0);
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Needs a Train row whose id equals the current training level. It stores now plus that row's
	/// needtime in minutes as the finish time.
	/// </summary>
	public void SetTrainUpdateTime()
	{
		TrainInfo info = GetTrainInfo(savedata.trainsave.lv);
		savedata.trainsave.updatetime = DateTime.Now.AddMinutes(info.needtime).ToString();
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Train SET UpdateTime=(?)");
		query.Bind(savedata.trainsave.updatetime);
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	
	
	
	public void SetTrainLvUp()
	{
		savedata.trainsave.lv ++;
		db.Open(saveData);
		// The in-memory level and the column both go up by 1, so they stay equal as long as they
		// matched before.
		SQLiteQuery query = new SQLiteQuery(db,"UPDATE Train SET Lv=Lv+1");
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	
	/// <summary>
	/// Sets a new level and clears the run state. The "0" strings mark no run and no pending
	/// upgrade, the same markers SetTrainOver and SetTrainUpdateOver write.
	/// </summary>
	public void ResetTrainLv(int lv)
	{
		savedata.trainsave.lv = lv;
		savedata.trainsave.heroid = 0;
		savedata.trainsave.targetlv = 0;
		savedata.trainsave.traintime = "0";
		savedata.trainsave.updatetime = "0";
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Train SET Lv="+ lv +", UpdateTime=(?),TrainTime=(?),HeroID=0,TargetLv=0");
		query.Bind("0");
		query.Bind("0");
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	public void SetTrainUpdateOver()
	{
		savedata.trainsave.updatetime = "0";
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Train SET UpdateTime=(?)");
		query.Bind(savedata.trainsave.updatetime);
		query.Step();
		query.Release();
		db.Close();
	}
	
	
	
	
	/// <summary>
	/// count may be negative, as IsMoneyEnough passes -price. The new total, not the change, is
	/// written. The account panel refresh needs its instance to exist.
	/// </summary>
	public void AddCoin(int count)
	{
		savedata.account.coin += count;
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db,"UPDATE Account SET Coin=" + savedata.account.coin);
		query.Step();
		query.Release();
		db.Close();
		
		AccountPanel.GetInstance().RefreshMoney();
	}

	public void AddDiamond(int count)
	{
		savedata.account.diamond += count;
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db,"UPDATE Account SET Diamond=" + savedata.account.diamond);
		query.Step();
		query.Release();
		db.Close();
		
		AccountPanel.GetInstance().RefreshMoney();
	}
	
	
	
	
	/// <summary>
	/// Order ids are unique in the list, so a repeat is ignored. The file row always starts at
	/// Count 0, while the in-memory entry keeps info as passed. Exceptions are logged and
	/// swallowed, so one thrown after the Add leaves the entry in memory without a file row.
	/// </summary>
	public void InsertPayStr(paystrInfo info)
	{
		try
		{
			foreach (paystrInfo i in savedata.paystrList)
			{
				if (i.orderid == info.orderid)
				{
					return;
				}
			}
			
			
			savedata.paystrList.Add(info);
			
			
			db.Open(saveData);
			SQLiteQuery query = new SQLiteQuery(db,"INSERT INTO PayStrList(OrderIDStr,PropID,Count)  VALUES(?,?,0)");
			query.Bind(info.orderid);
			query.Bind(info.propid);
			query.Step();
			query.Release();
			db.Close();
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}
	
	/// <summary>
	/// Removes the first match from memory. The file is touched only when the order was found in
	/// memory.
	/// </summary>
	public void DeletePayStr(string order)
	{
		bool find = false;
		for (int i = 0; i < savedata.paystrList.Count; i++)
		{
			if (savedata.paystrList[i].orderid == order)
			{
				savedata.paystrList.RemoveAt(i);
				find = true;
				break;
			}
		}
		if (!find)
		{
			return;
		}
		
		
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db,"DELETE FROM PayStrList WHERE OrderIDStr=(?)");
		query.Bind(order);
		query.Step();
		query.Release();
		db.Close();
	}
	
	/// <summary>
	/// Changes memory only. The send flag is never saved, and LoadSaveData resets it to false. The
	/// entry is rebuilt and put back at the same index, which keeps the list order.
	/// </summary>
	public void UpdatePayStatus(string order, bool send)
	{
		for (int i = 0; i < savedata.paystrList.Count; i++)
		{
			if(savedata.paystrList[i].orderid == order)
			{
				Debug.Log("修改验证订单状态找到");
				paystrInfo info;
				info = new paystrInfo();
				info.orderid = order;
				info.propid = savedata.paystrList[i].propid;
				info.count = savedata.paystrList[i].count;
				info.hasSendMessage = send;
				savedata.paystrList.RemoveAt(i);
				savedata.paystrList.Insert(i, info);
				break;
			}
		}
	}
	
	/// <summary>
	/// Counts attempts for an order. While the new total is 2 or less, it is stored. Above 2, the
	/// file row is deleted and the in-memory entry stays with count 100. For example, count 1 plus
	/// 1 stores 2, and a further 1 makes 3, which deletes the row.
	/// </summary>
	public void UpdatePayStr(string order, int count)
	{
		paystrInfo info;
		info = new paystrInfo();
		foreach (paystrInfo i in savedata.paystrList)
		{
			if (i.orderid == order)
			{
				info = i;
				break;
			}
		}
		if (info.propid == string.Empty)
		{
			return;
		}
		
		if (info.count + count > 2)
		{
			for (int i = 0; i < savedata.paystrList.Count; i++)
			{
				if(savedata.paystrList[i].orderid == info.orderid)
				{
					paystrInfo newinfo;
					newinfo = new paystrInfo();
					newinfo.orderid = info.orderid;
					newinfo.propid = info.propid;
					newinfo.count = 100;
					savedata.paystrList.RemoveAt(i);
					savedata.paystrList.Insert(i, newinfo);
					break;
				}
			}
			
			db.Open(saveData);
			SQLiteQuery query = new SQLiteQuery(db,"DELETE FROM PayStrList WHERE OrderIDStr=(?)");
			query.Bind(info.orderid);
			query.Step();
			query.Release();
			db.Close();
			
		}
		else
		{
			
			for (int i = 0; i < savedata.paystrList.Count; i++)
			{
				if(savedata.paystrList[i].orderid == info.orderid)
				{
					paystrInfo newinfo;
					newinfo = new paystrInfo();
					newinfo.orderid = info.orderid;
					newinfo.propid = info.propid;
					newinfo.count = info.count + count;
					
					
					savedata.paystrList.RemoveAt(i);
					savedata.paystrList.Insert(i, newinfo);
					break;
				}
			}
			
			db.Open(saveData);
			SQLiteQuery query = new SQLiteQuery(db,"UPDATE PayStrList SET Count=(?) WHERE OrderIDStr=(?)");
			query.Bind(info.count + count);
			query.Bind(info.orderid);
			query.Step();
			query.Release();
			db.Close();
		}
	}
	
	
	
	
	public void SetUID(string uid)
	{
		savedata.account.UID = uid;
		db.Open(saveData);
		SQLiteQuery query = new SQLiteQuery(db, "UPDATE Account SET UID=(?)");
		query.Bind(uid);
		query.Step();
		query.Release();
		db.Close();
	}
	
#region "数据库加载"
	/// <summary>
	/// The bundled bytes are opened as an in-memory database, not copied to disk. If the open
	/// throws, the error is logged and LoadDBInfo still runs. If no bytes were read, nothing is
	/// loaded.
	/// </summary>
	public void InitLocalDB()
	{
		string dbfilename = "data.db";
		
		//读取安卓bundle数据库
		byte[] rd = DatabaseData(dbfilename);
		
		
		//实际路径
		string targetpath = LiveDatabasePath(dbfilename);
		
		dbfilename = targetpath;
		
		if(rd != null)
		{
			try
			{
				MemoryStream ms = new MemoryStream();
				ms.Write(rd,0,rd.Length);
				db.OpenStream("stream2",ms);
			}
			catch (Exception exc)
			{
				Debug.Log(exc.Message);
			}
			LoadDBInfo();
		}
	}
#endregion


	/// <summary>
	/// Appends every row of each fixed table to localdata. A second call would duplicate every
	/// entry, which Init's guard prevents. A malformed number in any parsed column throws and stops
	/// the rest of the load.
	/// </summary>
	private void LoadDBInfo()
	{
		SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Hero");
		while (q.Step())
		{
			RoleInfo info = new RoleInfo();
			info.id = q.GetInteger("ID");
			info.quality = (Quality)q.GetInteger("Quality");
			info.name = q.GetString("Name");
			info.hp = q.GetInteger("Hp");
			info.att = q.GetInteger("Att");
			info.def = q.GetInteger("Def");
			info.des = q.GetString("Describe");
			info.pricetype = q.GetInteger("PriceType");
			info.price = q.GetInteger("Price");
			info.cost = q.GetInteger("Cost");
			
			// A hero's CallNum is a comma list such as "1,2", and each value becomes one entry.
			string str = q.GetString("CallNum");
			string[] callnumstr = str.Split(',');
			for (int i = 0; i < callnumstr.Length; i++)
			{
				info.callnum.Add(int.Parse(callnumstr[i]));
			}
			info.callcount = q.GetInteger("CallCount");
			info.callcd = q.GetInteger("CallCD");
			
			info.speed = (float)(q.GetDouble("Speed"));
			info.attcd = (float)q.GetDouble("AttCD");
			info.attdis = (float)q.GetDouble("AttDis");
			info.weapon = q.GetString("Weapon");
			info.hpgrow = (float)q.GetDouble("HpGrow");
			info.attgrow = (float)q.GetDouble("AttGrow");
			info.defgrow = (float)q.GetDouble("DefGrow");
			
			string pstr = q.GetString("Potential");
			string[] pper = pstr.Split(',');
			// With fewer than three values, the three potentials keep their defaults.
			if (pper.Length >= 3)
			{
				info.HpPotential = int.Parse(pper[0]);
				info.AttPotential = int.Parse(pper[1]);
				info.DefPotential = int.Parse(pper[2]);
			}
			
			info.uioffset = q.GetInteger("UiOffset");
			
			localdata.heros.Add(info);
		}
		q.Release();

		q = new SQLiteQuery(db, "SELECT * FROM Monster");
		while (q.Step())
		{
			RoleInfo info = new RoleInfo();
			info.id = q.GetInteger("ID");
			info.quality = (Quality)q.GetInteger("Quality");
			info.name = q.GetString("Name");
			info.hp = q.GetInteger("Hp");
			info.att = q.GetInteger("Att");
			info.def = q.GetInteger("Def");
			info.cost = q.GetInteger("Cost");
			// A monster's CallNum is a single integer, unlike a hero's list.
			info.callnum.Add(q.GetInteger("CallNum"));
			info.callcount = q.GetInteger("CallCount");
			info.callcd = q.GetInteger("CallCD");
			info.speed = (float)q.GetDouble("Speed");
			info.attcd = (float)q.GetDouble("AttCD");
			info.attdis = (float)q.GetDouble("AttDis");
			info.weapon = q.GetString("Weapon");
			string poststr = q.GetString("Pos");
			// "0" means no fixed position. Otherwise "x,y" becomes a Vector3 with z 0, for example
			// "1.5,-2" gives (1.5, -2, 0). float.Parse follows the current culture.
			if (poststr != "0")
			{
				string[] posstr = poststr.Split(',');
				info.pos = new Vector3(float.Parse(posstr[0]),float.Parse(posstr[1]));
			}
			info.boss = q.GetInteger("Boss") == 1;
			
			localdata.monsters.Add(info);
		}
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM Level");
		while (q.Step())
		{
			LevelInfo info = new LevelInfo();
			info.id = q.GetInteger("ID");
			info.name = q.GetString("Name");
			info.des = q.GetString("Des");
			
			// Each comma-separated entry is "time*monsterid*count". For example, "10*3*2,30*4*1"
			// gives two timed spawns.
			string str = q.GetString("TimeMonster");
			string[] tmstr = str.Split(',');
			
			for (int i = 0; i < tmstr.Length; i++)
			{
				string[] instr = tmstr[i].Split('*');
				timemonsterStruct s = new timemonsterStruct();
				s.time = int.Parse(instr[0]);
				s.monsterid = int.Parse(instr[1]);
				s.count = int.Parse(instr[2]);
				info.timemonsterlist.Add(s);
			}
			
			info.teammonster = q.GetInteger("TeamMonster");
			
			string appstr = q.GetString("AppearMonster");
			tmstr = appstr.Split(',');
			for (int i = 0; i < tmstr.Length; i++)
			{
				info.appearmonsterlist.Add(int.Parse(tmstr[i]));
			}
			
			info.hp = q.GetInteger("Hp");
			info.def = q.GetInteger("Def");
			info.monsterlv = (float)q.GetDouble("MonsterLv");
			
			string fixedstr = q.GetString("FixedTimeMonster");
			// "0" means no fixed monsters. Otherwise each entry is "duration*monster".
			if (fixedstr != "0")
			{
				tmstr = fixedstr.Split(',');
				for (int i = 0; i < tmstr.Length; i++)
				{
					fixedtimemonster fixedone = new fixedtimemonster();
					string[] onestr = tmstr[i].Split('*');
					fixedone.duration = int.Parse(onestr[0]);
					fixedone.monster = int.Parse(onestr[1]);
					info.fixedmonster.Add(fixedone);
				}
			}
			
			localdata.levels.Add(info);
		}
		
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM CoinFactory");
		while (q.Step())
		{
			CoinFacInfo info = new CoinFacInfo();
			info.id = q.GetInteger("ID");
			info.coinperhour = q.GetInteger("CoinPerHour");
			info.maxcoin = q.GetInteger("MaxCoin");
			info.price = q.GetInteger("Price");
			info.needtime = q.GetInteger("NeedTime");
			info.quickprice = q.GetInteger("QuickPrice");
			
			localdata.coinfacs.Add(info);
		}

		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM Train");
		while (q.Step())
		{
			TrainInfo info = new TrainInfo();
			info.id = q.GetInteger("ID");
			info.max = q.GetInteger("Max");
			info.pricetype = q.GetInteger("Pricetype");
			info.price = q.GetInteger("Price");
			info.needtime = q.GetInteger("NeedTime");
			info.quickprice = q.GetInteger("QuickPrice");
			
			localdata.trains.Add(info);
		}
		q.Release();
		
		
		q = new SQLiteQuery(db, "SELECT * FROM HeroUpdate");
		while (q.Step())
		{
			HeroUpdateInfo info = new HeroUpdateInfo();
			info.id = q.GetInteger("ID");
			info.time = (float)q.GetDouble("Time");
			info.quickprice = q.GetInteger("QuickPrice");
			
			localdata.heroupdateinfos.Add(info);
		}
		q.Release();
		
		
		q = new SQLiteQuery(db, "SELECT * FROM Castle");
		while (q.Step())
		{
			CastleInfo info = new CastleInfo();
			info.id = q.GetInteger("ID");
			info.def1 = q.GetInteger("Def1");
			info.def2 = q.GetInteger("Def2");
			info.att = q.GetInteger("Att");
			info.price = q.GetInteger("Price");
			info.pricetype = q.GetInteger("PriceType");
			
			localdata.castleinfos.Add(info);
		}
		q.Release();
		
		
		q = new SQLiteQuery(db, "SELECT * FROM AI");
		// AI ids come from row order starting at 1. GetAIInfo, the saved RobAI and RandAIInfo all
		// depend on this numbering.
		int aiindex = 1;
		while (q.Step())
		{
			AIInfo info = new AIInfo();
			info.id = aiindex;
			aiindex++;
			string teamstr = q.GetString("Team");
			string[] teamliststr = teamstr.Split(',');
			for (int i = 0; i < teamliststr.Length; i++)
			{
				info.teamlist.Add(int.Parse(teamliststr[i]));
			}
			info.step = q.GetInteger("Step");
			// Lv, Star and Rank are read as text and parsed, unlike the other integer columns.
			info.lv = int.Parse(q.GetString("Lv"));
			info.star = int.Parse(q.GetString("Star"));
			info.rank = int.Parse(q.GetString("Rank"));
			info.name = q.GetString("Name");
			info.coin = q.GetInteger("Coin");
			info.winper = q.GetInteger("WinPer");
			
			string castlestr = q.GetString("Castle");
			string[] castlelist = castlestr.Split(',');
			for (int i = 0; i < castlelist.Length; i++)
			{
				// Writes by index, so castlelv must already hold at least as many slots as the
				// Castle list has values.
				info.castlelv[i] = int.Parse(castlelist[i]);
			}
			
			localdata.ais.Add(info);
		}
		q.Release();
		
		
		q = new SQLiteQuery(db, "SELECT * FROM LevelStarReward");
		while (q.Step())
		{
			LevelStarReward info = new LevelStarReward();
			info.id = q.GetInteger("ID");
			
			// Each of the three columns is one box's rewards: ";"-separated entries of
			// "type,id,count". For example, "1,0,500;3,12,1" gives (RewardType)1 with id 0 and
			// count 500, and (RewardType)3 with id 12 and count 1. rewardList index 0 to 2 matches
			// boxid - 1 in SetLevelStarRewardSave.
			List<string> str = new List<string>();
			str.Add(q.GetString("Reward1"));
			str.Add(q.GetString("Reward2"));
			str.Add(q.GetString("Reward3"));
			
			for (int i = 0; i < str.Count; i++)
			{
				string[] rwstr = str[i].Split(';');
				List<Reward> list = new List<Reward>();
				for (int j = 0; j < rwstr.Length; j++)
				{
					Reward rw = new Reward();
					string[] rwonestr = rwstr[j].Split(',');
					rw.rewardtype = (RewardType)(int.Parse(rwonestr[0]));
					rw.id = int.Parse(rwonestr[1]);
					rw.count = int.Parse(rwonestr[2]);
					list.Add(rw);
				}
				info.rewardList.Add(list);
			}
			
			
			localdata.levelstarrewards.Add(info);
		}
		q.Release();
		
		
		q = new SQLiteQuery(db, "SELECT * FROM Rank");
		while (q.Step())
		{
			RankInfo info = new RankInfo();
			info.id = q.GetInteger("ID");
			info.name = q.GetString("Name");
			info.pic = q.GetInteger("Pic");
			
			localdata.ranks.Add(info);
		}
		q.Release();

		
		q = new SQLiteQuery(db, "SELECT * FROM RandName");
		while (q.Step())
		{
			// Both halves are read from the same row, so the two name lists always have the same
			// length.
			localdata.name01list.Add(q.GetString("Name01"));
			localdata.name02list.Add(q.GetString("Name02"));
		}
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM Tips");
		while (q.Step())
		{
			localdata.tiplist.Add(q.GetString("Tip"));
			
		}
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM WrongName");
		while(q.Step())
		{
			localdata.wrongnamelist.Add(q.GetString("Name"));
		}
		q.Release();
		
		
		// Ends the in-memory database. From here on, every open of this connection targets the
		// save file.
		db.Close();
	}







#region "进度、存档"

	
	/// <summary>
	/// A missing live file with a readable bundled template means first run. The template is
	/// written to the live path, and the new player then gets hero 1. When the file already exists,
	/// or the template can't be read, oldsave stays true and nothing is granted.
	/// </summary>
	public void InitSaveData()
	{
		byte[] rd = DatabaseData(saveData);
		
		
		//实际路径
		string targetpath = LiveDatabasePath(saveData);
		
		// From here on, every save operation uses the full live path.
		saveData = targetpath;
		
		Debug.Log(targetpath);
		
		Debug.Log("persitendatapath" + persistentdatapath +" unitypersitendatapath" + Application.persistentDataPath);
		
		bool oldsave = true;
		
		if (rd != null && !File.Exists(targetpath))
		{
			oldsave = false;
			
			if (persistentdatapath != string.Empty)
			{
				// persistentdatapath, when set, replaces Unity's persistent data path, matching
				// LiveDatabasePath.
				Directory.CreateDirectory(persistentdatapath + "/hero/");
			}
			else
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/hero/");
			}
			
			//创建文件流
			try
			{
				// FileMode.Create would overwrite a file, but this branch runs only when none
				// exists.
				using (FileStream fs = new FileStream(targetpath ,FileMode.Create ,FileAccess.Write))
				{
					//写入
					fs.Write(rd, 0, rd.Length);
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
			}
		}
		
		db.Open (saveData);
		LoadSaveData();
		
		db.Close();
		
		
		if (!oldsave)
		{
			// Runs after the load has closed the connection, because AddHeroSaveById opens its
			// own. It also puts the hero into the first empty team slot.
			AddHeroSaveById(1);
		}
	}

	
	private void LoadSaveData()
	{
		SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Pub ORDER BY ID");
		while (q.Step())
		{
			PubSave save = new PubSave();
			save.id = q.GetInteger("ID");
			// If the stored text can't be parsed, TryParse leaves refreshTime at
			// DateTime.MinValue.
			DateTime.TryParse(q.GetString("refreshTime"), out save.refreshTime);
			save.buytime = q.GetInteger("BuyTime");
			savedata.pubsaves.Add(save);

			//排序
			for (int i = 0; i < GetInstance().savedata.pubsaves.Count; i++)
			{
				for (int j = 0; j < GetInstance().savedata.pubsaves.Count - 1; j++)
				{
					RoleInfo herofront = GetInstance().GetHeroInfo(GetInstance().savedata.pubsaves[j].id);
					RoleInfo heroend = GetInstance().GetHeroInfo(GetInstance().savedata.pubsaves[j+1].id);
					if (herofront.quality > heroend.quality)
					{
						PubSave temph = GetInstance().savedata.pubsaves[j];
						GetInstance().savedata.pubsaves[j] = GetInstance().savedata.pubsaves[j+1];
						GetInstance().savedata.pubsaves[j+1] = temph;
					}
					
				}
			}
			
		}
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM Hero ORDER BY ID");
		while (q.Step())
		{
			HeroSave save = new HeroSave();
			save.id = q.GetInteger("ID");
			save.lv = q.GetInteger("Lv");
			save.star = q.GetInteger("Star");
			savedata.herosaves.Add(save);
		}
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM CoinFactory");
		// Single-row tables are read with if. With no row, coinfactorysave is left unchanged, and
		// the coin factory methods check it for null.
		if (q.Step())
		{
			CoinFactorySave save = new CoinFactorySave();
			save.coinsavings = q.GetInteger("CoinSavings");
			save.lasttimeonline = q.GetString("LastTimeOnline");
			save.uplvtime = q.GetString("UpLvTime");
			savedata.coinfactorysave = save;
		}
		q.Release();
		
		
		q = new SQLiteQuery(db, "SELECT * FROM Account");
		if (q.Step())
		{
			savedata.account.coin = q.GetInteger("Coin");
			savedata.account.diamond = q.GetInteger("Diamond");
			savedata.account.nickname = q.GetString("NickName");
			savedata.account.logindate = q.GetString("LoginDate");
			string leadstr = q.GetString("Lead");
			
			// Always yields exactly three lead entries. Missing values become 0 and extras are
			// dropped, so "4" becomes 4, 0, 0.
			string[] list = leadstr.Split(',');
			for (int i = 0; i < 3; i++)
			{
				if (i < list.Length)
				{
					savedata.account.lead.Add(int.Parse(list[i]));
				}
				else
				{
					savedata.account.lead.Add(0);
				}
			}
			
			string teamstr = q.GetString("Team");
			list = teamstr.Split(',');
			// The number of team slots is however many values were saved.
			for (int i = 0; i < list.Length; i++)
			{
				savedata.account.teamlist.Add(int.Parse(list[i]));
			}
			
			savedata.account.robcount = q.GetInteger("RobCount");
			savedata.account.robai = q.GetInteger("RobAI");
			
			
			// Parses the "rank,star" text written by AddRankStar and MinusRankStar.
			string rankstr = q.GetString("Rank");
			list = rankstr.Split (',');
			savedata.account.rank = int.Parse(list[0]);
			savedata.account.rankstar = int.Parse(list[1]);
			savedata.account.toprank = q.GetInteger("TopRank");
			savedata.account.unlockrob = q.GetInteger("UnlockRob");
			
			// The UID is loaded only outside the internal network mode.
			if (!GSDKpay.IsInternalNetwork)
			{
				savedata.account.UID = q.GetString("UID");
			}
		}
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM Train");
		if (q.Step())
		{
			savedata.trainsave = new TrainSave();
			savedata.trainsave.lv = q.GetInteger("Lv");
			savedata.trainsave.heroid = q.GetInteger("HeroID");
			savedata.trainsave.traintime = q.GetString("TrainTime");
			savedata.trainsave.updatetime = q.GetString("UpdateTime");
			savedata.trainsave.targetlv = q.GetInteger("TargetLv");
		}
		q.Release();
		
		q = new SQLiteQuery(db, "SELECT * FROM Level");
		while (q.Step())
		{
			LevelSave save = new LevelSave();
			save.id = q.GetInteger("ID");
			save.star = q.GetInteger("Star");
			
			savedata.levelsaves.Add(save);
		}
		q.Release();
		
		
		q = new SQLiteQuery(db, "SELECT * FROM LevelStarReward");
		while (q.Step())
		{
			LevelStarRewardSave save = new LevelStarRewardSave();
			
			save.id = q.GetInteger("ID");
			
			string str = q.GetString("Stat");
			string[] stats = str.Split (',');
			for (int i = 0; i < stats.Length; i++)
			{
				save.stat.Add(int.Parse(stats[i]));
			}
			
			savedata.levelstarwardsaves.Add(save);
		}
		q.Release();
		

		
		// Rows are appended in query order with no ORDER BY. GetCastleHp, GetCastleDef and
		// GetCastleAtt read indices 0 to 2, and upToLvCastle writes index id - 1.
		q = new SQLiteQuery(db, "SELECT * FROM Castle");
		while (q.Step())
		{
			CastleSave save = new CastleSave();
			save.id = q.GetInteger("ID");
			save.lv = q.GetInteger("Lv");
			savedata.castlesaves.Add(save);
		}

		
		
		// 读取订单列表
		if (GSDKpay.IsCheckOrder && !GSDKpay.IsInternalNetwork)
		{
			// The Castle query is released here when the pay branch reuses the variable. Otherwise
			// the final Release frees it.
			q.Release();
			q = new SQLiteQuery(db, "SELECT * FROM PayStrList");
			while (q.Step())
			{
				paystrInfo save;
				save = new paystrInfo();
				save.count = q.GetInteger("Count");
				save.orderid = q.GetString("OrderIDStr");
				save.propid = q.GetString("PropID");
				// Every loaded order starts unsent, because UpdatePayStatus never saves this flag.
				save.hasSendMessage = false;
				savedata.paystrList.Add(save);
			}
		}
		
		
		q.Release();
		
		
		
	}



	/// <summary>
	/// Returns the stored list itself, so changing it changes savedata.
	/// </summary>
	public List<int> GetLevelStarRewardSave(int id)
	{
		for (int i = 0; i < savedata.levelstarwardsaves.Count; i++)
		{
			if (savedata.levelstarwardsaves[i].id == id)
			{
				return savedata.levelstarwardsaves[i].stat;
			}
		}
		return null;
	}

	/// <summary>
	/// boxid is 1 to 3. A new record gets three entries with a 1 at the claimed box, so boxid 2
	/// gives "0,1,0". An existing record has that index set to 1. The file row is then updated if
	/// it exists, or inserted if not.
	/// </summary>
	public void SetLevelStarRewardSave(int id, int boxid)
	{
		List<int> list = GetLevelStarRewardSave(id);
		List<int> newlist = new List<int>();
		if (list == null)
		{
			LevelStarRewardSave s = new LevelStarRewardSave();
			s.id = id;
			for (int i = 0; i < 3; i++)
			{
				if (i + 1 == boxid)
				{
					newlist.Add(1);
				}
				else
				{
					newlist.Add(0);
				}
			}
			s.stat = newlist;
			savedata.levelstarwardsaves.Add(s);
			
		}
		else
		{
			for (int i = 0; i < savedata.levelstarwardsaves.Count; i++)
			{
				if (savedata.levelstarwardsaves[i].id == id)
				{
					savedata.levelstarwardsaves[i].stat[boxid - 1] = 1;
					newlist = savedata.levelstarwardsaves[i].stat;
					break;
				}
			}
		}
		string str = string.Empty;
		for (int i = 0; i < newlist.Count; i++)
		{
			str += newlist[i] + ",";
		}
		str = str.Remove(str.Length-1);
		db.Open(saveData);
		
		SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM LevelStarReward WHERE ID=" + id);
		if (q.Step())
		{
			q.Release();
			q = new SQLiteQuery(db, "UPDATE LevelStarReward Set Stat=(?) WHERE ID=" + id);
			q.Bind(str);
			q.Step();
		}
		else
		{
			q.Release();
			q = new SQLiteQuery(db, "INSERT INTO LevelStarReward(ID,Stat)VALUES(?,?)");
			q.Bind(id);
			q.Bind(str);
			q.Step();
		}
		q.Release();
		
		db.Close();
	}
	
	/// <summary>
	/// Pays out the stored coins, shows the notice, then zeroes the savings. The file is updated,
	/// and LastTimeOnline reset to now, only when a CoinFactory row exists.
	/// </summary>
	public void HarvestCoinFactorySave()
	{
		CoinFactorySave save = savedata.coinfactorysave;
		if (save != null && save.coinsavings > 0)
		{
			Debug.Log("收取炼金存储 coinsavings:" + save.coinsavings);
			NoticeUI.GetInstance().Refresh("收取金币成功!",RewardType.Coin,save.coinsavings);
			AddCoin(save.coinsavings);
			save.coinsavings = 0;
			
			db.Open(saveData);
			SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM CoinFactory");
			if (q.Step())
			{
				q.Release();
				q = new SQLiteQuery(db, "UPDATE CoinFactory Set CoinSavings=(?),LastTimeOnline=(?)");
				q.Bind(save.coinsavings);
				// The assignment inside the argument updates the in-memory time and the bound
				// value in one step.
				q.Bind(save.lasttimeonline = DateTime.Now.ToString());
				q.Step();
			}
			q.Release();
			db.Close();
		}
	}

	/// <summary>
	/// The cap comes from the CoinFactory table row whose id equals the player's top rank, and that
	/// row must exist. For example, maxcoin 5000, savings 4800 and count 500 give 5000. Memory
	/// always changes, but the file only when its row exists.
	/// </summary>
	public void AddCoinFactorySave(int count)
	{
		CoinFactorySave save = savedata.coinfactorysave;
		if (count > 0 && save != null)
		{
			CoinFacInfo info = GetCoinFacInfoById(savedata.account.toprank);
			save.coinsavings += count;
			if (save.coinsavings > info.maxcoin)
			{
				save.coinsavings = info.maxcoin;
			}
			
			db.Open(saveData);
			SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM CoinFactory");
			if (q.Step())
			{
				Debug.Log("AddCoinFactorySave 更新:" + DateTime.Now + " coinsavings:" + save.coinsavings);
				q.Release();
				q = new SQLiteQuery(db, "UPDATE CoinFactory Set CoinSavings=(?),LastTimeOnline=(?)");
				q.Bind(save.coinsavings);
				q.Bind(save.lasttimeonline = DateTime.Now.ToString());
				q.Step();
			}
			q.Release();
			db.Close();
		}
		
	}
	
	
	
	/// <summary>
	/// save 到 savedata 中的 save
	/// </summary>
	/// <param name="facsave">Facsave.</param>
	public void UpdateCoinFactorySave(CoinFactorySave facsave)
	{
		// Replaces the held object, then updates the single row or creates it with a fixed ID of
		// 1.
		savedata.coinfactorysave = facsave;
		db.Open(saveData);
		SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM CoinFactory");
		if (!q.Step())
		{
			q.Release();

			// 如果不是没存过 那为什么还来创建 为了保险
			q = new SQLiteQuery(db, "DELETE FROM CoinFactory");
			q.Step();
			q.Release();
			//创建
			q = new SQLiteQuery(db, "INSERT INTO CoinFactory(ID,CoinSavings,LastTimeOnline,UpLvTime)VALUES(1,?,?,?)");
			q.Bind(facsave.coinsavings);
			q.Bind(facsave.lasttimeonline);
			q.Bind(facsave.uplvtime);
			q.Step();
		}
		else
		{
			q.Release();
			q = new SQLiteQuery(db, "UPDATE CoinFactory Set CoinSavings=(?),LastTimeOnline=(?),UpLvTime=(?)");
			q.Bind(facsave.coinsavings);
			q.Bind(facsave.lasttimeonline);
			q.Bind(facsave.uplvtime);
			q.Step();
		}
		
		q.Release();
		
		db.Close();
	}
	
	
	public PubSave GetPubSaveByID(int id)
	{
		foreach (PubSave s in savedata.pubsaves)
		{
			if (s.id == id)
			{
				return s;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// With clear, the table is emptied and savelist replaces the in-memory list. Without clear,
	/// each entry replaces one with the same id or is added. Either way each entry is then upserted
	/// by id. A null savelist means a copy of the current list, as the loop below may replace its
	/// entries.
	/// </summary>
	public void SaveDataPubSaves(List<PubSave> savelist, bool clear)
	{
		
		db.Open(saveData);
		if (savelist == null)
		{
			savelist = new List<PubSave>(savedata.pubsaves);
		}
		if (clear)
		{
			SQLiteQuery c = new SQLiteQuery(db,"DELETE FROM Pub");
			c.Step();
			c.Release();
			
			// The list passed in becomes savedata.pubsaves itself, so the caller and savedata
			// share one list afterward.
			savedata.pubsaves = savelist;
		}
		
		
		foreach (PubSave s in savelist)
		{
			if (!clear)
			{
				// New ids are appended at the end, so the quality order set at load is not kept
				// for them.
				if (GetPubSaveByID(s.id) == null)
				{
					savedata.pubsaves.Add(s);
				}
				else
				{
					for (int i = 0; i < savedata.pubsaves.Count; i++)
					{
						if (savedata.pubsaves[i].id == s.id)
						{
							savedata.pubsaves[i] = s;
						}
					}	
				}
			}
			
			
			// Upserts by id: an INSERT when no row exists, otherwise an UPDATE of the time and buy
			// count.
			SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Pub WHERE ID=" + s.id);
			if (!q.Step())
			{
				q.Release();
				q = new SQLiteQuery(db, "INSERT INTO Pub(ID,refreshTime,BuyTime)VALUES(?,?,?)");
				q.Bind(s.id);
				q.Bind(s.refreshTime.ToString());
				q.Bind(s.buytime);
				q.Step();
			}
			else
			{
				q.Release();
				q = new SQLiteQuery(db, "UPDATE Pub Set refreshTime=(?),BuyTime=(?) WHERE ID=" + s.id);
				q.Bind(s.refreshTime.ToString());
				q.Bind(s.buytime);
				q.Step();
			}
			q.Release();
		}
		
		
		db.Close();
	}
	
	
	
	/// <summary>
	/// Any record counts as found, including one at level 0.
	/// </summary>
	public HeroSave GetHeroSaveInfo(int id)
	{
		foreach (HeroSave s in savedata.herosaves)
		{
			if (id == s.id)
			{
				return s;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A hero of this quality counts as not owned when it has no record or its record is at level
	/// 0.
	/// </summary>
	public List<RoleInfo> GetHeroInfoByQuality(Quality qua)
	{
		List<RoleInfo> list = new List<RoleInfo>();
		
		for (int i = 0; i < localdata.heros.Count; i++)
		{
			if (localdata.heros[i].quality == qua)
			{
				if (GetHeroSaveInfo(localdata.heros[i].id) == null || GetHeroSaveInfo(localdata.heros[i].id).lv == 0)
				{
					list.Add(localdata.heros[i]);
				}
			}
		}
		
		return list;
	}
	
	/// <summary>
	/// Each pub entry can be bought once. A buy count above 0 logs an error and stops. Otherwise
	/// the count is raised, only this entry is saved through SaveDataPubSaves, and the hero is
	/// granted. An id not in the pub list does nothing.
	/// </summary>
	public void BuyPubSaveById(int id)
	{
		for (int i = 0; i < savedata.pubsaves.Count; i++)
		{
			if (savedata.pubsaves[i].id == id)
			{
				if (savedata.pubsaves[i].buytime > 0)
				{
					Debug.LogError("已经买过了 !" +id);
					return;
				}
				
				savedata.pubsaves[i].buytime ++;
				
				List<PubSave> list = new List<PubSave>();
				list.Add(savedata.pubsaves[i]);
				SaveDataPubSaves(list, false);
				
				AddHeroSaveById(id);
				
				return;
			}
		}
	}
	
	/// <summary>
	/// Does nothing when the hero already has a record or is not in the hero table. A new hero
	/// starts at level 1 and star 1, and the file row is inserted only if missing.
	/// </summary>
	public void AddHeroSaveById(int id)
	{
		if (GetHeroSaveInfo(id) == null)
		{
			RoleInfo info = GetHeroInfo(id);
			if (info != null)
			{
				HeroSave save = new HeroSave();
				save.id = info.id;
				save.lv = 1;
				save.star = 1;
				savedata.herosaves.Add(save);
				
				db.Open(saveData);
				SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + save.id);
				if (!q.Step())
				{
					q.Release();
					q = new SQLiteQuery(db, "INSERT INTO Hero(ID,Lv,Star)VALUES(?,?,?)");
					q.Bind(save.id);
					q.Bind(save.lv);
					q.Bind(save.star);
					q.Step();
				}
				q.Release();
				
				// The connection is closed first because SetHeroOn opens it again itself.
				db.Close();

				SetHeroOn(id);
			}
		}
	}
	
	public void DeleteHeroSaveById(int id)
	{
		// The hero leaves the team before its record goes. The file delete runs even when no
		// record was in memory.
		SetHeroOff(id);
		for (int i = 0; i < savedata.herosaves.Count; i++)
		{
			if (savedata.herosaves[i].id == id)
			{
				savedata.herosaves.RemoveAt(i);
				break;
			}
		}
		
		db.Open(saveData);
		SQLiteQuery q = new SQLiteQuery(db, "DELETE FROM Hero WHERE ID=" + id);
		q.Step();
		q.Release();
		
		
		
		db.Close();
	}
	
	/// <summary>
	/// Adds uplv to the current level. UpToLvHeroSave below sets an absolute level instead. Memory
	/// changes even when the file has no row for the hero.
	/// </summary>
	public void UpAddLvHeroSave(int id, int uplv)
	{
		HeroSave save = GetHeroSaveInfo(id);
		if (save != null)
		{
			save.lv += uplv;
			
			db.Open(saveData);
			SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + save.id);
			if (q.Step())
			{
				q.Release();
				q = new SQLiteQuery(db, "UPDATE Hero Set Lv=(?) WHERE ID=" + save.id);
				q.Bind(save.lv);
				q.Step();
			}
			q.Release();
			
			db.Close();
		}
		else
		{
			Debug.LogError("升级等级出错 未获得该英雄:" + id);
		}
	}
	
	public void UpToLvHeroSave(int id, int lv)
	{
		HeroSave save = GetHeroSaveInfo(id);
		if (save != null)
		{
			save.lv = lv;
			
			db.Open(saveData);
			SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + save.id);
			if (q.Step())
			{
				q.Release();
				q = new SQLiteQuery(db, "UPDATE Hero Set Lv=(?) WHERE ID=" + save.id);
				q.Bind(save.lv);
				q.Step();
			}
			q.Release();
			
			db.Close();
		}
		else
		{
			Debug.LogError("升级等级出错 未获得该英雄:" + id);
		}
	}
	
	/// <summary>
	/// Adds upstar to the current star count. UpToStarHeroSave sets an absolute value instead.
	/// </summary>
	public void UpAddStarHeroSave(int id, int upstar)
	{
		HeroSave save = GetHeroSaveInfo(id);
		if (save != null)
		{
			save.star += upstar;
			
			db.Open(saveData);
			SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + save.id);
			if (q.Step())
			{
				q.Release();
				q = new SQLiteQuery(db, "UPDATE Hero Set Star=(?) WHERE ID=" + save.id);
				q.Bind(save.star);
				q.Step();
			}
			q.Release();
			
			db.Close();
		}
		else
		{
			Debug.LogError("升级星级出错 未获得该英雄:" + id);
		}
	}
	
	public void UpToStarHeroSave(int id, int star)
	{
		HeroSave save = GetHeroSaveInfo(id);
		if (save != null)
		{
			save.star = star;
			
			db.Open(saveData);
			SQLiteQuery q = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + save.id);
			if (q.Step())
			{
				q.Release();
				q = new SQLiteQuery(db, "UPDATE Hero Set Star=(?) WHERE ID=" + save.id);
				q.Bind(save.star);
				q.Step();
			}
			q.Release();
			
			db.Close();
		}
		else
		{
			Debug.LogError("升级星级出错 未获得该英雄:" + id);
		}
	}
	
	/// <summary>
	/// id is a 1-based castle slot and lv must be an existing castle table id. For example, id 2
	/// with lv 5 sets slot 1, so GetCastleDef then returns def2 of castle row 5. A missing row or
	/// an out-of-range slot returns without a change.
	/// </summary>
	public void upToLvCastle(int id,int lv)
	{
		CastleInfo info = GetCastleInfo(lv);
		if (info == null || savedata.castlesaves.Count < id)
		{
			return;
		}
		
		savedata.castlesaves[id - 1].lv = lv;
		db.Open(saveData);
		SQLiteQuery q = new SQLiteQuery(db, "UPDATE Castle Set Lv=(?) WHERE ID=" + id);
		q.Bind(lv);
		q.Step();
		q.Release();
		
		db.Close();
		
	}
#endregion


	public void GetReward(List<Reward> rewardlist)
	{
		for (int i = 0; i < rewardlist.Count; i++)
		{
			if (rewardlist[i].rewardtype == RewardType.Coin)
			{
				AddCoin(rewardlist[i].count);
			}
			else if (rewardlist[i].rewardtype == RewardType.Diamond)
			{
				AddDiamond(rewardlist[i].count);
			}
			else if (rewardlist[i].rewardtype == RewardType.Hero)
			{
				// Hero entries use the reward's id, not its count. An id of 0 or less is skipped,
				// and owned heroes are not granted again.
				if (rewardlist[i].id > 0)
				{
					if (GetHeroSaveInfo(rewardlist[i].id) == null)
					{
						AddHeroSaveById(rewardlist[i].id);
					}
					
				}
			}
		}
	}
	
	
	
	/**
	 * 获取安卓压缩包中的数据库文件
	 */
	private byte[] DatabaseData(String filename) {
		// Reads through WWW because streaming assets can't be read as a plain file on every
		// platform. The loop blocks until the download finishes, and callers treat a null result
		// as no bundled file.
		String dbpath = BundleDataPath(filename);
		WWW www = new WWW(dbpath);
		while (!www.isDone) { }
		
		return www.bytes;
	}
	
	public string BundleDataPath(String filename){
		
		return Path.Combine(Application.streamingAssetsPath , filename);
	}
	
	/// <summary>
	/// The live copy sits in a "hero" folder under persistentdatapath when it is set, otherwise
	/// under Unity's persistent data path.
	/// </summary>
	public string LiveDatabasePath(string filename)
	{
		if (persistentdatapath != string.Empty)
		{
			return persistentdatapath +"/hero/"+ filename;
		}
		
		return Application.persistentDataPath +"/hero/"+ filename;
	}

}
