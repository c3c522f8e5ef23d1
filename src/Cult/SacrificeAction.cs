/*
 * Abstract base for sacrifice actions. It is hidden only when the ProphetRessurectPassive dogma is
 * unlocked and the prophet is not alive, it is locked while the prophet is dead, and its execution
 * just returns true.
 */
namespace Cult
{
    public abstract class SacrificeAction : ActionBase
    {
        public SacrificeAction()
        {
        }

        public SacrificeAction(OnMapObject actingOnMapObject, PossibleActions actionType, int cost) : base(
            actingOnMapObject, actionType, cost)
        {
            ActingOnMapObject = actingOnMapObject;
        }

        internal override bool IsVisible => !DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.ProphetRessurectPassive) ||
                                                IsProphetAlive;

        /// <summary>
        /// The base lock is checked first, and the dead prophet adds a further lock condition.
        /// </summary>
        protected override bool IsLockedByDefault => base.IsLockedByDefault || IsProphetDead;

        public override bool TryToExecute()
        {
            return true;
        }
    }
}
