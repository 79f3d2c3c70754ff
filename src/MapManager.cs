/*
 * Builds the endless track as a ring of six map pieces held in SceneMaps. newMapID is the next
 * slot to fill, curMapID is the slot the player is on, and getEndMapAtScene returns the last piece
 * placed. InitMap places a start piece and fills ahead with AddMapToScene. Each ChangeMap call
 * moves the player one slot and usually appends one more piece, while a T-junction halts building
 * until Turn picks an exit. AddMapToScene picks a straight, obstacle or transition piece from
 * per-theme counters, snaps it onto the previous end point and recycles the piece it overwrites
 * through DestroyMap. The theme changes once its piece quota is used up: first in a fixed early
 * order, then through the matrix of allowed changes.
 */
using UnityEngine;
using System;

public class MapManager : MonoBehaviour
{
	/// <summary>
	/// Static handle assigned in Start; other classes, such as UI, reach the manager through it, so
	/// it is null until Start has run.
	/// </summary>
	public static MapManager self;
	
	public AssetManager asset;
	public DataManager data;
	
	//预制地图 如果要动态的根据场景切换可以 再封装一层 返回二维数组 //非静态的资源可以通过 动态加载 目前暂时 静态预加载 镜像 地图打内存包
	public GameObject startMap;
	public GameObject curMap;
	public GameObject preMap;
	public GameObject nextMap;
	public GameObject testMap;
		
	private GameObject next1;
	private GameObject next2;
	
	public int SceneNum = 6; 
	
	/// <summary>
	/// Ring buffer of live pieces, SceneMapCount long and allocated only in Start, so InitMap and
	/// DestroyAllMap need Start to have run first.
	/// </summary>
	private GameObject[] SceneMaps;
	
	private int SceneMapCount = 6; 	
	/// <summary>
	/// Straight pieces still allowed before the next obstacle piece. It shrinks as obstacles are
	/// placed and is re-rolled when it reaches 0. MaxObstacleGap is its upper bound and its value
	/// after each reset.
	/// </summary>
	private int SceneObstacleGap = 4;
	private int MaxObstacleGap = 4;
	
	
	public int obstacleRate = 40;//障碍数的 比例      障碍数
	public int propRate = 20;
	public int coinRate = 30;//缺省或反而金币数 

	
	/// <summary>
	/// newMapID is the ring slot the next piece goes into and curMapID is the slot under the
	/// player; both wrap modulo SceneMapCount. straightMapID counts straights since the last
	/// obstacle, subCount drives the scripted piece sequences, and mapCount counts pieces the
	/// player has entered in the current theme.
	/// </summary>
	private int newMapID;
	private int straightMapID;
	private int subCount;
	private int curMapID;
	private int mapCount = 1;
	
	private int sceneCount;//完成的场景数
	
	/// <summary>
	/// Theme of the pieces being built, which can run ahead of the player's piece; InitMap and each
	/// transition set it.
	/// </summary>
	private int curMapTheme=1;
	/// <summary>
	/// Number of gap re-rolls in the current theme; a higher value lowers the bound of the next
	/// roll.
	/// </summary>
	private int repeatCount;
	// 翻转障碍的地图类型 避免单调
	private TurnMode preObstacleMapType;
	public int CurMapTheme {
		get { return curMapTheme; }
		set { curMapTheme = value; }
	}
	
	private GameObject tempMap;	
    
	
	/// <summary>
	/// Allowed theme changes, six rows by six columns flattened row by row. isChangeAble reads
	/// entry (cur-1)*width + (next-1) and treats 1 as "next may follow cur". With width 6, row 1
	/// has its single 1 in column 5, so from theme 1 GetNextMapType can only return 5.
	/// </summary>
	private int[] matrix = {	
								 0,0,0,0,1,0
								,0,0,1,0,1,0
								,0,1,0,1,1,1
								,0,0,1,0,1,0
								,0,1,1,1,0,1
								,0,1,0,1,0,0
							};
	
							
	/// <summary>
	/// Piece quota per theme, indexed by theme minus one. AddMapToScene switches to a transition
	/// piece once mapCount exceeds it; for theme 1 that happens when mapCount reaches 8.
	/// </summary>
	private int[] sceneSubCount = {	
								 	7,31,50,40,50,14
								};
	
	void Start()
	{
		self = this;
		SceneMaps = new GameObject[SceneMapCount];
	}

	int guideShowTime=0;
	
