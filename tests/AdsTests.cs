/*
 * Drives the scene through Launch and the SDK stubs to check the consent flow, interstitial
 * timing, and rewarded and banner handling. Each test starts with Launch.Fresh, moves time with
 * Scene.Frame, raises MAX callbacks or Java answers directly, and counts requests with
 * Launch.Requests.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = MaxSdkBase.ConsentDialogState;

public class AdsTests
{
    private static bool Active(Scene scene, string name) => scene.Find(name).activeSelf;

    private static Toggle Toggle(Scene scene, string name) => scene.Find(name).GetComponent<Toggle>();

    [Theory]
    [InlineData(State.Applies, true, false)]
    [InlineData(State.DoesNotApply, false, true)]
    [InlineData(State.Unknown, false, false)]
    public void ConsentAtStart_FollowsDialogState(State state, bool screenOpens, bool savedOn)
    {
        Scene scene = Launch.Fresh(state);

        Assert.Equal(screenOpens, Active(scene, "GdprScreen"));
        // A closed screen never ran GdprUI.OnEnable, so its toggles keep the default false; only
        // the Applies case expects both on.
        Assert.Equal(screenOpens, Toggle(scene, "AdvertisingToggle").isOn && Toggle(scene, "AnalyticsToggle").isOn);
        Assert.False(Active(scene, "GdprWarningWindow"));

        // Relaunching reads the saved data; only DoesNotApply saved both consents on, while
        // Applies leaves them off until a choice is accepted.
        Launch.Again();
        Assert.Equal(savedOn, GameData.Instance.AdvertisingConsent);
        Assert.Equal(savedOn, GameData.Instance.AnalyticsConsent);
    }

    [Fact]
    public void ConsentAtStart_AfterDialog_WithAConsentOff_ShowsWarning()
    {
        // The chained assignment sets only ConsentDialogShown and AdvertisingConsent;
        // AnalyticsConsent stays false, so the warning opens instead of the screen.
        Scene scene = Launch.Fresh(State.Applies, d => d.ConsentDialogShown = d.AdvertisingConsent = true);

        Assert.False(Active(scene, "GdprScreen"));
        Assert.True(Active(scene, "GdprWarningWindow"));
    }

    [Fact]
    public void ConsentChoice_IsStoredAndSentToMax_WarnsWhenOff_AndScreenNotShownAgain()
    {
        Scene scene = Launch.Fresh(State.Applies);
        Toggle(scene, "AdvertisingToggle").isOn = false;

        scene.Find("GdprScreen").GetComponent<GdprUI>().Accept();

        Assert.False(Active(scene, "GdprScreen"));
        // Equal against a bool? demands false; null, a consent never sent, fails.
        Assert.Equal(false, MaxSdk.HasUserConsent);
        Assert.True(Active(scene, "GdprWarningWindow"));

        // The dialog was already shown, so the screen stays closed; the stored choice keeps
        // advertising off and analytics on.
        scene = Launch.Again(State.Applies);
        Assert.False(Active(scene, "GdprScreen"));
        Assert.False(GameData.Instance.AdvertisingConsent);
        Assert.True(GameData.Instance.AnalyticsConsent);
    }

    [Fact]
    public void RegularInterstitial_WaitsForAdDelay_RefusedCallKeepsTime()
    {
        Scene scene = Launch.Fresh();
        scene.Frame(20);
        AdsController.Instance.ShowInterstitial();
        Assert.Equal(0, Launch.Requests("int"));

        scene.Frame(10);
        // RemoteConfig's AdDelay is 30 s: at 30 s the first call shows and the second is refused,
        // so the refusal at 20 s must not have reset the wait.
        AdsController.Instance.ShowInterstitial();
        AdsController.Instance.ShowInterstitial();
        Assert.Equal(1, Launch.Requests("int"));
    }

    [Theory]
    [InlineData(0, 9, false)]
    [InlineData(0, 10, true)]
    [InlineData(2, 0, true)]
    public void FreshBootInterstitial_At10Seconds_OrEarlierAfterCrash_ThenRegular(int sessionCrashed, float seconds, bool shown)
    {
        // Traced: with no crash, 9 s shows nothing and the fresh-boot ad shows at 19 s; at 10 s it
        // shows, and the call at 20 s is refused as the regular wait follows; with a crash count
        // of 2 it shows at 0 s.
        Scene scene = Launch.Fresh(saved: d => d.GamesPlayed = 1);
        GameManager.Instance.SessionCrashed = sessionCrashed;
        scene.Frame(seconds);
        AdsController.Instance.ShowInterstitial();
        Assert.Equal(shown ? 1 : 0, Launch.Requests("int"));

        GameManager.Instance.SessionCrashed = 0;
        scene.Frame(10);
        AdsController.Instance.ShowInterstitial();
        Assert.Equal(1, Launch.Requests("int"));
    }

    [Fact]
    public void StoppedTimer_DoesNotCount()
    {
        Scene scene = Launch.Fresh();
        AdsController.Instance.StopTimer();
        // 40 s pass while the timer is stopped; had they counted, the call below would be shown.
        scene.Frame(40);
        AdsController.Instance.ShowInterstitial();
        Assert.Equal(0, Launch.Requests("int"));

        AdsController.Instance.StartTimer();
        // 30 s after StartTimer reach AdDelay.
        scene.Frame(30);
        AdsController.Instance.ShowInterstitial();
        Assert.Equal(1, Launch.Requests("int"));
    }

    [Theory]
    [InlineData(0, 60, true)]
    [InlineData(0, 59, false)]
    [InlineData(1, 60, false)]
    public void ReturnInterstitial_AfterAMinuteAway_UnlessFreshBootPending(int gamesPlayed, float secondsAway, bool shown)
    {
        Scene scene = Launch.Fresh(saved: d => d.GamesPlayed = gamesPlayed);

        scene.Find("AdsController").SendMessage("OnApplicationPause", true);
        // Only realtimeSinceStartup moves, so the regular timer plays no part; 60 s away shows the
        // ad, 59 s does not, and GamesPlayed 1 blocks it even at 60 s.
        Time.realtimeSinceStartup += secondsAway;
        scene.Find("AdsController").SendMessage("OnApplicationPause", false);

        Assert.Equal(shown ? 1 : 0, Launch.Requests("int"));
    }

    [Fact]
    public void Rewarded_JavaReward_CallsCallbackOnce_EvenWithMaxReward()
    {
        Scene scene = Launch.Fresh();
        AdsController ads = AdsController.Instance;
        bool loaded = false;
        ads.OnRewardedLoaded += () => loaded = true;
        int rewards = 0, rewardThread = 0;

        ads.ShowRewarded(() => { rewards++; rewardThread = Environment.CurrentManagedThreadId; });
        // ShowRewarded sends a showvideo request through Java and marks the rewarded ad as
        // playing.
        Assert.Equal(1, Launch.Requests("showvideo"));
        Assert.True(ads.IsRewardedPlaying);

        // Java answers on its own thread; the reward waits for the main thread's next frame.
        Thread java = new Thread(() => UnityPlayerActivity.Current.Answer("rewardedvideo"));
        // Answer goes through the listener that the scene registered with unitySetListener during
        // launch; without one it would throw.
        java.Start();
        java.Join();
        scene.Frame(0.02f);
        // MAX's reward for the same ad follows the Java one; the callback must still have run only
        // once.
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent("id", new MaxSdkBase.Reward());
        Assert.Equal(1, rewards);
        Assert.Equal(Environment.CurrentManagedThreadId, rewardThread);
        Assert.False(ads.IsRewardedPlaying);

        MaxSdkCallbacks.OnRewardedAdLoadedEvent("id");
        Assert.True(loaded);
    }

    [Fact]
    public void Rewarded_Failures_ClearPlaying()
    {
        Scene scene = Launch.Fresh();
        Action[] failures =
        {
            () => { UnityPlayerActivity.Current.Answer("rewardedvideoFailed"); scene.Frame(0); },
            () => MaxSdkCallbacks.OnRewardedAdLoadFailedEvent("id", 204),
            () => MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent("id", -1)
        };
        // Each path follows a fresh ShowRewarded; the Java answer needs Frame(0), which moves no
        // time, while the MAX failures must clear playing at once.
        foreach (Action failure in failures)
        {
            AdsController.Instance.ShowRewarded(() => { });
            failure();
            Assert.False(AdsController.Instance.IsRewardedPlaying);
        }
    }

    [Fact]
    public void Banner_ShownThroughMax_BackOnLoadUnlessNoAds_HiddenOnFailureAndRemove()
    {
        Scene scene = Launch.Fresh();
        AdsController.Instance.ShowBanner();
        // Indexing throws KeyNotFoundException unless CreateBanner ran for this ad unit.
        Assert.True(MaxSdk.Banners["YOUR_BANNER_AD_UNIT_ID"]);

        MaxSdkCallbacks.OnBannerAdLoadedEvent("id");
        Assert.True(Active(scene, "BannerBack"));
        AdsController.Instance.RemoveBanner();
        Assert.False(Active(scene, "BannerBack"));

        MaxSdkCallbacks.OnBannerAdLoadedEvent("id");
        MaxSdkCallbacks.OnBannerAdLoadFailedEvent("id", 204);
        Assert.False(Active(scene, "BannerBack"));

        GameManager.Instance.NoAds = true;
        MaxSdkCallbacks.OnBannerAdLoadedEvent("id");
        Assert.False(Active(scene, "BannerBack"));

        // After the scene reloads, MAX's events reach only the new scene's AdsController.
        scene.Unload();
        scene = Scene.Load();
        // Frame(0) runs the new behaviours' Start. The old BannerBack is destroyed and would throw
        // on SetActive, so an event that still reached the old controller would fail this test.
        scene.Frame(0);
        MaxSdkCallbacks.OnBannerAdLoadedEvent("id");
        Assert.True(Active(scene, "BannerBack"));
    }
}
