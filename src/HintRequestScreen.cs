/*
 * Hint window for the current level, where two buttons unlock a ghost crate that replays part or
 * all of a hard-coded move list for that level. Unlocking comes from watched ads or from a no-ads
 * purchase. Unlock progress is a counter kept on the current Level object: opening the window
 * reads it and may raise it to 2, and UpdateWindow turns it into labels and lock visuals. Tapping
 * an unlocked button closes the window, builds a separate ghost copy of the level once per level,
 * then takes a pooled ghost crate and feeds it the first share of the list from IDtoSequence. The
 * level-destroy event clears the ghost-field flag, so the next level gets a new ghost field.
 */
using UnityEngine;
using System;
using IXVELIX.Touching;
using IXVELIX.ObjectPooling;
using Soomla.Store;
using UnityEngine.UI;


public class HintRequestScreen : BaseWindow
{
    /// <summary>
    /// Label for a button that is still locked; UpdateWindow swaps between this and showMoves.
    /// </summary>
    private const string watchVideo = "Watch Video";
    private const string showMoves = "Show Moves";

    private ButtonEffect3D buttonEffect3DBest;
    private ButtonEffect3D buttonEffect3DCorrect;

    /// <summary>
    /// Button labels, rewritten from the hint counter on every UpdateWindow call.
    /// </summary>
    public Text buttonleftLabel;
    public Text buttonRightLabel;
    public Text minimumMovesText;

    /// <summary>
    /// Tap targets compared by reference in OnTap; the left one unlocks at counter 1, the right one
    /// at counter 2.
    /// </summary>
    public GameObject buttonLeft;
    public GameObject buttonRight;

    /// <summary>
    /// Lock visuals, shown only while the counter is below 1, that is while neither button is
    /// unlocked.
    /// </summary>
    public GameObject lockElements;
    public GameObject minimumMoves;
    /// <summary>
    /// Ad explanation text; it is hidden once the no-ads item is owned and left untouched in builds
    /// without in-app purchases.
    /// </summary>
    public GameObject description;

    /// <summary>
    /// Active while the matching button is unlocked: left when the counter is above 0, right when
    /// it is above 1.
    /// </summary>
    public GameObject colorLeft;
    public GameObject colorRight;

    /// <summary>
    /// Ghost state reused across hint requests within one level: CreateGhostField sets the field
    /// manager and parent, and CreateGhostCrate sets the crate.
    /// </summary>
    private FieldManager GhostFieldManager;
    private Transform GhostParent;
    private GameObject GhostCrate;

    /// <summary>
    /// True once a ghost field exists for the current level; it stops CreateGhostField from
    /// building a second one and is cleared when the level is destroyed.
    /// </summary>
    private bool GhostFieldActive = false;

    /// <summary>
    /// Subscribes to level destruction so the ghost field is rebuilt for the next level instead of
    /// reusing the old one.
    /// </summary>
    private void Awake()
    {
        _canCancel = true;
        LevelManager.instance.OnLevelDestroy += Instance_OnLevelDestroy;
    }

    /// <summary>
    /// Only clears the flag; the next CreateGhostField call then makes a new FieldManager and
    /// preview.
    /// </summary>
    private void Instance_OnLevelDestroy()
    {
        GhostFieldActive = false;
    }

    /// <summary>
    /// Routes a tap by comparing the last touched object with the two button objects; taps on
    /// anything else do nothing.
    /// </summary>
    public override void OnTap(TouchData touchData){
        if (touchData.LastTouchedObject == buttonLeft){
            OnButtonLeftClick();
        }else if(touchData.LastTouchedObject == buttonRight){
            OnButtonRightClick();
        }
    }

    /// <summary>
    /// The counter lives on the current Level object, so unlock progress is per level and survives
    /// closing and reopening the window while that object exists.
    /// </summary>
    private int GetCurrentHintCounter() {
        return LevelManager.instance.CurrentLevel.hintCounter;
    }

