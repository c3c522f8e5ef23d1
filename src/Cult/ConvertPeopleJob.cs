/*
 * Converts people to the local player's cult, one list entry per frame. With convertEverybodyOnMap
 * set, activation replaces forWho with every person and blocks all initializers. Update then steps
 * _counter through forWho and skips nulls and people already in the local cult.
 */
using System.Linq;

namespace Cult {
  public class ConvertPeopleJob : Job {
   
    public bool convertEverybodyOnMap;
    private int _counter;
    private bool _startedConverting;

    public override void activate() {
      base.activate();
      if (convertEverybodyOnMap) {
        forWho = CGC.i.PersonManager.Persons.ToArray();
        CGC.i.PersonManager.BlockAllInitializers();
      }
      _startedConverting = true;
    }

    private void Update() {
      // The while loop always runs exactly once, because shouldContinue is cleared on the first
      // pass.
      if (_startedConverting && _counter < forWho.Length) {
        bool shouldContinue = true;
        while (shouldContinue) {
          if (forWho[_counter] != null && forWho[_counter].Cult != CGC.i.PlayersControler.localPlayer.Cult) {
            if (convertEverybodyOnMap) {
              // Only every fifth index is converted, and the rest are hidden. For indices 0 to 6,
              // entries 0 and 5 join the cult and entries 1 to 4 and 6 are deactivated. The index
              // counts skipped entries too.
              if (_counter % 5 == 0) {
                var personObject = forWho[_counter] as PersonObject;
                if (personObject != null) {
                  personObject.ForceInstantConvertFromJob(CGC.i.PlayersControler.localPlayer.Cult);
                  personObject.deactivatedCursorsBeforeJoiningTheCult = false;
                }
              }
              else {
                forWho[_counter].gameObject.SetActive(false);
              }
            }
            else {
              var personObject = forWho[_counter] as PersonObject;
              if (personObject != null) {
                personObject.ForceInstantConvertFromJob(CGC.i.PlayersControler.localPlayer.Cult);
                personObject.deactivatedCursorsBeforeJoiningTheCult = false;
              }
            }
          }

          shouldContinue = false;
          _counter++;
        }
      }
    }
  }
}
