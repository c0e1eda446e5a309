/*
 * Drives one toggle icon (heart, star, report or autosave, chosen in the inspector) for custom
 * levels played in random-level mode. On each custom level load it copies the global
 * AutoSaveCustomLevels setting into the per-level AutoSaveCurrentLevel pref. In the Level stage
 * with random levels, it then shows the icon and picks its sprite from the level's liked, reported
 * or saved state. A click flips the state at once, plays a sound and uploads the change through a
 * coroutine on the level, and the upload callback later sets the final state.
 */
using UnityEngine;
using IXVELIX.Touching;
using Soomla.Store;

public class IconHandler : MonoBehaviour {

    // The children in the IconHandler
    private enum IconType {
        Heart,
        Star,
        Report,
        AutoSave
    }

    private UnityEngine.UI.Image image;
    [SerializeField]
    private UnityEngine.UI.Text text;

    [SerializeField]
    private Sprite defaultSprite;
    [SerializeField]
    private Sprite clickedSprite;

    [SerializeField]
    private IconType iconType;

    private bool clicked = false;

    CustomLevel currentLevel;

    /// <summary>
    /// Starts hidden and waits for a custom level load; the level-exit event hides it again.
    /// </summary>
    private void Awake(){
        image = GetComponent<UnityEngine.UI.Image>();
        LevelManager.instance.OnLevelExit += Hide;
        LevelManager.instance.OnCustomLoadedLevel += RefreshIcon;
        SetState(false);
    }

    private void Hide(Level lvl){
        SetState(false);
    }

    public void SetState(bool toState){
        gameObject.SetActive(toState);
        text.gameObject.SetActive(toState);
    }

    private void RefreshIcon(CustomLevel customLvl){
        // Cast from LevelManager's current level rather than taken from the parameter; the click
        // handlers upload through this reference.
        currentLevel = (CustomLevel)LevelManager.instance.CurrentLevel;

		// AutoSave
        if (PlayerPrefs.GetInt("AutoSaveCustomLevels", 1) == 1)
        {
            // Runs before the stage check, so the per-level pref follows the global setting even
            // when the icon stays hidden; an unset global pref counts as on.
            PlayerPrefs.SetInt("AutoSaveCurrentLevel", 1);
        }
        else
        {
            PlayerPrefs.SetInt("AutoSaveCurrentLevel", 0);
        }

        // Outside random-level play, the icon keeps its previous visibility and sprite.
        if (Master.Stage != Stage.Level || !LevelManager.instance.RandomLevels)
        {
            return;
        }

        SetState(true);
        clicked = false;
        
        switch (iconType)
        {
            case IconType.Heart:
                {
                    if (customLvl.liked.Get())
                    {
                        clicked = true;
                    }
                }
                break;
            case IconType.Star:
                {
                    // With autosave on, the star is marked and uploaded at once with no callback;
                    // it also shows as set if the level already exists locally.
                    if (PlayerPrefs.GetInt("AutoSaveCurrentLevel") == 1)
                    {
                        clicked = true;
                        StartCoroutine(currentLevel.UploadStar(clicked, null));
                    }

                    if (LevelManager.instance.LevelExistLocal(LevelManager.instance.CurrentLevel.CrateType, LevelManager.instance.CurrentLevel.Id)) {
                        clicked = true;
                    }
                }
                break;
            case IconType.Report:
                {
                    if (customLvl.reported.Get())
                    {
                        clicked = true;
                    }
                }
                break;            
        }

        ShowSprite(clicked);
    }

    private void OnMouseDown(){
		// Clicks count only when Master is not locked and the current level's runtime type is
		// exactly CustomLevel.
		if (!Master.IsLocked () && LevelManager.instance.CurrentLevel.GetType () == typeof(CustomLevel)) {
				if (iconType == IconType.Heart) {
						clicked = !clicked;
						StartCoroutine(currentLevel.UploadLike(clicked, ClickSucceded));
				}else if(iconType == IconType.Star){
					// A star click flips the per-level autosave pref as well as the shown state.
					if (PlayerPrefs.GetInt("AutoSaveCurrentLevel") == 1) {
						PlayerPrefs.SetInt("AutoSaveCurrentLevel", 0);
					}else {
						PlayerPrefs.SetInt("AutoSaveCurrentLevel", 1);
                    }

					// The sprite and sound change at once. ClickSucceded later sets clicked and the
					// sprite to the uploaded state.
					clicked = !clicked;
					StartCoroutine(currentLevel.UploadStar (clicked, ClickSucceded));
				}else if(iconType == IconType.Report){
					clicked = !clicked;
					StartCoroutine(currentLevel.UploadReport(clicked, ClickSucceded));
				}

				// Sound and sprite reflect the new state before the upload finishes: PopIn when
				// set, PopOut when cleared.
				ClickSound (clicked);
				ShowSprite (clicked);
		}
    }

    private void ClickSound(bool toState){
        if(toState){
            AudioManager.Play(AudioType.PopIn);
        }else{
            AudioManager.Play(AudioType.PopOut);
        }
    }

    /// <summary>
    /// Upload callback; the state it passes replaces the one set on click.
    /// </summary>
    private void ClickSucceded(bool state){
        if (iconType == IconType.Heart || iconType == IconType.Star || iconType == IconType.Report){
            clicked = state;
            ShowSprite(clicked);
        }
    }

    private void ShowSprite(bool show){
        image.sprite = show ? clickedSprite : defaultSprite;
    }
}
