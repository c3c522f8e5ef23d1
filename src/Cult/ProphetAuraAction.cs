/*
 * Action that gives the actor the prophet aura modifier for durationTime. It plays a sound and
 * spawns a particle at the main animator that despawns after the same time. The displayed
 * statistics come from the ProphetAura modifier: additive max HP, strength and armor.
 */
using UnityEngine;

namespace Cult
{
    public class ProphetAuraAction : ActionBase
    {
        public ProphetAuraAction()
        {
        }

        public ProphetAuraAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType)
        {
        }

        internal override MainStatisticsData MainStatisticsData
        {
            get
            {
                // Rebuilt from the modifier descriptor on every read; nothing is cached, unlike
                // InsanityAction.
                ModifierDescriptor modifierDescriptor = PrefabsManager.modifierDescriptors.ProphetAura;
                StatData maxHpData = new StatData(modifierDescriptor.modifiedStatistics.MaxHP, StatData.EModifier.Add);
                return new MainStatisticsData {MaxHp = maxHpData};
            }
        }

        internal override StatisticsData StatisticsData
        {
            get
            {
                ModifierDescriptor modifierDescriptor = PrefabsManager.modifierDescriptors.ProphetAura;
                Statistics statistics = modifierDescriptor.modifiedStatistics;
                StatData strength = new StatData(statistics.Strength,
                    StatData.EModifier.Add);
                StatData armor = new StatData(
                    statistics.Armor, StatData.EModifier.Add);
                // Starts from ActionStatistics and adds the modifier's strength and armor as
                // additive values.
                return new StatisticsData(ActionStatistics) {Strength = strength, Armor = armor};
            }
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute())
            {
                AudioController.AudioSfxProphetAura(ActingOnMapObject.transform.position);

                PersonObject pawn = ActingOnMapObject as PersonObject;
                // Expects the actor to be a PersonObject, because the as-cast gives null for other
                // map objects.
                pawn.StartModifier(ModifierDescriptor.EModifierType.ProphetAura, durationTime);

                GameObject particle = GameFlowController.i.PrefabsManager.Particles.skillsParticles.prophetAuraParticle;
                // Despawned after durationTime, the same length the modifier was started with, so
                // the visual and the buff last equally long.
                Animator an = PoolManager.SpawnAndDespawnAfter(particle, pawn.MainAnimator.transform, durationTime)
                    .GetComponentInChildren<Animator>();
                // Registers the Animator found on the spawned particle or its children with the
                // person.
                pawn.AddAnimator(an);

                UnActivateAction(false);
                return true;
            }

            return false;
        }
    }
}
