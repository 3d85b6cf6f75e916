/*
 * Fades a CanvasGroup's alpha over time with a coroutine and raises an event when a fade in or out
 * finishes. FadeOutNoEvent runs the same fade without the event. The group starts at awakeAlpha,
 * set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFade : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    public float fadeInTime;
    public float fadeOutTime;
    public float awakeAlpha = 0.0f;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = awakeAlpha;
    }

    public UnityEvent onFadeOut = new UnityEvent();
    public UnityEvent onFadeIn = new UnityEvent();

    public void FadeIn()
    {
        // A new fade stops the one still running and starts from the current alpha, so an
        // interrupted fade continues from where it stopped.
        StopAllCoroutines();
        StartCoroutine(FadeCanvas(canvasGroup.alpha, 1f, fadeInTime, true));
    }

    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(FadeCanvas(canvasGroup.alpha, 0f, fadeOutTime, true));
    }

    public void FadeOutNoEvent()
    {
        StopAllCoroutines();
        StartCoroutine(FadeCanvas(canvasGroup.alpha, 0f, fadeOutTime, false));
    }

    /// <summary>
    /// Advances by frame time once per frame, and Mathf.Lerp clamps once the end is passed. The
    /// final assignment lands exactly on the target even when time is 0 and the loop never runs.
    /// Events fire only for targets of exactly 0 or 1, which FadeIn and FadeOut always pass.
    /// </summary>
    IEnumerator FadeCanvas(float startAlpha, float targetAlpha, float time, bool evnt)
    {
        float elapsedTime = 0f;

        while(elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            float normalizedTime = elapsedTime / time;
            canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, normalizedTime);
            yield return new WaitForEndOfFrame();
        }
        canvasGroup.alpha = targetAlpha;
        if (evnt)
        {
            if (targetAlpha == 0f)
            {
                onFadeOut.Invoke();
            }
            else if (targetAlpha == 1f)
            {
                onFadeIn.Invoke();
            }
        }
    }
}
