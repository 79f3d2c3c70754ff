/*
 * Drives the hero's animation clips, sound effects, dust, ragdoll and clothing, reached through
 * the static self so other game code calls the play methods. Transition clips such as
 * jump-into-water, jump-into-sky and end-fly clear canPlayRun, and a coroutine sets it back once
 * the clip's length has passed. Until then playRun and playSwim do nothing. The same timing
 * pattern drives isPlayJump, so a jump cannot restart mid-air, and the idle clip, which starts the
 * Running state when it ends. Most sounds play only while PlayerData.self.musicOn is set.
 */
using UnityEngine;
using System.Collections;

public class ModelControl : MonoBehaviour {
	
	public string[] jumpName;
	public string[] slideName;
	public string skateName;
	public string idleName;
	private string headName = "Head";
	private string anryName = "Angry";
	
	public AudioSource hitWallSound;
	public AudioSource slideSound;
	public AudioSource fallSound;
	public AudioSource runSound;
	public AudioSource jumpSound;
	public AudioSource swimSound;
	public AudioSource dieSound;
	public AudioSource turnSound;
	private string curAction;
	private string preAction;
	public GameObject book;
	
	public GameObject ragdollPrefab;
	private GameObject ragdoll;
	public Texture2D[] clothes;
	public Transform clothTrans;
	
	public Animation ani;
	public GameObject Dust;
	
	/// <summary>
	/// Assigned in Awake, so callers must not use it before this object has awakened.
	/// </summary>
	public static ModelControl self;
	
	
	private bool isPlayJump = false;
	private string aniName;
	private string runName = "Run";
	private string fallName = "Fly";
	private string coastName = "Coast";
	private string swimName = "Swim";
	private string turnLeft = "TurnLeft";
	private string turnRight = "TurnRight";
	
	private string jumpWaterName = "JumpWater";
	private string jumpFallName = "JumpFly";
	
	private string endFlyName = "EndFly";
	
	/// <summary>
	/// While false, playRun and playSwim ignore calls; set back by the coroutine that cleared it.
	/// </summary>
	public bool canPlayRun = true;
	
	
	void Awake () {
		self = this;
		
		// playRun overwrites this on every call (2.0 when accelerating, 1.1 otherwise).
		ani[runName].speed = 1.2f;
	}
	
	// Update is called once per frame
	void Update () {
		// Stop rewinds every clip each paused frame, so the next play call starts its clip from
		// the beginning.
		if(GameMaster.gameState==GameState.Pause)
		{
			ani.Stop();
		}
		// The book is shown only while the idle clip plays.
		if(book==null)
			return;
		if(!ani.IsPlaying(idleName))
		{
			book.SetActiveRecursively(false);
		}
		else
		{
			book.SetActiveRecursively(true);
		}
	}
	
	public void playJumpIntoWater()
	{
		canPlayRun = false;
		StartCoroutine("PlayJumpIntoWater");
	}
	
	IEnumerator PlayJumpIntoWater()
    {
        ani.Play(jumpWaterName);
        // WaitForSeconds counts scaled time, so a 1.5 s clip keeps running blocked for 1.5 s.
        yield return new WaitForSeconds(ani[jumpWaterName].length);
		
		canPlayRun = true;
    }
	
	
	
	public void playJumpIntoSky()
	{
		canPlayRun = false;
		StartCoroutine("PlayJumpIntoSky");
	}	
	
    IEnumerator PlayJumpIntoSky()
    {
        // Rewind first so a clip played earlier blends in from its first frame, not where it
        // stopped.
        ani[jumpFallName].time = 0.0f;
        // The hero moves at 30 without gravity for the clip, then at 50 with gravity, no
        // invincibility and the camera following again.
        PlayerCtrl.self.m_moveSpeed = 30;
        PlayerCtrl.self.useGravity = false;

        ani.CrossFade(jumpFallName);
        yield return new WaitForSeconds(ani[jumpFallName].length);

        canPlayRun = true;
        CameraFollow.self.SetFollow(true);
        PlayerCtrl.self.invincible = false;
        PlayerCtrl.self.useGravity = true;
        PlayerCtrl.self.m_moveSpeed = 50;
    }
	
	
	
	public void PauseAnim(){
		ani.Stop();
	}
	
	public void playRun()
	{
		if(canPlayRun)
		{
			if(DataManager.self.isAccel)
			{
				ani[runName].speed=2.0f;
			}
			else
			{
				ani[runName].speed=1.1f;
			}
			// curAction is written only here and by the turn methods, so after a jump or slide it
			// can still equal runName and the run clip snaps in with Play instead of blending.
			if(curAction==runName)
			{
				ani.Play(runName);
			}
			else
			{
				curAction = runName;
				ani.CrossFade(runName);
			}
			// The isPlaying check keeps the looping run sound from restarting on every call.
			if (PlayerData.self.musicOn && runSound != null && !runSound.isPlaying)
			{
				runSound.Play();	
			}
		}
	}
	
	public void playDie()
	{
		
		ani["Die"].speed = 0.5f;
		ani.Play("Die");
	}
	
	public void playDieSound()
	{
		if (PlayerData.self.musicOn)
			dieSound.Play();
	}
	
	public void playFall()
	{
		ani.Play(fallName);
	}
	
	public void playCoast()
	{
		ani.CrossFade(coastName);
	}
	
