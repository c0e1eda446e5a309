using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using IXVELIX.Touching;
using IXVELIX.CameraEffects;
using IXVELIX.TransformEffects;

/// <summary>
/// Result screen.
/// </summary>
public class ResultScreen : BaseWindow {
	//UI components
	[SerializeField] private Text yourAttemptText;
	[SerializeField] private Text levelID;
	[SerializeField] private Text deliveryTitle;
	[SerializeField] private Text tapHereToText;
	[SerializeField] private Text continueText;
	[SerializeField] private Text NoAdsText;
	[SerializeField] private Badge completedStamp;
	[SerializeField] private Image levelIDBar;
	[SerializeField] private Image flash;
	[SerializeField] private Image interactionBar;
	[SerializeField] private Badge[] availableStamps;
	[SerializeField] private BaseCharacter cratePreview;
	[SerializeField] private GameObject skinButton;
	[SerializeField] private GameObject noAddsButton;
	[SerializeField] private GameObject shareButton;
	[SerializeField] private GameObject resultScreen;
	[SerializeField] private GameObject heartIconAndText;
	[SerializeField] private Image[] beads;

	//reset values
	private Quaternion completeStampInitialRotation;
	private Quaternion deliveryTitleInitialRotation;
	private Vector3 completeStampInitialPosition;
	private Vector3 deliveryTitleInitialPosition;
	private Vector3 initialIDbarPosition;
	private Vector3 initialInteractionBarPosition;

	//states
	private bool interactable = false;
	/// <summary>
	/// True while the intro plays, so a tap during it can make the rest play faster.
	/// </summary>
	private bool isPlaying = false;

	//variables
	private float inDuration = 0.5f;
	private float randomTextTimer = 0.05f;
	private float defaultTextTimer = 0.1f;
	private float startScale = 4;
	private float endScale = 1;
	private float firstStampDuration = 0.3f;
	private float randomRotation = 3f;
	private float randomPos = 5f;
	private float offSet = 60f;
	private float IDappearTime = 0.5f;
	/// <summary>
	/// Multiplier on every animation duration; 1 is normal speed, and 0.1 plays ten times faster.
	/// </summary>
	private float speed = 1f;

	//display values
	private int moves = 2;
	private int selfBestAttempt = 5;
	private int bestAttempt = 3;
	private int stampCount = 3;

	//status values
	private bool closed = true;

