/*
 * Point skill that converts a robotic, non-allied person to the actor's cult. After the base
 * execution and the target check pass, it spawns an effect at the target for five seconds and then
 * tries the conversion.
 */
using UnityEngine;

namespace Cult
{
    public class MachineConversionAction : PointSkillAction
    {
        public MachineConversionAction()
        {
        }

        public MachineConversionAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType)
        {
        }

        private bool HasProperTarget()
        {
            // ALLY is tested as a bit of the relation flags, so any relation that includes it
            // rules the target out.
            return targetOfAction != null && targetOfAction is PersonObject
                                          && ((PersonObject) targetOfAction).isRobotic
                                          && (targetOfAction.GetRelation(ActingOnMapObject) &
                                              CultObject.CultRelation.ALLY) == 0;
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute() && HasProperTarget())
            {
                PoolManager.SpawnAndDespawnAfter(objectToInstantiate, targetOfAction.transform.position, 5f,
                    new Quaternion());

                if (targetOfAction.TryInstantConvert(ActingOnMapObject.Cult))
                {
                    UnActivateAction();

                    return true;
                }
            }

            // Reached both when the checks fail and when the conversion fails after the effect has
            // already spawned.
            UnActivateAction(true);
            return false;
        }
    }
}
