/*
 * After base activation, switches on every non-null spawner in the list by setting its isActive
 * flag.
 */
using System.Collections.Generic;

namespace Cult {
  public class AttackingWavesBeginJob : Job {
    public List<RandomAttackingWavesSpawner> spawners;

    public override void activate() {
      base.activate();
      for (int i = 0; i < spawners.Count; i++) {
        if (spawners[i] != null) {
          spawners[i].isActive = true;
        }
      }
    }
  }
}
