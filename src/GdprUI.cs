using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GDPR screen: its toggles start from the stored consents; accepting stores them and closes the screen.
/// </summary>
public class GdprUI : MonoBehaviour
{
    [SerializeField] private Toggle advertisingToggle;
    [SerializeField] private Toggle analyticsToggle;

    public static event Action OnConsentDialogShownEvent;

    private void OnEnable()
    {
        advertisingToggle.isOn = GameData.Instance.AdvertisingConsent;
        analyticsToggle.isOn = GameData.Instance.AnalyticsConsent;
    }

    /// <summary>
    /// The accept button's action.
    /// </summary>
    public void Accept()
    {
        GameData.Instance.AdvertisingConsent = advertisingToggle.isOn;
        GameData.Instance.AnalyticsConsent = analyticsToggle.isOn;

        gameObject.SetActive(false);

        if (OnConsentDialogShownEvent != null)
        {
            OnConsentDialogShownEvent();
        }
    }
}
