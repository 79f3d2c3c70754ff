/*
 * Each running frame, moves the fish forward at the player's current speed. On DoAttack it
 * launches either a jump or a rush. Each adds extra forward speed, hides the water spark while it
 * lasts, and then destroys the fish.
 */
using UnityEngine;
using System.Collections;

public class EnemyFish : MonoBehaviour {

	public GameObject aniObj;
	
	bool jump;
	bool rush;
	public ParticleSystem waterSpark;

	float aniTime = 0.0f;
	float aniGap = 10.0f;
	string aniName;

	float attackTime;
	string[] aniNames = new string[3]{"idle","jump1","jump2"};

	// Use this for initialization
	void Start () {
		aniGap = Random.Range(2,20);
		// Starts idle at a random tenth of the clip, from 0.0 to 0.9 of its length, so fish don't
		// animate in step.
		aniObj.animation["idle"].time = Random.Range(0,10)/10.0f*aniObj.animation["idle"].length;
		aniObj.animation.Play("idle");
	}

	// Update is called once per frame
	void Update () {
		if(GameMaster.gameState == GameState.Running)
		{
			// Base motion matches the player's speed times its multiplier; a jump adds 50 and a
			// rush 40 units per second on top.
			transform.position += transform.forward*PlayerCtrl.self.getMultiSpeed()*PlayerCtrl.self.m_moveSpeed*Time.deltaTime;

			if(jump)
			{
				transform.position += transform.forward*50*Time.deltaTime;
			}
			else if(rush)
			{
				transform.position += transform.forward*40*Time.deltaTime;
			}

			aniTime += Time.deltaTime;
			if(aniTime>=aniGap)
			{
				aniTime = 0;
				aniGap = Random.Range(2,20);
			}
		}
	}

	IEnumerator play()
	{
		aniObj.animation.Play("play");
		yield return new WaitForSeconds(aniObj.animation["play"].length);
		aniObj.animation.Play("idle");
	}

	/// <summary>
	/// Even odds between Rush and Jump; the matching sound plays only when music is on.
	/// </summary>
	public void DoAttack()
	{
		if(Random.Range(0,100)<50)
		{
			StartCoroutine("Rush");
			if(PlayerData.self.musicOn){
				SoundManager.self.playFishRush();
			}
		}
		else
		{
			StartCoroutine("Jump");
			if(PlayerData.self.musicOn){
				SoundManager.self.playFishJump();
			}
		}
	}

	/// <summary>
	/// A jump lasts as long as the jump clip, while a rush waits a fixed 1.7 seconds; both end by
	/// destroying the fish.
	/// </summary>
	IEnumerator Jump()
	{
		waterSpark.enableEmission = false;
		aniObj.animation.Play("jump");
		jump =true;
		yield return new WaitForSeconds(aniObj.animation["jump"].length);
		waterSpark.enableEmission = true;
		jump = false;

		Destroy(this.gameObject);
	}

	IEnumerator Rush()
	{
		waterSpark.enableEmission = false;
		aniObj.animation.Play("attack");
		rush =true;
		yield return new WaitForSeconds(1.7f);
		waterSpark.enableEmission = true;
		rush = false;

		Destroy(this.gameObject);
	}
}
