/*
 * Animator parameter names for person models: movement, death, fighting and shooting, speed
 * multipliers, and one each for the conversion, prayer, economy and skill animations.
 */
namespace Cult
{
    /// <summary>
    /// Animator parameter names; values run 0..N-1 because they index the hashed names.
    /// </summary>
    public enum EAnimationParameter
    {
        /// <summary>
        /// Keep this order in step with the hashed names: inserting a member shifts every later
        /// value, and with it the name that value indexes.
        /// </summary>
        Idle,
        Move,
        Dead,
        Dead_Number,
        Fight,
        Fight_Number,
        FightProphet,
        StickFight,
        Shoot,
        AttackMultiplier,
        SpeedMultiplier,
        SpeedMod,
        ActionMultiplier,
        NoMoveAnimation,
        IdleWhipping,
        RandomSpecialIdleParameter,
        Talking,
        Convert,
        BeingConverted,
        Sermon,
        PrayPerson,
        PrayBuilding,
        KneelOnDemand,
        EarningMoney,
        ConquereBuilding,
        Promotion,
        Transformation,
        Insanity,
        BoilingBlood,
        Assassination,
        Headshot,
        HeadshotEnd,
        GodsRay,
        DroneSmashHit,
        AreaSmashHit,
        RocketLaunch,
        SiegeModeEnter,
        SiegeModeExit,
        Suicide
    }
}
