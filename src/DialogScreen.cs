using System;
using UnityEngine;
using UnityEngine.UI;
using IXVELIX.Touching;
using IXVELIX.Debugging;

/// <summary>
/// Dialog window built on BaseWindow. A new dialog either slides in fresh or, when it updates the
/// previous one, rewrites the shown text, button and loader in place without a new slide.
/// </summary>
public class DialogScreen : BaseWindow {

    /// <summary>
    /// The buttons game object
    /// </summary>
    public GameObject buttonObject;
    /// <summary>
    /// The loading object
    /// </summary>
    public LoaderAnimationManager loadingObject;
    /// <summary>
    /// The button text
    /// </summary>
    public Text buttonText;
    /// <summary>
    /// The status text
    /// </summary>
    public Text statusText;

    /// <summary>
    /// The active dialog
    /// </summary>
    private Dialog _activeDialog;
    /// <summary>
    /// The buttons callback method
    /// </summary>
    private Action _btnCallback;
    /// <summary>
    /// Display loader
    /// </summary>
    private bool _displayLoader;
    /// <summary>
    /// Set if loader is running or not
    /// </summary>
    private bool _loaderRunning;


    /// <summary>
    /// Awake this instance.
    /// </summary>
    /// Sets the private dummy variables to default values
    private void Awake () {
        _displayLoader = false;
        _loaderRunning = false;
	}

    /// <summary>
    /// Check to see if the dialoge screen is ready to display a new dialoge window
    /// </summary>
    /// <returns><c>true</c>, if dialog is ready to display, <c>false</c> otherwise.</returns>
    /// <param name="updateDialog">If set to <c>true</c> update dialog.</param>
    private bool Ready(bool updateDialog) {
        // An update is accepted only while a dialog is showing and no stop is pending; a fresh
        // dialog only when none is showing.
        if (_activeDialog != null && updateDialog && !_stopDialog)
            return true;
        if (_activeDialog == null && !_stopDialog)
            return true;
        return false;
    }

    /// <summary>
    /// Returns the current dialog type
    /// </summary>
    /// <returns>The active dialog type.</returns>
    public DialogType GetActiveDialogType () {
        // Throws if no dialog is active, because _activeDialog is cleared in OnRoutineStopped.
        return _activeDialog.DialogType;
    }

    /// <summary>
    /// When the dialog button is pressed call this method
    /// </summary>
    public void DialogButtonPressed () {
        if (_btnCallback != null)
            _btnCallback();
        // The callback runs before Stop, so it still sees the dialog as active.
        if (_activeDialog.ButtonClosesDialog)
            Stop();
    }

    /// <summary>
    /// Starts to display a new dialog.
    /// </summary>
    /// <param name="dialog">The dialog to display.</param>
    public void StartDialog(Dialog dialog) {
        // With no dialog showing, an update request is shown as a fresh dialog.
        if (_activeDialog == null)
            dialog.UpdatePreviesDialog = false;
        if (dialog.UpdatePreviesDialog && !_activeDialog.Updatable) {
            Debug.LogError("Active Dialog is not updatable!");
            DebugConsole.instance.Log("Active Dialog is not updatable!");
            return;
        }
        if (!Ready(dialog.UpdatePreviesDialog))
        {
            // A rejected dialog still gets its closing callback, so callers waiting on it are not
            // left hanging.
            if (dialog.ClosingCallback != null)
                dialog.ClosingCallback();
            return;
        }
        _stopDialog = false;
        _activeDialog = dialog;
        _btnCallback = dialog.ButtonCallback;
        _closeCallback = dialog.ClosingCallback;
        statusText.text = dialog.Message;
        statusText.fontSize = dialog.FontSize;
        buttonObject.SetActive(dialog.DisplayButton);
        buttonText.text = dialog.ButtonText;
        loadingObject.gameObject.SetActive(dialog.DisplayLoader);
        _canCancel = dialog.CanCancel;
        // The cancel button is hidden until DelayCancel fires OnCancelReady after the close delay.
        cancelObject.SetActive(false);
        if (!dialog.CanCancel)
            _closeWindowAvailable = false;
        // An updated dialog does not slide in again, so the LoadingRoutine that would start
        // DelayCancel never runs; it is started here instead.
        if (dialog.CanCancel && dialog.UpdatePreviesDialog)
            StartCoroutine(DelayCancel());
        // Only a fresh dialog slides in; an updated one reuses the window already on screen.
        if (!dialog.UpdatePreviesDialog)
            Display(false, true, dialog.IntroDelay);
        if (dialog.DisplayLoader) {
            loadingObject.StartLoading();
        } else {
            loadingObject.EndLoading();
        }
    }

    /// <summary>
    /// Ons the routine stopped.
    /// </summary>
    /// When the base window routine is stopped clear the active dialog
    public override void OnRoutineStopped () {
        // Clearing this makes Ready accept a fresh dialog again.
        _activeDialog = null;
    }

    /// <summary>
    /// Ons the routine started.
    /// </summary>
    /// Checks to see if to play the loader animation when routine is started
    public override void OnRoutineStarted () {
        // _displayLoader is only set false in Awake, so this branch does not run; StartDialog
        // starts the loader directly.
        if (_displayLoader)
            loadingObject.StartLoading();
    }

    /// <summary>
    /// Ons the routine start.
    /// </summary>
    /// Sets the loader to be running
    public override void OnRoutineStart () {
        _loaderRunning = true;
    }

    /// <summary>
    /// Display the cancel button
    /// </summary>
    public override void OnCancelReady () {
        cancelObject.SetActive(true);
    }

    /// <summary>
    /// When the dialog is stopping hide the loaler
    /// </summary>
    public override void OnRoutineStopping () {
        // EndLoading is only called when the loader is active, so a hidden loader is never ended
        // again.
        if (loadingObject.gameObject.activeSelf) {
            loadingObject.EndLoading();
            loadingObject.gameObject.SetActive(false);
        }
        cancelObject.SetActive(false);
        _loaderRunning = false;
    }

    /// <summary>
    /// On Tap
    /// </summary>
    /// <param name="touchData">Touch data</param>
    public override void OnTap (TouchData touchData) {
        if (touchData.LastTouchedObject == buttonObject)
            DialogButtonPressed();
    }
}
