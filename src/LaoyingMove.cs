/*
 * On Active, one time in three it shows the object and plays the fly clip with its sound;
 * otherwise it hides the object. DeActive samples fly at its first frame.
 */
using UnityEngine;

public class LaoyingMove : MonoBehaviour {
	
	public AudioClip sound;

	void Active()
	{
		if(Random.Range(0, 3) == 1)
		{
			gameObject.SetActiveRecursively(true);
			animation.Rewind("fly");
			animation.Play("fly");
   			audio.PlayOneShot(sound);
  		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}

	void DeActive()
	{

		animation.Rewind("fly");
		animation["fly"].time = 0;
		animation.Sample();


	}
}
