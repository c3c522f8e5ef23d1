/*
 * On activation, overwrites the linked spawner's howOftenToSpawn, amount and riseOfAmount with
 * fixed values. Nothing changes if no spawner is linked.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class StrengthenWavesJob : Job
    {
        [Required]
        public RandomAttackingWavesSpawner spawner;

        public override void activate()
        {
            base.activate();

            if(spawner != null)
            {
                spawner.howOftenToSpawn = 10;
                spawner.amount = 20;
                spawner.riseOfAmount = 5;
            }
        }
    }
}
