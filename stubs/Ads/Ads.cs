// Stand-in for the advert services (Unity Ads, AdMob, IAS, the AdMob in-app purchase hooks): no advert is ever ready unless a test's own call says so; what they are told is kept.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static string GameID;
        public static bool IsTestMode;
        /// How the ready advert will end; null while none is ready.
        static ShowResult? ReadyAdvert;

        /// Test entry: one advert is ready and, when shown, ends with Result.
        public static void MakeReady(ShowResult Result) { ReadyAdvert = Result; }

        /// Starts a session: no advert is ready yet.
        public static void Initialize(string InGameID, bool InTestMode)
        {
            GameID = InGameID;
            IsTestMode = InTestMode;
            ReadyAdvert = null;
        }

        public static bool IsReady() { return ReadyAdvert.HasValue; }

        /// Shows the ready advert and reports how it ended (Failed when none was ready).
        public static void Show(ShowOptions Options)
        {
            ShowResult Result = ReadyAdvert ?? ShowResult.Failed;
            ReadyAdvert = null;
            Debug.Log("[Unity Ads] advert shown: " + Result);
            Options?.resultCallback?.Invoke(Result);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public interface IInAppPurchaseResult
    {
        void FinishPurchase();
    }

    public interface IDefaultInAppPurchaseProcessor
    {
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult Result);
        bool IsValidPurchase(string ProductID);
        string AndroidPublicKey { get; }
    }
}

/// AdMob banners and interstitials (none is ever loaded here); keeps what it is told.
public class AdMob_Manager : MonoBehaviour
{
    public static AdMob_Manager Instance;
    public bool EnableAdMob = true;
    public bool IsBannerHidden;
    public bool IsInterstitialCancelled;

    void Awake()
    {
        Instance = this;
    }

    public void HideBanner(bool IsInstant)
    {
        IsBannerHidden = true;
    }

    public void CancelInterstitial()
    {
        IsInterstitialCancelled = true;
    }
}

/// In-house advert banners on the back screen (none is ever loaded here); counts the resets.
public class IAS_Manager : MonoBehaviour
{
    public static IAS_Manager Instance;
    public int BackscreenBannerResets;

    void Awake()
    {
        Instance = this;
    }

    public void ResetBackscreenBanners()
    {
        BackscreenBannerResets++;
    }
}
