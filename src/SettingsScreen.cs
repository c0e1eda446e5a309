/*
 * Settings window with toggles for music, sound effects and custom-level autosave. It also has
 * buttons for deleting all data, copying an ID, credits, restoring purchases and jumping to other
 * stages. Inspector-filled nested classes hold each button's GameObject, and OnTap matches the
 * tapped object against them. OnEnable resyncs the toggles with the audio state and the
 * AutoSaveCustomLevels pref each time the window is enabled.
 */
using UnityEngine;
using IXVELIX.Touching;
using Soomla.Store;
	
public class SettingsScreen : BaseWindow
{
	#region Updates
	[SerializeField]
	private RectTransform background;

	[SerializeField]
	private Color enableColor;
	[SerializeField]
	private Color disableColor;

	[SerializeField]
	private OnOffButton music;
	[SerializeField]
	private OnOffButton sfx;
	[SerializeField]
	private OnOffButton autoSave;
	[SerializeField]
	private GoToButton[] goToButtons;
	[SerializeField]
	private Button deleteAllButton;
	[SerializeField]
	private Button copyID;
	[SerializeField]
	private Button credits;
	[SerializeField]
	private Button restoreButton;

	/// <summary>
	/// Serializable so the inspector can fill them; OnOffButton adds the background and label that
	/// SetOnOffButton recolors and relabels.
	/// </summary>
	[System.Serializable]
	public class OnOffButton : Button{
		public UnityEngine.UI.Image background;
		public UnityEngine.UI.Text onOffText;
	}

    [System.Serializable]
    public class Button
    {
        public GameObject button;
        
    }

	[System.Serializable]
	public class GoToButton : Button{
		public Stage toStage;
	}

	public void Awake()
	{
		_canCancel = true;
	}

	public void OnEnable()
	{
        SetButton(music, AudioManager.HasMusic);
        SetButton(sfx, AudioManager.HasEffect);
        // An unset pref counts as on.
        SetButton(autoSave, PlayerPrefs.GetInt("AutoSaveCustomLevels", 1) == 1);
	}
	
	public override void OnTap(TouchData touchData){
        if (touchData.LastTouchedObject == music.button) {
            // Passes the current on-state as the new mute value, which flips it: music that is
            // playing gets muted.
            AudioManager.SetMuteState(AudioTag.Music, AudioManager.HasMusic);
            SetOnOffButton(music.background, music.onOffText, AudioManager.HasMusic);
            SetButton(music, AudioManager.HasMusic);
		}else if (touchData.LastTouchedObject == sfx.button){
			AudioManager.SetMuteState(AudioTag.Effect, AudioManager.HasEffect);

			// Plays a sound only when effects were just turned on, as audible feedback.
			if(AudioManager.HasEffect){
				AudioManager.Play(AudioType.TypeWriterReturn);					
			}

            SetButton(sfx, AudioManager.HasEffect);
        }else if (touchData.LastTouchedObject == autoSave.button) {
            // True when autosave is currently off; the pref is then flipped and the button shows
            // the new state.
            bool setAutoSaveState = PlayerPrefs.GetInt("AutoSaveCustomLevels", 1) == 0;
            if (setAutoSaveState) {
                PlayerPrefs.SetInt("AutoSaveCustomLevels", 1);
            } else {
                PlayerPrefs.SetInt("AutoSaveCustomLevels", 0);
            }
            SetButton(autoSave, setAutoSaveState);
        }else if (touchData.LastTouchedObject == deleteAllButton.button){
            AudioManager.Play(AudioType.HitCrate);

            // Nothing is deleted here; Master.DeleteAllContent runs only from the dialog's Confirm
            // button.
            Dialog dialog = new Dialog(DialogType.DELETE_CONFIRM);
			dialog.Message = "Are you sure you want to delete all user data and all saved levels?";
            dialog.DisplayButton = true;
            dialog.ButtonText = "Confirm";
            dialog.DisplayLoader = false;
            dialog.ButtonCallback = Master.DeleteAllContent;

            WindowManager.instance.dialogScreen.StartDialog(dialog);
		}else if (touchData.LastTouchedObject == copyID.button){
			WindowManager.instance.clipHolderScreen.Display(false, true);
		}else if(touchData.LastTouchedObject == credits.button){
            AudioManager.Play(AudioType.HitCrate);

			WindowManager.instance.creditScreen.Display(false, true);
        }else if(touchData.LastTouchedObject == restoreButton.button){
            OnRestorePurchasesButton();
        }

        // Checked after the if-chain and independently of it, so GoTo buttons are matched on every
        // tap.
        for (int i = 0; i < goToButtons.Length; i++){
           if(goToButtons[i].button == touchData.LastTouchedObject){
                AudioManager.Play(AudioType.HitCrate); 
                Previewer.instance.GoToStageVertical(goToButtons[i].toStage);
            }
        }
	}

    public void OnRestorePurchasesButton() {
        // Without in-app purchases, the button does nothing.
        if (Master.ImplementsInAppPurchases()) {
            // Each press adds the handler once, and OnRestore removes it when the restore-finished
            // event fires.
            StoreEvents.OnRestoreTransactionsFinished += OnRestore;
            MDStoreHandler.instance.RefreshInventory();
            // Blocking dialog with a loader; it cannot be cancelled, so OnRestore is what closes
            // it.
            WindowManager.instance.dialogScreen.StartDialog(new Dialog(DialogType.STORE_SKIN) {
                Message = "Attempting to restore your transactons",
                DisplayLoader = true,
                CanCancel = false
            });

		}
    }

    /// <summary>
    /// Closes the dialog whatever the success flag says.
    /// </summary>
    public void OnRestore(bool succese) {
        StoreEvents.OnRestoreTransactionsFinished -= OnRestore;
        WindowManager.instance.dialogScreen.Stop();
    }

	public void SetButton(OnOffButton button, bool state){
        SetOnOffButton(button.background, button.onOffText, state);
    }

    public void SetOnOffButton(UnityEngine.UI.Image background, UnityEngine.UI.Text text, bool state){
        if(state){
            background.color = enableColor;
			text.text = "On";
        }else{
            background.color = disableColor;
			text.text = "Off";
        }
    }

	/// <summary>
	/// Orthographic size is half the view height. For example, size 5 and aspect 16:9 give height
	/// 10, width about 17.78, and an offset of 8.89 − 1.7 ≈ 7.19 units along the window's right
	/// axis.
	/// </summary>
	public override Vector3 GetEndPositionOffset()
	{	
		Camera cam = Camera.main;
		
		float height = 2f * cam.orthographicSize;
		float width = height * cam.aspect;
		
		return transform.right * (width/2 - 1.7f);
	}
	#endregion
}
