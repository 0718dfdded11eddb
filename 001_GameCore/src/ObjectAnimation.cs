/*
 * An animation of an object, played as a coroutine of the given component; callback runs when it
 * has ended.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class ObjectAnimation
{
    public Action callback;

    public abstract float GetTotalTime();

    protected abstract IEnumerator Animate();

    public Coroutine Play(MonoBehaviour runner)
    {
        return runner.StartCoroutine(PlayAndCallBack());
    }

    IEnumerator PlayAndCallBack()
    {
        yield return Animate();
        callback?.Invoke();
    }
}
