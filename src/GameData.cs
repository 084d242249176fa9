/*
 * Plain data classes for the game's static tables. LocalData gathers lists of unit, level,
 * factory, training, castle, AI and rank records, plus string lists of tips and name parts, and
 * the other classes are the rows stored in those lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every list is created empty rather than null, so code can iterate or add to it before any data
/// is loaded.
/// </summary>
public class LocalData
{
    public List<RoleInfo> heros = new List<RoleInfo>();
    public List<RoleInfo> monsters = new List<RoleInfo>();
    public List<LevelInfo> levels = new List<LevelInfo>();
    public List<CoinFacInfo> coinfacs = new List<CoinFacInfo>();
    public List<TrainInfo> trains = new List<TrainInfo>();
    public List<HeroUpdateInfo> heroupdateinfos = new List<HeroUpdateInfo>();
    public List<CastleInfo> castleinfos = new List<CastleInfo>();
    public List<AIInfo> ais = new List<AIInfo>();
    public List<LevelStarReward> levelstarrewards = new List<LevelStarReward>();
    public List<RankInfo> ranks = new List<RankInfo>();

    public List<string> tiplist = new List<string>();
    public List<string> name01list = new List<string>();
    public List<string> name02list = new List<string>();
    public List<string> wrongnamelist = new List<string>();

}

public class RankInfo
{    
    public int id;
    public string name;
    public int pic;
}

public class AIInfo
{
    public int id;
    public int idshow;
    public int step;
    public int lv;
    public int star;
    public int rank;
    public string name;

    public int coin;
    public int winper;

    public List<int> teamlist = new List<int>();

    /// <summary>
    /// Defaults to three entries, each at level 1, when a row does not set them.
    /// </summary>
    public int[] castlelv = { 1, 1, 1 };
}

public class HeroUpdateInfo
{
    public int id;
    public float time;
    public int quickprice;
}

public class TrainInfo
{
    public int id;
    public int max;
    public int pricetype;
    public int price;
    public int needtime;
    public int quickprice;
}

public class CastleInfo
{
    public int id;
    public int def1;
    public int def2;
    public int att;
    public int pricetype;
    public int price;
}

public class CoinFacInfo
{
    public int id;
    public int coinperhour;
    public int maxcoin;
    public int price;
    public int needtime;
    public int quickprice;
}

//兵种静态数据结构
public class RoleInfo
{
    public int id;
    public Quality quality;
    public string name;
    public int hp;
    public string des;
    public int att;
    public int def;
    public int pricetype;
    public int price;
    public int cost;
    public int callcount;
    public int callcd;
    public float speed;
    public float attcd;

    public List<int> callnum = new List<int>();

    /// <summary>
    /// Defaults to 10 when a row does not set it.
    /// </summary>
    public float uioffset = 10;

    public float attdis;
    public string weapon;

    public float attgrow, defgrow, hpgrow;

    public int HpPotential, AttPotential, DefPotential;

    public Vector3 pos;

    public bool boss;
}

public class LevelInfo
{
    public int id;
    public string name;
    public string des;

    public int teammonster, hp, def;
    public float monsterlv;

    public List<timemonsterStruct> timemonsterlist = new List<timemonsterStruct>();
    public List<int> appearmonsterlist = new List<int>();

    public List<fixedtimemonster> fixedmonster = new List<fixedtimemonster>();
}

public class fixedtimemonster
{
    public float timecounting;
    public int duration;
    public int monster;
}

public class LevelStarReward
{
    public int id;
    /// <summary>
    /// Nested: each inner list is one group of Reward items, and the outer list holds the groups.
    /// </summary>
    public List<List<Reward>> rewardList = new List<List<Reward>>();
}

public class RewardInfo
{
    public RewardType type;
    public int count;
}
