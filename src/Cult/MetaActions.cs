/*
 * Concrete unlock actions that add only constructors and, for spawning unlocks, the unit type.
 * Promotion unlocks show the statistics of the unit their descriptor promotes to. Spawning unlocks
 * show the statistics of the unit type they name plus the unlocked action's duration. The rest
 * keep all UnlockAction behaviour.
 */
namespace Cult{

    /// <summary>
    /// Inherits the promotion lookup; the unit it promotes to comes from this action's descriptor,
    /// not from code here.
    /// </summary>
    public class UnlockAscendedOnePromotion : UnlockPromotionAction {
        public UnlockAscendedOnePromotion () { }
        public UnlockAscendedOnePromotion (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }

    /// <summary>
    /// A plain UnlockAction with no overrides.
    /// </summary>
    public class UnlockAssassinationAction : UnlockAction {
        public UnlockAssassinationAction () { }
        public UnlockAssassinationAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }

    public class UnlockAssassinateAction : UnlockAction {
        public UnlockAssassinateAction () { }
        public UnlockAssassinateAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }

    public class UnlockBerserkAction : UnlockAction {
        public UnlockBerserkAction () { }
        public UnlockBerserkAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }
    public class UnlockConfessorPromotion : UnlockPromotionAction {
        public UnlockConfessorPromotion () { }
        public UnlockConfessorPromotion (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }

    public class UnlockMachineConversionAction : UnlockAction {
        public UnlockMachineConversionAction () { }
        public UnlockMachineConversionAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }

    public class UnlockMartyrPromotion : UnlockPromotionAction {
        public UnlockMartyrPromotion () { }
        public UnlockMartyrPromotion (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
    }

    /// <summary>
    /// Statistics come from the ScanningDrone person descriptor.
    /// </summary>
    public class UnlockPatrollingDroneAction : UnlockSkillSpawnAction {
        public UnlockPatrollingDroneAction () { }
        public UnlockPatrollingDroneAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        protected override EPersonType SpawnPersonType => EPersonType.ScanningDrone;
    }

    /// <summary>
    /// Statistics come from the Turret person descriptor.
    /// </summary>
    public class UnlockPlaceTurretAction : UnlockSkillSpawnAction {
        public UnlockPlaceTurretAction () { }
        public UnlockPlaceTurretAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }
        protected override EPersonType SpawnPersonType => EPersonType.Turret;

    }
}
