/*
 * Toggle for a person's automatic healing: execution flips the auto-heal setting, then resets the
 * person's default interaction and strategy.
 */
namespace Cult{
    public class AutoHeal : ActionBase {
        public AutoHeal() { }

        public AutoHeal(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        internal override bool IsSelected => ActingPersonObject.IsAutoHealOn;

     

        public override bool TryToExecute()
        {
            if (base.TryToExecute()) {

                PersonObject actingPerson = ActingOnMapObject as PersonObject;
                if (actingPerson != null) {
                    actingPerson.actionSettings.AutoHealOn = !actingPerson.actionSettings.AutoHealOn;

                    Person person = actingPerson.person;
                    // The reset runs after the flip, so anything it reads from actionSettings sees
                    // the new setting.
                    person.SetDefaultActiveInteractionAndStrategy();
                }

                UnActivateAction(false);
                return true;
            }

            return false;
        }
    }
}
