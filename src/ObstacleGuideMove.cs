using UnityEngine;

public class ObstacleGuideMove : MonoBehaviour {

	public SplineController scontrol;

	// Use this for initialization
	void Start () {
		scontrol.Setup(true);
	}

	float progress = 0;
	public float moveSpeed = 0.05f;

	// Update is called once per frame
	void Update () {
	
		progress += Time.deltaTime * moveSpeed;
		
		gameObject.transform.position = scontrol.getPoint(Mathf.Repeat(progress,1.0f));
	}
}