    private void SetCurrentHintCounter(int hintCounter) {
        LevelManager.instance.CurrentLevel.hintCounter = hintCounter;
    }

    /// <summary>
    /// Is called when the window starts opening or closing.
    /// </summary>
    public override void OnRoutineStart(){
        // Shows the level's stored bestMoves; for example, 12 gives "12 Moves".
        minimumMovesText.text = GetMinimumMoves() + " Moves";

        //Check if the user bought NO_ADS (if so, counter = 2)
        if (Master.ImplementsInAppPurchases()) {
            bool noAdBought = (StoreInventory.GetItemBalance(MDStore.NO_ADS_LTVG.ItemId) > 0);
            if (noAdBought) {
                SetCurrentHintCounter(2);
            }
            //Display the "watch ad" description if the user didn't buy no ads
            description.SetActive(!noAdBought);
        } else { // If it's a offline game, counter is 2.
            // Builds without purchases unlock both buttons at once.
            SetCurrentHintCounter(2);
        }
        // Runs after the counter may have changed, so labels and visuals match it.
        UpdateWindow();
    }

    /// <summary>
    /// Updates the window (lock or unlock, until how much video have i watched)
    /// </summary>
    public void UpdateWindow(){
        //If we don't have unlocked an ad yet, set lock icons on and text "watch video"
        if (GetCurrentHintCounter() > 0){
            colorLeft.SetActive(true);
            buttonleftLabel.text = showMoves;
        }else{
            colorLeft.SetActive(false);
            buttonleftLabel.text = watchVideo;
        }
        // Thresholds: counter 0 locks both buttons, 1 unlocks only the left, and 2 or more unlocks
        // both; values above 2 look the same as 2.
        if (GetCurrentHintCounter() > 1){
            colorRight.SetActive(true);
            buttonRightLabel.text = showMoves;
        }else{
            colorRight.SetActive(false);
            buttonRightLabel.text = watchVideo;
        }
        
        // The minimum-move count is shown once any hint is unlocked, and the lock elements exactly
        // while none is, so the two are never visible together.
        minimumMoves.SetActive((GetCurrentHintCounter() > 0));
        lockElements.SetActive((GetCurrentHintCounter() < 1));
    }

    /// <summary>
    /// Stored best move count of the current level, shown in the window as the target.
    /// </summary>
    public int GetMinimumMoves(){
        return LevelManager.instance.CurrentLevel.bestMoves;
    }

    /// <summary>
    /// Left button: with the counter at 1 or more it replays half the list, otherwise it plays an
    /// ad whose completion raises the counter.
    /// </summary>
    public void OnButtonLeftClick(){
        //Check if ad has been unlocked; if not play an ad
        if (GetCurrentHintCounter() > 0) { 
            StartGhost(0.5f);
        }else{
            WatchAdd(); // Calls the "Advertisement Complete" when the add is done.
        }
    }

    /// <summary>
    /// Play an add, if the add is done without interruption; call the method "AdvertisementComplete"
    /// </summary>
    public void WatchAdd() {
        // The callback is handed to the ad manager, and the counter changes only when
        // AdvertisementComplete is called.
        AdvertisementManager.instance.DisplayVoluntaryAd(AdvertisementComplete);
    }

    /// <summary>
    /// Is called when the ad has played probably(didn't close the ad?)
    /// </summary>
    public void AdvertisementComplete() {
        // Adds one per completed ad with no upper bound; starting from 0, the first ad unlocks the
        // left button and the second the right, whichever button was tapped.
        SetCurrentHintCounter(GetCurrentHintCounter() + 1);
        UpdateWindow();
    }

    /// <summary>
    /// Right button: it needs the counter at 2 or more to replay the whole list; below that,
    /// tapping it still plays an ad, which raises the counter by only one.
    /// </summary>
    public void OnButtonRightClick(){
        //Check if ad has been unlocked; if not play an ad
        if (GetCurrentHintCounter() > 1){
            StartGhost(1f);
        }else{
            WatchAdd(); // Calls the "Advertisement Complete" when the add is done.
        }

    }

