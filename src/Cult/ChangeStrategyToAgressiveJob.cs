/*
 * Before base activation, gives each PersonObject in forWho a new SeekingStrategy. Other entries
 * are skipped.
 */
namespace Cult {
  public class ChangeStrategyToAgressiveJob : Job {
    public override void activate() {
      
      for (int i = 0; i < forWho.Length; i++) {
        var personObject = forWho[i] as PersonObject;
        if (forWho[i] as PersonObject != null) {
          personObject.person.ActiveStrategy = new SeekingStrategy(personObject.person);
        }
      }

      base.activate();
    }
  }
}
