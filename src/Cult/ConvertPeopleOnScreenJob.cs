/*
 * After base activation, instantly converts each person outside the local player's cult who is
 * visible on screen, then clears that person's cursor flag. The local cult is cached on first use.
 */
namespace Cult {
  public class ConvertPeopleOnScreenJob : Job {
    private Cult _localPlayerCult;
    
    private Cult LocalPlayerCult {
      get {
        if (_localPlayerCult == null) {
          _localPlayerCult = CGC.i.PlayersControler.localPlayer.Cult;
        }
        return _localPlayerCult;
      }
    }

    public override void activate() {
      base.activate();

      foreach (PersonObject personObject in CGC.i.PersonManager.Persons) {
        if (personObject.Cult != LocalPlayerCult && personObject.IsVisibleOnScreen()) {
          personObject.ForceInstantConvertFromJob(CGC.i.PlayersControler.localPlayer.Cult);
          personObject.deactivatedCursorsBeforeJoiningTheCult = false;
        }
      }
    }
  }
}
