// Stand-in for the Appodeal ads SDK: nothing is shown. Asked to show, an interstitial reports shown
// then closed, so the game goes on; a rewarded video reports shown then closed without finishing, so
// no reward is given. The listeners hear it at once.
namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public class Appodeal
    {
        public const int INTERSTITIAL = 1, REWARDED_VIDEO = 128;

        private static IInterstitialAdListener _interstitialListener;
        private static IRewardedVideoAdListener _rewardedVideoListener;

        /// <summary>No ad network to set up.</summary>
        public static void initialize(string appKey, int adTypes) { }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => _interstitialListener = listener;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => _rewardedVideoListener = listener;

        /// <summary>No permission to ask for: the listener hears nothing.</summary>
        public static void requestAndroidMPermissions(IPermissionGrantedListener listener) { }

        public static bool show(int adTypes)
        {
            if ((adTypes & INTERSTITIAL) != 0 && _interstitialListener != null)
            {
                _interstitialListener.onInterstitialShown();
                _interstitialListener.onInterstitialClosed();
            }
            if ((adTypes & REWARDED_VIDEO) != 0 && _rewardedVideoListener != null)
            {
                _rewardedVideoListener.onRewardedVideoShown();
                _rewardedVideoListener.onRewardedVideoClosed();
            }
            return true;
        }
    }
}
