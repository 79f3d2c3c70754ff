/*
 * Confirms a character unlock that costs 50000 coins; OnEnable clears the tip each time the dialog
 * opens.
 */
using UnityEngine;

public class ActiveRoleUI : MonoBehaviour {
	public UILabel tip;
	void OnEnable(){
		tip.text = string.Empty;
	}

	void ActiveYes(){
		if (DataManager.self.TotalCoin >= 50000) {
			DataManager.self.TotalCoin-=50000;
			// Both the reduced coin total and the isWomenActive flag are written to PlayerPrefs,
			// so the unlock persists.
			PlayerPrefs.SetInt ("TotalCoin", DataManager.self.TotalCoin);
			UI.self.ActiveActiveRoleUI(false);
			DataManager.self.isWomenActive = true;
			PlayerPrefs.SetInt("isWomenActive", 1);
		} else {
			tip.text = "Not Enough Coin!";
			// Resetting before enabling replays the tip's slide and fade from the start on each
			// failed attempt.
			TweenPosition tp = tip.GetComponent<TweenPosition>();
			tp.Reset ();
			tp.enabled = true;
			TweenAlpha ta = tip.GetComponent <TweenAlpha>();
			ta.Reset();
			ta.enabled = true;
		}
	}
}
