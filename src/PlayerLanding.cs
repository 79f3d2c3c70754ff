/*
 * When the player enters this trigger, it activates the assigned scene-change trigger object and
 * all its children.
 */
using UnityEngine;

public class PlayerLanding : MonoBehaviour {

	public GameObject changeSceneTrigger;

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player"){
			changeSceneTrigger.SetActiveRecursively(true);
		}
	}
}