	/// <summary>
	/// Resets the track for a new run in sceneId's theme. Old pieces are returned first, then the
	/// start piece takes slot 0 and SceneMapCount - 2 = 4 pieces are appended after it, or fewer if
	/// a T-junction is reached. Theme 5's start piece is also sent StartMove.
	/// </summary>
	public void InitMap(int sceneId)
    {
        DestroyAllMap();
		initMapParameter();
		CreateParachute.parachuteCount = 0;
        CurMapTheme = sceneId;
		
			
        setStartScene(sceneId);
        // Slot 0 must hold the start piece so that getEndMapAtScene finds it while newMapID is 1.
        SceneMaps[0] = this.startMap;		
		newMapID = 1;
        curMapID  = 0;     
	
	
		// getTransitionMap reads this count to choose between the fixed early theme order and
		// matrix-driven changes.
		sceneCount = 1; // start 作为一个场景
		SceneObstacleGap = MaxObstacleGap;
		
		AddMapToScene(SceneMapCount - 2);	
		curMap = this.startMap;
		preMap = curMap;
		nextMap = SceneMaps[1];
		if (sceneId == 5)
		{
			curMap.gameObject.SendMessage("StartMove");
		}
    }
	
	/// <summary>
	/// Clears the per-theme counters. It runs on a new run and on every theme transition, so each
	/// theme starts with a full straight gap and a fresh piece count.
	/// </summary>
	private void initMapParameter()
	{
		mapCount = 1;
		subCount = 0;
		straightMapID = 0;
		SceneObstacleGap = MaxObstacleGap;
		sameObstacleCount = 1;
        preObstacleMapType = TurnMode.Straight;
	}
		
	/// <summary>
	/// Appends up to count pieces after the current end of the ring, attaching each one to exit
	/// type (1 or 2) of the previous end piece, and returns the last piece made. It stops early
	/// after placing a T-junction, because the next piece depends on the exit chosen in Turn.
	/// </summary>
	public GameObject AddMapToScene(int count, int type = 1)
    {
        for (int i = 0; i < count; i++)
        { 
          
			// Once the theme quota is used up, a transition piece is placed and its target theme
			// is adopted. mapCount grows only in ChangeMap, so pieces built ahead of the player
			// can push a theme a few pieces past its quota before this triggers.
			if (mapCount > 	sceneSubCount[CurMapTheme-1]) // mapCount 当前地图数
            {
                 //进入下一个场景		
				tempMap = getTransitionMap();
                CurMapTheme = tempMap.GetComponent<MapNode>().transitionType;
				initMapParameter();
				
				sceneCount++;
				repeatCount = 0;
            }
			else if (straightMapID < SceneObstacleGap 
				&& (CurMapTheme != 4
					&& CurMapTheme != 2
					&& CurMapTheme != 1
					&& CurMapTheme != 6))
			{
				
				// Only themes 3 and 5 use straight pieces, and only while straightMapID is below
				// the current gap; every other theme places an obstacle piece each time.
				tempMap = getStraightMap(CurMapTheme);			
				straightMapID++;
			}
			else
            {				  
				//判断话要根据背景图的中障碍物图的总数来判断 maxSubCount 
				tempMap = getObstacleMap(CurMapTheme);
				
				//如果障碍物一样   ---要限制重复的次数 不能疯狂重复 
				if (sameObstacleCount >= 2 
					&& preObstacleMapType != TurnMode.Straight 
					&& CurMapTheme != 2)
				{
					// After two obstacle pieces with the same turn type (theme 2 excepted), the
					// piece is redrawn until the turn type differs. Each redraw lowers subCount by
					// one, undoing the step that RandMap and the run-guide sequence take per call.
					// sameObstacleCount ends at 2 here, so the next obstacle piece goes through
					// this check again.
					while (tempMap.GetComponent<MapNode>().turnType == preObstacleMapType)
					{
						Debug.Log(" same  ObstacleCount loop:"+tempMap.GetComponent<MapNode>().turnType);
				    	DestroyMap(tempMap);
				        tempMap = getObstacleMap(CurMapTheme);
						subCount--;
						
                    }
					sameObstacleCount =1;
					
					preObstacleMapType =tempMap.GetComponent<MapNode>().turnType;
                    
					sameObstacleCount++;
				}
                else if (tempMap.GetComponent<MapNode>().turnType == preObstacleMapType)
                {
                    sameObstacleCount++;
                }
                else
                {                   
                    preObstacleMapType = tempMap.GetComponent<MapNode>().turnType;
                    sameObstacleCount = 1;
                }

					
				// Each obstacle has a 60% chance, never during the run guide, to shrink the
				// straight gap by one, so obstacles come closer together within a theme. The clamp
				// then keeps the gap within 0 to MaxObstacleGap.
				if (UnityEngine.Random.Range(0, 100) < 60 && !DataManager.self.isRunGuide)//如果没有到最大的增长率 增加概率
				{
					SceneObstacleGap--;
				}
				
				SceneObstacleGap = Mathf.Clamp(SceneObstacleGap, 0, MaxObstacleGap);
                straightMapID = 0;
            }
			
            //销毁已经经过的那些地图		
             DestroyMap(SceneMaps[newMapID % SceneMapCount]);
			// 涵盖上一个场景的最后一个地图
			SceneMaps[newMapID % SceneMapCount] = tempMap;

			//连接地图	
			AddMapAtMap(getEndMapAtScene(), SceneMaps[newMapID % SceneMapCount], type);
			// The slot at newMapID may still hold a piece placed six placements earlier, and it is
			// recycled before the new piece takes its place. The new piece snaps onto the old end
			// piece first, and only then does newMapID advance, which makes getEndMapAtScene
			// return the new piece.
			newMapID = (newMapID + 1) % SceneMapCount;
        
			if (getEndMapAtScene().GetComponent<MapNode>().turnType == TurnMode.TRoad)
			{
				break;//T型路口退出
			}
        }
		
		
		// When the gap is used up it is re-rolled with an upper bound that falls as scenes and
		// re-rolls add up. The integer Random.Range excludes its maximum. For example, sceneCount
		// 1 and repeatCount 1 give Range(0, 2), a gap of 0 or 1. From sceneCount 3 on, the bound
		// clamps to 1 and the gap is always 0.
		if (SceneObstacleGap == 0)
		{
			repeatCount++;
			SceneObstacleGap =UnityEngine.Random.Range(0,Mathf.Clamp(MaxObstacleGap-sceneCount-repeatCount,1, MaxObstacleGap));
		}
        return tempMap;
	}
		
