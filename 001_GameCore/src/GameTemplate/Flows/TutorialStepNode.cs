/*
 * One step of a menu tutorial, shown by a FlowTutorialElement. A step outside a TutorialNode is a
 * tutorial of its own and is recorded as done when it exits. Entering a step whose tutorial is recorded as
 * done does nothing.
 */
namespace GameTemplate.Flows
{
    public class TutorialStepNode : FlowState
    {
        public override void Enter()
        {
            if (!TutorialNode.IsCompleted(parentState is TutorialNode ? parentState : this))
            {
                base.Enter();
            }
        }

        public override void Exit()
        {
            if (!(parentState is TutorialNode))
            {
                TutorialNode.Complete(this);
            }
            base.Exit();
        }
    }
}
