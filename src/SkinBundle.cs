/*
 * Describes a set of skins that can be bought or earned, and decides whether the player owns it. A
 * bundle counts as owned when it is persistent or the build has no in-app purchases. Otherwise it
 * is owned when its requirement from the skin manager's table is met, which also grants the store
 * item, or when it has a store balance. Bundles sort by skinOrder through IComparable.
 */
using UnityEngine;
using System;
using Soomla.Store;

public class SkinBundle : MonoBehaviour, IComparable
{
	#pragma warning disable 618

	public Skin[] skins;
    public string skinName = "Unnamed Skins";
    public string skinID = "Undefined ID";
    public SkinManager.RequirementType skinRequirementType;

    public int skinOrder;
    public bool persistentSkin;

    [SerializeField]
    private string priceString = "1.99 USD";
    [SerializeField]
    private float price = 1.99f;
    //Remeber to add the stuff you test with
    public string testID = "android.test.purchased";
    public bool allowUniqueSoundOnTilt;

	public bool debugSkinPurchase;

    /// <summary>
    /// Persistent bundles return null; others become a lifetime good bought through the market at
    /// price, keyed by GetID.
    /// </summary>
    public VirtualGood GetVirtualItem ()
    {
        if (persistentSkin)
            return null;

        return new LifetimeVG(skinName, string.Empty, GetID(), new PurchaseWithMarket(GetID(), (double)price));
    }

    public string GetID ()
    {
        // With debugSkinPurchase on Android, testID replaces skinID for every store lookup,
        // purchase, saved selection and bundle search.
        if (debugSkinPurchase && Application.platform == RuntimePlatform.Android)
            return testID;
        return skinID;
    }

    public int CompareTo (object obj)
    {
        if (obj is SkinBundle)
            return skinOrder.CompareTo(((SkinBundle)obj).skinOrder);

        throw new ArgumentException("Object is not a SkinBundle");
    }

    public bool IsSkinAcquired ()
    {
        if(persistentSkin || !Master.ImplementsInAppPurchases())
            return true;

        bool completeRequirement = HaveCompletedRequirement();

        // A met requirement writes the item into the store inventory when the balance is below 1,
        // so later balance checks also see it.
        if(completeRequirement)
        {
            if(StoreInventory.GetItemBalance(GetID()) < 1)
                GiveSkin();

            return true;
        }

        if (StoreInventory.GetItemBalance(GetID()) > 0)
            return true;

        return false;
    }

    public void GiveSkin ()
    {
        StoreInventory.GiveItem(GetID(), 1);
    }

    public bool HaveCompletedRequirement ()
    {	
        SkinManager.SkinRequirement skinRequirement  = null;
        if (SkinManager.instance.requirementFuncDic.TryGetValue(this.skinRequirementType, out skinRequirement))
        {
            if (skinRequirement.requirementFuncRef != null)
            {
                return skinRequirement.requirementFuncRef();
            }
        }

        return false;
    }

}
