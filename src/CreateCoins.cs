/*
 * Places pooled coins along the map piece this component sits on, either on straight, jump or
 * turning lines between the MapNode's start, mid and end points, or on spline curves. CreateCoin
 * is the entry: DestroyCoins hands earlier coins back to AssetManager.self, and then, three times
 * in four, CreateCoinsCoroutine picks a shape from the node's turnType or from splineControllers.
 * Each placed coin is parented here, kept in coins at coinIndex and named by its order. The static
 * lane fields are shared by every instance, so straight pieces keep one lane across several
 * pieces.
 */
using UnityEngine;
using System.Collections;

public class CreateCoins : MonoBehaviour {

    /// <summary>
    /// Counter shared by all instances; with offSetId it makes straight pieces keep one lane for
    /// four pieces before a new lane is drawn.
    /// </summary>
    private static int offsetCount = 1;
    /// <summary>
    /// Index into offsetX, 0 to 2, since the integer Random.Range excludes its upper bound.
    /// </summary>
    private static int offSetId = Random.Range(0,3);
    /// <summary>
    /// Coin count for each spline, read with the same index as splineControllers.
    /// </summary>
    public int[] CoinNums;        

    public SplineController[] splineControllers;   

    private SplineController sc;            //样条曲线控制器

    private GameObject[] coins;             //暂时保存金币

    private int coinIndex;                  //从集合中获得金币数量之后返回的金币集合下标

    private static bool isCreate = false;  //让金币两条线不同时出现

    public bool isFixed;      //是否已经通过固定位置生成金币

    public bool isSplined;    //是否有样条线

    public bool isCoexist = true;    //样条线是否共存
    private int coinNum;       //单个曲线上的金币数

    /// <summary>
    /// Lane offsets along the object's forward axis, chosen by offSetId.
    /// </summary>
    private float[] offsetX = { 2.6f, 0, -2.6f };

    void Start() {
    }

    //通过固定位置生成金币
    public void CreateCoin() {
        isFixed = true;

        DestroyCoins();
        // Random.Range(0, 100) gives 0 to 99, so 75 of the 100 values place coins.
        if (Random.Range(0, 100) < 75) {
            CreateCoinsCoroutine();
        }  
    }
    //通过样条线生成金币
    public void CreateCoinsCoroutine() {

        // Fresh 50-slot store; earlier coins are only returned to the pool by DestroyCoins, which
        // CreateCoin runs first.
        coins = new GameObject[50];     //保留的金币数量
        coinIndex = 0;                 //已生成金币下标

        if (!isSplined) {

            // The turn type sets the shape and count; turn types not listed here place no coins.
            TurnMode mode = GetComponent<MapNode>().turnType;
            switch (mode)
            {
                case TurnMode.Straight:
                case TurnMode.Down:
                    CreateStraightCoin(10);
                    break;
                case TurnMode.Jump:
                    CreateJumpCoin(20);
                    break;
                case TurnMode.Right:
                case TurnMode.Left:
                    CreateLeftCoin(20);
                    break;
                case TurnMode.LeftHalf:
                    CreateLeftHalfCoin(30);
                    break;
                case TurnMode.RightHalf:
                    CreateRightHalfCoin(30);
                    break;
            }
        }
        else
        {

            int index = 0;

            if (isCoexist)
            {
                for (index = 0; index < splineControllers.Length; index++)
                {
                    // Each spline is tried on its own at 50%, so anywhere from none to all of them
                    // may get coins.
                    if(Random.Range(0,100)<50)
                    {
                        coinNum = CoinNums[index];
                        // Coin places all its coins before its first yield, so they exist as soon
                        // as StartCoroutine returns.
                        StartCoroutine(Coin(index));
                    }      
                }
            }
            else
            {
                index = Random.Range(0,splineControllers.Length);
                StartCoroutine(Coin(index));
            }
            
        }
    }

