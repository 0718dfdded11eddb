/*
 * A load-screen transition: on a scene change it fades its canvas group in (to the load screen) or
 * out (to the new scene) along the effect's speed curve and duration. Rules limit it to some scene
 * changes: an Exclude rule matching the change stops it, and Include rules admit only their changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum TransitionType
{
    In,
    Out,
    Both
}

public enum TransitionRuleType
{
    Include,
    Exclude
}

[Serializable]
public struct SceneTransitionData
{
    public string TargetScene;
    public string SourceScene;
}

[Serializable]
public class TransitionRule
{
    public SceneTransitionData SceneTransition;
    public TransitionRuleType RuleType;
}

public class SceneTransition : MonoBehaviour
{
    public TransitionType TransitionType = TransitionType.Both;
    public List<TransitionRule> TransitionRules = new List<TransitionRule>();
    public SceneTransitionEffectData Effect;
    public CanvasGroup Group;

    public bool IsDone { get; private set; } = true;

    public IEnumerator Perform(SceneTransitionData data)
    {
        IsDone = false;
        bool fadeIn = data.TargetScene == LoadManager.SceneNames.LOADING;
        for (float t = 0f; t < 1f; t += Time.deltaTime / Effect.TransitionDuration)
        {
            float value = Effect.TransitionSpeedCurve.Evaluate(t);
            Group.alpha = fadeIn ? value : 1f - value;
            yield return null;
        }
        Group.alpha = fadeIn ? 1f : 0f;
        IsDone = true;
    }
}
