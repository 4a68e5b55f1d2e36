/// <summary>
/// Switches for the ad formats.
/// </summary>
public class GameSettings
{
    public static GameSettings Instance { get; } = new GameSettings();

    public bool InterstitialEnabled = true;
    public bool RewardedEnabled = true;
    public bool BannerEnabled = true;
    public bool BannerBackEnabled = true;
    public bool UserReturnIntersitital = true;
}
