/*
 * Picks one fixed table of ad identifiers, for either the iOS or the Android side and for either a
 * debug or a release build, when AdsKeyProvider is constructed. The four IAdsKeyProvider
 * properties then forward to that table. Each nested provider holds its values as constants, so a
 * change of ids means editing those constants. Application.platform and Debug.isDebugBuild are
 * read only in the constructor, so a given instance never switches tables.
 */
using Core;
using Core.Attributes;
using UnityEngine;

namespace Ads
{
    /// <summary>
    /// Answers every id with a fixed marker string instead of a real id; the video id carries a
    /// different marker from the other three.
    /// </summary>
    internal class AdsUnknown: IAdsKeyProvider
    {
        public string AdMobBannerId => "unused";
        public string AdMobGameId => "unused";
        public string AdMobVideoId => "unexpected_platform";
        public string UnitAdsGameId => "unused";
    }
    
    [CoreRegister]
    public class AdsKeyProvider : IAdsKeyProvider
    {
        #region Android
        /// <summary>
        /// Inside AdsKeyProvider this nested class hides the namespace-level AdsUnknown, so the
        /// bare name AdsUnknown there refers to this one.
        /// </summary>
        class AdsUnknown: IAdsKeyProvider
        {
            public string AdMobBannerId => "unused";
            public string AdMobGameId => "unused";
            public string AdMobVideoId => "unexpected_platform";
            public string UnitAdsGameId => "unused";
        }
        
        /// <summary>
        /// Release table for every platform other than iOS; the constructor selects it whenever the
        /// build is not a debug build.
        /// </summary>
        class AdsAndroidProvider : IAdsKeyProvider
        {
            const string UNITY_ADS_AND_GAME_ID = "<UNITY_ADS_ANDROID_GAME_ID>";
            const string AD_MOBA_AND_BANNER_ID = "<ADMOB_ANDROID_BANNER_UNIT_ID>";
            const string AD_MOBA_AND_GAME_ID = "<ADMOB_ANDROID_APP_ID>";
            const string AD_MOBA_AND_VIDEO_REWARD_ID = "<ADMOB_ANDROID_REWARDED_UNIT_ID>";

            public string UnitAdsGameId => UNITY_ADS_AND_GAME_ID;
            public string AdMobBannerId => AD_MOBA_AND_BANNER_ID;
            public string AdMobGameId => AD_MOBA_AND_GAME_ID;
            public string AdMobVideoId => AD_MOBA_AND_VIDEO_REWARD_ID;
        }
        
        /// <summary>
        /// Keeps the same Unity Ads game id as AdsAndroidProvider, so only the three AdMob values
        /// differ between debug and release.
        /// </summary>
        class AdsAndroidProviderDebug : IAdsKeyProvider
        {
            const string UNITY_ADS_AND_GAME_ID = "<UNITY_ADS_ANDROID_GAME_ID>";
            const string AD_MOBA_AND_BANNER_ID = "ca-app-pub-3940256099942544/6300978111";
            /// <summary>
            /// AdMob app ids use the "~" form and ad unit ids the "/" form, so this value must stay
            /// distinct from the banner and reward ids.
            /// </summary>
            const string AD_MOBA_AND_GAME_ID = "ca-app-pub-3940256099942544~3347511713";
            const string AD_MOBA_AND_VIDEO_REWARD_ID = "ca-app-pub-3940256099942544/5224354917";

            public string AdMobBannerId => AD_MOBA_AND_BANNER_ID;
            public string AdMobGameId => AD_MOBA_AND_GAME_ID;
            public string AdMobVideoId => AD_MOBA_AND_VIDEO_REWARD_ID;
            public string UnitAdsGameId => UNITY_ADS_AND_GAME_ID;
        }
        #endregion

        #region Ios
        /// <summary>
        /// Release table used only when Application.platform is IPhonePlayer and the build is not a
        /// debug build.
        /// </summary>
        class AdsIosProvider : IAdsKeyProvider
        {
            const string UNITY_ADS_IOS_GAME_ID = "<UNITY_ADS_IOS_GAME_ID>";
            const string AD_MOBA_IOS_BANNER_ID = "<ADMOB_IOS_BANNER_UNIT_ID>";
            const string AD_MOBA_IOS_GAME_ID = "<ADMOB_IOS_APP_ID>";
            const string AD_MOBA_IOS_VIDEO_REWARD_ID = "<ADMOB_IOS_REWARDED_UNIT_ID>";

            public string AdMobBannerId => AD_MOBA_IOS_BANNER_ID;
            public string AdMobGameId => AD_MOBA_IOS_GAME_ID;
            public string AdMobVideoId => AD_MOBA_IOS_VIDEO_REWARD_ID;
            public string UnitAdsGameId => UNITY_ADS_IOS_GAME_ID;
        }

        /// <summary>
        /// Like the Android debug table, it keeps the release Unity Ads game id and swaps only the
        /// AdMob ids.
        /// </summary>
        class AdsIosProviderDebug : IAdsKeyProvider
        {
            const string UNITY_ADS_IOS_GAME_ID = "<UNITY_ADS_IOS_GAME_ID>";
            const string AD_MOBA_IOS_BANNER_ID = "ca-app-pub-3940256099942544/2934735716";
            const string AD_MOBA_IOS_GAME_ID = "ca-app-pub-3940256099942544~1458002511";
            const string AD_MOBA_IOS_VIDEO_REWARD_ID = "ca-app-pub-3940256099942544/1712485313";

            public string AdMobBannerId => AD_MOBA_IOS_BANNER_ID;
            public string AdMobGameId => AD_MOBA_IOS_GAME_ID;
            public string AdMobVideoId => AD_MOBA_IOS_VIDEO_REWARD_ID;
            public string UnitAdsGameId => UNITY_ADS_IOS_GAME_ID;
        }
        #endregion

        /// <summary>
        /// Assigned once in the constructor and never replaced; all four public properties read
        /// through it.
        /// </summary>
        private readonly IAdsKeyProvider _provider;

        public AdsKeyProvider()
        {
            // iOS devices get the iOS providers; every other platform gets the Android providers.
            // Debug builds get the sample AdMob ids.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                _provider = !Debug.isDebugBuild ? new AdsIosProvider() : (IAdsKeyProvider) new AdsIosProviderDebug();
            else
                _provider = !Debug.isDebugBuild ? new AdsAndroidProvider() : (IAdsKeyProvider) new AdsAndroidProviderDebug();
        }
        
        public string AdMobGameId => _provider.AdMobGameId;

        public string UnitAdsGameId => _provider.UnitAdsGameId;

        public string AdMobVideoId => _provider.AdMobVideoId;

        public string AdMobBannerId => _provider.AdMobBannerId;
    }
}
