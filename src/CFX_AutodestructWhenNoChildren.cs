/*
 * Destroys the object in the first Update in which it has no children left.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {

	void Update () {
	
		if(transform.childCount == 0)
			Destroy(gameObject);
	
	}
}
