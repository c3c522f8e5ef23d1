/*
 * After base activation, clears the target of every forWho entry. When direction is set, it orders
 * each PersonObject to move to that position and disables its target chooser.
 */
using UnityEngine;

namespace Cult {
  public class ChangeToDirectOrderJob : Job {
    public Transform direction;

    public bool withPauseOverride;

    public override void activate() {
      base.activate();
      for (int i = 0; i < forWho.Length; i++) {
        var personObject = forWho[i] as PersonObject;
        forWho[i].Target = null;
        if (personObject != null && direction != null) {
          personObject.person.OrderStrategy = new MoveToPositionStrategy(personObject.person, direction.position);
          personObject.TargetChooser.enabled = false;
        }
      }
    }
  }
}
