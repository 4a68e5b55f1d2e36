/*
 * Runs the game's ads through two routes: the MAX SDK, which is initialized in Start and whose
 * interstitial, rewarded and banner handlers are attached once it reports in, and the current
 * Android activity, which receives the show requests for interstitials and rewarded videos as
 * message strings. When the SDK reports in, the stored consent flags in GameData are reconciled
 * with its consent dialog state. Awake sets the static Instance that the Java callback proxy
 * relies on, and messages from that proxy are queued and run in Update. Interstitials are gated by
 * a frame-time counter and by a mode that selects between a delay after boot, a remote delay, and
 * an immediate show when the user returns.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;

public class AdsController : MonoBehaviour
{
    private const string BANNER_AD_ID = "YOUR_BANNER_AD_UNIT_ID";
    private const string INTERSTITIAL_AD_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private const string REWARDED_AD_ID = "YOUR_REWARDED_AD_UNIT_ID";

    /// <summary>
    /// Seconds added in Update while timerEnabled is true; ShowInterstitial compares it with the
    /// delay for the current mode and sets it back to 0 whenever it sends a show request.
    /// </summary>
    private float timeElapsed;
    /// <summary>
    /// Value of Time.realtimeSinceStartup at the latest pause, subtracted on resume to measure how
    /// long the app was away.
    /// </summary>
    private float pauseTime;

    /// <summary>
    /// Backdrop behind the banner, turned on when a banner loads (if ads are not removed and the
    /// setting allows it) and off on a banner load failure or RemoveBanner.
    /// </summary>
    [SerializeField] private GameObject bannerBack; 
    
    /// <summary>
    /// Selects the rule ShowInterstitial applies: Regular waits for the remote AdDelay, FreshBoot
    /// waits a fixed 10 seconds or shows when SessionCrashed is 2, and UserReturn shows at once.
    /// </summary>
    private enum InterstitialType
    {
        Regular,
        FreshBoot,
        UserReturn
    }
    
    private InterstitialType interstitialType = InterstitialType.Regular;
    /// <summary>
    /// While false, Update adds no frame time, so that time does not count toward the interstitial
    /// delay.
    /// </summary>
    private bool timerEnabled = true;
    
    /// <summary>
    /// Holds one callback at a time, so a second ShowRewarded before a reward replaces the first;
    /// ReceiveVideoReward clears it after running it.
    /// </summary>
    private event Action onRewardedSuccessful;
    // Java plugin messages arrive on a Java thread; Update runs them on the main thread.
    private readonly ConcurrentQueue<Action> pluginActions = new ConcurrentQueue<Action>();
    public event Action OnRewardedLoaded;
    
    public static AdsController Instance { get; private set; }
    
    public bool IsRewardedLoaded => true;

    /// <summary>
    /// Set by ShowRewarded and cleared by a reward, a dismissal, a load or display failure, or the
    /// plugin's failure message.
    /// </summary>
    public bool IsRewardedPlaying { get; private set; }

    private void Awake()
    {
        Instance = this;
        
        // A returning player (GamesPlayed above 0) starts in FreshBoot, so the session's first
        // interstitial can come after 10 seconds instead of the remote delay; a first-time player
        // starts in Regular.
        if (GameData.Instance.GamesPlayed > 0)
        {
            interstitialType = InterstitialType.FreshBoot;
        }
        else
        {
            interstitialType = InterstitialType.Regular;
        }
        
        IsRewardedPlaying = false;
        
        // Registers the callback proxy with the current Android activity so the Java side can send
        // messages back; AndroidJavaClass works only in an Android player.
        AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("unitySetListener", new AndroidPluginCallback());
    }

    private void Start()
    {
        // Subscribed before the SDK starts, because OnSdkInitialized may open the consent screen
        // whose result this handler processes.
        GdprUI.OnConsentDialogShownEvent += OnConsentDialogShown;
        InitializeSdk();
    }

    /// <summary>
    /// Leaves the static GDPR and MAX events, so a destroyed instance is no longer called.
    /// </summary>
    private void OnDestroy()
    {
        GdprUI.OnConsentDialogShownEvent -= OnConsentDialogShown;
        MaxSdkCallbacks.OnSdkInitializedEvent -= OnSdkInitialized;
        MaxSdkCallbacks.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
        MaxSdkCallbacks.OnInterstitialLoadFailedEvent -= OnInterstitialFailedEvent;
        MaxSdkCallbacks.OnInterstitialAdFailedToDisplayEvent -= InterstitialFailedToDisplayEvent;
        MaxSdkCallbacks.OnInterstitialHiddenEvent -= OnInterstitialDismissedEvent;
        MaxSdkCallbacks.OnInterstitialDisplayedEvent -= InterstitialDisplayed;
        MaxSdkCallbacks.OnRewardedAdLoadedEvent -= OnRewardedAdLoadedEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent -= OnRewardedAdDismissedEvent;
        MaxSdkCallbacks.OnRewardedAdLoadFailedEvent -= OnRewardedAdFailedEvent;
        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent -= RewardedAdFailedToDisplayEvent;
        MaxSdkCallbacks.OnRewardedAdDisplayedEvent -= RewardedAdDisplayed;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent -= OnRewardedVideoReceivedReward;
        MaxSdkCallbacks.OnBannerAdLoadedEvent -= BannerAdLoaded;
        MaxSdkCallbacks.OnBannerAdLoadFailedEvent -= BannerAdLoadFailed;
    }

    /// <summary>
    /// Runs after the consent screen closes: it warns if either consent was refused, passes the
    /// advertising choice to the SDK, and saves that the dialog was shown so OnSdkInitialized will
    /// not open it again.
    /// </summary>
    private void OnConsentDialogShown()
    {
        Debug.Log("OnConsentDialogShown");
        Debug.Log("AdvertisingConsent: " + GameData.Instance.AdvertisingConsent);
        
        CheckConsents();
        MaxSdkAndroid.SetHasUserConsent(GameData.Instance.AdvertisingConsent);
        
        GameData.Instance.ConsentDialogShown = true;
        GameData.Instance.Save();
    }

    private void CheckConsents()
    {
        Debug.Log("CheckConsents");
        
        if (GameData.Instance.AdvertisingConsent == false || GameData.Instance.AnalyticsConsent == false)
        {
            GdprWarning.Instance.Show();
        }
    }

    private void ApplyAnalyticsConsent()
    {
        Debug.Log("AnalyticsConsent: " + GameData.Instance.AnalyticsConsent);
    }
    
    private void Update()
    {
        if (timerEnabled)
        {
            timeElapsed += Time.deltaTime;
        }

        // Drains the whole queue each frame; an action enqueued while the loop runs is picked up
        // in the same frame.
        while (pluginActions.TryDequeue(out Action action))
        {
            action();
        }
    }

    public void StartTimer()
    {
        timerEnabled = true;
    }

    public void StopTimer()
    {
        timerEnabled = false;
    }
 
    private void InitializeSdk()
    {
        Debug.Log("InitializeSdk");
        
        // Attached before the call so the handler is in place whenever the SDK raises the event.
        MaxSdkCallbacks.OnSdkInitializedEvent += OnSdkInitialized;
        MaxSdk.InitializeSdk();
    }

    /// <summary>
    /// Only attaches handlers; a second call attaches them again and each event then runs its
    /// handler twice.
    /// </summary>
    public void InitializeInterstitialAds()
    {
        Debug.Log("InitializeInterstitialAds");
        
        // Attach callback
        MaxSdkCallbacks.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
        MaxSdkCallbacks.OnInterstitialLoadFailedEvent += OnInterstitialFailedEvent;
        MaxSdkCallbacks.OnInterstitialAdFailedToDisplayEvent += InterstitialFailedToDisplayEvent;
        MaxSdkCallbacks.OnInterstitialHiddenEvent += OnInterstitialDismissedEvent;
        MaxSdkCallbacks.OnInterstitialDisplayedEvent += InterstitialDisplayed;
    }

    private void LoadInterstitial()
    {
        Debug.Log("LoadInterstitial");
    }

    private void OnInterstitialLoadedEvent(string adUnitId)
    {
        Debug.Log("OnInterstitialLoadedEvent: " + adUnitId);
    }

    private void OnInterstitialFailedEvent(string adUnitId, int errorCode)
    {
        Debug.Log($"OnInterstitialFailedEvent: {adUnitId} {errorCode}");
        // Interstitial ad failed to load. We recommend re-trying in 3 seconds.
        Invoke(nameof(LoadInterstitial), 3);
    }
    
    private void InterstitialFailedToDisplayEvent(string adUnitId, int errorCode)
    {
        Debug.Log($"InterstitialFailedToDisplayEvent: {adUnitId} {errorCode}");
    }
    
    private void OnInterstitialDismissedEvent(string adUnitId)
    {
        Debug.Log("OnInterstitialDismissedEvent: " + adUnitId);
    }
    
    private void InterstitialDisplayed(string adUnitId)
    {
        Debug.Log("InterstitialDisplayed: " + adUnitId);
    }

    public void InitializeRewardedAds()
    {
        Debug.Log("InitializeRewardedAds");
        
        // Attach callback
        MaxSdkCallbacks.OnRewardedAdLoadedEvent += OnRewardedAdLoadedEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent += OnRewardedAdDismissedEvent;
        MaxSdkCallbacks.OnRewardedAdLoadFailedEvent += OnRewardedAdFailedEvent;
        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += RewardedAdFailedToDisplayEvent;
        MaxSdkCallbacks.OnRewardedAdDisplayedEvent += RewardedAdDisplayed;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += OnRewardedVideoReceivedReward;
    }

    private void LoadRewardedAd()
    {
        Debug.Log("LoadRewardedAd");
    }

    private void OnRewardedAdLoadedEvent(string adUnitId)
    {
        Debug.Log("OnRewardedAdLoadedEvent: " + adUnitId);

        // Rewarded ad is ready for you to show.
        if (OnRewardedLoaded != null)
        {
            OnRewardedLoaded();
        }
    }

    private void OnRewardedAdDismissedEvent(string adUnitId)
    {
        Debug.Log("OnRewardedAdDismissedEvent: " + adUnitId);
        
        IsRewardedPlaying = false;
    }

    private void OnRewardedAdFailedEvent(string adUnitId, int errorCode)
    {
        Debug.Log($"OnRewardedAdFailedEvent: {adUnitId} {errorCode}");
        // Rewarded ad failed to load. We recommend re-trying in 3 seconds.
        
        IsRewardedPlaying = false;
        
        Invoke(nameof(LoadRewardedAd), 3);
    }

    private void RewardedAdFailedToDisplayEvent(string adUnitId, int errorCode)
    {
        Debug.Log($"RewardedAdFailedToDisplayEvent: {adUnitId} {errorCode}");
        
        IsRewardedPlaying = false;
    }
    
    private void RewardedAdDisplayed(string adUnitId)
    {
        Debug.Log("RewardedAdDisplayed: " + adUnitId);
    }

    private void OnRewardedVideoReceivedReward(string adUnitId, MaxSdkBase.Reward reward)
    {
        Debug.Log($"OnRewardedVideoReceivedReward: {adUnitId} {reward}");
        
        ReceiveVideoReward();
    }
    
    public void InitializeBannerAds()
    {
        Debug.Log("InitializeBannerAds");
        
        // Attach callback
        MaxSdkCallbacks.OnBannerAdLoadedEvent += BannerAdLoaded;
        MaxSdkCallbacks.OnBannerAdLoadFailedEvent += BannerAdLoadFailed;
        // The banner is created at bottom center here; ShowBanner displays it under the same ad
        // unit id.
        MaxSdk.CreateBanner(BANNER_AD_ID, MaxSdkBase.BannerPosition.BottomCenter);
    }

    public void ShowBanner()
    {
        MaxSdk.ShowBanner(BANNER_AD_ID);
    }

    private void BannerAdLoaded(string adUnitId)
    {
        Debug.Log("BannerAdLoaded: " + adUnitId);
        if (!GameManager.Instance.NoAds && GameSettings.Instance.BannerBackEnabled)
        {
            bannerBack.SetActive(true);
        }
    }

    private void BannerAdLoadFailed(string adUnitId, int errorCode)
    {
        Debug.Log($"BannerAdLoadFailed: {adUnitId} {errorCode}");
        bannerBack.SetActive(false);
    }

    private void OnSdkInitialized(MaxSdkBase.SdkConfiguration sdkConfiguration)
    {
        Debug.Log("OnSdkInitialized: " + sdkConfiguration);
        
        Debug.Log("ConsentDialogShown: " + GameData.Instance.ConsentDialogShown);
        
        // An Unknown state skips consent handling entirely, but the ad formats below are still set
        // up.
        if (sdkConfiguration.ConsentDialogState != MaxSdkBase.ConsentDialogState.Unknown)
        {
            if (sdkConfiguration.ConsentDialogState == MaxSdkBase.ConsentDialogState.Applies)
            {
                // When the dialog applies and has not been shown yet, both consents are preset to
                // true before the GDPR screen opens; nothing is saved here, and
                // OnConsentDialogShown saves whatever the screen leaves.
                if (GameData.Instance.ConsentDialogShown == false)
                {
                    GameData.Instance.AdvertisingConsent = true;
                    GameData.Instance.AnalyticsConsent = true;
                    UIManager.ShowScreen(EScreenType.GdprScreen);
                }
            }
            else if(GameData.Instance.AdvertisingConsent == false || GameData.Instance.AnalyticsConsent == false)
            {
                // When the dialog does not apply, any stored refusal is reset to true and saved.
                GameData.Instance.AdvertisingConsent = true;
                GameData.Instance.AnalyticsConsent = true;
                GameData.Instance.Save();
            }
            // Both consents are true after the two branches that set them, so the warning appears
            // only under Applies when the dialog was already shown and a refusal is stored.
            CheckConsents();
        }

        // Each ad format has its handlers attached only if its own GameSettings flag is on.
        if (GameSettings.Instance.InterstitialEnabled)
        {
            InitializeInterstitialAds();
        }

        if (GameSettings.Instance.RewardedEnabled)
        {
            InitializeRewardedAds();
        }

        if (GameSettings.Instance.BannerEnabled)
        {
            InitializeBannerAds();
        }
        
        ApplyAnalyticsConsent();
    }

    /// <summary>
    /// Runs the stored callback once and clears it, so a second reward notice (from MAX or the
    /// plugin) without a new ShowRewarded grants nothing.
    /// </summary>
    private void ReceiveVideoReward()
    {
        if (onRewardedSuccessful != null)
        {
            onRewardedSuccessful();
        }
        onRewardedSuccessful = null;
        
        IsRewardedPlaying = false;
    }

    /// <summary>
    /// Stores the callback and sends "showvideo" to the Java side; the reward returns through the
    /// MAX reward event or the plugin's "rewardedvideo" message.
    /// </summary>
    public void ShowRewarded(Action onSuccessful)
    {
        Debug.Log("ShowRewarded");
        
        onRewardedSuccessful = onSuccessful;

        IsRewardedPlaying = true;
        
        AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("unityCallJava", "showvideo");
    }

    public void ShowInterstitial()
    {
        Debug.Log("ShowInterstitial");
        
        Debug.Log("InterstitialType: " + interstitialType);
      
        bool canShow = false;
        // Example: in Regular mode with AdDelay 30, a call at timeElapsed 25 shows nothing and the
        // counter keeps running; a call at 31 shows and restarts it from 0.
        switch (interstitialType)
        {
            case InterstitialType.Regular:
                if (timeElapsed >= RemoteConfig.Instance.AdDelay)
                {
                    canShow = true;
                }

                break;
            
            case InterstitialType.FreshBoot:
                if (timeElapsed >= 10f || GameManager.Instance.SessionCrashed == 2)
                {
                    canShow = true;
                }
                break;
            
            case InterstitialType.UserReturn:
                canShow = true;
                break;
        }
        
        if (canShow)
        {
            timeElapsed = 0;
            
            AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("unityCallJava", "int");

            // Only a request that is actually sent returns the mode to Regular, so FreshBoot and
            // UserReturn each affect one interstitial.
            interstitialType = InterstitialType.Regular;
        }
    }

    public void RemoveBanner()
    {
        bannerBack.SetActive(false);
    }
    
    /// <summary>
    /// On pause it records the time; on resume after 60 or more seconds away it switches to
    /// UserReturn and shows at once, unless the mode is still FreshBoot or the setting is off.
    /// Example: paused at 100 s and resumed at 170 s gives 70, so the interstitial shows.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause: " + pause);
        Debug.Log("pauseTime: " + pauseTime);
        Debug.Log("realtimeSinceStartup: " + Time.realtimeSinceStartup);
        
        if (pause == false)
        {
            if (interstitialType != InterstitialType.FreshBoot && 
                GameSettings.Instance.UserReturnIntersitital &&
                Time.realtimeSinceStartup - pauseTime >= 60)
            {
                interstitialType = InterstitialType.UserReturn;
                ShowInterstitial();
            }
        }
        else
        {
            pauseTime = Time.realtimeSinceStartup;
        }
    }
    
    public void OnShowRewardedFailed()
    {
        IsRewardedPlaying = false;
    }
    
    /// <summary>
    /// Implements the Java interface named in its constructor; the Java side passes message strings
    /// to call, cache messages are accepted and ignored, and unknown strings do nothing.
    /// </summary>
    public class AndroidPluginCallback: AndroidJavaProxy
    {
        public AndroidPluginCallback(): base("com.selvolor.div.JavaCallUnity") {}

        public void call(string msg)
        {
            if (msg.Equals("haveAdCache"))
            {
                
            }
            else if (msg.Equals("noAdCache"))
            {
                
            }
            else if (msg.Equals("rewardedvideo"))
            {
                // Queued for the main thread's next Update; depends on Instance being set.
                Instance.pluginActions.Enqueue(Instance.ReceiveVideoReward);
            }
            else if (msg.Equals("rewardedvideoFailed"))
            {
                Instance.pluginActions.Enqueue(Instance.OnShowRewardedFailed);
            }
        }
    }
}
