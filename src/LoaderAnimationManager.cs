using UnityEngine;
using System.Collections;

public class LoaderAnimationManager : MonoBehaviour {

	bool playLoader = false;

	LoaderBead[] loadingBeads;

	/// <summary>
	/// Start must have run first so that loadingBeads is filled.
	/// </summary>
	public void StartLoading()
	{
		playLoader = true;
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(LoadRoutine());
	}

	IEnumerator LoadRoutine()
	{
		float aniWait = 0.03f;

		yield return new WaitForSeconds(aniWait);

		// Make beads visible one by one, while animation on bead loops
		for (int cnt = 0; cnt < loadingBeads.Length; cnt++)
		{
			// EndLoading during the reveal skips straight to hiding.
			if (!playLoader) break;
			loadingBeads[cnt].EnableImage();
			yield return null;
		}

		int loopCnt = 0;
		float timer = 0f;

		// Animation loop start and increment loopCnt
		// After all loadingBeads are done, reset loopCnt to 0 to restart from begin
		while (playLoader)
		{
			timer += Time.deltaTime;

			// Every 0.07s the next bead restarts its pulse, so the pulse travels along the row.
			if (timer > 0.07f)
			{
				loadingBeads[loopCnt].ResetTime();
				loopCnt++;
				timer = 0f;
			}

			// Wraps after the last bead so the index stays in range.
			if (loopCnt == loadingBeads.Length) loopCnt = 0;

			for (int i = 0; i < loadingBeads.Length; i++)
			{
				// Doubled, so one full pulse (0 to 1) takes 0.5s.
				loadingBeads[i].ProgressAnimation(Time.deltaTime * 2);
			}

			yield return null;
		}

		// When loading ends, hide and reset the beads one by one

		for (int cnt = 0; cnt < loadingBeads.Length; cnt++)
		{
			loadingBeads[cnt].DisableImage();
			loadingBeads[cnt].ResetBead();
			// Leaves the time at 1 so the bead stays at rest until ResetTime.
			loadingBeads[cnt].TruncateTime();
			yield return null;
		}
	}

	public void EndLoading()
	{
		playLoader = false;
	}


	// Use this for initialization
	void Start () 
	{
		loadingBeads = GetComponentsInChildren<LoaderBead>(); // finds all beads

		for (int cnt = 0; cnt < loadingBeads.Length; cnt++)
		{
			// Target is 80% of the start RGB at full alpha, and 1.3x scale plus 0.002 on x and y.
			// Scale 1 becomes 1.302, 1.302, 1.3.
			loadingBeads[cnt].Initialize(new Color(loadingBeads[cnt].initialColor.r * 0.8f, loadingBeads[cnt].initialColor.g * 0.8f, loadingBeads[cnt].initialColor.b * 0.8f, 1f), (loadingBeads[cnt].initialScale * 1.3f) + (Vector3.up * 0.002f) + (Vector3.right * 0.002f));
			loadingBeads[cnt].DisableImage();
		}
	}
}
