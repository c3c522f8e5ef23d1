// The unit types as the descriptors hold them, each with the interactions and actions the code ties to it: the
// promotions a converted citizen can take (each naming the type it makes), the shooter that fights from range, the
// stealther that cloaks, the hacker's scanning drone, the penitent that smashes an area once the HQ sells it, and the
// cancel of a running promotion.
using System.Collections.Generic;
using Cult;
using UnityEngine;
using static Cult.ActionBase;
using static Cult.Interaction;
using static Host.Build;

namespace Host
{
    public static class Units
    {
        public static void Prefabs(PrefabsManager pm)
        {
            PersonDescriptors persons = pm.onMapObjectDescriptors.personDescriptors;
            ActionDescriptors actions = pm.actionDescriptors;
            // A citizen can also become a shooter (the purifier), a stealther (the confessor) or a crucified penitent;
            // a running promotion can be cancelled (its cost is given back), which is the only button while it runs.
            persons.ModelCitizen.actions.AddRange(new[] { PossibleActions.PromoteToShooterAction, PossibleActions.PromoteToStealtherAction, PossibleActions.PromoteToCrucifiedAction, PossibleActions.CancelUpgradeAction });
            actions.PromoteToShooterAction.promotingToUnitType = EPersonType.Purifier;
            actions.PromoteToStealtherAction.promotingToUnitType = EPersonType.Confessor;
            actions.PromoteToCrucifiedAction.promotingToUnitType = EPersonType.Penitent;
            foreach (ActionDescriptor promotion in new[] { actions.PromoteToShooterAction, actions.PromoteToStealtherAction, actions.PromoteToCrucifiedAction })
            {
                promotion.categoryEntry = ECategoryEntry.Upgrade;
            }
            // The cancel button is free and has a slot of its own, the last one, so the key that starts a promotion
            // does not cancel it in the same frame.
            actions.CancelUpgradeAction.moneyCost = 0;
            actions.CancelUpgradeAction.faithCost = 0;
            actions.CancelUpgradeAction.actionButtonSlot = ActionDescriptor.ActionButtonPosition.C3;

            // The shooters fight from their attack range, a shot every two seconds as every person strikes (the attack
            // time is read from baseAttackSpeed, Statistics.AttackTime).
            foreach (PersonTypeDescriptor shooter in new[] { persons.Purifier, persons.Confessor })
            {
                shooter.WhatCanIDo = new List<Interactions> { Interactions.Shoot };
                Set(shooter.personsStatistics, "baseAttackRange", 12);
            }
            // The stealther cloaks itself (NanoCloakAction, the confessor's sound): hidden, it takes the hiding
            // interaction.
            persons.Confessor.actions.Add(PossibleActions.NanoCloakAction);

            // The hacker sends a scanning drone to a point of the ground near it: a placeholder fills its progress ring
            // and leaves the drone, which flies and whose own work is scanning, showing the hidden enemies near it.
            persons.Hacker.actions.Add(PossibleActions.SendPatrollingDroneAction);
            ActionDescriptor drone = actions.SendPatrollingDroneAction;
            drone.faithCost = 0;
            drone.moneyCost = 50;
            drone.instantAction = false;
            drone.useGroundPosition = true;
            drone.activationDistance = 30f;
            drone.durationTime = 2f;
            persons.ScanningDrone.WhatCanIDo = new List<Interactions> { Interactions.ScanForHiden };
            persons.ScanningDrone.isFlying = true;
            SkillSpawn appear = Add<SkillSpawn>(EngineLoop.NewAsset("hackerDroneAppearVfx"));
            Add<Animator>(appear.gameObject);
            Add<MeshRenderer>(appear.progressBar).sharedMaterial = new Material(Shader.Find("Standard"));
            pm.Particles.skillsParticles.skillSpawnParticles.hackerDroneAppearVfx = appear;
            pm.Materials.skillSpawnHologramMaterial = new Material(Shader.Find("Standard"));
            // The stealther's model takes its cult's colours when it comes alive, and is cloaked only then.
            persons.Confessor.models.Clear();
            persons.Confessor.models.Add(ConfessorModel());
            persons.Confessor.RedModel = persons.Confessor.BlueModel = persons.Confessor.models[0];

            // The penitent smashes the enemies in a cone before it, once the cult has bought the HQ's technology; the
            // smash lasts a second, its model's smash animation times the impact.
            persons.Penitent.actions.Add(PossibleActions.AreaSmashHitAction);
            persons.Penitent.models.Clear();
            persons.Penitent.models.Add(PenitentModel());
            persons.Penitent.RedModel = persons.Penitent.BlueModel = persons.Penitent.models[0];
            AreaSmashHitActionDescriptor smash = actions.AreaSmashHitAction;
            smash.faithCost = 10;
            smash.moneyCost = 0;
            smash.durationTime = 1f;
            smash.coneAngle = 90f;
            smash.coneRadius = 6f;
            smash.powerOfAction = 30f;
            smash.doesDamageTo = EDoesDamageTo.OnlyEnemies;

            // An enemy fights or shoots the prophet, but does not convert it.
            persons.Prophet.WhatEnenmyCanDoToMe.Remove(Interactions.Convert);
        }

        // The stealther's model: the person model's parts, with the colour handler that gives its body its cult's look.
        private static GameObject ConfessorModel()
        {
            GameObject body;
            GameObject model = Persons.NewModel("ConfessorModel", out body);
            Material look = body.GetComponent<SkinnedMeshRenderer>().sharedMaterial;
            Add<ColorHandler>(body).materials = new MaterialsSet { allyMaterials = new List<Material> { look }, neutralMaterials = new List<Material> { look }, enemyMaterials = new List<Material> { look } };
            return model;
        }

        // The penitent's model: the person model's parts, with the smash animation whose event tells when it lands.
        private static GameObject PenitentModel()
        {
            GameObject body;
            GameObject model = Persons.NewModel("PenitentModel", out body);
            AnimationClip smash = new AnimationClip { name = "Penitent_attackSmash", length = 1f };
            smash.events = new[] { new AnimationEvent { functionName = "AreaSmashHit_Impact", time = 0.5f } };
            body.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Penitent", animationClips = new[] { smash } };
            return model;
        }
    }
}
