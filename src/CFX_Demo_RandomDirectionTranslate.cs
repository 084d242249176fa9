/*
 * Moves the object every frame along a direction picked at random once in Start, with an optional
 * gravity drift on top.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	
	public float speed = 30;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	public bool gravity = false;

	private Vector3 dir; 
	
	void Start ()
	{
	
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        dir.Normalize();
		// Scaling by axis keeps only the chosen components, so the default forward leaves just z.
		dir.Scale(axis);
		dir += baseDir;
	
	}
	
	void Update ()
	{

        transform.Translate(dir * speed * Time.deltaTime);

        if(gravity == true)
        {
            transform.Translate(Physics.gravity * Time.deltaTime);
        }
	}

}
