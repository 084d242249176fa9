/*
 * Boots the front-end scene in one of two ways. On a first start it instantiates the camera, UI
 * canvas and audio prefabs, then sends the player to naming, to a tutorial step or to the main
 * panel. On later starts, when the UI built earlier still exists, it reshows the main panel and
 * reopens the screen chosen by the static backtype, may offer a gift on a 60% roll, and unlocks
 * robbery once the level record passes 10. Update drives a timer that refreshes the main panel's
 * red-point markers every 5 seconds.
 */
using UnityEngine;

public class GameApplication : MonoBehaviour {

    public bool levelopen;

    /// <summary>
    /// Static, so it survives across instances of this component; it selects which panel the return
    /// branch of Start reopens.
    /// </summary>
    public static BackType backtype;
    /// <summary>
    /// Set instead of opening the gift at once when the player returns to the pub, training or
    /// castle screens.
    /// </summary>
    public static bool openGift;
	// Use this for initialization
	void Start () {

        // Copies the inspector flag into the static alllevelopen, so code with no reference to
        // this component can read it.
        alllevelopen = levelopen;
		GameManager.GetInstance().Init();

        // Decided before the branches so it can also suppress the gift roll, but it only takes
        // effect in the return branch, where UnlockRob is called.
        bool unlockrob = false;

        if (GameManager.GetInstance().savedata.account.unlockrob ==0 && GameManager.GetInstance().GetLevelRecord() >10)
        {
            unlockrob = true;
        }

        // A null UI root means the canvas has not been built yet, so this branch creates the
        // camera, UI and audio; otherwise the existing UI is reused.
        if (UIControl.GetInstance().transform == null)
        {
           
            GameObject cameraprefab = Resources.Load("UI/Camera") as GameObject;
            GameObject camera = GameObject.Instantiate(cameraprefab) as GameObject;

            GameObject uiprefab = Resources.Load("UI/UI") as GameObject;
          GameObject uiobj = GameObject.Instantiate(uiprefab) as GameObject;

            UIControl.GetInstance().Init(uiobj.transform);
            // Runs after Init, because Init is what gives UIControl the transform read here; the
            // canvas is then bound to the camera just created.
            UIControl.GetInstance().transform.GetComponent<Canvas>().worldCamera = camera.GetComponent<Camera>();


            GameObject audioprefab = Resources.Load("Audio") as GameObject;
            GameObject.Instantiate(audioprefab);

				BattlePanel.GetInstance().Show(false);
                MainPanel.GetInstance().Show(true);

                GoldFactoryPanel.GetInstance().GetOfflineReward();
                //登陆时进行离线计算

                if (GameManager.GetInstance().savedata.account.nickname == "0")
                {
                    // A nickname of "0" marks an account that has not been named; the naming panel
                    // opens and the gold factory panel is prepared hidden.
                    MainPanel.GetInstance().OpenNamePanel();

                    // Builds the factory panel only if none exists, and calls Init before
                    // UpdateData so the panel has a transform to fill.
                    if (GoldFactoryPanel.GetInstance().transform == null)
                    {
                        GameObject factory = Resources.Load("UI/GoldFactoryPanel") as GameObject;
                        GameObject factoryobj = Instantiate(factory) as GameObject;
                        factoryobj.SetActive(false);
                        // Parenting comes before the scale and position resets, so those values
                        // apply relative to InitPanel.
                        factoryobj.transform.SetParent(MainPanel.GetInstance().transform.FindChild("InitPanel"));
                        factoryobj.name = "GoldFactoryPanel";
                        factoryobj.transform.localScale = Vector3.one;
                        factoryobj.transform.localPosition = Vector3.zero;
                        GoldFactoryPanel.GetInstance().Init(factoryobj.transform);
                        GoldFactoryPanel.GetInstance().UpdateData();
                    }
                }
                else
                {
                    // lead[0] holds tutorial progress: 0, 1 and 2 start guide steps 1, 2 and 3,
                    // and any other value goes straight to the main panel.
                    if (GameManager.GetInstance().savedata.account.lead[0] == 0)
                    {
                        UIControl.GetInstance().InitGuide(1);
                    }
                    else if (GameManager.GetInstance().savedata.account.lead[0] == 1)
                    {
                        UIControl.GetInstance().InitGuide(2);
                    }
                    else if (GameManager.GetInstance().savedata.account.lead[0] == 2)
                    {
                        UIControl.GetInstance().InitGuide(3);
                    }
                    else
                    {
                        UIControl.GetInstance().changeUIImmediately(MainPanel.GetInstance().transform.gameObject);
                    }
                }
            
        }
        else
        {
            UIControl.GetInstance().Show(true);
            MainPanel.GetInstance().Show(true);
            UIControl.GetInstance().changeUIImmediately(MainPanel.GetInstance().transform.gameObject);

            // A player still at tutorial stage 1 resumes guide step 2 and gets no gift roll, panel
            // restore or robbery unlock.
            if (GameManager.GetInstance().savedata.account.lead[0] == 1)
            {
                UIControl.GetInstance().InitGuide(2);
            }
            else {

                bool open = false;

                // Integer Random.Range excludes 100, so values 0 to 59 give a 60% chance; no gift
                // is rolled on a start that unlocks robbery.
                if (Random.Range(0, 100) < 60 && !unlockrob)
                {
                    open = true;
                }


                // MAIN opens the gift at once; PUB, TRAIN and CASTLEUP set openGift and then open
                // their panel; BATTLE and BATTLEGIVEUP reopen the panel of the mode just played.
                switch (backtype)
                {
                    case BackType.MAIN:
                        if (open)
                        {
                            MainPanel.GetInstance().OpenGift();

                        }

                        break;
                    case BackType.PUB:
                        if (open)
                        {
                            openGift = true;
                        }
                        MainPanel.GetInstance().PubBtn();
                        break;
                    case BackType.TRAIN:
                        if (open)
                        {
                            openGift = true;
                        }
                        MainPanel.GetInstance().TrainBtn();
                        break;
                    case BackType.CASTLEUP:
                        if (open)
                        {
                            openGift = true;
                        }
                        MainPanel.GetInstance().CastleBtn();
                        break;
                    case BackType.BATTLE:
                    case BackType.BATTLEGIVEUP:
                        if (BattleApplication.gamemode == GameMode.LEVEL)
                        {
                            if (BattleApplication.currentlevel != null)
                            {
                                if (LevelPanel.GetInstance().transform)
                                {

                                    LevelPanel.GetInstance().Show(true);
                                    // Levels come in groups of 20: id 21 gives (20 / 20) + 1 =
                                    // group 2, and id 20 gives (19 / 20) + 1 = group 1.
                                    LevelPanel.GetInstance().ChooseBigLevel((BattleApplication.currentlevel.id - 1) / 20 + 1);

                                    // The remainder picks the slot within the group, with 0
                                    // meaning the last slot: id 40 gives 0, shown as 20, and id 41
                                    // gives slot 1.
                                    int smalllevel = BattleApplication.currentlevel.id % 20;

                                    LevelPanel.GetInstance().transform.FindChild("smalllevel").GetComponent<ControlUITV>().ChangeChooseBtn(smalllevel == 0 ? 20 : smalllevel);
                                }

                                if (backtype == BackType.MAIN&&open) {
                                    MainPanel.GetInstance().OpenGift();
                                }
                            }
                        }
                        else if (BattleApplication.gamemode == GameMode.ROB)
                        {
                            if (RobPanel.GetInstance().transform)
                            {

                                RobPanel.GetInstance().Show(true);
                                if (backtype == BackType.MAIN && open)
                                {
                                    MainPanel.GetInstance().OpenGift();
                                }


                            }
                        }
                        else if (BattleApplication.gamemode == GameMode.ARENA)
                        {
                            if (ArenaPanel.GetInstance().transform)
                            {
                                ArenaPanel.GetInstance().Show(true);

                                if (backtype == BackType.MAIN && open)
                                {
                                    MainPanel.GetInstance().OpenGift();
                                }


                            }
                        }
                        break;
                }


                // The unlock is applied, announced and then reflected on the main panel, in that
                // order, after the panel routing above.
                if (unlockrob)
                {
                    GameManager.GetInstance().UnlockRob();
                    NoticeUnlockRob.GetInstance().Show(true);
                    MainPanel.GetInstance().RefreshRob();
                }
            }



            // Main music is switched on for every return to this scene, including the
            // tutorial-stage-1 case.
            SoundManager.ChangeMusic("main");
        }
	}


    public static bool alllevelopen=false;
	// Update is called once per frame
    float redtimeCounting = 55;

    /// <summary>
    /// redtimeCounting starts at 55, so the first frame already passes the 5-second mark and
    /// refreshes red points at once; after that it resets to 0 and refreshes every 5 seconds.
    /// Pressing S opens the gift panel directly.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            MainPanel.GetInstance().OpenGift();
        }

        redtimeCounting += Time.deltaTime;
        if (redtimeCounting >= 5)
        {
            MainPanel.GetInstance().RefreshRedPoint();
            redtimeCounting = 0;
        }
    }
}
