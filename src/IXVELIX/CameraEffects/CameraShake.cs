/*
 * Shakes Camera.main by moving its local x and y by a random offset each frame around the position
 * captured when a shake starts, then puts it back. A Shake call made while a shake runs adds its
 * duration and magnitude to the running totals instead of starting a second coroutine. When the
 * routine ends it resets the totals and the static isShaking flag.
 */
using UnityEngine;
using System.Collections;
using IXVELIX.Coroutines;

namespace IXVELIX.CameraEffects
{
	public class CameraShake : Singleton<CameraShake>
	{
		public static bool isShaking = false;

		Vector3 cameraOriginalPosition;

		CoroutineWrapper shaker;

		float _duration;

		float _magnitude;

		public void Shake(float duration, float magnitude)
		{
			_duration += duration;
			_magnitude += magnitude;

			if(shaker == null || shaker.coroutineDone)
			{
				cameraOriginalPosition = Camera.main.transform.localPosition;

				shaker = new CoroutineWrapper(Shake());
				isShaking = true;
			}
		}

		IEnumerator Shake()
		{
			float elapsed = 0.0f;
			
			while (elapsed < _duration)
			{
				elapsed += Time.deltaTime;          
				
				float percentComplete = (elapsed / _duration);
				// The damper stays at 1 for the first 75% of the duration, then falls linearly to
				// 0: at 90% complete it is 1 - (3.6 - 3) = 0.4.
				float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
				
				float x = UnityEngine.Random.value * 2.0f - 1.0f;
				float y = UnityEngine.Random.value * 2.0f - 1.0f;
				x *= _magnitude * damper;
				y *= _magnitude * damper;
				
				Camera.main.transform.localPosition = new Vector3(cameraOriginalPosition.x + x, cameraOriginalPosition.y + y, cameraOriginalPosition.z);
				yield return null;
			}
			
			Camera.main.transform.localPosition = cameraOriginalPosition;
			_duration = 0;
			_magnitude = 0;
			isShaking = false;
		}
	}
}
