// Plays the engine's and the player's part: builds the room as a scene would, then plays it step by
// step, printing what each step made happen, read from the objects.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit.Interactables;
using UnityEngine.XR.Interaction.Toolkit.Interactors;

// The room
var rig = new GameObject("XR Origin");
// Spawn creates each scene object inactive, sets the named fields by reflection and then activates
// it, so Awake and OnEnable already see the fields. A field name that does not exist throws
// ArgumentException.
var camera = Engine.Spawn<Camera>("Main Camera");
// Camera.main looks for an enabled camera on an object with this tag, so it finds this one.
camera.gameObject.tag = "MainCamera";
// Setting the parent keeps the world position, so moving the rig later carries the camera along at
// height 1.6.
camera.transform.parent = rig.transform;
camera.transform.position = new Vector3(0f, 1.6f, 0f);
var lighter = Engine.Spawn<Collider>("Lighter");
// Every OnTriggerEnter message below passes this tagged collider as the one entering.
lighter.gameObject.tag = "light";
var audio = Engine.Spawn<AudioSource>("Room audio");

var door = new GameObject("Door");
var chaliceFires = Fires("Chalice fire");
// Only chalice 1 gets the door, the audio source and the clips. Chalices 2 to 5 get just their
// order index (1 to 5) and their own fire.
var chalices = Enumerable.Range(1, 5).Select(i => Engine.Spawn<firePuzzle>($"Chalice {i}", i == 1
    ? new (string, object)[] { ("orderIndex", i), ("fire", chaliceFires[0]), ("doorToDisable", door), ("audioSource", audio),
        ("wrongOrderClip", new AudioClip("wrong order")), ("successClip", new AudioClip("chalices solved")) }
    : new (string, object)[] { ("orderIndex", i), ("fire", chaliceFires[i - 1]) })).ToArray();

var candleFires = Fires("Candle fire");
var allLit = Engine.Spawn<ParticleSystem>("All lit");
// Only candle 1 holds the all-lit particle.
var candles = candleFires.Select((fire, i) => Engine.Spawn<candle>($"Candle {i + 1}", i == 0
    ? new (string, object)[] { ("fire", fire), ("allLitParticle", allLit) }
    : new (string, object)[] { ("fire", fire) })).ToArray();

var shelfSockets = Sockets("Shelf socket", 5);
var books = new[] { "Yellow", "Blue", "Green", "Brown", "Red" }.Select(name => Engine.Spawn<XRGrabInteractable>(name)).ToArray();
foreach (var book in books)
{
    // The mode is set before ApplyPhysics is added. Adding a behaviour to an active object runs
    // its Awake at once, and the ApplyPhysics test expects EnablePhysics to restore the mode the
    // body had at that point.
    book.gameObject.AddComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    book.gameObject.AddComponent<ApplyPhysics>();
}
var shelfObject = new GameObject("Shelf object");
var shelfBlackbox = new GameObject("Shelf blackbox");
Engine.Spawn<book>("Book shelf", ("socket1", shelfSockets[0]), ("socket2", shelfSockets[1]), ("socket3", shelfSockets[2]),
    ("socket4", shelfSockets[3]), ("socket5", shelfSockets[4]), ("objectToDisappear", shelfObject), ("blackbox", shelfBlackbox),
    ("audioSource", audio), ("successClip", new AudioClip("books solved")));

var hatSockets = Sockets("Hat socket", 3);
var hatItem = Engine.Spawn<XRGrabInteractable>("Hat");
var hatBlackbox = new GameObject("Hat blackbox");
var slider = new GameObject("Slider");
slider.transform.position = new Vector3(-3f, 0f, 2f);
Engine.Spawn<hat>("Hat puzzle", ("socket1", hatSockets[0]), ("socket2", hatSockets[1]), ("socket3", hatSockets[2]),
    ("objectToMove", slider.transform), ("blackbox", hatBlackbox), ("audioSource", audio), ("successClip", new AudioClip("hat solved")));

var pointB = new GameObject("Point B");
pointB.transform.position = new Vector3(20f, 1.7f, -4f);
pointB.transform.eulerAngles = new Vector3(0f, 90f, 0f);
var fade = Engine.Spawn<FadeCanvas>("Fade canvas");
var fadeGroup = fade.GetComponent<CanvasGroup>();
// The stub's CanvasGroup starts at alpha 1. Starting at 0 gives a clear view and lets the walk
// loop stop as soon as any fade begins.
fadeGroup.alpha = 0f;
var volume = Engine.Spawn<OneWayTeleportByCameraVolume>("Teleport volume",
    ("xrRootToTeleport", rig.transform), ("pointB", pointB.transform), ("fadeCanvas", fade));
volume.transform.position = new Vector3(5f, 1f, 0f);
// The volume is centred at x 5 and is 2 wide, so it spans x 4 to 6. The camera starts at x 0 and
// moves 0.05 per frame, so it reaches x 4 after 80 frames.
volume.GetComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);

var canvas = new GameObject("Win canvas");
var win = Engine.Spawn<winScreen>("Win screen", ("worldSpaceCanvasRoot", canvas));
// The win screen is spawned active and then hidden, so it is shown only at the end of play.
win.gameObject.SetActive(false);

