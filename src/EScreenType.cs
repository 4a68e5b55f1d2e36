/// <summary>
/// Screens that UIManager.ShowScreen can open; GdprScreen is the only one.
/// </summary>
public enum EScreenType
{
    GdprScreen
}
