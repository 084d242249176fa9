/*
 * On each enable, switches off emission on every particle system in the hierarchy, then one frame
 * later turns it back on and restarts them with their children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {
	ParticleSystem[] systems;

	void OnEnable ()
	{
		systems = gameObject.GetComponentsInChildren<ParticleSystem>();
		for(int i=0;i<systems.Length;i++)
			systems[i].enableEmission = false;
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame()
	{
		yield return null;
		foreach(ParticleSystem ps in systems)
		{
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
