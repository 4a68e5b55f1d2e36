/*
 * Checks camera placement, field of view, camera switching and collision sounds in scenes built by
 * Launch.Fresh, which resets static state and runs one zero-length frame first. Screen size is set
 * before each launch because the camera's offset and field of view are taken from it, and
 * GameData.Instance.VipMode chooses which of the two cameras is active.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class CameraAndSoundTests
{
    [Fact]
    public void CameraFollow_AlignsOnEnable_FollowsForwardOnly_BackTooInVipMode()
    {
        Screen.width = 1080;
        Screen.height = 2400;
        Scene scene = Launch.Fresh();
        Transform player = scene.Find("Player").transform;
        // The offset's x of 2 is scaled by 0.8 for a 1080x2400 screen against 1080x1920, so the aligned
        // camera sits 1.6 behind the player at 3.
        Assert.Equal(1.4f, scene.Find("StandardCamera").transform.position.x, 3);

        player.position = new Vector3(10, 0, 0);
        scene.Frame(0.02f);
        Assert.Equal(8.4f, scene.Find("StandardCamera").transform.position.x, 3);

        // Moving the player back from 10 to 5 leaves the standard camera at 8.4, so it only
        // follows forward.
        player.position = new Vector3(5, 0, 0);
        scene.Frame(0.02f);
        Assert.Equal(8.4f, scene.Find("StandardCamera").transform.position.x, 3);

        // Enabling VipCamera aligns it to the player at 5, giving 5 - 1.6 = 3.4, a move backwards
        // the standard camera refused.
        GameData.Instance.VipMode = true;
        scene.Frame(0.02f);
        Assert.Equal(3.4f, scene.Find("VipCamera").transform.position.x, 3);
    }

    [Theory]
    [InlineData(1080, 2400, 71.6f)]
    [InlineData(1440, 1920, 60f)]
    public void CameraFov_KeepsReferenceHorizontalFov_NeverBelowMin(int width, int height, float fov)
    {
        Screen.width = width;
        Screen.height = height;
        // The 1440x1920 case expects exactly 60, the floor named in the test.
        Scene scene = Launch.Fresh();

        Assert.Equal(fov, scene.Find("StandardCamera").GetComponent<Camera>().fieldOfView, 1);
    }

    [Fact]
    public void CameraVipMode_SwitchesCamerasOnEachChange()
    {
        Scene scene = Launch.Fresh();
        Assert.True(scene.Find("StandardCamera").activeSelf);
        Assert.False(scene.Find("VipCamera").activeSelf);

        GameData.Instance.VipMode = true;
        Assert.False(scene.Find("StandardCamera").activeSelf);
        Assert.True(scene.Find("VipCamera").activeSelf);

        GameData.Instance.VipMode = false;
        Assert.True(scene.Find("StandardCamera").activeSelf);
        Assert.False(scene.Find("VipCamera").activeSelf);

        // GameData outlives the scene; a change after the unload must not reach the destroyed cameras.
        scene.Unload();
        // The test passes only if this setter throws nothing once the cameras are gone.
        GameData.Instance.VipMode = true;
    }

    [Fact]
    public void ColliderSound_PlaysOnlyForPlayer()
    {
        Scene scene = Launch.Fresh();
        // Launch does not reset MasterAudio.Played, so sounds from earlier launches are cleared
        // here.
        MasterAudio.Played.Clear();

        // VipCamera stands in for any object that is not the player.
        scene.Find("Obstacle").SendMessage("OnCollisionEnter", new Collision { gameObject = scene.Find("VipCamera") });
        Assert.Empty(MasterAudio.Played);

        scene.Find("Obstacle").SendMessage("OnCollisionEnter", new Collision { gameObject = scene.Find("Player") });
        Assert.Equal(new[] { "ObstacleHit" }, MasterAudio.Played);
    }
}
