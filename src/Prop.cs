/*
 * An item whose behaviour depends on type. Coins pick a tier on each enable from the run distance
 * and treasure level, which sets their texture, size and value. Coins and treasure fly to the
 * player under a magnet. Touching the player adds coins and score, grants a power-up through
 * DataManager, or kills the player for an active parachute.
 */
using UnityEngine;
using System.Collections;

public class Prop : MonoBehaviour {
	public PropType type;
	
	private DataManager data;
    public Texture[] coinTexture;

    private Vector3 oldPos;
    private float offset;
    private float start;
    private bool isMove2Player;
    public static float activeTime;
    private bool canRotate;
    private int coinId;

    public bool isParachuteActive;

	
	// Use this for initialization
	void Start () {
	    collider.isTrigger = true;
		data = DataManager.self;
        canRotate = true;
	}

    /// <summary>
    /// Runs on each enable, so the tier and the magnet flag are reset whenever the object is
    /// re-enabled.
    /// </summary>
    void OnEnable()
    {
        data = DataManager.self;
        isMove2Player = false;
        if (type == PropType.Coin&&data!=null)
        {
            coinId = 0;
            // Each treasure level lowers every distance threshold by 2000. For example, at level 2
            // a distance of 11000 clears 14000-4000, so coinId becomes 1 or 2; with no treasure
            // levels coinId stays 0.
            if (DataManager.self.LevelTreasure > 0)
            {
                if (data.Distance > 20000 - DataManager.self.LevelTreasure * 2000)
                {
                    coinId = 2;
                }
                else if (data.Distance > 14000 - DataManager.self.LevelTreasure * 2000)
                {
                    coinId = Random.Range(1, 3);
                }
                else if (data.Distance > 10000 - DataManager.self.LevelTreasure * 2000)
                {
                    coinId = 1;
                }
                else if (data.Distance > 6000 - DataManager.self.LevelTreasure * 2000)
                {
                    coinId = Random.Range(0, 2);
                }
            }
            gameObject.GetComponentInChildren<Renderer>().material.mainTexture=coinTexture[coinId];
            // Tiers 0, 1 and 2 give scales 0.17, 0.19 and 0.21; the tier is also added to the
            // coin's value.
            transform.localScale = Vector3.one*(0.17f+coinId*0.02f);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (type == PropType.Coin && canRotate)
	    {
	        transform.RotateAround(transform.position, transform.up, 5);
	    }
        else if (type == PropType.Parachute)
		{
            transform.RotateAround(transform.position, transform.forward, 2);
		}
       
        if (type == PropType.Coin || type == PropType.Treasure)
        {
            // Within 20 units of the player while a magnet is active, the pull starts once;
            // isMove2Player blocks restarts.
            if (!isMove2Player&&data.isMagnet&&Vector3.Distance(transform.position,data.Player.position)<20)
            {
                StartCoroutine("Move2Player", 5f);
            }
        }
	}

    void selfRotate()
    {
        canRotate = true;
    }

    void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
            PlayerCtrl.getThis.PlayCoinTrigger();
			if(type == PropType.Coin)
			{
				// A coin is worth ValueCoin plus its tier, and that amount goes to run coins,
				// total coins and score alike.
				data.Coin += data.ValueCoin+coinId;
				data.TotalCoin += data.ValueCoin + coinId;
				data.Score += data.ValueCoin + coinId;
				
				// Coins are handed back to AssetManager rather than destroyed.
				AssetManager.self.PutbackCoin(this.gameObject);
			}
			else if(type == PropType.Treasure)
			{
				data.Coin += data.ValueTreasure;
				data.TotalCoin += data.ValueTreasure;
                print("data.TotalCoin:" + data.TotalCoin);
				data.Score += data.ValueTreasure;
			}
            else if(type == PropType.Magnet)
			{
				data.SetMagnet();
				data.Score += data.ValueMagnet;
				Destroy(this.gameObject);
			}
            else if(type == PropType.Accel)
			{
				data.SetAccel();
				data.Score += data.ValueAccel;
				Destroy(this.gameObject);
			}
            else if(type == PropType.Invisible)
			{
				data.SetInvisible();
				data.Score += data.ValueInvisible;
				Destroy(this.gameObject);
			}
            else if (type == PropType.Skate)
            {
                data.isSkate = true;
                PlayerCtrl.getThis.SetPlayerAni();
            }
            else if (type == PropType.Parachute && !DataManager.self.isInvisible && isParachuteActive)
            {
	            print("isParachuteActive");
                isParachuteActive = false;
	            PlayerCtrl.self.SetDie();
                gameObject.SetActiveRecursively(false);
            }
		}
	}
	
	/// <summary>
	/// Moves in frame+1 steps, one per frame, lerping from the start point to one unit above the
	/// player's current position; with frame 5 the fractions are 0, 0.2, up to 1.0. It then credits
	/// the same amounts as a touch and returns the object to AssetManager.
	/// </summary>
	IEnumerator Move2Player(float frame)
	{
		Vector3 oldPos = transform.position;
		isMove2Player = true;
		for(int i = 0; i<=frame; i++)
		{
			Vector3 p = data.Player.position+ Vector3.up;
			transform.position = Vector3.Lerp(oldPos, p, i/frame);
			yield return 1;
		}
		
        if(type == PropType.Coin)
        {
            data.Coin += data.ValueCoin + coinId;
            data.TotalCoin += data.ValueCoin + coinId;
            data.Score += data.ValueCoin + coinId;
            name = "coin";
        }
        else if (type == PropType.Treasure)
        {
            data.Coin += data.ValueTreasure;
            data.TotalCoin += data.ValueTreasure;
            data.Score += data.ValueTreasure;
        }
        AssetManager.self.PutbackCoin(this.gameObject);
	}	
}
