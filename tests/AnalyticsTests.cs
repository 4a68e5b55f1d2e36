/*
 * Checks that startup sets GameAnalytics submission from the stored analytics consent and
 * initialises GameAnalytics and Facebook. It also checks that AppAnalytics level events carry the
 * stored CurrentLevel, with Facebook completion milestones logged only once Facebook is
 * initialised.
 */
using Facebook.Unity;
using GameAnalyticsSDK;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void Startup_SubmitsPerStoredAnalyticsConsent_AndInitialisesFacebook()
    {
        Launch.Fresh(saved: d => d.AnalyticsConsent = false);

        Assert.False(GameAnalytics.EventSubmissionEnabled);
        Assert.True(GameAnalytics.Initialized);
        Assert.True(FB.IsInitialized);

        Launch.Fresh(saved: d => d.AnalyticsConsent = true);

        Assert.True(GameAnalytics.EventSubmissionEnabled);
    }

    [Fact]
    public void LevelEvents_ReportCurrentLevel_AndFinishingAt24LogsLevel25()
    {
        Launch.Fresh(saved: d => d.CurrentLevel = 24);
        // Clearing after launch means only the three calls below are compared.
        GameAnalytics.Events.Clear();
        FB.AppEvents.Clear();

        AppAnalytics.LevelStart();
        AppAnalytics.LevelFinish();
        AppAnalytics.LevelFailed();

        Assert.Equal(new[] { "Start Level-24", "Complete Level-24", "Fail Level-24" }, GameAnalytics.Events);
        // Finishing level 24 logs the Facebook milestone for level 25, one above CurrentLevel.
        Assert.Equal(new[] { "Level_25_Completed" }, FB.AppEvents);
    }

    [Theory]
    [InlineData(49, true, new[] { "Level_50_Completed" })]
    [InlineData(25, true, new string[0])]
    [InlineData(49, false, new string[0])]
    public void LevelFinish_LogsFacebookMilestones_DroppedBeforeFacebookInit(int level, bool facebookInitialized, string[] expected)
    {
        Launch.Fresh(saved: d => d.CurrentLevel = level);
        // This is cleared after launch to play the time before Facebook's init; a finish then logs
        // nothing, even at 49.
        FB.IsInitialized = facebookInitialized;
        FB.AppEvents.Clear();

        AppAnalytics.LevelFinish();

        Assert.Equal(expected, FB.AppEvents);
    }
}
