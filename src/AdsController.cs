/*
 * Shows an AdMob Android interstitial when one is ready, and otherwise requests one under a fixed
 * unit id.
 */
using UnityEngine;

public class AdsController : MonoBehaviour {

    private const string ADMOB_INTERSTITIAL_ID = "YOUR_ADMOB_INTERSTITIAL_ID";

    private static void ShowAdMob(){
		if (AdMobAndroid.isInterstitalReady())
			AdMobAndroid.displayInterstital();
		else
			AdMobAndroid.requestInterstital(ADMOB_INTERSTITIAL_ID);
	}
	public static void CreateBanner(){
	}
	public static void DestroyBanner(){
	}
}
