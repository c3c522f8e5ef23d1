/*
 * After base activation, marks each PersonObject in forUnits as not auto-targetable. If
 * unitsShouldntAutoTargetEither is set, each one's active strategy is also replaced with
 * SelfDefenceStrategy.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace Cult {
  public class DisableAutoTargetingJob : Job {
    [Required]
    [ValidateInput(
      "ListOMOValidation", "Required field!!!")]
    public List<OnMapObject> forUnits = new List<OnMapObject>();

    public bool unitsShouldntAutoTargetEither;

    public override void activate() {
      base.activate();
      foreach (var item in forUnits) {
        var person = item as PersonObject;
        if (person != null) {
          person.ShouldBeAutoTargeted = false;
          if (unitsShouldntAutoTargetEither) {
            person.person.ActiveStrategy = new SelfDefenceStrategy(person.person);
          }
        }
      }
    }
  }
}
