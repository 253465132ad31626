/*
 * Drives the in-game store for three one-time items through the Soomla store library. Start makes
 * every store element unpurchasable. Outside the editor, it then waits on GameManager's Soomla
 * init and billing flags, either directly or through Retry or WaitForBillingStatus, until
 * CompleteInitialize subscribes to store events and requests market item details. The refresh
 * result fills the element labels and runs RestoreFinal, which folds inventory balances into the
 * shared GameManager.ActivePurchases code, and purchase events advance that same code.
 * ActivePurchaseReset reads the code to choose which elements stay buyable, and every path that
 * changes the code ends by calling it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IAPHandler : MonoBehaviour
{
	#region Public Variables
	/// <summary>
	/// Store UI entries, one per item; this class sets their buyable state through CannotPurchase,
	/// EnableForPurchase and DisableForPurchase, and their labels through SetStrings.
	/// </summary>
	public IAPElement coinDoublerElement;
	public IAPElement ingredientPackElement;
	public IAPElement goldSkinElement;
	/// <summary>
	/// Optional: every use checks it for null. It is hidden in Start and shown once the store
	/// finishes initializing or refreshing items.
	/// </summary>
	public UIWidget restorePurchaseButton;
	
	/// <summary>
	/// Shared dialog for cancelled purchases and restore results; each use overwrites both labels.
	/// </summary>
	public UIWidget dialogBox;
	public UILabel dialogTitle;
	public UILabel dialogDescription;
	public string purchaseFailTitle;
	public string purchaseFailDescription;
	public string restoreSuccessTitle;
	public string restoreSuccessDescription;
	public string restoreFailTitle;
	public string restoreFaileDescription;
	/// <summary>
	/// inProgressOverlay covers a purchase from Purchase until a purchase event, a cancel event or
	/// ResetState hides it; restoringOverlay covers Restore until OnRestoreTransactionsFinished.
	/// </summary>
	public GameObject inProgressOverlay;
	public GameObject restoringOverlay;
	#endregion
	
	#region Private Variables
	public string coinDoublerID = "SCI_PITS_IAP_001";
	public string ingredientPackID = "SCI_PITS_IAP_002";
	public string goldSkinID = "SCI_PITS_IAP_003";
	
	/// <summary>
	/// Set just before or inside CompleteInitialize; OnDestroy unsubscribes the store events only
	/// when it is true, matching the subscriptions made there.
	/// </summary>
	private bool _initSucceeded = false;
	/// <summary>
	/// Set by Restore so OnRestoreTransactionsFinished shows the dialog only for restores started
	/// here.
	/// </summary>
	private bool _isRestoring = false;
	private bool _retrying = false;
	/// <summary>
	/// True while Retry runs its loop; exposed through MidRetrying and cleared when initialization
	/// completes.
	/// </summary>
	private bool _midRetrying = false;
	#endregion
	
	#region Other Variables
	/// <summary>
	/// The toppings are refreshed after SCI_PITS_IAP_002 is bought, and goldCar after
	/// SCI_PITS_IAP_003, so their locked state follows the purchase.
	/// </summary>
	public IngredientSelection[] premiumToppings;
	public UpgradeChoicePremium goldCar;
	/// <summary>
	/// Filled by the last market refresh; the three product fields are looked up from it by product
	/// id, which differs from the item ids passed to BuyItem.
	/// </summary>
	private List<Soomla.Store.MarketItem> marketItemList;
	private Soomla.Store.MarketItem coinProduct;
	private Soomla.Store.MarketItem ingredientProduct;
	private Soomla.Store.MarketItem skinProduct;
	#endregion
	
	
	void Start()
	{
		// Nothing is buyable until billing is known; in the editor the store stays in this state.
		coinDoublerElement.CannotPurchase();
		ingredientPackElement.CannotPurchase();
		goldSkinElement.CannotPurchase();
		
		if(restorePurchaseButton != null)
		{
			restorePurchaseButton.gameObject.SetActive(false);
		}
		
		if (!UnityEngine.Application.isEditor)
		{
			//If Soomla has not yet initialized
			if(!GameManager.HasInitializedSoomla)
			{
				// Retry polls and re-initializes in the background; meanwhile
				// ActivePurchaseReset(true) disables all three elements and CannotPurchase then
				// marks them unpurchasable again.
				StartCoroutine(Retry());
				ActivePurchaseReset(true);
				coinDoublerElement.CannotPurchase();
				ingredientPackElement.CannotPurchase();
				goldSkinElement.CannotPurchase();
			}
			//If we know we can't make payments
			else if(GameManager.BillingSupported == 0)
			{
				CannotMakePayments();
			}
			//if billing status is not yet known
			else if(GameManager.BillingSupported < 0)
			{
				StartCoroutine(WaitForBillingStatus());
			}
			else
			{
				_initSucceeded = true;
				CompleteInitialize();
			}
		}
	}
	
	/// <summary>
	/// Ends with all three elements unpurchasable: ActivePurchaseReset applies the owned-item rules
	/// first, then CannotPurchase on each element overrides them.
	/// </summary>
	void CannotMakePayments()
	{
		SoomlaLog("CannotMakePayments");
		ActivePurchaseReset();
		coinDoublerElement.CannotPurchase();
		ingredientPackElement.CannotPurchase();
		goldSkinElement.CannotPurchase();
	}
	
	/// <summary>
	/// Reached from Start, Retry or WaitForBillingStatus once billing is available.
	/// StopAllCoroutines ends any pending Retry or WaitForBillingStatus on this behaviour, the
	/// subscriptions route store events to the handlers below, and RefreshMarketItemsDetails
	/// answers through OnMarketItemsRefreshFinished.
	/// </summary>
	void CompleteInitialize()
	{
		if(restorePurchaseButton != null)
		{
			restorePurchaseButton.gameObject.SetActive(true);
		}
		
		SoomlaLog("Initialization of store completed");
		_midRetrying = false;
		_initSucceeded = true;
		StopAllCoroutines();
		Soomla.Store.StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		Soomla.Store.StoreEvents.OnMarketPurchase += OnMarketPurchase;
		Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		Soomla.Store.StoreEvents.OnMarketItemsRefreshStarted += OnMarketItemsRefreshStarted;
		Soomla.Store.StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		Soomla.Store.StoreEvents.OnIabServiceStarted += OnIabServiceStarted;
		Soomla.Store.StoreEvents.OnIabServiceStopped += OnIabServiceStopped;
		Soomla.Store.StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
		Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
		
		Soomla.Store.SoomlaStore.RefreshMarketItemsDetails();
	}
	
	void OnMarketPurchaseStarted(Soomla.Store.PurchasableVirtualItem pvi)
	{
		
	}
	
	/// <summary>
	/// Advances the ActivePurchases code by the bought item. Each case lists only items not yet
	/// held in that code, so buying an item that is already held leaves the code unchanged, and a
	/// code matching no case changes nothing. Example: from 4010, buying SCI_PITS_IAP_001 applies
	/// 4056; buying SCI_PITS_IAP_003 next moves 4056 to 4570 and calls AddToAbilityUnlocks(9026).
	/// </summary>
	void OnMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string payload, 
                                   Dictionary<string, string> extra)
	{
		inProgressOverlay.SetActive(false);
		switch(GameManager.ActivePurchases)
		{
		//None active
		case 4010:
			if(pvi.ItemId == "SCI_PITS_IAP_001")
			{
				ApplyNum(4056);
			}
			else if(pvi.ItemId == "SCI_PITS_IAP_002")
			{
				ApplyNum(4079);
			}
			else if(pvi.ItemId == "SCI_PITS_IAP_003")
			{
				ApplyNum(4022);
				GameManager.AddToAbilityUnlocks(9026);
			}
			break;
		//1 active
		case 4056:
			if(pvi.ItemId == "SCI_PITS_IAP_002")
			{
				ApplyNum(4151);
			}
			else if(pvi.ItemId == "SCI_PITS_IAP_003")
			{
				ApplyNum(4570);
				GameManager.AddToAbilityUnlocks(9026);
			}
			break;
		case 4079:
			if(pvi.ItemId == "SCI_PITS_IAP_001")
			{
				ApplyNum(4151);
			}
			else if(pvi.ItemId == "SCI_PITS_IAP_003")
			{
				ApplyNum(4780);
				GameManager.AddToAbilityUnlocks(9026);
			}
			break;
		case 4022:
			if(pvi.ItemId == "SCI_PITS_IAP_001")
			{
				ApplyNum(4570);
			}
			else if(pvi.ItemId == "SCI_PITS_IAP_002")
			{
				ApplyNum(4780);
			}
			break;
		//2 active
		case 4151:
			if(pvi.ItemId == "SCI_PITS_IAP_003")
			{
				ApplyNum(4120);
				GameManager.AddToAbilityUnlocks(9026);
			}
			break;
		case 4570:
			if(pvi.ItemId == "SCI_PITS_IAP_002")
			{
				ApplyNum(4120);
			}
			break;
		case 4780:
			if(pvi.ItemId == "SCI_PITS_IAP_001")
			{
				ApplyNum(4120);
			}
			break;
		}
		
		
		// Runs whatever the switch did, so the toppings or the gold car refresh even when the code
		// did not change.
		if(pvi.ItemId == "SCI_PITS_IAP_002")
		{
			foreach(IngredientSelection ing in premiumToppings)
			{
				ing.Refresh(false, true);
			}
		}
		else if(pvi.ItemId == "SCI_PITS_IAP_003")
		{
			goldCar.RefreshUnlockStatus();
		}

		// Re-derives which elements are buyable from the updated code.
		ActivePurchaseReset();
	}
	
	
	/// <summary>
	/// Hides the purchase overlay and shows the failure strings; ActivePurchases is left as it was.
	/// </summary>
	void OnMarketPurchaseCancelled(Soomla.Store.PurchasableVirtualItem pvi)
	{
		inProgressOverlay.SetActive(false);
		dialogBox.gameObject.SetActive(true);
		dialogTitle.text = purchaseFailTitle;
		dialogDescription.text = purchaseFailDescription;
	}
	
	void OnMarketItemsRefreshStarted()
	{
		
	}
	
	/// <summary>
	/// Linear scan that returns the first item whose ProductId matches exactly; returns null when
	/// the list is missing, empty or has no match.
	/// </summary>
	Soomla.Store.MarketItem GetItemByID(string id)
	{
		if(marketItemList == null || marketItemList.Count == 0)
		{
			return null;
		}
		foreach(Soomla.Store.MarketItem mi in marketItemList)
		{
			if(mi.ProductId == id)
			{
				return mi;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Takes one of each item out of the local inventory, sets the code back to 4010 and re-enables
	/// all three elements through ActivePurchaseReset.
	/// </summary>
	public void RevokeAllAndReset()
	{
		SoomlaLog("RevokeAllAndReset");
		
		Soomla.Store.StoreInventory.TakeItem("SCI_PITS_IAP_001", 1);
		Soomla.Store.StoreInventory.TakeItem("SCI_PITS_IAP_002", 1);
		Soomla.Store.StoreInventory.TakeItem("SCI_PITS_IAP_003", 1);
		GameManager.ActivePurchases = 4010;
		ActivePurchaseReset();
	}
	
	/// <summary>
	/// Reconciles the ActivePurchases code with the items whose inventory balance is at least one.
	/// Each of the three passes applies at most one step from the current code, then clears the
	/// first flag still set, in the order o1, o2, o3. Example: code 4010 with o1 and o3 set. Pass
	/// one applies 4056 and clears o1, pass two applies 4570 with the 9026 unlock and clears o3,
	/// and pass three changes nothing.
	/// </summary>
	void RestoreFinal()
	{
		bool o1 = false;
		bool o2 = false;
		bool o3 = false;
		if(Soomla.Store.StoreInventory.GetItemBalance("SCI_PITS_IAP_001") >= 1)
		{
			o1 = true;
		}
		if(Soomla.Store.StoreInventory.GetItemBalance("SCI_PITS_IAP_002") >= 1)
		{
			o2 = true;
		}
		if(Soomla.Store.StoreInventory.GetItemBalance("SCI_PITS_IAP_003") >= 1)
		{
			o3 = true;
		}
		
		
		for(int i = 0; i < 3; i++)
		{
			switch(GameManager.ActivePurchases)
			{
			//None active
			case 4010:
				if(o1)
				{
					ApplyNum(4056);
				}
				else if(o2)
				{
					ApplyNum(4079);
				}
				else if(o3)
				{
					ApplyNum(4022);
					GameManager.AddToAbilityUnlocks(9026);
				}
				break;
			//1 active
			case 4056:
				if(o2)
				{
					ApplyNum(4151);
				}
				else if(o3)
				{
					ApplyNum(4570);
					GameManager.AddToAbilityUnlocks(9026);
				}
				break;
			case 4079:
				if(o1)
				{
					ApplyNum(4151);
				}
				else if(o3)
				{
					ApplyNum(4780);
					GameManager.AddToAbilityUnlocks(9026);
				}
				break;
			case 4022:
				if(o1)
				{
					ApplyNum(4570);
				}
				else if(o2)
				{
					ApplyNum(4780);
				}
				break;
			//2 active
			case 4151:
				if(o3)
				{
					ApplyNum(4120);
					GameManager.AddToAbilityUnlocks(9026);
				}
				break;
			case 4570:
				if(o2)
				{
					ApplyNum(4120);
				}
				break;
			case 4780:
				if(o1)
				{
					ApplyNum(4120);
				}
				break;
			}
			
			
			if(o1)
			{
				o1 = false;
			}
			else if(o2)
			{
				o2 = false;
			}
			else if(o3)
			{
				o3 = false;
			}
		}
		
		
		if(o2)
		{
			foreach(IngredientSelection ing in premiumToppings)
			{
				ing.Refresh(false, true);
			}
		}
		else if(o3)
		{
			goldCar.RefreshUnlockStatus();
		}
		
		ActivePurchaseReset();
	}
	
	/// <summary>
	/// Stops any retry or billing wait and shows the restore button. A null list returns before any
	/// labels are set or RestoreFinal runs. Otherwise the three products fill the element labels
	/// with their market title and price, and RestoreFinal then syncs the code with the inventory.
	/// </summary>
	void OnMarketItemsRefreshFinished(List<Soomla.Store.MarketItem> items)
	{
		StopAllCoroutines();
		
		if(restorePurchaseButton != null)
		{
			restorePurchaseButton.gameObject.SetActive(true);
		}
		
		if(items == null)
		{
			SoomlaLog("Error! Items list is null!");
			return;
		}
		
		marketItemList = items;
		coinProduct = GetItemByID("sci_pits_prod_001");
		ingredientProduct = GetItemByID("sci_pits_prod_002");
		skinProduct = GetItemByID("sci_pits_prod_00");
		
		if(coinDoublerElement != null)
		{
			coinDoublerElement.SetStrings(coinProduct.MarketTitle, "Doubles the amount of money earned for every action in the game. Does not affect leaderboard scores.", coinProduct.MarketPriceAndCurrency);
		}
		if(ingredientPackElement != null)
		{
			ingredientPackElement.SetStrings(ingredientProduct.MarketTitle, "Unlocks 10 highly unhealthy toppings, including diamonds, action figures, and chocolate chip cookie crust.", ingredientProduct.MarketPriceAndCurrency);
		}
		if(goldSkinElement != null)
		{
			goldSkinElement.SetStrings(skinProduct.MarketTitle, "Make your friends jealous with this solid gold chassis starship. So shiny! So conspicuous!", skinProduct.MarketPriceAndCurrency);
		}
		
		RestoreFinal();
	}
	
	void OnRestoreTransactionsStarted()
	{
		
	}
	
	void OnRestoreTransactionsFinished(bool success)
	{
		// The restore's end closes the overlay Restore put up and tells the result with the
		// restore strings.
		if(_isRestoring)
		{
			_isRestoring = false;
			restoringOverlay.SetActive(false);
			dialogBox.gameObject.SetActive(true);
			dialogTitle.text = success ? restoreSuccessTitle : restoreFailTitle;
			dialogDescription.text = success ? restoreSuccessDescription : restoreFaileDescription;
		}
		// RestoreFinal runs on any successful restore, including ones not started through Restore,
		// since only the dialog depends on _isRestoring.
		if(success)
		{
			RestoreFinal();
		}
	}
	
	void OnIabServiceStarted()
	{
		
	}
	void OnIabServiceStopped()
	{
		
	}
	
	void SoomlaLog(string text)
	{
	}
	
	
	
	//SOOMLA-specific stuff
	private IEnumerator Retry()
	{
		// Checks every 5 seconds, up to five times, calling InitializeStore after each failed
		// check; a successful check breaks early. It then routes by BillingSupported: 0 stops
		// buying, 1 completes initialization, and any other value, such as an unknown negative,
		// hands over to WaitForBillingStatus. About 25 seconds at most pass before that decision.
		int numTries = 5;
		int count = 0;
		_midRetrying = true;

		while (count < numTries)
		{
			yield return new WaitForSeconds(5.0f);

			SoomlaLog("Retrying initialization...");
			if(GameManager.HasInitializedSoomla)
			{
				SoomlaLog("Initialization completed on retry.");
				break;
			}
			
			GameManager.InitializeStore();
			count++;
		}
		
		if(GameManager.BillingSupported == 0)
		{
			CannotMakePayments();
		}
		else if(GameManager.BillingSupported == 1)
		{
			_initSucceeded = true;
			CompleteInitialize();
		}
		else
		{
			StartCoroutine(WaitForBillingStatus());
		}
		
		_midRetrying = false;
	}
	
	/// <summary>
	/// Polls once a second until BillingSupported is no longer negative. Only 1 completes
	/// initialization; any other non-negative value ends in CannotMakePayments.
	/// </summary>
	private IEnumerator WaitForBillingStatus()
	{
		while(GameManager.BillingSupported < 0)
		{
			yield return new WaitForSeconds(1.0f);
		}
		
		if(GameManager.BillingSupported == 1)
		{
			_initSucceeded = true;
			CompleteInitialize();
		}
		else
		{
			CannotMakePayments();
		}
	}
	
	/// <summary>
	/// Maps the ActivePurchases code to element states. In each case the disabled elements are the
	/// ones whose items led to that code in OnMarketPurchase; for example, 4056, reached by buying
	/// SCI_PITS_IAP_001, disables only coinDoublerElement. disableAll forces 4120, which disables
	/// all three, and a code matching no case changes no element.
	/// </summary>
	public void ActivePurchaseReset(bool disableAll = false)
	{
		int x = GameManager.ActivePurchases;
		if(disableAll)
		{
			x = 4120;
		}
		
		SoomlaLog("Active purchase reset. disableAll = " + disableAll.ToString() + " Purchase num: " + x.ToString());
		switch (x)
		{
		//None active
		case 4010:
			coinDoublerElement.EnableForPurchase();
			ingredientPackElement.EnableForPurchase();
			goldSkinElement.EnableForPurchase();
			break;
		//1 active
		case 4056:
			ingredientPackElement.EnableForPurchase();
			goldSkinElement.EnableForPurchase();
			coinDoublerElement.DisableForPurchase();
			break;
		case 4079:
			coinDoublerElement.EnableForPurchase();
			goldSkinElement.EnableForPurchase();
			ingredientPackElement.DisableForPurchase();
			break;
		case 4022:
			coinDoublerElement.EnableForPurchase();
			ingredientPackElement.EnableForPurchase();
			goldSkinElement.DisableForPurchase();
			break;
		//2 active
		case 4151:
			goldSkinElement.EnableForPurchase();
			coinDoublerElement.DisableForPurchase();
			ingredientPackElement.DisableForPurchase();
			break;
		case 4570:
			ingredientPackElement.EnableForPurchase();
			coinDoublerElement.DisableForPurchase();
			goldSkinElement.DisableForPurchase();
			break;
		case 4780:
			coinDoublerElement.EnableForPurchase();
			ingredientPackElement.DisableForPurchase();
			goldSkinElement.DisableForPurchase();
			break;
		//All 3 active
		case 4120:
			coinDoublerElement.DisableForPurchase();
			ingredientPackElement.DisableForPurchase();
			goldSkinElement.DisableForPurchase();
			break;
		}
	}
	
	/// <summary>
	/// Unsubscribes only after initialization succeeded, mirroring the handlers added in
	/// CompleteInitialize.
	/// </summary>
	void OnDestroy()
	{
		if(_initSucceeded)
		{
			Soomla.Store.StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
			Soomla.Store.StoreEvents.OnMarketPurchase -= OnMarketPurchase;
			Soomla.Store.StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
			Soomla.Store.StoreEvents.OnMarketItemsRefreshStarted -= OnMarketItemsRefreshStarted;
			Soomla.Store.StoreEvents.OnMarketItemsRefreshFinished -= OnMarketItemsRefreshFinished;
			Soomla.Store.StoreEvents.OnIabServiceStarted -= OnIabServiceStarted;
			Soomla.Store.StoreEvents.OnIabServiceStopped -= OnIabServiceStopped;
			Soomla.Store.StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
			Soomla.Store.StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
		}
	}
	
	/// <summary>
	/// Read-only views of the initialization state for other components.
	/// </summary>
	public bool InitSucceeded { get {return _initSucceeded;} }
	public bool MidRetrying { get {return _midRetrying;} }
	
	void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			ResetState();
		}
	}
	void OnApplicationFocus(bool focused)
	{
		if(focused)
		{
			ResetState();
		}
	}
	
	/// <summary>
	/// Hides the in-progress overlay when the app resumes or regains focus, so it does not stay up
	/// when no purchase or cancel event comes back.
	/// </summary>
	void ResetState()
	{
		SoomlaLog("ResetState");
		if(inProgressOverlay.activeSelf)
		{
			inProgressOverlay.SetActive(false);
		}
	}
	
	/// <summary>
	/// num 1 to 3 buys SCI_PITS_IAP_001 to 003. The overlay is shown first, so any other num shows
	/// it with no purchase started, and it stays up until ResetState or a store event hides it.
	/// </summary>
	public void Purchase(int num)
	{
		inProgressOverlay.SetActive(true);
		switch(num)
		{
			case 1:
				Soomla.Store.StoreInventory.BuyItem("SCI_PITS_IAP_001");
				break;
			case 2:
				Soomla.Store.StoreInventory.BuyItem("SCI_PITS_IAP_002");
				break;
			case 3:
				Soomla.Store.StoreInventory.BuyItem("SCI_PITS_IAP_003");
				break;
		}
	}
	
	public void Restore()
	{
		// Shows the overlay and flags the restore; OnRestoreTransactionsFinished clears both.
		restoringOverlay.SetActive(true);
		_isRestoring = true;
		// The store's restore events reach this handler through CompleteInitialize.
		Soomla.Store.SoomlaStore.RestoreTransactions();
	}
	
	/// <summary>
	/// Writes the code for purchases and restores into GameManager.ActivePurchases, the shared
	/// state that every switch in this class reads.
	/// </summary>
	void ApplyNum(int num)
	{
		GameManager.ActivePurchases = num;
	}
}
