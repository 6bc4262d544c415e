/*
 * Watches three XR sockets and, when the first two are empty and the third holds an object, plays
 * a success clip, hides an object and slides a target along world X. Select-entered and
 * select-exited listeners on each socket rerun Evaluate on every change, and OnEnable evaluates
 * once for the state already present. The slide runs as a coroutine that eases the object from its
 * current position toward a target derived from the position captured in Awake. The _completed
 * flag stops repeats while onlyTriggerOnce is set.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit.Interactors;
using System.Collections;

public class hat : MonoBehaviour
{
    [Header("Sockets (desired state: Socket1 empty, Socket2 empty, Socket3 full)")]
    [SerializeField] private XRSocketInteractor socket1;
    [SerializeField] private XRSocketInteractor socket2;
    [SerializeField] private XRSocketInteractor socket3;

    [Header("Object to move")]
    [SerializeField] private Transform objectToMove;
    [SerializeField] private GameObject blackbox;

    [Header("Audio cue")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip successClip;

    [SerializeField] private float moveDistanceX = 1f;
    [SerializeField] private float moveDuration = 0.5f;

    [Header("Options")]
    [SerializeField] private bool onlyTriggerOnce = true;

    private bool _completed;
    /// <summary>
    /// Captured once in Awake, so every completion aims at the same target instead of stepping
    /// further each time.
    /// </summary>
    private Vector3 _startPos;
    private Coroutine _moveRoutine;

    private void Awake()
    {
        if (objectToMove != null)
            _startPos = objectToMove.position;
    }

    private void OnEnable()
    {
        HookSocketEvents(socket1, true);
        HookSocketEvents(socket2, true);
        HookSocketEvents(socket3, true);

        // Sockets may already be in the solved state when this component is enabled, and no event
        // would report it.
        Evaluate();
    }

    private void OnDisable()
    {
        HookSocketEvents(socket1, false);
        HookSocketEvents(socket2, false);
        HookSocketEvents(socket3, false);
    }

    private void HookSocketEvents(XRSocketInteractor socket, bool hook)
    {
        if (socket == null) return;

        if (hook)
        {
            socket.selectEntered.AddListener(OnSocketSelectionChanged);
            socket.selectExited.AddListener(OnSocketSelectionChanged);
        }
        else
        {
            socket.selectEntered.RemoveListener(OnSocketSelectionChanged);
            socket.selectExited.RemoveListener(OnSocketSelectionChanged);
        }
    }

    /// <summary>
    /// Entered and exited events pass different argument types; both overloads ignore the arguments
    /// and recheck all three sockets.
    /// </summary>
    private void OnSocketSelectionChanged(UnityEngine.XR.Interaction.Toolkit.SelectEnterEventArgs args) => Evaluate();
    private void OnSocketSelectionChanged(UnityEngine.XR.Interaction.Toolkit.SelectExitEventArgs args) => Evaluate();

    private void Evaluate()
    {
        if (_completed && onlyTriggerOnce) return;

        // Any unassigned socket or target means the puzzle cannot be judged, so it waits silently.
        if (socket1 == null || socket2 == null || socket3 == null || objectToMove == null)
            return;

        bool socket1Empty = !socket1.hasSelection;
        bool socket2Empty = !socket2.hasSelection;
        bool socket3Filled = socket3.hasSelection;

        if (socket1Empty && socket2Empty && socket3Filled)
        {
            Complete();
        }
    }

    private void Complete()
    {
        if (_completed && onlyTriggerOnce) return;

        _completed = true;

        if (audioSource != null && successClip != null)
            audioSource.PlayOneShot(successClip);

        // Example: a start of (2,0,5) with moveDistanceX 1 gives a target of (3,0,5); the offset
        // is along world X, not the object's own axis.
        Vector3 target = _startPos + new Vector3(moveDistanceX, 0f, 0f);
        if (blackbox != null) blackbox.SetActive(false);
        // Stopping a running slide keeps two coroutines from writing the position at once.
        if (_moveRoutine != null) StopCoroutine(_moveRoutine);
        _moveRoutine = StartCoroutine(MoveTo(objectToMove, target, moveDuration));
    }

    private static IEnumerator MoveTo(Transform t, Vector3 target, float duration)
    {
        // A zero or negative duration snaps to the target at once instead of dividing by zero
        // below.
        if (duration <= 0f)
        {
            t.position = target;
            yield break;
        }

        // Starts from where the object is now, so an interrupted slide carries on from its current
        // spot.
        Vector3 start = t.position;
        float time = 0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            // Example: duration 0.5 and elapsed 0.6 give k = 1.2, clamped to 1 so the last frame
            // does not overshoot.
            float k = Mathf.Clamp01(time / duration);
            t.position = Vector3.Lerp(start, target, k);
            yield return null;
        }

        // The loop ends on its own elapsed time, so the exact target is set once more after it.
        t.position = target;
    }
}
