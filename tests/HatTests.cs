/*
 * The test builds a hat puzzle with three sockets, a target at x = 2, a blackbox, audio and a
 * success clip. It puts a cap in socket 1 and a hat in socket 3, and checks that nothing moves
 * while socket 1 is filled. Removing the cap leaves the hat alone in socket 3. The target then
 * slides by moveDistanceX over moveDuration, the success clip plays once and the blackbox is
 * hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit.Interactables;
using UnityEngine.XR.Interaction.Toolkit.Interactors;
using Xunit;

public class HatTests : SceneTest
{
    [Fact]
    public void HatAloneInSocketThreeSlidesTheObject()
    {
        var sockets = Enumerable.Range(1, 3).Select(i => Engine.Spawn<XRSocketInteractor>($"Socket{i}")).ToArray();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(2f, 1f, 0f);
        var blackbox = new GameObject("Blackbox");
        var audio = Engine.Spawn<AudioSource>("Audio");
        var success = new AudioClip("success");
        Engine.Spawn<hat>("Hat puzzle", ("socket1", sockets[0]), ("socket2", sockets[1]), ("socket3", sockets[2]),
            ("objectToMove", target.transform), ("blackbox", blackbox), ("audioSource", audio), ("successClip", success),
            ("moveDistanceX", 1f), ("moveDuration", 0.5f));

        sockets[0].StartManualInteraction(Engine.Spawn<XRGrabInteractable>("Cap"));
        sockets[2].StartManualInteraction(Engine.Spawn<XRGrabInteractable>("Hat"));
        // 0.6 s is longer than the 0.5 s move, so x still at 2 shows the filled first socket
        // blocks it.
        Engine.Run(0.6f);
        Assert.Equal(2f, target.transform.position.x);
        Assert.True(blackbox.activeSelf);

        sockets[0].EndManualInteraction();
        // 0.25 s is half of the 0.5 s move, so x near 2.5 is expected, with a margin for easing.
        Engine.Run(0.25f);
        Assert.InRange(target.transform.position.x, 2.2f, 2.8f);
        Assert.Equal(new[] { success }, audio.playedClips);
        Assert.False(blackbox.activeSelf);

        // At 0.55 s in total, the move is over: 2 + 1 = 3, and y is unchanged.
        Engine.Run(0.3f);
        Assert.Equal(3f, target.transform.position.x);
        Assert.Equal(1f, target.transform.position.y);
    }
}
