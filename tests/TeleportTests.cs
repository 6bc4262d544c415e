/*
 * The test parents a camera to an XR rig and places a box volume centred at (5, 1, 0) with size
 * (2, 4, 2), spanning x 4 to 6. At first the camera sits outside the volume, so nothing happens.
 * Moving the rig brings the camera inside, which starts a fade on the first frame before the rig
 * moves. After the run, the camera itself stands at point B with its yaw. The fade is back to zero
 * and the volume is disabled. Both fade modes are run.
 */
using UnityEngine;
using Xunit;

public class TeleportTests : SceneTest
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CameraEnteringTheVolumeLandsOnPointBBehindAFade(bool useQuickFade)
    {
        var rig = new GameObject("XR");
        var camera = Engine.Spawn<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.transform.parent = rig.transform;
        camera.transform.position = new Vector3(0.3f, 1.6f, 0.2f);
        camera.transform.eulerAngles = new Vector3(0f, 30f, 0f);
        var pointB = new GameObject("B");
        pointB.transform.position = new Vector3(10f, 1.7f, 5f);
        pointB.transform.eulerAngles = new Vector3(0f, 350f, 0f);
        var fade = Engine.Spawn<FadeCanvas>("Fade");
        var group = fade.GetComponent<CanvasGroup>();
        group.alpha = 0f;
        var volume = Engine.Spawn<OneWayTeleportByCameraVolume>("Volume",
            ("xrRootToTeleport", rig.transform), ("pointB", pointB.transform), ("fadeCanvas", fade), ("useQuickFade", useQuickFade));
        volume.transform.position = new Vector3(5f, 1f, 0f);
        volume.GetComponent<BoxCollider>().size = new Vector3(2f, 4f, 2f);

        Engine.Run(0.5f);
        Assert.Equal(0f, rig.transform.position.x); // the camera is outside the volume
        Assert.Equal(0f, group.alpha);

        // The camera keeps its (0.3, 1.6, 0.2) offset, so it moves to (4.8, 1.6, 0.2), which is
        // inside the box on every axis.
        rig.transform.position = new Vector3(4.5f, 0f, 0f);
        Engine.Frame(1f / 60f);
        Assert.True(group.alpha > 0f);
        Assert.Equal(4.5f, rig.transform.position.x);

        Engine.Run(1.5f);
        // These checks are made on the camera, not the rig, so the teleport has to correct for the
        // camera's offset and its 30° yaw.
        Assert.Equal(10f, camera.transform.position.x, 3);
        Assert.Equal(1.7f, camera.transform.position.y, 3);
        Assert.Equal(5f, camera.transform.position.z, 3);
        Assert.Equal(350f, camera.transform.eulerAngles.y, 2);
        Assert.Equal(0f, group.alpha);
        Assert.False(volume.enabled);
    }
}
