/*
 * After base activation, every BillboardInterpolator in the scene changes toward the local
 * player's cult, with increasing set and force off. It also declares activation when loading.
 */
using UnityEngine;

namespace Cult {
  public class ChangeAllBillboardsJob : Job {
    protected override bool ShouldActivateWhenLoading => true;

    public override void activate() {
      base.activate();

      var billboards = FindObjectsOfType<BillboardInterpolator>();
      foreach (var billboard in billboards) {
        if (billboard != null) {
          billboard.ChangeObjectDuringConvert(CGC.i.PlayersControler.localPlayer.Cult, increasing: true,
            force: false);
        }
      }
    }
  }
}
