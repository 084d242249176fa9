using System.Collections.Generic;

/// <summary>
/// Order of the player's heroes in the choosers: team members first in slot order (so the guides
/// find the starting hero first), then quality, star and level from high to low, then id.
/// </summary>
public class HeroComparer : IComparer<HeroSave> {

	public int Compare(HeroSave a, HeroSave b)
	{
		int teama = GameManager.GetInstance().IsOnBattle(a.id);
		int teamb = GameManager.GetInstance().IsOnBattle(b.id);
		if(teama != teamb)
		{
			if(teama == 0)
				return 1;
			if(teamb == 0)
				return -1;
			return teama - teamb;
		}
		int qa = (int)GameManager.GetInstance().GetHeroInfo(a.id).quality;
		int qb = (int)GameManager.GetInstance().GetHeroInfo(b.id).quality;
		if(qa != qb)
			return qb - qa;
		if(a.star != b.star)
			return b.star - a.star;
		if(a.lv != b.lv)
			return b.lv - a.lv;
		return a.id - b.id;
	}
}
