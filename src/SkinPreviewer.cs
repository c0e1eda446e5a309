/*
 * Runs the skin shop stage. It builds one preview crate per bundle in a row, plus a three-crate
 * showcase platform that spins and takes turns animating the shown bundle. Tapping a row crate,
 * through SkinClick, shows its bundle on the platform. The buy and select buttons call the skin
 * manager, and SetBuyAndOwnedText keeps buttons and labels matched to ownership. Entering the
 * stage calls Open, which subscribes to taps and balance changes; leaving unsubscribes.
 */
using UnityEngine;
using System.Collections;
using Soomla.Store;
using IXVELIX.Touching;
using UnityEngine.UI;

public class SkinPreviewer : Singleton<SkinPreviewer>, IStage
{
    [SerializeField]
    private float distanceBetweenCrates;
    [SerializeField]
    private BaseCharacter[] skinPreviews;
	[SerializeField]
	private BaseCharacter[] skinPlatformPreview;
	private GameObject previewPlatform;

    [SerializeField]
    private GameObject[] cratePrefabs;

	[SerializeField]
	private GameObject buyButton;

	[SerializeField]
	private GameObject selectButton;

	[SerializeField]
	private Text skinName;

    [SerializeField]
    private Text requirementDescription;

    [SerializeField]
    private Text priceTag;

    [SerializeField]
    private Text ownedText;
	private ButtonEffect3D textEffect;

	public SkinBundle selectedPlatformPreview;

    [SerializeField]
    private SkinManager.SkinRequirement currentRequirement;

    /// <summary>
    /// Local position of the first row crate; each next crate sits distanceBetweenCrates further
    /// along -X.
    /// </summary>
    private Vector3 startPosition = new Vector3(3.32f, 0f, -5.3f);
	private Vector3 platformPreviewOffset = new Vector3(-1.8f, 0, 0.8f);

	[SerializeField]
	private float rotationSpeed = 0.5f;

	[SerializeField]
	private float platformDistanceDifference = 1.5f;
	private bool rotateHorizontal = true;

	private int crateJump = 0;

	public void Awake ()
	{
		textEffect = new ButtonEffect3D(ownedText.transform);
	}

	public void Open ()
    {
		StoreEvents.OnGoodBalanceChanged += OnRestore;
		TouchHandler.instance.Subscribe (TouchPatterns.Tap, OnTap);

		// Each opening resets the platform to the selected bundle, so a bundle browsed earlier is
		// not still shown.
		SetPlatformSkin(SkinManager.instance.selectedSkinBundle);

		MenuManager.instance.ShowSign (MenuManager.SignType.Menu);

        // The routine ends once the object is inactive, so each Open starts a fresh one.
        StartCoroutine(JumpRoutine());
    }

    public void SetupSkinPreviewer ()
    {
        SkinBundle[] skinBundles = SkinManager.instance.skinBundles;

        this.skinPreviews = new BaseCharacter[skinBundles.Length];

        for (int i = 0; i < skinBundles.Length; i++)
        {
            // Row crates use cratePrefabs[3] and the platform uses indexes 0 to 2, so the array
            // needs at least four prefabs.
            GameObject crate = Instantiate(cratePrefabs[3]);
            crate.transform.SetParent(transform);
			// For example, with distanceBetweenCrates 2, crate 2 sits 4 units left of
			// startPosition.
			crate.transform.localPosition = startPosition + -Vector3.right * distanceBetweenCrates * i;
            this.skinPreviews[i] = crate.GetComponent<BaseCharacter>();
            skinPreviews[i].SetSkin(skinBundles[i]);
            crate.SetActive(true);
        }
		CreateShowcasePlatform ();
		gameObject.SetActive(false);
    }