    //创建直线金币
    private void CreateStraightCoin(int count){
        GameObject go;

        Vector3 start = GetComponent<MapNode>().StartPoint.position;
        Vector3 end = GetComponent<MapNode>().EndPoint.position;

        // Trace from 1: three calls raise the counter to 2, 3 and 4 on the same lane; the fourth
        // resets it to 1 and draws a new lane.
        if (offsetCount <= 3)
        {
            offsetCount++;
        }
        else
        {
            offsetCount = 1;
            offSetId = Random.Range(0, 3);
        }

        // Two units up plus the chosen lane offset.
        Vector3 middle = new Vector3(0,2,0)+transform.forward.normalized * offsetX[offSetId];
        for (int i = 0; i < count; i++)
        {
            go = AssetManager.self.GetCoin();
            // When the pool gives null, the slot is skipped but i still advances, so the spacing
            // of the other coins stays the same.
            if (go != null)
            {
                coins[coinIndex] = go;
                coinIndex += 1;
                go.transform.parent = transform;
                // Coin i sits at i/count of the way; with count 10 the last one is at 90%, so none
                // lands on the end point.
                go.transform.position = start + (end-start) / count * i + middle;
                // Each coin is turned 30 degrees more than the one before, so neighbouring coins
                // spin out of step.
                go.transform.localRotation = Quaternion.Euler(0,30*i,0);
                go.name = (i+1).ToString();
            }
        }
    }

    //创建左转弯一半的的金币
    private void CreateLeftHalfCoin(int count){
        GameObject go;

        Vector3 start = GetComponent<MapNode>().StartPoint.position;
        Vector3 end = GetComponent<MapNode>().EndPoint.position;

        // Same spacing as a straight piece, but with a fixed 2.8 offset to one side instead of a
        // lane.
        Vector3 middle = new Vector3(0,2,0)+transform.forward.normalized * 2.8f;
        for (int i = 0; i < count; i++)
        {
            go = AssetManager.self.GetCoin();
            if (go != null)
            {
                coins[coinIndex] = go;
                coinIndex+=1;
                go.transform.parent = transform;
                go.transform.position = start + (end-start) / count * i + middle;
                go.transform.localRotation = Quaternion.Euler(0,30*i,0);
                go.name = (i+1).ToString();
            }
        }
    }

    //创建右转弯一半的金币
    private void CreateRightHalfCoin(int count){
        GameObject go;

        Vector3 start = GetComponent<MapNode>().StartPoint.position;
        Vector3 end = GetComponent<MapNode>().EndPoint.position;

        // Mirror of the left half: the offset is subtracted.
        Vector3 middle = new Vector3(0,2,0)-transform.forward.normalized * 2.8f;
        for (int i = 0; i < count; i++)
        {
            go = AssetManager.self.GetCoin();
            if (go != null)
            {
                coins[coinIndex] = go;
                coinIndex+=1;
                go.transform.parent = transform;
                go.transform.position = start + (end-start) / count * i + middle;
                go.transform.localRotation = Quaternion.Euler(0,30*i,0);
                go.name = (i+1).ToString();
            }
        }
    }

    private void CreateJumpCoin(int count){
        GameObject go;

        Vector3 start = GetComponent<MapNode>().StartPoint.position;
        Vector3 end = GetComponent<MapNode>().EndPoint.position;

        for (int i = 0; i < count; i++)
        {
            go = AssetManager.self.GetCoin();
            if (go != null)
            {
                coins[coinIndex] = go;
                coinIndex+=1;
                go.transform.parent = transform;
                // The first two and last two coins stay at height 2, giving the jump a flat run-in
                // and run-out.
                if(i<2 || i>count-3){
					go.transform.position = start + (end-start) / count * i + new Vector3(0,2,0);
                }
                else{
                	// The arc peaks 5 units above the base; with count 20, i=2 gives height 2,
                	// i=10 gives sin(π/2) for height 7, and i=17 gives about 2.98.
                	go.transform.position = start + (end-start) / count * i + new Vector3(0,2+5*Mathf.Sin((float)(i-2)/(count-4)*Mathf.PI),0);
                }
                go.transform.localRotation = Quaternion.Euler(0,30*i,0);
                go.name = (i+1).ToString();
            }
        }
    }

