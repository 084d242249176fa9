/*
 * At Start, gives every particle system on this object and its children the same sorting order, so
 * the whole effect draws at one chosen layer.
 */
using UnityEngine;

public class ParticleRenderOder : MonoBehaviour {

	public int order;

	// Use this for initialization
	void Start () {
		ParticleSystem[] ps =this.GetComponentsInChildren<ParticleSystem>();
		for(int i=0;i<ps.Length;i++)
		{
			ps[i].renderer.sortingOrder = order;
		}
		ParticleSystem p = GetComponent<ParticleSystem>();
		if(p)
			p.renderer.sortingOrder = order;
	}
}
