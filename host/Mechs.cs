// The war machine's siege mode, as the descriptors and prefabs hold it: a converted citizen can be promoted to a war
// machine, whose model carries the rocket launcher (its danger zone, rockets and explosion) and whose panel holds the
// siege mode toggle and the target area choice.
using Cult;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Mechs
    {
        public static void Prefabs(PrefabsManager pm)
        {
            PersonDescriptors persons = pm.onMapObjectDescriptors.personDescriptors;
            persons.ModelCitizen.actions.Add(ActionBase.PossibleActions.PromoteToTankFighter);
            pm.actionDescriptors.PromoteToTankFighter.promotingToUnitType = EPersonType.WarMachine;
            pm.actionDescriptors.PromoteToTankFighter.categoryEntry = ECategoryEntry.Upgrade;

            PersonTypeDescriptor mech = persons.WarMachine;
            // Siege mode on, its target area, and siege mode off (the weapon change, whose cooldown the toggle starts).
            mech.actions.AddRange(new[]
            {
                ActionBase.PossibleActions.ToggleSiegeModeAction, ActionBase.PossibleActions.ChooseSiegeModeTargetAreaAction,
                ActionBase.PossibleActions.CrucifiersWeaponChangeAction
            });
            mech.models.Clear();
            mech.models.Add(Model());
            mech.RedModel = mech.BlueModel = mech.models[0];

            ToggleSiegeModeActionDescriptor siege = pm.actionDescriptors.ToggleSiegeModeAction;
            siege.faithCost = 0;
            siege.moneyCost = 0;
            siege.activationDistance = 40f;
            siege.scaleOfAction = 6f;
            siege.powerOfAction = 30f;
            siege.canTargetUnderFow = true;
            pm.actionDescriptors.CrucifiersWeaponChangeAction.faithCost = 0;
            pm.actionDescriptors.CrucifiersWeaponChangeAction.moneyCost = 0;
            ActionDescriptor choose = pm.actionDescriptors.ChooseSiegeModeTargetAreaAction;
            choose.faithCost = 0;
            choose.moneyCost = 0;
            choose.instantAction = false;
            choose.useGroundPosition = true;
        }

        // The war machine's model: the person model's parts and the rocket launcher.
        private static GameObject Model()
        {
            GameObject body;
            GameObject model = Persons.NewModel("WarMachineModel", out body);

            GameObject zone = EngineLoop.NewAsset("RocketLaunchVfxDangerZone");
            RocketLaunchImpact impact = Add<RocketLaunchImpact>(zone);
            Projector range = Add<Projector>(Go("Range", zone));
            range.material = new Material(Shader.Find("Standard"));
            range.orthographicSize = 1f;
            Set(impact, "_range", range);
            Set(impact, "_rocketRain", Add<ParticleSystem>(Go("RocketRain", zone)));
            // The rockets fall from above the area onto its ground, a trigger collider that the launcher's trigger
            // module watches.
            GameObject rockets = Go("Rockets", zone);
            rockets.transform.localPosition = new Vector3(0f, 10f, 0f);
            rockets.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            BoxCollider ground = Add<BoxCollider>(Go("Ground", zone));
            ground.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            ground.isTrigger = true;
            ground.center = new Vector3(0f, -1f, 0f);
            ground.size = new Vector3(1f, 2f, 1f);
            ParticleSystem.TriggerModule trigger = Add<ParticleSystem>(rockets).trigger;
            trigger.enabled = true;
            trigger.SetCollider(0, ground);
            RocketHitBehaviour hits = Add<RocketHitBehaviour>(rockets);
            Set(hits, "_rocketLaunchImpact", impact);
            Set(hits, "_particleLauncher", rockets.GetComponent<ParticleSystem>());
            Set(impact, "_rocketHitBehaviour", hits);

            RocketLaunchBehaviour launcher = Add<RocketLaunchBehaviour>(Go("RocketLauncher", model));
            launcher.rocketLaunchVfxDangerZone = impact;
            launcher.explosion = Visual(EngineLoop.NewAsset("RocketExplosion"));
            launcher.rocketLaunchVfxSpecialDangerZone = Visual(EngineLoop.NewAsset("RocketSpecialDangerZone"));
            WireAll(launcher);
            return model;
        }
    }
}
