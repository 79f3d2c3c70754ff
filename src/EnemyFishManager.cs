/*
 * Keeps a shark and a pool of fish behind the player and launches timed attack waves while the
 * game runs. Init must run first: it fills the static array that Update and DoAttackOnPosition
 * read. Each wave moves random fish into lanes beside the shark, sends them DoAttack and refills
 * their slots with new fish.
 */
using UnityEngine;
using System.Collections;

public class EnemyFishManager : MonoBehaviour {
	public static int MaxFish = 15;
	static GameObject[] fishes;
	public GameObject enemyFish;
	public GameObject enemyShark;

	static float attackTime=0;

	int fishIndex=0;
	public static EnemyFishManager self;
	public bool active=false;
	float attackGap=4;
	Vector3 initPos;
	int attackCount=0;
	int attackFishId;
	int attackPos;
	void Start(){
		self=this;
	}

	public void Init(Transform pos){
		// Slot 0 always holds the shark; slots 1 to MaxFish-1 hold the fish that can attack.
		fishes=new GameObject[MaxFish];
		attackCount=0;
		attackGap=4;

		GameObject shark= (GameObject)Instantiate (enemyShark, pos.position-(pos.forward*65) , PlayerCtrl.self.gameObject.transform.rotation);
		shark.transform.parent=transform.parent;
		fishes[0]=shark;

		for (int i=1; i<MaxFish; i++) {
			CreateEnemyFish(pos.position-pos.forward*Random.Range(50, 60)+pos.right*Random.Range(-5, 5),i);
		}
	
		active=true;
		// Starting at -2 makes the first wave wait two seconds longer than attackGap.
		attackTime=-2;

		//show fish attack guide
		if(DataManager.self.isFishGuide)
			StartCoroutine("ShowFishAttackGuide");
	}

	IEnumerator ShowFishAttackGuide(){
		GuideUI.self.ShowSwapGesture();
		yield return new WaitForSeconds(4);
		GuideUI.self.HideGesture();
	}

	void Update () {
		if(active && GameMaster.gameState==GameState.Running){
			attackTime+=Time.deltaTime;
			if(attackTime>=attackGap){
				attackTime=0;
				attackCount++;
				// The gap shrinks by 0.5 per wave (4, 3.5 … 1). Once it would drop below 1, it
				// becomes a random whole 1 or 2.
				attackGap-=0.5f;
				if(attackGap<1)
					attackGap=Random.Range(1, 3);

				// Waves 1-9 hit one lane, waves 10-14 hit two neighbouring lanes, and later waves
				// hit three lanes.
				int attack=Mathf.Clamp(attackCount/5, 1, 3);
				if(attack==1){
					// The integer range gives lanes -2 to 2.
					attackPos=Random.Range(-2, 3);
					DoAttackOnPosition(attackPos);
				} else if(attack==2){
					attackPos=Random.Range(-2, 3);
					DoAttackOnPosition(attackPos);
					if(attackPos==2)
						DoAttackOnPosition(attackPos-1);
					else
						DoAttackOnPosition(attackPos+1);
				} else if(attack==3){
					// Lowering the count keeps the waves moving between the two-lane and
					// three-lane levels.
					attackCount-=Random.Range(1, 5);
					// A centre of -1 to 1 keeps both neighbours within lanes -2 to 2.
					attackPos=Random.Range(-1, 2);
					DoAttackOnPosition(attackPos);
					DoAttackOnPosition(attackPos-1);
					DoAttackOnPosition(attackPos+1);
				}else{
					for (int i=0; i<attack; i++) {
						DoAttackOnPosition(i-2);
					}
				}
			}
		}
	}

	public void DoAttackOnPosition(int pos){
		// Index 0 is excluded, so the shark itself never attacks.
		int randomFish=Random.Range(1, MaxFish);
		GameObject fish=fishes[randomFish];
		// Lanes are spaced 2 units apart along the shark's right.
		fish.transform.position=fishes[0].transform.position+fishes[0].transform.right*pos*2;
		fish.SendMessage("DoAttack");
		CreateEnemyFish(fishes[0].transform.position+fishes[0].transform.forward*Random.Range(-5, 5)+fishes[0].transform.right*Random.Range(-5, 5), randomFish);
	}
	
	public void CreateEnemyFish(Vector3 pos, int id){
		GameObject fish= (GameObject)Instantiate (enemyFish, pos, PlayerCtrl.self.gameObject.transform.rotation);
		fish.transform.parent=transform.parent;
		fishes[id]=fish;
	}
	
	public void EndAttack(){
		if(active){
			active=false;
		}
	}

	IEnumerator DestroyEnemyFish(){
		yield return new WaitForSeconds(3);
		for (int i=0; i<fishes.Length; i++) {
			if(fishes[i]!=null)
				Destroy(fishes[i]);
		}
	}

	public void DestroyAttack(){
		active=false;
		if(fishes!=null){
			for (int i=0; i<fishes.Length; i++) {
				if(fishes[i]!=null)
					Destroy(fishes[i]);
			}
		}
	}
}
