// Stand-in for the Prime31 IAP Combo plugin (Google Play billing) and the Prime31 AdMob plugins (ads).
// Billing: every purchase answers unpaid. AdMob: no ad is ever ready and requests do nothing.
using System;

namespace Prime31
{
    public static class IAP
    {
        /// <summary>There is no store to connect to.</summary>
        public static void init(string androidPublicKey) { }

        /// <summary>Answers at once, unpaid: (false, "purchase not completed").</summary>
        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            completionHandler?.Invoke(false, "purchase not completed");
        }
    }
}

namespace P31RestKit
{
    /// <summary>Placeholder: the game imports this namespace and uses nothing from it.</summary>
    internal static class P31RestKitPlaceholder { }
}

/// <summary>No ad network here: no ad is ready, and neither interstitialReceivedAdEvent nor a failure ever arrives.</summary>
public static class AdMob
{
    public static event Action interstitialReceivedAdEvent;
    public static event Action<string> interstitialFailedToReceiveAdEvent;
    public static bool isInterstitalReady() => false;
    public static void requestInterstital(string androidInterstitialUnitId, string iosInterstitialUnitId) { }
    public static void displayInterstital() { }
}

/// <summary>Like AdMob: nothing ready, requests do nothing.</summary>
public static class AdMobAndroid
{
    public static bool isInterstitalReady() => false;
    public static void requestInterstital(string interstitialUnitId) { }
    public static void displayInterstital() { }
}
