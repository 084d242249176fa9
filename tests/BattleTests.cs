/*
 * Drives the game through PlayerRun scripts of key, click, wait and show lines, then checks the
 * screens that were shown and the save. Seasoned starts a run from the SQL it is given. Play
 * returns the output, and Shows cuts it at each show line, dropping the text before the first.
 * Save runs SQL on the save and returns its result, so a test can read the save after a Play or
 * change it before the next Play on the same run. BattleRuleTests does not play; it reads the
 * game's data and calls battle code directly through the shared PlayerRun.Game.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Level, rob and arena battles run in the player from the main menu with the remote, to their result.
public class BattleTests
{
	/// <summary>
	/// Return on the first screen, then a wait of 8 before the menu is used; every script below
	/// that starts from the menu begins with this.
	/// </summary>
	const string Menu = "key Return\nwait 8\n";
	// Chapter 1, level 1, the team's start button.
	const string Level1 = Menu + "click UI(Clone)/MainPanel/LevelBtn\nkey Return\nkey Return\nkey DownArrow\nkey Return\n";
	/// <summary>
	/// Every hero at level 100 with three stars; the tests that need a battle won start from this.
	/// </summary>
	const string Strong = "UPDATE Hero SET Lv=100,Star=3;";

	// The screens the script showed, in order.
	static string[] Shows(string output) => output.Split("> show\n").Skip(1).ToArray();
	// Levels 1 to last won with three stars.
	static string Won(int last) => "INSERT INTO Level VALUES" + string.Join(",", Enumerable.Range(1, last).Select(i => $"({i},3)"));

	[Fact]
	public void LevelMapRefusesLockedAndTeamNeedsAHero()
	{
		using PlayerRun run = PlayerRun.Seasoned("UPDATE Account SET Team='0,0,0,0'");
		// Only s[0], s[1] and s[3] are checked: s[0] for the locked level's refusal, s[1] for
		// level 1-1 and its refusal of a team with no hero, and s[3] for the battle it starts once
		// a hero is placed.
		string[] s = Shows(run.Play(Menu + "click UI(Clone)/MainPanel/LevelBtn\nkey RightArrow\nkey Return\nshow\nkey Return\n"
			+ "key LeftArrow\nkey Return\nkey RightArrow\nkey Return\nkey DownArrow\nkey Return\nshow\n"
			+ "key Return\nkey UpArrow\nkey Return\nkey Return\nkey RightArrow\nkey Return\nkey Return\nshow\n"
			+ "key LeftArrow\nkey DownArrow\nkey Return\nwait 5\nshow\n"));
		Assert.Contains("\"尚未解锁\"", s[0]);
		Assert.Contains("name \"1-1\"", s[1]);
		Assert.Contains("\"必须上阵英雄才可出战\"", s[1]);
		// The team edit puts hero 1 in the second of the four slots and is saved as it stands.
		Assert.Equal("0,1,0,0", run.Save("SELECT Team FROM Account"));
		Assert.Contains("scene: battle", s[3]);
		Assert.Contains("level \"1-1\"", s[3]);
		// Past the data's last level (40) the next stage, 3-1, shows and plays stage 1.
		run.Save(Won(40));
		s = Shows(run.Play(Menu + "click UI(Clone)/MainPanel/LevelBtn\nkey Return\nwait 1\nshow\n"));
		Assert.Contains("name \"1-1\"", s[0]);
	}

	[Fact]
	public void LimitedHeroIsSummonedItsCountOnly()
	{
		// The dragon knight (cost 4, 12 s cooldown) may be summoned 3 times a battle; stage 2-1 outlasts them.
		using PlayerRun run = PlayerRun.Seasoned("INSERT INTO Hero VALUES(9,1,1);UPDATE Account SET Team='9,0,0,0';UPDATE Castle SET Lv=10;"
			+ Won(20));
		// One summon after a wait of 6, then three more presses, each after a wait of 28, which is
		// longer than the 12 s cooldown; each press is followed by a show.
		string output = run.Play(Level1 + "wait 6\nkey Return\nwait 1\nshow\n" + string.Concat(Enumerable.Repeat("wait 28\nkey Return\nwait 1\nshow\n", 3)));
		// The count text reads x2, x1, x0 after the three allowed summons, and the fourth press
		// leaves it at x0.
		Assert.Equal(new[] { "x2", "x1", "x0", "x0" }, Regex.Matches(output, "count \"(x\\d)\"").Select(m => m.Groups[1].Value));
		Assert.Contains("没次数了", output);
	}

	[Fact]
	public void LevelWonKeepsItsBestStars()
	{
		using PlayerRun run = PlayerRun.Seasoned(Strong + "UPDATE Castle SET Lv=10");
		string[] s = Shows(run.Play(Level1 + "wait 5\nkey UpArrow\nwait 40\nshow\nkey RightArrow\nkey Return\nwait 6\nshow\n"));
		Assert.Contains("WinPanel", s[0]);
		// The first win shows two " gou" lines but saves Star 3; the second win below shows one
		// line and Star stays 3, so the save keeps the best result, not the latest.
		Assert.Equal(2, Regex.Matches(s[0], " gou\n").Count);
		Assert.Contains("\"0/400\"", s[0]);
		Assert.Contains("LevelPanel", s[1]);
		Assert.Contains("name \"1-1\"", s[1]);
		// Compared as 3L because the assertion passes only when Save returns the integer as a
		// long.
		Assert.Equal(3L, run.Save("SELECT Star FROM Level WHERE ID=1"));
		// Won after a minute: the time mission fails, two stars, the three are kept.
		s = Shows(run.Play(Level1 + "wait 75\nkey UpArrow\nwait 60\nshow\n"));
		Assert.Contains("WinPanel", s[0]);
		Assert.Single(Regex.Matches(s[0], " gou\n"));
		Assert.Equal(3L, run.Save("SELECT Star FROM Level WHERE ID=1"));
	}

	[Fact]
	public void LevelLostByTimeOffersThePub()
	{
		using PlayerRun run = PlayerRun.Seasoned("UPDATE Castle SET Lv=10");
		// No key is pressed during the wait of 200, so the level runs out of time and is lost.
		string[] s = Shows(run.Play(Level1 + "wait 200\nshow\nkey Return\nwait 6\nshow\n"));
		Assert.Contains("LosePanel", s[0]);
		Assert.Contains("time \"0:00\"", s[0]);
		Assert.DoesNotContain("value \"0/", s[0]);
		Assert.Contains("PubPanel", s[1]);
		// A lost level writes no Level row.
		Assert.Equal(0L, run.Save("SELECT COUNT(*) FROM Level"));
	}

	[Fact]
	public void SkillPromptOnlyInBattleAndUnpaidUsesNoSkill()
	{
		using PlayerRun run = PlayerRun.Seasoned();
		// Down is pressed twice, after waits of 6 and 16. Only the second press raises the skill
		// notice, and Return on it gives the failed-payment text.
		string output = run.Play(Level1 + "wait 6\nkey DownArrow\nshow\nwait 10\nkey DownArrow\nshow\nkey Return\nwait 2\nshow\n");
		string[] s = Shows(output);
		Assert.Contains("starttime \"布阵阶段", s[0]);
		Assert.DoesNotContain("NoticeSkill", s[0]);
		Assert.Contains("NoticeSkill", s[1]);
		Assert.Contains("支付失败", output);
		Assert.DoesNotContain("NoticeSkill", s[2]);
		// After the refused payment the notice is gone, and the -99999 text does not appear
		// either.
		Assert.DoesNotContain("-99999", s[2]);
	}

	[Fact]
	public void PauseContinueAgainAndBack()
	{
		using PlayerRun run = PlayerRun.Seasoned();
		// pause; the skill offer opened and closed over it keeps it
		string[] s = Shows(run.Play(Level1 + "wait 15\nkey Escape\nshow\nwait 5\nshow\nkey DownArrow\nkey Escape\nwait 5\nshow\nkey Escape\nwait 2\nshow\n"
			+ "key Escape\nkey Return\nwait 5\nshow\nkey Escape\nkey RightArrow\nkey Return\nwait 5\nshow\n"));
		// Takes the time text from the line indented four spaces in a show.
		string Time(string screen) => Regex.Match(screen, "\n    time \"(.*)\"").Groups[1].Value;
		Assert.Contains("PausePanel", s[1]);
		// While paused, the time stays the same across a wait of 5, and again after a skill offer
		// is opened with Down and closed with Escape.
		Assert.Equal(Time(s[0]), Time(s[1]));
		Assert.Contains("PausePanel", s[2]);
		Assert.Equal(Time(s[0]), Time(s[2]));
		Assert.DoesNotContain("PausePanel", s[3]);
		// Escape resumes the battle, so the time has moved by the next show.
		Assert.NotEqual(Time(s[2]), Time(s[3]));
		// Escape and then Return bring the level back to its start phase.
		Assert.Contains("starttime \"布阵阶段", s[4]);
		// Escape, Right and Return leave for the level map, which shows 1-1.
		Assert.Contains("LevelPanel", s[5]);
		Assert.Contains("name \"1-1\"", s[5]);
	}

	[Fact]
	public void RobUnlocksOncePaysTheAIsCoinsFiveADay()
	{
		// Levels 1-9 won; AI 18 (大壮) pays 400.
		using PlayerRun run = PlayerRun.Seasoned(Strong + "UPDATE Account SET Team='1,0,0,0',RobAI=18;"
			+ Won(9));
		// The rob button is refused while rob is locked. A level won from the map then unlocks it,
		// with a single notice, and one rob battle won pays 400 and uses one of the five tries.
		string output = run.Play(Menu + "click UI(Clone)/MainPanel/RobBtn\nshow\nkey Return\n"
			+ "click UI(Clone)/MainPanel/LevelBtn\nkey Return\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey DownArrow\n"
			+ "key Return\nkey DownArrow\nkey Return\nwait 5\nkey UpArrow\nwait 40\nkey RightArrow\nkey Return\nwait 6\nshow\nkey Return\n"
			+ "click UI(Clone)/MainPanel/RobBtn\nshow\nkey Return\nkey DownArrow\nkey Return\nwait 5\nkey UpArrow\nwait 40\nshow\nkey Return\nwait 6\nshow\n");
		string[] s = Shows(output);
		Assert.Contains("\"尚未解锁\"", s[0]);
		Assert.Contains("\"打劫模式已解锁！\"", s[1]);
		Assert.Contains("\"今日挑战次数:5/5\"", s[2]);
		Assert.Contains("name \"大壮\"", s[2]);
		Assert.Contains("coin \"400\"", s[3]);
		Assert.Contains("\"今日挑战次数:4/5\"", s[4]);
		Assert.Single(Regex.Matches(output, "打劫模式已解锁"));
		Assert.Equal(1400L, run.Save("SELECT Coin FROM Account"));
		// Once RobCount is 0, pressing the rob button gives the text for all tries used.
		run.Save("UPDATE Account SET RobCount=0");
		Assert.Contains("\"今日挑战次数已用完\"", run.Play(Menu + "click UI(Clone)/MainPanel/RobBtn\nkey Return\nshow\n"));
	}

	[Fact]
	public void ArenaWinAddsARankStarAndLossRemovesOne()
	{
		using PlayerRun run = PlayerRun.Seasoned(Strong + "UPDATE Account SET Team='1,0,0,0',Rank='1,3'");
		// s[0] is the rank list, s[1] the note from a second button, s[2] the opponent that was
		// matched, and s[3] the screen after the win.
		string[] s = Shows(run.Play(Menu + "click UI(Clone)/MainPanel/ArenaBtn\nkey RightArrow\nkey Return\nshow\nkey Escape\n"
			+ "key RightArrow\nkey Return\nshow\nkey Escape\nkey LeftArrow\nkey LeftArrow\nkey Return\nkey DownArrow\nkey Return\nwait 3\nshow\n"
			+ "wait 5\nkey UpArrow\nwait 60\nkey Return\nwait 6\nshow\n"));
		Assert.Matches("rank01\\s+list\\s+1\\s+text \"1\"\\s+name \"铁壁\"", s[0]);
		Assert.Matches("text \"20\"\\s+name \"Tester\"", s[0]);
		Assert.Contains("NotePanel", s[1]);
		Assert.Matches("name \"(大壮|豆豆)\"", s[2]);
		Assert.Contains("rank \"列兵\"", s[3]);
		// Rank is saved as "rank,stars": a win at "1,3" moves up to "2,0".
		Assert.Equal("2,0", run.Save("SELECT Rank FROM Account"));
		// A weak team that summons nobody loses; Escape during the opponent search leaves it alone.
		run.Save("UPDATE Hero SET Lv=1,Star=1");
		// Escape is pressed during the opponent search, and the battle still runs; after a wait of
		// 200 it is lost.
		run.Play(Menu + "click UI(Clone)/MainPanel/ArenaBtn\nkey Return\nkey DownArrow\nkey Return\nkey Escape\nwait 200\nkey Return\nwait 6\n");
		// The loss takes "2,0" back down to "1,3".
		Assert.Equal("1,3", run.Save("SELECT Rank FROM Account"));
	}
}

// The rules the battles rest on, in-process, on the game's data.
[Collection("engine")]
public class BattleRuleTests
{
	/// <summary>
	/// The game instance is shared with PlayerRun; the "engine" collection keeps xUnit from running
	/// these tests in parallel with the other tests in that collection.
	/// </summary>
	static readonly GameManager gm = PlayerRun.Game;

	/// <summary>
	/// True when Resources/&lt;path&gt;.txt exists beside the test binary; the Resources stub
	/// builds its prefabs from those same files.
	/// </summary>
	static bool View(string path) => File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt"));

	// Waves run from the head of the list, each in free call slots (one on level 1); every role and team has its view.
	[Fact]
	public void DataCarriesEveryBattle()
	{
		foreach (LevelInfo level in gm.localdata.levels)
		{
			var waves = level.timemonsterlist;
			// Compares each wave's time with the next one's: times 2, 5, 5 give true, true, while
			// 5 then 2 gives false and fails the level.
			Assert.True(waves.Zip(waves.Skip(1), (a, b) => a.time <= b.time).All(x => x), "waves out of order in level " + level.id);
			Assert.All(waves, w => Assert.InRange(w.count, 1, level.id == 1 ? 1 : 5));
			Assert.All(waves.Select(w => w.monsterid).Concat(level.fixedmonster.Select(f => f.monster)), id => Assert.True(View("role/monster_" + id), "monster " + id));
			Assert.True(View("role/team0" + level.teammonster), "team of level " + level.id);
		}
		foreach (RoleInfo hero in gm.localdata.heros)
			for (int star = 1; star <= 3; star++)
				Assert.True(View("role/hero0" + hero.id + "-" + star) && hero.callnum[star - 1] <= 3, "hero " + hero.id + "-" + star);
		// Weapons named "0" are skipped; every other weapon named by a hero or a monster must have
		// a view.
		Assert.All(gm.localdata.heros.Concat(gm.localdata.monsters).Select(r => r.weapon).Where(w => w != "0"), w => Assert.True(View("weapon/" + w), w));
		Assert.True(View("weapon/pao01"));
		Assert.All(gm.localdata.ais, ai => Assert.All(ai.teamlist, id => Assert.NotNull(gm.GetHeroInfo(id))));
	}

	// A hero targets the nearest monster ahead in its lane; one behind or out of the lane only when it is a boss.
	[Fact]
	public void TargetIsNearestAheadInLaneOrBoss()
	{
		Battle battle = Battle.GetInstance();
		// The role list is emptied here and again at the end, so it holds only the roles this test
		// adds and none are left behind.
		battle.rolelist.Clear();
		Role Add(RoleType type, float x, float y, bool boss = false)
		{
			Role r = new GameObject().AddComponent<Role>();
			r.type = type;
			r.info = new RoleInfo { boss = boss };
			r.transform.position = new Vector3(x, y, 0);
			battle.rolelist.Add(r);
			return r;
		}
		Role hero = Add(RoleType.HERO, 0, 0);
		Add(RoleType.MONSTER, -0.5f, 0);
		Add(RoleType.MONSTER, 0.5f, 1);
		Role far = Add(RoleType.MONSTER, 3, 0.5f);
		// The monster at x 3, y 0.5 is picked over the one at x 0.5, y 1. So y 0.5 lies in the
		// lane and y 1 does not, even though the monster at y 1 is nearer; the one at x -0.5 is
		// behind the hero.
		Assert.Same(far, battle.GetTargetRole(hero));
		Role near = Add(RoleType.MONSTER, 2, -0.5f);
		// Of two monsters ahead in the lane, the one at x 2 beats the one at x 3.
		Assert.Same(near, battle.GetTargetRole(hero));
		Role boss = Add(RoleType.MONSTER, -1, 1.5f, true);
		// The boss is picked over both, although it is behind the hero and 1.5 off the lane.
		Assert.Same(boss, battle.GetTargetRole(hero));
		battle.rolelist.Clear();
	}

	// The arena opponent has the player's rank (above rank 3 maybe one more); past the table, the top rank.
	[Theory]
	[InlineData(1, 1, 1)]
	[InlineData(3, 3, 3)]
	[InlineData(5, 5, 6)]
	[InlineData(17, 16, 16)]
	public void OpponentOfThePlayersRank(int rank, int min, int max)
	{
		gm.savedata.account.rank = rank;
		// Rank 5 may meet rank 5 or 6; rank 17 lies past the table and meets 16, the top.
		Assert.InRange(gm.GetAIByRank().rank, min, max);
	}
}
