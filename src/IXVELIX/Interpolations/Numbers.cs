/*
 * Runs a per-frame interpolation from one value to another over a duration, passing each
 * decelerated value to stepCallback and ending with a call that passes exactly to.
 */
using UnityEngine;
using System.Collections;
using System;
using IXVELIX.Coroutines;

namespace IXVELIX.Interpolations
{
	public static class Numbers
	{

		public static CoroutineWrapper Interpolate(float from, float to, float duration, Action<float> stepCallback)
		{
			return new CoroutineWrapper(interpolater(from, to, duration, stepCallback));
		}

		static IEnumerator interpolater(float from, float to, float duration, Action< float> stepCallback)
		{
			float t = 0;

			while(t < 1)
			{
				// On the last frame t can step past 1; the final callback after the loop sets the
				// end value exactly.
				t += Time.deltaTime/duration;

				stepCallback(Interpolation.LerpUnclamped(from,to,Interpolation.Decelerate(t)));
				yield return null;
			}

			stepCallback(to);
		}
	}
}
