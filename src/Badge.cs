using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IXVELIX.Interpolations;

public class Badge : MonoBehaviour {
	public Transform[] star;
	private Vector3[] initialScale;
	private float starInDuration = 0.3f;
	[SerializeField] private Image letter;
	[SerializeField] private int stampIndex;

	public void Awake(){
		initialScale = new Vector3[star.Length];
		for (int i = 0; i < star.Length; i++)
		{

			initialScale[i] = star[i].transform.localScale;
			star[i].gameObject.SetActive(false);
		}
		// stampIndex must be a valid index into the Master stamp colours.
		letter.color = Master.instance.stampColors[stampIndex];
	}

	public void DisplayStars(){
		for (int i = 0; i < star.Length; i++)
		{
			// StartCoroutine fails on an inactive object, so stars are skipped while hidden.
			if(gameObject.activeSelf)
			StartCoroutine(DisplayStar(i));
		}
	}

	IEnumerator DisplayStar(int index){
		/// Initializing the audio enumerator and a timer for using in the delay time 
		AudioType audioTypeToPlay = AudioType.AcceptedPling;
		float delayTimer = 0;
		// Stars 0 and 1 appear at once, 2 and 3 after 0.3 s, and 4 after 0.5 s with the top chime;
		// any higher index uses the base chime with no delay.
		if (index == 0 || index == 1)
		{
			delayTimer = 0;
		}
		else if (index == 2 || index == 3)
		{
			delayTimer = 0.3f;
			// Change the audio to a better one
			audioTypeToPlay = AudioType.SuperiorPling;
		}
		else if (index == 4)
		{	// Change the audio to a better one
			audioTypeToPlay = AudioType.PristinePling;
			delayTimer = 0.5f;
		}
		/// Star is being scaled to 0, so it's the opposite of "popping" (starting it with a bigger size and quickly lowering it)
		// Delay time with yield return new waitforseconds in the type of code used down below is not accurate.
		// Help from https://answers.unity.com/questions/941431/i-need-to-use-a-while-loop-instead-of-yield-return.html
		star[index].transform.localScale = Vector3.zero;
		yield return new WaitForSeconds(delayTimer);
		/// Star gameobject becomes active and animates the transition for its original size
		star[index].gameObject.SetActive(true);
		// Starts above zero so the first interpolation is not exactly zero.
		float t = 0.000001f;
		/// After the 10% of the star in duration is done, arbitratry number, the code enters the if statment and thus plays the audio
		bool isAudioPlaying = false;
		while (t < starInDuration)
		{
			star[index].localScale = Interpolation.LerpUnclamped(Vector3.zero, initialScale[index], Interpolation.Overshoot(t / starInDuration, 10f));
			// Waits every time for FixedUpdate to compile the while loop code that will scale the star so it step its step
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
			
			// The chime plays once, about 0.03 s into the 0.3 s pop.
			if (t > starInDuration * .1f && isAudioPlaying == false)
			{
				isAudioPlaying = true;
				AudioManager.Play(audioTypeToPlay);
	     	}
		}
	}

	public void CleanUp(){
		StopAllCoroutines();
		for (int i = 0; i < star.Length; i++)
		{
			/// Ensuring all gameobject become inactive
			star[i].gameObject.SetActive(false);
		}
	}
}
