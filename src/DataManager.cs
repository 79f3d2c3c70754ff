/*
 * Holds the state of one run and the player's saved progress in a single instance that other
 * scripts reach through self. Awake and InitData load records, totals, upgrade levels and tutorial
 * flags from PlayerPrefs, and SaveData writes them back after a run. A power-up pickup sets a flag
 * and a timer whose length depends on the upgrade level. Update counts those timers down while the
 * game is not paused, and in the last three seconds of speed boost or invincibility setFlashEffect
 * blinks and tints the player's skinned mesh. Material swaps go through PlayerCtrl.self and
 * MainUI.self.
 */
using UnityEngine;

public class DataManager : MonoBehaviour {
	public static DataManager self;
	public bool isPause;
	public int Life = 2;
	public int Score = 0;
	public int Distance = 0;
	public int Coin = 0;

	public Transform Player;
	
	public GameObject accFlame;
	public GameObject[] props;
	public float speed = 0;
	public float xOffset = 0;
	public float yOffset = 0;
	public float SpeedMulti = 1.0f;
	public float MaxOffset = 2.0f;
	public PlayerStatus status = PlayerStatus.Run;

	public bool isSkate = false;
	public float MoveSpeed = 1.0f;
	public float JumpSpeed = 10.0f;
	public bool isGrounded = true;
	public float time;
	public bool isLTurnAbled;
	public bool isRTurnAbled;
	
	public int ValueCoin = 1;
	public int ValueTreasure = 100;
	public int ValueMagnet = 20;
	public int ValueAccel = 20;
	public int ValueInvisible = 20;
	
	public float TimeAccel = 3.0f;
	public float TimeMagnet = 6.0f;
	public float TimeInvisible = 6.0f;

	public bool isMagnet = false;
	public bool isAccel = false;
	public bool isInvisible = false;
	
	public int LevelTreasure;
	public int LevelMagnet;
	public int LevelAccel;
	public int LevelInvisible;
	public int MaxPropLevel = 5;
	
	public int TotalScore;
	public int TotalCoin;
	public int TotalDistance;
	
	public int LastScore;
	public int LastDistance;
	public int LastCoin;
	
	public int MaxScore;
	public int MaxDistance;
	public int MaxCoin;
	
	public bool isWomenActive;
	
	public Material girl1,girl2,man1,man2;
	/// <summary>
	/// Counts calls to setFlashEffect during a blink cycle and returns to 0 when a cycle ends.
	/// </summary>
	private int flashFrame;
	public bool isFlyGuide;
	public bool isRunGuide;
	public bool isHorizontalGuide;
	public bool isFishGuide;
	
	public GameObject[] UXObstacles;

	// Use this for initialization
	void Awake () {
		// self is set before ReadData, so other scripts can use it from their own Start.
		self = this;
		ReadData ();
	}

	// Use this for initialization
	void Start () {
	
	}

	public void InitData(){
		Life = 2;
		Score = 0;
		Distance = 0;
		Coin = 0;
		speed = 26;
		SpeedMulti = 1.0f;
		Player.gameObject.SetActive (true);
		Player.rotation = Quaternion.Euler (0, 90, 0);
		Player.position = Vector3.zero;
		
		isLTurnAbled = false;
		isRTurnAbled = false;
		isPause = false;
		isSkate = false;
		isMagnet = false;
		isAccel = false;
		isInvisible = false;
		
		// These zeroes don't last: ReadData below runs CheckUpgrade, which resets the timers to
		// values based on upgrade levels.
		TimeAccel = 0;
		TimeMagnet = 0;
		TimeInvisible = 0;
		status = PlayerStatus.Run;
		ReadData ();
	}
	
	// Update is called once per frame
	void Update () {
		if (isPause) {
			return;
		}
		if (isMagnet && TimeMagnet > 0) {
			TimeMagnet -= Time.deltaTime;
			if (TimeMagnet <= 0) {
				isMagnet = false;
				PlayerCtrl.self.ShowMagnetParticle(false);
			}
		}
		if (isAccel && TimeAccel > 0) {
			TimeAccel -= Time.deltaTime;
			// Under three seconds left, the player blinks each frame until the timer runs out.
			if(TimeAccel < 3f){
				setFlashEffect(true);
			}
			if (TimeAccel <= 0) {
				setFlashEffect(false);
				isAccel = false;
			}
		}
		if (isInvisible && TimeInvisible > 0) {
			TimeInvisible -= Time.deltaTime;
			if(TimeInvisible < 3f){
				setFlashEffect(true);
			}
			if (TimeInvisible <= 0) {
				setFlashEffect(false);
				isInvisible = false;
			}
		}

	}
	
