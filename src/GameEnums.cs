/// <summary>
/// Side of a role, castle or projectile; the player's castle and heroes are HERO.
/// </summary>
public enum RoleType
{
	HERO,
	MONSTER
}

/// <summary>
/// Hero rarity as stored in the data's Quality column (1..3), worst to best; NORMAL and EPIC are the lowest and highest tier.
/// </summary>
public enum Quality
{
	B = 1,
	A = 2,
	S = 3,
	NORMAL = B,
	EPIC = S
}

/// <summary>
/// Reward kind, numbered as in LevelStarReward's "type,id,count" items.
/// </summary>
public enum RewardType
{
	Coin = 1,
	Diamond = 2,
	Hero = 3
}

/// <summary>
/// Kind of battle; a battle started without a mode is a level battle.
/// </summary>
public enum GameMode
{
	LEVEL,
	ROB,
	ARENA
}

/// <summary>
/// Where the main scene goes after a battle; MAIN is the plain return.
/// </summary>
public enum BackType
{
	MAIN,
	PUB,
	TRAIN,
	CASTLEUP,
	BATTLE,
	BATTLEGIVEUP
}

/// <summary>
/// Hero class set on the hero prefabs; picks the attack and skill animations.
/// </summary>
public enum ProfessionType
{
	WARRIOR1,
	WARRIOR2,
	WARRIOR3,
	MAGE,
	BOWMAN
}
