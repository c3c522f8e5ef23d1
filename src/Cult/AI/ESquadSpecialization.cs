/*
 * Squad roles; None is value 0, so an unset field reads None.
 */
namespace Cult.AI
{
    public enum ESquadSpecialization
    {
        None,
        Harass,
        AttackHq,
        CounterAttack,
        Defend,
        Scout,
        Conquer,
        Convert
    }
}
