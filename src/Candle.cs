/*
 * Lights a candle's fire particles when a collider with the light tag enters its trigger, and
 * optionally puts it out when that collider leaves. Every enabled candle registers in one static
 * set, and each lighting, extinguishing, enable or disable reruns EvaluateAllLit over that set.
 * That check finds the candle holding the final particle, counts lit candles against that candle's
 * required number, and plays the particle when the count is reached. A static flag records that
 * the final effect has fired, so with once-only on it fires a single time until a new set of
 * candles is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class candle : MonoBehaviour
{
    [Header("Assign the fire ParticleSystem (child of this candle)")]
    [SerializeField] private ParticleSystem fire;

    [Header("Behavior")]
    [SerializeField] private string lightTag = "light";
    [SerializeField] private bool extinguishWhenLightLeaves = false;

    [Header("All Candles Lit -> Trigger (set on ONE candle only)")]
    [Tooltip("Particle to play when ALL candles are lit. Assign on ONE candle only.")]
    [SerializeField] private ParticleSystem allLitParticle;

    [Tooltip("How many candles must be lit to trigger the final effect.")]
    [SerializeField] private int requiredCandles = 5;

    [Tooltip("If true, the final particle triggers only once.")]
    [SerializeField] private bool triggerAllLitOnlyOnce = true;

    private bool _isLit;

    // Shared across all candle instances in the scene
    private static readonly HashSet<candle> s_allCandles = new HashSet<candle>();
    /// <summary>
    /// Static like the set, so it is shared by all candles rather than kept per instance.
    /// </summary>
    private static bool s_allLitTriggered;

    private void Awake()
    {
        // The flag outlives a scene, so the first candle of a newly loaded set clears it.
        if (s_allCandles.Count == 0) s_allLitTriggered = false;

        if (fire == null)
            fire = GetComponentInChildren<ParticleSystem>(true);

        if (fire != null)
        {
            // Stopping with children and clearing removes any particles already visible, so every
            // candle starts dark.
            fire.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            fire.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogWarning($"{nameof(candle)}: No ParticleSystem assigned/found for fire.", this);
        }

        _isLit = false;
    }

    private void OnEnable()
    {
        // Registering before evaluating lets a candle enabled while already lit count at once.
        s_allCandles.Add(this);
        EvaluateAllLit();
    }

    private void OnDisable()
    {
        // Removing first keeps the disabled candle out of both the owner search and the lit count.
        s_allCandles.Remove(this);
        EvaluateAllLit();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(lightTag)) return;
        LightCandle();
    }

    private void OnTriggerExit(Collider other)
    {
        if (!extinguishWhenLightLeaves) return;
        if (!other.CompareTag(lightTag)) return;
        ExtinguishCandle();
    }

    public void LightCandle()
    {
        if (fire == null) return;

        // The lit count changes only on the unlit-to-lit step, so relighting a lit candle just
        // replays the particles without a new evaluation.
        if (!_isLit)
        {
            _isLit = true;
            EvaluateAllLit();
        }

        if (!fire.gameObject.activeSelf) fire.gameObject.SetActive(true);
        // Play with true also starts child particle systems, mirroring the Stop with children used
        // to extinguish.
        fire.Play(true);
    }

    public void ExtinguishCandle()
    {
        if (fire == null) return;

        if (_isLit)
        {
            _isLit = false;
        }

        fire.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        fire.gameObject.SetActive(false);

        EvaluateAllLit();
    }

    private static int CountLitCandles()
    {
        var count = 0;
        foreach (var c in s_allCandles)
        {
            if (c != null && c._isLit) count++;
        }
        return count;
    }

    // This runs when ANY candle lights/extinguishes. It finds the candle that has 'allLitParticle' assigned.
    private void EvaluateAllLit()
    {
        // Find the “owner” candle that has the final particle assigned.
        candle owner = null;
        // A HashSet has no defined order, so if several candles assign the final particle the one
        // taken as owner is not fixed.
        foreach (var c in s_allCandles)
        {
            if (c != null && c.allLitParticle != null)
            {
                owner = c;
                break;
            }
        }

        if (owner == null) return;

        var litCount = CountLitCandles();
        // The owner's setting applies, not the calling candle's, and values below one count as
        // one; with 5 required and 4 lit it returns here.
        if (litCount < Mathf.Max(1, owner.requiredCandles)) return;

        // With once-only on, the effect fires a single time per loaded set of candles.
        if (s_allLitTriggered && owner.triggerAllLitOnlyOnce) return;
        // With once-only off the flag does not block, so each later evaluation that still finds
        // enough lit candles replays the particle.
        s_allLitTriggered = true;

        var part = owner.allLitParticle;
        if (!part.gameObject.activeSelf) part.gameObject.SetActive(true);
        part.Play(true);
    }
}
