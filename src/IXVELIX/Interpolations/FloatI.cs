/*
 * Eases a float toward a target. Setting TotalValue stores the remaining distance and, unless a
 * routine is already running, starts one that each frame moves a twentieth of what is left and
 * raises OnValueChanged. Value is the current eased value and TotalValue the target.
 */
using IXVELIX.Coroutines;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace IXVELIX.Interpolations
{
	public class FloatI
	{
		public event Action OnValueChanged;

		CoroutineWrapper interpolation;

		float _value;

		float _valueLeft;

		public float Value
		{
			get
			{
				return _value;
			}
		}

		public float TotalValue
		{
			get
			{
				return _value + _valueLeft;
			}
			set
			{
				_valueLeft = value - _value;

				if(interpolation == null || interpolation.coroutineDone)
				{
					interpolation = new CoroutineWrapper(interpolate());
				}
			}
		}

		public float ValueThreshold = 0.01f;

		IEnumerator interpolate()
		{
			while(_valueLeft > ValueThreshold || _valueLeft < -ValueThreshold)
			{
				// Going from 0 toward 100 the steps are 5, 4.75, 4.51 and so on; once the
				// remainder is within ValueThreshold, it is added in one jump after the loop.
				float step = _valueLeft / 20;

				_valueLeft -= step;
				_value += step;

				if( OnValueChanged != null )
				{
					OnValueChanged();
				}

				yield return null;
			}

			_value += _valueLeft;
			_valueLeft = 0;

			if( OnValueChanged != null )
			{
				OnValueChanged();
			}
		}

	}
}
