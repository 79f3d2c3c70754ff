/*
 * Result screen after a run. On start it removes a GiftBoxButton child if one exists; Restart
 * switches to the playing panel and restarts the run, and OnMainMenu returns to the background and
 * main menu.
 */
using UnityEngine;

public class AccountUI : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Transform gift = transform.Find ("GiftBoxButton");
		if (gift != null) {
			GameObject.Destroy(gift.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	void Restart(){
		UI.self.ActiveAccountUI (false);
		UI.self.ActivePlayingUI (true);
		UI.self.Restart ();
	}
	
	void OnMainMenu(){
		UI.self.ActiveAccountUI (false);
		UI.self.ActiveBackGround (true);
		UI.self.ActiveMainUI (true);
	}
}
