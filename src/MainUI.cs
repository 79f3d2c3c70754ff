/*
 * Runs the main menu and hero-selection screen. Start shows ads and waits about four seconds
 * before it reveals the menu and selects the man by default. Play runs a camera clip and then
 * opens the choose UI. Play-chosen runs the jump-out clip and then StartFly, which sets up data,
 * map, camera and player for the fly start. curRole and preRole hold the highlighted and the other
 * hero, and they are swapped on each pick. Store, stats and music handlers hand off to the UI and
 * PlayerData singletons.
 */
using UnityEngine;
using System.Collections;

public class MainUI : MonoBehaviour {
	/// <summary>
	/// Assigned in Start.
	/// </summary>
	public static MainUI self;
	
	public GameObject MainMenu;
	public UISprite musicBtn;

	public GameObject ChoosePlayer;
 	public GameObject camera;
	
	public GameObject arrow;
	public GameObject PlayerWomen;
	public GameObject PlayerMan;
	public GameObject curRole;
	public GameObject preRole;
	
	public string choosePlayer = "action1";
	public string startJump = "action2";
	
	/// <summary>
	/// 1 selects the man and 2 the woman; 0 is set only briefly by SelectedDefault.
	/// </summary>
	public int selectedId = 1;
	/// <summary>
	/// Index 0 places the arrow over the man, index 1 over the woman.
	/// </summary>
	private Vector3[] arrowPos = new Vector3[]{new Vector3(-140,210,0),new Vector3(160,200,0)};
	
	
	void Start ()
	{
		self = this;	
		
		StartCoroutine("OnHelicopterReady");
		
		Adunion4Unity.Instance.showInterstitialAd("gamestart");
		Adunion4Unity.Instance.showBannerAd(7);
		
		Transform button = MainMenu.transform.Find("Anchor-RightBottom/Button");
		if(button != null)
		{
			DestroyObject(button.gameObject);
		}
	}
	
