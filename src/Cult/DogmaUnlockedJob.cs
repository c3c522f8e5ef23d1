/*
 * After base activation, unlocks the chosen dogma for the local player for free, shows its window
 * and grants its achievements.
 */
namespace Cult {
  public class DogmaUnlockedJob : Job {
    public Dogma.PossibleDogmas whatToUnlock;

    public override void activate() {
      base.activate();
      DogmaManager dm = CGC.i.PlayersControler.localPlayer.DogmaManager;
      dm.UnlockDogma(whatToUnlock, isFree: true, showWindow: true);
      dm.GrantDogmaAchievements(whatToUnlock);
    }
  }
}
