/*
 * Fades a circular highlight by changing its size instead of its alpha, and can fade a background
 * image alongside it. It replaces FadeIn and FadeOut with Vector2 size fades but keeps the base
 * CheckFades queue. The visible flag drops repeated calls in the same direction. Sizes come either
 * from the fixed OUT and IN values or from the element's cached size times
 * fadeInStartSizeMultiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialFaderCircle : TutorialFader
{
    [SerializeField] private Image BG;
    [SerializeField] private bool dontUseMagicNumbers;

    // cache values of tutorial element if necessary
    private Vector2? origSizeDelta;
    private float? origBGAlpha; private float fromBGAlpha, targetBGAlpha;
    private readonly Vector2 OUT = new Vector2(7000, 7000);
    private readonly Vector2 IN = new Vector3(600, 600);
    [SerializeField, ShowIf("dontUseMagicNumbers", true)] private float fadeInStartSizeMultiplier = 100;

    private bool visible;
    public override void FadeIn(float t, float delay = 0, System.Action callbackOnStart = null)
    {
        if (visible)
            return;

        if (dontUseMagicNumbers)
        {
            origSizeDelta ??= tutorialFadeElement.sizeDelta;
            origBGAlpha ??= BG?.color.a;
            fromBGAlpha = 0;
            targetBGAlpha = origBGAlpha ?? 0.5f;
            // A cached size of 300x300 with multiplier 100 starts at 30000x30000 and shrinks to
            // 300x300; with no BG image, the target alpha falls back to 0.5.
            fadeIn = Fade(origSizeDelta.Value * fadeInStartSizeMultiplier, origSizeDelta.Value, t, delay, callbackOnStart);
        }
        else
            fadeIn = Fade(OUT, IN, t, delay, callbackOnStart);

        CheckFades();
        visible = true;
    }
    public override void FadeOut(float t, System.Action callback = null)
    {
        if (!visible)
            return;

        if (dontUseMagicNumbers)
        {
            // Starts from the current size, so an interrupted fade-in grows back out from where it
            // stopped; it relies on origSizeDelta cached by the FadeIn that made visible true.
            var start = tutorialFadeElement.sizeDelta;
            fromBGAlpha = BG != null ? BG.color.a : origBGAlpha.HasValue ? origBGAlpha.Value : 0.5f;
            targetBGAlpha = 0;
            fadeOut = Fade(start, origSizeDelta.Value * fadeInStartSizeMultiplier, t, 0, null, callback);
        }
        else
            fadeOut = Fade(IN, OUT, t, 0, null, callback);

        CheckFades();

        visible = false;
    }

    protected System.Collections.IEnumerator Fade(Vector2 from, Vector2 to, float time, float delay, System.Action callbackOnStart = null, System.Action callback = null)
    {
        callbackOnStart?.Invoke();

        tutorialFadeElement.sizeDelta = from;
        if (BG)
            BG.color = BG.color.WithAlpha(fromBGAlpha);

        if (delay > 0)
        {
            isDelaying = true;
            yield return new WaitForSeconds(delay);
            isDelaying = false;
        }

        // Direction is judged by the target: reaching the resting size, origSizeDelta or IN,
        // counts as a fade-in.
        if (to == (dontUseMagicNumbers ? origSizeDelta : IN))
            lastFadeWasFadeIn = true;
        else
            lastFadeWasFadeIn = false;

        Vector2 start = from;
        Vector2 end = to;
        tutorialFadeElement.sizeDelta = start;
        yield return new WaitForSeconds(0.05f);
        float t = 0;
        // LerpUnclamped lets curve values outside 0 to 1 overshoot the end size; after the loop,
        // the size snaps to end.
        while (t <= 1)
        {
            var blend = curve.Evaluate(t);
            if (BG)
                BG.color = BG.color.WithAlpha(Mathf.Lerp(fromBGAlpha, targetBGAlpha, blend));
            tutorialFadeElement.sizeDelta = Vector2.LerpUnclamped(start, end, blend);
            yield return null;
            t += Time.deltaTime / time;
        }
        tutorialFadeElement.sizeDelta = end;

        if (to == (dontUseMagicNumbers ? origSizeDelta : IN))
            fadingIn = false;
        else
            fadingOut = false;

        CheckFades();

        callback?.Invoke();
    }
}
