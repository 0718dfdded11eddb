/*
 * One step of a menu tutorial, shown by a FlowTutorialElement. A step outside a TutorialNode is a
 * tutorial of its own and is recorded as done when it exits.
 */
namespace GameTemplate.Flows
{
    public class TutorialStepNode : FlowState
    {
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
