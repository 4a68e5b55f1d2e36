using UnityEngine;

/// <summary>
/// Opens the game's screens; the last instance to wake serves ShowScreen.
/// </summary>
public class UIManager : MonoBehaviour
{
    [SerializeField] private GameObject gdprScreen;

    private static UIManager instance;

    private void Awake()
    {
        instance = this;
    }

    public static void ShowScreen(EScreenType screenType)
    {
        Debug.Log("ShowScreen: " + screenType);

        if (screenType == EScreenType.GdprScreen)
        {
            instance.gdprScreen.SetActive(true);
        }
    }
}