    /// <summary>
    /// Show a ghost of the level with the correct moves
    /// </summary>
    /// <param name="percentageToShow">Percentage of the moves to show (between 0 and 1)</param>
    public void StartGhost(float percentageToShow){
        // The window closes first, so a tap while a ghost crate is still active closes the window
        // without starting another run.
        Stop();//Close the window
        // A held crate that is no longer active in the hierarchy does not block a new run.
        if (GhostCrate != null && GhostCrate.activeInHierarchy) { //If ghost is active return.
            return;
        }
        AudioManager.Play(AudioType.Succese);
        // The field must exist before the crate, because CreateGhostCrate reverts
        // GhostFieldManager and hands it to the crate.
        CreateGhostField();
        CreateGhostCrate(percentageToShow);
    }

    /// <summary>
    /// Show the user how many correct moves there are made.
    /// </summary>
    public void ShowCorrectMoves() {
        // Sets the level's correct-moves flag and builds the ghost field, but places no ghost
        // crate.
        LevelManager.instance.CurrentLevel.correctMovesHintEnable = true;
        CreateGhostField();
    }

    /// <summary>
    /// Builds the ghost field at most once per level. It finds the current level's index within the
    /// level array of its crate type, so InitializePreview loads that same level into
    /// GhostFieldManager under the level's parent.
    /// </summary>
    private void CreateGhostField(){
        //Get current level
        int currentLevelIndex = LevelManager.instance.GetLevelArray<Level>(LevelManager.instance.CurrentLevel.CrateType).IndexOf(LevelManager.instance.CurrentLevel);
        //Set the ghost parent
        GhostParent = LevelManager.instance.CurrentLevel.parent;
        //Create a new fieldmanager for ghosts.
        if (!GhostFieldActive) {
            // The true argument to FieldManager makes a ghost level: its tiles are not rendered and
            // it clears itself when the level is destroyed.
            GhostFieldManager = new FieldManager(true);
            // Set before InitializePreview; later calls reuse the existing field and only refresh
            // GhostParent.
            GhostFieldActive = true;
            //Create the level
            LevelManager.instance.InitializePreview(LevelManager.instance.CurrentLevel.CrateType, currentLevelIndex, GhostParent, GhostFieldManager);
        }
    }

    private void CreateGhostCrate(float percentageShow) {
        //Revert level (if user already played)
        GhostFieldManager.RevertLevel();

        //Create the ghostcrate
        switch (LevelManager.instance.CurrentLevel.CrateType){
            // CrateType 1, 2 and 3 pick the small, medium and large ghost prefab from the object
            // pool; any other value takes nothing new from the pool.
            case 1:
                GhostCrate = ObjectPooling.Get(MDObjectPooling.GhostSmall);
                break;
            case 2:
                GhostCrate = ObjectPooling.Get(MDObjectPooling.GhostMedium);
                break;
            case 3:
                GhostCrate = ObjectPooling.Get(MDObjectPooling.GhostLarge);
                break;
        }

        // Setup runs only when a crate object is held.
        if (GhostCrate != null) {
            GhostCrate.SetActive(true);
            // Rotation is reset so a reused pooled object starts unrotated; parenting with
            // worldPositionStays false keeps its local values relative to the level parent.
            GhostCrate.transform.rotation = Quaternion.identity;
            GhostCrate.transform.SetParent(GhostParent, false);
            AICrate ghostcrateScript = GhostCrate.GetComponent<AICrate>();
            // Sets the crate's character type to AICrate before it is initialized as a ghost.
            ghostcrateScript.characterType = BaseCharacter.CharacterType.AICrate;
            //Search level sequence
            Directions[] directions = IDtoSequence(LevelManager.instance.CurrentLevel.Id);
            // Keeps the first ceil(length × share) moves. For example, level Id 2 has 11 moves, so
            // 0.5 gives ceil(5.5) = 6 and 1 keeps all 11; an unknown Id gives an empty list and so
            // zero moves.
            Array.Resize(ref directions, Mathf.CeilToInt(directions.Length * percentageShow));
            // The crate receives the ghost field manager, which was reverted above, together with
            // the trimmed list.
            ghostcrateScript.InitializeGhost(GhostFieldManager, directions);
        }
    }

