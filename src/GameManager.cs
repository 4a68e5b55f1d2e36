using UnityEngine;

/// <summary>
/// Singleton for game-wide state; the last instance to wake becomes Instance.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    /// <summary>
    /// The no-ads purchase; no store is here, so it stays off.
    /// </summary>
    public bool NoAds { get; set; }

    public bool VipModeEnabled => GameData.Instance.VipMode;

    public int SessionCrashed { get; set; }

    private void Awake()
    {
        Instance = this;
    }
}
