/*
 * Keeps the horizontal view angle of the reference resolution on any screen: it converts the
 * reference vertical FOV into a horizontal angle and back for the current aspect, and never goes
 * below minFov.
 */
using UnityEngine;

public class CameraFovAdjuster : MonoBehaviour
{
    [SerializeField] private Camera thisCamera;

    [SerializeField] private float defaultFov = 60;
    [SerializeField] private float minFov = 60;
    [SerializeField] private int defaultWidth = 1080;
    [SerializeField] private int defaultHeight = 1920;

    private float hFovRads;

    private void Start()
    {
        float sourceAspect = (float)defaultWidth / defaultHeight;
        float vFovRads = defaultFov * Mathf.Deg2Rad;
        hFovRads = 2 * Mathf.Atan(Mathf.Tan(vFovRads / 2f) * sourceAspect);

        float aspect = (float)Screen.width / Screen.height;
        // Example: 60 degrees at 1080x1920 gives a horizontal angle of about 36 degrees; on a
        // 1080x2400 screen (aspect 0.45) that becomes about 71.6 degrees vertical.
        float vFovNew = 2 * Mathf.Atan(Mathf.Tan(hFovRads / 2f) / aspect);
        thisCamera.fieldOfView = Mathf.Max(minFov, vFovNew * Mathf.Rad2Deg);
    }
}
