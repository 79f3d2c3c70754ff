/*
 * On Active, rewinds and plays the Move clip, then shakes the camera 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class AniIcicle : MonoBehaviour {

	void Active()
	{
		animation.Rewind("Move");
		animation.Play("Move");
		StartCoroutine("HitWall");
	}

	IEnumerator HitWall()
	{
		yield return new WaitForSeconds(1.5f);
		CameraFollow.ShakeCamera(0.6f);
	}

	void DeActive()
	{

	}
}
