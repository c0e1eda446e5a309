/*
 * Easing curves that map a progress t, normally from 0 to 1, to an output, plus unclamped lerps
 * for floats and vectors; only SmoothStepClamped clamps t.
 */
using UnityEngine;
using System;

namespace IXVELIX.Interpolations
{
    public static class Interpolation
    {
		public static float Decelerate(float t)
		{
			// Cubic ease-out: t = 0.5 gives 1 - 0.125 = 0.875.
			return 1f - (1f - t) * (1f - t) * (1f - t);
		}

		public static float Accelerate(float t)
		{
			return t * t;
		}

		public static float SmoothStep(float t)
		{
			return t*t*(3-2*t);
		}

		public static float SmoothStepClamped(float t)
		{
			return SmoothStep(Mathf.Clamp01(t));
		}

		public static float Spring(float t, float factor)
		{
			// A zero factor would divide by zero in the sine term, so 0 is returned instead.
			if(factor == 0)
				return 0;
			
			return Mathf.Pow(2,-10*t) * Mathf.Sin((t-factor/4)*(2*Mathf.PI)/factor) + 1;
		}

		public static float Overshoot(float t, float tension = 1.70158f)
		{
			// This rewrites t as t - 1, so the curve gives 0 at t = 0 and 1 at t = 1 and rises
			// past 1 before settling, by an amount set by tension.
			t = (1 - t) * -1;
			return t * t * ((tension + 1) * t + tension) + 1;
		}

		public static float LerpUnclamped(float value1, float value2, float t)
		{
			return value1 + (value2 - value1) * t;
		}

		public static Vector2 LerpUnclamped(Vector2 p1, Vector2 p2, float t)
		{
			return p1 + (p2 - p1) * t;
		}

		public static Vector3 LerpUnclamped(Vector3 p1, Vector3 p2, float t)
		{
			return p1 + (p2 - p1) * t;
		}

		/// <summary>
		/// Binds the factor so that Spring fits where a one-argument Func&lt;float, float&gt; is
		/// expected.
		/// </summary>
		public static Func<float, float> SpringWithParam(float param)
		{
			return delegate(float t) {
				return Spring(t, param);
			};
		}
    }
}
