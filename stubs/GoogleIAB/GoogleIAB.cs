// Stand-in for Google in-app billing (GoogleIAB, GoogleIABAgent, GoogleIABItem, GoogleIABReceipt): an in-memory store; nothing is ever paid unless a test approves it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class GoogleIAB
{
    public enum PurchaseType { Inapp, Subs }

    static readonly GoogleIAB Store = new GoogleIAB();
    readonly Dictionary<string, GoogleIABItem> Items = new Dictionary<string, GoogleIABItem>();
    bool IsNextPurchaseApproved;

    public static GoogleIAB Instance() { return Store; }

    /// Test entry: the next purchase of a listed product is paid and completes (OnPurchaseCompleted).
    public static void ApproveNextPurchase() { Store.IsNextPurchaseApproved = true; }

    /// Starts a billing session: looks up the product IDs in the catalogue (catalogue.txt lines: product
    /// id|description|formatted price) and raises OnItemDataReady. An approval not used yet lapses.
    public void Initialize(string PublicKey, string[] ProductIDs, string[] SubscriptionIDs, string[] ConsumableIDs, string ReceiptServerURL)
    {
        Items.Clear();
        IsNextPurchaseApproved = false;
        List<string> Wanted = new List<string>(ProductIDs);
        foreach(string Line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "GoogleIAB", "catalogue.txt")))
        {
            string[] Fields = Line.Split('|');
            if(Fields.Length == 3 && Wanted.Contains(Fields[0]))
                Items[Fields[0]] = new GoogleIABItem { description = Fields[1], formattedPrice = Fields[2] };
        }
        GoogleIABAgent.OnBillingSupported?.Invoke(true, "BILLING_RESPONSE_RESULT_OK");
        GoogleIABAgent.OnSubscriptionSupported?.Invoke(true, "BILLING_RESPONSE_RESULT_OK");
        GoogleIABAgent.OnItemDataReady?.Invoke();
    }

    /// Details of a product given to Initialize and listed in the catalogue, else null.
    public GoogleIABItem GetItemInfo(string ProductID)
    {
        return Items.TryGetValue(ProductID, out GoogleIABItem Item) ? Item : null;
    }

    /// The buyer does not pay (OnPurchaseCancelled), unless a test approved this purchase.
    public void Purchase(string ProductID, PurchaseType Type, string DeveloperPayload)
    {
        bool IsApproved = IsNextPurchaseApproved;
        IsNextPurchaseApproved = false;
        if(!IsApproved)
        {
            GoogleIABAgent.OnPurchaseCancelled?.Invoke(ProductID);
            return;
        }
        if(!Items.ContainsKey(ProductID))
        {
            GoogleIABAgent.OnPurchaseFailed?.Invoke(ProductID, "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE");
            return;
        }
        GoogleIABReceipt Receipt = new GoogleIABReceipt
        {
            sku = ProductID,
            orderId = "GPA." + Guid.NewGuid().ToString("N"),
            purchaseToken = Guid.NewGuid().ToString("N"),
            purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            packageName = Application.bundleIdentifier,
            developerPayload = DeveloperPayload
        };
        Receipt.originalJson = JsonSerializer.Serialize(new { Receipt.orderId, Receipt.packageName, productId = ProductID, Receipt.purchaseTime, Receipt.purchaseState, Receipt.developerPayload, Receipt.purchaseToken });
        GoogleIABAgent.OnPurchaseCompleted?.Invoke(Receipt);
    }
}

/// The billing service's answers.
public static class GoogleIABAgent
{
    public static Action<bool, string> OnBillingSupported;
    public static Action<bool, string> OnSubscriptionSupported;
    public static Action OnItemDataReady;
    public static Action<string> OnItemDataFailed;
    public static Action<string> OnOwnedItemReported;
    public static Action<GoogleIABReceipt> OnPurchaseCompleted;
    public static Action<string, string> OnPurchaseFailed;
    public static Action<string> OnPurchaseCancelled;
    public static Action<string> OnItemAlreadyOwned;
    public static Action<string> OnPurchaseCancelledByGoogle;
    public static Action<string> OnItemConsumed;
    public static Action<string> OnItemFailedToConsume;
    public static Action<string> OnReceiptPosted;
    public static Action<string> OnFailedToPostReceipt;
}

public class GoogleIABItem
{
    public string description;
    public string formattedPrice;
}

public class GoogleIABReceipt
{
    public string sku;
    public string orderId;
    public string purchaseToken;
    public long purchaseTime;
    /// 0: purchased.
    public int purchaseState;
    public string packageName;
    public string developerPayload;
    public string originalJson;
    public string data;
}
