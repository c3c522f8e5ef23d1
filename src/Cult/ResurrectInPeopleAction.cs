/*
 * Skill shown once the MoralChoiceResurrectInPeople dogma is unlocked, and locked while the
 * prophet is alive. Executing resurrects the acting person's prophet at that person's resurrection
 * position, and on the master client the acting person dies in exchange.
 */
namespace Cult
{
    public class ResurrectInPeopleAction : SkillAction
    {
        public ResurrectInPeopleAction()
        {
        }

        public ResurrectInPeopleAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(
            actingOnMapObject, actionType)
        {
        }
        
        internal override bool IsVisible => DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.MoralChoiceResurrectInPeople);

        protected override bool IsLockedByDefault => IsProphetAlive || base.IsLockedByDefault;

        internal override string LockedReason(out CultButton.ButtonState buttonState,
            out EDescriptionState descriptionState)
        {
            string reason = base.LockedReason(out buttonState, out descriptionState);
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
                // Runs only after the base execution succeeds; the action is then deactivated
                // whatever ResurrectInMe did.
                ResurrectInMe();
                UnActivateAction();
                return true;
            }

            return false;
        }

        private void ResurrectInMe()
        {
            PersonObject assistant = ActingOnMapObject as PersonObject;
            // A non-person actor does nothing here, yet TryToExecute still reports success.
            if (assistant != null)
            {
                PersonObject resurrectingProphet = assistant.MyProphet;

                // Moving the prophet and killing the assistant happen only on the master client;
                // each client resurrects the prophet and clears its death particle.
                if (PhotonNetwork.isMasterClient)
                {
                    resurrectingProphet.Position = assistant.PositionToResurrectProphet;
                    // The position is read from the assistant before Die is called on it.
                    assistant.Die();
                }

                resurrectingProphet.ResurrectProphet();
                PoolManager.Despawn(resurrectingProphet.deathParticle);
                resurrectingProphet.deathParticle = null;
            }
        }
    }
}
