/*
 * Gives the object a random start rotation, then moves it along axis in its own local space each
 * frame.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour {
	
	public float speed = 30;
	public Vector3 rotation = Vector3.forward;
	public Vector3 axis = Vector3.forward;
    public bool gravity = false;

    private Vector3 dir; 
	
	void Start ()
	{
	
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
		// Scaling by rotation keeps only the chosen angles, so the default forward randomizes just
		// the z roll.
		dir.Scale(rotation);
        transform.localEulerAngles = dir;
	
	}
	
	void Update ()
	{

		transform.Translate(axis * speed * Time.deltaTime, Space.Self);	
	
	}

}
