/*
 * Tests for a five-chalice fire puzzle. Each test loads the chalices with Engine.Spawn and lights
 * them by sending OnTriggerEnter with a collider tagged "light". Engine.Run then plays frames so
 * that the reset delay can pass. Only chalice 1 receives the door, the audio source, the clips and
 * the delay. Each test ends with Application.Quit through SceneTest.Dispose.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FirePuzzleTests : SceneTest
{
    /// <summary>
    /// The lighter is spawned when the test instance is built, before Room runs, and it stays in
    /// the scene until Dispose quits.
    /// </summary>
    private readonly Collider _lighter = Lighter();
    private readonly AudioClip _wrong = new AudioClip("wrong"), _success = new AudioClip("success");
    private GameObject _door;
    private AudioSource _audio;
    private ParticleSystem[] _fires;
    private GameObject[] _chalices;

    // Loads five chalices; the first holds the door, the audio and a 1 s reset delay.
    private void Room()
    {
        _door = new GameObject("Door");
        _audio = Engine.Spawn<AudioSource>("Audio");
        _fires = Enumerable.Range(1, 5).Select(i => Engine.Spawn<ParticleSystem>($"Fire{i}")).ToArray();
        _chalices = Enumerable.Range(1, 5).Select(i => Engine.Spawn<firePuzzle>($"Chalice{i}", i == 1
            ? new (string, object)[] { ("orderIndex", i), ("fire", _fires[i - 1]), ("doorToDisable", _door), ("audioSource", _audio),
                ("wrongOrderClip", _wrong), ("successClip", _success), ("wrongOrderResetDelay", 1f) }
            : new (string, object)[] { ("orderIndex", i), ("fire", _fires[i - 1]) }).gameObject).ToArray();
    }

    /// <summary>
    /// Indexes are 1-based chalice numbers, and the chalices are lit in the order the arguments are
    /// given.
    /// </summary>
    private void Light(params int[] indexes)
    {
        foreach (var index in indexes) _chalices[index - 1].SendMessage("OnTriggerEnter", _lighter);
    }

    [Fact]
    public void ChalicesLitInOrderOpenTheDoorAfterAWrongOneResets()
    {
        Room();
        Light(1, 3);
        Assert.Equal(new[] { _wrong }, _audio.playedClips);
        Assert.False(_fires[2].isPlaying);

        Light(2);
        // 0.5 s is 30 frames of 1/60 s, which is short of the 1 s delay, so the reset is still
        // pending.
        Engine.Run(0.5f);
        Assert.False(_fires[1].isPlaying); // blocked until the reset
        Assert.True(_fires[0].isPlaying);

        // 0.6 s more brings the total to 1.1 s, past the delay, so the reset has been carried out
        // by now.
        Engine.Run(0.6f);
        Assert.DoesNotContain(_fires, f => f.isPlaying || f.gameObject.activeSelf);

        Light(1, 2, 3, 4, 5);
        Assert.All(_fires, f => Assert.True(f.isPlaying));
        Assert.Equal(new[] { _wrong, _success }, _audio.playedClips);
        Assert.False(_door.activeSelf);
    }

    // The shared state is static: a reloaded scene starts over, and a reset pending on the
    // controller is done when that chalice is disabled during the delay.
    [Fact]
    public void AReloadedSceneAndADisabledControllerLeaveThePuzzleSolvable()
    {
        Room();
        Light(1, 2, 3, 4, 5);
        Application.Quit();

        Room();
        Light(1, 3);
        _chalices[0].SetActive(false);
        Assert.DoesNotContain(_fires, f => f.isPlaying);
        _chalices[0].SetActive(true);
        Light(1, 2, 3, 4, 5);
        Assert.False(_door.activeSelf);
    }
}
