/*
 * A record of one finger or mouse press: its id, its start time, the screen positions sampled
 * while it lasts, whether it has ended, and the objects currently and last under it. TouchHandler
 * fills it each frame, and the gesture tests read it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IXVELIX.Touching
{
	public class TouchData
	{
		public readonly int fingerID;
		public readonly float startTime;

		GameObject touchObject;
		GameObject lastTouchedObject;

		public Vector2 endTouch;
		public bool ended;

		public List<Vector2> positions = new List<Vector2>(128);

		public TouchData(int fingerID)
		{
			this.fingerID = fingerID;
			startTime = Time.time;
		}

		public GameObject TouchObject
		{
			get
			{
				return touchObject;
			}
			set
			{
				touchObject = value;
				// Setting null clears the current object but keeps the last non-null one.
				if(value != null)
				{
					lastTouchedObject = value;
				}
			}
		}

		public GameObject LastTouchedObject
		{
			get
			{
				return lastTouchedObject;
			}
		}

		public float Duration
		{
			get
			{
				// This is measured against Time.time, so it keeps growing after the touch ends for
				// as long as the record lives.
				return Time.time - startTime;
			}
		}

		public Vector2 StartPosition
		{
			get
			{
				// (-1, -1) marks that no position has been recorded yet.
				return positions.Count > 0 ? positions[0] : new Vector2(-1,-1);
			}
		}

		public Vector2 LastPosition
		{
			get
			{
				return positions.Count > 0 ? positions[positions.Count-1] : new Vector2(-1,-1);
			}
		}

		public override string ToString ()
		{
			return string.Format ("[TouchData: TouchObject={0}, LastTouchedObject={1}, Duration={2}, StartPosition={3}, LastPosition={4}]", TouchObject, LastTouchedObject, Duration, StartPosition, LastPosition);
		}
	}
}
