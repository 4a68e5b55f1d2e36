using System;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game through the scene that host/ builds. Static state outlives a scene, as in Unity, so a
/// launch resets what a new process would start without.
/// </summary>
public static class Launch
{
    /// <summary>A fresh install, with what <paramref name="saved"/> stores saved before the launch.</summary>
    public static Scene Fresh(MaxSdkBase.ConsentDialogState consentState = MaxSdkBase.ConsentDialogState.Unknown, Action<GameData> saved = null)
    {
        GameData data = new GameData();
        saved?.Invoke(data);
        data.Save();
        return Again(consentState);
    }

    /// <summary>The next launch: GameData is loaded afresh from its file.</summary>
    public static Scene Again(MaxSdkBase.ConsentDialogState consentState = MaxSdkBase.ConsentDialogState.Unknown)
    {
        typeof(GameData).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        foreach (FieldInfo field in typeof(MaxSdkCallbacks).GetFields().Concat(typeof(GdprUI).GetFields(BindingFlags.Static | BindingFlags.NonPublic)))
        {
            field.SetValue(null, null);
        }
        MaxSdk.ConsentState = consentState;
        MaxSdk.HasUserConsent = null;
        MaxSdk.Banners.Clear();
        UnityPlayerActivity.Current = new UnityPlayerActivity();
        GameAnalytics.Initialized = false;
        FB.IsInitialized = false;
        Time.time = Time.realtimeSinceStartup = 0;

        Scene scene = Scene.Load();
        scene.Frame(0);
        return scene;
    }

    public static int Requests(string request) => UnityPlayerActivity.Current.Requests.Count(r => r == request);
}
