/*
 * Runs one scripted game event when the player passes through a track trigger. The Action picked
 * in the inspector selects a call on the player, camera, enemy-fish or data singletons, so those
 * singletons must exist before the player reaches the trigger.
 */
using UnityEngine;

public class PlayerAction : MonoBehaviour {

	public Action actionName;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider other){
		// Only colliders tagged Player fire the action. Run has no case, so a trigger set to Run
		// does nothing.
		if (other.tag == "Player") {
			switch(actionName){
			case Action.Jump:
				PlayerCtrl.self.forceDoJump ();
				break;
			case Action.Slide:
				PlayerCtrl.self.forceDoSlide ();
				break;
			case Action.OpenParachute:
				PlayerCtrl.self.OpenParachute ();
				break;
			case Action.JumpIntoSky:
				PlayerCtrl.self.JumpIntoSky ();
				break;
			case Action.StopCameraFollow:
				CameraFollow.self.SetFollow(false);
				break;
			case Action.EndFly:
				PlayerCtrl.self.EndFlyMotion ();
				break;
			case Action.StopCameraSpline:
				CameraFollow.self.SetSplineCamera(false);
				break;
			case Action.InitEnemyFish:
				EnemyFishManager.self.Init(this.gameObject.transform);
				break;
			case Action.EndEnemyFish:
				DataManager.self.isFishGuide = false;
				// This case writes the guide flag straight to PlayerPrefs, while the run-guide
				// case below saves through DataManager.SaveData.
				PlayerPrefs.SetInt("isFishGuide", 0);
				EnemyFishManager.self.EndAttack();
				break;
			case Action.EndRunGuide:
				DataManager.self.isRunGuide = false;
				DataManager.self.SaveData();
				break;
			case Action.ScreenFlash:
				CameraFollow.self.FlashScreen();
				break;
			case Action.DisablePropEffect:
				DataManager.self.DisableAccel();
				break;
			case Action.DestroyEnemyFish:
				EnemyFishManager.self.DestroyAttack();
				break;
			}
		}
	}
}
