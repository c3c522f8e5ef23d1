/*
 * After base activation, uses passive conversion toward the local cult on each non-null enemy,
 * removing 80 percent of its maximum faith.
 */
using System.Collections.Generic;

namespace Cult {
  public class DecreaseEnemyFaithJob : Job {
    public List<OnMapObject> enemies;

    public override void activate() {
      base.activate();
      foreach (OnMapObject oMO in enemies) {
        if (oMO != null) {
          // The cast truncates. A maximum faith of 13 gives 10.4, so 10 is removed.
          var faithToRemove = (int)(0.8f * oMO.MaxContainingFaith);
          oMO.TryPassiveConvert(CGC.i.PlayersControler.localPlayer.Cult, faithToRemove);
        }
      }
    }
  }
}
