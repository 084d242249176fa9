// Stand-in for the Camera Shake plug-in (ThinksquirrelSoftware.Utilities.CameraShake): shakes the main camera's
// position the given number of times, each shake moving `distance` at `speed` and fading by `decay`, then puts it back.
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		int shakesLeft;
		Vector3 origin, amount;
		float step, fade, amplitude, elapsed;

		public static void Shake(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float guiShakeModifier, bool multiplyByTimeScale)
		{
			Camera cam = Camera.main;
			if (cam == null)
				return;
			CameraShake shake = cam.GetComponent<CameraShake>();
			if (shake == null)
				shake = cam.gameObject.AddComponent<CameraShake>();
			if (shake.shakesLeft <= 0)
				shake.origin = shake.transform.localPosition;
			shake.shakesLeft = numberOfShakes;
			shake.amount = shakeAmount * distance;
			shake.step = distance / speed;
			shake.fade = 1 - decay;
			shake.amplitude = 1;
			shake.elapsed = 0;
		}

		void Update()
		{
			if (shakesLeft <= 0)
				return;
			for (elapsed += Time.deltaTime; elapsed >= step && shakesLeft > 0; elapsed -= step)
			{
				shakesLeft--;
				amplitude *= fade;
			}
			if (shakesLeft > 0)
				transform.localPosition = origin + new Vector3(amount.x * Random.Range(-1f, 1f), amount.y * Random.Range(-1f, 1f), amount.z * Random.Range(-1f, 1f)) * amplitude;
			else
				transform.localPosition = origin;
		}
	}
}