	float GetSpeedMulti () {
		float speedMulti = 1.0f;
		// The checks use strict >, so exactly 50000 still gives 2.5. With a speed boost, a
		// distance of 6000 gives 2.0 + 1 = 3.0, and the cap holds every boosted value at 3.0 or
		// less.
		if (Distance > 50000f) {
			speedMulti = 3f;
		} else if (Distance > 10000f) {
			speedMulti = 2.5f;
		} else if (Distance > 5000f) {
			speedMulti = 2.0f;
		} else if (Distance > 2000f) {
			speedMulti = 1.5f;
        } else {
	        speedMulti = 1f;
		}

		if (isAccel) {
			return Mathf.Min (speedMulti + 1.0f, 3.0f);
		} else {
			return speedMulti;
		}
	}
	
	public void SaveData () {
		// Each record keeps the higher of the stored value and this run's value: a stored MaxScore
		// of 800 and a Score of 500 leaves 800. With no key saved yet, this run's values are
		// written as they are.
		if (PlayerPrefs.HasKey ("MaxScore")) {
			MaxScore = Mathf.Max(PlayerPrefs.GetInt ("MaxScore", 0), Score);
			MaxDistance = (int)Mathf.Max(PlayerPrefs.GetFloat ("MaxDistance", 0f), Distance);
			MaxCoin = Mathf.Max (PlayerPrefs.GetInt ("MaxCoin", 0), Coin);
			PlayerPrefs.SetInt ("MaxScore", MaxScore);
			PlayerPrefs.SetFloat ("MaxDistance", MaxDistance);
			PlayerPrefs.SetInt ("MaxCoin", MaxCoin);
		} else {
			PlayerPrefs.SetInt ("MaxScore", MaxScore = Score);
			PlayerPrefs.SetFloat ("MaxDistance", MaxDistance = Distance);
			PlayerPrefs.SetInt ("MaxCoin", MaxCoin = Coin);
		}
		LastScore = Score;
		LastCoin = Coin;
		LastDistance = Distance;
		print ("LastScore:" + LastScore);
		print ("LastDistance:" + LastDistance);
		print ("LastCoin:" + LastCoin);
		PlayerPrefs.SetInt ("LastScore", LastScore);
		PlayerPrefs.SetInt ("LastDistance", LastDistance);
		PlayerPrefs.SetInt ("LastCoin", LastCoin);

		// Score and distance are added to the totals here. TotalCoin is written with its current
		// value.
		TotalScore += Score;
		TotalDistance += Distance;
		PlayerPrefs.SetInt ("TotalScore", TotalScore);
		PlayerPrefs.SetInt ("TotalDistance", TotalDistance);
		PlayerPrefs.SetInt ("TotalCoin", TotalCoin);
		
		PlayerPrefs.SetInt ("LevelTreasure", LevelTreasure);
		PlayerPrefs.SetInt ("LevelMagnet", LevelMagnet);
		PlayerPrefs.SetInt ("LevelAccel", LevelAccel);
		PlayerPrefs.SetInt ("LevelInvisible", LevelInvisible);
		PlayerPrefs.SetInt ("isFlyGuide", isFlyGuide ? 1:0);
		PlayerPrefs.SetInt ("isRunGuide", isRunGuide ? 1:0);
		PlayerPrefs.SetInt ("isHorizontalGuide", isHorizontalGuide ? 1:0);
		PlayerPrefs.SetInt ("isFishGuide", isFishGuide ? 1:0);
		PlayerPrefs.Save ();
	}
	
