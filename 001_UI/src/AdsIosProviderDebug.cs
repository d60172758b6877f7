/*
 * iOS provider for debug builds: the AdMob getters return iOS test identifiers in place of real
 * ones, so banners and rewarded videos load as test ads. The Unity Ads game ID is identical to the
 * release iOS provider's value.
 */
using UnityEngine;

internal class AdsIosProviderDebug : I_AdsKeyProvider {

    //Unity
    private const string UNITY_ADS_IOS_GAME_ID = "YOUR_UNITY_ADS_IOS_GAME_ID";

    //Admob
    //See https://developers.google.com/admob/android/test-ads
    //See https://developers.google.com/admob/unity/test-ads
    private const string AD_MOBA_IOS_BANNER_ID_TEST = "ca-app-pub-3940256099942544/2934735716"; 
    /// <summary>
    /// Returned by getAdMobGameId; it is the app ID, while the other two constants are ad unit IDs.
    /// </summary>
    private const string AD_MOBA_IOS_GAME_ID_TEST = "ca-app-pub-3940256099942544~1458002511";
    private const string AD_MOBA_IOS_VIDEO_REWARD_ID_TEST = "ca-app-pub-3940256099942544/1712485313";

    public string getAdMobBannerId() {
        return AD_MOBA_IOS_BANNER_ID_TEST;
    }

    public string getAdMobGameId() {
        return AD_MOBA_IOS_GAME_ID_TEST;
    }

    public string getAdMobVideoId() {
        return AD_MOBA_IOS_VIDEO_REWARD_ID_TEST;
    }

    public string getUnitAdsGameId() {
        return UNITY_ADS_IOS_GAME_ID;
    }
}
