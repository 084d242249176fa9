/*
 * Bootstraps the battle scene. On first entry it builds the camera, UI canvas and audio from
 * prefabs, then initialises the game manager, shows the battle panel, binds the battle to the
 * "Game" object and starts a fight. The static fields are set before the scene loads and decide
 * which StartBattle overload runs.
 */
using UnityEngine;
using Spine;

public class BattleApplication : MonoBehaviour {

	public static GameMode gamemode;
	public static AIInfo aiinfo;
	public static LevelInfo currentlevel;

	void Awake () 
	{
		// A null UI transform means no UI has been built yet; when one exists, this block is
		// skipped and the existing camera, canvas and audio stay as they are.
		if(UIControl.GetInstance().transform == null)
		{
			GameObject cameraobj = Resources.Load("UI/Camera") as GameObject;
			GameObject _camera = Instantiate(cameraobj) as GameObject;
			
			GameObject uiobj = Resources.Load("UI/UI") as GameObject;
			GameObject ui = Instantiate(uiobj) as GameObject;
			UIControl.GetInstance().Init(ui.transform);
			UIControl.GetInstance().transform.GetComponent<Canvas>().worldCamera = _camera.GetComponent<Camera>();
			MainPanel.GetInstance().Show(false);

			GameObject audioobj = Resources.Load("Audio") as GameObject;
			Instantiate(audioobj);
		}
		GameManager.GetInstance().Init();

		UIControl.GetInstance().Show(true);
		if(!GameManager.GetInstance().guiding)
			UIControl.GetInstance().changeUIImmediately(BattlePanel.GetInstance().transform.gameObject);
		BattlePanel.GetInstance().Show(true);

		Battle.GetInstance().Init(GameObject.Find("Game").transform);

		// A chosen level always wins. Without one, an AI opponent starts the argument-less battle.
		// With neither, the level for id 15 is fetched and stored, because Monster.InitSelf later
		// reads currentlevel.
		if(currentlevel == null)
		{
			if(aiinfo != null)
			{
				Battle.GetInstance().StartBattle();
			}
			else
			{
				currentlevel = GameManager.GetInstance().GetLevelInfo(15);
				Battle.GetInstance().StartBattle(currentlevel);
			}
		}
		else
		{
			Battle.GetInstance().StartBattle(currentlevel);
		}
	}

	void Start ()
	{
		SoundManager.ChangeMusic("battle01");
		if(GameObject.Find("Clear"))
		{
			Destroy(GameObject.Find("Clear"));
		}
	}

	void Update () {
	
	}
}
