// Stand-in for the MoPub ad service, which is not rebuilt here: it shows no ad and only logs which ad
// unit was asked for.
using UnityEngine;

public class MoPubAds {
	public static string _RemoveAdPrefs = "RemoveAds";
	public static string _interstitialOnGpEndId = "interstitial-game-over";
	public static string _bannerAdUnitId = "banner-game-over";

	public static void showAd (string adUnitId) { Debug.Log ("MoPubAds: interstitial " + adUnitId + " asked for, no ad shown"); }
	public static void showBanner (string adUnitId) { Debug.Log ("MoPubAds: banner " + adUnitId + " asked for, no ad shown"); }
}
