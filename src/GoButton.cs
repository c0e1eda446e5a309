/*
 * Starts a level lookup from the typed ID on click, unless interaction is locked or no ID is
 * entered.
 */
using UnityEngine;

/// <summary>
/// Go button.
/// </summary>
public class GoButton : MonoBehaviour {
	[SerializeField] private NumPadText txt;

	private ButtonEffect3D buttonEffect;

	private void Awake(){
		buttonEffect = new ButtonEffect3D (transform);
	}

	private void OnMouseDown(){
		if (!Master.IsLocked () && txt.Id.Length > 0) {
			Numpad.instance.StartLevelWithID (txt.GetID ());
			buttonEffect.Play (false);
		}
	}
}
