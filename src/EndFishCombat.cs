/*
 * When the player enters the trigger, plays the obstacle's Move clip and shakes the camera.
 */
using UnityEngine;

public class EndFishCombat : MonoBehaviour {

	public GameObject obstacle;

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			obstacle.animation.Play("Move");
			CameraFollow.ShakeCamera(1.6f);
		}
	}
}
