using UnityEngine;

public class SlideTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && !PlayerCtrl.self.IsSlide())
		{
			PlayerCtrl.self.SetDie();
		}
	}
}
