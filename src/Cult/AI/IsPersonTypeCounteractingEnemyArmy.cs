/*
 * Scores a person type by whether any unit type it counteracts makes up more than the threshold
 * percentage of the enemy fighting units the computer player has observed. The counteracted types
 * come from the person descriptors, and the first type over the threshold decides the result. The
 * _not flag swaps score and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class IsPersonTypeCounteractingEnemyArmy : ContextualScorerBase
    {
        [ApexSerialization] private EPersonType _personType;
        
        [ApexSerialization] private bool _not;
        
        [ApexSerialization] private int _unitIsDominatingInArmyPercentageThreshold = 40;
    
        public override float Score(IAIContext context)
        {
            var pContext = (NonHumanPlayerContext)context;
            var player = pContext.ComputerPlayer;
            var enemyUnitObservationsCount = player.FightingEnemyUnitObservationsCount;
            
            var personType = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(_personType);
            foreach (var personTypeCounterType in personType.counteractsUnits)
            {
                int percentageOfEnemyArmy = 0;
                if (enemyUnitObservationsCount > 0)
                {
                    // Integer arithmetic truncates, so 7 of 20 observations give 35, which is
                    // below the default 40. The threshold must be strictly exceeded, so exactly 40
                    // fails, and with no observations every percentage stays zero.
                    percentageOfEnemyArmy = 100 * player.EnemyUnitObservationsCountOfType(personTypeCounterType) / enemyUnitObservationsCount;
                }
            
                if (percentageOfEnemyArmy > _unitIsDominatingInArmyPercentageThreshold)
                {
                    return _not ? 0f : score;
                }
            }
        
            return _not ? score : 0f;
        }
    }
}
