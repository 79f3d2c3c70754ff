using UnityEngine;

public class ObstacleCollider : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {

		if(DataManager.self.isEnableObstacle())
		{
		    collider.enabled = true;
		}
		else
		{
			collider.enabled = false;
		}
	
	}
}
