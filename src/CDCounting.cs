/*
 * Cooldown timer: Reset loads cd seconds, Update counts them down by frame time, and CanUse turns
 * true at zero.
 */
using UnityEngine;

public class CDCounting {

	public int cd;
	public float counting;

	public CDCounting ()
	{
	}

	public void Update()
	{
		if(counting > 0)
		{
			counting -= Time.deltaTime;
		}
	}

	public bool CanUse()
	{
		if(counting <= 0)
			return true;
		else
			return false;
	}

	public void Reset()
	{
		counting = cd;
	}
}
