/*
 * Live in-run counters: the coin and distance labels update every frame and the score label every
 * fourth frame; unassigned labels are skipped.
 */
using UnityEngine;

public class UI_ShowData : MonoBehaviour {
	public UILabel labelCoin;
	public UILabel labelScore;
	public UILabel labelDistance;
	private int frames;
	private DataManager data ;
	// Use this for initialization
	void Start () {
		data = DataManager.self;
	}
	
	// Update is called once per frame
	void Update () {
		if(labelCoin)
			labelCoin.text = data.Coin.ToString();
		// frames climbs to 4 between refreshes, so the score first redraws on the fifth frame and
		// then every fourth frame.
		if(labelScore && frames > 3)
		{
			frames = 0;
			labelScore.text = data.Score.ToString();
		}
		frames ++;
		if(labelDistance)
			labelDistance.text = data.Distance.ToString();
	}
}
