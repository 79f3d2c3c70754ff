/*
 * On each enable, waits a second, sets up the spline, and spawns createCount random obstacles from
 * DataManager.self.UXObstacles as children, one per frame, spaced evenly along the spline.
 * Disabling destroys them.
 */
using UnityEngine;
using System.Collections;

public class UXObstacleManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		obstacleCount = DataManager.self.UXObstacles.Length;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public SplineController obstacleSpline;

	GameObject[] obstacles;
	int i;
	int MaxCount = 5;

	int createCount = 1;
	/// <summary>
	/// Start overwrites this with the array length, so random picks span every entry.
	/// </summary>
	int obstacleCount = 3	;
	void OnEnable()
	{
		obstacles = new GameObject[MaxCount];
		StartCoroutine(createObstacles());
	}

	void OnDisable()
	{
		foreach (GameObject o in obstacles)
			Destroy(o);
	}

	IEnumerator createObstacles()
	{
		yield return new WaitForSeconds(1);
		obstacleSpline.Setup(true);
		i = 0;
		while( i < createCount){

			obstacles[i] = (GameObject)Instantiate(DataManager.self.UXObstacles[Random.Range(0,obstacleCount)],Vector3.zero,Quaternion.identity);
			obstacles[i].transform.parent = gameObject.transform;
			// The position fraction is (i+1)/(createCount+1); with createCount 1, the single
			// obstacle sits at the spline midpoint.
			obstacles[i].transform.position=obstacleSpline.getPoint( (i+1)/(createCount+1.0f) );
			obstacles[i].transform.localRotation=Quaternion.identity;
			yield return 1;
			i++;
		}
	}
}
