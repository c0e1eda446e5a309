using UnityEngine;
using System.Collections;

/// <summary>
/// Window randomizer.
/// </summary>
public class WindowRandomizer : MonoBehaviour {
	[SerializeField] private SpriteRenderer[] windows;
	[SerializeField] private float minimumWait;
	[SerializeField] private float maximumWait;
	[SerializeField] private int minimumWindow;
	[SerializeField] private int maximumWindow;
	[SerializeField] private Color[] colors;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake() {
		//assign the windows a random color
		foreach(SpriteRenderer window in windows) {
			// Random.Range with ints excludes the maximum, so every color index is valid; an empty
			// colors array would throw here.
			window.color = colors[Random.Range(0, colors.Length)];
		}

		StartCoroutine (WindowBehaviour ());
	}

	///<summary>
	/// Do the window change color at random on the area
	/// The number of windows change and the time in between the changes is randomized
	/// </summary>
	/// <returns>The behavior.</returns>
	public IEnumerator WindowBehaviour() {
		// Runs for the object's whole life; the coroutine stops only when the object is disabled
		// or destroyed.
		while (true) {
			yield return new WaitForSeconds(Random.Range(minimumWait, maximumWait));
			// The int overload excludes maximumWindow, so at most maximumWindow - 1 windows
			// change; a window can be picked twice in one round.
			int windowCount = Random.Range(minimumWindow, maximumWindow);
			for(int i = 0; i < windowCount; i++) {
				SpriteRenderer selectedWindow = windows[Random.Range(0, windows.Length)];
				selectedWindow.color = colors[Random.Range(0, colors.Length)];
			}
		}
	}
}
