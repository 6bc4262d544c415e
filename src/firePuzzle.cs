using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chalices must be lit in orderIndex order starting at 1; a wrong one plays a cue and, after a
/// delay, puts out every fire and restarts at 1.
/// </summary>
public class firePuzzle : MonoBehaviour
{
    [Header("Chalice Settings (set on ALL 5 chalices)")]
    [Tooltip("Order number for this chalice: 1,2,3,4,5")]
    [SerializeField] private int orderIndex = 1;

    [Tooltip("Collider tag of the lighter object.")]
    [SerializeField] private string lightTag = "light";

    [Tooltip("Fire particle on this chalice (can be a child).")]
    [SerializeField] private ParticleSystem fire;

    [Header("Puzzle Completion (assign on ONE chalice only)")]
    [Tooltip("Door GameObject to disable when solved.")]
    [SerializeField] private GameObject doorToDisable;

    [Header("Audio (assign on ONE chalice only)")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip wrongOrderClip;
    [SerializeField] private AudioClip successClip;

    [Header("Wrong Order Reset")]
    [Tooltip("Seconds before all fires are extinguished after a wrong order.")]
    [SerializeField] private float wrongOrderResetDelay = 2f;

    [Header("Options")]
    [SerializeField] private bool allowRelightWhenAlreadyLit = false;

    // Per-chalice state
    private bool _isLit;

    // Shared state across all firePuzzle instances in the scene
    private static readonly HashSet<firePuzzle> s_all = new HashSet<firePuzzle>();
    /// <summary>
    /// Static state persists across scene loads, so the first chalice of a newly loaded set
    /// starts the puzzle over in Awake.
    /// </summary>
    private static int s_expectedIndex = 1;
    private static firePuzzle s_controller;
    private static bool s_solved;
    private static bool s_resetPending;
    private static Coroutine s_resetCoroutine;

    private void Awake()
    {
        // The first chalice of a newly loaded set starts the puzzle over.
        if (s_all.Count == 0)
        {
            s_expectedIndex = 1;
            s_solved = false;
        }

        if (fire == null)
            fire = GetComponentInChildren<ParticleSystem>(true);

        // Ensure fires start OFF
        SetLitVisual(false);

        if (orderIndex < 1)
            Debug.LogWarning($"{nameof(firePuzzle)} on '{name}': {nameof(orderIndex)} should be >= 1.", this);
    }

    private void OnEnable()
    {
        s_all.Add(this);
        RefreshControllerReference();
    }

    private void OnDisable()
    {
        // A pending reset's coroutine stops with the controller, so the reset is done at once.
        if (s_controller == this && s_resetPending)
        {
            StopCoroutine(s_resetCoroutine);
            ResetRoutine(0f).MoveNext();
        }

        s_all.Remove(this);
        if (s_controller == this) s_controller = null;
        RefreshControllerReference();
    }

    // Pick ONE chalice to be the controller with audio+door (first found with audio or door).
    private void RefreshControllerReference()
    {
        firePuzzle candidate = null;
        foreach (var p in s_all)
        {
            if (p == null) continue;
            var hasDoor = p.doorToDisable != null;
            var hasAudio = p.audioSource != null;
            // A chalice with a door or audio replaces one without; among equals the first in
            // HashSet order stays.
            if (candidate == null)
            {
                candidate = p;
            }
            else
            {
                var candidateHasDoor = candidate.doorToDisable != null;
                var candidateHasAudio = candidate.audioSource != null;
                // Prefer the one that has audio and/or door (if not already set).
                if ((hasDoor && !candidateHasDoor) || (hasAudio && !candidateHasAudio))
                    candidate = p;
            }
        }

        s_controller = candidate;
    }

    // IMPORTANT: Use the LIGHTER collider (not the chalice trigger).
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(lightTag)) return;
        TryLight();
    }

    private void TryLight()
    {
        if (s_solved) return;

        // With relight allowed, relighting a lit chalice still counts as a step, so it must match
        // the expected index or it triggers a reset.
        if (_isLit && !allowRelightWhenAlreadyLit) return;

        // Lighting is ignored until a pending reset finishes, so the wrong-order cue plays only
        // once per mistake.
        if (s_resetPending) return;

        if (orderIndex == s_expectedIndex)
        {
            _isLit = true;
            SetLitVisual(true);

            // Example: indexes 1..5 lit in order push the expected index to 6, which is past the
            // max of 5 and solves.
            s_expectedIndex++;

            var maxIndex = GetMaxOrderIndex();
            if (s_expectedIndex > maxIndex)
            {
                Solve();
            }
        }
        else
        {
            // Without a controller no reset is queued, so a wrong chalice is simply ignored.
            PlayWrongCue();
            QueueResetAfterDelay();
        }
    }

    // Puzzle considered solved if expectedIndex goes past the highest orderIndex among instances present.
    private static int GetMaxOrderIndex()
    {
        var max = 0;
        foreach (var p in s_all)
        {
            if (p == null) continue;
            if (p.orderIndex > max) max = p.orderIndex;
        }
        return Mathf.Max(1, max);
    }

    private void SetLitVisual(bool lit)
    {
        if (fire == null) return;

        if (lit)
        {
            if (!fire.gameObject.activeSelf) fire.gameObject.SetActive(true);
            fire.Play(true);
        }
        else
        {
            fire.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            if (fire.gameObject.activeSelf) fire.gameObject.SetActive(false);
        }
    }

    private static void Solve()
    {
        s_solved = true;

        s_resetPending = false;
        if (s_controller != null && s_resetCoroutine != null)
        {
            s_controller.StopCoroutine(s_resetCoroutine);
            s_resetCoroutine = null;
        }

        if (s_controller != null)
        {
            if (s_controller.audioSource != null && s_controller.successClip != null)
                s_controller.audioSource.PlayOneShot(s_controller.successClip);

            if (s_controller.doorToDisable != null)
                s_controller.doorToDisable.SetActive(false);
        }
    }

    private static void PlayWrongCue()
    {
        if (s_controller == null) return;
        if (s_controller.audioSource == null || s_controller.wrongOrderClip == null) return;
        s_controller.audioSource.PlayOneShot(s_controller.wrongOrderClip);
    }

    private static void QueueResetAfterDelay()
    {
        if (s_controller == null) return;
        if (s_resetPending) return;

        s_resetPending = true;

        if (s_resetCoroutine != null)
            s_controller.StopCoroutine(s_resetCoroutine);

        // The coroutine runs on the controller; if that chalice is disabled before it ends,
        // OnDisable does the reset.
        s_resetCoroutine = s_controller.StartCoroutine(ResetRoutine(s_controller.wrongOrderResetDelay));
    }

    private static IEnumerator ResetRoutine(float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        // Turn all off and reset state
        foreach (var p in s_all)
        {
            if (p == null) continue;
            p._isLit = false;
            p.SetLitVisual(false);
        }

        s_expectedIndex = 1;
        s_resetPending = false;
        s_resetCoroutine = null;
    }
}
