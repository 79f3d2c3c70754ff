/*
 * A trigger that, when the player enters, switches the player to this zone's map mode and resets
 * slowdownTime to 0.
 */
using UnityEngine;

public class PlayerStatusSwitch : MonoBehaviour {
    public MapMode mode;
	
	// Use this for initialization
	void Start () {
	    collider.isTrigger = true;
	}
	
    void OnTriggerEnter(Collider other)
    {
        Debug.LogWarning("OnTriggerEnter");
        if (other.tag == "Player")
        {
            PlayerCtrl.getThis.SetStatusChange(mode);
            PlayerCtrl.getThis.slowdownTime = 0;
        }
    }
}