	//直道
    public GameObject getStraightMap(int sceneId)
    {
		// Theme 5 uses sub-map 2 as its straight piece and every other theme uses sub-map 1. The
		// template from GetMap becomes a live piece through getObject, looked up by the template's
		// name.
		if (sceneId == 5)
		{
			tempMap = AssetManager.self.GetMap(sceneId, 2);
		}else{
        
			tempMap  = AssetManager.self.GetMap(sceneId, 1);
		}
        return AssetManager.self.getObject(tempMap.name);
	}
	
	//获取转弯的地图
	public GameObject getObstacleMap(int sceneId)
    {
        // Chooses an obstacle piece by theme. Theme 1 always gets sub-map 2, themes 2 and 4 go
        // through RandMap's scripted cycles, theme 6 draws a random sub-map from 1, theme 5 from 3
        // (or the guide order), and other themes from 2. Each upper bound adds 1 because the
        // integer Random.Range excludes its maximum.
        if (sceneId == 1)
        {
			tempMap  = AssetManager.self.GetMap(1, 2);
        }
		else if (sceneId == 2)
        {
			return RandMap();
			
        }else if (sceneId == 6)
		{
			tempMap = asset.GetMap(CurMapTheme, UnityEngine.Random.Range(1, asset.GetMaxSubID(sceneId)+1));
		}else if (sceneId == 4)
        {
            return RandMap();
        }
        else if (sceneId == 5)
        {
			// During the run guide, theme 5 follows the fixed sub-map order 6, 5, 3, 4, 8, keyed
			// by subCount, which advances on each call.
			if (DataManager.self.isRunGuide)
			{
				switch (subCount)
                {
                    case 0:
                        tempMap = asset.GetMap(CurMapTheme, 6);
                        break;
                    case 1:
                        tempMap = asset.GetMap(CurMapTheme, 5);
                        break;
                    case 2:
                        tempMap = asset.GetMap(CurMapTheme, 3);
                        break;
                    case 3:
                        tempMap = asset.GetMap(CurMapTheme, 4);
                        break;
                    case 4:
                        tempMap = asset.GetMap(CurMapTheme, 8); //Turn8
                        break;
                }
                subCount++;
            }
			else
			{
			
				tempMap = asset.GetMap(CurMapTheme, UnityEngine.Random.Range(3, asset.GetMaxSubID(sceneId)+1));
			}
			
		
        }
        else
        {
			tempMap = asset.GetMap(CurMapTheme, UnityEngine.Random.Range(2, asset.GetMaxSubID(sceneId)+1));
        }
			
	    return AssetManager.self.getObject(tempMap.name);
	}
			
