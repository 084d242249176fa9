// The scenes the game's code names, built as their roots and the inspector values their scripts need.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
	public static void Build(string name)
	{
		switch (name)
		{
		case "start":
			Root("StartMenu").AddComponent<StartMenu>();
			break;
		case "loading":
			GameObject loading = Root("Loading");
			Child(loading, "Slider").AddComponent<Slider>();
			Child(loading, "Text").AddComponent<Text>();
			loading.AddComponent<Loading>();
			Root("Clear");
			break;
		case "main":
			Root("GameApplication").AddComponent<GameApplication>();
			break;
		case "battle":
			BuildGame();
			Root("BattleApplication").AddComponent<BattleApplication>();
			break;
		}
	}

	// "Game": the two castles' sides with their muzzles, and ten call positions a side.
	static void BuildGame()
	{
		GameObject game = Root("Game");
		Child(game, "back").AddComponent<SpriteRenderer>();
		Side(game, "castlered", "posred", RoleType.HERO, -8);
		Side(game, "castleblue", "posblue", RoleType.MONSTER, 8);
	}

	static void Side(GameObject game, string castleName, string posName, RoleType type, float x)
	{
		GameObject side = Child(game, castleName);
		side.transform.position = new Vector3(x, 0, 0);
		Child(side, "broke").AddComponent<SpriteRenderer>();
		Castle castle = side.AddComponent<Castle>();
		castle.type = type;
		castle.castles = new GameObject[] { Child(side, "castle") };
		for (int i = 0; i < 3; i++)
		{
			GameObject pao = Child(side, "pao" + i);
			pao.transform.position = new Vector3(x, 2 - 2 * i, 0);
			castle.paoPos.Add(pao.transform);
		}
		GameObject pos = Child(game, posName);
		float step = x < 0 ? 1 : -1;
		for (int i = 0; i < 10; i++)
		{
			// first five ranged (behind), last five melee (in front), two columns of five rows
			GameObject p = Child(pos, i.ToString());
			p.transform.position = new Vector3(x + step * (i < 5 ? 2 : 4), 2 - (i % 5), 0);
		}
	}

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		Engine.MarkBlank(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}
}
