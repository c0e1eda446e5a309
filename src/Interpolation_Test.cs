/*
 * A test scene that spawns one prefab instance per easing curve, 1.5 units apart in a row. After
 * Space is pressed, each instance moves up to 2 units by its curve as t runs from -0.1 to 1.1. M
 * toggles whether t is clamped to 0..1 before the curves see it, and OnGUI shows both values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IXVELIX.Interpolations;

public class Interpolation_Test : MonoBehaviour
{

	[SerializeField]
	GameObject prefabGO;

	float t,
		clampedT;

	bool lerping;

	List<Func<float,float>> interpolationMethods = new List<Func<float, float>>();

	Dictionary<Func<float, float>, GameObject> gObjs = new Dictionary<Func<float, float>, GameObject>();

	bool tIsClamped = true;

	float tStart = (-1) * 0.1f,
			tEnd = (1) * 1.1f;

	public delegate float TimeEvent(float t);

	public static event TimeEvent InterpolatorCalls;


	// Use this for initialization
	void Start ()
	{
		interpolationMethods.Add(Interpolation.SmoothStep);
		interpolationMethods.Add(SpringTest);
		interpolationMethods.Add(OverShootTest);

		int i = 0;
		foreach(Func<float,float> f in interpolationMethods)
		{
			// The curves serve as dictionary keys, and the same delegate instances are read back
			// later through interpolationMethods.
			gObjs.Add(f, Instantiate(prefabGO, new Vector3(i++ * 1.5f, 0, 0), Quaternion.identity) as GameObject);
		}

		t = tStart;
	}

	float SpringTest(float t)
	{
		return Interpolation.Spring(t,0.4f);
	}

	float OverShootTest(float t)
	{
		return Interpolation.Overshoot(t, 3);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(lerping)
		{
			// At 0.5 per second, the run from -0.1 to 1.1 takes 2.4 seconds.
			t += Time.deltaTime * 0.5f;

			if(t>tEnd)
			{
				t = tEnd;
				lerping = false;
			}

			if(tIsClamped)
			{
				// The nested conditional clamps t into 0..1: -0.1 gives 0 and 1.1 gives 1.
				clampedT = t > 0 ? t < 1 ? t : 1 : 0;
			}
				

			for(int i = 0; i < gObjs.Count; i ++)
			{
				// Index i pairs the list with the dictionary, which relies on both holding the
				// same curves in the same count.
				gObjs[interpolationMethods[i]].transform.position = Interpolation.LerpUnclamped(new Vector3(i * 1.5f, 0, 0), new Vector3(i*1.5f, 0, 0) +  Vector3.up * 2, interpolationMethods[i](tIsClamped ? clampedT : t) );
			}
		}

		if(Input.GetKeyDown(KeyCode.Space))
		{
			t = tStart;
			lerping = true;
			print("Space");
		}

		if(Input.GetKeyDown(KeyCode.M))
		{
			tIsClamped = !tIsClamped;
			print("tIsClamped is:" + tIsClamped);
		}
	}

	void OnGUI()
	{
		GUI.Label(new Rect(10, 10, 1000, 20), "Time: " + t);
		GUI.Label(new Rect(10, 35, 1000, 20), "clampedTime: " + clampedT);
	}
}
