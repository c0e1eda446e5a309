using UnityEngine;
using System.Collections;
using System;
using IXVELIX.Interpolations;
using IXVELIX.Coroutines;
using IXVELIX.CameraEffects;

namespace IXVELIX.TransformEffects
{
	/// <summary>
	/// A set of useful coroutine methods to use on transforms
	/// </summary>
	public static class TransformEffect
	{
		/// <summary>
		/// This method makes the transform start bigger and quickly shrink back to its original size, then shakes the camera
		/// </summary>
		/// <param name="trans">The object you want to transform</param>
		/// <param name="sizeMultiplier">The multiplier of the starting size</param>
		/// <param name="duration">The amount of time it takes to reach the original size</param>
		/// <returns>returns a Coroutine</returns>
		public static CoroutineWrapper HardImpact2D(Transform trans, float sizeMultiplier, float duration)
		{
			// The returned wrapper runs the routine; the camera shake fires only once the scale
			// has settled back.
			return new CoroutineWrapper(HardImpact2Droutine(trans, sizeMultiplier, duration));
		}

		private static IEnumerator HardImpact2Droutine(Transform trans, float sizeMultiplier, float duration)
		{
			Vector3 originalScale = trans.localScale;
			Vector3 bigScale = originalScale * sizeMultiplier;
			float t = 0;
			while (t < 1f)
			{
				// A zero duration is not guarded here, so duration must be positive or t becomes
				// infinite on the first frame.
				t += Time.deltaTime / duration;
				// Unclamped lerp lets t overshoot 1 on the last frame; the assignment after the
				// loop snaps the scale back exactly.
				trans.localScale = Interpolation.LerpUnclamped(bigScale, originalScale, Interpolation.Accelerate(t));
				yield return null;
			}
			trans.localScale = originalScale;
			// The shake runs after the final scale is set, so it always follows the shrink rather
			// than overlapping it.
			CameraShake.instance.Shake(0.1f, 0.1f);
		}

		/// <summary>
		/// This method makes effect of getting smaller than getting back to its original size
		/// </summary>
		/// <param name="transform">The object you want to transform</param>
		/// <param name="durationIn">The amount of time it takes to reach the target size</param>
		/// <param name="durationOut">The amount of time it takes to reach the original size</param>
		/// <returns>returns a Coroutine</returns>
		public static CoroutineWrapper ShrinkAndGrow3D(Transform transform, float scaleSize, float durationIn, float durationOut, Func<float, float> InterpolationMethodIn, Func<float, float> InterpolationMethodOut)
		{
			// Zero durations become one second so the routine never divides by zero.
			if (durationIn == 0) durationIn = 1;
			if (durationOut == 0) durationOut = 1;
			return new CoroutineWrapper(ShrinkAndGrow3DRoutine(transform, scaleSize, durationIn, durationOut, InterpolationMethodIn, InterpolationMethodOut));
		}

		public static CoroutineWrapper ShrinkAndGrow3DSimple(Transform transform, float scaleSize)
		{
			return ShrinkAndGrow3D(transform, scaleSize, 0.1f, 0.1f, Interpolation.SmoothStep, Interpolation.SmoothStep);
		}

		public static CoroutineWrapper ShrinkAndGrow3DSimple(Transform transform)
		{
			return ShrinkAndGrow3DSimple(transform, 0.8f);
		}

		private static IEnumerator ShrinkAndGrow3DRoutine(Transform transform, float scaleSize, float durationIn, float durationOut, Func<float, float> InterpolationMethodIn, Func<float, float> InterpolationMethodOut)
		{
			Vector3 initialScale = transform.localScale;
			// The grow step uses the reciprocal, so scaleSize must not be zero. Example: 0.8
			// shrinks to 80%, then 1/0.8 = 1.25 restores 100%.
			float shrinkScale = 1*scaleSize;
			/// With this, the method does not end before the second animation is done
			CoroutineWrapper shrink = Scale3D(transform, shrinkScale, durationIn, InterpolationMethodIn);
			// Each Scale3D call reads the current scale when it starts, so the grow must wait
			// until the shrink is done or it would scale from a mid-animation value.
			while(!shrink.coroutineDone)
			{
				yield return null;
			}
			CoroutineWrapper grow = Scale3D(transform, 1 / shrinkScale, durationOut, InterpolationMethodOut);
			while (!grow.coroutineDone)
			{
				yield return null;
			}
			// Undoes rounding drift from multiplying by s and then by 1/s.
			transform.localScale = initialScale;
		}

		/// <summary>
		/// This method makes transform smaller or bigger depending on the given size
		/// </summary>
		/// <param name="transform">The object you want to transform</param>
		/// <param name="scale">The multiplier applied to the current scale</param>
		/// <param name="duration">How long you want to transform to take</param>
		/// <returns>returns a Coroutine</returns>
		public static CoroutineWrapper Scale3D(Transform transform, float scale, float duration, Func<float, float> InterpolationMethod)
		{
			return new CoroutineWrapper(Scale3DRoutine(transform, scale, duration, InterpolationMethod));
		}

