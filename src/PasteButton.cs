using UnityEngine;

/// <summary>
/// Paste button.
/// </summary>
public class PasteButton : MonoBehaviour {
	[SerializeField] private NumPadText txt;

	private ButtonEffect3D buttonEffect;

	private void Awake(){
		buttonEffect = new ButtonEffect3D (transform);
	}

	private void OnMouseDown(){
		if (!Master.IsLocked ()) {
			AudioManager.Play (AudioType.HitCrate);

			buttonEffect.Play (false);

			int levelID = 0;
			// Only a trimmed 7-character string that parses as an int is accepted (a sign counts,
			// so "-123456" passes); any other string shows wrong input.
			string pastedString = UniPasteBoard.GetClipBoardString ().Trim();
			if (pastedString.Length == 7 && int.TryParse (pastedString, out levelID)) {
				// The pasted text is written into the display first, so GetID reads the pasted id.
				txt.Id = pastedString;
				Numpad.instance.StartLevelWithID (txt.GetID ());
			}else if(txt != null)
				txt.WrongInput();
		}
	}
}
