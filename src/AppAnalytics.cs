/*
 * Sends level start, finish and fail events to GameAnalytics, named from GameData's CurrentLevel,
 * and sends two milestone events to Facebook. Initialize runs by itself when the game loads, and
 * the Facebook calls are skipped until its init has finished.
 */
using GameAnalyticsSDK;
using Facebook.Unity;
using UnityEngine;

public class AppAnalytics
{
    [RuntimeInitializeOnLoadMethod]
    public static void Initialize()
    {
        Debug.Log("Init App Analytics");
        
        // Submission follows the analytics consent stored at load; this class does not apply later
        // changes.
        GameAnalytics.SetEnabledEventSubmission(GameData.Instance.AnalyticsConsent);
        GameAnalytics.Initialize();
        
        FB.Init(() =>
        {
            Debug.Log("Facebook init completed");
        });
    }

    public static void LevelStart()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level-" + GameData.Instance.CurrentLevel);
    }

    public static void LevelFinish()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level-" + GameData.Instance.CurrentLevel);

        //Facebook
        if (GameData.Instance.CurrentLevel == 24) //24 means level 25
        {
            LogFacebookEvent("Level_25_Completed");
        }
        
        // CurrentLevel counts from zero, as at 24, so 49 is the fiftieth level.
        if (GameData.Instance.CurrentLevel == 49) 
        {
            LogFacebookEvent("Level_50_Completed");
        }
    }
    
    private static void LogFacebookEvent(string logEvent)
    {
        Debug.Log("LogFacebookEvent: " + logEvent);
        // Events raised before Facebook init completes are only written to the log and then lost.
        if (FB.IsInitialized)
        {
            FB.LogAppEvent(logEvent);
        }
    }

    public static void LevelFailed()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level-" + GameData.Instance.CurrentLevel);
    }
}
