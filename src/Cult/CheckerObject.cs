/*
 * Base for story conditions. When activated, the checker continues its flow only if its condition
 * matches activateWhenTrue.
 */
namespace Cult
{
    public abstract class CheckerObject : StoryObject
    {
        public bool activateWhenTrue = true;
        protected abstract bool CheckCondition();
        protected CheckerObject()
        {
        }

        public override void activate()
        {
            // If the condition does not match, nothing happens and the flow stops here.
            if (CheckCondition() == activateWhenTrue)
            {
                FlowDescriptor myFlow = descriptorOfThisObject.fromFlowDescription;
                for (int i = 0; i < myFlow.outs.Count; i++)
                {
                    // Each out is stamped with the flow before it runs, mirroring FlowDescriptor.
                    myFlow.outs[i].fromFlowDescription = myFlow;
                    myFlow.outs[i].activate();
                }
            }
        }
    }
}