		public static CoroutineWrapper Scale3DSimple(Transform transform, float scale, float duration)
		{
			return new CoroutineWrapper(Scale3DRoutine(transform, scale, duration, Interpolation.SmoothStep));
		}

		private static IEnumerator Scale3DRoutine(Transform transform, float scale, float duration, Func<float, float> InterpolationMethod)
		{
			Vector3 originalVector = transform.localScale;
			// The target is relative to the scale at start, so two overlapping calls on one
			// transform compound each other.
			Vector3 scaledVector = transform.localScale * scale;
			float t = 0;
			while (t < 1f)
			{
				// Duration must be non-zero; unlike the paired helpers, this path does not guard
				// it.
				t += Time.deltaTime / duration;
				transform.localScale = Interpolation.LerpUnclamped(originalVector, scaledVector, InterpolationMethod(t));
				yield return null;
			}
			// Snaps to the exact target because the last step can pass t = 1.
			transform.localScale = scaledVector;
		}

		public static CoroutineWrapper Scale3DAbsolute(Transform transform, Vector3 scale, float duration, Func<float, float> InterpolationMethod)
		{
			return new CoroutineWrapper(Scale3DAbsoluteRoutine(transform, scale, duration, InterpolationMethod));
		}

		public static CoroutineWrapper Scale3DAbsoluteSimple(Transform transform, Vector3 scale, float duration)
		{
			return Scale3DAbsolute(transform, scale, duration, Interpolation.SmoothStep);
		}

		private static IEnumerator Scale3DAbsoluteRoutine(Transform transform, Vector3 scale, float duration, Func<float, float> InterpolationMethod)
		{
			Vector3 originalVector = transform.localScale;
			float t = 0;
			while (t < 1f)
			{
				t += Time.deltaTime / duration;
				// Absolute target: unlike Scale3D, the result does not depend on the scale at
				// start.
				transform.localScale = Interpolation.LerpUnclamped(originalVector, scale, InterpolationMethod(t));
				yield return null;
			}
			transform.localScale = scale;
		}

		/// <summary>
		/// This method makes transform move in one direction and then back to its original position
		/// </summary>
		/// <param name="transform">The object you want to transform</param>
		/// <param name="relativeDisplacement">The final relative displacement to reach</param>
		/// <param name="durationTo">The amount of time it takes to reach the target position</param>
		/// <param name="durationBack">The amount of time it takes to reach the original position</param>
		/// <returns>returns a Coroutine</returns>
		public static CoroutineWrapper TranslateForthAndBack3D(Transform transform, Vector3 relativeDisplacement, float durationTo, float durationBack, Func<float,float> InterpolationMethodTo, Func<float,float> InterpolationMethodBack)
		{
			// With this, we ensure that the timer doesn't cause division by 0
			if (durationTo == 0) durationTo = 1;
			// Zero durations fall back to one second to avoid dividing by zero.
			if (durationBack == 0) durationBack = 1;
			return new CoroutineWrapper(TranslateForthAndBack3DRoutine(transform, relativeDisplacement, durationTo, durationBack, InterpolationMethodTo, InterpolationMethodBack));
		}
		
		public static CoroutineWrapper TranslateForthAndBack3DSimple(Transform transform, Vector3 relativeDisplacement)
		{
			return TranslateForthAndBack3D(transform, relativeDisplacement, 0.1f, 0.1f, Interpolation.SmoothStep, Interpolation.SmoothStep);
		}

		public static CoroutineWrapper TranslateForthAndBack3DSimple(Transform transform)
		{
			return TranslateForthAndBack3DSimple(transform, Vector3.up * 0.1f);
		}

		private static IEnumerator TranslateForthAndBack3DRoutine(Transform transform, Vector3 relativeDisplacement, float durationTo, float durationBack, Func<float, float> InterpolationMethodTo, Func<float, float> InterpolationMethodBack)
		{
			float t = 0;
			float interpolationT = 0;
			Vector3 initialPosition = transform.localPosition;
			/// moving towards the target position in X seconds using the specific interpolation method
			while (t < 1)
			{
				// inside the while loop, we cannot be sure that time.deltaTime never equals 0, so we need to save the value of the variable used in the interpolation
				// interpolationT <= 1
				interpolationT = t;
				// The position is set before t advances, so the first frame sits exactly at the
				// start, with interpolation input 0.
				transform.localPosition = Interpolation.LerpUnclamped(initialPosition, initialPosition + relativeDisplacement, InterpolationMethodTo(interpolationT));
				t += Time.deltaTime / durationTo;
				yield return null;
			}
			/// ensuring to have th precise target position due to inaccuracy in the calculation
			transform.localPosition = initialPosition + relativeDisplacement;
			/// The transform goes from its target position to its original position in Y seconds using the specific interpolation method
			while (t < 2)
			{
				// The second leg reuses t in the range 1..2, so subtracting 1 maps it back to 0..1
				// for the return interpolation.
				interpolationT = t - 1;
				transform.localPosition = Interpolation.LerpUnclamped(initialPosition + relativeDisplacement, initialPosition, InterpolationMethodBack(interpolationT));
				t += Time.deltaTime / durationBack;
				// if you press speed up in that brief moment between X and Y seconds, you need to check if the variable IS NOT greater than 2  
				if (t > 2)
				{
					// Clamping keeps t - 1 at most 1 on the next pass, so the return interpolation
					// never overshoots.
					t = 2;
				}
				yield return null;
			}
			/// ensuring to have th precise original position due to inaccuracy in the calculation
			transform.localPosition = initialPosition;
		}

