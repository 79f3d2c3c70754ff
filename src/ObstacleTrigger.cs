/*
 * Reacts to the player's hit collider touching an obstacle. A skate absorbs the hit; otherwise a
 * life is lost, and reaching zero kills the player. The component then removes itself so each
 * obstacle hits only once. Landing on Terrain turns a falling obstacle into a stationary trigger
 * after 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class ObstacleTrigger : MonoBehaviour {
	private DataManager data;
	private PlayerCtrl ctrl;
	// Use this for initialization
	void Start () {
	    data = DataManager.self;
        ctrl = PlayerCtrl.getThis;
	}
	
    void OnTriggerEnter(Collider other)
    {
        // While accelerating or invisible, the player passes through with no effect and the
        // component stays.
        if (other.tag=="hitCollider"&&!data.isAccel&&!data.isInvisible)
        {
            if (data.isSkate)
            {
                data.isSkate = false;
                ctrl.SetPlayerAni();
            }
            else
            {
                data.Life--;
                if (data.Life == 0)
                {
                    data.status = PlayerStatus.Die;
                    ctrl.SetDie();
                }
            }
            Destroy(this);
        }
      
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Terrain")
        {
            StartCoroutine(wait(0.1f));
        }
    }

    IEnumerator wait(float t)
    {
        yield return new WaitForSeconds(t);
        rigidbody.useGravity = false;
        rigidbody.velocity = Vector3.zero;
        collider.isTrigger = true;
    }
}
