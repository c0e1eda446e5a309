/*
 * Loads the skin bundles, keeps the globally selected one and runs the purchase flow for locked
 * bundles. LoadSkins must run first: it loads, sorts and clones the bundles and fills the
 * requirement table that IsSkinAcquired consults. SetupSkinManager then restores the saved choice,
 * falling back to the first bundle, and builds the previewer crates. A pending purchase is tracked
 * by its store ID in _purchaseSkinID.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using IXVELIX.Touching;
using SimpleJSON;

public class SkinManager : Singleton<SkinManager>
{
    public SkinBundle selectedSkinBundle;
    public SkinBundle[] skinBundles;

	private string skinPath = "Skins";
	private string playerPrefsDefaultSkin = "SelectedSkin";

	/// <summary>
	/// Store ID of the purchase in progress; empty means none, and PurchaseSkin opens a dialog only
	/// while it is empty.
	/// </summary>
	private string _purchaseSkinID = string.Empty;

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so SetupRequirementList must run only once per
	/// manager.
	/// </summary>
	public Dictionary<RequirementType, SkinRequirement> requirementFuncDic = new Dictionary<RequirementType, SkinRequirement>();
	public enum RequirementType {None, GetLikes, CompleteAllLevels, UploadALevel, CompleteCustomLevel};
	public class SkinRequirement 
	{
		public System.Func<bool> requirementFuncRef;
		public string description = "No description have been given";
	}

	private int likeCount = 50;

    public void LoadSkins ()
    {
		skinBundles = Resources.LoadAll<SkinBundle>(skinPath);
        // Sorting uses SkinBundle.CompareTo, so index 0 holds the lowest skinOrder, which is the
        // bundle FallbackToNormalSkin picks.
        System.Array.Sort(skinBundles);
		for (int i = 0; i < skinBundles.Length; i++)
			skinBundles[i] = Instantiate(skinBundles[i]);
        if (skinBundles.Length == 0)
            Debug.LogError("No skins were loaded. A minimum of one skin should be loaded");
		else
			SetupRequirementList();	
    }

    public void SetupSkinManager ()
    {
        // The skin must be selected first, because SetupSkinPreviewer ends by showing
        // selectedSkinBundle on its platform.
        SelectDefaultSkin();
		SkinPreviewer.instance.SetupSkinPreviewer ();
    }

    private void SelectDefaultSkin ()
    {
        // The saved string is the ID written by SetGlobalSkin; a missing, unknown or not acquired
        // ID all end in FallbackToNormalSkin.
        string defaultSkin = PlayerPrefs.GetString(playerPrefsDefaultSkin, string.Empty);
        if (!string.IsNullOrEmpty(defaultSkin))
        {
            SkinBundle skin = GetSkinBundle(defaultSkin);
            if (skin != null)
            {
                if (skin.IsSkinAcquired())
                    SetGlobalSkin(skin);
                else 
                    FallbackToNormalSkin();
            }
            else
            {
                Debug.LogWarning("Skin " + defaultSkin + " not found");
                FallbackToNormalSkin();
            }
        }
        else
		{
			Debug.LogWarning("No selected skin");
            FallbackToNormalSkin();
		}
    }

    public void SetGlobalSkin (SkinBundle skinBundle)
    {
        selectedSkinBundle = skinBundle;
        // Stores the store ID rather than the name, so GetSkinBundle can find the bundle on the
        // next start.
        PlayerPrefs.SetString(playerPrefsDefaultSkin, skinBundle.GetID());
    }

    public void PurchaseSkin (SkinBundle skinBundle)
    {	
        // A call while a purchase is pending, or for an owned bundle, only clears the pending ID
        // and opens no dialog.
        if (_purchaseSkinID == string.Empty && !skinBundle.IsSkinAcquired())
        {
			Debug.Log ("Purchase Skin");
            _purchaseSkinID = skinBundle.GetID();
            // The dialog stays open after its button is pressed and can update; its callbacks
            // finish or abandon the pending purchase.
            Dialog dialog = new Dialog(DialogType.STORE_SKIN)
            {
                Message = "Would you like to purchase the " + skinBundle.skinName + " for " + MDStore.GetPriceText(skinBundle.GetID()) + "?",
                DisplayButton = true,
                ButtonText = "Buy/Reclaim",
                DisplayLoader = false,
                ButtonClosesDialog = false,
                Updatable = true,
                ClosingCallback = DialogCancelled,
                SuccessCallback = SkinPurchaseSuccess
            };
            MDStoreHandler.instance.StartStoreDialog(dialog, skinBundle.GetID());
        }
        else
        {
			_purchaseSkinID = string.Empty;
        }
    }

    private void DialogCancelled ()
    {
        _purchaseSkinID = string.Empty;
    }

    /// <summary>
    /// Finds the bundle with the pending ID. Once the store reports it owned, selects it and
    /// refreshes the shop buttons if the shop shows that same bundle. The pending ID is cleared
    /// either way.
    /// </summary>
    private void SkinPurchaseSuccess ()
    {
        SkinBundle purchasedSkin = null;
		for (int i = 0; i < skinBundles.Length; i++) 
		{
			if (skinBundles[i].GetID() == _purchaseSkinID)
			{
				purchasedSkin = skinBundles[i];
				if (purchasedSkin.IsSkinAcquired()) 
				{
					SetGlobalSkin(purchasedSkin);
					if (Master.Stage == Stage.SkinShop && purchasedSkin == SkinPreviewer.instance.selectedPlatformPreview) 
					{
						SkinPreviewer.instance.SetBuyAndOwnedText();
					}
				} 
			}
		}
        _purchaseSkinID = string.Empty;
    }

    private void FallbackToNormalSkin ()
    {
        if (skinBundles.Length > 0)
        {
            selectedSkinBundle = skinBundles[0];
            Debug.LogWarning("Default skin did not exist. Falling back to normal skin (Index: 0)");
        }
        else
        {
            Debug.LogError("No skin selected");
        }
    }

    /// <summary>
    /// Linear search by GetID; null means no match, which SelectDefaultSkin treats as not found.
    /// </summary>
    private SkinBundle GetSkinBundle (string skinID)
    {
        for(int i = 0; i < skinBundles.Length; i++)
        {
            if (skinBundles[i].GetID() == skinID)
                return skinBundles[i];
        }
        return null;
    }

	public void SetupRequirementList ()
	{
		requirementFuncDic.Add (RequirementType.None, new SkinRequirement()
			{
				requirementFuncRef = NoRequirement,
                description = "Unlock this skin, by being awesome!"
			}
		);		
		requirementFuncDic.Add (RequirementType.CompleteAllLevels, new SkinRequirement()
            {
                requirementFuncRef = CompleteAllLevelsCheck,
                description = "Complete all levels in Small, Medium and Large with either Superior or Pristine"
            }
		);
		requirementFuncDic.Add (RequirementType.UploadALevel, new SkinRequirement()
            {
                requirementFuncRef = CheckForSelfMadeLevel,
                description = "Create your own level and upload it"
            }
		);
        requirementFuncDic.Add(RequirementType.CompleteCustomLevel, new SkinRequirement()
			{
				requirementFuncRef = CheckForCompletedCustom,
				description = "Complete 5 different custom levels"
			}
		);
		requirementFuncDic.Add (RequirementType.GetLikes, new SkinRequirement()
            {
                requirementFuncRef = GetLikes,
                description = "Receive more than " + (likeCount.ToString()) + "(Hearts) likes on a level you have uploaded"
            }
		);
	}

	/// <summary>
	/// Always false, so a None bundle is owned only through store balance, persistence or a build
	/// without in-app purchases.
	/// </summary>
	public bool NoRequirement ()
	{
		return false;
	}

	public bool CompleteAllLevelsCheck ()
	{		
		// Every list in standardLevels must pass; an empty level table returns true.
		for (int i = 0; i < LevelManager.instance.standardLevels.Length; i++)
		{
			// A level blocks the unlock when it is not completed or has at most one stamp (Accepted).
			if(LevelManager.instance.standardLevels[i].Exists(lvl => !lvl.isCompleted || lvl.stampsReceived <= 1))
				return false;
		}
		return true;
	}
		
	public bool CheckForSelfMadeLevel ()
	{
		if (LevelManager.instance.customLevels.Exists(lvl => lvl.selfMade) ||
		    LevelManager.instance.downloadedAndUnsavedLevels.Exists(lvl => lvl.selfMade))
			return true;
		
		return false;
	}

	public bool CheckForCompletedCustom ()
	{
		// A level is in one of the two lists, so the completions of both add up.
		if (LevelManager.instance.customLevels.FindAll(lvl => lvl.isCompleted && !lvl.selfMade).Count +
		    LevelManager.instance.downloadedAndUnsavedLevels.FindAll(lvl => lvl.isCompleted && !lvl.selfMade).Count >= 5)
			return true;
		
		return false;
	}
		
	/// <summary>
	/// Gathers self-made levels from both lists and passes when any has at least likeCount likes;
	/// for example, 50 likes meets the default threshold of 50.
	/// </summary>
	public bool GetLikes ()
	{
		List<CustomLevel> selfLevels = LevelManager.instance.customLevels.FindAll(lvl => lvl.selfMade);
		selfLevels.AddRange(LevelManager.instance.downloadedAndUnsavedLevels.FindAll(lvl => lvl.selfMade));
		
		for (int i = 0; i < selfLevels.Count; i++)
		{
			if (selfLevels[i].likes >= likeCount)
				return true;
		}
		return false;
	}
}
