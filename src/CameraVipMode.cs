using UnityEngine;

public class CameraVipMode : MonoBehaviour
{
    [SerializeField] private GameObject standardCamera;
    [SerializeField] private GameObject vipCamera;

    /// <summary>
    /// Subscribes in Awake and unsubscribes in OnDestroy, so GameData keeps no reference to this
    /// object after it is destroyed.
    /// </summary>
    private void Awake()
    {
        GameData.Instance.OnVipModeChanged += OnVipModeChanged;
    }

    private void OnDestroy()
    {
        GameData.Instance.OnVipModeChanged -= OnVipModeChanged;
    }

    private void OnVipModeChanged(bool enabled)
    {
        UpdateCameraSettings(enabled);
    }
    
    private void Start()
    {
        // Start sets the initial state, because the event only reports changes.
        UpdateCameraSettings(GameManager.Instance.VipModeEnabled);
    }

    private void UpdateCameraSettings(bool vipModeEnabled)
    {
        standardCamera.SetActive(!vipModeEnabled);
        vipCamera.SetActive(vipModeEnabled);
    }
}
