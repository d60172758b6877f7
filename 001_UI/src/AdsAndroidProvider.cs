/*
 * Returns the Android ad identifiers through I_AdsKeyProvider: one Unity Ads game ID and the AdMob
 * banner, app and rewarded-video IDs. Each getter returns its private constant unchanged.
 */
using UnityEngine;

internal class AdsAndroidProvider : I_AdsKeyProvider {

    //Unity
    private const string UNITY_ADS_AND_GAME_ID = "YOUR_UNITY_ADS_ANDROID_GAME_ID";

    //Admob
    private const string AD_MOBA_AND_BANNER_ID = "YOUR_ADMOB_ANDROID_BANNER_ID";
    /// <summary>
    /// getAdMobGameId returns this AdMob app ID, not one of the ad unit IDs.
    /// </summary>
    private const string AD_MOBA_AND_GAME_ID = "YOUR_ADMOB_ANDROID_APP_ID";
    private const string AD_MOBA_AND_VIDEO_REWARD_ID = "YOUR_ADMOB_ANDROID_REWARDED_VIDEO_ID";

    public string getAdMobBannerId() {
        return AD_MOBA_AND_BANNER_ID;
    }

    public string getAdMobGameId() {
        return AD_MOBA_AND_GAME_ID;
    }

    public string getAdMobVideoId() {
        return AD_MOBA_AND_VIDEO_REWARD_ID;
    }

    public string getUnitAdsGameId() {
        return UNITY_ADS_AND_GAME_ID;
    }
}
