/*
 * After base activation, turns off one wave spawner. If none is assigned, the first one found in
 * the scene is used.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult {
  public class AttackingWavesDeactivateJob : Job {
    [Required]
    public RandomAttackingWavesSpawner spawner;

    public override void activate() {
      base.activate();
      if (spawner == null) {
        spawner = FindObjectOfType<RandomAttackingWavesSpawner>();
      }

      if (spawner != null) {
        spawner.isActive = false;
      }
    }
  }
}
