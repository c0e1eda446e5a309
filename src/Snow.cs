using UnityEngine;
using System.Collections;

/// <summary>
/// Snow.
/// </summary>
public class Snow : Singleton<Snow> {
	/// <summary>
	/// Start is dispatched from Play before the coroutine runs, so listeners hear it before the
	/// first movement frame.
	/// </summary>
	public delegate void OnSnowStartEvent();
	public delegate void OnSnowEvent();
	public delegate void OnSnowGoneEvent();
	public event OnSnowStartEvent SnowStartEvent;
	public event OnSnowEvent SnowEvent;
	public event OnSnowGoneEvent SnowGoneEvent;
	public event System.Action SnowEventLate;

	[SerializeField] private float show;
	[SerializeField] private float hidden;
	[SerializeField] private GameObject particles;

	/// <summary>
	/// Play the specified introTime and outroTime.
	/// </summary>
	/// <param name="introTime">Intro time.</param>
	/// <param name="outroTime">Outro time.</param>
	public void Play(float introTime, float outroTime){
		//if there are any listener, dispatch event
		if(SnowStartEvent != null)
			SnowStartEvent();

		//start coroutine
		StartCoroutine(PlaySnow(introTime, outroTime));
	}

	public void Hide(){
		StartCoroutine (HideSnow());
	}

	public void PlayParticles(){
		particles.SetActive (false);
		particles.SetActive (true);
	}

	/// <summary>
	/// Plays the snow.
	/// </summary>
	/// <returns>The snow.</returns>This coroutine starts and stops the snow effect, fires eventes throughout the process
	/// <param name="introTime">Intro time.</param>
	/// <param name="outroTime">Outro time.</param>
	private IEnumerator PlaySnow(float introTime, float outroTime){
		if (!AudioManager.instance.IsPlaying (AudioType.Storm))
			AudioManager.Play (AudioType.Storm);
		PlayParticles ();
		// Starts just above zero so the first interpolation step is already past the hidden
		// position.
		float t = 0.00001f;
		Vector3 pos = transform.position;
		while(t < introTime){
			// Moves from the hidden height to the shown height over introTime, eased by
			// SmoothStep; an introTime of zero or less skips the loop and snaps straight to shown.
			pos.y = Mathf.Lerp(hidden, show, Master.SmoothStep(t/introTime));
			transform.position = pos;
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
		}
		// Snaps to the exact end height, because the last fixed step can stop short of t ==
		// introTime.
		pos.y = show;
		transform.position = pos;

		if(SnowEvent != null)
			SnowEvent();

		// SnowEvent fires once fully shown; SnowEventLate fires one second later, while the snow
		// still covers the screen.
		yield return new WaitForSeconds (1.0f);

		if (SnowEventLate != null)
			SnowEventLate ();

		t = 0.00001f;
		while(t < outroTime){
			// Same easing in reverse, from shown back to hidden over outroTime.
			pos.y = Mathf.Lerp(show, hidden, Master.SmoothStep(t/outroTime));
			transform.position = pos;
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
		}
		pos.y = hidden;
		transform.position = pos;

		if(SnowGoneEvent != null)
			SnowGoneEvent();
	}

	private IEnumerator HideSnow(){
		// Runs t from 1 down to 0.27 in steps of 0.005, about 146 steps, so snow that is up leaves
		// without a full outro; it then snaps to hidden.
		float t = 1;
		Vector3 pos = transform.position;
		while(t > 0.27f){
			pos.y = Mathf.Lerp(hidden, show, Master.SmoothStep(t-=0.005f));
			transform.position = pos;
			// A wait this short resumes on roughly the next frame, so the speed depends on frame
			// rate.
			yield return new WaitForSeconds(0.001f);
		}
		pos.y = hidden;
		transform.position = pos;

		if(SnowGoneEvent != null)
			SnowGoneEvent();

		// The storm sound is stopped only here, not at the end of PlaySnow.
		AudioManager.Stop (AudioType.Storm);
	}
}
