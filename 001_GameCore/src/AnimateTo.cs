/*
 * Moves an Animatable to a world position over its move time, on an eased curve (the same for
 * every named animation path).
 */
using System.Collections;
using UnityEngine;

public class AnimateTo : ObjectAnimation
{
    readonly Vector3 target;
    readonly Animatable animatable;

    public AnimateTo(Vector3 target, Animatable animatable, string animationPath)
    {
        this.target = target;
        this.animatable = animatable;
    }

    public override float GetTotalTime()
    {
        return animatable.moveTime;
    }

    protected override IEnumerator Animate()
    {
        var start = animatable.transform.position;
        for (float t = 0f; t < 1f; t += Time.deltaTime / animatable.moveTime)
        {
            animatable.transform.position = Vector3.LerpUnclamped(start, target, Curves.Instance.Logarithmic.Evaluate(t));
            yield return null;
        }
        animatable.transform.position = target;
    }
}
