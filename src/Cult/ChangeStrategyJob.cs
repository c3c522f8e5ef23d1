/*
 * Switches the active strategy of each PersonObject in forWho to one built by the mechanics
 * factory from the enum value. For the follow-with-offset strategy, the object to follow is also
 * set on both the strategy and the person object.
 */
using Sirenix.OdinInspector;

namespace Cult {
  public class ChangeStrategyJob : Job {
    public Strategy.PossibleStrategies whatStrategy;

    [ValidateInput("ConditionalValidation", "Required field!!!")]
    public OnMapObject objectToFollow;

    /// <summary>
    /// This is the editor check named in ValidateInput. It fails only when the follow strategy is
    /// chosen and objectToFollow is empty.
    /// </summary>
    private bool ConditionalValidation(OnMapObject objectToFollow) {
      return whatStrategy != Strategy.PossibleStrategies.FollowObjectWithOffsetStrategy || objectToFollow != null;
    }

    public override void activate() {
      // Nothing changes for the follow strategy unless objectToFollow is set.
      if (whatStrategy != Strategy.PossibleStrategies.FollowObjectWithOffsetStrategy || objectToFollow != null) {
        for (int i = 0; i < forWho.Length; i++) {
          var personObject = forWho[i] as PersonObject;
          if (personObject != null) {
            // The factory lookup key is the enum member's name as text, for example
            // "FollowObjectWithOffsetStrategy".
            personObject.person.ActiveStrategy = CGC.i.MechanicsFactory.GetStrategy(whatStrategy.ToString(), personObject.person);
            var followStrategy = personObject.person.ActiveStrategy as FollowObjectWithOffsetStrategy;
            // If the factory's result is not a FollowObjectWithOffsetStrategy, only the strategy
            // is replaced and no follow target is set.
            if (whatStrategy == Strategy.PossibleStrategies.FollowObjectWithOffsetStrategy && followStrategy != null) {
              followStrategy._objectAfterOrdered = objectToFollow;
              personObject.person.pObj.ObjectAfter = objectToFollow;
            }
          }
        }
      }

      base.activate();
    }
  }
}
