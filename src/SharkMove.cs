/*
 * A shark that swims forward at speed after Active. Within 50 units of the player, it turns toward
 * the player and plays its jump clip and sound once. If the player touches it while not
 * accelerating or invisible, the player dies and forceMove is set, so the shark keeps moving after
 * the game stops running. DeActive returns it to its parent's origin and rearms the jump.
 */
using UnityEngine;

public class SharkMove : MonoBehaviour {

	public AudioClip sound;
	public float speed;
	bool move;
	bool forceMove;
	float activeTime =0;
	bool startJump=false;
	public GameObject Blood;
	void Start () {

		forceMove = false;
	}

	// Update is called once per frame
	void Update () {
		if(GameMaster.gameState == GameState.Running || forceMove)
		{
			if(move){
				activeTime+=Time.deltaTime;
				transform.position += transform.forward*Time.deltaTime*speed;
			
				if(Vector3.Distance(transform.position,PlayerCtrl.getThis.transform.position)<50 && !startJump)
				{
					transform.LookAt(PlayerCtrl.getThis.transform.position);

					if(PlayerData.self.musicOn){
						audio.PlayOneShot(sound);
					}

					animation.Play("jump");
					startJump = true;
				}
			}
			
			if(activeTime>5)
			{
			}
		}

	}

	void Active()
	{
		move = true;
		forceMove = false;
		animation.Rewind("idle");
		animation.Play("idle");

	}

	void DeActive()
	{
		print("SharkMove DeActive");
		transform.localPosition = Vector3.zero;
		move = false;
		startJump = false;
	}

	void OnTriggerEnter(Collider other)
	{
		print("Shark move other:" + other.tag);
		if(other.tag == "Player"&&!DataManager.self.isAccel&&!DataManager.self.isInvisible)
		{
			forceMove = true;
			print("PlayerCtrl.self.SetDie");
			PlayerCtrl.self.SetDie();
		}
	}
}
