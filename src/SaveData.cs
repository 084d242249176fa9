/*
 * Player save records: SaveData bundles the account with per-feature progress, with its list
 * fields created empty while trainsave and coinfactorysave stay null until assigned.
 */
using System;
using System.Collections.Generic;

public class SaveData
{
    public Account account = new Account();
    public List<HeroSave> herosaves = new List<HeroSave>();
    public List<PubSave> pubsaves = new List<PubSave>();
    public List<LevelSave> levelsaves = new List<LevelSave>();
    public TrainSave trainsave;
    public CoinFactorySave coinfactorysave;
    public List<CastleSave> castlesaves = new List<CastleSave>();
    public List<LevelStarRewardSave> levelstarwardsaves = new List<LevelStarRewardSave>();
    public List<paystrInfo> paystrList = new List<paystrInfo>();
}

public class Account
{
    public int coin;
    public int diamond;

    public string logindate;
    /// <summary>
    /// GameApplication treats the value "0" as an account that has not been named yet.
    /// </summary>
    public string nickname;
    public int robcount;
    public int robai;
    public int rank;
    public int rankstar;
    public int toprank;
    /// <summary>
    /// GameApplication reads lead[0] as tutorial progress, so the list needs at least one entry
    /// before that scene starts.
    /// </summary>
    public List<int> lead = new List<int>();
    public List<int> teamlist = new List<int>();

    /// <summary>
    /// 0 means robbery is still locked; GameApplication unlocks it once the level record exceeds
    /// 10.
    /// </summary>
    public int unlockrob;

    public string UID;
}
public class PubSave
{
    public int id;
    public DateTime refreshTime;
    public int buytime;
}

//兵种数据结构
public class HeroSave
{
    public int id;
    public int lv;
    public int star;
}

public class LevelSave
{
    public int id;
    public int star;
}

public class TrainSave
{
    public int lv;
    public int heroid;
    public string updatetime;
    public string traintime;
    public int targetlv;
}

public class CoinFactorySave
{
    public int coinsavings;
    public string lasttimeonline;
    public string uplvtime;
}

public class CastleSave
{
    public int id;
    public int lv;
}

public class LevelStarRewardSave
{
    public int id;
    public List<int> stat = new List<int>();
}
