/*
 * Turns the particle system's emission on for Active and off for DeActive.
 */
using UnityEngine;

public class BatsCloud : MonoBehaviour {

	void Active()
	{
		gameObject.GetComponent<ParticleSystem>().enableEmission = true;
	}

	void DeActive()
	{
		gameObject.GetComponent<ParticleSystem>().enableEmission = false;
	}
}
