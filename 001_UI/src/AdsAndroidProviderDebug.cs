/*
 * Android provider for debug builds: the three AdMob getters return test identifiers, so requests
 * get test ads. The Unity Ads game ID is the same string the release Android provider returns.
 */
using UnityEngine;

internal class AdsAndroidProviderDebug : I_AdsKeyProvider {

    //Unity
    private const string UNITY_ADS_AND_GAME_ID = "YOUR_UNITY_ADS_ANDROID_GAME_ID"; 

    //Admob
    //See https://developers.google.com/admob/android/test-ads
    private const string AD_MOBA_AND_BANNER_ID_TEST = "ca-app-pub-3940256099942544/6300978111";
    /// <summary>
    /// Returned by getAdMobGameId; it is the app ID, while the two constants beside it are ad unit
    /// IDs.
    /// </summary>
    private const string AD_MOBA_AND_GAME_ID_TEST = "ca-app-pub-3940256099942544~3347511713";
    private const string AD_MOBA_AND_VIDEO_REWARD_ID_TEST = "ca-app-pub-3940256099942544/5224354917";

    public string getAdMobBannerId() {
        return AD_MOBA_AND_BANNER_ID_TEST;
    }

    public string getAdMobGameId() {
        return AD_MOBA_AND_GAME_ID_TEST;
    }

    public string getAdMobVideoId() {
        return AD_MOBA_AND_VIDEO_REWARD_ID_TEST;
    }

    public string getUnitAdsGameId() {
        return UNITY_ADS_AND_GAME_ID;
    }
}
