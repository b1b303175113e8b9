/*
 * Defines the in-app purchase processor: completed purchases are finished, and a product ID counts
 * as valid only if it matches an entry in IAB_Manager's item list.
 */
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// A serializable entry pairing a purchasable item with its store product ID.
/// </summary>
[System.Serializable]
public class ItemDetails
{
    public string ProductID;

    public ItemDetails(string InProductID)
    {
        ProductID = InProductID;
    }

    public bool IsProductID(string InProductID)
    {
        return (InProductID == ProductID);
    }
}

// This class handles your in-app purchases.
public class IABHandlerClass : IDefaultInAppPurchaseProcessor
{
    // Handle a completed purchase.
    public void ProcessCompletedInAppPurchase(IInAppPurchaseResult Result)
    {
        Result.FinishPurchase();
    }

    /// <summary>
    /// Scans the list in order and returns true on the first exact, case-sensitive match; an empty
    /// list gives false.
    /// </summary>
    public bool IsValidPurchase(string ProductID)
    {
        foreach (ItemDetails Item in IAB_Manager.Instance.ItemDetailsList)
        {
            if (Item.IsProductID(ProductID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns IAB_Manager's public key each time it is read, so changes there are picked up.
    /// </summary>
    public string AndroidPublicKey
    {
        get { return IAB_Manager.Instance.PublicKey; }
    }
}
