using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;
using UnityEngine;

public class AppodealManager : MonoBehaviour, IInterstitialAdListener, IPermissionGrantedListener, IRewardedVideoAdListener
{
    private const string APPODEAL_API_KEY = "YOUR_APPODEAL_API_KEY";

    private static AppodealManager _instance;
    private Action onInterstitionComplete;
    /// <summary>
    /// Public and never cleared, so it fires on each finished rewarded video until a caller
    /// replaces it.
    /// </summary>
    public Action onRewardComplete;

    public static AppodealManager I
    {
        get
        {
            // Falls back to an instance on a new GameObject when accessed before Awake has run.
            return _instance ?? (_instance = new GameObject("AppodealManager").AddComponent<AppodealManager>());
        }
    }

    void Awake()
    {
        // An instance the accessor created earlier stays, with its callbacks; this one goes.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        Appodeal.requestAndroidMPermissions(this);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        // Keeps the manager, its listener registration and its stored callbacks alive across scene
        // loads.
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Enables just the two ad types this class shows; the bitwise OR combines their flags into
        // one mask.
        Appodeal.initialize(APPODEAL_API_KEY, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Api для отображения видео # 30 сек #
    /// </summary>
    public void ShowVideo()
    {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Api для отображения interstition
    /// </summary>
    public void ShowInterstitial()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

    public void ShowInterstitial(Action callback)
    {
        // Replaces any earlier callback; it runs once, on the next interstitial close.
        onInterstitionComplete = callback;
        ShowInterstitial();
    }

    private void OnRewardComplete()
    {
        if (onRewardComplete != null)
            onRewardComplete.Invoke();
    }

    private void OnInterstitionComplete()
    {
        // The field is cleared before invoking, so a callback that calls ShowInterstitial(Action)
        // again sets a new callback that is not wiped afterwards.
        var callback = onInterstitionComplete;
        onInterstitionComplete = null;
        if (callback != null)
            callback.Invoke();
    }

    public void onRewardedVideoLoaded()
    {
        Debug.Log("!1! onRewardedVideoLoaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("!2! onRewardedVideoFailedToLoad");
    }

    public void onRewardedVideoShown()
    {
        Debug.Log("!3!onRewardedVideoShown");
    }

    /// <summary>
    /// Reward logic runs here, when the video finishes, not when it closes; amount and name are
    /// only logged.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.Log("!4!onRewardedVideoFinished:" + amount + ":name:" + name);
        OnRewardComplete();
    }

    public void onRewardedVideoClosed()
    {
        Debug.Log("!5!onRewardedVideoClosed");
    }

    public void onInterstitialLoaded()
    {
        Debug.Log("onInterstitialLoaded");
    }
    public void onInterstitialFailedToLoad()
    {
        Debug.Log("onInterstitialFailedToLoad");
    }
    public void onInterstitialShown()
    {
        Debug.Log("onInterstitialShown");
    }
    public void onInterstitialClosed()
    {
        Debug.Log("onInterstitialClosed");
        OnInterstitionComplete();
    }
    public void onInterstitialClicked()
    {
        Debug.Log("onInterstitialClicked");
    }
    public void writeExternalStorageResponse(int result)
    {
        Debug.Log("writeExternalStorageResponse"); ;
    }

    public void accessCoarseLocationResponse(int result)
    {
        Debug.Log("accessCoarseLocationResponse");
    }
}
