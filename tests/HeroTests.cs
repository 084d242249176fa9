using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Issue 6: hire heroes in the pub, raise their stars, train them and upgrade the training ground.
public class HeroTests
{
	const string Menu = "key Return\nwait 8\n";
	const string Train = Menu + "click UI(Clone)/MainPanel/TrainBtn\n";

	// The save's times are written as the game writes them (DateTime.ToString()).
	static string Ago(double minutes) => DateTime.Now.AddMinutes(-minutes).ToString();

	[Fact]
	public void PubRerollsStaleOffersSellsAHeroOnceAndRefusesWhenCoinsAreShort()
	{
		using var run = PlayerRun.Seasoned($"INSERT INTO Pub VALUES(7,'{Ago(24 * 60)}',0)");
		string output = run.Play(Menu + "key RightArrow\nkey Return\nwait 1\nshow\nkey Return\nkey Return\nwait 1\nshow\n"
			+ "key Return\nkey Return\nkey Return\nshow\nkey Return\nwait 1\n");
		// the stale offer was replaced by 2 B, 2 A and 1 S offers, sorted by quality
		string shop = output.Substring(output.IndexOf("> show")).Split("> key")[0];
		var quality = new[] { "", "弓箭手枪兵", "骑士法师刺客", "圣骑士大法师龙骑士" };
		var shown = Regex.Matches(shop, "nametext \"(.+)\"").Select(m => Array.FindIndex(quality, q => q.Contains(m.Groups[1].Value)));
		Assert.Equal(new[] { 1, 1, 2, 2, 3 }, shown);
		// slot 1, the archer (800 coins), is bought: level 1, star 1, first free team slot, shown by the notice
		Assert.Contains("name \"弓箭手\"", output);
		Assert.Equal(11L, run.Save("SELECT Lv*10+Star FROM Hero WHERE ID=3"));
		Assert.Equal("1,3,0,0", run.Save("SELECT Team FROM Account"));
		Assert.Equal(0L, run.Save("SELECT COUNT(*) FROM Pub WHERE ID=3"));
		// the spearman (600) is refused with 200 coins left; the shop offer is taken and billing answers unpaid
		Assert.Contains("金币不足", output);
		Assert.Contains("支付失败", output);
		Assert.Equal(0L, run.Save("SELECT COUNT(*) FROM Hero WHERE ID=2"));
		Assert.Equal(200L, run.Save("SELECT Coin FROM Account"));
	}

	[Fact]
	public void HeroListLeadsToTheTrainerWhereAStarIsRaisedForDiamonds()
	{
		using var run = PlayerRun.Seasoned("UPDATE Account SET Diamond=130");
		// castle screen, heroes, the hero's icon, "go to training?" yes, star button, the hero; then again
		string output = run.Play(Menu + "key RightArrow\nkey RightArrow\nkey Return\nkey RightArrow\nkey Return\nwait 1\nshow\n"
			+ "key Return\nkey Return\nwait 1\nkey RightArrow\nkey Return\nkey Return\nwait 1\nshow\nkey Return\nkey Return\nwait 1\nshow\n");
		Assert.Contains("nameText \"剑士\"", output);
		Assert.Contains("lvText \"等级1\"", output);
		Assert.Contains("starText \"星级2\"", output);
		Assert.Equal(2L, run.Save("SELECT Star FROM Hero WHERE ID=1"));
		// star 2 to 3 costs 240 diamonds, 10 are left
		Assert.Contains("钻石不足", output);
		Assert.Equal(10L, run.Save("SELECT Diamond FROM Account"));
	}

	[Fact]
	public void TrainingFinishesOnTheClockAndCanBeBoughtOut()
	{
		using var run = PlayerRun.Seasoned("UPDATE Account SET Diamond=40");
		run.Play(Train + "key Return\nkey Return\nkey Return\nwait 1\n");
		Assert.Equal(6L, run.Save("SELECT TargetLv FROM Train WHERE HeroID=1"));
		// levels 1 to 6 take 15 minutes
		run.Save("UPDATE Train SET TrainTime=$v", Ago(16));
		string output = run.Play(Train + "key Return\nwait 1\nshow\nkey Return\nwait 1\nshow\n"
			+ "key Return\nkey Return\nkey Return\nwait 1\nkey LeftArrow\nkey Return\nwait 1\nshow\n");
		Assert.Contains("time \"训练完成\"", output);
		Assert.Contains("lvText \"等级1 → 6\"", output);
		// the next training (6 to 11) is finished at once for 40 diamonds
		Assert.Contains("lvText \"等级6 → 11\"", output);
		Assert.Equal(11L, run.Save("SELECT Lv FROM Hero WHERE ID=1"));
		Assert.Equal(0L, run.Save("SELECT Diamond FROM Account"));
		Assert.Equal(0L, run.Save("SELECT HeroID FROM Train"));
	}

	[Fact]
	public void GroundUpgradesFinishEarlyForDiamondsOrOnTheClockUpToTheTopLevel()
	{
		using var run = PlayerRun.Seasoned("UPDATE Account SET Coin=7000, Diamond=150; UPDATE Train SET Lv=3");
		// 3 to 4 for 3000 coins, finished at once for 150 diamonds; then 4 to 5 for 4000 coins, on the clock
		run.Play(Train + "key DownArrow\nkey Return\nkey Return\nkey Return\nwait 1\nkey Return\nkey Return\nwait 1\n");
		Assert.Equal(4L, run.Save("SELECT Lv FROM Train"));
		Assert.Equal(0L, run.Save("SELECT Coin + Diamond FROM Account"));
		run.Save("UPDATE Train SET UpdateTime=$v", Ago(1));
		string output = run.Play(Train + "wait 1\nshow\nkey Return\nkey DownArrow\nkey Return\nkey Return\nwait 1\nshow\n");
		Assert.Contains("训练场升级成功", output);
		Assert.Equal(5L, run.Save("SELECT Lv FROM Train"));
		Assert.Equal("0", run.Save("SELECT UpdateTime FROM Train"));
		// the top level offers no further upgrade
		string shown = output.Substring(output.LastIndexOf("> show"));
		Assert.Contains("note \"英雄等级上限 100\"", shown);
		Assert.DoesNotContain(" UpdateBtn", shown);
	}
}

// The rules under training, on the game's tables.
[Collection("engine")]
public class HeroRuleTests
{
	[Theory]
	[InlineData(1, 6, 4.5f, 3)]
	[InlineData(1, 6, 100, 6)]
	public void LevelReachedFollowsTheMinutesSpent(int lv, int target, float minutes, int reached)
	{
		Assert.Equal(reached, PlayerRun.Game.GetHeroLvByTime(lv, target, minutes));
	}

	[Theory]
	[InlineData(Quality.B, 1, 120)]
	[InlineData(Quality.A, 2, 360)]
	[InlineData(Quality.S, 1, 240)]
	public void StarPriceGoesByQualityAndStar(Quality quality, int star, int price)
	{
		Assert.Equal(price, PlayerRun.Game.GetUpdateStarPrice(quality, star));
	}
}
