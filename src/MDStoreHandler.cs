/*
 * Runs the buy-or-restore flow behind a store dialog. StartStoreDialog claims the handler for one
 * item and dialog, then either takes a unit already owned or shows a copy of the dialog whose
 * button calls BuyReclaim. BuyReclaim refreshes the inventory, shows a waiting dialog and starts a
 * 20 second timeout. StoreEventHandler then drives the end of the flow through
 * PurchaseHistoryUpdated and FinishOrCancelPurchase. _itemID, _dialog and the two flags are shared
 * by these paths and reset by ClearDialog and FinishOrCancelPurchase.
 */
using System.Collections;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public class MDStoreHandler : Singleton<MDStoreHandler> {

    private Dialog _dialog;
    private bool _purchaseActive = false;
    private bool _alreadyRunningPurchase = false;

    private string _itemID = string.Empty;

    /// <summary>
    /// UpdatePurchase waits this many seconds for a restored balance before buying, while
    /// CheckForTimeout gives the whole purchase the second value.
    /// </summary>
    private readonly float _storeWaitSeconds = 5;
    private readonly float _storeTimeoutSeconds = 20;

    /// <summary>
    /// Starts a store dialog with proper item id and Dialog
    /// </summary>
    public void StartStoreDialog(Dialog dialog, string itemID)
    {
        Debug.Log("Trying to Start a Store Dialog: Is _dialog null: " + (dialog == null) + " itemID: " + _itemID );
        // A new dialog is ignored while another item is pending; ClearDialog frees the handler.
        if (_itemID == string.Empty && (_dialog == null))
        {
            _itemID = itemID;
            _dialog = dialog;
            // Callbacks are set on the copy only, so _dialog keeps the caller's own
            // ClosingCallback and SuccessCallback for DialogCancelled and FinishOrCancelPurchase.
            dialog = dialog.CopyDialog();

            if (StoreInventory.GetItemBalance(_itemID) > 0)
            {
                StoreInventory.TakeItem(_itemID, 1);
            }
            else
            {
                dialog.Updatable = true;
                dialog.ButtonCallback = BuyReclaim;
                dialog.ClosingCallback = DialogCancelled;
                WindowManager.instance.dialogScreen.StartDialog(dialog);
            }
        }
    }


    private void DialogCancelled()
    {
        if (_dialog.ClosingCallback != null)
        {
            _dialog.ClosingCallback();
        }
        ClearDialog();
    }

    /// <summary>
    /// Clears the dialog
    /// </summary>
    public void ClearDialog()
    {
        _itemID = string.Empty;
        _dialog = null;
    }

    ///<summary>
    ///Refreshes local purchase memory
    ///</summary>
	public void RefreshInventory()
    {
        SoomlaStore.RefreshInventory();
    }

    /// <summary>
    /// Buys or restores purchases
    /// </summary>
    private void BuyReclaim()
    {
        RefreshInventory();
        _purchaseActive = true;

        // A balance still below 1 means nothing is owned yet, so the flow waits for store events;
        // otherwise the handler is simply freed.
        if (StoreInventory.GetItemBalance(_itemID) < 1)
        {
            Dialog authenticateDialog = new Dialog(_dialog.DialogType);
            authenticateDialog.Message = "Authenticating credentials, please wait...";
            authenticateDialog.CanCancel = false;
            authenticateDialog.ButtonClosesDialog = false;
            authenticateDialog.Updatable = true;
            authenticateDialog.UpdatePreviesDialog = true;
            WindowManager.instance.dialogScreen.StartDialog(authenticateDialog);

            StartCoroutine(CheckForTimeout());
        }
        else
        {
            ClearDialog();
        }
    }


    private IEnumerator CheckForTimeout()
    {
        float time = Time.time + _storeTimeoutSeconds;
        // Polls every 0.1 s. Started at Time.time 3, it stops at 23, or as soon as
        // FinishOrCancelPurchase clears _purchaseActive.
        while (_purchaseActive && time > Time.time)
        {
            yield return new WaitForSeconds(0.1f); ;
        }
        if (_purchaseActive)
        {
            
            Dialog failedDialog = new Dialog(_dialog.DialogType);
            failedDialog.Message = "Authentication timed out, please check your internet connection or try again later";
            failedDialog.CanCancel = true;
            failedDialog.DisplayLoader = false;
            failedDialog.DisplayButton = false;
            failedDialog.UpdatePreviesDialog = true;
            // Closing the timeout dialog frees the handler for a new item.
            failedDialog.ClosingCallback = ClearDialog;
            

            WindowManager.instance.dialogScreen.StartDialog(failedDialog);
        }
    }

    public void PurchaseHistoryUpdated()
    {
        // _alreadyRunningPurchase keeps repeated restore events from starting a second
        // UpdatePurchase; FinishOrCancelPurchase resets it.
        if(_purchaseActive && !_alreadyRunningPurchase)
        {
            _alreadyRunningPurchase = true;
            StartCoroutine(UpdatePurchase());
        }
    }

    public void FinishOrCancelPurchase()
    {
        if (_purchaseActive)
        {
            // Success is judged from the balance, so a cancel or error still reports success if
            // the item is owned.
            if (StoreInventory.GetItemBalance(_itemID) > 0)
            {
                _dialog.SuccessCallback();
            }

            WindowManager.instance.dialogScreen.Stop();
            DialogCancelled();
            _purchaseActive = false;
            _alreadyRunningPurchase = false;
        }
    }

    private IEnumerator UpdatePurchase()
    {
        Debug.Log("Update Purchase");
        float iniTime = Time.time;
        // Gives the restored balance up to 5 seconds to reach 1. If it does not, the item is
        // bought through the store instead.
        while (StoreInventory.GetItemBalance(_itemID) < 1 && Time.time - iniTime < _storeWaitSeconds)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (StoreInventory.GetItemBalance(_itemID) < 1)
        {
            Debug.Log("Item Purchased");
            StoreInventory.BuyItem(_itemID);
        }
        else
        {
            Debug.Log("Finished Purchased");
            FinishOrCancelPurchase();
        }

        yield return null;
    }
}
