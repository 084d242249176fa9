// Stand-in for the NGUI-style TweenScale tween: pulses its transform's scale while enabled and puts it back when disabled.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public float scale = 1.1f;
	public float duration = 0.5f;
	Vector3 from;
	float time;

	void OnEnable()
	{
		from = transform.localScale;
		time = 0;
	}

	void Update()
	{
		time += Time.deltaTime;
		float k = time / duration % 2;
		transform.localScale = from * (1 + (scale - 1) * (k > 1 ? 2 - k : k));
	}

	void OnDisable()
	{
		transform.localScale = from;
	}
}