	public void CreateShowcasePlatform ()
	{
		previewPlatform = new GameObject ("PreviewPlatform");

		previewPlatform.transform.SetParent(transform);
		previewPlatform.transform.localPosition = Vector3.zero;

		skinPlatformPreview = new BaseCharacter[3];

		GameObject go1 = Instantiate(cratePrefabs[0]);
		go1.SetActive(true);
		GameObject go2 = Instantiate(cratePrefabs[1]);
		go2.SetActive(true);
		GameObject go3 = Instantiate(cratePrefabs[2]);
		go3.SetActive(true);


		skinPlatformPreview[0] = go1.GetComponent<BaseCharacter>();
		skinPlatformPreview[1] = go2.GetComponent<BaseCharacter>();
		skinPlatformPreview[2] = go3.GetComponent<BaseCharacter>();

		for (int i = 0; i < skinPlatformPreview.Length; i++) 
		{
			// Gives platform crate i a collider i + 1 units tall (1, 2, 3) so OnTap can detect
			// taps on it.
			skinPlatformPreview[i].gameObject.AddComponent<BoxCollider>().size  = new Vector3(1, i + 1, 1);
			skinPlatformPreview[i].characterType = BaseCharacter.CharacterType.Preview;
		}

		SetPlatformPosition ();
		SetPlatformSkin (SkinManager.instance.selectedSkinBundle);
	}

	public void SetPlatformSkin (SkinBundle platformSkinBundle)
	{
		selectedPlatformPreview = platformSkinBundle;

		for (int i = 0; i < skinPlatformPreview.Length; i++) 
		{
			skinPlatformPreview[i].SetSkin(platformSkinBundle);
			skinPlatformPreview[i].audioModifier = 1;
		}

        // A requirement type missing from the table nulls currentRequirement and leaves the
        // previous description text.
        if (SkinManager.instance.requirementFuncDic.TryGetValue(selectedPlatformPreview.skinRequirementType, out currentRequirement))
        {
            requirementDescription.text = currentRequirement.description;
        }
        else
        {
            currentRequirement = null;
        }

		skinName.text = selectedPlatformPreview.skinName;
		SetBuyAndOwnedText ();
	}

	/// <summary>
	/// Spins each platform crate around the up axis, or the right axis after a tap toggles it, by
	/// Time.deltaTime * rotationSpeed each frame.
	/// </summary>
	public void Update ()
	{
		if (gameObject.activeInHierarchy)
		{
			for (int i = 0; i < skinPlatformPreview.Length; i++) 
			{
				Vector3 axis = Vector3.up;

				if (!rotateHorizontal)
					axis = Vector3.right;

				skinPlatformPreview[i].transform.RotateAround (axis, Time.deltaTime * rotationSpeed);
			}
		}
	}

	public void ChangeRotation ()
	{
		rotateHorizontal = !rotateHorizontal;
		SetPlatformPosition ();
	}