// The play
var heard = 0;
Light(chalices[0]);
Light(chalices[2]);
Step("Chalice 1, then chalice 3", $"{Heard()}, fires burning: {Burning(chaliceFires)}");
// 2.1 s at 60 frames per second is 126 frames, and each one runs Update and any due coroutines.
Engine.Run(2.1f);
Step("After the reset delay", $"fires burning: {Burning(chaliceFires)}");
foreach (var chalice in chalices) Light(chalice);
Step("Chalices 1 to 5 in order", $"{Heard()}, fires burning: {Burning(chaliceFires)}, door active: {door.activeSelf}");

// SendMessage throws MissingMethodException if a candle has no OnTriggerEnter receiver.
foreach (var candle in candles) candle.gameObject.SendMessage("OnTriggerEnter", lighter);
Step("Lighter into each candle", $"candles burning: {Burning(candleFires)}, all-lit particle playing: {allLit.isPlaying}");

var red = books[4].GetComponent<Rigidbody>();
// Maps socket index to book index. Sockets 4 and 5 get Red (4) and Brown (3), and the first three
// sockets get their own books.
var wrongOrder = new[] { 0, 1, 2, 4, 3 };
for (var i = 0; i < 5; i++) Seat(shelfSockets[i], books[wrongOrder[i]]);
Step("Books seated Yellow, Blue, Green, Red, Brown", $"{Heard()}, shelf object active: {shelfObject.activeSelf}, " +
    $"Red kinematic: {red.isKinematic}, mode: {red.collisionDetectionMode}");
// Emptying the socket and then re-enabling the book's physics stands in for a player pulling the
// book out.
foreach (var socket in shelfSockets.Skip(3))
{
    var taken = socket.firstInteractableSelected;
    socket.EndManualInteraction();
    taken.transform.GetComponent<ApplyPhysics>().EnablePhysics();
}
Step("Red and Brown taken out", $"Red kinematic: {red.isKinematic}, gravity: {red.useGravity}, mode: {red.collisionDetectionMode}");
Seat(shelfSockets[3], books[3]);
Seat(shelfSockets[4], books[4]);
Step("Brown and Red seated right", $"{Heard()}, shelf object active: {shelfObject.activeSelf}, blackbox active: {shelfBlackbox.activeSelf}");

var slideStart = slider.transform.position;
// Only socket 3 of the hat puzzle is seated. The 60 frames that follow give any coroutine the
// puzzle starts time to move the slider.
hatSockets[2].StartManualInteraction(hatItem);
Engine.Run(1f);
Step("Hat seated in socket 3", $"{Heard()}, blackbox active: {hatBlackbox.activeSelf}, slider {slideStart} -> {slider.transform.position}");

var walkStart = camera.transform.position;
// Moves the rig 0.05 along x on each 1/60 s frame, for at most 600 frames (30 units). The loop
// stops on the first frame after which the fade alpha is no longer 0.
for (var i = 0; i < 600 && fadeGroup.alpha == 0f; i++)
{
    rig.transform.position += new Vector3(0.05f, 0f, 0f);
    Engine.Frame(1f / 60f);
}
Step("Walked into the teleport volume", $"camera {walkStart} -> {camera.transform.position}, fade alpha: {fadeGroup.alpha:F2}");
// 0.1 s is 6 frames, the same as FadeCanvas's quick duration.
Engine.Run(0.1f);
Step("0.1 s later, the view covered", $"fade alpha: {fadeGroup.alpha:F2}, camera at {camera.transform.position}");
// 30 more frames, the same as FadeCanvas's default duration.
Engine.Run(0.5f);
Step("After the fade", $"camera at {camera.transform.position}, yaw {camera.transform.eulerAngles.y:F0} (point B {pointB.transform.position}, " +
    $"yaw {pointB.transform.eulerAngles.y:F0}), fade alpha: {fadeGroup.alpha:F2}, volume enabled: {volume.enabled}");

win.gameObject.SetActive(true);
Step("Win screen shown", $"canvas active: {canvas.activeSelf}");
// If QuitGame reaches Application.Quit, Engine.Quit disables and destroys every behaviour, empties
// the scene and makes Run stop early. The printed line shows whether that happened.
win.gameObject.SendMessage("QuitGame");
Engine.Run(1f);
Step("QuitGame", $"play ended: {!win.isActiveAndEnabled}, canvas active: {canvas.activeSelf}");

ParticleSystem[] Fires(string name) => Enumerable.Range(1, 5).Select(i => Engine.Spawn<ParticleSystem>($"{name} {i}")).ToArray();
XRSocketInteractor[] Sockets(string name, int count) => Enumerable.Range(1, count).Select(i => Engine.Spawn<XRSocketInteractor>($"{name} {i}")).ToArray();
void Light(firePuzzle chalice) => chalice.gameObject.SendMessage("OnTriggerEnter", lighter);
int Burning(ParticleSystem[] fires) => fires.Count(f => f.isPlaying);
void Step(string step, string result) => Console.WriteLine($"{step}: {result}");

// As the grab's release would when a book drops into its socket.
void Seat(XRSocketInteractor socket, XRGrabInteractable book)
{
    // The socket is seated first, raising selectEntered, and only then does the book go kinematic.
    socket.StartManualInteraction(book);
    book.GetComponent<ApplyPhysics>().DisablePhysics();
}

string Heard()
{
    // Skip drops the clips already reported. For example, with 2 reported and 3 played, only the
    // third is named.
    var clips = audio.playedClips.Skip(heard).Select(c => c.name).ToArray();
    heard = audio.playedClips.Count;
    return clips.Length == 0 ? "no sound" : "played " + string.Join(", ", clips);
}
