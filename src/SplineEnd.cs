/*
 * Makes this object's collider a trigger, adding a 4 by 10 by 12 box centred at local (-2, 3, 0)
 * if there is none. When the player enters and its SplineCtrl's GetSC returns true, it ends spline
 * movement.
 */
using UnityEngine;

public class SplineEnd : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
		if (!collider)
		{
			BoxCollider collider = gameObject.AddComponent<BoxCollider> ();
			collider.isTrigger = true;
			collider.center = new Vector3 (-2f, 3f, 0f);
			collider.size = new Vector3 (4f, 10f, 12f);
		}
		else
		{
			collider.isTrigger = true;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && other.GetComponent<SplineCtrl>().GetSC())
		{
			PlayerCtrl.self.SetSplineEnd();
		}
	}
}
