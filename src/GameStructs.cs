/// <summary>
/// A payment order kept until it is checked; propid stays empty for an order that was not found.
/// </summary>
public class paystrInfo
{
    public string orderid;
    public string propid = string.Empty;
    public int count;
    public bool hasSendMessage;
}

/// <summary>
/// One star-chest item; for a Hero reward id is the hero id.
/// </summary>
public class Reward
{
    public RewardType rewardtype;
    public int id;
    public int count;
}

/// <summary>
/// A level wave: count monsters of monsterid come time seconds into the battle.
/// </summary>
public struct timemonsterStruct
{
    public int time;
    public int monsterid;
    public int count;
}
