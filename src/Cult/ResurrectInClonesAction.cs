/*
 * Skill shown once the MoralChoiceResurrectInClones dogma is unlocked, and locked while the
 * prophet is alive. Executing brings the prophet back: the master client moves the prophet to the
 * resurrection position, then each client resurrects the prophet and despawns the death particle.
 */
namespace Cult
{
    public class ResurrectInClonesAction : SkillAction
    {
        public ResurrectInClonesAction()
        {
        }

        public ResurrectInClonesAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType)
        {
        }

        internal override bool IsVisible => DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.MoralChoiceResurrectInClones);

        protected override bool IsLockedByDefault => IsProphetAlive || base.IsLockedByDefault;

        internal override string LockedReason(out CultButton.ButtonState buttonState,
            out EDescriptionState descriptionState)
        {
            string reason = base.LockedReason(out buttonState, out descriptionState);
            // Adds the prophet reason only when the base gave none, and sets both the button and
            // the description to Blocked.
            if (reason == string.Empty && IsProphetAlive)
            {
                reason = "Prophet is Alive";
                buttonState = CultButton.ButtonState.Blocked;
                descriptionState = EDescriptionState.Blocked;
            }

            return reason;
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                ResurrectNearHq();
                UnActivateAction();
                return true;
            }

            return false;
        }

        private void ResurrectNearHq()
        {
            PersonObject resurrectingProphet = ActingOnMapObject.MyProphet;

            // Only the master client sets the position; other clients call ResurrectProphet
            // without moving the prophet.
            if (PhotonNetwork.isMasterClient)
            {
                resurrectingProphet.Position = ActingOnMapObject.PositionToResurrectProphet;
            }

            resurrectingProphet.ResurrectProphet();
            PoolManager.Despawn(resurrectingProphet.deathParticle);
            // Cleared after the despawn so the field no longer points at the pooled object.
            resurrectingProphet.deathParticle = null;
        }
    }
}
