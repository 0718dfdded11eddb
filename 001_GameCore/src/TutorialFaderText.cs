/*
 * Fades the alpha of a TextMeshPro label instead of an image, keeping the base scheduling, and
 * lets callers set the label's text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class TutorialFaderText : TutorialFader
{
    protected override System.Collections.IEnumerator Fade(float from, float to, float time, float delay = 0, System.Action callbackOnStart = null, System.Action callback = null)
    {
        TextMeshProUGUI label = tutorialFadeElement.GetComponent<TextMeshProUGUI>();
        // As in the image fade, fade-outs start from the label's current alpha, so an interrupted
        // fade-in does not jump.
        if (to == 0)
            from = label.color.a;

        callbackOnStart?.Invoke();
        label.color = label.color.WithAlpha(from);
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
        var fromColText = new Color(label.color.r, label.color.g, label.color.b, from);
        var toColText = new Color(label.color.r, label.color.g, label.color.b, to);
        while (t < 1)
        {
            // t advances before the lerp, so the first frame is already one step past the start
            // color.
            t += Time.deltaTime / time;
            label.color = Color.Lerp(fromColText, toColText, t);
            yield return null;
        }
        label.color = new Color(label.color.r, label.color.g, label.color.b, to);
        if (from < to)
            fadingIn = false;
        else
            fadingOut = false;

        CheckFades();

        callback?.Invoke();
    }

    public void SetText(string s)
    {
        var txt = tutorialFadeElement.GetComponent<TextMeshProUGUI>();
        // Does nothing if the element has no TextMeshProUGUI.
        if (txt == null)
            return;

        txt.text = s;
    }
}
