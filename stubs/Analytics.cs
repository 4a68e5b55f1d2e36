// Stand-ins for the GameAnalytics and Facebook SDKs: nothing is sent; they keep and log what they would send.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static bool EventSubmissionEnabled, Initialized;
        public static readonly List<string> Events = new List<string>();

        public static void SetEnabledEventSubmission(bool flag)
        {
            EventSubmissionEnabled = flag;
        }

        public static void Initialize()
        {
            Debug.Log("GameAnalytics initialised, event submission " + EventSubmissionEnabled);
            Initialized = true;
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log($"GameAnalytics progression: {progressionStatus} {progression01}");
            Events.Add($"{progressionStatus} {progression01}");
        }
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Init completes at once here; a test may clear it to play the time before that.</summary>
        public static bool IsInitialized;
        public static readonly List<string> AppEvents = new List<string>();

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void LogAppEvent(string logEvent)
        {
            Debug.Log("Facebook app event: " + logEvent);
            AppEvents.Add(logEvent);
        }
    }
}