  //过渡地图 使用的关联矩阵
  public GameObject getTransitionMap()
  {

     	// Chooses the theme that follows the current one and returns the transition piece between
     	// them. Before the sixth scene, themes 5, 4 and 3 step down to 4, 3 and 2. In scenes 6 and
     	// 7, themes 3 and 5 lead to 6. Otherwise the matrix decides. A run that starts in theme 5
     	// therefore goes 5, 4, 3, 2, and from 2 the matrix allows only 3 or 5.
     	int nextTheme=5;//当前场景的 下一个场景(当前任务的第一个场景是默认场景)

		if (sceneCount < 6)
        {
            if (CurMapTheme == 5)
            {
                nextTheme = 4;
            }
            else if (CurMapTheme == 4)
            {
                nextTheme = 3;
            }
            else if (CurMapTheme == 3)
            {
                nextTheme = 2;
            }
            else
            {
                nextTheme = GetNextMapType(CurMapTheme);
            }
        }
        else if (sceneCount <= 7 && (CurMapTheme == 3 || CurMapTheme == 5))
        {
			nextTheme = 6;
        }
		else
		{
			nextTheme = GetNextMapType(CurMapTheme);
		}	
		
		tempMap = asset.GetTransitionMap(CurMapTheme, nextTheme);
		
     	return AssetManager.self.getObject(tempMap.name);
  }
	
	
	//获得具体的地图路线  随机专题
    public GameObject getEndMapAtScene()
    {
        // Adding SceneMapCount before the modulo keeps the index non-negative; for example,
        // newMapID 0 gives slot 5.
        return SceneMaps[(newMapID - 1 + SceneMapCount) % SceneMapCount];
    }
	
	
	public GameObject getCurMapAtScene()
    {
        return curMap;
    }
			
	
    public void setStartScene(int sceneId)
    {	
	   	// Places sub-map 1 of the scene at the world origin, turned to the player's yaw minus 90
	   	// degrees.
	   	this.startMap = AssetManager.self.GetMap(sceneId, 1);
		
		this.startMap = AssetManager.self.getObject(startMap.name);
        startMap.transform.position = Vector3.zero;
		
		startMap.transform.rotation = Quaternion.Euler(0,data.Player.eulerAngles.y-90,0);
    }

	
	 /// <summary>
	 /// Snaps next onto cur. Its rotation becomes cur's world rotation plus the chosen end point's
	 /// local rotation, minus next's StartPoint local rotation. It is then moved so that its
	 /// StartPoint lands on cur's EndPoint (type 1) or EndPoint2 (type 2). Rotation is set first
	 /// because StartPoint.position depends on it. Any other type keeps the rotation and moves the
	 /// start point to the world origin.
	 /// </summary>
	 private void AddMapAtMap(GameObject cur, GameObject next, int type)
    {
       
        MapNode curMapNode = cur.GetComponent<MapNode>();
        MapNode nextMapNode = next.GetComponent<MapNode>();
        Vector3 curEndPoint = Vector3.zero;
        //旋转角度 调整角度  将旋转添加到自己的gameobject上

        if (type == 1)
        {//连接上一个终点1
            next.transform.rotation = Quaternion.Euler(curMapNode.EndPoint.localEulerAngles + curMapNode.transform.rotation.eulerAngles - nextMapNode.StartPoint.localEulerAngles);
            curEndPoint = cur.GetComponent<MapNode>().EndPoint.position;
        }
        else if (type == 2)
        {//连接上一个终点2
            next.transform.rotation = Quaternion.Euler(curMapNode.EndPoint2.localEulerAngles + curMapNode.transform.rotation.eulerAngles - nextMapNode.StartPoint.localEulerAngles);
            curEndPoint = cur.GetComponent<MapNode>().EndPoint2.position;
        }

        //调整位置        
        Vector3 curStartPoint = nextMapNode.StartPoint.position;
		next.transform.position += curEndPoint - curStartPoint;
		
		//---初始化地图结点 （此时才开启自己 碰撞器)
		InitMapComponent(next);
        
    }

