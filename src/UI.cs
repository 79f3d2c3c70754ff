/*
 * Holds the game's UI panels and switches them for the menu, play, pause, store, stats, revive and
 * guide screens, mostly through NGUITools.SetActive. It also drives game flow: pausing, a
 * three-second resume countdown, revive, restarting a run in theme 5 through MapManager, and guide
 * gestures sent to the guide panel by message name. Other classes reach it through the static self
 * set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI : MonoBehaviour
{
    private DataManager data;

    public GameObject PauseUI;
    public GameObject MainMenuUI;
    public GameObject PlayingUI;
    public GameObject AccountUI;
    public GameObject StoreUI;
    public GameObject StatUI;
    public GameObject ChooseUI;
    public GameObject BackGround;
    public GameObject ReviveUI;
	public GameObject GuideUI;
    public GameObject ActiveRoleUI;
    public GameObject ConfirmExitUI;
    public UISprite CountNum;



    public static UI self;
    void Start()
    {
        self = this;
        data = DataManager.self;
        // The countdown sprite starts hidden and is made visible only while a resume counts down.
        CountNum.alpha = 0;
	}


    public void MainMenu()
    {
        // Leaving for the menu hides the player, returns every map piece through DestroyAllMap and
        // saves the data.
        NGUITools.SetActive(data.Player.gameObject, false);

        MapManager.self.DestroyAllMap();
        data.SaveData();
    }

    public void CheckFlyGuide()
    {
        if (DataManager.self.isFlyGuide)
        {
            StartCoroutine("FlyGuide");
        }
    }

    /// <summary>
    /// Waits two seconds, then opens the guide panel, sets showFlyGuide and asks the panel for the
    /// swipe gesture.
    /// </summary>
    IEnumerator FlyGuide()
    {
        yield return new WaitForSeconds(2);

        self.ActiveGuideUI(true);
        showFlyGuide = true;
        GuideUI.SendMessage("ShowSwapGesture");
    }

    public void ActivePlayingUI(bool active)
    {
        NGUITools.SetActive(PlayingUI, active);
    }

    public void ActiveMainUI(bool active)
    {
        NGUITools.SetActive(MainMenuUI, active);
        if (active) MainUI.self.SelectedDefaultDealy(0f);
    }

    public void ActiveStoreUI(bool active)
    {
        NGUITools.SetActive(StoreUI, active);
    }

    public void ActiveStatUI(bool active)
    {
        NGUITools.SetActive(StatUI, active);
    }

    public void ActivePauseUI(bool active)
    {
        NGUITools.SetActive(PauseUI, active);
    }

    public void ActiveChooseUI(bool active)
    {
        NGUITools.SetActive(ChooseUI, active);
    }

    public void ActiveAccountUI(bool active)
    {
        NGUITools.SetActive(AccountUI, active);
    }

    public void ActiveBackGround(bool active)
    {
        NGUITools.SetActive(BackGround, active);
    }

    public void ActiveReviveUI(bool active)
    {
        NGUITools.SetActive(ReviveUI, active);
    }

    public void ActiveConfirmExitUI(bool active)
    {
        NGUITools.SetActive(ConfirmExitUI, active);

    }

    public GameObject preUI;

    public void ActiveGuideUI(bool active)
    {

        // Showing the panel sets its active flag directly, while hiding it goes through
        // NGUITools.SetActive.
        if (active)
        {
            GuideUI.active = active;
        }
        else
        {
            NGUITools.SetActive(GuideUI, active);
        }


    }

    public void ActiveActiveRoleUI(bool active)
    {
        NGUITools.SetActive(ActiveRoleUI, active);
    }

    public void AcountToShore()
    {
        ActiveAccountUI(false);
        // Remembers the account screen, so ExitStore returns there instead of to the main menu.
        preUI = AccountUI;
        ActiveStoreUI(true);
    }



    public void Revive()
    {
        // Revives the player, restores the playing panel and resumes with isInvisible set, so
        // SetInvisible runs once the countdown ends.
        PlayerCtrl.self.Revive();

        ActivePlayingUI(true);

        Resume(true);

    }

    public void Restart()
    {
        // When IsPassCloud holds, the run is rebuilt in place from theme 5. Game state, data,
        // player controller, map, camera and enemy attacks are all reset before the player returns
        // to Normal mode. Otherwise MainUI.StartFly starts over.
        if (PlayerCtrl.self.IsPassCloud)
        {
            GameMaster.SetState(GameState.GameStart);
            data.InitData();
            PlayerCtrl ctrl = data.Player.GetComponent<PlayerCtrl>();
            ctrl.enabled = true;
            MapManager.self.InitMap(5);
            ctrl.Init();
            CameraFollow.self.Init(5);

            EnemyFishManager.self.DestroyAttack();
            PlayerCtrl.self.SetStatusChange(MapMode.Normal);
        }
        else
        {
            MainUI.self.StartFly();
        }
    }

    public void Store()
    {

        print("preEntry");

    }

    public void Pause()
    {
        // Acts only while running and not already paused, so repeated calls do nothing. It sets
        // gameState directly, shows an interstitial ad, pauses the music and swaps the playing
        // panel for the pause panel.
        if (!data.isPause && GameMaster.gameState == GameState.Running)
        {
            data.isPause = true;
            Adunion4Unity.Instance.showInterstitialAd("gamepause");
            GameMaster.gameState = GameState.Pause;

            SoundManager.self.pauseBackSound();

            NGUITools.SetActive(PlayingUI, false);

            NGUITools.SetActive(PauseUI, true);
        }
    }

    public void Resume(bool isInvisible = false)
    {
        print("Resume");
        StartCoroutine(waitForResume(isInvisible));
    }

    IEnumerator waitForResume(bool isInvisible)
    {
        // Counts 3, 2, 1 in one-second steps while the game is held in Pause. It then clears
        // isPause, hides the counter and resets it to num3 for the next use. Invisibility is
        // applied if asked, the music restarts, and Running is set last.
        CountNum.alpha = 1;
        CountNum.spriteName = "num3";

        GameMaster.SetState(GameState.Pause);

        yield return new WaitForSeconds(1);

        CountNum.spriteName = "num2";

        yield return new WaitForSeconds(1);

        CountNum.spriteName = "num1";

        yield return new WaitForSeconds(1);

        data.isPause = false;

        print("GameMaster.gameState:" + GameMaster.gameState);
        CountNum.alpha = 0;
        CountNum.spriteName = "num3";
        if (isInvisible)
        {
            DataManager.self.SetInvisible();
        }


        SoundManager.self.playBackSound();

        GameMaster.SetState(GameState.Running);

    }

    public void AccountMainMenu()
    {
        AccountUI.SetActiveRecursively(false);
        // Sets MainUI's page to 1 before the main menu tree is shown.
        MainUI.curPage = 1;
        MainMenuUI.SetActiveRecursively(true);
    }


    public void ExitStore()
    {
        ActiveStoreUI(false);

        // Goes back to the account screen when preUI marks it as the store's origin, and otherwise
        // to the main menu.
        if (preUI == AccountUI)
        {
            ActiveAccountUI(true);
        }
        else
        {
            ActiveMainUI(true);
        }

    }

    public void ExitStat()
    {
        ActiveStatUI(false);
        ActiveMainUI(true);
    }


    public void ShowGuideGesture(TurnMode mode, bool isLoop)
    {
        // Turns the guide panel on if needed, then maps the turn type to a gesture message with
        // isLoop as its argument. Turn types not listed send nothing.
        if (!GuideUI.active)
        {
            GuideUI.active = true;
        }
        switch (mode)
        {
            case TurnMode.Down:
                GuideUI.SendMessage("ShowDownGesture", isLoop);
                break;
            case TurnMode.Jump:
                GuideUI.SendMessage("ShowUpGesture", isLoop);
                break;
            case TurnMode.Left:
                GuideUI.SendMessage("ShowLeftGesture", isLoop);
                break;
            case TurnMode.Right:
                GuideUI.SendMessage("ShowRightGesture", isLoop);
                break;
            case TurnMode.LeftHalf:
                GuideUI.SendMessage("ShowSwapLeft", isLoop);
                break;
        }

    }
    public bool showFlyGuide;
	
	
	private void ConfirmExit(){
		// Closes the banner ad before quitting.
		Adunion4Unity.Instance.closeBannerAd();
		Application.Quit();
	}
	
	/// <summary>
	/// This method and the two that follow open ad-plugin links or an interstitial, each chosen by
	/// its placement key.
	/// </summary>
	void MoreGame() {
		Adunion4Unity.Instance.linkTo("moregame");
	}
	
	private void Rate(){
	
		Debug.Log("Rate");
		Adunion4Unity.Instance.linkTo("gamescore");
		
	}
	void AdBox() {
		Adunion4Unity.Instance.showInterstitialAd("gamegift");
	}

}
