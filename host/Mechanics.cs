// The tuning values and descriptor parts the unit interactions read (convert, conquer, fight, heal, earn, pray,
// promote), as the scene's mechanics parameters and the descriptor sets would hold them: plain positive values.
using Cult;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Mechanics
    {
        // A resource building's model: a body and, around it, the spots (holo locators) where gatherers stand.
        private class ResourceModel
        {
            private ResourceBuildingModelInfo _prefab;

            public ResourceBuildingModelInfo Get()
            {
                if (_prefab == null)
                {
                    GameObject go = EngineLoop.NewAsset("ResourceBuildingModel");
                    Mesh(Go("Body", go));
                    GameObject spots = Go("HoloLocators", go);
                    for (int i = 0; i < 6; i++)
                    {
                        float angle = i * Mathf.PI / 3f;
                        Go("Spot " + i, spots).transform.localPosition = new Vector3(Mathf.Cos(angle) * 5f, 0f, Mathf.Sin(angle) * 5f);
                    }
                    // The points on its walls where hits show and a prayer's faith trails end.
                    GameObject hitPoints = Go("HitPoints", go);
                    for (int i = 0; i < 4; i++)
                    {
                        Go("HitPoint " + i, hitPoints).transform.localPosition = new Vector3(i % 2 == 0 ? 3f - 6f * (i / 2) : 0f, 2f, i % 2 == 1 ? 3f - 6f * (i / 2) : 0f);
                    }
                    _prefab = Add<ResourceBuildingModelInfo>(go);
                    Set(_prefab, "_holoLocatorsParent", spots.transform);
                    Set(_prefab, "_onHitVisualizationPointsParent", hitPoints.transform);
                }
                return _prefab;
            }
        }

        public static void Tune(GameMechanicsParameters p)
        {
            p.personStatistics.baseCultLimit = 20;
            // Units turn towards where they walk and what they face at the forced turn's speed, in radians a second.
            p.gameMechanics.angularSpeed = p.personStatistics.angularSpeedOnForcedMovement;
            p.personStatistics.buildingsUpgareLimit = 5;
            GameMechanicsParameters.PersonStatistics.Mods mods = p.personStatistics.mods;
            mods.converting = 1f;
            mods.conquering = 1f;
            mods.damage = 1f;
            mods.speed = 1f;
            p.buildingStatistics.maxConquerersCount = 3;
            p.timePeriods.maxBuildingConquer = 10f;
            // A unit hit within the last minute is not healed at its HQ.
            p.timePeriods.receiveHealUnderHQAfterTime = 60f;
            GameMechanicsParameters.Distances d = p.distances;
            d.convertDistance = 10f;
            d.conquereDistance = 10f;
            d.earnDistance = 10f;
            d.prayDistance = 10f;
            d.defaultInteractionActivate = 10f;
            // A seeking unit (auto-convert) takes targets within this reach.
            d.agressiveStrategyAproacherDistance = 20f;
            // A scanner shows the hidden enemies within this reach.
            d.hideInCrowdDetectionDistance = 15f;
            foreach (System.Reflection.FieldInfo f in typeof(GameMechanicsParameters.StateTimes).GetFields())
            {
                if (f.FieldType == typeof(float))
                {
                    f.SetValue(p.stateTimes, 1f);
                }
            }
        }

        // A conquerable building's effects, played when a cult starts and finishes taking it over.
        public static void ConqueringEffects(Building building)
        {
            Building.ConqueringEffects effects = building.vfxs.conqueringEffects;
            effects.playerOnClickEffect = Add<ParticleSystem>("PlayerOnClickEffect", building.gameObject);
            effects.enemyOnClickEffect = Add<ParticleSystem>("EnemyOnClickEffect", building.gameObject);
            effects.playerFinishedEffect = Add<ParticleSystem>("PlayerFinishedEffect", building.gameObject);
            effects.enemyFinishedEffect = Add<ParticleSystem>("EnemyFinishedEffect", building.gameObject);
        }

        public static void Prefabs(PrefabsManager pm)
        {
            // A unit being converted stands still while the converter works on it: a step's start puts it in
            // BeingConvertedState for 2 s (not restarted while it runs), and the hold lasts 1 s more, to the next
            // step's start (a step takes about 1 s), so a walking citizen stays within the reach where its converter
            // stopped.
            pm.modifierDescriptors.DuringConvert.duration = 3f;
            // A converted citizen can be promoted to a hacker, a preacher or a fighter; each promotion names the type
            // it makes.
            pm.onMapObjectDescriptors.personDescriptors.ModelCitizen.actions.AddRange(new[]
            {
                ActionBase.PossibleActions.PromoteToHackerAction, ActionBase.PossibleActions.PromoteToPreacherAction, ActionBase.PossibleActions.PromoteToFighterAction
            });
            pm.actionDescriptors.PromoteToHackerAction.promotingToUnitType = EPersonType.Hacker;
            pm.actionDescriptors.PromoteToPreacherAction.promotingToUnitType = EPersonType.Preacher;
            pm.actionDescriptors.PromoteToFighterAction.promotingToUnitType = EPersonType.GodsWarrior;
            // Orders to fight or convert one's way to a point are free.
            foreach (ActionDescriptor order in new[] { pm.actionDescriptors.AttackToPositionAction, pm.actionDescriptors.ConvertToPositionAction })
            {
                order.faithCost = 0;
                order.moneyCost = 0;
            }
            // A preacher converts, neutrals and enemies alike; it has no strength to fight with
            // (PersonTypeDescriptor.StatisticsData).
            pm.onMapObjectDescriptors.personDescriptors.Preacher.WhatCanIDo = new System.Collections.Generic.List<Interaction.Interactions> { Interaction.Interactions.Convert };
            // ... or to a worshipper, who heals wounded allies with its own faith (a citizen, a worshipper or the
            // prophet may be healed by an ally); the promotion costs no faith, which the cult would draw from its
            // believers.
            pm.onMapObjectDescriptors.personDescriptors.ModelCitizen.actions.Add(ActionBase.PossibleActions.PromoteToPrayerAction);
            pm.actionDescriptors.PromoteToPrayerAction.promotingToUnitType = EPersonType.Worshiper;
            pm.actionDescriptors.PromoteToPrayerAction.faithCost = 0;
            // Promotions are upgrades (the computer player counts its units being promoted by type).
            foreach (ActionDescriptor promotion in new[] { pm.actionDescriptors.PromoteToHackerAction, pm.actionDescriptors.PromoteToPreacherAction, pm.actionDescriptors.PromoteToFighterAction, pm.actionDescriptors.PromoteToPrayerAction })
            {
                promotion.categoryEntry = ECategoryEntry.Upgrade;
            }
            pm.onMapObjectDescriptors.personDescriptors.Worshiper.WhatCanIDo.Add(Interaction.Interactions.Heal);
            foreach (PersonTypeDescriptor person in new[] { pm.onMapObjectDescriptors.personDescriptors.ModelCitizen, pm.onMapObjectDescriptors.personDescriptors.Worshiper, pm.onMapObjectDescriptors.personDescriptors.Prophet })
            {
                person.WhatAllyCanDoToMe.Add(Interaction.Interactions.Heal);
            }
            // The "+ 10" that rises over a gatherer: a text.
            GameObject floatingText = EngineLoop.NewAsset("FloatingText");
            floatingText.AddComponent<RectTransform>();
            Add<UnityEngine.UI.Text>(floatingText);
            pm.Other.FloatingText = floatingText;
            // The mine and the temple: per level, the spots for gatherers around the model and the resource cap.
            ResourceModel model = new ResourceModel();
            foreach (BuildingTypeDescriptor building in new[] { pm.onMapObjectDescriptors.buildingDescriptors.Mine, pm.onMapObjectDescriptors.buildingDescriptors.Temple })
            {
                BuildingTypeDescriptor.ResourceBuilding[] levels = new BuildingTypeDescriptor.ResourceBuilding[3];
                for (int i = 0; i < levels.Length; i++)
                {
                    levels[i] = new BuildingTypeDescriptor.ResourceBuilding { holoLocatorsCount = 2 + 2 * i, resourceCap = 500 * (i + 1), modelPrefab = model.Get() };
                }
                Set(building, "_resourceBuilding", levels);
            }
        }
    }
}
