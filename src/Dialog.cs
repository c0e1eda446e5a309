/*
 * Holds the settings of one dialog as public properties: the text, the button, loader, cancel and
 * update flags, and three callbacks. The public constructor fills in defaults (font size 20,
 * button closes dialog, loader shown, cancellable, no intro delay). CopyDialog clones every
 * property through the private copy constructor.
 */
using System;

public class Dialog
{
	public DialogType DialogType { get; set; }
	public string Message { get; set; }
	public int FontSize { get; set; }
	public bool DisplayButton { get; set; }
	public string ButtonText { get; set; }
	public bool ButtonClosesDialog { get; set; }
	public bool DisplayLoader { get; set; }
	public bool CanCancel { get; set; }
	public float IntroDelay { get; set; }
	public bool Updatable { get; set; }
	public bool UpdatePreviesDialog { get; set; }
	public Action ButtonCallback { get; set; }
	public Action ClosingCallback { get; set; }
	public Action SuccessCallback { get; set; }
	
	public Dialog(DialogType dialogType)
	{
		DialogType = dialogType;
		Message = string.Empty;
		FontSize = 20;
		DisplayButton = false;
		ButtonText = string.Empty;
		ButtonClosesDialog = true;
		DisplayLoader = true;
		CanCancel = true;
		IntroDelay = 0;
		Updatable = false;
		UpdatePreviesDialog = false;
		ButtonCallback = null;
		ClosingCallback = null;
		SuccessCallback = null;
	}

	/// <summary>
	/// Member-wise copy: strings and callback delegates are shared by reference, so the copy
	/// invokes the same callbacks, but reassigning a property on one object leaves the other
	/// unchanged.
	/// </summary>
	private Dialog(Dialog dialog)
	{
			DialogType = dialog.DialogType;
			Message = dialog.Message;
			FontSize = dialog.FontSize;
			DisplayButton = dialog.DisplayButton;
			ButtonText = dialog.ButtonText;
			ButtonClosesDialog = dialog.ButtonClosesDialog;
			DisplayLoader = dialog.DisplayLoader;
			CanCancel = dialog.CanCancel;
			IntroDelay = dialog.IntroDelay;
			Updatable = dialog.Updatable;
			UpdatePreviesDialog = dialog.UpdatePreviesDialog;
			ButtonCallback = dialog.ButtonCallback;
			ClosingCallback = dialog.ClosingCallback;
			SuccessCallback = dialog.SuccessCallback;
	}
	
	public Dialog CopyDialog()
	{
		return new Dialog(this);
	}

	/// <summary>
	/// Formats the properties on one line for logging; the callbacks print through their own
	/// ToString.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[Dialog: DialogType={0}, Message={1}, FontSize={2}, DisplayButton={3}, ButtonText={4}, ButtonClosesDialog={5}, DisplayLoader={6}, CanCancel={7}, IntroDelay={8}, Updatable={9}, ButtonCallback={10}, ClosingCallback={11}, ExecutionSuccessCallback={12}]", DialogType, Message, FontSize, DisplayButton, ButtonText, ButtonClosesDialog, DisplayLoader, CanCancel, IntroDelay, Updatable, ButtonCallback, ClosingCallback, SuccessCallback);
	}
}
