/*
 * Gesture predicates over a TouchData, used with TouchHandler.Subscribe. They share static
 * thresholds in seconds and screen units that callers can change.
 */
using UnityEngine;

namespace IXVELIX.Touching
{
	public static class TouchPatterns
	{
		public static float TAP_TIME = 0.5f,
							TAP_MAX_DISTANCE = 5f,
							SWIPE_DURATION_MIN = 0f,
							SWIPE_DURATION_MAX = 0.5f,
							SWIPE_LENGTH_MAX = 600f,
							SWIPE_LENGTH_MIN = 10f;

		public static bool Tap(TouchData td)
		{
			// A tap is a short, ended touch that moved at most TAP_MAX_DISTANCE and does not also
			// count as a swipe. With the defaults, the 5-unit limit is below the swipe minimum of
			// 10, so the Swipe check only matters if the thresholds change.
			if(td.Duration < TAP_TIME && td.ended && Vector3.Distance(td.StartPosition, td.LastPosition) <= TAP_MAX_DISTANCE)
			{
				if(!Swipe(td))
				{
					return true;
				}
			}

			return false;
		}

		public static bool HoldInstantly(TouchData td)
		{
			if(!td.ended)
			{
				return true;
			}

			return false;
		}

		public static bool HoldDelayed(TouchData td)
		{
			// This is true only after TAP_TIME, and then on every frame the hold continues.
			if(td.Duration > TAP_TIME && !td.ended)
			{
				return true;
			}

			return false;
		}

		public static bool LetGo(TouchData td)
		{
			if(td.ended)
			{
				return true;
			}

			return false;
		}

		public static bool Swipe(TouchData td)
		{
			// Swipe does not require the touch to have ended, so it can match on each frame of a
			// quick drag in progress; the distance is the straight line from the first sample to
			// the last.
			if(td.Duration >= SWIPE_DURATION_MIN && td.Duration <= SWIPE_DURATION_MAX)
			{
				float distance = Vector3.Distance(td.StartPosition, td.LastPosition);

				if(distance >= SWIPE_LENGTH_MIN && distance <= SWIPE_LENGTH_MAX)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike Swipe, this has no upper limit on duration or length.
		/// </summary>
		public static bool SwipeAndHold(TouchData td)
		{
			if(td.Duration >= SWIPE_DURATION_MIN)
			{
				float distance = Vector3.Distance(td.StartPosition, td.LastPosition);

				if(distance >= SWIPE_LENGTH_MIN)
				{
					return true;
				}
			}

			return false;
		}
	}
}
