/*
 * Decides whether the computer player already has enough units on resource work for one building
 * type. For Mine it compares earn-order units, and for Temple pray-order units, against the cult's
 * desired count or _limitCheckToAmount; other building types always pass. Score stores the player
 * in a field that the count properties read, then returns score on a pass or zero otherwise, with
 * not swapping the outcomes.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasEnoughResourcers : ContextualScorerBase
    {
        [ApexSerialization]
        public BuildingTypeDescriptor.TypesOfBuildings buildingType;

        [ApexSerialization]
        public bool not;

        [ApexSerialization]
        private bool _includePromotingUnits;

        [ApexSerialization]
        private bool _includeRetreatUnits;

        /// <summary>
        /// Reaching this count also passes, even when the desired count is higher.
        /// </summary>
        [ApexSerialization]
        private int _limitCheckToAmount = 999;

        private NonHumanPlayer _computerPlayer;

        /// <summary>
        /// This is recomputed on every read, and EarnCheck may read it twice.
        /// </summary>
        private int CurrentHackersCount
        {
            get
            {
                var promotingCount = _includePromotingUnits ? _computerPlayer.PromotingCount(EPersonType.Hacker) : 0;
                // Retreating hackers count toward earners only when _includeRetreatUnits is set;
                // the prayer count has no such option.
                var retreatCount = _includeRetreatUnits ? _computerPlayer.RetreatHackersCount : 0;
                return _computerPlayer.ExecutingAiOrderPersonCount(OrderType.Earn) + promotingCount + retreatCount;
            }
        }

        private int CurrentPrayersCount
        {
            get
            {
                var promotingCount = _includePromotingUnits ? _computerPlayer.PromotingCount(EPersonType.Worshiper) : 0;
                return _computerPlayer.ExecutingAiOrderPersonCount(OrderType.Pray) + promotingCount;
            }
        }

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
            
            _computerPlayer = helperContext.ComputerPlayer;

            if (_computerPlayer != null && NonBookedSpotsCheck())
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }

        private bool NonBookedSpotsCheck()
        {

            var earnCheck = EarnCheck();
            var prayCheck = PrayCheck();

            // Both checks run; the one whose building type does not match buildingType passes
            // automatically, so only the matching check decides.
            return earnCheck && prayCheck;
        }

        /// <summary>
        /// Example: Mine with 3 earners, a desired count of 5 and a limit of 999 fails, so the
        /// scorer reports not enough.
        /// </summary>
        private bool EarnCheck()
        {
            //stop cult to create more people , when they need some to do earn orders or they are promoting
            return buildingType != BuildingTypeDescriptor.TypesOfBuildings.Mine || (CurrentHackersCount >= DesiredMinersCount() ||
                                                                                    CurrentHackersCount >= _limitCheckToAmount);
        }

        private int DesiredMinersCount()
        {
            return _computerPlayer.Cult.DesiredMinersCount;
        }
        
        private bool PrayCheck()
        {
            //stop cult to create more people , when they need some to do earn orders or they are promoting
            return buildingType != BuildingTypeDescriptor.TypesOfBuildings.Temple || (CurrentPrayersCount >= DesiredPrayersCount() ||
                                                                                    CurrentPrayersCount >= _limitCheckToAmount);
        }

        private int DesiredPrayersCount()
        {
            return _computerPlayer.Cult.DesiredPrayersCount;
        }
    }
}
