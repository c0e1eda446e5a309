/*
 * Fades the screen to or from black by tinting a full-screen GUITexture that shows a single black
 * pixel. Awake must build the texture before any fade runs. FadeToBlack and FadeFromBlack start
 * the routines as coroutines on this component, while the Simple variants return the routine with
 * the stored duration so a caller can yield on it.
 */
using UnityEngine;
using System.Collections;

namespace IXVELIX.CameraEffects
{
	public class CameraFade : Singleton<CameraFade>
	{

		public float FadeFromDuration
		{
			get
			{
				return fadeFromDuration;
			}
			set
			{
				fadeFromDuration = value;
			}
		}

		public float FadeToDuration
		{
			get
			{
				return fadeToDuration;
			}
			set
			{
				fadeToDuration = value;
			}
		}

		Texture2D blackPixel;

		GUITexture fadeTexture;
		
		float fadeFromDuration = 0.2f;
		
		float fadeToDuration = 0.4f;
		
		void Awake()
		{
			//Create camera fading thingy
			fadeTexture = gameObject.AddComponent<GUITexture>();
						
			// A 1x1 texture that pixelInset stretches to the screen size read at Awake; its tint
			// starts clear, so nothing is covered until a fade runs.
			blackPixel = new Texture2D(1, 1);
			blackPixel.SetPixel(0, 0, Color.black);
			
			fadeTexture.texture = blackPixel;
			
			fadeTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
			
			fadeTexture.color = Color.clear;
		}

		public void FadeToBlack(float duration)
		{
			StartCoroutine(FadeToBlackRoutine(duration));
		}

		public void FadeFromBlack(float duration)
		{
			StartCoroutine(FadeFromBlackRoutine(duration));
		}
		
		public IEnumerator FadeToBlackSimple()
		{
			return FadeToBlackRoutine(FadeToDuration);
		}
		
		public IEnumerator FadeFromBlackSimple()
		{
			return FadeFromBlackRoutine(FadeFromDuration);
		}
		
		public IEnumerator FadeToBlackRoutine(float duration)
		{
			float t = 0f;
			
			// A zero duration becomes one second so the division below never divides by zero; with
			// 0.4 seconds and 0.02 s frames, t reaches 1 after 20 frames.
			if(duration == 0f)
			{
				duration = 1f;
			}
			
			while(t < 1f && duration != 0f)
			{
				fadeTexture.color = Color.Lerp(Color.clear, Color.black, t);
				t += Time.deltaTime / duration;
				yield return null;
			}
			
			// The last lerp in the loop uses a t below 1, so the final color is set here.
			fadeTexture.color = Color.black;
		}
		
		public IEnumerator FadeFromBlackRoutine(float duration)
		{
			float t = 0f;
			
			if(duration == 0f)
			{
				duration = 1f;
			}
			
			while(t < 1f && duration != 0f)
			{
				fadeTexture.color = Color.Lerp(Color.black, Color.clear, t);
				t += Time.deltaTime / duration;
				yield return null;
			}
			
			fadeTexture.color = Color.clear;
		}
	}
}
