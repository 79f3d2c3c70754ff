/*
 * Every half second after enabling, checks whether the particle system and its children are still
 * alive; once finished, it deactivates or destroys the object, depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		while(true) {
			yield return new WaitForSeconds(0.5f);
			if(!particleSystem.IsAlive(true)) 
			{
				if(OnlyDeactivate)
				{
					gameObject.SetActiveRecursively(false);
				}
				else
				{
					GameObject.Destroy(gameObject);	
				}
				break;
			}
		}
	}
}
