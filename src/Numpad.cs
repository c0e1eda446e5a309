/*
 * Looks up a level by its ID, reacts to the result, and serves as the search stage for stage
 * transitions. StartLevelWithID locks interaction and subscribes to LevelManager's three outcome
 * events before it requests the level. Whichever handler fires first unsubscribes all three and
 * unlocks interaction, so each request gets one reply. A downloaded level is set up unless its
 * status marks it banned.
 */
using UnityEngine;

/// <summary>
/// Numpad.
/// </summary>
public class Numpad : Singleton<Numpad>, IStage {
	public Transform numPad;
	public NumPadText numpadText;

	private void Awake() {
		GetStageTransform().gameObject.SetActive(false);
	}

	private void NumpadSubscribe(){
		//set callbacks
		LevelManager.instance.OnSpecificLevelDownloaded += instance_OnSpecificLevelDownloaded;
		LevelManager.instance.OnSpecificLevelNotFound += instance_OnSpecificLevelNotFound;
		LevelManager.instance.OnNoConnection += instance_OnNoConnection;
	}

	private void NumpadUnsubscribe(){
		//unset callbacks
		LevelManager.instance.OnSpecificLevelDownloaded -= instance_OnSpecificLevelDownloaded;
		LevelManager.instance.OnSpecificLevelNotFound -= instance_OnSpecificLevelNotFound;
		LevelManager.instance.OnNoConnection -= instance_OnNoConnection;
	}

	/// <summary>
	/// Starts the levelWithID.
	/// </summary>
	/// <param name="id">The ID.</param>
	public void StartLevelWithID(int id){
		//lock interation
		Master.LockInteraction ("NumPad");
		// Handlers are attached only here, so they react only between a lookup started from this
		// stage and its reply.
		NumpadSubscribe ();

		//start get specific level
		LevelManager.instance.GetSpecificLevel (id);
	}

	private void instance_OnNoConnection ()
	{
		NumpadUnsubscribe ();

		Master.UnlockInteraction ("NumPad");
		if (numpadText != null)
						numpadText.NoConnection ();
	}

	private void instance_OnSpecificLevelNotFound ()
	{
		NumpadUnsubscribe ();

		AudioManager.Play (AudioType.NotFound);
		if (numpadText != null)
						numpadText.LevelNotFound ();
		Master.UnlockInteraction ("NumPad");
	}

	private void instance_OnSpecificLevelDownloaded (Level level)
	{
	
		Master.UnlockInteraction ("NumPad");
		NumpadUnsubscribe ();

		// A status of 'c' shows "Banned" on the numpad text instead of starting the level.
		if(level.levelStatus == 'c') {
			numpadText.DisplayString("Banned");
			Master.UnlockInteraction("NumPad");
			return;
		}

		AudioManager.Play(AudioType.Succese);
		LevelManager.instance.SetupLevel(level.CrateType, level);
	}

	#region IStage implementation

	public Stage GetStage ()
	{
		return Stage.Search;
	}

	public void PreTransition (Stage fromStage, Stage toStage, bool construct)
	{
	}

	public void StartTransition (Stage fromStage, Stage toStage, bool construct)
	{
	}

	public void MidTransition (Stage fromStage, Stage toStage, bool construct)
	{
		// Only when this stage is being constructed does it show the levels sign and reset the
		// numpad text.
		if(construct) {
			MenuManager.instance.ShowSign(MenuManager.SignType.Levels, -1);
			numpadText.SetEmpty();
		}
	}

	public void EndTransition (Stage fromStage, Stage toStage, bool construct)
	{
	}

	public Transform GetStageTransform ()
	{
		return numPad;
	}

	#endregion
}
