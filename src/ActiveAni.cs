/*
 * Plays this object's animation at 1.6 times normal speed once the player comes within ActiveDis
 * of Target. It then removes this component so the check stops running.
 */
using UnityEngine;

public class ActiveAni : MonoBehaviour {
	
	private DataManager data;
	private AnimationClip[] m_AniClips;
	private string clipName;
	
	public Transform Target;
	public float ActiveDis;
	
	// Use this for initialization
	void Start () {
		data = DataManager.self;
		clipName = "Take 001";
	}
	
	// Update is called once per frame
	void Update () {
		if (Target == null)
		{
			return;
		}
		float dis = Vector3.Distance(data.Player.position, Target.position);
		if(dis < ActiveDis)
		{
			animation[clipName].speed = 1.6f;
			animation.Play();
			Destroy(this);
		}
	}
}
