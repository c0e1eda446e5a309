using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The display of the number pad: builds a level id from the pressed digits and shows it, or
/// shows a message.
/// </summary>
public class NumPadText : MonoBehaviour {
	[SerializeField] private NumPadButton[] buttons;

	private const int MaxDigits = 7;

	private Text text;

	private string id = string.Empty;

	// A message is shown instead of the id; the next press starts a fresh id.
	private bool showingMessage;

	/// <summary>
	/// The entered id. Setting it shows it.
	/// </summary>
	public string Id {
		get { return id; }
		set {
			id = value;
			showingMessage = false;
			text.text = id;
		}
	}

	private void Awake(){
		text = GetComponent<Text> ();
		foreach (NumPadButton button in buttons)
			button.OnNumPadButtonPressed += OnNumPadButtonPressed;
	}

	/// <summary>
	/// Adds the pressed digit, up to 7; a negative number deletes the last digit.
	/// </summary>
	private void OnNumPadButtonPressed(int number){
		string newId = showingMessage ? string.Empty : id;

		if (number < 0) {
			if (newId.Length > 0)
				newId = newId.Substring (0, newId.Length - 1);
		} else if (newId.Length < MaxDigits) {
			newId += number;
		}

		Id = newId;
	}

	/// <summary>
	/// The entered id as a number. The id must not be empty.
	/// </summary>
	public int GetID(){
		return int.Parse (id);
	}

	/// <summary>
	/// Clears the id and the display.
	/// </summary>
	public void SetEmpty(){
		Id = string.Empty;
	}

	/// <summary>
	/// Shows a message in place of the id; the next digit starts a fresh id.
	/// </summary>
	public void DisplayString(string message){
		text.text = message;
		showingMessage = true;
	}

	public void NoConnection(){
		DisplayString ("No connection");
	}

	public void LevelNotFound(){
		DisplayString ("Level not found");
	}

	public void WrongInput(){
		DisplayString ("Wrong input");
	}
}
