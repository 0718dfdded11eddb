/*
 * Forwards a FlowState's enter and exit events to a component while it is enabled. Each event runs
 * the parameterless virtual hook first, then the inspector UnityEvent, then the virtual hook that
 * receives the state.
 */
using GameTemplate.Flows;
using UnityEngine;
using UnityEngine.Events;

public class FlowStateHandler : FlowStateHandlerBase<FlowState>
{
    
}

public class FlowStateEvent : UnityEvent<FlowState>
{
    
}

public class FlowStateHandlerBase<T> : MonoBehaviour where T : FlowState
{
    public T FlowState;
    public UnityEvent FlowStateEnter;
    public UnityEvent FlowStateExit;

    public void ExitFlowState()
    {
        FlowState.Exit();
    }
    
    /// <summary>
    /// FlowState must be assigned before the component is enabled. OnDisable removes the same
    /// handlers, so a disabled handler gets no events.
    /// </summary>
    protected virtual void OnEnable()
    {
        FlowState.OnFlowStateEnter += StateEntered;
        FlowState.OnFlowStateExit += StateExited;
    }
    protected virtual void OnDisable()
    {
        FlowState.OnFlowStateEnter -= StateEntered;
        FlowState.OnFlowStateExit -= StateExited;
    }

    private void StateEntered(FlowState flowState)
    {
        OnStateEntered();
        FlowStateEnter.Invoke();
        OnFlowStateEnter(flowState);
    }

    private void StateExited(FlowState flowState)
    {
        OnStateExited();
        FlowStateExit.Invoke();
        OnFlowStateExit(flowState);
    }

    protected virtual void OnStateEntered()
    {
        // override me if you like
    }

    protected virtual void OnStateExited()
    {
        // override me if you like
    }

    [ContextMenu("Force Next FlowState")]
    protected virtual void ForceNextState()
    {
        // Sends this notification by name through Notifications with no payload. The context menu
        // entry lets it be triggered from the inspector.
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("GameTemplate.Flows.ForceNextFlowState", null);
    }

    protected virtual void OnFlowStateEnter(FlowState flowState)
    {
        
    }
    
    protected virtual void OnFlowStateExit(FlowState flowState)
    {
        
    }
}
