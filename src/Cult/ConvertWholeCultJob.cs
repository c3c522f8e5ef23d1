/*
 * Marked obsolete. After base activation, finds the first player whose cult is neither neutral nor
 * local, then instantly converts each non-null believer of that cult to the local player's cult.
 */
using System;
using System.Linq;

namespace Cult {
  [Obsolete]
  public class ConvertWholeCultJob : Job {
    public override void activate() {
      base.activate();
      Cult result = CGC.i.PlayersControler.players.ToList()
        .Find(x => x.Cult != Cult.NeutralCult() && x.Cult != CGC.i.PlayersControler.localPlayer.Cult).Cult;
      foreach (PersonObject personObject in result.belivers) {
        if (personObject != null) {
          personObject.ForceInstantConvertFromJob(CGC.i.PlayersControler.localPlayer.Cult);
        }
      }
    }
  }
}
