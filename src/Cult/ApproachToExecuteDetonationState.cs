/*
 * A detonation approach that counts as arrived within 5 units of the target. It also counts as
 * arrived once the person's health drops to ten percent of maximum or lower.
 */
namespace Cult
{
    public class ApproachToExecuteDetonationState : ApproachToExecuteActionState
    {
        public ApproachToExecuteDetonationState(UnityEngine.Vector3 approachTarget, ActionBase actionToExecute) : base(approachTarget, actionToExecute)
        {
        }

        protected override float SqrReachedDestinationDistance => 5 * 5;
        
        protected override bool ReachedPosition()
        {
            return base.ReachedPosition() || (actingPersonObject.Hp / actingPersonObject.MaxHp) <= 0.10f;
        }
    }
}
