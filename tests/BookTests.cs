/*
 * Drives the book shelf by seating and emptying its sockets by hand and checks when it counts as
 * solved. Solved means both target objects are inactive and exactly one success clip has played.
 * Field initializers give each test its own sockets, books, targets and audio source.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit.Interactables;
using UnityEngine.XR.Interaction.Toolkit.Interactors;
using Xunit;

public class BookTests : SceneTest
{
    /// <summary>
    /// Socket i is meant to hold book i, so the target order runs Yellow, Blue, Green, Brown, Red.
    /// </summary>
    private readonly XRSocketInteractor[] _sockets = Enumerable.Range(1, 5).Select(i => Engine.Spawn<XRSocketInteractor>($"Socket{i}")).ToArray();
    private readonly XRGrabInteractable[] _books = new[] { "Yellow", "Blue", "Green", "Brown", "Red" }.Select(n => Engine.Spawn<XRGrabInteractable>(n)).ToArray();
    private readonly GameObject _objectToDisappear = new GameObject("Object");
    private readonly GameObject _blackbox = new GameObject("Blackbox");
    private readonly AudioSource _audio = Engine.Spawn<AudioSource>("Audio");
    private readonly AudioClip _success = new AudioClip("success");

    private void SpawnShelf() => Engine.Spawn<book>("Shelf",
        ("socket1", _sockets[0]), ("socket2", _sockets[1]), ("socket3", _sockets[2]), ("socket4", _sockets[3]), ("socket5", _sockets[4]),
        ("objectToDisappear", _objectToDisappear), ("blackbox", _blackbox), ("audioSource", _audio), ("successClip", _success));

    /// <summary>
    /// SequenceEqual needs exactly one clip, so a second success cue would make Solved false.
    /// </summary>
    private bool Solved => !_objectToDisappear.activeSelf && !_blackbox.activeSelf && _audio.playedClips.SequenceEqual(new[] { _success });

    [Fact]
    public void SolvesOnlyWhenEverySocketHoldsItsBook()
    {
        SpawnShelf();
        for (var i = 0; i < 3; i++) _sockets[i].StartManualInteraction(_books[i]);
        // Red goes into socket 4, leaving socket 5 empty.
        _sockets[3].StartManualInteraction(_books[4]);
        Assert.True(_objectToDisappear.activeSelf); // socket 5 empty

        _sockets[4].StartManualInteraction(_books[3]);
        Assert.True(_objectToDisappear.activeSelf); // Red and Brown swapped
        Assert.Empty(_audio.playedClips);

        // Both sockets are emptied before the right books go in, so each socket goes through a
        // selectExited and then a selectEntered.
        _sockets[3].EndManualInteraction();
        _sockets[4].EndManualInteraction();
        _sockets[3].StartManualInteraction(_books[3]);
        _sockets[4].StartManualInteraction(_books[4]);
        Assert.True(Solved);

        // Taking out and reseating a book after the solve must not play the cue again.
        _sockets[4].EndManualInteraction();
        _sockets[4].StartManualInteraction(_books[4]);
        Assert.True(Solved); // the cue plays once
    }

    [Fact]
    public void BooksSeatedBeforeEnableSolveTheShelf()
    {
        // Every book is seated before the shelf exists, so the shelf sees no selectEntered. The
        // test expects it to solve anyway once spawned.
        for (var i = 0; i < 5; i++) _sockets[i].StartManualInteraction(_books[i]);
        SpawnShelf();
        Assert.True(Solved);
    }
}
