/*
 * Singleton pool of prefab instances keyed by Unity tag. Start makes one inactive copy of each
 * prefab at a far location. getObject hands out pooled copies, addObject takes them back, and
 * IsReady reports whether the initial fill has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

	public static ObjectPool self;

	public GameObject[] prefabs;

	//图片素材池子
	private Dictionary<string,List<GameObject>> dics;

	//初始化坐标
	private Vector3 initLocation;
	//临时列表
	private List<GameObject> tmpList;
	//节点
	private Transform trans;

	private bool isReady;

	public bool IsReady {
		get {
			return isReady;
		}
	}

	void Start () {
		self = this;
		dics = new Dictionary<string,List<GameObject>>();

		initLocation = Vector3.one*1000;
		trans = transform;
		StartCoroutine(initObjects());
	}

	/// <summary>
	/// All instances are created before the single yield, so the fill completes within the
	/// coroutine's first step.
	/// </summary>
	IEnumerator initObjects(){
		isReady = false;
		int len = prefabs.Length;
		for (int i = 0; i < len; i++) {
			GameObject _obj = (GameObject)Instantiate(prefabs[i], initLocation, Quaternion.identity);			
			addObject(_obj);
		}
		isReady = true;
		yield return 0;
	}

	public void addObject(GameObject _obj) {

		_obj.SetActiveRecursively(false);//先将要放入池子的对象设置为不可见的，依据层级关系，这个时候子对象也会不可见。等待使用的时候再统一打开。
		_obj.transform.position = initLocation;
		_obj.transform.parent = trans;
		string tag = _obj.tag;
		print("tag:"+tag);
		// Objects with the same tag share one list, so prefabs that share a tag are handed out
		// interchangeably.
		if(dics.TryGetValue(tag, out tmpList)){
			tmpList.Add(_obj);
			Debug.Log(tag+" has "+tmpList.Count+" in pool after add");
		}
		else
		{
			tmpList = new List<GameObject>();
			tmpList.Add(_obj);
			dics.Add(tag, tmpList);
			Debug.Log(tag+" has "+tmpList.Count+" in pool after add");
		}
	}

	public GameObject getObject(string _tag) {

		Debug.Log("get object tag = "+_tag);
		GameObject _temp;
		// Pooled objects come back still inactive, unlike AssetManager.getObject, so the caller
		// must activate them.
		if(dics.TryGetValue(_tag, out tmpList) && tmpList.Count > 0){
			_temp = tmpList[0];
			tmpList.RemoveAt(0);//将这个对象从Pool中移除
			_temp.transform.parent = null;//将这个元素摘除出来，方便操作
			Debug.Log(_tag+" has "+tmpList.Count+" in pool after remove");
			Debug.Log(" get object from pool = " + _temp.tag);
			return _temp;
		}

		// With the list empty, a new inactive copy of the first prefab carrying this tag is
		// returned without joining the pool; null means no prefab has the tag.
		int len = prefabs.Length;
		for (int j = 0; j < len; j++) {
			if(prefabs[j].CompareTag(_tag)){
				Debug.Log(_tag+" is not enough");
				_temp = (GameObject)Instantiate(prefabs[j], initLocation, Quaternion.identity);
				_temp.SetActiveRecursively(false);
				return _temp;
			}
		}
		Debug.Log("tag = "+_tag+" not in the pool");
		return null;
	}
}