	public void playSwim()
	{
		if(canPlayRun)
		{
			if(DataManager.self.isAccel)
			{
				ani[swimName].speed=2.0f;
			}
			else
			{
				ani[swimName].speed=1.0f;
			}
			ani.Play(swimName);
			if (swimSound != null  &&  !swimSound.isPlaying && PlayerData.self.musicOn)
			{
				swimSound.Play();	
			}
		}
	}

	
	public void playTurnLeft()
	{
		if (!turnSound.isPlaying && PlayerData.self.musicOn)
		{
			turnSound.Play();	
		}
		curAction = turnLeft;
		ani.Play(turnLeft);
		
		
		// Dust appears 3 units ahead of the player, turned 270 degrees about X.
		GameObject.Instantiate(Dust,PlayerCtrl.self.gameObject.transform.position+PlayerCtrl.self.gameObject.transform.forward*3.0f,Quaternion.Euler(270,0,0));
	}
	
	
	public void playTurnRight()
	{
		if (!turnSound.isPlaying && PlayerData.self.musicOn)
		{
			turnSound.Play();	
		}
		curAction = turnRight;
		ani.Play(turnRight);
		
		GameObject.Instantiate(Dust,PlayerCtrl.self.gameObject.transform.position+PlayerCtrl.self.gameObject.transform.forward*3.0f,Quaternion.Euler(270,0,0));
	}
	
	
	public void playJump()
	{
		// Calls made while isPlayJump is true are ignored.
		if (!isPlayJump)
		{
			// The int Random.Range excludes its upper bound, so with three names the index is 0 to
			// 2; jumpName must not be empty.
			aniName = jumpName[Random.Range(0, jumpName.Length)];
			ani.Play(aniName);
			// Started by name so StopJump can stop it with StopCoroutine.
			StartCoroutine("Jump", aniName);	
			if (runSound != null  &&  runSound.isPlaying)
			{
				runSound.Stop();	
			}
		}
		else
		{
			
		}
	}
	
	public void StopJump()
	{
		// Rewinds every jump clip and clears the flag so the next playJump starts at once.
		StopCoroutine("Jump");
		foreach(string s in jumpName){
			ani[s].time = 0;
		}
		isPlayJump = false;
	}
	
	IEnumerator Jump(string aniName)
	{
		isPlayJump = true;
		yield return new WaitForSeconds(ani[aniName].length);
        
		isPlayJump = false;
	}
	
	public void playSlide()
	{
		aniName = slideName[Random.Range(0, slideName.Length)];
		ani.Play(aniName);
		if (runSound != null  &&  runSound.isPlaying)
		{
			runSound.Stop();	
		}
		if (slideSound != null  &&  !slideSound.isPlaying && PlayerData.self.musicOn)
		{
			slideSound.Play();
		}
		
	}
	
	public void playSkate()
	{
		ani.Play(skateName);	
	}
	
	public void playIdle()
	{
		StartCoroutine("PlayIdle");
	}
	
	IEnumerator PlayIdle()
	{
		ani.Play(idleName);
		// When the idle clip ends, the game switches to Running and background music starts.
		yield return new WaitForSeconds(ani[idleName].length);
		
		GameMaster.SetState(GameState.Running);
		SoundManager.self.playBackSound();
	}
	
	public void PlayHead()
	{
		ani.Play(headName);
	}
	
	public void PlayAngry()
	{
		ani.Play(anryName);
	}
	
	public void PlayEndFly()
	{
		canPlayRun =false;
		StartCoroutine("PlayEndFlyAni");	
	}
	
	IEnumerator PlayEndFlyAni()
    {
        ani.Play(endFlyName);
        yield return new WaitForSeconds(ani[endFlyName].length);
		canPlayRun = true;
    }
	
	public void StopPlay()
	{
		ani.Stop();
	}
	
	public void HitWallSound(){
		if(hitWallSound==null || hitWallSound.isPlaying)
			return;
		hitWallSound.Play();
	}
	
	public void JumpSound(){
		if (PlayerData.self.musicOn)
			jumpSound.Play();
		Debug.LogWarning("Play jump sound");
	}
	
	public void FallSound(){
		if(fallSound!=null && !fallSound.isPlaying)
			fallSound.Play();
	}
	
	public void EnableRagdoll(){
		// Hides the model and all its children, then spawns the ragdoll at the same position and
		// rotation; DisableRagdoll reverses both.
		gameObject.SetActiveRecursively(false);
		ragdoll = (GameObject)Instantiate(ragdollPrefab,transform.position,transform.rotation);
	}
	
	public void DisableRagdoll(){
		gameObject.SetActiveRecursively(true);
		if(ragdoll!=null){
			Destroy(ragdoll);
			ragdoll=null;
		}
	}
	
	public void ChangeClothes(int index){
		// Uses sharedMaterial, so the texture changes for every renderer using that material;
		// index must be within clothes.
		clothTrans.renderer.sharedMaterial.SetTexture("_MainTex",clothes[index]);
	}
	
	
	
	public void setRevivePose()
	{
		// Theme 2 picks the swim clip, themes 1 and 6 the fly clip, any other the run clip; Sample
		// applies that pose at once.
		if(MapManager.self.GetCurMapTheme() == 2)
		{
			ani.Play(swimName);
		}
		else if(MapManager.self.GetCurMapTheme() == 1 || MapManager.self.GetCurMapTheme() == 6)
		{
			ani.Play(fallName);
		}
		else
		{
			ani.Play(runName);
		}
		ani.Sample();
	}
}
