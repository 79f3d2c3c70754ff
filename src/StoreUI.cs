/*
 * Upgrade shop for four props. Every frame it redraws the coin total and, for each prop group, the
 * filled level nodes, the next price and the upgrade button. All four Upgrade methods follow one
 * pattern: when the level is below MaxPropLevel and there are enough coins, they deduct the price,
 * raise the level and save through PlayerData.
 */
using UnityEngine;

public class StoreUI : MonoBehaviour {
	public UILabel coins;
	public GameObject coinGroup;
	public GameObject magnetGroup;
	public GameObject ignoretLGroup;
	public GameObject hideGroup;
	private int needMoney;
	/// <summary>
	/// Price of the next upgrade, indexed by the current level: level 0 costs 2000 and level 4
	/// costs 25000.
	/// </summary>
	private int[] cost = {2000, 5000, 8000, 15000, 25000};
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		coins.text = DataManager.self.TotalCoin.ToString();
		UpdateSkillGroup (coinGroup, DataManager.self.LevelTreasure);
		UpdateSkillGroup (magnetGroup, DataManager.self.LevelMagnet);
		UpdateSkillGroup (ignoretLGroup, DataManager.self.LevelAccel);
		UpdateSkillGroup (hideGroup, DataManager.self.LevelInvisible);
	}

	/// <summary>
	/// Each group must hold the children levelNode1 to levelNode5, cost and upgrade; if a name is
	/// missing, FindChild returns null and the .gameObject access throws.
	/// </summary>
	void UpdateSkillGroup(GameObject skillGroup, int level){
		for (int i=1; i<=5; i++) {
			GameObject node = skillGroup.transform.FindChild ("levelNode" + i).gameObject;
			UILabel label = skillGroup.transform.FindChild ("cost").gameObject.GetComponent<UILabel> ();
			// At the maximum level the price is blanked and the upgrade button hidden; nothing
			// here turns the button back on.
			if(level == DataManager.self.MaxPropLevel){
				label.text = string.Empty;
				skillGroup.transform.FindChild ("upgrade").gameObject.SetActiveRecursively (false);
			} else {
				label.text = cost[level].ToString ();
			}
		
			// At level 2, levelNode1 and levelNode2 are shown and nodes 3 to 5 are hidden.
			if (i <= level) {
				node.SetActiveRecursively (true);
			} else {
				node.SetActiveRecursively (false);
			}
		}
	}

	void UpgradeMultiCoin(){
		if (DataManager.self.LevelTreasure < DataManager.self.MaxPropLevel) {
			needMoney = cost [DataManager.self.LevelTreasure];
			// With too few coins nothing changes and no message is shown.
			if (DataManager.self.TotalCoin >= needMoney) {
				DataManager.self.TotalCoin -= needMoney;
				DataManager.self.LevelTreasure ++;
				PlayerData.self.Save ();
			}
		}
	}

	void UpgradeMagnet(){
		if (DataManager.self.LevelMagnet < DataManager.self.MaxPropLevel) {
			needMoney = cost [DataManager.self.LevelMagnet];
			if (DataManager.self.TotalCoin >= needMoney) {
				DataManager.self.TotalCoin -= needMoney;
				DataManager.self.LevelMagnet ++;
				PlayerData.self.Save ();
			}
		}
	}

	void UpgradeIgnore(){
		if (DataManager.self.LevelAccel < DataManager.self.MaxPropLevel) {
			needMoney = cost [DataManager.self.LevelAccel];
			if (DataManager.self.TotalCoin >= needMoney) {
				DataManager.self.TotalCoin -= needMoney;
				DataManager.self.LevelAccel ++;
				PlayerData.self.Save ();
			}
		}
	}

	void UpgradeInvisible(){
		if (DataManager.self.LevelInvisible < DataManager.self.MaxPropLevel) {
			needMoney = cost [DataManager.self.LevelInvisible];
			if (DataManager.self.TotalCoin >= needMoney) {
				DataManager.self.TotalCoin -= needMoney;
				DataManager.self.LevelInvisible ++;
				PlayerData.self.Save ();
			}
		}
	}
}
