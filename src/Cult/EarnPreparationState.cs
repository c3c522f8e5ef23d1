/*
 * Plays the money-earning animation on entry. An earning particle is spawned under the model only
 * where the state machine's position is revealed in fog of war for the reveal faction, and only if
 * none is attached.
 */
using Cult.StateMachine;

namespace Cult
{
    public class EarnPreparationState : PreparationState
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            
            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.EarningMoney);

            if (FogOfWar.IsPositionRevealedByFaction(StateMachine.transform.position, FogOfWar.RevealFactionInt, null))
            {
                if (actingPersonObject.earningParticle == null)
                {
                    actingPersonObject.earningParticle = PoolManager.Spawn(PrefabsManager.Particles.EarningCash, actingPersonObject.model.transform);    
                }
            }
        }
    }
}
