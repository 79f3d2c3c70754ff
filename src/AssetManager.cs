/*
 * Keeps a singleton pool of map prefab instances, grouped by theme, plus a fixed ring of coin
 * objects, all parked inactive far from view. Awake scans MapList and records three things per
 * theme: where its opening map sits, where its first transition map sits, and how many regular
 * maps it has. It then starts coroutines that fill both pools. getObject and addObject move map
 * instances out of and back into the per-theme dictionaries. GetMap, GetNextMapId and
 * GetTransitionMap choose prefabs from the indexes Awake computed, so they rely on MapList being
 * ordered theme by theme.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetManager : MonoBehaviour {

	/// <summary>
	/// Size of the coin ring; Coins and CoinUsed both have this length, and GetCoin wraps its index
	/// modulo this value.
	/// </summary>
	private static int MaxCoinNum = 140;

	public static AssetManager self;

	public GameObject[] MapList;        //地图集合
    public GameObject[] ObstacleList1;      //障碍物集合1
    public GameObject[] ObstacleList2;      //障碍物集合2
    public GameObject[] ObstacleList3;      //障碍物集合3
    public GameObject[] ObstacleList4;      //障碍物集合4
    public GameObject[] ObstacleList5;      //障碍物集合5
    public GameObject PropCoin;         //主题地图幸运幅
    public GameObject PropTreasure;     //古文化地图幸运幅
    public GameObject PropMagnet;       //道具磁铁
    public GameObject PropAccel;        //道具加速
    public GameObject PropSkate;        //道具滑板

    /// <summary>
    /// Highest 1-based theme number that has at least one non-transition map; GetTransitionMap
    /// treats this theme as the last block of MapList.
    /// </summary>
    private int countThemes;    //有内容的种类

    private GameObject[] Coins;
    private bool[] CoinUsed;


	//图片素材池子和地图池子
	public Dictionary<string,List<GameObject>> dics;

	//按主题划分的地图池子
	public Dictionary<string,List<GameObject>>[] dicArrys;

	//初始化坐标
	private Vector3 initLocation;
	//临时列表
	private List<GameObject> tmpList;
	//节点
	private Transform trans;

	/// <summary>
	/// These per-theme arrays are indexed by ThemeID-1 and sized for six themes to match
	/// GetMaxTheme, so every ThemeID in MapList must be 1 to 6.
	/// </summary>
	private int[] countInTheme = {0,0,0,0,0,0};    //各个主题的个数
	/// <summary>
	/// GetMap adds the sub-ID to this start index, so a theme's regular maps must sit consecutively
	/// in ID order.
	/// </summary>
	private int[] indexStart = {0,0,0,0,0,0};      //主题地图的起始下标   缓存主题开场地图位置便于切换各个主题
	private int[] indexTransition = {0,0,0,0,0,0}; //过度地图的起始下标   //用于缓存主题过场地图位置便于切换过场地图

	/// <summary>
	/// Ring cursor holding the last coin slot handed out; it is static, so every AssetManager
	/// shares it.
	/// </summary>
	public static int createIndex; //循环生成金币

	public static int destroyIndex;

	void Awake() {
		self = this;

        //必须对Map赋值，有些图在prefab中设定的ThemeID有误
        MapNode tmpMap;

        for (int i = 0; i < MapList.Length; i++) {
			tmpMap = MapList[i].GetComponent<MapNode>();
			if(tmpMap.ID == 1){
                indexStart[tmpMap.ThemeID-1] = i;
			}
            // Keeps only the first transition map seen for each theme; a stored 0 counts as unset,
            // so a later entry can still take that slot.
            if (tmpMap.transitionType != 0 && indexTransition[tmpMap.ThemeID-1] == 0)
            {
                indexTransition[tmpMap.ThemeID - 1] = i; print("indexTransition:" + indexTransition[tmpMap.ThemeID - 1]);
            }
			if(tmpMap.transitionType == 0){
                countInTheme[tmpMap.ThemeID - 1]++;  //统计非过场的主题数量，主题过场地图的数量
            }
		}

        // With counts {4,3,0,5,0,0}, the last assignment happens at i=3, giving countThemes 4;
        // empty themes below it do not lower the value.
        for (int i = 0; i < countInTheme.Length; i++) {
           
            print("countInTheme[" + i + "]:" + countInTheme[i]);
            if (countInTheme[i] != 0)
            {
                countThemes = i + 1;  //有主题的地图种类
            }
        }

        dics = new Dictionary<string,List<GameObject>>();
        dicArrys = new Dictionary<string,List<GameObject>>[GetMaxTheme()];

        for (int i = 0; i < GetMaxTheme(); i++) {
            dicArrys[i] = new Dictionary<string, List<GameObject>>();
        }

        initLocation = Vector3.one*1000;//新创建的地图位置在远方，使玩家看不到
        trans = transform;
		
        // InitCoin builds its whole ring before its first yield, while initObjects spreads its
        // work over frames, so getObject may be called before the map pool is full and fall back
        // to Instantiate.
        StartCoroutine(InitCoin());
		StartCoroutine(initObjects());
	}

	IEnumerator initObjects(){
		int len = MapList.Length;
        int count = 0;
		for (int i = 0; i < len; i++) {
            MapNode mapnode = MapList[i].GetComponent<MapNode>();
            // Three copies per map by default; transition maps and theme 5 map 1 get one, while
            // theme 5 map 2, theme 3 map 1, theme 1 map 2 and theme 2 map 4 get six.
            count = 3;
            if (mapnode.transitionType > 0)
            {
                count = 1;
            }
            else if (mapnode.ThemeID == 5)
            {
                if (mapnode.ID == 2)
                {
                    count = 6;
                }
                else if (mapnode.ID == 1)
                {
                    count = 1;
                }
            }
            else if (mapnode.ThemeID == 3)
            {
                if (mapnode.ID == 1)
                {
                    count = 6;
                }
            }
            else if (mapnode.ThemeID == 1)
            {
                if (mapnode.ID == 2)
                {
                    count = 6;
                }
            }
            else if (mapnode.ThemeID == 2 && mapnode.ID == 4)
            {
                count = 6;
            }
            for (int j = 0; j < count; j++)
            {
                GameObject obj = (GameObject)Instantiate(MapList[i], initLocation, Quaternion.identity);               
                //地图都加载到同一个位置，加载过于频繁，会导致卡顿，于是加个yield return

                yield return 1;
                addObject(obj);
            }
            yield return 1;
        }
		yield return 0;
	}

	/// <summary>
	/// 创建金币
	/// </summary>
	/// <returns>The coin.</returns>
	private IEnumerator InitCoin(){
		Coins = new GameObject[MaxCoinNum];
		CoinUsed = new bool[MaxCoinNum];
		for(int i=0; i < MaxCoinNum; ++i){
			GameObject go = (GameObject)Instantiate(PropCoin, initLocation, Quaternion.identity);
			go.name = "coin";
			Coins[i] = go;
			CoinUsed[i] = false;
			go.SetActiveRecursively(false);
		}
		yield return 1;
	}

	/// <summary>
	/// 把金币放回对象池
	/// </summary>
	/// <param name="coin">Coin.</param>
	public void PutbackCoin(GameObject coin){
		// Restores the pooled name, hides the coin and reparents it under this manager; its flag
		// in CoinUsed is left unchanged.
		coin.name = "coin";
		coin.SetActiveRecursively(false);
		coin.transform.position = initLocation;
		coin.transform.parent = trans;
	}

	/// <summary>
	/// 从对象池获得金币
	/// </summary>
	/// <returns>The coin.</returns>
	public GameObject GetCoin(){
		// Hands out the slot right after createIndex in ring order, marks it used and activates
		// it; for example, createIndex 139 gives (139+1)%140 = 0.
		int step = 1;
		int initIndex = createIndex;
		while(step <= MaxCoinNum)
		{
			int index = (initIndex + step) % MaxCoinNum;
			CoinUsed[index] = true;
			createIndex = index;
			Coins[index].SetActiveRecursively (true);
			return Coins[index];
		}
		return null;
	}

	/// <summary>
	/// 把金币放回对象池
	/// </summary>
	/// <param name="num">Number.</param>
	public void DestroyCoins(int num){
		// Clears the used flag on every slot; the coin objects themselves keep their current
		// position and active state.
		for(int i=0; i < MaxCoinNum; ++i){
			CoinUsed[i] = false;
		}
	}

	public void addObject(GameObject _obj) {

		_obj.SetActiveRecursively(false);//先将要放入池子的对象设置为不可见的，依据层级关系，这个时候子对象也会不可见。等待使用的时候再统一打开。
		_obj.transform.position = initLocation;

		// Strips the suffix Instantiate appends, so "A_2_5(Clone)" becomes "A_2_5" and the key
		// matches the prefab name getObject searches for.
		if(_obj.name.IndexOf("(") > 0)
			_obj.name = _obj.name.Substring(0,_obj.name.IndexOf("(")); 

        string tag = _obj.name;

        // The second underscore-separated field of the name is the theme id, so "A_2_5" goes into
        // dicArrys[1]; a name without a number in that field throws here.
        int themeid = int.Parse(tag.Split('_')[1]);

        // Instances are grouped under one child named MapN per theme, created the first time that
        // theme is pooled.
        Transform folder = trans.FindChild("Map"+themeid);
		if(folder == null)
		{
            folder = new GameObject("Map"+themeid).transform;
            folder.parent = trans;
		}
        _obj.transform.parent = folder;

		if(dicArrys[themeid-1].TryGetValue(tag, out tmpList)){
			// Keeps the same instance from being added to its list twice.
			if(tmpList.Contains(_obj))
			{
				print(_obj + "already exist");
			}
			else
			{
				tmpList.Add(_obj);
			}
		}
		else
		{
            tmpList = new List<GameObject>();
            tmpList.Add(_obj);
            dicArrys[themeid-1].Add(tag, tmpList);
		}
	}

	public GameObject getObject(string _tag) {

		GameObject _temp;

        int themeid = int.Parse(_tag.Split('_')[1]);
        print("getObject tag:" + _tag + " mapId:" + themeid);
        // Takes the oldest pooled instance for this tag, detaches it and activates it; the caller
        // must hand it back through addObject for it to be reused.
        if (dicArrys[themeid-1].TryGetValue(_tag, out tmpList)&&tmpList.Count>0) {
			_temp = tmpList[0];
			tmpList.RemoveAt(0);//将这个对象从Pool中移除
			_temp.transform.parent = null;//将这个元素摘除出来，方便操作
			_temp.SetActiveRecursively (true);
			return _temp;
		}

		// When the pool entry is empty or absent, a fresh instance is built from the prefab whose
		// name equals the tag; it joins no pool until addObject is called, and null means no
		// prefab matched.
		int len = MapList.Length;
		for (int j = 0; j < len; j++) {
			if(MapList[j].name == _tag){
				_temp = (GameObject)Instantiate(MapList[j], initLocation, Quaternion.identity);
				_temp.SetActiveRecursively (true);
				return _temp;
			}
		}
		
		return null;
	}

    public GameObject GetMap(int type,int id) {
        // With indexStart[1] = 7, theme 2 map 3 resolves to MapList[9].
        int index = indexStart[type-1]+id-1;
        return MapList[index];
    }

    /// <summary>
    /// Fixed theme capacity used to size dicArrys; it must cover every theme id that appears in map
    /// names.
    /// </summary>
    public int GetMaxTheme() {
        return 6;
    }

    public int GetMaxSubID(int type) {
        return countInTheme[type-1];
    }

    public int GetNextMapId(int theme) {
        // Unity's integer Random.Range excludes the upper bound, so this yields 1 up to the
        // theme's regular map count inclusive.
        int index = Random.Range(1,GetMaxSubID(theme)+1);
        print("GetNextMapId:" + index);
        return index;
    }

    /// <summary>
    /// Themes 1 to 5 each pick uniformly from their own obstacle list; any other theme returns
    /// null.
    /// </summary>
    public GameObject GetObstacle(int theme) {
        int index;

        if (theme == 1)
        {
            index = Random.Range(0, ObstacleList1.Length);
            return ObstacleList1[index];
        }
        else if (theme == 2) {
            index = Random.Range(0, ObstacleList2.Length);
            return ObstacleList2[index];
        }
        else if (theme == 3) {
            index = Random.Range(0, ObstacleList3.Length);
            return ObstacleList3[index];
        }
        else if (theme == 4) {
            index = Random.Range(0, ObstacleList4.Length);
            return ObstacleList4[index];
        }
        else if (theme == 5) {
            index = Random.Range(0, ObstacleList5.Length);
            return ObstacleList5[index];
        }

        return null;
        
    }

    public GameObject GetTransitionMap(int curType, int nextType) {
        int index = 0;

        MapNode tmpMap;

        // The last populated theme has no following opening map to bound the search, so it scans
        // to the end of MapList and falls back to its first transition map when no transitionType
        // equals nextType.
        if (curType == countThemes)
        {
            index = indexTransition[curType - 1];
            for (; index < MapList.Length; index++)
            {
                tmpMap = MapList[index].GetComponent<MapNode>();
                if (tmpMap.transitionType == nextType)
                {
                    return MapList[index];
                }
            }
            return MapList[indexTransition[curType - 1]];
           
        }
        else
        {
            index = indexTransition[curType - 1];

            // Other themes search only from their first transition map up to the next theme's
            // opening map, so curType's transitions must sit just before theme curType+1 starts;
            // for curType 2, the range is indexTransition[1] to indexStart[2]-1.
            for (; index < indexStart[curType]; index++)
            {
                tmpMap = MapList[index].GetComponent<MapNode>();
                if (tmpMap.transitionType == nextType && tmpMap.ThemeID == curType)
                {
                    return MapList[index];
                }  
            }

            Debug.LogError("can't find it! Cur:"+ curType+" Next:"+nextType);
            return null;
        }
    }
}
