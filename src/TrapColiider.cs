/*
 * A trap collider: when the hit collider enters, the player dies, and 0.3 seconds later camera
 * follow stops.
 */
using UnityEngine;
using System.Collections;

public class TrapColiider : MonoBehaviour {
	private DataManager data;
	private PlayerCtrl ctrl;
	// Use this for initialization
	void Start () {
	    data = DataManager.self;
        ctrl = PlayerCtrl.getThis;
	}
	
	// Update is called once per frame
	void Update () {
	     // While accelerating or invisible and not coasting, the collider becomes solid; otherwise
	     // it is a trigger, so the kill path runs only through the trigger.
	     if (data.isAccel || data.isInvisible)
        {
            if (data.status != PlayerStatus.Coast)
            {
                collider.isTrigger = false;
            }
            else
            {
                collider.isTrigger = true;
            }
            
        }
        else
        {
            collider.isTrigger = true;
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "hitCollider")
        {
            // isGrounded is cleared on every hit, even when the player is accelerating or
            // invisible.
            data.isGrounded = false;
            if (!data.isAccel && !data.isInvisible)
            {
                StartCoroutine(wait(0.3f,other));
            }
        }
       
    }

    IEnumerator wait(float t,Collider c)
    {
        ctrl.SetDie();
        yield return new WaitForSeconds(t);
        
        CameraFollow.self.SetFollow(false);
    }

}
