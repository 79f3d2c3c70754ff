/*
 * When the character controller on this object hits something tagged Player, kills the player. It
 * logs the tag of every hit.
 */
using UnityEngine;

public class DeadCollider : MonoBehaviour {
	private PlayerCtrl ctrl;
	// Use this for initialization
	void Start () {
	}

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
		print("OnCollisionEnter:" + hit.gameObject.tag);
     	if (hit.gameObject.tag == "Player")
	    {
	        PlayerCtrl.self.SetDie();
	    }
    }

}
