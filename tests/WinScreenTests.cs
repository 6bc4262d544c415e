/*
 * The test checks that the canvas's active state follows the winScreen component's enabled state,
 * and that QuitGame hides the canvas and deactivates the screen.
 */
using UnityEngine;
using Xunit;

public class WinScreenTests : SceneTest
{
    [Fact]
    public void CanvasFollowsTheScreenUntilQuitGame()
    {
        var canvas = new GameObject("Canvas");
        var screen = Engine.Spawn<winScreen>("Win screen", ("worldSpaceCanvasRoot", canvas));
        Assert.True(canvas.activeSelf);

        screen.enabled = false;
        Assert.False(canvas.activeSelf);
        screen.enabled = true;
        Assert.True(canvas.activeSelf);

        screen.gameObject.SendMessage("QuitGame");
        Assert.False(canvas.activeSelf);
        Assert.False(screen.isActiveAndEnabled);
    }
}
