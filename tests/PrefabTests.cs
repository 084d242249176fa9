/*
 * Checks what prefab scripts leave on screen, using three player runs. In-process under the engine
 * collection, it also checks the music and camera behaviour that no screen dump shows. The
 * in-process tests step Engine.Frame as a 30 fps clock from the start scene into a level 1 battle.
 * They then inspect the AudioSource, the camera and the particle systems directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scripts the prefabs carry, seen through the player as its user runs the game.
public class PrefabTests
{
	/// <summary>
	/// Start, three Return presses a second apart to reach the team screen, a click on its start
	/// button, then 11 seconds for the battle to load.
	/// </summary>
	const string ToLevel1 = "key Return\nwait 8\nkey Return\nwait 1\nkey Return\nwait 1\nkey Return\nwait 1\nclick UI(Clone)/MainPanel/InitPanel/PreparePanel/StartBtn\nwait 11\n";

	[Fact]
	public void LevelBattleLeavesNoEffectDamageNumberOrDeadRolesHpBar()
	{
		using PlayerRun run = PlayerRun.Seasoned();
		// After splitting on the show marker, index 0 is the text before the first dump, so
		// shows[1..3] are the dumps taken at 0.5, about 25 and about 85 seconds.
		string[] shows = run.Play(ToLevel1 + "key Return\nwait 0.5\nshow\nkey UpArrow\nwait 25\nshow\nwait 60\nshow\n").Split("> show");
		Assert.Contains("init01(Clone)", shows[1]);
		Assert.Contains("Damage(Clone) \"-", shows[2]);
		Assert.Matches(@"HpSlider\(Clone\) \[0\.\d\d\]", shows[2]);
		Assert.Contains("WinPanel", shows[3]);
		// After the win, no HP slider at zero, no damage number and no init or attack effect may
		// remain.
		Assert.DoesNotMatch(@"\(Clone\) \[0\.00\]|Damage\(Clone\)|init0\d\(Clone\)|att01\(Clone\)", shows[3]);
	}

	[Fact]
	public void MainMenuShowsTheChannelAndTheShopItsPrices()
	{
		using PlayerRun run = PlayerRun.Seasoned();
		string output = run.Play("key Return\nwait 8\nkey RightArrow\nkey RightArrow\nkey Return\nwait 1\nkey RightArrow\nkey RightArrow\nkey Return\nwait 1\nshow\n", ("GSDK_CHANNEL", "someTV"));
		Assert.Contains("channel \"someTV1.0.0\"", output);
		// The price texts run 5, 10, 20 and then repeat in the same order.
		Assert.Equal(new[] { "5元", "10元", "20元", "5元", "10元", "20元" }, Regex.Matches(output, "price \"(.*)\"").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void DiceFlipsWhileARandomNameIsRolled()
	{
		using PlayerRun run = new PlayerRun();
		string[] shows = run.Play("key Return\nwait 8\nkey Return\nshow\nwait 1\nshow\n").Split("> show");
		Assert.Contains("  dice\n", shows[1]);
		// The dice is in the dump taken right after Return and is gone a second later.
		Assert.DoesNotContain("dice", shows[2]);
	}
}

// The music and the paid skill: nothing on the screen shows them, so the game runs in-process, alone.
[Collection("engine")]
public class PrefabEngineTests
{
	static void Run(float seconds)
	{
		// Runs seconds * 30 frames, so each call advances the engine as if at 30 frames per
		// second.
		for (int i = 0; i < seconds * 30; i++)
			Engine.Frame();
	}

	// From the start screen to the main menu, then into level 1 as its team screen starts it.
	static AudioSource StartToBattle(out string mainMusic)
	{
		GameManager gm = PlayerRun.Game;
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("start");
		Run(0.1f);
		Engine.PressKey(KeyCode.Return);
		Run(8);
		AudioSource music = Engine.Roots().Last(r => r.name == "Audio(Clone)").GetComponent<AudioSource>();
		// The main music's clip name is captured now because the same AudioSource later holds the
		// battle clip.
		mainMusic = music.isPlaying ? music.clip.name : null;
		BattleApplication.currentlevel = gm.GetLevelInfo(1);
		UIControl.GetInstance().GotoBattle();
		Run(0.1f);
		// Right after GotoBattle the main music has stopped; the next five seconds let the battle
		// start its own clip.
		Assert.False(music.isPlaying);
		Run(5);
		return music;
	}

	static void Click(string path)
	{
		// Sends a pointer click straight to the battle panel's child at path, then runs 0.1
		// seconds so the click takes effect.
		UnityEngine.EventSystems.ExecuteEvents.Execute(BattlePanel.GetInstance().transform.FindChild(path).gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		Run(0.1f);
	}

	[Fact]
	public void MusicFollowsTheScenesAndThePause()
	{
		AudioSource music = StartToBattle(out string mainMusic);
		Assert.Equal("main", mainMusic);
		Assert.Equal("battle01", music.clip.name);
		Assert.True(music.isPlaying);
		Click("PauseBtn");
		Assert.False(music.isPlaying);
		Click("PausePanel/ContinueBtn");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void PaidSkillShakesTheCameraAndItsEffectGoes()
	{
		StartToBattle(out _);
		Run(6);
		Transform cam = Camera.main.transform;
		Vector3 rest = cam.localPosition;
		Battle.GetInstance().UseSkill();   // what the paid answer calls (NoticeSkill)
		bool shook = false, blasted = false;
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame();
			// Over 60 frames the camera must move at least once and some particle system must be
			// alive; afterwards the camera must be back at its rest position.
			shook |= cam.localPosition != rest;
			blasted |= BattlePanel.GetInstance().transform.GetComponentsInChildren<ParticleSystem>().Any(p => p.IsAlive(false));
		}
		Assert.True(shook && blasted);
		Assert.Equal(rest, cam.localPosition);
		Run(4);
		// After four more seconds, no skill(Clone) child may be left under the battle panel.
		Assert.DoesNotContain(BattlePanel.GetInstance().transform.Cast<Transform>(), t => t.name == "skill(Clone)");
	}
}
