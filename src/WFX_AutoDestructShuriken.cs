/*
 * Removes a finished particle effect. Each time the object is enabled, it checks every 0.5
 * seconds; once the particle system and its children have no live particles, it deactivates the
 * object if OnlyDeactivate is set and destroys it otherwise.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	protected void OnEnable()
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
					this.gameObject.SetActiveRecursively(false);
				}
				else
					GameObject.Destroy(this.gameObject);
				break;
			}
		}
	}
}
