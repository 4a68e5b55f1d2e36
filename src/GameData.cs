using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's saved data, loaded from the persistent data path on first use; a fresh install starts with
/// every value off or 0.
/// </summary>
public class GameData
{
    private static GameData instance;

    public int GamesPlayed;
    public int CurrentLevel;
    public bool AdvertisingConsent;
    public bool AnalyticsConsent;
    public bool ConsentDialogShown;

    private bool vipMode;

    public event Action<bool> OnVipModeChanged;

    public static GameData Instance => instance ??= Load();

    private static string FilePath => Path.Combine(Application.persistentDataPath, "GameData.json");

    /// <summary>
    /// VIP mode is a purchase: it is not saved with the rest and only the store may turn it on.
    /// </summary>
    public bool VipMode
    {
        get => vipMode;
        set
        {
            if (vipMode == value)
            {
                return;
            }
            vipMode = value;

            if (OnVipModeChanged != null)
            {
                OnVipModeChanged(value);
            }
        }
    }

    private static GameData Load()
    {
        GameData data = new GameData();
        if (File.Exists(FilePath))
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(FilePath), data);
        }
        return data;
    }

    public void Save()
    {
        File.WriteAllText(FilePath, JsonUtility.ToJson(this));
    }
}