    //获取地图后	调节地图的前后链接关系。 
    private void AddMap(GameObject next, int type)
    {  
				
        // Uses the same snapping as AddMapAtMap, but against curMap. It also starts the piece's
        // obstacles and sends crateProp before InitMapComponent, which sends crateProp again.
        MapNode curMapNode = curMap.GetComponent<MapNode>();
		MapNode nextMapNode = next.GetComponent<MapNode>();

		//旋转角度 调整角度  将旋转添加到自己的gameobject上
		Vector3 curEndPoint = Vector3.zero;
        
		if (type == 1){//连接上一个终点1
			next.transform.rotation = Quaternion.Euler(curMapNode.EndPoint.localEulerAngles+curMapNode.transform.rotation.eulerAngles - nextMapNode.StartPoint.localEulerAngles);	
			curEndPoint = curMap.GetComponent<MapNode>().EndPoint.position;
		}
		else if (type == 2){//连接上一个终点2
			next.transform.rotation = Quaternion.Euler(curMapNode.EndPoint2.localEulerAngles+curMapNode.transform.rotation.eulerAngles- nextMapNode.StartPoint.localEulerAngles);			
			curEndPoint = curMap.GetComponent<MapNode>().EndPoint2.position;
		}
        //调整位置

        Vector3 curStartPoint = nextMapNode.StartPoint.position;
		next.transform.position += curEndPoint - curStartPoint;
		
		
		CreateObstacle(next);
		
		CreateProp(next);

		//---初始化地图结点 （此时才开启自己 碰撞器)
		InitMapComponent(next);
 
    }

	/// <summary>
    /// 初始化地图结点 启动自己
    /// </summary>
    public void InitMapComponent(GameObject map)   
    {
        // Switches a placed piece on. Theme 2 pieces get their first child MeshCollider enabled,
        // then the StartPoint collider and, when present, the EndPoint collider are enabled. Theme
        // 1 pieces receive CreatePara instead of CreateCoin. DontRequireReceiver means a piece
        // with no handler causes no error.
        if (map != null)
        {
            MapNode node = map.transform.GetComponent<MapNode>();
			if (node.ThemeID == 2)
				map.GetComponentInChildren<MeshCollider>().enabled = true; 

			node.StartPoint.collider.enabled = true;
			
			//未使用的结构 在MapNode里面有判断如果是null的时候 会强制重置为空
			if (node.EndPoint.collider != null)
			{
            	node.EndPoint.collider.enabled = true;
			}

            
			//创建金币		
			if (node.ThemeID != 1)
			{
				map.SendMessage("CreateCoin", SendMessageOptions.DontRequireReceiver);
			}else{
			
				map.SendMessage("CreatePara", SendMessageOptions.DontRequireReceiver);
			}

			CreateProp(map);
        }
    }
	
	
	public GameObject GetCurMap()
    {
        return curMap;
    }
	
	
	public int GetCurMapTheme()
	{
		// Reads the theme of the player's piece rather than CurMapTheme, which can already belong
		// to pieces built further ahead.
		return curMap.GetComponent<MapNode>().ThemeID;
	}
	public GameObject GetNextMap()
    {
        return nextMap;
    }
    /// <summary>
    /// 切换地图
    /// </summary>
    public void ChangeMap()
    {
        // Called as the player enters the next piece. It moves curMapID one slot round the ring,
        // runs the guide hooks, counts the piece toward the theme quota, and extends the track by
        // one piece unless the end piece is a T-junction. While the fly guide runs in theme 1,
        // mapCount does not grow, so theme 1 does not reach its quota then.
        preMap = curMap;
        curMapID++;
        curMapID = curMapID % SceneMapCount;
        curMap = SceneMaps[curMapID];

        if (DataManager.self.isFlyGuide && GetCurMapTheme() == 1)
        {
        }
        else if (DataManager.self.isRunGuide && GetCurMapTheme() == 5)
        {
			if (GuideUI.self.guideId < 5)
			{
				// Shows the gesture for the piece two slots ahead of the current one.
				GameObject next = SceneMaps[(curMapID + 2) % SceneMapCount];
            	TurnMode mode = next.GetComponent<MapNode>().turnType;
            	UI.self.ShowGuideGesture(mode, false);
			}
            mapCount++;
		}
        else if (DataManager.self.isHorizontalGuide && GetCurMapTheme() == 4)
        {
            if (PlayerCtrl.self.mapMode == MapMode.Horizontal)
            {
				// Puts the game in the Guide state and shows a looping gesture for the current
				// piece's turn, at most twice. At the second showing, the horizontal guide flag is
				// cleared and saved, so this branch is not entered again.
				if (guideShowTime < 2)
				{
					GameMaster.SetState(  GameState.Guide);
					
                    TurnMode mode = curMap.GetComponent<MapNode>().turnType;
                    UI.self.ShowGuideGesture(mode, true);
					guideShowTime++;
                }
				if (guideShowTime == 2)
				{
					DataManager.self.isHorizontalGuide = false;
					DataManager.self.SaveData();
                }
                
            }
            mapCount++;
        }
        else
        {

            mapCount++;
        }

		GameObject end = getEndMapAtScene();
		TurnMode endMode = end.GetComponent<MapNode>().turnType;
		
		
        if (endMode != TurnMode.TRoad)
        {
			if (PlayerCtrl.self.CurMapMode == MapMode.SwimFlip)
			{
				// In SwimFlip mode a piece is added only when the slot after the current one is
				// newMapID, that is, when the player is on the last placed piece. Every other mode
				// adds one piece per change.
				if ((curMapID+1)%SceneMapCount == newMapID)
				{
					AddMapToScene(1);
				}
			}else{
				AddMapToScene(1);
			}
        }
		else if (curMap == end)
		{
			Debug.Log(curMapID);
		}

    }
	