	//animation variables
	private float rotationTimer = 0.5f;
	private float waitTimer = 1.0f;

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update(){
		if (cratePreview != null && cratePreview.gameObject.activeInHierarchy)
			cratePreview.transform.Rotate (Vector3.up, Time.deltaTime * 10);

		// A click during the intro sets speed to 0.1; TranslateBar puts it back to 1 when it
		// finishes.
		if (isPlaying)
						if (Input.GetMouseButtonDown (0))
								speed = 0.1f;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake() {
		flash.enabled = false;

		//save reset values;
		completeStampInitialPosition = completedStamp.transform.localPosition;
		deliveryTitleInitialPosition = deliveryTitle.transform.localPosition;
		initialIDbarPosition = levelIDBar.transform.localPosition;
		initialInteractionBarPosition = interactionBar.transform.localPosition;
		completeStampInitialRotation = completedStamp.transform.rotation;
		deliveryTitleInitialRotation = deliveryTitle.transform.rotation;

		// Every stamp starts hidden; InsertStamps turns on only the one for the earned stamp
		// count.
		foreach (Badge stamp in availableStamps)
						stamp.gameObject.SetActive (false);
	}

	/// <summary>
	/// Initates the result window.
	/// </summary>
	/// <param name="stampCount">Stamp count.</param>
	/// <param name="moves">Moves.</param>
	public void Initate(int stampCount, int moves){
		this.stampCount = stampCount;
		this.moves = moves;
		this.isPlaying = true;
		// Resets a speed-up left over from a previous result.
		this.speed = 1;

		Level level = LevelManager.instance.CurrentLevel;
		selfBestAttempt = level.selfBestMoves;
		bestAttempt = level.bestMoves;

		// The crate type may be negative, so its absolute value is used here and in the level
		// text.
		cratePreview.CrateType = Mathf.Abs(level.CrateType);
		cratePreview.SetSkin (SkinManager.instance.selectedSkinBundle);
		cratePreview.transform.localRotation = Quaternion.Euler(14f, 128f, 342f);

		//activate the no ads button
		if(Master.ImplementsInAppPurchases()) {
			SetNoAdsButton(Soomla.Store.StoreInventory.GetItemBalance(MDStore.NO_ADS_LTVG.ItemId) > 0);
		}

		//show this window?
		WindowManager.instance.resultScreen.Display (false, false);
	}

	/// <summary>
	/// Setups the result.
	/// </summary>
	/// <param name="stampCount">Stamp count.</param>
	/// <param name="moves">Moves.</param>
	public void SetupResult(int stampCount, int moves){
		this.stampCount = stampCount;
		this.moves = moves;
	}

	/// <summary>
	/// Handles a tap on this window.
	/// </summary>
	public override void OnTap(TouchData touchData){
		GameObject tapedObject = touchData.LastTouchedObject;
		if (tapedObject != null) {
			//figure out which button was pressed, or tell the level manager to go to the next level
			if (tapedObject == skinButton) {
				// Going to the skin shop closes the result screen first.
				Previewer.instance.GoToStageVertical(Stage.SkinShop, true);
				Stop();
			} else if (tapedObject == noAddsButton) {
				string itemID = MDStore.GetItemIDFromDialog(DialogType.STORE_ADFREE);
				Dialog d = MDStore.NoAdsDialog;
				d.SuccessCallback = DialogSuccess;
				// After a successful purchase, DialogSuccess hides the buy button.
				MDStoreHandler.instance.StartStoreDialog(d, itemID);
			} else if(tapedObject == shareButton) {
				SocialMediaShareHandler.Share();
			} else if(tapedObject == resultScreen) {
				NextLevel();
			}
		}
	}

	/// <summary>
	/// Sets whether the no ads button is displayed or not
	/// </summary>
	public void SetNoAdsButton(bool state) {
		heartIconAndText.SetActive(state);
		noAddsButton.SetActive(!state);
		NoAdsText.gameObject.SetActive(!state);
	}

	public void DialogSuccess() {
		// After a purchase the heart shows and the buy button hides.
		SetNoAdsButton(true);
	}

	/// <summary>
	/// Closes this window
	/// </summary>
	public void CloseResult() {
		WindowManager.instance.resultScreen.Stop();
	}

	/// <summary>
	/// Raises the routine start event.
	/// </summary>
	public override void OnRoutineStart(){
		// The typewriter adds to these texts, so they must start empty or the old text would
		// remain.
		yourAttemptText.text = string.Empty;
		continueText.text = string.Empty;
		tapHereToText.text = string.Empty;
		completedStamp.gameObject.SetActive (false);
		completedStamp = availableStamps [stampCount - 1];
		// The stamp starts at startScale so PlaceStamp can shrink it to endScale.
		completedStamp.transform.localScale = Vector3.one * startScale;
		completedStamp.transform.rotation = completeStampInitialRotation;
		completedStamp.transform.localPosition = completeStampInitialPosition;
		deliveryTitle.gameObject.SetActive (false);
		deliveryTitle.transform.rotation = deliveryTitleInitialRotation;
		deliveryTitle.transform.localPosition = deliveryTitleInitialPosition;
		levelIDBar.transform.localPosition = initialIDbarPosition;
		interactionBar.transform.localPosition = initialInteractionBarPosition;

		closed = false;
	}

	/// <summary>
	/// Raises the routine done event.
	/// </summary>
	public override void OnRoutineDone(){
		//start typing the start of the message
		CoroutineQueue queue = new CoroutineQueue (TypeWriterEffect (yourAttemptText, defaultTextTimer, randomTextTimer, moves.ToString ()), InsertStamps ());
		queue.Start ();
	}

	/// <summary>
	/// Raises the routine stopped event.
	/// </summary>
	public override void OnRoutineStopped(){
		//set variables
		interactable = false;
		closed = true;

		//disable completed badge
		completedStamp.gameObject.SetActive (false);

		//clean up the stamps that are set up, and placed on this menu
		foreach(Badge element in availableStamps) {
			element.CleanUp();
		}

		//disable this gameobject
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Inserts the stamps.
	/// </summary>
	/// <returns>The stamps.</returns>
	private IEnumerator InsertStamps() {
		//place stamp
		completedStamp = availableStamps [stampCount - 1];
		completedStamp.gameObject.SetActive (true);
		yield return StartCoroutine (PlaceStamp (completedStamp.transform));

		//add camera shake
		AudioManager.Play (AudioType.Stamp);
		CameraShake.instance.Shake (0.1f, 0.5f);

		string title = string.Empty;
		// Any count other than 1 to 3 gives only "\n Delivery" with no grade word.
		if (stampCount == 1) title = "Accepted";
		else if(stampCount == 2) title = "Superior";
		else if(stampCount == 3) title = "Pristine";
		title += "\n Delivery";

		deliveryTitle.text = title;
		deliveryTitle.gameObject.SetActive (true);
		deliveryTitle.transform.localPosition = deliveryTitleInitialPosition;
		yield return StartCoroutine (PlaceStamp (deliveryTitle.transform));

		//add camera shake
		AudioManager.Play (AudioType.Stamp);
		CameraShake.instance.Shake (0.1f, 0.5f);

		completedStamp.DisplayStars ();

		//show level ID
		ShowLevelID ();

		//appear the bar
		StartCoroutine (TranslateBar (interactionBar.transform, initialInteractionBarPosition, false));

		//start typing
		CoroutineQueue queue = new CoroutineQueue (TypeWriterEffect (tapHereToText, 0.05f, 0.025f, "Tap here to"), TypeWriterEffect (continueText, 0.05f, 0.025f, "Continue"), ShakeContinueText());
		queue.Start ();
	}
	
	/// <summary>
	/// Places the stamp.
	/// </summary>
	/// <returns>The stamp.</returns>
	/// <param name="stamp">Stamp.</param>
	public IEnumerator PlaceStamp(Transform stamp) {
		//set position
		Vector3 pos = stamp.transform.localPosition;
		// Adds up to 5 units of random offset; the caller sets the base position again first, so
		// the offsets do not add up across shows.
		stamp.transform.localPosition = new Vector3 (pos.x + Random.Range (-randomPos, randomPos), pos.y + Random.Range (-randomPos, randomPos), 0);

		//insert stamp and set rotation randomly
		stamp.gameObject.SetActive (true);
		// Rotates relative to the current rotation; OnRoutineStart restores the starting rotation
		// for each show.
		stamp.transform.Rotate (0, 0, Random.Range (-randomRotation, randomRotation), Space.Self);

		//scale the stamp from big one to small scale
		float t = 0.00001f;
		// With speed 0.1 the stamp takes 0.03s instead of 0.3s.
		float time = firstStampDuration * speed;
		while(t < time) {
			stamp.transform.localScale = Vector3.one * Mathf.Lerp(startScale, endScale, Master.SmoothStep(t/time));
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
		}
		stamp.transform.localScale = Vector3.one * endScale;

		// The screen becomes tappable once the first stamp lands, before the rest of the sequence
		// ends.
		interactable = true;
	}

	/// <summary>
	/// Shows the level ID.
	/// </summary>
	public void ShowLevelID() {
		Level level = LevelManager.instance.CurrentLevel;
		// Custom levels show their shared ID and the numeric crate type; built-in levels show the
		// 1-based sublevel and crate size name.
		if(level.GetType() == typeof(CustomLevel)) {
			levelID.text = "ID: " + level.Id + ", Crate: " + Mathf.Abs(level.CrateType);
		} else {
			levelID.text = "Level: " + (LevelManager.instance.sublevel + 1) + ", " + GetCrateName(Mathf.Abs(level.CrateType));
		}
		
		StartCoroutine (TranslateBar (levelIDBar.transform, initialIDbarPosition, true));
	}

	/// <summary>
	/// Animates the bar.
	/// </summary>
	/// <returns>The bar.</returns>
	public IEnumerator TranslateBar(Transform bar, Vector3 intialPosition, bool isUp) {
		//animate bar
		float t = 0.00001f;
		// Multiplying by -offSet flips the direction, so isUp true moves the bar up 60 units and
		// false moves it down.
		Vector3 endPosition = intialPosition + (isUp ? Vector3.down : Vector3.up)*-offSet;
		while(t < IDappearTime * speed){
			bar.transform.localPosition = Vector3.Lerp(intialPosition, endPosition,  Master.SmoothStep(t/(IDappearTime * speed)));
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
		}
		bar.transform.localPosition = endPosition;
		// Both bars run at once and each resets speed and isPlaying, so the first to finish ends
		// the speed-up for the other.
		speed = 1;
		isPlaying = false;
	}

	/// <summary>
	/// Gets the name of the crateSsize
	/// </summary>
	/// <returns>The crate name.</returns>
	/// <param name="crateType">The crate type.</param>
	public string GetCrateName(int crateType) {
		switch (crateType) {
				case 1: return "Small";
				case 2: return "Medium";
				case 3: return "Large";
				default: return "Unknown";
		}
	}
	

	/// <summary>
	/// Plays the flash.
	/// </summary>
	/// <returns>The flash.</returns>
	public IEnumerator PlayFlash(){
		flash.enabled = true;

		//variables
		float t = 0.00001f;
		float flashInDuration = 0.2f;
		float flashOutDuration = 0.4f;
		Color flashStartColor = flash.color;
		Color flashEndColor = Color.white;

		//fade in
		while(t < flashInDuration){
			flash.color = Color.Lerp(flashStartColor, flashEndColor, Master.SmoothStep(t/flashInDuration));
			t+=Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		flash.color = flashEndColor;
		t = 0.00001f;

		//fade out
		while(t < flashOutDuration){
			flash.color = Color.Lerp(flashEndColor, flashStartColor, Master.SmoothStep(t/flashOutDuration));
			t+=Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		flash.enabled = false;
		flash.color = flashStartColor;
	}

	/// <summary>
	/// Types the writer effect.
	/// </summary>
	/// <returns>The writer effect.</returns>
	/// <param name="textField">Text field.</param>
	/// <param name="timer">Timer.</param>
	/// <param name="randomTimer">Random timer.</param>
	/// <param name="text">Text.</param>
	private IEnumerator TypeWriterEffect(Text textField, float timer, float randomTimer, string text){
		//write the text
		for(int i = 0; i < text.Length; i++) {
			textField.text += text[i];
			AudioManager.Play (AudioType.TypeWriterClick);
			// A delay of 0.1 ± 0.05 gives 0.05 to 0.15s per character, scaled by speed.
			yield return new WaitForSeconds((timer-Random.Range(-randomTimer, randomTimer))*speed);
		}
		AudioManager.Play (AudioType.TypeWriterReturn);
	}

	/*
	 * 
	 * Animations
	 * 
	 */

	public IEnumerator ShakeContinueText(){
		// Loops until the window is disabled, shaking the "Continue" line every rotationTimer +
		// waitTimer = 1.5s.
		while (gameObject.activeSelf) {
			TransformEffect.RotationalShake3D (continueText.transform.parent, continueText.transform.forward, 5, rotationTimer);
			yield return new WaitForSeconds(rotationTimer + waitTimer);
		}
	}

	/// <summary>
	/// Loads the next level
	/// </summary>
	public void NextLevel(){
		// A tap before the first stamp lands does nothing.
		if(interactable) {
			LevelManager.instance.WonLevel();
		}
	}
}
