/*
 * A state of the game's flow. Enter makes it active (its parent state first, when that is not active)
 * and raises OnFlowStateEnter; Exit makes it inactive, raises OnFlowStateExit, then exits the parent
 * state while that is still active.
 */
using System;
using UnityEngine;

namespace GameTemplate.Flows
{
    public class FlowState : ScriptableObject
    {
        public FlowState parentState;

        public event Action<FlowState> OnFlowStateEnter;
        public event Action<FlowState> OnFlowStateExit;

        public bool IsActive { get; private set; }

        public virtual void Enter()
        {
            if (parentState != null && !parentState.IsActive)
            {
                parentState.Enter();
            }
            IsActive = true;
            OnFlowStateEnter?.Invoke(this);
        }

        public virtual void Exit()
        {
            IsActive = false;
            OnFlowStateExit?.Invoke(this);
            if (parentState != null && parentState.IsActive)
            {
                parentState.Exit();
            }
        }
    }
}
