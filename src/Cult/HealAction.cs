namespace Cult
{
    /// <summary>
    /// Old heal button (PossibleActions.HealAction). Single-unit healing is the Heal interaction,
    /// which the AutoHeal toggle drives, so this behaves as AutoHeal. ActionDescriptors has no entry
    /// for HealAction, so it runs as AutoHeal (type and descriptor) to be constructible at all.
    /// </summary>
    public class HealAction : AutoHeal
    {
        public HealAction(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, PossibleActions.AutoHeal)
        {
        }
    }
}
