/*
 * Moves a CanvasGroup's alpha toward 1 or 0 over a default or quick duration. Only one fade
 * coroutine runs at a time, and each fade starts from whatever alpha the group has at that moment.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen-covering canvas: fading in covers the view (alpha 1), fading out reveals it
/// (alpha 0). A new fade stops the one under way.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class FadeCanvas : MonoBehaviour
{
    [Header("Fade durations (seconds)")]
    [SerializeField] private float defaultDuration = 0.5f;
    [SerializeField] private float quickDuration = 0.1f;

    private CanvasGroup _canvasGroup;
    private Coroutine _fadeRoutine;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void StartFadeIn() => Fade(1f, defaultDuration);
    public void StartFadeOut() => Fade(0f, defaultDuration);
    public void QuickFadeIn() => Fade(1f, quickDuration);
    public void QuickFadeOut() => Fade(0f, quickDuration);

    private void Fade(float targetAlpha, float duration)
    {
        // Stopping the earlier routine first keeps two fades from writing alpha in the same frame.
        if (_fadeRoutine != null) StopCoroutine(_fadeRoutine);
        _fadeRoutine = StartCoroutine(FadeTo(targetAlpha, duration));
    }

    private IEnumerator FadeTo(float targetAlpha, float duration)
    {
        float startAlpha = _canvasGroup.alpha;
        float time = 0f;

        // With 1/60 s frames, the 0.5 s default takes 30 frames. A duration of zero or less skips
        // the loop, so alpha jumps straight to the target.
        while (time < duration)
        {
            time += Time.deltaTime;
            // Interpolating from the alpha at the start lets a fade that cut another one short
            // carry on from the partial value. Lerp clamps, so overshooting time gives the target.
            _canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, time / duration);
            yield return null;
        }

        _canvasGroup.alpha = targetAlpha;
    }
}