	/// <summary>
	/// Keeps its value between RandMap calls.
	/// </summary>
	private int id=1;
	/// <summary>
	/// Segment lengths of RandMap's scripted cycles, measured in pieces through subCount.
	/// </summary>
	private int UXCount = 14;
	private int HorizontalCount = 16;//横运 地图的 数量
	private int SwimFlipCount = 15;
	private int SwimCount = 10;
	
	/// <summary>
	/// Counts consecutive obstacle pieces that share preObstacleMapType.
	/// </summary>
	private int sameObstacleCount=1;
	public GameObject RandMap()
    {
		// The theme 2 cycle is driven by subCount: ten pieces of id 1 or 2, id 3 at 10, id 4 while
		// below 25, then id 5 at 25, which resets subCount to 0. One cycle is 26 pieces.
		if (CurMapTheme == 2)
		{
            if (subCount < SwimCount)
            {
                id = UnityEngine.Random.Range(1, 3);
                subCount++;
            }
            else if (subCount == SwimCount)
            {
                id = 3;
                subCount++;
            }
            else if(subCount < SwimFlipCount+SwimCount)
            {
                id = 4;
                subCount++;
            }else{
			
				id = 5;
				subCount = 0;
			}
			
			tempMap = asset.GetMap(CurMapTheme, id);
		}else if (CurMapTheme == 4){
		
				
			   // The theme 4 cycle gives ids 1 to 6 while subCount is below 14, id 16 at 14,
			   // horizontal ids 7 to 11 while below 30, and id 17 at 30, which jumps subCount to
			   // 32. One more id from 1 to 6 follows, and subCount goes back to 0. Guided
			   // horizontal pieces (id 10, then 7) do not advance subCount.
			   if (subCount < UXCount)
                {
                    id = UnityEngine.Random.Range(1, 7);
					Debug.LogWarning("subCount:"+subCount+" id:"+id);
					subCount++;
                }
                else if (subCount == UXCount)
                {
                    id = 16;
                    subCount++;
                }
                else if(subCount < UXCount+HorizontalCount)
                {
					if (DataManager.self.isHorizontalGuide && GuideUI.self.horizontalGuideId < 3)
					{
                        if (GuideUI.self.horizontalGuideId == 1)
                        {
                            id = 10;
                        }
                        else if (GuideUI.self.horizontalGuideId == 2)
                        {
                            id = 7;
                        }
                        else if (GuideUI.self.horizontalGuideId == 3)
                        {
                            id = UnityEngine.Random.Range(7, 12);
							DataManager.self.SaveData();
                        }
						GuideUI.self.horizontalGuideId++;
					}
					else
					{
                        id = UnityEngine.Random.Range(7, 12);
                        subCount++;
					}
					
					
                    Debug.Log("Createa a Horizontal Map!~!!!!subCount:"+subCount+" id:"+10);
                    
                }
                else if (subCount == UXCount+HorizontalCount)
                {
                    id = 17;
                    subCount = subCount+2;
                }
                else
                {
                    id = UnityEngine.Random.Range(1, 7);
					Debug.LogWarning("subCount:"+subCount+" id:"+10);
					subCount = 0;
                }
				
			tempMap = asset.GetMap(CurMapTheme, id);
		}
		
		return AssetManager.self.getObject(tempMap.name);
	}
	
    /// <summary>
    /// 销毁地图
    /// </summary>
    /// <param name="target"></param>
    public void DestroyMap(GameObject target)
    {
        // Null targets are ignored. Otherwise the piece removes its own components, is told to
        // drop its props and coins, and is handed back to AssetManager through addObject.
        if (target != null)
        {
        
			target.transform.GetComponent<MapNode>().DestroyMapComponent();//销毁自己上的组件和我自己
			
			target.SendMessage("destroyProp", SendMessageOptions.DontRequireReceiver);//障碍物应该自己管理            
			target.SendMessage("DestroyCoins", SendMessageOptions.DontRequireReceiver);//调用组件声明周期
			
			
			
			AssetManager.self.addObject(target);
        }
    }
   
