/// <summary>
/// Network dialog handler.
/// </summary>
public class NetworkDialogHandler {
	/// <summary>
	/// Initialize the dialog handler.
	/// </summary>
	public void Initialize() {
		LevelManager.instance.OnWebRequest += NetworkLoading;
		LevelManager.instance.OnWebRequestDone += NetworkFinishedLoading;
		LevelManager.instance.OnWebRequestFailed += NetworkFailed;

		Database.OnVersionOutdated += WrongVersion;
	}

	/// <summary>
	/// Display a network loading dialog
	/// </summary>
	void NetworkLoading() {
		Dialog dialog = new Dialog (DialogType.NET_CONN);
		dialog.Message = "Connecting to server...";
		dialog.FontSize = 29;
		// The half-second intro delay keeps a request that finishes quickly from flashing the
		// dialog.
		dialog.IntroDelay = 0.5f;
		// Marked updatable so a later failure dialog can replace it in place.
		dialog.Updatable = true;

		WindowManager.instance.dialogScreen.StartDialog (dialog);
	}

	/// <summary>
	/// Stops the display of the network loading dialog
	/// </summary>
	void NetworkFinishedLoading() {
		WindowManager.instance.dialogScreen.Stop ();
	}

	/// <summary>
	/// Displays notifying the player of any network error
	/// </summary>
	void NetworkFailed() {
		Dialog dialog = new Dialog (DialogType.NET_CONN);
		dialog.Message = "There is a problem connecting to the servers, check your connection and try again";
		dialog.FontSize = 20;
		dialog.DisplayLoader = false;
		// Replaces the open "Connecting" dialog rather than stacking a second one.
		dialog.UpdatePreviesDialog = true;

		WindowManager.instance.dialogScreen.StartDialog (dialog);
	}

	/// <summary>
	/// Displays notifying player of a version mismatch
	/// </summary>
	void WrongVersion() {
		Dialog dialog = new Dialog (DialogType.NET_CONN);
		dialog.Message = "You are using an outdated version of the game, please update game to use online functionality";
		dialog.FontSize = 20;
		dialog.DisplayLoader = false;
		dialog.UpdatePreviesDialog = true;

		WindowManager.instance.dialogScreen.StartDialog (dialog);
	}
}
