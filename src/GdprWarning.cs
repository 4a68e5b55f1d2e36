using UnityEngine;

/// <summary>
/// Singleton that warns the player when a consent is off; the last instance to wake becomes Instance.
/// </summary>
public class GdprWarning : MonoBehaviour
{
    [SerializeField] private GameObject window;

    public static GdprWarning Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        Debug.Log("GdprWarning.Show");
        window.SetActive(true);
    }
}