    IEnumerator JumpRoutine ()
    {
		for (int i = 0; i < skinPlatformPreview.Length; i++) 
		{
			skinPlatformPreview[i].Initialize();
		}

        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(1f);

			// Every second the next platform crate plays its skin animation; after the third, two
			// more seconds pass, so a cycle takes 1, 1, then 1 + 2 seconds.
			BaseCharacter character = skinPlatformPreview[crateJump];
			// Skin.AnimationList must hold an entry for the skin's skinAnim, or the indexer
			// throws.
			StartCoroutine(Skin.AnimationList[character.currentSkin.skinAnim].Invoke(character));
            crateJump += 1;

			if (crateJump >= 3)
            {
                crateJump = 0;
                yield return new WaitForSeconds(2f);
            }
        }
    }

    public void OnSkinClick (BaseCharacter baseCharacter)
    {
        // Logs the click and shows the tapped crate's bundle on the platform whether or not it is
        // owned.
        SkinBundle skinBundle = baseCharacter.currentSkinBundle;
        DataLog.instance.LogData("SkinClick:" + skinBundle.GetID(), 1);
		bool skinAcquired = skinBundle.IsSkinAcquired();

        SetPlatformSkin(skinBundle);
    }

	public void SetPlatformPosition ()
	{
		for (int i = 0; i < skinPlatformPreview.Length; i++) 
		{
			skinPlatformPreview[i].transform.SetParent(previewPlatform.transform);
			skinPlatformPreview[i].transform.rotation = Quaternion.identity;
			skinPlatformPreview[i].transform.localScale = Vector3.one;
			// With spacing 1.5 the crates sit at X 1.5, 0 and -1.5 and Y 0, 0.5 and 1, before
			// platformPreviewOffset is added.
			skinPlatformPreview[i].transform.localPosition = (platformDistanceDifference + i * -platformDistanceDifference) * Vector3.right + i * Vector3.up * 0.5f + platformPreviewOffset;
		}
	}

	public void SetBuyAndOwnedText ()
	{
		// Owned bundles hide buy and price and show select unless already selected. Unowned ones
		// show buy and price or, when the store gives no price text, hide buy and show the
		// connection message.
		bool skinAcquired = selectedPlatformPreview.IsSkinAcquired();

		buyButton.SetActive (!skinAcquired);
		priceTag.gameObject.SetActive (!skinAcquired);

		if (skinAcquired)
		{
			bool skinSelected = SkinManager.instance.selectedSkinBundle == selectedPlatformPreview;
			selectButton.SetActive (!skinSelected);
			if(skinSelected)
			{
				ownedText.text = "<color=#008080ff> Skin Selected </color>";
			}
			else
				ownedText.text = string.Empty;
		}
		else
		{
			selectButton.SetActive (false);
			ownedText.text = string.Empty;
		}

		if (!skinAcquired)
		{
            priceTag.text = MDStore.GetPriceText(selectedPlatformPreview.GetID());
			if (string.IsNullOrEmpty (priceTag.text)) 
			{
				buyButton.SetActive (false);
				priceTag.gameObject.SetActive (true);
				ownedText.text = "<color=#ff0000> No connection </color>";
			} 
			else 
				ownedText.text = string.Empty;
		}
	}

	public void BuyButtonClick ()
	{
		DataLog.instance.LogData("SkinBuy:" + selectedPlatformPreview.GetID(), 1);
		// Buttons refresh at once; the outcome arrives later through SkinPurchaseSuccess or
		// OnRestore.
		SkinManager.instance.PurchaseSkin(selectedPlatformPreview);
		SetBuyAndOwnedText();
	}

	public void SelectButtonClick ()
	{
        AudioManager.Play(AudioType.Succese, null, 1f, 1f);
		textEffect.Play (false);
		SkinManager.instance.SetGlobalSkin(selectedPlatformPreview);

		DataLog.instance.LogData("SkinSelect:" + selectedPlatformPreview.GetID(), 1);
		SetBuyAndOwnedText();
	}

    public void OnRestore(VirtualGood good, int balance, int amountAdded)
    {
        SetBuyAndOwnedText();
    }

	public void OnTap (TouchData touchData)
	{
		// A tap on a platform crate toggles the spin axis; buy and select act on the bundle shown
		// on the platform.
		if (!Master.IsLocked()) {
            for (int i = 0; i < skinPlatformPreview.Length; i++) 
			{
				if (skinPlatformPreview[i].gameObject == touchData.LastTouchedObject)
					ChangeRotation ();
			}
			if (touchData.LastTouchedObject == buyButton)
				BuyButtonClick ();
			if (touchData.LastTouchedObject == selectButton)
				SelectButtonClick ();
		}
	}

	public Stage GetStage ()
	{
		return Stage.SkinShop;
	}

	public void PreTransition (Stage fromStage, Stage toStage, bool construct)
	{
	}

	public void StartTransition (Stage fromStage, Stage toStage, bool construct)
	{
	}

	public void MidTransition (Stage fromStage, Stage toStage, bool construct)
	{
		// Open subscribes and leaving unsubscribes, so the two must stay paired or handlers pile
		// up.
		if (construct) 
		{
			Open ();
		} 
		else 
		{
            TouchHandler.instance.UnSubscribe (TouchPatterns.Tap, OnTap);
            StoreEvents.OnGoodBalanceChanged -= OnRestore;
		}
	}

	public void EndTransition (Stage fromStage, Stage toStage, bool construct)
	{
		if (!construct)
			GetStageTransform ().gameObject.SetActive (false);
	}


	public Transform GetStageTransform ()
	{
		return transform;
	}
}
