/*
 * Connects Unity to the GoogleIAB plugin for in-app purchases. Start passes the configured product
 * IDs to the plugin, and the static GoogleIABAgent events, subscribed while the component is
 * enabled, drive everything after that. When item data arrives, each product's description and
 * formatted price are copied into SaveDataManager's IABInventory, and only a non-empty inventory
 * unlocks purchasing and refreshes the price displays. A purchase stores a random developer
 * payload, which blocks further purchases until a completion or failure callback clears it. A
 * completed receipt must match that payload and an inventory entry before credits or money are
 * granted, the global data is saved and ads are switched off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public class IAB_Manager : MonoBehaviour
{
	/// <summary>
	/// Set by the first component to wake; any later copy removes itself in Awake.
	/// </summary>
	public static IAB_Manager Instance;
	public string PublicKey;

	/// <summary>
	/// Configured products, whose IDs go to the plugin in list order and are looked up again when
	/// item data arrives. An empty list leaves the inventory untouched.
	/// </summary>
	public List<ItemDetails> ItemDetailsList = new List<ItemDetails>();
	/// <summary>
	/// Gate for PurchaseItem. It becomes true only once IABInventory holds at least one entry,
	/// either after fresh item data or through the failure fallback.
	/// </summary>
	private bool ItemDataReady = false;

	private bool BillingSupported = false;
	private bool SubscriptionSupported = false;

	/// <summary>
	/// Non-empty while a purchase is in flight. PurchaseItem refuses to start another, and the
	/// completion and most failure callbacks reset it to empty.
	/// </summary>
	private string ActiveDeveloperPayload = string.Empty;

	public LogType MinLogLevel = LogType.Log;  // this determines which level of warning and above are displayed


	/// <summary>
	/// Names the plugin's response code strings. The handlers parse into this type and then cast by
	/// position to BillingCodes.
	/// </summary>
	public enum BillingReponses
	{
		BILLING_RESPONSE_RESULT_OK,
		BILLING_RESPONSE_RESULT_USER_CANCELED,
		BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE,
		BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE,
		BILLING_RESPONSE_RESULT_DEVELOPER_ERROR,
		BILLING_RESPONSE_RESULT_ERROR,
		BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED,
		BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED
	}


	/// <summary>
	/// Must keep the same member order as BillingReponses, because the cast maps by underlying
	/// value: BILLING_RESPONSE_RESULT_USER_CANCELED (1) becomes CANCELED (1).
	/// </summary>
	public enum BillingCodes
	{
		OK,
		CANCELED,
		NOT_SUPPORTED,
		UNAVAILABLE,
		DEVELOPER_ERROR,
		ERROR,
		ALREADY_OWNED,
		NOT_OWNED
	}



	/// <summary>
	/// Unity orders LogType as Error, Assert, Warning, Log, Exception, and any message whose value
	/// is above MinLogLevel is dropped. With MinLogLevel set to Warning, for example, Error, Assert
	/// and Warning pass and Log is dropped.
	/// </summary>
	protected void DebugLog(string Message, LogType MessageLogType = LogType.Log)
	{
		// check for a minimum log level
		if (MessageLogType > MinLogLevel)
			return;
		
		// check what kind of log to use
		switch (MessageLogType)
		{
        // Assert messages can pass the level filter but are not written anywhere.
        case LogType.Assert:
			break;

        case LogType.Error:
        case LogType.Exception:
		    Debug.LogError(Message, gameObject);
			break;

        case LogType.Log:
            Debug.Log(Message, gameObject);
            break;

        case LogType.Warning:
            Debug.LogWarning(Message, gameObject);
            break;
		}
	}


	void Awake()
	{
		// make sure there can only be one instance of this class
		if (Instance == null)
			Instance = this;
		else
		{
			// Removes only this component and leaves its GameObject and the existing Instance in
			// place.
			Destroy(this);
			return;
		}
	}


	public void Start()
	{
		
		// begin setup
		string[] ProductIDs = new string[ItemDetailsList.Count];
		// Copies the IDs in list order; an empty list sends an empty array.
		for (int i = 0; i < ItemDetailsList.Count; i++)
			ProductIDs[i] = ItemDetailsList[i].ProductID;

		// setup the google IAB plugin
		GoogleIAB.Instance().Initialize(PublicKey, ProductIDs, new string[0], new string[0], string.Empty);
	}




	public void UpdateIABPrices()
	{
		// Price handlers are reached through GameManager, so nothing is refreshed without it, and
		// an empty inventory means there are no prices to show yet.
		if (GameManager.Instance == null)
			return;

		if (SaveDataManager.Instance.IABInventory.Count <= 0)
			return;

		foreach (IABPriceHandler iap in GameManager.Instance.PriceHandlers)
			iap.UpdateIABPrices();
	}



	/// <summary>
	/// Static events keep delegates to this instance, so each subscription here has a matching
	/// removal in OnDisable. A new handler needs to be added in both places.
	/// </summary>
	void OnEnable()
	{
		GoogleIABAgent.OnBillingSupported += OnBillingSupported;
		GoogleIABAgent.OnSubscriptionSupported += OnSubscriptionSupported;
		GoogleIABAgent.OnItemDataReady += OnItemDataReady;
		GoogleIABAgent.OnItemDataFailed	+= OnItemDataFailed;		
		GoogleIABAgent.OnOwnedItemReported += OnOwnedItemReported;
		GoogleIABAgent.OnPurchaseCompleted += OnPurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed += OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled += OnPurchaseCancelled;
		GoogleIABAgent.OnItemAlreadyOwned += OnItemAlreadyOwned;
		GoogleIABAgent.OnPurchaseCancelledByGoogle += OnPurchaseCancelledByGoogle;
		GoogleIABAgent.OnItemConsumed += OnItemConsumed;
		GoogleIABAgent.OnItemFailedToConsume += OnItemFailedToConsume;
		GoogleIABAgent.OnReceiptPosted += OnReceiptPosted;
		GoogleIABAgent.OnFailedToPostReceipt += OnFailedToPostReceipt;
	}


	void OnDisable()
	{
		GoogleIABAgent.OnBillingSupported -= OnBillingSupported;
		GoogleIABAgent.OnSubscriptionSupported -= OnSubscriptionSupported;
		GoogleIABAgent.OnItemDataReady -= OnItemDataReady;
		GoogleIABAgent.OnItemDataFailed	-= OnItemDataFailed;
		GoogleIABAgent.OnOwnedItemReported -= OnOwnedItemReported;
		GoogleIABAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed -= OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
		GoogleIABAgent.OnItemAlreadyOwned -= OnItemAlreadyOwned;
		GoogleIABAgent.OnPurchaseCancelledByGoogle -= OnPurchaseCancelledByGoogle;
		GoogleIABAgent.OnItemConsumed -= OnItemConsumed;
		GoogleIABAgent.OnItemFailedToConsume -= OnItemFailedToConsume;
		GoogleIABAgent.OnReceiptPosted -= OnReceiptPosted;
		GoogleIABAgent.OnFailedToPostReceipt -= OnFailedToPostReceipt;
	}



	public void PurchaseItem(string ProductID)
	{
		// check for valid item data
		if (!ItemDataReady)
		{
			// Reached when neither fresh item data nor a cached inventory has filled IABInventory
			// yet.
			MessagePopupManager.Instance.ShowMessage("Purchase Error!", "You need an active internet connection to purchase items!");
			GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "(" + ProductID + ") Active internet connection required");
			return;
		}

		// check for a valid dev payload
		if (!string.IsNullOrEmpty(ActiveDeveloperPayload))
		{
			// A stored payload means an earlier purchase has not yet had a completion or failure
			// callback.
			MessagePopupManager.Instance.ShowMessage("Purchase Error!", "You cannot start a new purchase while already in an active purchase!");
			GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "(" + ProductID + ") Attempted to start a new purchase while on was already active");
			return;
		}

		// Shown before the payload is stored and the plugin is called; this method does not close
		// the popup.
		MessagePopupManager.Instance.ShowMessage("Loading..", "Please Wait!");

		// generate a validation identifier
		ActiveDeveloperPayload = GenerateUniqueID();

		// attempt to purchase item
		GoogleIAB.Instance().Purchase(ProductID, GoogleIAB.PurchaseType.Inapp, ActiveDeveloperPayload);
	}



	/// <summary>
	/// Joins a random signed 32-bit integer with the current local tick count, so bytes giving -42
	/// and ticks of 1000 produce "-421000". The receipt must echo this exact string.
	/// </summary>
	public string GenerateUniqueID()
	{
		byte[] RandomBytes = new byte[4];
		RandomNumberGenerator Rng = RandomNumberGenerator.Create();
		Rng.GetBytes(RandomBytes);
		return BitConverter.ToInt32(RandomBytes, 0).ToString() + DateTime.Now.Ticks.ToString();
	}




	/// <summary>
	/// Lowercases the requested ID before asking each cached entry and returns the first match or
	/// null. Only products that made it into the inventory can be found.
	/// </summary>
	CachedIABInventory GetItemByProductID(string ProductID)
	{
		foreach (CachedIABInventory iai in SaveDataManager.Instance.IABInventory)
		{
			if (iai.IsProductID(ProductID.ToLower()))
				return iai;
		}

		return null;
	}




    void OnBillingSupported(bool IsSupported, string ResponseCodeString)
    {
		BillingSupported = IsSupported;

		// Enum.Parse throws if the string is not a BillingReponses member name, and the parsed
		// value is then cast to BillingCodes by position.
		BillingCodes Responce = (BillingCodes)Enum.Parse(typeof(BillingReponses), ResponseCodeString);
		// Every case is empty, so storing the flag is this handler's only effect.
		switch (Responce)
		{		
		case BillingCodes.OK:
			break;

		case BillingCodes.CANCELED:				
			break;

		case BillingCodes.NOT_SUPPORTED:
			break;

		case BillingCodes.UNAVAILABLE:
			break;

		case BillingCodes.DEVELOPER_ERROR:
			break;

		case BillingCodes.ERROR:
			break;

		case BillingCodes.ALREADY_OWNED:
			break;

		case BillingCodes.NOT_OWNED:
			break;
		}
    }




	void OnSubscriptionSupported(bool IsSupported, string ResponseCodeString)
	{
		SubscriptionSupported = IsSupported;

		// Uses the same parse and positional cast as OnBillingSupported; only
		// SubscriptionSupported changes.
		BillingCodes Responce = (BillingCodes)Enum.Parse(typeof(BillingReponses), ResponseCodeString);
		switch (Responce)
		{
		
		case BillingCodes.OK:
			break;
		
		case BillingCodes.CANCELED:
			break;
		
		case BillingCodes.NOT_SUPPORTED:
			break;
		
		case BillingCodes.UNAVAILABLE:
			break;
		
		case BillingCodes.DEVELOPER_ERROR:
			break;
		
		case BillingCodes.ERROR:
			break;
		
		case BillingCodes.ALREADY_OWNED:
			break;
		
		case BillingCodes.NOT_OWNED:
			break;
		}		
	}




    private void OnItemDataReady() {
        DebugLog("Item Data ready!");

        // check there is an itemlist
        if (ItemDetailsList.Count > 0)
        {
            // clear existing inventory
            if (SaveDataManager.Instance.IABInventory != null)
            {
                DebugLog("Clearing cached IAB inventory..");
                // Clearing first means the inventory ends up holding only this round's results,
                // and products the plugin no longer reports drop out.
                SaveDataManager.Instance.IABInventory.Clear();
            }
            else
            {
                DebugLog("Creating new IAB inventory..");
                SaveDataManager.Instance.IABInventory = new List<CachedIABInventory>();
            }
                
            // loop through all items
            for (int i = 0; i < ItemDetailsList.Count; i++)
            {
                DebugLog("Item " + i);

                if (GoogleIAB.Instance() != null)
                {
                    DebugLog("Getting SKU info for " + ItemDetailsList[i].ProductID);

                    // get the item details
                    GoogleIABItem Item = GoogleIAB.Instance().GetItemInfo(ItemDetailsList[i].ProductID);

                    DebugLog("ProductID: " + ItemDetailsList[i].ProductID);

                    if (Item != null)
                    {
                        // save
                        if (SaveDataManager.Instance.IABInventory != null)
                        {
                            // Stores the ID from ItemDetailsList with the plugin's description and
                            // formatted price. GetItemByProductID later matches receipt SKUs
                            // against these entries.
                            SaveDataManager.Instance.IABInventory.Add(new CachedIABInventory(ItemDetailsList[i].ProductID, Item.description, Item.formattedPrice));
                        }
                        else
                        {
                            DebugLog("IABInventory is null!");
                        }
                    }
                    else
                    {
                        DebugLog("IABItems is null!");
                    }
                }
                else
                {
                    DebugLog("Google IAB is null!", LogType.Error);
                }
            }

			DebugLog("Item data done");

            // check we have some items to mark as ready
            if (SaveDataManager.Instance.IABInventory.Count > 0)
            {
                // Purchasing is unlocked and prices refreshed only when at least one product was
                // found. With none found, ItemDataReady keeps its previous value.
                ItemDataReady = true;
                UpdateIABPrices();
            }
        }
        else
        {
            DebugLog("ItemDetailsList is empty!");
        }        
    }
	


	/// <summary>
	/// Falls back to whatever IABInventory already holds, so prices and purchases stay available if
	/// an earlier load filled it. An empty inventory leaves purchasing blocked.
	/// </summary>
	void OnItemDataFailed(string Error)
	{
		DebugLog("ItemDataFailed! " + Error);

		// as a fall back, just use the cached items
		if (SaveDataManager.Instance.IABInventory.Count > 0)
		{
			ItemDataReady = true;	
			UpdateIABPrices();
		}
	}




	void OnOwnedItemReported(string ProductID)
	{
		DebugLog("Owned item reported " + ProductID);
	}




	/// <summary>
	/// A receipt whose payload differs from the stored one grants nothing, and a SKU missing from
	/// the inventory is only reported to analytics. The payload is cleared at the end on every
	/// path.
	/// </summary>
	void OnPurchaseCompleted(GoogleIABReceipt Receipt)
	{
		// check the developer payload matches our originally generated id
		if (Receipt.developerPayload == ActiveDeveloperPayload)
		{
			DebugLog("ProductID: " + Receipt.sku);
			DebugLog("PurchaseTime: " + Receipt.purchaseTime);
			DebugLog("Order ID: " + Receipt.orderId);
			DebugLog("Purchase Token: " + Receipt.purchaseToken);
			DebugLog("Purchase State: " + Receipt.purchaseState);
			DebugLog("Package Name: " + Receipt.packageName);
			DebugLog("JSON Data: " + Receipt.originalJson);
			DebugLog("Developer Payload: " + Receipt.developerPayload);
			DebugLog("Data: " + Receipt.data);

			// make sure this is a valid purchase... could be some fishy business, that should be investigated.
			CachedIABInventory Item = GetItemByProductID(Receipt.sku);
			if (Item != null)
			{
				// Rewards are chosen by the exact ProductID text. An inventory product with no
				// case here grants nothing but still runs the analytics, save and ad steps below.
				switch (Item.ProductID)
				{
				case "3_credits":
					// HasMadeInAppPurchase is read before it is set true further down, so the
					// no-adverts note appears only with the first purchase.
					MessagePopupManager.Instance.ShowMessage("3 Credits Purchased!", "Purchase successful! You now have 3 more credits available!" + (!SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase ? " Your game will also no longer have any Google Adverts!" : string.Empty));
					GameManager.Instance.AddCredits(3);
					SaveDataManager.Instance.GlobalData.TotalCreditsPurchased += 3;
					break;

				case "15_credits":
					MessagePopupManager.Instance.ShowMessage("15 Credits Purchased!", "Purchase successful! You now have 15 more credits available!" + (!SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase ? " Your game will also no longer have any Google Adverts!" : string.Empty));
					GameManager.Instance.AddCredits(15);
					SaveDataManager.Instance.GlobalData.TotalCreditsPurchased += 15;
					break;

				case "100000_cash":
					MessagePopupManager.Instance.ShowMessage("$1,000,000 Cash Purchased!", "Purchase successful! You now have $1,000,000 more cash available!" + (!SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase ? " Your game will also no longer have any Google Adverts!" : string.Empty));
					// The amount granted comes from this case body, not from the number in the
					// product ID: "100000_cash" adds 1000000.
					GameManager.Instance.AddMoney(1000000, true);
					break;

				case "250000_cash":
					MessagePopupManager.Instance.ShowMessage("$5,000,000 Cash Purchased!", "Purchase successful! You now have $5,000,000 more cash available!" + (!SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase ? " Your game will also no longer have any Google Adverts!" : string.Empty));
						GameManager.Instance.AddMoney(5000000, true);
					break;

				case "600000_cash":
					MessagePopupManager.Instance.ShowMessage("$10,000,000 Cash Purchased!", "Purchase successful! You now have $10,000,000 more cash available!" + (!SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase ? " Your game will also no longer have any Google Adverts!" : string.Empty));
						GameManager.Instance.AddMoney(10000000, true);
					break;
				}


				// save this very important data event!
				GoogleAnalytics.Instance.LogEvent("IAB", "Completed Purchases", Item.ProductID);
				// Set and saved after every matched receipt, whether or not a reward case applied.
				SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase = true;
				SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_GlobalData);


				AdMob_Manager.Instance.HideBanner(false);
				AdMob_Manager.Instance.CancelInterstitial();
				AdMob_Manager.Instance.EnableAdMob = false;
			}
			else
			{
				// track this as an error
				GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "Invalid item purchase attempt (" + Receipt.sku + ")");
			}
		}
		else
		{
			// track this as an error
			GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "Payload did not match original sent with purchase " + Receipt.sku);
		}

		// clear the dev payload to allow subsequent purchases.
		ActiveDeveloperPayload = string.Empty;
	}




	/// <summary>
	/// Clearing the payload lets PurchaseItem start again. The failure, cancel, already-owned,
	/// refused and receipt-post-failure handlers all do this.
	/// </summary>
	void OnPurchaseFailed(string ProductID, string Error)
	{
		// track this
		ActiveDeveloperPayload = string.Empty;
		GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "(" + ProductID + ") " + Error);
	}




	void OnPurchaseCancelled(string ProductID)
	{
		// track this
		ActiveDeveloperPayload = string.Empty;
		GoogleAnalytics.Instance.LogEvent("IAB", "Cancelled Purchases", ProductID);
	}




	void OnItemAlreadyOwned(string ProductID)
	{
		// track this
		ActiveDeveloperPayload = string.Empty;
		GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "(" + ProductID + ") Item already owned? (still processing previous item purchase maybe)");
	}




	void OnPurchaseCancelledByGoogle(string ProductID)
	{
		// track this
		ActiveDeveloperPayload = string.Empty;
		GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "(" + ProductID + ") Refused by Google (Credit card validation error etc)");
	}




	/// <summary>
	/// Only logs; neither the inventory nor the payload changes.
	/// </summary>
	void OnItemConsumed(string ProductID)
	{
		DebugLog("OnItemConsumed (" + ProductID + ")");
	}




	/// <summary>
	/// Leaves ActiveDeveloperPayload untouched, unlike the purchase failure handlers.
	/// </summary>
	void OnItemFailedToConsume(string ProductID)
	{
		// track this
		GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "(" + ProductID + ") Failed to consume item");
	}




	/// <summary>
	/// Only logs the server's response; the payload was already cleared when the purchase
	/// completed.
	/// </summary>
	void OnReceiptPosted(string ResponseCode)
	{
		DebugLog("Receipt posted! Server said: " + ResponseCode);
	}




	void OnFailedToPostReceipt(string Error)
	{
		// track this
		ActiveDeveloperPayload = string.Empty;
		GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "Failed to send validation reciept to server - " + Error);
	}
}