    /// <summary>
    /// Maps a level Id to its hard-coded direction list; each call builds a new array, so resizing
    /// the result never alters another call's list.
    /// </summary>
    Directions[] IDtoSequence(int id){

        // Short local names keep the tables below compact.
        Directions up = Directions.Up;
        Directions down = Directions.Down;
        Directions left = Directions.Left;
        Directions right = Directions.Right;

        // Cases are keyed by the level's Id, not by its position in any array; Ids are not in
        // order, and some lists repeat, for example 18 and 104.
        switch (id)
        {
            case 2:
                return new Directions[] {down,down,down,down,left,up,right,down,left,left,left};
            case 3:
                return new Directions[] {down,right,right,down,down,down,down,up,left,left,left,up,up};
            case 116:
                return new Directions[] {up,up,up,up,up,up,right,right,right,right,right,up,up,up};
            case 125:
                return new Directions[] {right,down,left,left};
            case 4:
                return new Directions[] {right,right,up,left,up,up,right,right,down,down};
            case 5:
                return new Directions[] {right,right,right,up,up,up,up,up,up,up,left,down,down,down,down,left,left,left,up,up,up,right,right,right,down,down,down};
            case 10:
                return new Directions[] {right,right,right,down,down,left,left,left,down,down,right,right,right,up,up,up};
            case 6:
                return new Directions[] {right,right,right,left,up};
            case 7:
                return new Directions[] {up,right,down,left,up,left};
            case 126:
                return new Directions[] {right,right,right,right,right,down,down,right,down,down};
            case 8:
                return new Directions[] {down,left,down,down,down,up,left,left};
            case 9:
                return new Directions[] {left,down,left,up,right,down,left,up,right,down,right};
            case 11:
                return new Directions[] {down,right,up,left,left};
            case 12:
                return new Directions[] {down,left,left,down,down,down,down,down,right,right,right,right,up,up,up,up};
            case 100:
                return new Directions[] {up,right,right,right,left,right,right};
            case 101:
                return new Directions[] {right,right,left,right,down,down,right,right,right,right,up,up,left,left};
            case 102:
                return new Directions[] {right,right,down,right,down,right,up,right,down,down,down,left,left,up,up,up,up,left,right,left,left,left};
            case 127:
                return new Directions[] {right,left,up,right,down,down,right,left,up,up,left,left};
            case 128:
                return new Directions[] {up,right,up,right,right,down,down,up,down,down,down,down,left,left,right,right,right,up,up};
            case 13:
                return new Directions[] {up,up,up,left,left,up,up,up,up,right,up,left,down,right,up,up,up,left,down,down};
            case 117:
                return new Directions[] {down,right,down,right,down,right,up,right,down,left,up};
            case 118:
                return new Directions[] {left,right,down,up,left,up,up,right,right,right,right,up,down,down,down,down,left};
            case 14:
                return new Directions[] {right,up,right,down,left,up,up};
            case 103:
                return new Directions[] {up,right,right,down,down,down,left,up,up};
            case 15:
                return new Directions[] {right,right,up,left,down,right,right,right};
            case 16:
                return new Directions[] {left,left,up,up,up,right,right,right,right,down,down,down,left,left};
            case 17:
                return new Directions[] {left,right,up,up};
            case 119:
                return new Directions[] {left,up,right,up,left,down,left,down,left,left,right,right,right,right,right,right,down,right,up,right,down,down,down,up,left,down,down,down};
            case 120:
                return new Directions[] {left,down,down,down,right,right,down,right,down,right,right,right,down,right,right,up,up,down,down,left,down,left,down,left,left,up,up,up,left,up,left,down,left,down,down,down,down,left,down};
            case 129:
                return new Directions[] {down,up,left,left,right,right,right,down,right,down,down,up,down,down,left,left,left,left,down,left,up};
            case 18:
                return new Directions[] {right,right,right,right,right,right};
            case 19:
                return new Directions[] {left,left,down,down,left,down,left};
            case 20:
                return new Directions[] {right,right,right,up,up,left,down,right,up,left,left};
            case 21:
                return new Directions[] {right,down,right,up,right,down};
            case 104:
                return new Directions[] {right,right,right,right,right,right};
            case 115:
                return new Directions[] {down,up,right,right,down,left,up,down,left,up};
            case 130:
                return new Directions[] {right,down,down,left,right,right,left,left};
            case 26:
                return new Directions[] {up,up,right,down,down,left,right,right,left,up,up,right,down,down};
            case 29:
                return new Directions[] {down,right,right,down,right,down,right,down,right,up,left,down,down,right};
            case 107:
                return new Directions[] {right,right,up,right,down,left,up,up,right,left,left};
            case 133:
                return new Directions[] {up,left,right,right,down,left,up,right,right,right};
            case 131:
                return new Directions[] {right,up,left,down,right,up,left,down,right};
            case 132:
                return new Directions[] {right,up,left,down,right,right,up,left,down,right};
            case 24:
                return new Directions[] {right,right,down,right,down,right,right};
            case 22:
                return new Directions[] {left,left,right,left,left,left,down,down,up,down,down,down,right,right,left,right,right,right};
            case 25:
                return new Directions[] {right,right,down,left,down,left,down,left,up,up};
            case 27:
                return new Directions[] {down,left,up,left,left};
            case 23:
                return new Directions[] {right,down,left,up,right,right,up};
            case 134:
                return new Directions[] {left,down,up,right,right,down,right};
            case 28:
                return new Directions[] {left,right,up,left,right,up,up,up,left,left,down,down,right,right,up,up,right,right};
            case 30:
                return new Directions[] {left,up,left,left,down,left,up,right,down};
            case 31:
                return new Directions[] {up,up,up,left,down,right,right,right,up,left,down,down,down,right,up,left,left};
            case 32:
                return new Directions[] {left,down,left,down,right,up,left,down,down,right,up,left,left,up};
            case 105:
                return new Directions[] {down,down,down,down,right,right,up,up,down,up,up,up,left,left};
            case 33:
                return new Directions[] {right,up,left,down,right,down,right,up,up,right,up,left,left,up,down,down};
            case 34:
                return new Directions[] {down,right,up,left,down,down,up,right};
            case 109:
                return new Directions[] {right,right,right,right,right,down,left,down,down,left,up,right,left,up,right};
            case 35:
                return new Directions[] {right,left,down,down,up,up};
            case 36:
                return new Directions[] {right,left,down,right,up,left,down,right,up,right,down};
            case 106:
                return new Directions[] {left,left,right,left,down,left,left,left,left,left,up};
            case 37:
                return new Directions[] {down,down,up,down,down,down};
            case 38:
                return new Directions[] {up,down,left,up,left,up,up,right,right,left,left};
            case 39:
                return new Directions[] {up,down,down,right,up,down,down};
            case 108:
                return new Directions[] {left,up,right,down,left,left,left,right,down,up,up,down,down,right,down,left,up,right,down};
            case 137:
                return new Directions[] {right,right,down,down,left,up,left,left,right,left,left,down,down,right,down,right,up,right,up,up,right,down,up,up,left,left,left,left};
            case 135:
                return new Directions[] {right,right,right,up,up,left,left,up,up,left,down,right,right,up,right,right,up,up,up,left,left,left,left,down,left,down,right,right,right,down,up,left,left,right,left,down,down,up,up};
            case 136:
                return new Directions[] {right,up,left,up,right,down,left,up,right,up,up,down,down,left,left,right,right,right,right,right,right,down,down,up,up};
            case 40:
                return new Directions[] {down,down,up,right,right,down,up,right,right,down,up,up};
            case 41:
                return new Directions[] {right,down,down,right,right,right,down,right,up,left,left,left,left,up,up,down,up,right,right,right,right,up,up,left,left,up,right,down,left,up,up,right,down,left,up,right,right};
            case 42:
                return new Directions[] {left,down,right,up,left,down,right,down,left};
            case 43:
                return new Directions[] {right,down,down,right};
            case 44:
                return new Directions[] {right,right,up,up,left,left,down,down};
            case 45:
                return new Directions[] {right,right,left,left,left,left,down,right,down};
            case 138:
                return new Directions[] {up,right,down,right,right,up,up};
            case 46:
                return new Directions[] {down,right,up,right,down,left};
            case 47:
                return new Directions[] {right,down,down,down,right,down,right,right,up,left,down,down,down,right};
            case 48:
                return new Directions[] {up,up,left,up,right,right,right};
            case 49:
                return new Directions[] {right,up,up,up,right,right,left,right,right};
            case 113:
                return new Directions[] {down,down,up,down,right,right,left,left};
            case 50:
                return new Directions[] {right,down,right,up,right,right,down,down,left,down,left,up,left,left,down,down,down,left,up,right,right,up};
            case 121:
                return new Directions[] {down,down,right,up,up,left,down,right,right,right,up,left,down,right,up,up};
            case 122:
                return new Directions[] {down,down,right,down,left,up,right,right,right,down,up,up};
            case 139:
                return new Directions[] {right,right,left,right,down,left,down,up,up};
            case 140:
                return new Directions[] {left,left,down,right,up,down,down,right,down,right};
            case 51:
                return new Directions[] {up,down,down,right,up};
            case 114:
                return new Directions[] {down,right,right,left,left,up,right,right,down,down};
            case 52:
                return new Directions[] {right,down,down,left,up,left,up,right,right};
            case 53:
                return new Directions[] {right,right,up,right,right,left,up,down,down};
            case 54:
                return new Directions[] {right,up,right,down,left,down,up,up,down,down};
            case 110:
                return new Directions[] {down,up,left,right,down,left,up,down,right,down,up,left,left,up};
            case 111:
                return new Directions[] {left,down,left,down,down,right,right,right,right,up,down,up,right,up,left,up,left};
            case 55:
                return new Directions[] {up,up,left,up,left,up,left,down,down,down};
            case 123:
                return new Directions[] {down,down,left,down,left,left,left,up,left,left,down,right,up,up,left,up,up,right,left,down,right,up,left,down,right,up,up,down,up,up,right,up,left,left};
            case 124:
                return new Directions[] {down,right,up,left,down,down,left,up,up,right,down,left,right,left,down,down};
            case 56:
                return new Directions[] {up,left,down,right,up,left,right,right};
            case 141:
                return new Directions[] {right,up,left,right,left,down,down,left,left};
            case 142:
                return new Directions[] {right,down,right,up,left,left,down,up,up,down,down,up,up,right,up,left,down,down,left,left};
            case 112:
                return new Directions[] {down,left,down,up,left,down,right,up,down,right,left,left,up,up,right,right,right,up,right};
            case 57:
                return new Directions[] {left,left,up,right,right,right,down,down,up,down,down,left,left};
            case 58:
                return new Directions[] {left,left,up,right,up,right,right,right,left,right,right,down,right,down,left,left};
            // Any Id without an entry returns an empty list, so the ghost crate is given no moves.
            default:
                return new Directions[0];
        }
    }
}