    /// <summary>
    /// 销毁所有地图
    /// </summary>
    public void DestroyAllMap()
    {
        // Returns every ring piece and clears its slot, then does the same for preMap, curMap,
        // nextMap, next1 and next2. The if (object) tests use Unity's overloaded bool, which is
        // false both for null and for destroyed objects.
        for (int i = 0; i < this.SceneMapCount; i++)
        {
            if (SceneMaps[i] != null)
            {
				DestroyMap(SceneMaps[i]);
				SceneMaps[i] = null;
			}
        }

        if (preMap)
        {
            DestroyMap(preMap);
            preMap = null;
        }
        if (curMap)
        {
             DestroyMap(curMap);
           	 curMap = null;
        }
			
		 if(nextMap == next1)
		 {
			print("nextMap == next1");
		 }
		
		 if(nextMap == next2)
		 {
			print("nextMap == next2");
		 }
		 
		 
        if (nextMap)
        {
			print("DestroyMap nextMap");
            DestroyMap(nextMap);
            nextMap = null;
        }

        if (next1)
        {
        	print("DestroyMap next1");
            DestroyMap(next1);
            next1 = null;
        }

        if (next2)
        {
			
			print("DestroyMap next2");
            DestroyMap(next2);
            next2 = null;
        }

    }
	
	
	//按照玩家的预期方向转弯 不能-180度转弯问题  （需要规则）
    public void Turn(int id)
    {
		Debug.LogWarning("Turn");
		// Acts only when the player is on a T-junction that is also the last placed piece. id
		// picks the exit for the next piece: 1 for EndPoint, 2 for EndPoint2. If that piece is not
		// itself a T-junction, three more are added, leaving four pieces ahead of the player.
		if (curMap.GetComponent<MapNode>().turnType == TurnMode.TRoad && curMap == getEndMapAtScene())
		{
			tempMap = AddMapToScene(1, id);
			if (tempMap.GetComponent<MapNode>().turnType != TurnMode.TRoad)
			{
				AddMapToScene(SceneMapCount - 3);
			}
		}
    }
	
	
   	private bool isChangeAble(int cur,int next)
	{
		// Looks up row cur, column next of the flattened matrix; both themes are 1-based.
		if (matrix[(cur-1)*asset.GetMaxTheme()+next-1] == 1)
		{
			return true;
		}
		return false;
	}
	
	private int GetNextMapType(int curType)
	{
		
		int next=1;
		int count=0;	
		// Draws random themes from 1 to SceneNum until the matrix allows the change. After 100
		// failed draws it gives up and keeps curType.
		while (count < 100)
		{
			count++;
			
			next = UnityEngine.Random.Range(1, SceneNum + 1);			
			
			Debug.Log("GetNextMapType :"+next);
			
			if (isChangeAble(curType, next))
			{
			 	Debug.LogWarning("GetNextMapType:"+next);
				return next;
			}
		 }
		
		
	    return curType;
	}
	
	
    void EnableCtrl()
    {
        data.Player.GetComponent<PlayerCtrl>().enabled = true;
    }
	
	public void DisableMapCollider()
	{
		// Acts only while the player's piece is theme 2, and then turns off the first child
		// MeshCollider of every ring piece; EnableMapCollider reverses it.
		if (GetCurMapTheme() == 2)
		{
			for (int i = 0; i < this.SceneMapCount; i++)
			{
            	if (SceneMaps[i] != null)   
					this.SceneMaps[i].GetComponentInChildren<MeshCollider>().enabled = false;
			}
		}
	}
	
	public void EnableMapCollider()
	{
		if (GetCurMapTheme() == 2)
		{
			for (int i = 0; i < this.SceneMapCount; i++)
			{
            	if (SceneMaps[i] != null)   
					this.SceneMaps[i].GetComponentInChildren<MeshCollider>().enabled = true;
			}
		}
	}


    private void CreateObstacle(GameObject target)
    {
      
        MapNode mapNode = target.GetComponent<MapNode>();
        mapNode.StartMap();

	}


    private void CreateProp(GameObject target)
    {
        target.SendMessage("crateProp", SendMessageOptions.DontRequireReceiver);
		
    }

