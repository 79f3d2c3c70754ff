/*
 * Once the player dies, turns this collider into a trigger and removes the component.
 */
using UnityEngine;

public class TerrainCollide : MonoBehaviour {

	private DataManager data;

	void Start () {
		data = DataManager.self;

		if(!collider)
		{
			Destroy(this);
		}
	}

	void Update () {

		if(data.status == PlayerStatus.Die)
		{
			collider.isTrigger = true;
			Destroy(this);
		}
	}
}
