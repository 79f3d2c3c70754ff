/*
 * Each time the player enters, spawns the first prop 30 units ahead of this trigger and parents it
 * here.
 */
using UnityEngine;

public class CreateDynamicProp : MonoBehaviour {

	public GameObject[] Props;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			// The int overload of Random.Range excludes its maximum, so the sideways offset is a
			// whole number from -4 to 3 units.
			GameObject prop =(GameObject)Instantiate(Props[0], transform.position + transform.forward*30 + Random.Range(-4,4)*transform.right, transform.rotation);
			prop.transform.parent = transform;
		}
	}
}
