/*
 * Holds a spawn transform and checks entering colliders for the Player tag.
 */
using UnityEngine;

public class CreateEnemyFish : MonoBehaviour {

	public Transform createPos;

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
		}
	}
}
