/*
 * Drives the player from its start screen through loading, naming, the main menu's screens, the
 * daily login reset and quitting. Each test checks the screen dumps and values read back from the
 * save. Each test feeds one or more scripts to a fresh or seasoned PlayerRun. Shows cuts the
 * output into the dumps the script's show commands produced, in order, so tests index dumps by
 * their place in the script.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Issue 3: the start, the loading screen, the name screen, the main menu's screens by the remote, the day's login reset, quitting.
public class StartTests
{
	const string Start = "key Return\nwait 8\n";
	const string NameInput = "type UI(Clone)/MainPanel/NamePanel/InputField ";
	const string Ok = "key RightArrow\nkey Return\n";

	/// <summary>
	/// Skip(1) drops the text before the first show, so index 0 is the first dump.
	/// </summary>
	static string[] Shows(string output) => output.Split("> show").Skip(1).ToArray();

	[Fact]
	public void NewPlayerLoadsNamesHimselfAndComesBackToTheGuide()
	{
		using var run = new PlayerRun();
		// Dumps in order: the start screen, the slider at 0 right after Return, the loading scene
		// at 3 seconds with the slider full, the main scene at 8, and the screen after the name is
		// confirmed.
		string[] s = Shows(run.Play("show\nkey Return\nshow\nwait 3\nshow\nwait 5\nshow\n" + NameInput + "阿福\n" + Ok + "show\n"));
		Assert.Contains("scene: start", s[0]);
		Assert.Contains("Slider [0.00]", s[1]);
		Assert.Contains("scene: loading", s[2]);
		Assert.Contains("Slider [1.00]", s[2]);
		Assert.Contains("scene: main", s[3]);
		Assert.Contains("randBtn <focus>", s[3]);
		Assert.Contains("name \"阿福\"", s[4]);
		Assert.Equal("阿福", run.Save("SELECT NickName FROM Account"));
		string again = run.Play(Start + "show\n");
		Assert.Contains("Guide01(Clone)", again);
		Assert.DoesNotContain("NamePanel", again);
		// Marking every guide as done makes the next start land on the menu with its first button
		// focused.
		run.Save("UPDATE Account SET Lead='3,1,1'");
		string menu = Shows(run.Play(Start + "show\n"))[0];
		Assert.Contains("LevelBtn <focus>", menu);
		Assert.Contains("name \"阿福\"", menu);
		Assert.DoesNotContain("Guide0", menu);
	}

	[Theory]
	[InlineData("key Return\n", null)]
	[InlineData(NameInput + "GM\n", "昵称含有非法字符，请重新输入")]
	[InlineData("", "昵称不能为空")]
	public void NameScreen(string entry, string notice)
	{
		using var run = new PlayerRun();
		// Every entry is followed by the same confirm and a Back press, so s[0] shows the result
		// and s[1] the screen after Back.
		string[] s = Shows(run.Play(Start + entry + Ok + "show\nkey Escape\nshow\n"));
		string nick = (string)run.Save("SELECT NickName FROM Account");
		// A null notice means the random name from Return is kept; NickName reads "0" when the
		// name was refused.
		if (notice == null)
		{
			Assert.NotEqual("0", nick);
			Assert.Contains("name \"" + nick + "\"", s[0]);
			return;
		}
		Assert.Equal("0", nick);
		Assert.Contains("Text \"" + notice + "\"", s[0]);
		Assert.Contains("OKBtn <focus>", s[1]);
		// Back closes the notice, and the name screen's OK button holds the focus again.
		Assert.DoesNotContain("NoticeUI", s[1]);
	}

	[Fact]
	public void LoadingToBattleShowsATip()
	{
		using var run = PlayerRun.Seasoned();
		string output = run.Play(Start + "key Return\nkey Return\nkey Return\nclick UI(Clone)/MainPanel/InitPanel/PreparePanel/StartBtn\nshow\n");
		// The tip is the Text line right under the Loading slider in the dump.
		string tip = Regex.Match(output, "Loading\n  Slider.*\n  Text \"(.+)\"").Groups[1].Value;
		// The game's data.db is attached to the save's connection so the tip can be counted in its
		// Tips table; exactly one match is required.
		Assert.Equal(1L, run.Save("ATTACH '" + Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "data.db") + "' AS d; SELECT count(*) FROM d.Tips WHERE Tip=$v", tip));
	}

	[Fact]
	public void EachMainMenuScreenOpensByRemoteAndClosesWithBack()
	{
		using var run = PlayerRun.Seasoned();
		(string move, string btn, string screen)[] walk = {
			("", "LevelBtn", "LevelPanel"), ("DownArrow", "ArenaBtn", "ArenaPanel"), ("RightArrow", "RobBtn", "Text \"尚未解锁\""),
			("RightArrow", "GiftBtn", "GiftPanel"), ("RightArrow", "GiftCodeBtn", "GiftCodePanel"), ("UpArrow", "TrainBtn", "TrainPanel"),
			("RightArrow", "GoldFactoryBtn", "GoldFactoryPanel"), ("LeftArrow\nkey LeftArrow", "CastleBtn", "CastlePanel"), ("LeftArrow", "PubBtn", "PubPanel") };
		// Each step moves the focus (the first step does not), opens the screen, dumps, presses
		// Back and dumps again, so step i owns dumps 2i and 2i+1.
		string[] s = Shows(run.Play(Start + string.Concat(walk.Select(w => (w.move == "" ? "" : "key " + w.move + "\n") + "key Return\nshow\nkey Escape\nshow\n"))));
		for (int i = 0; i < walk.Length; i++)
		{
			Assert.Contains(walk[i].screen, s[2 * i]);
			Assert.Contains(walk[i].btn + " <focus>", s[2 * i + 1]);
			Assert.DoesNotContain(walk[i].screen, s[2 * i + 1]);
		}
		// Until UnlockRob is set, RobBtn shows a notice instead of its panel; after it is set,
		// RobPanel opens.
		run.Save("UPDATE Account SET UnlockRob=1");
		string[] rob = Shows(run.Play(Start + "key DownArrow\nkey RightArrow\nkey Return\nshow\nkey Escape\nshow\n"));
		Assert.Contains("RobPanel", rob[0]);
		Assert.Contains("RobBtn <focus>", rob[1]);
	}

	// The factory's harvest notice stacks over its screen; closing it gives the focus back, and the coins shown follow the save.
	[Fact]
	public void PopupStacksOverAScreenAndCoinsRefresh()
	{
		using var run = PlayerRun.Seasoned();
		string[] s = Shows(run.Play(Start + "key RightArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey Return\nkey Return\nshow\nkey Escape\nshow\n"));
		Assert.Contains("GoldFactoryPanel", s[0]);
		Assert.Contains("YesBtn <focus>", s[0]);
		Assert.Contains("GetButton <focus>", s[1]);
		Assert.DoesNotContain("NoticeUI", s[1]);
		long coin = (long)run.Save("SELECT Coin FROM Account");
		// The harvest leaves more than 1000 coins, and once the notice closes the coin text shows
		// exactly the saved amount.
		Assert.True(coin > 1000);
		Assert.Contains("coin \"" + coin + "\"", s[1]);
	}

	[Theory]
	[InlineData(1, 5L)]
	[InlineData(0, 2L)]
	public void LoginResetsRobOnANewDay(int daysAgo, long robCount)
	{
		using var run = new PlayerRun();
		run.Play(Start);
		// LoginDate is written in DateTime.ToString's format; one day back makes this start a new
		// day's login.
		run.Save("UPDATE Account SET RobCount=2, RobAI=1, LoginDate=$v", DateTime.Now.AddDays(-daysAgo).ToString());
		run.Play(Start);
		Assert.Equal(robCount, run.Save("SELECT RobCount FROM Account"));
		long ai = (long)run.Save("SELECT RobAI FROM Account");
		// a new player's opponents are the AIs of rank 0..3
		Assert.True(daysAgo == 0 ? ai == 1 : ai >= 14);
		// In both cases LoginDate is rewritten to today.
		Assert.Equal(DateTime.Today, DateTime.Parse((string)run.Save("SELECT LoginDate FROM Account")).Date);
	}

	[Fact]
	public void EscapeOnTheStartScreenQuits()
	{
		using var run = new PlayerRun();
		string output = run.Play("key Escape\nshow\n");
		// Escape on the start screen quits before any scene line is printed, and "quit" ends the
		// output.
		Assert.EndsWith("quit\n", output);
		Assert.DoesNotContain("scene:", output);
	}
}