	public void ReadData () {
		LastScore = PlayerPrefs.GetInt ("LastScore", 0);
		LastDistance = PlayerPrefs.GetInt ("LastDistance", 0);
		LastCoin = PlayerPrefs.GetInt ("LastCoin", 0);
		
		TotalScore = PlayerPrefs.GetInt ("TotalScore", 0);
		TotalDistance= PlayerPrefs.GetInt ("TotalDistance", 0);
		TotalCoin = PlayerPrefs.GetInt ("TotalCoin", 0);
		
		MaxScore = PlayerPrefs.GetInt ("MaxScore", 0);
		MaxDistance = (int)PlayerPrefs.GetFloat ("MaxDistance", 0f);
		MaxCoin = PlayerPrefs.GetInt ("MaxCoin", 0);
		
		
		LevelTreasure = PlayerPrefs.GetInt ("LevelTreasure", 0);
		LevelMagnet = PlayerPrefs.GetInt ("LevelMagnet", 0);
		LevelAccel = PlayerPrefs.GetInt ("LevelAccel", 0);
		LevelInvisible = PlayerPrefs.GetInt ("LevelInvisible", 0);
		// The guide flags default to 1 (true) when no key exists, so a first launch shows every
		// tutorial.
		isFlyGuide = PlayerPrefs.GetInt ("isFlyGuide", 1) == 1;
		isRunGuide = PlayerPrefs.GetInt ("isRunGuide", 1) == 1;
		isHorizontalGuide = PlayerPrefs.GetInt ("isHorizontalGuide", 1) == 1;
		isFishGuide = PlayerPrefs.GetInt ("isFishGuide", 1) == 1;
		isWomenActive = PlayerPrefs.GetInt ("isWomenActive", 0) == 1;
		CheckUpgrade();
	}
	
	void CheckUpgrade(){
		// A timer lasts a base time plus one second per level, and treasure is worth 25 more per
		// level: level 0 gives 75 and level 5 gives 200.
		TimeAccel = 20f + LevelAccel;
		TimeMagnet = 5f + LevelMagnet;
		TimeInvisible = 5f + LevelInvisible;
		ValueTreasure = 75 + LevelTreasure * 25;
	}
	
	public void ClearPropAttrib(){
		isMagnet = false;
		isAccel = false;
		isInvisible = false;
		TimeMagnet = 0;
		TimeAccel = 0;
		TimeInvisible = 0;
		PlayerCtrl.self.ShowMagnetParticle(false);
	}
	
	public void SetMagnet(){
		isMagnet = true;
		// Each pickup restarts the timer instead of adding to it; level 2 gives 10 + 4 = 14
		// seconds.
		TimeMagnet = 10f + LevelMagnet*2;
		PlayerCtrl.self.ShowMagnetParticle(true);
	}
	
	public void SetAccel(){
		// A pickup during an active boost does nothing, so the timer is not extended.
		if(!isAccel){
			isAccel = true;
			TimeAccel = 6f + LevelAccel;
			setPlayerIcedMaterial();
		}
	}
	public void DisableAccel(){
		if(isAccel){
			isAccel = false;
			setPlayerNormalMaterial();
		}
	}
	
	public void SetInvisible(){
		isInvisible = true;
		TimeInvisible = 5f + LevelInvisible;
		setPlayerIcedMaterial();
	}
	
	public bool isEnableObstacle(){
		// Obstacles count only when neither boost nor invincibility is active.
		return (!isAccel && !isInvisible);
	}
	public bool isShakeCamera(){
		// The camera stops shaking once the last three seconds begin, which is when the blinking
		// starts.
		if(isAccel && TimeAccel > 3f)
		{
			return true;
		}
		return false;
	}
	public void setFlashEffect(bool isflash){
		if(isflash){
			flashFrame++;
			// The limits are 3 and 8 times the time left, so the blinks speed up as the timer
			// drops. With TimeAccel at 2.0, the mesh is hidden while flashFrame is under 6, shown
			// tinted while it is under 16, and at 16 the counter returns to 0.
			if((isAccel && flashFrame < 3f*TimeAccel) ||
				(isInvisible && flashFrame <3f*TimeInvisible)){
				PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>().renderer.enabled = false;
			}else if((isAccel && flashFrame < 8f*TimeAccel) ||
				(isInvisible && flashFrame <8f*TimeInvisible)){
				PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>().renderer.enabled = true;
				PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>().material.SetColor("_icyColor",new Color(170f/255f,212f/255f,1f,1f));
			}else{
				flashFrame = 0;
			}
		}else{
			setPlayerNormalMaterial();
		}
	}
	public void setPlayerIcedMaterial(){
		// A selectedId of 1 chooses the man materials; any other value chooses the girl ones.
		PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>().material = (MainUI.self.selectedId==1)? man2: girl2;
	}
	public void setPlayerNormalMaterial(){
		if (PlayerCtrl.self.normal.active && PlayerCtrl.self.normal != null) {
			PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>().renderer.enabled = true;
			PlayerCtrl.self.normal.GetComponentInChildren<SkinnedMeshRenderer>().material = (MainUI.self.selectedId==1)? man1: girl1;
		}
	}
}
