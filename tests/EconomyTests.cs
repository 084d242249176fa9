/*
 * Plays economy scenarios end to end. Each test seeds a seasoned player's save with SQL, feeds the
 * player process a script of remote keys and waits, then checks both the printed screen dumps and
 * values read back from the save. The gift-code test first starts a separate server process and
 * routes the player's web requests to it through http_proxy. The last two tests skip the player
 * and call GameManager's box reward and chapter star rules directly on hand-built hero and level
 * lists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Castle, gold factory, shop, gift box, gift codes and chapter chests, played from the main menu with the remote.
public class EconomyTests
{
	/// <summary>
	/// Return on the start screen, then eight seconds for loading to reach the main menu; every
	/// script in this class begins with it.
	/// </summary>
	const string Menu = "key Return\nwait 8\n";

	/// <summary>
	/// Escaping makes part match literally, so a marker holding regex characters such as '?' is
	/// counted as plain text; matches never overlap.
	/// </summary>
	static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

	[Fact]
	public void CastleRaisesHpDefenceAndAttackByPriceUpToTheLastLevel()
	{
		using var run = PlayerRun.Seasoned("UPDATE Account SET Coin=10000; UPDATE Castle SET Lv=9 WHERE ID=3;");
		// castle, its upgrade screen: HP (500), defence (500), attack 9 to 10 (4500), attack once more
		string o = run.Play(Menu + "key RightArrow\nkey RightArrow\nkey Return\nkey Return\n" +
			"key Return\nkey Return\nkey RightArrow\nkey Return\nkey Return\nkey RightArrow\nkey Return\nkey Return\nkey Return\n");
		// One upgrade each lifts castle IDs 1 and 2 to level 2, and ID 3 goes from its seeded 9 to
		// 10; the last attack press is refused, so it stays at 10.
		Assert.Equal("2,2,10", string.Join(",", new[] { 1, 2, 3 }.Select(i => run.Save("SELECT Lv FROM Castle WHERE ID=" + i))));
		// 10000 - 500 - 500 - 4500 = 4500, so the refused press at the top level took no coins.
		Assert.Equal(4500L, run.Save("SELECT Coin FROM Account"));
		Assert.Contains("已满级", o);
		// the first stage's battle: the castle has level 2's HP
		Assert.Contains("\"1200/1200\"", run.Play(Menu + "key Return\nkey Return\nkey Return\nkey DownArrow\nkey Return\nwait 5\nshow\n"));
	}

	[Fact]
	public void FactorySavesWhileAwayUpToItsMaximumAndItsUpgradeFinishesEarly()
	{
		// A LastTimeOnline years in the past puts the accrued savings far beyond any cap, so the
		// harvest shows the cap itself.
		using var run = PlayerRun.Seasoned("UPDATE Account SET Coin=0, Diamond=100; UPDATE CoinFactory SET CoinSavings=0, LastTimeOnline='2020-01-01 10:00:00';");
		// harvest, close the notice, upgrade (50 diamonds), finish it at once (20 diamonds)
		run.Play(Menu + "key RightArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey Return\n" +
			"key Return\nkey Return\nkey RightArrow\nkey Return\nkey Return\nkey Return\n");
		// The harvest pays exactly 1000 coins, however long the player was away.
		Assert.Equal(1000L, run.Save("SELECT Coin FROM Account"));
		// 100 - 50 for the upgrade - 20 to finish it at once = 30.
		Assert.Equal(30L, run.Save("SELECT Diamond FROM Account"));
		Assert.Equal(2L, run.Save("SELECT TopRank FROM Account"));
		// UpLvTime reads back as the text "0" once no upgrade is pending.
		Assert.Equal("0", run.Save("SELECT UpLvTime FROM CoinFactory"));
		// the next start pays only the minute since the last payout, not the years before it again
		run.Play(Menu + "key RightArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey Return\n");
		// If LastTimeOnline had kept the old date, the savings would be capped again; a value from
		// 1 to 10 shows the clock restarted at the harvest.
		Assert.InRange((long)run.Save("SELECT CoinSavings FROM CoinFactory"), 1L, 10L);
	}

	[Fact]
	public void ShopPurchaseIsRefusedUnpaidAndItsOrderIsRecheckedUntilDropped()
	{
		using var run = PlayerRun.Seasoned("UPDATE Account SET Coin=0, Diamond=0;");
		// The same GSDK_CHANNEL value is passed to both runs, so the pending order and its
		// re-check see one channel.
		var channel = ("GSDK_CHANNEL", "tclTV");
		// castle upgrade short of coins: yes to the offered pack; then the shop and its re-check button once
		string o = run.Play(Menu + "key RightArrow\nkey RightArrow\nkey Return\nkey Return\nkey Return\nkey Return\nkey Escape\n" +
			"key RightArrow\nkey RightArrow\nkey Return\nshow\nkey DownArrow\nkey DownArrow\nkey Return\n", channel);
		// All nine shop packs, each quoted the way the screen dump prints text values.
		foreach (string pack in new[] { "25000金币", "55000金币", "120000金币", "50钻石", "110钻石", "240钻石", "5元", "10元", "20元" })
			Assert.Contains("\"" + pack + "\"", o);
		Assert.Contains("支付失败", o);
		// The unpaid purchase leaves one pending order for PropID '004' in PayStrList.
		Assert.Equal(1L, run.Save("SELECT Count FROM PayStrList WHERE PropID='004'"));
		o = run.Play(Menu + "key RightArrow\nkey RightArrow\nkey Return\nkey RightArrow\nkey RightArrow\nkey Return\n" +
			"key DownArrow\nkey DownArrow\nkey Return\nkey Return\nkey Return\n", channel);
		// The re-check marker appears twice in the second run; afterwards PayStrList is empty and
		// neither currency was credited, so a dropped order pays nothing.
		Assert.Equal(2, Count(o, "开始补单"));
		Assert.Equal(0L, run.Save("SELECT COUNT(*) FROM PayStrList"));
		Assert.Equal(0L, run.Save("SELECT Coin + Diamond FROM Account"));
	}

	[Fact]
	public void GiftBoxBoughtWithDiamondsGivesAHeroOrCoins()
	{
		using var run = PlayerRun.Seasoned("UPDATE Account SET Coin=0, Diamond=500;");
		run.Play(Menu + "key S\nkey Return\nwait 2\nkey Return\n");
		// Either diamond cost is accepted: 500 leaves 300 or 400.
		Assert.Contains((long)run.Save("SELECT Diamond FROM Account"), new[] { 300L, 400L });
		// Since == and >= bind tighter than ^, this is an exclusive or: exactly one of a second
		// hero row or at least 50000 coins must result, never both or neither.
		Assert.True((long)run.Save("SELECT COUNT(*) FROM Hero") == 2 ^ (long)run.Save("SELECT Coin FROM Account") >= 50000);
	}

	[Fact]
	public void GiftCodeIsRedeemedOncePerAccount()
	{
		using var server = GameServer();
		using var run = PlayerRun.Seasoned("UPDATE Account SET Coin=0, Diamond=0;");
		string input = "type UI(Clone)/MainPanel/InitPanel/GiftCodePanel/main/Input ";
		// empty field; a wrong code; a good one twice; a diamond code (each answer waited for, its notice closed)
		string o = run.Play(Menu + "key DownArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey Return\nkey DownArrow\nkey Return\nwait 1\n" +
			input + "NOPE\nkey Return\nwait 1\nkey Return\n" + input + "COIN20000\nkey Return\nwait 1\nkey Return\nkey Return\nwait 1\nshow\nkey Return\n" +
			input + "DIAMOND100\nkey Return\nwait 1\nshow\n", ("http_proxy", server.Url), ("no_proxy", ""));
		Assert.Contains("礼包码不正确", o);
		Assert.Contains("成功领取100个钻石", o);
		// Four requests are made: the wrong code, the good code twice and the diamond code; the
		// empty field sends none.
		Assert.Equal(4, Count(o, "/api/activecode?"));
		// 20000, not 40000: the second redemption of the same code pays nothing.
		Assert.Equal(20000L, run.Save("SELECT Coin FROM Account"));
		Assert.Equal(100L, run.Save("SELECT Diamond FROM Account"));
	}

	[Fact]
	public void ChapterChestsOpenAtTheirStarsOnce()
	{
		// 30 stars in chapter 1 (stages 1 to 10, three stars each)
		using var run = PlayerRun.Seasoned("UPDATE Account SET Coin=0, Diamond=0; WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<10) INSERT INTO Level SELECT i, 3 FROM n;");
		// chapter 1's chest: the first (10 stars), the second (30), the third (60, refused), the first again
		run.Play(Menu + "key Return\nkey LeftArrow\nkey DownArrow\nkey Return\nkey Return\nkey Return\nkey RightArrow\nkey Return\nkey Return\n" +
			"key RightArrow\nkey Return\nkey Return\nkey LeftArrow\nkey LeftArrow\nkey Return\n");
		// Stat holds one flag per chest: the first two were opened, and the 60-star one was
		// refused.
		Assert.Equal("1,1,0", run.Save("SELECT Stat FROM LevelStarReward WHERE ID=1"));
		// These totals come from the two opened chests alone; pressing the first chest again added
		// nothing.
		Assert.Equal(5000L, run.Save("SELECT Coin FROM Account"));
		Assert.Equal(50L, run.Save("SELECT Diamond FROM Account"));
	}

	[Fact]
	public void BoxRewardIsAnUnownedHeroOfItsQualityElseCoins()
	{
		var gm = new GameManager();
		// Heroes 1 and 2 are quality A, 3 is S and 4 is B; the player owns only hero 1.
		foreach (var (id, q) in new[] { (1, Quality.A), (2, Quality.A), (3, Quality.S), (4, Quality.B) })
			gm.localdata.heros.Add(new RoleInfo { id = id, quality = q });
		gm.savedata.herosaves.Add(new HeroSave { id = 1 });
		// Box 1 draws from quality A and skips the owned hero 1, leaving hero 2; box 2 draws from
		// S, which gives hero 3.
		Assert.Equal((RewardType.Hero, 2), Reward(gm, 1));
		Assert.Equal((RewardType.Hero, 3), Reward(gm, 2));
		gm.savedata.herosaves.Add(new HeroSave { id = 2 });
		gm.savedata.herosaves.Add(new HeroSave { id = 3 });
		// With every A and S hero owned, each box falls back to coins in its own range: box 1
		// gives 50000 to 59999, box 2 gives 110000 to 129999.
		var (type, coin) = Reward(gm, 1);
		Assert.True(type == RewardType.Coin && coin >= 50000 && coin < 60000);
		(type, coin) = Reward(gm, 2);
		Assert.True(type == RewardType.Coin && coin >= 110000 && coin < 130000);
	}

	static (RewardType, int) Reward(GameManager gm, int box)
	{
		RewardInfo r = gm.GetRewardByBox(box);
		return (r.type, r.count);
	}

	[Fact]
	public void ChapterStarsCountOnlyTheChaptersOwnTwentyStages()
	{
		var gm = new GameManager();
		foreach (int id in new[] { 1, 20, 21, 40, 41 })
			gm.savedata.levelsaves.Add(new LevelSave { id = id, star = 3 });
		// Chapters span 20 stages each: stages 1 and 20 give chapter 1 six stars, 21 and 40 give
		// chapter 2 six, and 41 alone gives chapter 3 three.
		Assert.Equal(new[] { 6, 6, 3 }, new[] { 1, 2, 3 }.Select(gm.GetLevelChapterStar));
	}

	// The game's server stand-in on a free loopback port; Url is what http_proxy takes.
	sealed class Server : IDisposable
	{
		public Process Process;
		public string Url;
		/// <summary>
		/// Kill(true) ends the whole process tree; an InvalidOperationException from Kill is
		/// swallowed so that the Process is still disposed.
		/// </summary>
		public void Dispose() { try { Process.Kill(true); } catch (InvalidOperationException) { } Process.Dispose(); }
	}

	static Server GameServer()
	{
		// Port 0 lets the OS pick a free loopback port; the listener is stopped right after the
		// port is read so the server process can bind it.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		// built beside the tests by the ProjectReference: stubs/GameServer/bin/<configuration>/net10.0
		var bin = new DirectoryInfo(AppContext.BaseDirectory);
		// Four levels up from the test output folder is the solution root; the configuration and
		// framework folder names of the tests' own bin path are reused for the server's.
		string dll = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "stubs", "GameServer", "bin", bin.Parent.Name, bin.Name, "GameServer.dll");
		var psi = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		var s = new Server { Process = Process.Start(psi), Url = "http://127.0.0.1:" + port };
		var ready = new ManualResetEventSlim();
		// Standard output is read line by line until the server logs "Now listening", which means
		// it accepts connections; standard error is drained too so that neither pipe fills.
		s.Process.OutputDataReceived += (_, e) => { if (e.Data != null && e.Data.Contains("Now listening")) ready.Set(); };
		s.Process.BeginOutputReadLine();
		s.Process.BeginErrorReadLine();
		// The server has up to 60 seconds to start before the test fails.
		Assert.True(ready.Wait(60000), "the game server did not start");
		return s;
	}
}
