using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Number pad button.
/// </summary>
public class NumPadButton : MonoBehaviour {
	[SerializeField] private int number;

	public event System.Action<int> OnNumPadButtonPressed;

	/// <summary>
	/// Variables
	/// </summary>
	private bool isAnimating = false;

	private ButtonEffect3D buttonEffect;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake(){
		// A negative number marks the delete key and is shown as "X".
		GetComponentInChildren<Text> ().text = number < 0 ? "X" : number.ToString ();
		buttonEffect = new ButtonEffect3D (transform);
	}

	/// <summary>
	/// Called when the button is pressed.
	/// </summary>
	private void OnMouseDown(){
		if (!Master.IsLocked ()) {
			AudioManager.Play (AudioType.HitCrate);

			// The press effect plays only when someone listens, so an unwired button gives sound
			// but no animation.
			if(OnNumPadButtonPressed != null) {
				buttonEffect.Play(false);
				OnNumPadButtonPressed(number);
			}
		}
	}
}
