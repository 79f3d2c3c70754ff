/*
 * Result statistics: each time the panel shows, fills in the last run's coin, score and distance, the best of each,
 * and the saved coin total from DataManager.
 */
using UnityEngine;

public class UI_ShowStat : MonoBehaviour {
	public UILabel labelCoin;
	public UILabel labelScore;
	public UILabel labelDistance;
	public UILabel labelMaxCoin;
	public UILabel labelMaxScore;
	public UILabel labelMaxDistance;
	public UILabel labelTatalCoin;
	private DataManager data ;
	
	void OnEnable () {
		data = DataManager.self;
		// Unassigned labels are skipped.
		if(labelCoin)
			labelCoin.text = data.LastCoin.ToString();
		if(labelScore)
			labelScore.text = data.LastScore.ToString();
		if(labelDistance)
			labelDistance.text = data.LastDistance.ToString();
		if(labelMaxCoin)
			labelMaxCoin.text = data.MaxCoin.ToString();
		if(labelMaxScore)
			labelMaxScore.text = data.MaxScore.ToString();
		if(labelMaxDistance)
			labelMaxDistance.text = data.MaxDistance.ToString();
		if(labelTatalCoin)
			labelTatalCoin.text = data.TotalCoin.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
