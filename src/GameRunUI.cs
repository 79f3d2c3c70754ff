/*
 * Copies the saved coin total into the money label every frame, so purchases show at once.
 */
using UnityEngine;

public class GameRunUI : MonoBehaviour {
	public UILabel money;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		money.text = DataManager.self.TotalCoin.ToString();
	}
}
