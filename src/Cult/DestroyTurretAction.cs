/*
 * Removes a turret by making its person object die once the base execution succeeds.
 */
namespace Cult{
    public class DestroyTurretAction : ActionBase {
        /// <summary>
        /// ActingOnMapObject = PersonObject and EPersonType = Turret
        /// </summary>
        public DestroyTurretAction(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) {
            // Only a person actor gets the turret reference and the delayed-execution flag;
            // otherwise both keep their defaults.
            if (actingOnMapObject is PersonObject) {
                turret = actingOnMapObject as PersonObject;
                shouldDoActionAfterDelay = true;
            }
        }

        public override bool TryToExecute()
        {
            if (!base.TryToExecute()) {
                return false;
            }
            
            turret.Die();
            return true;
        }

        private PersonObject turret;
    }
}
