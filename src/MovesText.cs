/*
 * Singleton HUD text for the current level, covering the live move count, a title, the player's
 * best and a copy-ID icon. Stage changes drive it: entering Level or LevelEditor shows it and sets
 * the best moves, and any other stage hides it. On a first play (FirstPlay pref 0) it stays hidden
 * and instead waits five seconds, starting the swipe tutorial if no move event arrived. Tapping
 * the copy icon opens the clip holder screen.
 */
using UnityEngine;
using System.Collections;
using IXVELIX.Touching;

public class MovesText : Singleton<MovesText> {
    
    ButtonEffect3D buttonEffect;

    [SerializeField]
    private UnityEngine.UI.Text levelTitel;
    [SerializeField]
    private UnityEngine.UI.Text yourBestMoves;

    [SerializeField]
    private GameObject copyIcon;

    UnityEngine.UI.Text txt;

    public UnityEngine.UI.Text bestTextbox;

    bool characterMoved;

    void Awake(){
        txt = GetComponent<UnityEngine.UI.Text>();

        // The tap subscription is global, so the handler filters for the copy icon itself.
        TouchHandler.instance.Subscribe(TouchPatterns.Tap, CopyIDTapped);

        CharacterManager.instance.MoveEvent += instance_MoveEvent;
        Previewer.instance.OnStageChanged += StageChanged;

        copyIcon.SetActive(false);

        Hide();
    }

    private void CopyIDTapped(IXVELIX.Touching.TouchData touchData){
        if(touchData.LastTouchedObject == copyIcon){
            WindowManager.instance.clipHolderScreen.Display(false, true);
        }
    }

    void StageChanged(Stage fromStage, Stage toStage)
    {   
		if (toStage == Stage.Level || toStage == Stage.LevelEditor) {
				// FirstPlay is read with default 0, so a missing pref counts as a first play.
				if (PlayerPrefs.GetInt ("FirstPlay") != 0) { // Not first play
						Show ();
						SetBestMoves ();
				} else {
						StartCoroutine (WaitForMove ());
				}
		} else {
				Hide ();
		}
    }

	public IEnumerator WaitForMove(){
		characterMoved = false;
		// Removing the handler before adding it keeps a single subscription when the coroutine
		// starts more than once.
		CharacterManager.instance.MoveEvent -= CharacterMoved;
		CharacterManager.instance.MoveEvent += CharacterMoved;
		yield return new WaitForSeconds (5);

		// Only the flag is checked after the wait, so any move within those five seconds cancels
		// the tutorial.
		if (!characterMoved){
			StartCoroutine(HandSwipeTutorial.instance.StartTutorial());
		}
	}

	public void CharacterMoved(int moves){
		characterMoved = true;
	}

    void instance_MoveEvent(int moves){
        // Shows the count passed by the move event; for example, 7 gives "Moves: 7".
        txt.text = "Moves: " + moves;
    }

    public void Show()
    {
        Level currentPlayLevel = LevelManager.instance.CurrentLevel;

		// During a first play it returns before enabling anything, leaving the texts hidden.
		if (PlayerPrefs.GetInt ("FirstPlay") == 0)
			return;
		
        txt.enabled = true;
        bestTextbox.enabled = true;
        levelTitel.enabled = true;

        if(Master.Stage == Stage.Level && LevelManager.instance.RandomLevels){
            // Only exact CustomLevel instances get an ID title, the copy icon and a move download;
            // Id -1 means the level was not uploaded.
            if(currentPlayLevel.GetType() == typeof(CustomLevel)){
                CustomLevel customLevel = (CustomLevel)currentPlayLevel;
                if(customLevel.isUploaded){
                    copyIcon.SetActive(true);
                }

                if(currentPlayLevel.Id != -1){
                    levelTitel.text = "ID: " + currentPlayLevel.Id;
                }else{
                    levelTitel.text = "ID: Not Uploaded";
                }
                
                StartCoroutine(customLevel.DownloadMoves());
            }
        }else if(Master.Stage == Stage.LevelEditor){
            yourBestMoves.enabled = false;
            levelTitel.text = string.Empty;
        }else{
            // Adds one to sublevel, so sublevel 0 shows "Level: 1".
            levelTitel.text = "Level: " + (LevelManager.instance.sublevel+1);
        }
    }

    public void Hide()
    {
        // Resets the copy icon too, since Show only ever turns it on.
        copyIcon.SetActive(false);
        txt.enabled = false;
        bestTextbox.enabled = false;
        levelTitel.enabled = false;
        yourBestMoves.enabled = false;
    }

    public void SetBestMoves(){
        Level currenLevel = LevelManager.instance.CurrentLevel;
        const string bestPrefixText = "Your Best: ";

        // Best moves appear only for completed levels; for example, selfBestMoves 9 gives "Your
        // Best: 9".
        if (currenLevel.isCompleted){
            yourBestMoves.enabled = true;
            yourBestMoves.text = bestPrefixText + currenLevel.selfBestMoves;
        }else{
            yourBestMoves.enabled = false;
        }
    }
} 