    //创建左转金币
    private void CreateLeftCoin(int count){
        GameObject go;

        int i = 0;
        Vector3 start = GetComponent<MapNode>().StartPoint.position;
        Vector3 end = GetComponent<MapNode>().EndPoint.position;
        Vector3 mid = GetComponent<MapNode>().MidPoint.position;
        
        // (mid-start)/count*2*i equals i/(count/2) of the way, so with count 20 coins 0 to 9 reach
        // 90% toward mid.
        for (i = 0; i < count/2; i++)
        {
            go = AssetManager.self.GetCoin();
            if (go != null)
            {
                coins[coinIndex] = go;
                coinIndex+=1;
                go.transform.parent = transform;
                go.transform.position = start + new Vector3(0,2,0) + (mid-start) / count*2*i;
                go.transform.localRotation = Quaternion.Euler(0,30*i,0);
                go.name = (i+1).ToString();
            }
        }

        // The second half starts again at mid and steps toward end with the same spacing; these
        // coins get no side offset.
        for (i = count/2; i < count; i++)
        {
            go = AssetManager.self.GetCoin();
            if (go != null)
            {
                coins[coinIndex] = go;
                coinIndex+=1;
                go.transform.parent = transform;                
                go.transform.position = mid + new Vector3(0,2,0) + (end-mid) / count*2*(i-count/2);
                go.transform.localRotation = Quaternion.Euler(0,30*i,0);
                go.name = (i+1).ToString();
            }
        }
    }

    //销毁已生成的金币
    public void DestroyCoins(){
        // Null slots, left when the pool was empty, are skipped, and dropping the array makes a
        // second call do nothing.
        if (coins != null) {
            for (int j = 0; j < coins.Length; j++) {
                if (coins[j] != null) {
                    AssetManager.self.PutbackCoin(coins[j]);
                }
            }
            coins = null;
        }
    }

    //生成样条曲线金币程序 
    IEnumerator Coin(int index) {  
        Debug.LogWarning("Create Coin");

        //选择作为路线
        sc = splineControllers[index];
        // Setup rebuilds the curve from the current node positions, so nodes moved since the last
        // call are taken into account.
        sc.Setup(true);
        int start = 0;
        int end = CoinNums[index] - 1;
        
        // Spacing 1/(n-1) puts coins at both spline ends: n=5 gives 0, 0.25, 0.5, 0.75 and 1.
        float space = 1.0f / (CoinNums[index] - 1);

        print("start:"+ start + " end:"+end);

        for (int i = start; i <= end; ++i) {
            
            float perc = i * space;
            Vector3 point = sc.getPoint(perc);

            GameObject go = AssetManager.self.GetCoin();
            if (go != null) {

                coins[coinIndex] = go;
                coinIndex += 1;

                go.transform.parent = transform;
                go.transform.position = point;
                //第二条样条线在第一条样条线之后
                go.transform.localRotation = Quaternion.Euler(0,30*i,0);
                // Spline index times 100 keeps names apart: spline 1, coin 3 is named "103".
                go.name = (i + 1+index*100).ToString();
            }
        }

        yield return 1;
    }

    /// <summary>
    /// Editor preview that draws an icon at every position Coin would use, with the same spacing.
    /// </summary>
    void OnDrawGizmosSelected() {

        SplineController sc = null;

        if (splineControllers == null) {
            return;
        }

        for (int n = 0; n < splineControllers.Length ; n++) {

            sc = splineControllers[n];

            if (sc) {
                sc.Setup(true);
                int num = CoinNums[n];
                for (int i = 0; i < num; ++i) {
                    float perc = i * 1f / (num - 1);
                    Vector3 point = sc.getPoint(perc);
                    Gizmos.DrawIcon(point, "coin.jpg");
                }
            }

        }
    }
}

/// <summary>
/// Serializable settings: two coin points, a CoinMode and a coin count that starts at 2.
/// </summary>
[System.Serializable]
public class CreateCoin {

    public Transform CoinPoint1;       
    public Transform CoinPoint2;       

    public CoinMode coinMode = CoinMode.Normal;   //生成模式
    public int coinNum = 2;                  //生成数量
}
