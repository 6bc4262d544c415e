using System.Linq;
using UnityEngine;
using Xunit;

public class FirePuzzleTests : SceneTest
{
    // firePuzzle's solved state lasts the whole play session, so this one test is the only one to solve it.
    [Fact]
    public void ChalicesLitInOrderOpenTheDoorAfterAWrongOneResets()
    {
        var lighter = Lighter();
        var door = new GameObject("Door");
        var audio = Engine.Spawn<AudioSource>("Audio");
        AudioClip wrong = new AudioClip("wrong"), success = new AudioClip("success");
        var fires = Enumerable.Range(1, 5).Select(i => Engine.Spawn<ParticleSystem>($"Fire{i}")).ToArray();
        var chalices = Enumerable.Range(1, 5).Select(i => Engine.Spawn<firePuzzle>($"Chalice{i}", i == 1
            ? new (string, object)[] { ("orderIndex", i), ("fire", fires[i - 1]), ("doorToDisable", door), ("audioSource", audio),
                ("wrongOrderClip", wrong), ("successClip", success), ("wrongOrderResetDelay", 1f) }
            : new (string, object)[] { ("orderIndex", i), ("fire", fires[i - 1]) }).gameObject).ToArray();
        void Light(int index) => chalices[index - 1].SendMessage("OnTriggerEnter", lighter);

        Light(1);
        Light(3);
        Assert.Equal(new[] { wrong }, audio.playedClips);
        Assert.False(fires[2].isPlaying);

        Light(2);
        Engine.Run(0.5f);
        Assert.False(fires[1].isPlaying); // blocked until the reset
        Assert.True(fires[0].isPlaying);

        Engine.Run(0.6f);
        Assert.DoesNotContain(fires, f => f.isPlaying || f.gameObject.activeSelf);

        for (var i = 1; i <= 5; i++) Light(i);
        Assert.All(fires, f => Assert.True(f.isPlaying));
        Assert.Equal(new[] { wrong, success }, audio.playedClips);
        Assert.False(door.activeSelf);
    }
}
