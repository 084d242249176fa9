/*
 * Checks the particle system every half second, and once it and all its children have finished,
 * deactivates or destroys the object depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

//Auto-Destruct script for Shuriken's Particle System
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {

	public bool OnlyDeactivate;

	void OnEnable()
	{
		// Starting in OnEnable means a reused object that was only deactivated runs the check
		// again when re-enabled.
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
				    this.gameObject.SetActive(false);
				}
				else
					Destroy(this.gameObject);
				break;
			}
		}
	}
}
