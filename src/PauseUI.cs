/*
 * Pause menu handlers: Resume unpauses and returns to the playing panel, and OnMainMenu swaps the
 * pause panel for the background and main menu.
 */
using UnityEngine;

public class PauseUI : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void Resume(){
		UI.self.Resume (false);
		UI.self.ActivePauseUI (false);
		UI.self.ActivePlayingUI (true);
	}

	void OnMainMenu(){
		UI.self.ActivePauseUI (false);
		UI.self.ActiveBackGround (true);
		UI.self.ActiveMainUI (true);
	}
}
