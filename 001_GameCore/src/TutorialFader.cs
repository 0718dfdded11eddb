/*
 * Places a tutorial overlay and fades its image alpha in and out. FadeIn and FadeOut only build
 * coroutines and park them in fadeIn and fadeOut. CheckFades picks which one runs from the
 * fadingIn and fadingOut flags and lastFadeWasFadeIn. Each finished Fade calls CheckFades again to
 * start what was queued, and subclasses reuse this scheduling.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFader : MonoBehaviour
{
    [SerializeField] protected RectTransform tutorialFadeElement;
    [SerializeField] protected AnimationCurve curve;

    // fading of the element(s)
    protected System.Collections.IEnumerator fadeIn, fadeOut;
    /// <summary>
    /// fadingIn and fadingOut are set when a fade starts and cleared when it ends;
    /// lastFadeWasFadeIn is set after any delay and decides which direction may start next when
    /// idle.
    /// </summary>
    protected bool fadingOut, fadingIn, lastFadeWasFadeIn, isDelaying;
    protected System.Collections.IEnumerator currentFadeCoroutine;
    public void PlaceAtPosition(Vector3 pos)
    {
        tutorialFadeElement.transform.position = pos;
    }
    public void PlaceAtPosition(Vector3 pos, Vector3 offset)
    {
        tutorialFadeElement.transform.position = pos + offset;
    }
    /// <summary>
    /// Rotates about z, then steps back along the rotated right axis; rotation 0 puts the element
    /// distance units to the left of pos.
    /// </summary>
    public void PlaceAroundPosition(Vector3 pos, float distance, float rotation)
    {
        tutorialFadeElement.transform.position = pos;
        tutorialFadeElement.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
        tutorialFadeElement.transform.position += -tutorialFadeElement.transform.right * distance;
    }
    public void PlaceAtScreenPosition(Vector2 pos)
    {
        tutorialFadeElement.anchoredPosition = pos;
    }
    public virtual void FadeIn(float t, float delay = 0, System.Action callbackOnStart = null)
    {
        fadeIn = Fade(0f, 1f, t, delay, callbackOnStart);
        CheckFades();
    }
    public virtual void FadeOut(float t, System.Action callback = null)
    {
        fadeOut = Fade(1f, 0f, t, 0, null, callback);
        CheckFades();
    }

    protected void CheckFades()
    {
        // A fade-out asked for during a fade-in interrupts it at once; clearing fadingIn here
        // stops the next two checks from also firing.
        if (fadingIn && fadeOut != null)
        {
            StopCoroutine(currentFadeCoroutine);
            currentFadeCoroutine = fadeOut;
            fadingIn = false;
            fadingOut = true;
            StartCoroutine(currentFadeCoroutine);
            fadeIn = null;
            fadeOut = null;
        }
        if (fadingIn && fadeIn != null)
        {
            StopCoroutine(currentFadeCoroutine);
            currentFadeCoroutine = fadeIn;
            fadingIn = true;
            StartCoroutine(currentFadeCoroutine);
            fadeIn = null;
            fadeOut = null;
        }

        // When idle, only the opposite of the last fade may start. Since lastFadeWasFadeIn starts
        // false, the first call that runs must be FadeIn, and a FadeIn asked for during a fade-out
        // waits here until that fade-out ends.
        if (!fadingIn && !fadingOut)
        {
            if (lastFadeWasFadeIn)
            {
                if (fadeOut != null)
                {
                    currentFadeCoroutine = fadeOut;
                    fadingOut = true;
                    StartCoroutine(currentFadeCoroutine);
                    fadeOut = null;
                }
            }
            else
            {
                if (fadeIn != null)
                {
                    currentFadeCoroutine = fadeIn;
                    fadingIn = true;
                    StartCoroutine(currentFadeCoroutine);
                    fadeIn = null;
                    fadeOut = null;
                }
            }
        }
    }

    protected virtual System.Collections.IEnumerator Fade(float from, float to, float time, float delay, System.Action callbackOnStart = null, System.Action callback = null)
    {
        Image img = tutorialFadeElement.GetComponent<Image>();
        if (img == null)
            yield break;

        // Fade-outs start from the current alpha, so one that interrupts a fade-in at 0.4 runs
        // from 0.4 to 0 without a jump.
        if (to == 0)
            from = img.color.a;

        callbackOnStart?.Invoke();

        img.color = img.color.WithAlpha(from);
        if (delay > 0)
        {
            isDelaying = true;
            yield return new WaitForSeconds(delay);
            isDelaying = false;
        }

        if (to > from)
            lastFadeWasFadeIn = true;
        else
            lastFadeWasFadeIn = false;

        float t = 0;
        Color fromcol = new Color(img.color.r, img.color.g, img.color.b, from);
        Color tocol = new Color(img.color.r, img.color.g, img.color.b, to);
        // t grows by deltaTime/time each frame; a time of 0.5 at 60 fps takes about 30 frames.
        while (t < 1)
        {
            img.color = Color.Lerp(fromcol, tocol, t);
            t += Time.deltaTime / time;
            yield return null;
        }
        // Snaps to the exact target, since the loop stops at the last t below 1.
        img.color = new Color(img.color.r, img.color.g, img.color.b, to);
        if (from < to)
            fadingIn = false;
        else
            fadingOut = false;

        // The flag is cleared first, so CheckFades sees an idle fader and starts any queued fade
        // before the callback runs.
        CheckFades();

        callback?.Invoke();
    }
}
