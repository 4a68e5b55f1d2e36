/*
 * Sets a 1080 by 2400 screen and an Applies consent state, loads the scene, then plays 300 frames
 * of 1/60 s.
 */
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Screen.width = 1080;
        Screen.height = 2400;
        MaxSdk.ConsentState = MaxSdkBase.ConsentDialogState.Applies;

        Scene scene = Scene.Load();
        for (int i = 0; i < 300; i++)
        {
            scene.Frame(1f / 60f);
        }
        Debug.Log("Scene ended after 300 frames");
    }
}
