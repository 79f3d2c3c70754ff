/*
 * Places an obstacle at a random show point when the player enters the trigger, or at Start when
 * needActive is false. Reset moves it to hidePos.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour {
	public GameObject obstacle;
	public Transform[] VShowPos;
	Transform showPos;
	public Transform hidePos;
	public bool needActive=true;

	void Start () {
		if(!needActive)
			InitObstacle();
	}

	void OnTriggerEnter(Collider other){
		if(needActive){
			if(other.tag=="Player"){
				print ("ObstacleManager triggerEnter");
				InitObstacle();
			}
		}
	}

	void InitObstacle(){
		if(VShowPos.Length>0){
			// The integer range excludes the upper bound, so every entry can be picked.
			showPos=VShowPos[Random.Range(0, VShowPos.Length)];
			obstacle.transform.position=showPos.position;
			obstacle.transform.rotation=showPos.rotation;
		}

		obstacle.BroadcastMessage("Active");
	}

	public void Reset(){
		print ("ObstacleManager reset");
		obstacle.BroadcastMessage("DeActive", SendMessageOptions.DontRequireReceiver);
		// This check is false until an obstacle has been shown, so the move is skipped before
		// that.
		if(showPos){
			obstacle.transform.position=hidePos.position;
			obstacle.transform.rotation=showPos.rotation;
		}
	}
}