    /// <summary>
    /// Handles each coin segment that has both points set. Coins go at even steps between the
    /// points, from a random index below 40% of coinNum to a random index between 65% of coinNum
    /// and coinNum - 1. For coinNum 10 the step is 1/9, the first index is 0 to 3 and the last is 6
    /// to 9. Coins are parented under a new child named Coins and named by index plus one.
    /// </summary>
    private void CreateCoins(GameObject target)
    {
        MapNode mapNode = target.GetComponent<MapNode>();

        if (!mapNode || mapNode.CreateCoinList == null || mapNode.CreateCoinList.Length == 0) return;


        GameObject coinsG = new GameObject("Coins");

        coinsG.transform.parent = target.transform;

        for (int i = 0; i < mapNode.CreateCoinList.Length; i++)
        {
            if (!mapNode.CreateCoinList[i].CoinPoint1 || !mapNode.CreateCoinList[i].CoinPoint2) continue;
            Vector3 point1 = mapNode.CreateCoinList[i].CoinPoint1.position;
            Vector3 point2 = mapNode.CreateCoinList[i].CoinPoint2.position;

            int num = mapNode.CreateCoinList[i].coinNum;

            if (mapNode.CreateCoinList[i].coinMode == CoinMode.Normal)
            {

                int first = UnityEngine.Random.Range(0,Mathf.FloorToInt(num*0.4f));
                int last = UnityEngine.Random.Range(Mathf.FloorToInt(num*0.65f),num);

                float step = 1 / (num - 1f);

                // Normal mode shifts the whole row sideways by one random r in [-1.8, 1.8], along
                // the horizontal perpendicular (z, 0, -x) of the segment. The 0.01 added to t
                // keeps pos off point1 at k = 0, so that direction is not a zero vector.
                float r = UnityEngine.Random.Range(-1.8f,1.8f);

                for (int k = first; k <= last; k++)
                {
                    float t = 0.01f + k * step;

                    Vector3 pos = Vector3.Lerp(point1, point2, t);

                    Vector3 direct = pos - point1;

                    Vector3 dir1 = (new Vector3(direct.z, 0, -direct.x)).normalized;

                    GameObject go = Instantiate(asset.PropCoin, pos + dir1 * r, Quaternion.identity) as GameObject;

                    go.name = (k + 1).ToString();

                    go.transform.parent = coinsG.transform;
                }

            }
            else if (mapNode.CreateCoinList[i].coinMode == CoinMode.Jump)
            {
                int first = UnityEngine.Random.Range(0,Mathf.FloorToInt(num*0.4f));
                int last = UnityEngine.Random.Range(Mathf.FloorToInt(num*0.65f),num);
                
                float step = 1 / (num - 1f);

                for (int k = first; k <= last; k++)
                {
                    float t = k * step;

                    Vector3 pos = Vector3.Lerp(point1, point2, t);

                    // Jump mode lifts coins on the arc 12(t - t²), which is 0 at both ends and 3
                    // units at t = 0.5.
                    pos.y = pos.y + 3 * 4 * (t - t * t);

                    GameObject go = Instantiate(asset.PropCoin, pos, Quaternion.identity) as GameObject;

                    go.name = (k + 1).ToString();

                    go.transform.parent = coinsG.transform;
                }
            }
            else if (mapNode.CreateCoinList[i].coinMode == CoinMode.Sin)
            {

                int first = UnityEngine.Random.Range(0,Mathf.FloorToInt(num*0.4f));
                int last = UnityEngine.Random.Range(Mathf.FloorToInt(num*0.65f),num);

                float step = 1 / (num - 1f);

                for (int k = first; k <= last; k++)
                {
                    float t = k * step;

                    Vector3 pos = Vector3.Lerp(point1, point2, t);

                    Vector3 direct = pos - point1;

                    Vector3 dir1 = (new Vector3(direct.z, 0, -direct.x)).normalized;

                    // Sin mode offsets coins sideways by 2·sin(2πt), one full wave: 2 units at t =
                    // 0.25, -2 at t = 0.75 and 0 at both ends.
                    GameObject go = Instantiate(asset.PropCoin, pos + dir1 * 2 * Mathf.Sin(2 * Mathf.PI * t), Quaternion.identity) as GameObject;

                    go.name = (k + 1).ToString();

                    go.transform.parent = coinsG.transform;
                }

            }
            else
            {
                // Any other mode lays the coins on the straight line between the two points.
                int first = UnityEngine.Random.Range(0,Mathf.FloorToInt(num*0.4f));
                int last = UnityEngine.Random.Range(Mathf.FloorToInt(num*0.65f),num);
                
                float step = 1 / (num - 1f);

                for (int k = first; k <= last; k++)
                {
                    float t = k * step;

                    Vector3 pos = Vector3.Lerp(point1, point2, t);
                    GameObject go = Instantiate(asset.PropCoin, pos, Quaternion.identity) as GameObject;

                    go.name = (k + 1).ToString();

                    go.transform.parent = coinsG.transform;
                }
            }
        }
    }
	
}
