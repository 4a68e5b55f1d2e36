// Stand-in for the AppLovin MAX ad SDK: no ads are served. InitializeSdk reports the consent state that the host
// sets; the callbacks are plain delegate fields, so the host and tests raise them as the native SDK would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaxSdkBase
{
    public enum ConsentDialogState
    {
        Unknown,
        Applies,
        DoesNotApply
    }

    public enum BannerPosition
    {
        BottomCenter
    }

    public class SdkConfiguration
    {
        public ConsentDialogState ConsentDialogState;

        public override string ToString() => "ConsentDialogState: " + ConsentDialogState;
    }

    public class Reward
    {
    }
}

public class MaxSdkAndroid : MaxSdkBase
{
    /// <summary>The consent last passed to MAX; none before the first call.</summary>
    public static bool? HasUserConsent;

    public static void SetHasUserConsent(bool hasUserConsent)
    {
        Debug.Log("MAX SetHasUserConsent: " + hasUserConsent);
        HasUserConsent = hasUserConsent;
    }
}

public class MaxSdk : MaxSdkAndroid
{
    /// <summary>What the ad service reports for this user; the host sets it.</summary>
    public static ConsentDialogState ConsentState = ConsentDialogState.Unknown;

    /// <summary>Created banners by ad unit, with whether each is shown.</summary>
    public static readonly Dictionary<string, bool> Banners = new Dictionary<string, bool>();

    public static void InitializeSdk()
    {
        MaxSdkCallbacks.OnSdkInitializedEvent?.Invoke(new SdkConfiguration { ConsentDialogState = ConsentState });
    }

    public static void CreateBanner(string adUnitId, BannerPosition bannerPosition)
    {
        Debug.Log($"MAX CreateBanner: {adUnitId} {bannerPosition}");
        Banners[adUnitId] = false;
    }

    public static void ShowBanner(string adUnitId)
    {
        Debug.Log("MAX ShowBanner: " + adUnitId);
        if (Banners.ContainsKey(adUnitId))
        {
            Banners[adUnitId] = true;
        }
    }
}

public static class MaxSdkCallbacks
{
    public static Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;

    public static Action<string> OnInterstitialLoadedEvent;
    public static Action<string, int> OnInterstitialLoadFailedEvent;
    public static Action<string, int> OnInterstitialAdFailedToDisplayEvent;
    public static Action<string> OnInterstitialHiddenEvent;
    public static Action<string> OnInterstitialDisplayedEvent;

    public static Action<string> OnRewardedAdLoadedEvent;
    public static Action<string> OnRewardedAdHiddenEvent;
    public static Action<string, int> OnRewardedAdLoadFailedEvent;
    public static Action<string, int> OnRewardedAdFailedToDisplayEvent;
    public static Action<string> OnRewardedAdDisplayedEvent;
    public static Action<string, MaxSdkBase.Reward> OnRewardedAdReceivedRewardEvent;

    public static Action<string> OnBannerAdLoadedEvent;
    public static Action<string, int> OnBannerAdLoadFailedEvent;
}
