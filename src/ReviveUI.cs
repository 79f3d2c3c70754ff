/*
 * Revive offer shown after a death. A slider counts down MaxTime seconds while the label shows the
 * current price. When time runs out, the run ends on the account screen, the enemy fish attack is
 * removed and a banner ad is requested. Revive pays coins, raises PlayerCtrl.reviveCount and
 * resumes the run.
 */
using UnityEngine;

public class ReviveUI : MonoBehaviour {
	public UISlider timer;
	public float MaxTime = 10;
	private float elapsedTime;
	
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable(){
		tip.text = string.Empty;
		elapsedTime = 0;
	}

	// Update is called once per frame
	void Update () {
		if (elapsedTime < MaxTime) {
			elapsedTime += Time.deltaTime;
			// With MaxTime 10, after 4 seconds the slider shows (10-4)/10 = 0.6.
			timer.sliderValue = (MaxTime-elapsedTime) / MaxTime;
			// The price doubles with each revive counted in PlayerCtrl.reviveCount: 500, then
			// 1000, then 2000.
			cost.text = Mathf.Pow(2, PlayerCtrl.reviveCount)*500+(string.Empty);
		} else {
			timer.sliderValue = 0;
			UI.self.ActiveReviveUI(false);
			UI.self.ActiveAccountUI(true);
			EnemyFishManager.self.DestroyAttack();

			Adunion4Unity.Instance.showBannerAd (7);
		}
	}

	void Revive(){
		// Uses the same formula as the label; if coins fall short, the tip replays its tweens and
		// the countdown keeps running.
		if(DataManager.self.TotalCoin >= Mathf.Pow(2, PlayerCtrl.reviveCount)*500){
			DataManager.self.TotalCoin-=(int)Mathf.Pow(2, PlayerCtrl.reviveCount)*500;
			PlayerCtrl.reviveCount ++;
			UI.self.ActiveReviveUI(false);
			UI.self.Revive();
		} else {
			tip.text = "Not Enough Coin!";
			TweenPosition tp = tip.GetComponent<TweenPosition>();
			tp.Reset ();
			tp.enabled = true;
			TweenAlpha ta = tip.GetComponent <TweenAlpha>();
			ta.Reset();
			ta.enabled = true;
		}
	}

	public UILabel cost;
	public UILabel tip;
}