		/// <summary>
		/// This method makes effect like a dog shakes its tail (reference: https://www.reddit.com/r/proceduralgeneration/comments/oecrhr/pro_motion_how_to_add_oomph_to_your_ui_game_menus/)
		/// </summary>
		/// <param name="transform">The object you want to transform</param>
		/// <param name="rotationalAxis">The axis around which the transform will shake/rotate</param>
		/// <param name="rotation">The amount of rotation in euler angles</param>
		/// <param name="duration">The amount of time the shake will last</param>
		/// <returns>returns a Coroutine</returns>
		public static CoroutineWrapper RotationalShake3D(Transform transform, Vector3 rotationalAxis, float rotation, float duration)
		{
			// With this, we ensure that the timer doesn't cause division by 0
			if (duration == 0) 
			{
				// Zero duration falls back to one second to avoid dividing by zero.
				duration = 1;
			}
			return new CoroutineWrapper(RotationalShake3DRoutine(transform, rotationalAxis, rotation, duration));

		}
		public static CoroutineWrapper RotationalShake3DSimple(Transform transform, Vector3 rotationalAxis)
		{
			return RotationalShake3D(transform, rotationalAxis, 5f, 0.8f);
		}
		public static CoroutineWrapper RotationalShake3DSimple(Transform transform)
		{
			return RotationalShake3DSimple(transform, Vector3.forward);
		}
		private static IEnumerator RotationalShake3DRoutine(Transform transform, Vector3 rotationalAxis, float rotation, float duration)
		{
			float t = 0;
			Vector3 initialRotation = transform.localEulerAngles;
			/// Calculates final rotation.
			transform.RotateAround(transform.position,rotationalAxis,rotation);
			Vector3 targetRotation = transform.localEulerAngles;
			/// Return to original rotation.
			transform.localEulerAngles = initialRotation;
			while (t < 1)
			{
				// The envelope (1-t)*sin(pi*t) starts and ends at 0, while sin(12*pi*t) gives 6
				// full oscillations. Because Euler angles are lerped component-wise, a component
				// that wraps (for example 359 to 4) swings the long way.
				transform.localEulerAngles = Interpolation.LerpUnclamped(initialRotation,targetRotation,(1 - t) * Mathf.Sin(t * Mathf.PI * 12) * Mathf.Sin(t * Mathf.PI) * 1.69f);
				t += Time.deltaTime / duration;
				yield return null;
			}
			transform.localEulerAngles = initialRotation;
		}

		/// <summary>
		/// This method makes effect like a spring
		/// </summary>
		/// <param name="transform">The object you want to transform</param>
		/// <param name="rotationalAxis">The axis around which the transform will shake/rotate</param>
		/// <param name="power">The amount of rotation in euler angles</param>
		/// <param name="duration">The amount of time the shake will last</param>
		/// <param name="point">rotation pivot point</param>
		/// <returns>returns a Coroutine</returns>
		public static CoroutineWrapper RotationalSpring3D(Transform transform, Vector3 rotationalAxis, float power, float duration, Vector3 point)
		{
			// Duration is not guarded; with zero duration the loop never runs, so nothing rotates.
			return new CoroutineWrapper(RotationalSpring3DRoutine(transform, rotationalAxis, power, duration,point));

		}
		private static IEnumerator RotationalSpring3DRoutine(Transform transform, Vector3 rotationalAxis, float power, float duration, Vector3 point)
		{
			float t = 0;
			// a = -2(x sin 12x + (6x^2-6) cos 12x)
			// x = 0~1
			while (t < duration){
				// subT runs from 0 to 1 over the duration. Each frame adds a rotation step; it
				// does not set an angle, so the total turn depends on frame rate.
				float subT = t/duration;
				// At subT = 0 the step is -2*(-6)*power = 12*power degrees.
				transform.RotateAround(point,rotationalAxis, -2f * ( subT * Mathf.Sin(12f * subT) + (6f * subT * subT - 6f) * Mathf.Cos(12f * subT)) * power);
				/// Do not interpolate t for bubble animation
				t += Time.deltaTime;
				yield return null;
			}
		}
	}
}
