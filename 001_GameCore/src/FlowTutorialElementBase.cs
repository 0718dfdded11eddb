/*
 * Base for tutorial steps bound to a TutorialStepNode flow state. Entering the state starts the
 * subclass's DoTutorial coroutine, and TutorialDone exits the state. It also sets targetObject
 * visibility from a completion flag in PVStorage. That visibility is applied on Awake and again
 * whenever the "TutorialFlow.UpdateTutorialTargets" notification arrives.
 */
using System.Collections;
using System.Collections.Generic;
using GameTemplate.Flows;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.Backend.NativeBinding.Generated;
using UnityEngine;

/// <summary>
/// Base class for tutorial elements.
/// </summary>
public abstract class FlowTutorialElementBase : FlowStateHandlerBase<TutorialStepNode>
{
    [SerializeField] protected bool disableIfNotCompleted;
    [SerializeField, ShowIf(nameof(disableIfNotCompleted), true)] protected GameObject targetObject;

    /// <summary>
    /// When the parent state is a TutorialNode, its name is used, so every step of that tutorial
    /// shares one flag; for example, a parent named Intro gives "Intro Completed".
    /// </summary>
    private string PVSTORAGE_KEY
    {
        get
        {
            if (FlowState.parentState != null && FlowState.parentState is TutorialNode)
            {
                return FlowState.parentState.name + " Completed";
            }
            else
            {
                return FlowState.name + " Completed";
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Notifications.Instance.Register("TutorialFlow.UpdateTutorialTargets", UpdateTarget);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Notifications.Instance.Unregister("TutorialFlow.UpdateTutorialTargets", UpdateTarget);
    }

    public virtual void Awake()
    {
        UpdateTarget();
    }

    private void UpdateTarget(object payload = null)
    {
        bool completed = PVStorage.GetBool(PVSTORAGE_KEY, false);
        if (targetObject != null)
        {
            // Hidden only when gating is on and the flag is not yet stored as true.
            bool visible = !disableIfNotCompleted || completed;
            targetObject.SetActive(visible);
        }
    }

    protected override void OnStateEntered()
    {
        StartTutorial();
    }

    private void StartTutorial()
    {
        if (disableIfNotCompleted)
        {
            // While the step runs, the target is shown even if the tutorial is not completed yet.
            targetObject.SetActive(true);
        }

        StartCoroutine(DoTutorial());
    }

    public abstract IEnumerator DoTutorial();

    /// <summary>
    /// Signals that the counterpart has done the tutorial.
    /// </summary>
    public virtual void TutorialDone()
    {
        PVLog.Log("x-- Tutorial done!", Color.magenta);
        FlowState.Exit();
    }
}
