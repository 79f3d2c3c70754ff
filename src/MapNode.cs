/*
 * Holds the markers of one track piece and prepares them. Awake adds EndPoint components to the
 * end markers of non-spline pieces and a SplineEnd component to the second spline end; Glide,
 * Coast and Fall pieces are then forced to count as splines, after the EndPoint step has already
 * run. DestroyMapComponent resets the obstacles below the piece, removes its coins and re-enables
 * its colliders.
 */
using UnityEngine;

[AddComponentMenu("Main/Mapnode")]

public class MapNode : MonoBehaviour {
	
	public int ThemeID;
    public int ID;
	public int transitionType = 0;
	public MapMode mode;
	public TurnMode turnType;
	public Transform StartPoint;
	public Transform EndPoint;
	public Transform EndPoint2;
    public Transform MidPoint;
    public Transform TurnBox;
    public Transform SplineStart;
    public Transform SplineEnd;
    public Transform SplineEnd2;
    public Transform[] CreatePointList;
    public CreateCoin[] CreateCoinList;
	public bool isSpline = true;

	void Awake (){
		if (!isSpline) {
			EndPoint.gameObject.AddComponent("EndPoint");
			if (EndPoint2) {
				EndPoint2.gameObject.AddComponent("EndPoint");
			}
		}
		// This runs whatever the value of isSpline.
		if (SplineEnd2) {
			SplineEnd2.gameObject.AddComponent("SplineEnd");
		}
        if (mode == MapMode.Glide || mode == MapMode.Coast || mode == MapMode.Fall)
        {
            isSpline = true;
        }
	}

    void OnDrawGizmosSelected(){
    }

    public void StartMap() {
		ObstacleManager[] oms = gameObject.transform.GetComponentsInChildren<ObstacleManager>();

		for (int i=0;i<oms.Length;i++) {
			ObstacleManager om = oms[i];
		}
    }

    public void DestroyMapComponent()
    {
       
        ObstacleManager[] oms = gameObject.transform.GetComponentsInChildren<ObstacleManager>();
        for (int i = 0; i < oms.Length; i++)
        {
            oms[i].Reset();
        }

        CreateCoins createCoins = gameObject.GetComponent<CreateCoins>();
        // Pieces without CreateCoins skip coin removal.
        if (createCoins)
        {
            createCoins.DestroyCoins();
        }

        ResetCollider();
    }

	public void ResetCollider() { 
		// StartPoint must be assigned, while EndPoint and TurnBox may be missing.
		StartPoint.collider.enabled = true;
		if(EndPoint != null && EndPoint.collider != null)
			EndPoint.collider.enabled = true;
		if(TurnBox != null)
			TurnBox.collider.enabled = true;
	}

    /// <summary>
    /// Editor menu command: for entry 0 it names the points CoinPoint1.1 and CoinPoint1.2, and it
    /// skips entries that lack either point.
    /// </summary>
    [ContextMenu("RenameCoinPoints")]
    void RenameCoinPoints()
    {
        for (int i = 0; i < CreateCoinList.Length; i++)
        {
            if (CreateCoinList[i].CoinPoint1 && CreateCoinList[i].CoinPoint2)
            {
                CreateCoinList[i].CoinPoint1.name = "CoinPoint" + (i + 1).ToString() + ".1";
                CreateCoinList[i].CoinPoint2.name = "CoinPoint" + (i + 1).ToString() + ".2";
            }
        }
    }
}
