/// <summary>
/// Values a remote config server would send; none is here, so the defaults stand.
/// </summary>
public class RemoteConfig
{
    public static RemoteConfig Instance { get; } = new RemoteConfig();

    /// <summary>
    /// Seconds of play between regular interstitials.
    /// </summary>
    public float AdDelay = 30;
}
