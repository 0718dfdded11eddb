/*
 * Runs coroutines for code that has no behaviour of its own: now, after a delay, or once a
 * condition holds.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoroutineRunner : Singleton<CoroutineRunner>
{
    public static Coroutine Run(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }

    public static void Stop(Coroutine routine)
    {
        if (routine != null)
        {
            Instance.StopCoroutine(routine);
        }
    }

    public static Coroutine ExecuteAfter(Action action, float seconds)
    {
        return Run(After(action, seconds));
    }

    public static Coroutine ExecuteWhen(Action action, Func<bool> condition)
    {
        return Run(When(action, condition));
    }

    private static IEnumerator After(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    private static IEnumerator When(Action action, Func<bool> condition)
    {
        yield return new WaitUntil(condition);
        action();
    }
}
