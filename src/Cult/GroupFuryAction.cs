/*
 * Area skill that plays a sound and starts its area effect once the base execution succeeds; its
 * statistics add the armor bonus of the GodIsWithUs modifier. The autocast factor is 1 when enough
 * living allies are near and an enemy is close, and -1 otherwise.
 */
using System.Collections.Generic;

namespace Cult
{
    public class GroupFuryAction : AreaSkillAction
    {
        public GroupFuryAction()
        {
        }

        public GroupFuryAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
        }

        internal override StatisticsData StatisticsData
        {
            get
            {
                // Starts from the base statistics and replaces only Armor, with an additive
                // StatData taken from the GodIsWithUs modifier descriptor.
                StatisticsData statisticsData = base.StatisticsData;
                ModifierDescriptor modifierDescriptor = PrefabsManager.modifierDescriptors.GodIsWithUs;
                statisticsData.Armor = new StatData(modifierDescriptor.modifiedStatistics.Armor,
                    StatData.EModifier.Add);
                return statisticsData;
            }
        }

        /// <summary>
        /// Keeps the area effect one second past the skill's duration, so a duration of 6 gives 7.
        /// </summary>
        protected override float DespawnAfterTime => durationTime + 1f;

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                AudioController.AudioSfxProphetGodIsWithUs(_areaEffect.transform.position);
                _areaEffect.StartEffecting();
                UnActivateAction();
                return true;
            }

            return false;
        }

        public override float ComputeAutocastFactor(PersonObject actingObject, List<OnMapObject> enemies,
            List<OnMapObject> allies, List<OnMapObject> surroundingObjects)
        {
            List<OnMapObject> myFriends = new List<OnMapObject>();
            List<OnMapObject> allEnemies = new List<OnMapObject>();
            // Scans everything the actor's spatial awareness sees and keeps only living persons
            // that have a PersonTypeDescriptor. Same-cult ones within scaleOfAction of the acting
            // object become friends, and persons of any other non-neutral cult become enemies at
            // any distance.
            foreach (var onMapObject in actingObject.SpatialAwareness.Everything)
            {
                PersonObject po = onMapObject as PersonObject;
                PersonTypeDescriptor typeDescriptor = onMapObject.DescriptorOfThisObject as PersonTypeDescriptor;
                if (po != null && !po.IsDead() && typeDescriptor != null)
                {
                    if (onMapObject.Cult == ActingOnMapObject.Cult)
                    {
                        if ((onMapObject.Position - ActingOnMapObject.Position).magnitude < scaleOfAction)
                        {
                            myFriends.Add(onMapObject);
                        }
                    }
                    else if (onMapObject.Cult != Cult.NeutralCult())
                    {
                        allEnemies.Add(onMapObject);
                    }
                }
            }

            // Needs at least 3 friends and at least 4 enemies, then any one enemy closer than 10
            // units. For example, 3 friends and 4 enemies with one of them 8 units away gives 1,
            // and if all enemies are 12 away it gives -1.
            if (myFriends.Count > 2 && allEnemies.Count > 3)
            {
                foreach (var enemy in allEnemies)
                {
                    if ((enemy.Position - ActingOnMapObject.Position).magnitude < 10)
                    {
                        return 1;
                    }
                }
            }
            return -1;
        }
    }
}
