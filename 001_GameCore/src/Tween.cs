/*
 * Coroutine-based tweens for floats, scale, position, bounce and wiggle. Each is started through
 * CoroutineRunner.Run, which returns the Coroutine handle. Each routine advances normalized time
 * by deltaTime divided by duration, sets the value after each step, and finally snaps to the exact
 * end value before invoking the optional callback. Bounce alone keeps shared state, a dictionary
 * keyed by transform, so that restarting a bounce does not stack scale changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Tween
{
    public static Coroutine LerpFloat(Action<float> setAction, float startValue, float endValue, float duration,
        AnimationCurve curve = null, Action callback = null)
    {
        return CoroutineRunner.Run(LerpFloatRoutine(setAction, startValue, endValue, duration, curve, callback));
    }

    private static IEnumerator LerpFloatRoutine(Action<float> setAction, float startValue, float endValue,
        float duration, AnimationCurve curve = null, Action callback = null)
    {
        // Without a curve, the default is Curves.Linear.
        if (curve == null) curve = Curves.Linear;

        float time = 0;

        // The first value is set at time 0 before any yield. A duration of 0 makes the step
        // infinite, so the tween ends after one frame.
        while (time < 1)
        {
            // LerpUnclamped lets curves above 1 or below 0 overshoot the end values.
            var value = Mathf.LerpUnclamped(startValue, endValue, curve.Evaluate(time));
            setAction.Invoke(value);
            yield return null;
            time += Time.deltaTime / duration;
        }

        setAction.Invoke(endValue);
        callback?.Invoke();
    }

    public static Coroutine TweenToScale(this Transform transform,
        Vector3 targetScale,
        float duration,
        AnimationCurve curve,
        Vector3? fromScale = null,
        Action callback = null)
    {
        return CoroutineRunner.Run(TweenToScaleRoutine(transform, targetScale, duration, curve, fromScale,
            callback));
    }

    private static IEnumerator TweenToScaleRoutine(Transform transform,
        Vector3 targetScale,
        float duration,
        AnimationCurve curve,
        Vector3? fromScale = null,
        Action callback = null)
    {
        // Starts from fromScale when given, otherwise from the current local scale.
        Vector3 startScale = fromScale.HasValue ? fromScale.GetValueOrDefault() : transform.localScale;
        Vector3 endScale = targetScale;
        float lerpTime = 0;

        while (lerpTime < 1)
        {
            float curveTime = curve.Evaluate(lerpTime);
            transform.localScale = Vector3.LerpUnclamped(startScale, endScale, curveTime);
            yield return null;
            lerpTime += Time.deltaTime / duration;
        }

        transform.localScale = targetScale;
        callback?.Invoke();
    }

    public static Coroutine TweenToPosition(this Transform transform,
        Vector3 targetPosition,
        float duration,
        AnimationCurve curve,
        Action callback = null)
    {
        return CoroutineRunner.Run(TweenToPositionRoutine(transform, targetPosition, duration, curve, callback));
    }

    private static IEnumerator TweenToPositionRoutine(Transform transform,
        Vector3 targetPosition,
        float duration,
        AnimationCurve curve,
        Action callback = null)
    {
        // Uses world position, captured when the routine starts.
        Vector3 startPos = transform.position;
        float lerpTime = 0;

        while (lerpTime < 1)
        {
            float curveTime = curve.Evaluate(lerpTime);
            transform.position = Vector3.LerpUnclamped(startPos, targetPosition, curveTime);
            yield return null;
            lerpTime += Time.deltaTime / duration;
        }

        transform.position = targetPosition;
        callback?.Invoke();
    }

    /// <summary>
    /// Running bounce and the scale it started from, so an interrupted bounce can be reset.
    /// </summary>
    struct BounceData
    {
        public Coroutine Coroutine;
        public Vector3 OrigScale;
    }

    private static Dictionary<Transform, BounceData> currentBounces = new Dictionary<Transform, BounceData>();

    public static Coroutine Bounce(this Transform transform, float magnitude = 0.5f, float duration = 0.5f, Action
        callback = null)
    {
        // A bounce already running on this transform is stopped and its starting scale restored
        // before the new one begins; otherwise the new bounce would take the mid-bounce scale as
        // its base.
        if (currentBounces.ContainsKey(transform))
        {
            var currentBounce = currentBounces[transform];
            CoroutineRunner.Stop(currentBounce.Coroutine);
            transform.localScale = currentBounce.OrigScale;
            currentBounces.Remove(transform);
        }

        var origScale = transform.localScale;

        var coroutine = CoroutineRunner.Run(BounceRoutine(transform, magnitude, duration, callback));

        var bounce = new BounceData() {Coroutine = coroutine, OrigScale = origScale};
        currentBounces.Add(transform, bounce);

        return coroutine;
    }

    private static IEnumerator BounceRoutine(Transform transform, float scale, float duration, Action callback)
    {
        var originalScale = transform.localScale;

        var lerpTime = 0f;

        while (lerpTime < 1f)
        {
            var curveValue = Curves.Instance.StaticScaleBounce.Evaluate(lerpTime);
            // Scales the curve's deviation from 1 by magnitude; for example, a curve value of 1.2
            // with magnitude 0.5 gives 1.1.
            var stretchedCurveValue = 1f + (curveValue - 1f) * scale;
            transform.localScale = originalScale * stretchedCurveValue;
            yield return null;
            lerpTime += Time.deltaTime / duration;
        }

        transform.localScale = originalScale;
        // Removes the entry when the bounce finishes, so the next Bounce call finds nothing to
        // stop.
        currentBounces.Remove(transform);
        callback?.Invoke();
    }

    public static Coroutine Wiggle(this Transform transform, float strength = 0.25f, float duration = 0.5f,
        Action callback = null)
    {
        return CoroutineRunner.Run(WiggleRoutine(transform, strength, duration, callback));
    }

    private static IEnumerator WiggleRoutine(Transform transform, float strength, float duration, Action callback)
    {
        var originalRotation = transform.localRotation;

        // Three full sine cycles over the duration.
        const int cycles = 3;
        const float totalRadians = Mathf.PI * 2f * cycles;

        var lerpTime = 0f;

        while (lerpTime < 1f)
        {
            // Amplitude decays linearly to zero; with strength 0.25 the peak starts at 22.5
            // degrees about the local z axis.
            var curveValue = strength * (1f - lerpTime);
            var sinValue = Mathf.Sin(totalRadians * lerpTime);
            var targetRotation = Quaternion.Euler(0, 0, 90f * curveValue * sinValue);
            transform.localRotation = originalRotation * targetRotation;
            yield return null;
            lerpTime += Time.deltaTime / duration;
        }

        transform.localRotation = originalRotation;
        callback?.Invoke();
    }
}
