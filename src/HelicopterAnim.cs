/*
 * Plays idle once, then idle0; later enables restart the audio and go straight to idle0. Volume is
 * 0.5 with music on and 0 otherwise.
 */
using UnityEngine;
using System.Collections;

public class HelicopterAnim : MonoBehaviour {
	bool first = true;
	// Use this for initialization
	void Start () {
		StartCoroutine("Play");
	}

	void Update()
	{
		audio.volume = (PlayerData.self.musicOn?1:0)*0.5f;
	}

	void OnEnable()
	{
		audio.Play();
		if(!first)
		{
			animation.Play("idle0");
		}
	}

	IEnumerator Play()
	{
		animation.Play("idle");
		yield return new WaitForSeconds(animation["idle"].length);
		animation.Play("idle0");
		first = false;
	}
}
