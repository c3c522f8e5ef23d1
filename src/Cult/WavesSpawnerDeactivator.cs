/*
 * Removes a wave spawning point once the local player's units reach it. Every howOftenToCheck
 * seconds of CGC.time, it looks for any believer of the local cult within radius, then unregisters
 * the point from the parent RandomAttackingWavesSpawner and destroys its object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class WavesSpawnerDeactivator : MonoBehaviour
    {
        private float lastTimeChecking;
        public float howOftenToCheck = 0.5f;
        public float radius = 30;
        private RandomAttackingWavesSpawner spawner;
        
        private void Awake()
        {
            spawner = GetComponentInParent<RandomAttackingWavesSpawner>();
            if (spawner == null)
            {
                // Without a spawner among the parents, the check never runs.
                enabled = false;
            }
        }

        private void Update()
        {
            if (CGC.time - lastTimeChecking < howOftenToCheck)
            {
                return;
            }
            lastTimeChecking = CGC.time;
            if (IsAnyPlayersUnitInRange())
            {
                DeactivateSpawnerPoint();
            }
        }

        private bool IsAnyPlayersUnitInRange()
        {
            var playersCult = CGC.i.PlayersControler.localPlayer.Cult;
            List<PersonObject> players = playersCult.belivers;
            // Comparing squared lengths avoids square roots: with radius 30, a unit 29 units away
            // gives 841, which is within 900.
            float sqrRadius = radius * radius;
            return players.Exists(
                x => (x.transform.position - transform.position).sqrMagnitude <= sqrRadius);
        }

        private void DeactivateSpawnerPoint()
        {
            if (spawner != null)
            {
                spawner.RemoveSpawningPoint(gameObject);
            }
            Destroy(gameObject);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
