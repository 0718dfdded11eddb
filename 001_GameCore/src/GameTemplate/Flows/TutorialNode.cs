/*
 * A tutorial in the flow, the parent of its TutorialStepNodes. When it exits it is recorded as done
 * ("<name> Completed" in PVStorage, which FlowTutorialElementBase reads) and the tutorial targets are updated;
 * once recorded, entering it does nothing.
 */
using MidaVel.Plugin.Backend;

namespace GameTemplate.Flows
{
    public class TutorialNode : FlowState
    {
        public override void Enter()
        {
            if (!IsCompleted(this))
            {
                base.Enter();
            }
        }

        public override void Exit()
        {
            Complete(this);
            base.Exit();
        }

        internal static void Complete(FlowState state)
        {
            PVStorage.SetBool(state.name + " Completed", true);
            Notifications.Instance.Dispatch("TutorialFlow.UpdateTutorialTargets", null);
        }

        internal static bool IsCompleted(FlowState state)
        {
            return PVStorage.GetBool(state.name + " Completed", false);
        }
    }
}
