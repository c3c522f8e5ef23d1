/*
 * Toggle for a person's automatic conversion. Each execution flips the auto-convert setting and
 * switches the person between seeking with a Convert interaction and standing still.
 */
using System.Collections.Generic;

namespace Cult{
    public class AutoConvert : ActionBase {
        public AutoConvert() { }
        public AutoConvert(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        internal override bool IsSelected =>  ActingPersonObject.IsAutoConvertOn;

        public override float ComputeAutocastFactor(PersonObject actingObject, List<OnMapObject> enemies, List<OnMapObject> allies, List<OnMapObject> surroundingObjects)
        {
            // Edits the caller's enemies list in place, keeping only other-cult objects that are
            // not buildings before the base scores it.
            enemies.RemoveAll(x => x.Cult == ActingOnMapObject.Cult);
            enemies.RemoveAll(x => x is Building);
            return base.ComputeAutocastFactor(actingObject, enemies, allies, surroundingObjects);
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute()) {

                PersonObject actingPerson = ActingOnMapObject as PersonObject;
                if (actingPerson != null) {
                    // The branch reads the setting before the flip below. Off means conversion is
                    // being turned on, so the person seeks and converts; on means it is being
                    // turned off, so the person stands.
                    if (!actingPerson.actionSettings.AutoConvertOn) {
                        actingPerson.person.ActiveStrategy = new SeekingStrategy(actingPerson.person);
                        actingPerson.person.OrderInteraction = null;
                        actingPerson.person.ActiveInteraction = new Convert(actingPerson.person);
                    } else {
                        actingPerson.person.ActiveStrategy = new StandStrategy(actingPerson.person);
                    }

                    actingPerson.actionSettings.AutoConvertOn = !actingPerson.actionSettings.AutoConvertOn;
                }

                UnActivateAction(false);
                return true;
            }

            return false;
        }
    }
}
