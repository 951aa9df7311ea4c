using UnityEngine;

namespace Game
{
    /// <summary>
    /// Class with settings and constants that can be easily accessed from any script
    /// </summary>
    public class Config
    {
        // Common settings
        public static bool TestMode = false;

        /// <summary>
        /// Title of the game that is shown to user.
        /// </summary>
        public const string Name = "smash friends";

        /// <summary>
        /// Game id that is used for identifying game in bundle links for example.
        /// </summary>
        public const string gameId = "smash_friends";

        /// <summary>
        /// This version is built into ApiURL, giving ".../api/0.0.2/". ApiURL ends with a slash, so
        /// the endpoint paths below start without one.
        /// </summary>
        public const string apiVer = "0.0.2";

        /// <summary>
        /// Url for API requests
        /// </summary>
        public static string ApiURL = "https://mini.valnelia.example/api/" + apiVer + "/";
        /// <summary>
        /// Url of data folder on server
        /// </summary>
        public static string DataUrl = "https://mini.valnelia.example/data/";

        /// <summary>
        /// Static initializers run in textual order, so DataUrl is already set here. Changing
        /// DataUrl at run time does not update BundleURL, because it is concatenated only once.
        /// </summary>
        public static string BundleURL = DataUrl + gameId + "/skins/bundles/android/";

        // App url that is used when sharing the game or rating it.
        public const string AppURL = "http://play.google.com/store/apps/details?id=com.valnelia.smashfriends";

        // Ads

        // Admob
        public const string appId = "ca-app-pub-0000000000000000~0000000000";
        public const string BannerAdUnitId = "ca-app-pub-0000000000000000/0000000000";

        /// <summary>
        /// Admob banner test id
        /// </summary>
        public const string BannerAdUnitTestId = "ca-app-pub-3940256099942544/6300978111";

        // Video, interstitial, banner
        public const string RewardedVideoId = "ca-app-pub-0000000000000000/0000000001";

        /// <summary>
        /// Admob video test id
        /// </summary>
        public const string RewardedVideoTestId = "ca-app-pub-3940256099942544/5224354917";

        public const string InterstitialId = "ca-app-pub-0000000000000000/0000000002";
        public const string InterstitialTestId = "ca-app-pub-3940256099942544/1033173712";

        // UnityAds
        public const string unityAdsId = "UNITY_ADS_GAME_ID";

        // Revmob
        public const string RevMobAndroidId = "REVMOB_ANDROID_APP_ID";
        public const string RevMobIOSId = "REVMOB_IOS_APP_ID";

        // Other
        public const int MaxBundles = 20;

        // Network

        // Common api settings
        public const string ApiCode = "API_CODE_PLACEHOLDER";

        // Endpoints for Game API
        public const string AdEP = "gamead/apprequest";
        public const string SkinEP = "gameskin/apprequest";
        public const string AdTrackEP = "gamead/appaction";
        public const string PurchaseTrackEP = "gameskin/appaction";

        // Main prefs
        public const string SocialActivated = "SocialActivated";
        /// <summary>
        /// These strings are storage keys. Renaming one leaves values already saved under the old
        /// key unread.
        /// </summary>
        public const string Score = "Score";
        public const string Level = "Level";
        public const string GamePlayed = "GamePlayed";
        public const string Sounds = "Sounds";
        public const string Vibration = "Vibration";
        public const string Currency = "Currency";
        public const string LastTimeReward = "LTR";

        public const string OwnedSkins = "OwnedSkins";
        public const string SelectedSkin = "SelectedSkin_";

        // Time award (in seconds)
        public const int CurrencyDefault = 300;
        public const int CurrencyAdReward = 50;
        public const int CurrencyTimeReward = 150;

        /// <summary>
        /// 60 * 60 * 9 = 32,400 seconds, which is nine hours. Unlike the three currency amounts
        /// above, this value is in seconds.
        /// </summary>
        public const int TimeRewardSeconds = 60 * 60 * 9;
        public const float ContinueDuration = 5;

        public const float OffsetSafety = 5;

        public const string Continue = "continue";

        public const string Plus50fake = "plus50fake";
        public const string Plus150fake = "plus150fake";

        /// <summary>
        /// Entries are looked up by position, and indexes 0 and 3 are empty strings. Keep the order
        /// when adding titles.
        /// </summary>
        public static readonly string[] screenTitles = new string[] { "", "Buy for Donuts", "Watch Videos", ""};
        public const string UploadPicture = "Upload Picture";

        /// <summary>
        /// Application.persistentDataPath is read once, when Config's static fields are
        /// initialized. Later reads of SkinsFile reuse that string.
        /// </summary>
        public static string SkinsFile = Application.persistentDataPath + "/skins.dat";

        // Notifications
        public const string RewardNotificationTitle = "Doooughnuts! %F0%9F%8D%A9";
        public const string RewardNotificationMessage = "Your gift is now ready to be taken!";

        public const string ReminderNotificationTitle = "We miss you! %F0%9F%98%A2";
        public const string ReminderNotificationMessage = "Come back and throw some stuff at friends!";
        /// <summary>
        /// The four channels use distinct values from 1 to 4. A new notification kind needs an
        /// unused number.
        /// </summary>
        public const int RewardNotificationChannel = 1;
        public const int ReminderNotificationChannel = 2;
        public const int SkinsNotificationChannel = 3;
        public const int CookiesNotificationChannel = 4;

        public const string SkinsNotificationTitle = "Smash a friend? %F0%9F%98%8F";
        public const string SkinsNotificationMessage = "Okaay... Who shall we smash today?";

        public const string CookiesNotificationTitle = "Throw some sweets? %F0%9F%8D%B0";
        public const string CookiesNotificationMessage = "Choose your weapon and smash your friends!";

        // Skin categories
        public const string FacesCategory = "faces";
        public const string ProjectilesCategory = "projectiles";

        // Page options
        public const int PageSettings = 2;
        public const int PageCurrency = 4;

        // Donut pricing tiers
        public const int CurrencyTier1 = 500;
        public const int CurrencyTier2 = 1200;
        public const int CurrencyTier3 = 2000;

        // Game parameters
        public const float SlingshotAppearSpeed = 0.5f;


        public const int MaxTargets = 20;
        public const int MaxTargetsSingle = 15;

        public const float MaxGenSpeed = 0.35f;
        public const float SpeedLimit = 0.22f;

        public const float ProjectileTime = 0.3f;

        public const int BonusValue = 5; 

        // Special
        public const float SpecialInterval = 5.0f;
        public const float SpecialIntervalVarInitial = 2.0f;
        public const float SpecialIntervalVar = 10.0f;

        public const float SpawnDistanceVar = 5.0f;
    }
}
