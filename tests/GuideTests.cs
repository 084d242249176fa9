using System;
using System.Linq;
using Xunit;

// The five guides of a new player, each run with OK presses from its first step to its end.
public class GuideTests
{
	const string Start = "key Return\nwait 8\n";

	static string Presses(int n) => string.Concat(Enumerable.Repeat("key Return\nwait 3\n", n));

	// A named player whose save holds the given lead, made by a first short run.
	static PlayerRun Seeded(string lead)
	{
		var run = new PlayerRun();
		run.Play(Start);
		run.Save("UPDATE Account SET NickName='Tester', Lead=$v", lead);
		return run;
	}

	[Fact]
	public void Guide1NamesThePlayerAndWinsTheFirstBattle()
	{
		using var run = new PlayerRun();
		// name, steps 1-6 (the 6th starts level 1; OK at 4 and 5 while their text types does nothing), steps 7-8 in the battle,
		// heroes called, the battle's 3 minutes run out
		string early = "key Return\n" + Presses(1);
		string output = run.Play(Start + "type UI(Clone)/MainPanel/NamePanel/InputField Tester\nkey RightArrow\nkey Return\nwait 2\n"
			+ Presses(2) + early + early + Presses(2) + "wait 6\n" + Presses(2) + "wait 10\n" + Presses(5) + "wait 170\nshow\nkey Escape\nwait 8\nshow\n");
		Assert.Equal("1,0,0", run.Save("SELECT Lead FROM Account"));
		Assert.Equal("Tester", run.Save("SELECT NickName FROM Account"));
		Assert.Matches("WinPanel|LosePanel", output); // the guide needs the battle to end, won or lost
		// back in the main scene the next guide runs, not this one
		string back = output.Substring(output.LastIndexOf("scene: main", StringComparison.Ordinal));
		Assert.Contains("Guide02(Clone)", back);
		Assert.DoesNotContain("Guide01(Clone)", back);
	}

	[Fact]
	public void Guide2HiresHero2AndChainsGuide3()
	{
		using var run = Seeded("1,0,0");
		string output = run.Play(Start + Presses(6) + "show\n");
		Assert.Equal("2,0,0", run.Save("SELECT Lead FROM Account"));
		Assert.Equal(1L, run.Save("SELECT Star FROM Hero WHERE ID=2"));
		Assert.Contains("Guide03(Clone)", output.Substring(output.LastIndexOf("scene:", StringComparison.Ordinal)));
	}

	[Fact]
	public void Guide3TrainsHero1AndGives50Diamonds()
	{
		using var run = Seeded("2,0,0");
		// 10 steps and the two notices (level up, star up) the training opens
		run.Play(Start + Presses(12));
		Assert.Equal("3,0,0", run.Save("SELECT Lead FROM Account"));
		Assert.Equal(50L, run.Save("SELECT Diamond FROM Account"));
		Assert.Equal("6,2", run.Save("SELECT Lv || ',' || Star FROM Hero WHERE ID=1"));
		Assert.Equal(6L, run.Save("SELECT TargetLv FROM Train"));
		string again = run.Play(Start + "show\n");
		Assert.DoesNotContain("Guide0", again);
		Assert.Equal(50L, run.Save("SELECT Diamond FROM Account"));
	}

	[Theory]
	[InlineData("3,0,0", 4, 3, "3,1,0", 1000, "GoldFactoryPanel")]
	[InlineData("3,1,0", 2, 4, "3,1,1", 6000, "CastlePanel")] // the 4th press closes the reward notice
	public void Guides4And5RunWhenTheirScreenFirstOpens(string lead, int rights, int presses, string after, long coin, string screen)
	{
		using var run = Seeded(lead);
		string open = Start + string.Concat(Enumerable.Repeat("key RightArrow\n", rights)) + "key Return\nwait 2\n";
		string guide = rights == 4 ? "Guide04(Clone)" : "Guide05(Clone)";
		string[] s = run.Play(open + "show\n" + Presses(presses) + "show\nkey Escape\nkey Escape\nshow\n").Split("> show\n");
		Assert.Contains(guide, s[1]);
		// the guide is gone and hands the remote's focus to its screen; back leads through it to the menu
		Assert.DoesNotContain(guide, s[2]);
		Assert.Contains("<focus>", s[2]);
		Assert.Contains(screen, s[2]);
		Assert.DoesNotContain(screen, s[3]);
		Assert.Matches("\n    \\w+Btn <focus>", s[3]);
		Assert.Equal(after, run.Save("SELECT Lead FROM Account"));
		Assert.Equal(coin, run.Save("SELECT Coin FROM Account"));
		Assert.DoesNotContain(guide, run.Play(open + "show\n"));
	}
}