	/// <summary>
	/// OnEnable runs before the first Start, so the menu stays hidden until OnHelicopterReady
	/// reveals it.
	/// </summary>
	void OnEnable()
    {
        MainMenu.SetActiveRecursively(false);
        camera.transform.localPosition = Vector3.zero;
    }
	
	
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ExitGame();
		}
		
		// Checked every frame so the sprite follows musicOn even when another script changes it.
		if(PlayerData.self.musicOn)
		{
			musicBtn.spriteName = "12";
		}
		else
		{
			musicBtn.spriteName = "7";
		}
	}
	
	private void ExitGame()
	{
		Adunion4Unity.Instance.showInterstitialAd("gameexit");
		UI.self.ActiveConfirmExitUI(true);
	}
	
	IEnumerator OnHelicopterReady()
    {
        Debug.LogWarning ("OnHelicopterReady Start");
        // The two waits total 4 s before the menu appears and the default hero is picked.
        yield return new WaitForSeconds(2);
        Adunion4Unity.Instance.showBannerAd(7);//开屏图显示完显示底部广告
        yield return new WaitForSeconds(2);
        MainMenu.SetActiveRecursively(true);
        Debug.LogWarning ("OnHelicopterReady End");
		SelectedDefaultDealy(0);
    }
	
	//play
	private void OnPlay()
	{
		MainMenu.SetActiveRecursively(false);
		StartCoroutine("PlayChoosePlayerAnim");
	}
	
	IEnumerator PlayChoosePlayerAnim()
    {
        camera.animation[choosePlayer].wrapMode = WrapMode.Once;
        camera.animation[choosePlayer].speed = 1;
        camera.animation.Play(choosePlayer);
        yield return new WaitForSeconds(camera.animation[choosePlayer].length);
        UI.self.ActiveChooseUI(true);
    }
	
	//back
	private void ChoosePlayerBack()
	{
		UI.self.ActiveChooseUI(false);
        StartCoroutine("PlayBackAnim");
	}
	
	IEnumerator PlayBackAnim()
    {
        // Plays the clip backwards from its end time with ClampForever, waits one clip length, then
        // stops the camera animation and shows the menu again.
        camera.animation[choosePlayer].time = camera.animation[choosePlayer].length;
        camera.animation[choosePlayer].speed = -1;
        camera.animation[choosePlayer].wrapMode = WrapMode.ClampForever;
        camera.animation.Play(choosePlayer);
        yield return new WaitForSeconds(camera.animation[choosePlayer].length);
        camera.animation.Stop();
        MainMenu.SetActiveRecursively(true);
    }
	
	
	//play chosen
	private void ChoosePlayerPlay()
	{
		// The banner closes before gameplay starts.
		Adunion4Unity.Instance.closeBannerAd();
		UI.self.ActiveChooseUI(false);
		StartCoroutine("StartJump");	
	}
	
	/// <summary>
	/// Resets shared data and map 1 before the camera and player are set up for flying, then sets
	/// Running and swaps the menu UI for the playing UI.
	/// </summary>
	public void StartFly()
	{
		CameraFollow.self.FlashScreen();
				
		PlayerCtrl.self.IsPassCloud = false;
		DataManager.self.InitData();
		MapManager.self.InitMap(1);
		
		CameraFollow.self.Init(1);
		PlayerCtrl.self.Init();
		PlayerCtrl.self.enabled = true;
		PlayerCtrl.getThis.InitFly();
			
		GameMaster.SetState(GameState.Running);
		
		UI.self.ActiveBackGround(false);
		UI.self.ActiveMainUI(false);
		UI.self.ActivePlayingUI(true);
		UI.self.CheckFlyGuide();
		EnemyFishManager.self.DestroyAttack();
		PlayerCtrl.self.isFlyInSky = true;
        SoundManager.self.playBackSound();
	}
	
	IEnumerator StartJump()
    {
        camera.animation.Play(startJump);
        curRole.animation.Play("JumpOutPlane");
        yield return new WaitForSeconds(curRole.animation["JumpOutPlane"].length);
        StartFly();
    }
	
	//click
	private void ClickMan()
	{
		if(selectedId == 1)
			return;
		
		// Both coroutines stop so an earlier highlight cannot finish later and change the shader
		// on the wrong hero.
		StopCoroutine("BeSelected");
		StopCoroutine("DisSelected");
		
		arrow.transform.localPosition = arrowPos[0];
		
		selectedId = 1;
		
		curRole = PlayerMan;
		preRole = PlayerWomen;
		
		curRole.SetActiveRecursively(true);
		preRole.SetActiveRecursively(true);

		StartCoroutine("BeSelected");
		StartCoroutine("DisSelected");
	}
	
	private void ClickWomen()
	{
		// A woman who is not yet unlocked opens the unlock UI instead of being selected.
		if(!DataManager.self.isWomenActive)
		{
			UI.self.ActiveActiveRoleUI(true);
		}
		else
		{	
			if(selectedId == 2)
				return;
			
			StopCoroutine("BeSelected");
			StopCoroutine("DisSelected");
			
			arrow.transform.localPosition = arrowPos[1];
			
			selectedId = 2;
				
			curRole = PlayerWomen;
			preRole = PlayerMan;
				
			
			StartCoroutine("BeSelected");
			StartCoroutine("DisSelected");
		}
	}
	
	IEnumerator BeSelected()
    {
        curRole.animation.Sample();
        curRole.animation.Play("Selected");
		// The chosen hero gets this shader at once; DisSelected restores Diffuse on the other only
		// after its clip ends.
		curRole.GetComponentInChildren<SkinnedMeshRenderer>().material.shader = Shader.Find("iPhone/SolidTexture");
        
		Debug.Log("curRole.animation.Play Selected");
		
		Debug.Log(curRole.animation["Selected"].length);
		
		yield return new WaitForSeconds(curRole.animation["Selected"].length);
        
		curRole.animation.Play("SelectedIdle");
		
		Debug.Log("curRole.animation.Play SelectedIdle");
    }	
	
	IEnumerator DisSelected()
    {
        preRole.animation.Sample();
        preRole.animation.Play("DisSelected");
		Debug.Log("preRole.animation.Play DisSelected");
		
		Debug.Log(preRole.animation["DisSelected"].length);
		
		yield return new WaitForSeconds(preRole.animation["DisSelected"].length);
		
		preRole.GetComponentInChildren<SkinnedMeshRenderer>().material.shader = Shader.Find("Diffuse");
    }
	
	//store
	private void OnStore()
	{
		// preUI records the main menu as the screen the store returns to.
		UI.self.preUI = UI.self.MainMenuUI;
		UI.self.ActiveMainUI(false);
		UI.self.ActiveStoreUI(true);
	}

	
	//stat
	private void OnStat()
	{
		UI.self.ActiveMainUI(false);
		UI.self.ActiveStatUI(true);
	}
	
	//music
	private void OnMusic()
	{
		// Toggles music, saves it with the rest of the data and applies the volume.
		PlayerData.self.musicOn =!PlayerData.self.musicOn;
		PlayerData.self.Save();
		SoundManager.self.setVolum();
	}

	
	public void SelectedDefaultDealy(float delay =1){
		StartCoroutine("SelectedDefault",delay);
	}

	IEnumerator SelectedDefault(float delay){
        yield return new WaitForSeconds(delay);
		// Resetting to 0 lets ClickMan pass its guard even when the man is already selected.
		selectedId =0;
		ClickMan();
    }
	
	public static int curPage = 1;

}
