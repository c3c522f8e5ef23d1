/*
 * A building that reports zero threat, stays off the on-map objects list and has an empty Start.
 * It only adds distance-based attack and defend scores for the two players.
 */
using UnityEngine;

namespace Cult
{
    public class AIGainPoint : Building
    {
        const float baseGain = 1000000;

        protected override void SetAIGainValues()
        {
            float[] distances = new float[CGC.i.PlayersControler.players.Length];
            for(int i = 0; i < CGC.i.PlayersControler.players.Length; i++)
            {
                distances[i] = (transform.position - CGC.i.PlayersControler.players[i].Team.Hq.transform.position).magnitude;
            }

            // Player1's attack value uses the HQ at index 2 and its defend value the HQ at index
            // 1; player2 is the reverse, so the players array needs at least three entries. Each
            // gain is baseGain over distance: an HQ 200 units away adds 1000000 / 200 = 5000, so
            // nearer HQs score higher.
            valueAttack.player1.valueWhenSectorIsEnemy += baseGain / distances[2];
            valueDefend.player1.valueWhenSectorIsMine += baseGain / distances[1];

            valueAttack.player2.valueWhenSectorIsEnemy += baseGain / distances[1];
            valueDefend.player2.valueWhenSectorIsMine += baseGain / distances[2];
        }

        protected override void Start()
        {
            
        }

        public override float CurrentThreat(bool includeStaticUnits)
        {
            return 0;
        }

        protected override void AddToOnMapObjectsList()
        {
            return;
        }
    }
}
