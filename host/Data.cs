// The tuning data a scene file would hold: one descriptor per type the code indexes, with the plainest
// values that work (positive health, speed and ranges, affordable costs), and the mechanics parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cult;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Data
    {
        public static void Mechanics(GameMechanicsParameters p)
        {
            p.serverIP = "127.0.0.1";
            p.gameMechanics.photonNetwork = true;
            p.gameMechanics.AI = true;
            p.gameMechanics.citizensCantMoveWhenNeutral = false;
            p.gameMechanics.showQuestSucceededWindow = true;
            Host.Mechanics.Tune(p);
            p.gameMechanics.allowCameraZoom = true;
            p.gameMechanics.allowCameraRotations = true;
            p.playerOptionalVariables.CameraRotation = Quaternion.Euler(55f, 0f, 0f);
            GameMechanicsParameters.AIParameters ai = p.aiParameters;
            // The AI-versus-AI preset puts both sides under the computer's control.
            ai.aiVsAiSettings.controlledByAi = true;
            // The computer player's rule table, read from its sheet as a data file (a header row, then per rule its
            // check interval, threshold, scenario weights and economy weights).
            ai.rulesTranslator = New<Cult.AI.RulesTranslator>();
            ai.rulesTranslator.LoadDataFromSheet(Sheet("Sheets/RulesTranslator"));
            List<Cult.AI.AiDifficulty> difficulties = new List<Cult.AI.AiDifficulty>();
            foreach (ComputerPlayer.EDifficulty d in Enum.GetValues(typeof(ComputerPlayer.EDifficulty)))
            {
                Cult.AI.AiDifficulty difficulty = New<Cult.AI.AiDifficulty>();
                difficulty.difficulty = d;
                Set(difficulty, "_startingCrypto", 1500);
                Set(difficulty, "_startingFaith", 20);
                Set(difficulty, "_attackHqPercent", 50);
                Set(difficulty, "_attackEnemyPercent", 50);
                Set(difficulty, "_retreatPercent", 30);
                difficulty.scenariosProbabilities = new Dictionary<EComputerScenario, float>();
                foreach (EComputerScenario e in Enum.GetValues(typeof(EComputerScenario)))
                {
                    difficulty.scenariosProbabilities[e] = 1f;
                }
                foreach (Cult.AI.EDifficultyLagTimer timer in Enum.GetValues(typeof(Cult.AI.EDifficultyLagTimer)))
                {
                    difficulty.lagTimers[timer] = 1f;
                }
                difficulties.Add(difficulty);
            }
            ai.aiDifficulties = difficulties.ToArray();
            List<Cult.AI.AiScenario> scenarios = new List<Cult.AI.AiScenario>();
            foreach (EComputerScenario e in Enum.GetValues(typeof(EComputerScenario)))
            {
                if (e == EComputerScenario.Random)
                {
                    continue;
                }
                Cult.AI.AiScenario scenario = New<Cult.AI.AiScenario>();
                scenario.scenario = e;
                // A scenario starts leaning to itself, and the economy to no spending above another.
                scenario.defaultScenarioScores = new Cult.AI.ScenarioScores { conquer = 20, defensive = 20, harass = 20, aggressive = 20 };
                Set(scenario.defaultScenarioScores, e.ToString().ToLowerInvariant(), 40f);
                scenario.defaultEconomyScores = new Cult.AI.EconomyScores { units = 25, unitSkills = 25, resources = 25, dogmas = 25 };
                Cult.AI.ArmyComposition composition = new Cult.AI.ArmyComposition();
                composition.PopulateFromString("VDCA");
                scenario.armyCompositions.Add(composition);
                foreach (ComputerPlayer.EGameState state in scenario.gameStates)
                {
                    scenario.stageParameters[state] = new Cult.AI.StageParameters();
                }
                scenarios.Add(scenario);
            }
            ai.aiScenario = scenarios.ToArray();
        }

        // A sheet shipped as a text file under src/Resources: a row a line, its cells split by ';'.
        private static List<Cult.Helper.RowData> Sheet(string path)
        {
            return Resources.Load<TextAsset>(path).text.Split('\n').Where(line => line.Trim().Length > 0)
                .Select(line => new Cult.Helper.RowData(line.Trim().Split(';').Select(cell => new GoogleSheetsToUnity.GSTU_Cell { value = cell.Trim() }).ToList())).ToList();
        }

        public static void Prefabs(PrefabsManager pm)
        {
            OnMapObjectDescriptors omo = pm.onMapObjectDescriptors;
            Keyed(omo.personDescriptors, typeof(PersonTypeDescriptor), "type", BaseDescriptor.DescriptorTypeForTranslations.Unit, d => Person((PersonTypeDescriptor)d));
            Keyed(omo.buildingDescriptors, typeof(BuildingTypeDescriptor), "type", BaseDescriptor.DescriptorTypeForTranslations.Building, d => Building((BuildingTypeDescriptor)d));
            Keyed(pm.actionDescriptors, typeof(ActionDescriptor), "actionType", BaseDescriptor.DescriptorTypeForTranslations.Skill, d => Action((ActionDescriptor)d));
            Keyed(pm.dogmaDescriptors, typeof(DogmaDescriptor), "dogmaType", BaseDescriptor.DescriptorTypeForTranslations.Dogma, d => Stats(((DogmaDescriptor)d).upgradeStatistics, 0));
            Keyed(pm.modifierDescriptors, typeof(ModifierDescriptor), "modifierType", BaseDescriptor.DescriptorTypeForTranslations.Status, d => Modifier((ModifierDescriptor)d));
            Keyed(pm.factionDescriptors, typeof(FactionDescriptor), "cultType", BaseDescriptor.DescriptorTypeForTranslations.Cult, null);
            Keyed(pm.destructibleDescriptors, typeof(DestructibleDescriptor), null, BaseDescriptor.DescriptorTypeForTranslations.Prop, null);
            Story.Prefabs(pm);
            Skills.Prefabs(pm);
            Host.Mechanics.Prefabs(pm);
            Mechs.Prefabs(pm);
            Units.Prefabs(pm);
            foreach (object group in new object[] { pm.AbilitiesEffects, pm.Other, pm.Particles, pm.szyki, pm.UI, pm.objectsToCreateIfNeeded, pm.modifierDescriptors })
            {
                PlainPrefabs(group, 0);
            }
            // The selection's type icon and the squad icon call their Clicked when clicked; the squad icon is held
            // while dragged.
            Add<UnityEngine.UI.Button>(pm.UI.minionPrefab.gameObject).onClick.AddListener(pm.UI.minionPrefab.Clicked);
            SquadInfo squadIcon = pm.UI.squadPrefab;
            Add<UnityEngine.UI.Button>(squadIcon.gameObject).onClick.AddListener(squadIcon.Clicked);
            UnityEngine.EventSystems.EventTrigger drag = Add<UnityEngine.EventSystems.EventTrigger>(squadIcon.gameObject);
            Trigger(drag, UnityEngine.EventSystems.EventTriggerType.BeginDrag, squadIcon.OnBeginDrag);
            Trigger(drag, UnityEngine.EventSystems.EventTriggerType.Drag, squadIcon.OnDrag);
            Trigger(drag, UnityEngine.EventSystems.EventTriggerType.EndDrag, squadIcon.OnEndDrag);
            GameObject squad = pm.objectsToCreateIfNeeded.aiSquad.gameObject;
            squad.AddComponent<Apex.AI.Components.UtilityAIComponent>().aiNames.Add("AI Squad");
            // Each unit type's threat and gain for the computer player, read from its sheet as a data file (a header
            // row, then per type its threat and gain factors).
            pm.sheetsData.threatGainForPersonData = New<ThreatGainForPersonData>();
            pm.sheetsData.threatGainForPersonData.LoadDataFromSheet(Sheet("Sheets/ThreatGainForPersons"));
            pm.sheetsData.threatGainForBuildingData = New<ThreatGainForBuildingData>();
            // The squad AI decides every 10 s, as a scene sets the squad prefab's component: any new move order drops
            // the citizen the prophet is converting (about 14 s), so a decision each second let no conversion finish.
            squad.GetComponent<Apex.AI.Components.UtilityAIComponent>().interval = 10f;
        }

        private static void Person(PersonTypeDescriptor d)
        {
            Stats(d.personsStatistics, 1);
            d.WhatCanIDo = new List<Interaction.Interactions> { Interaction.Interactions.Fight, Interaction.Interactions.Convert, Interaction.Interactions.Conquer, Interaction.Interactions.Earn, Interaction.Interactions.Pray };
            // An enemy unit may be fought, shot or converted (the first of these the actor can do).
            d.WhatEnenmyCanDoToMe = new List<Interaction.Interactions> { Interaction.Interactions.Fight, Interaction.Interactions.Shoot, Interaction.Interactions.Convert };
            d.WhatCanBeDoneToMeIfImNeutral = new List<Interaction.Interactions> { Interaction.Interactions.Convert };
            d.WhatAllyCanDoToMe = new List<Interaction.Interactions>();
            // The computer's units are sent to fight or convert their way to a point.
            d.AIExtraActions.AddRange(new[] { ActionBase.PossibleActions.AttackToPositionAction, ActionBase.PossibleActions.ConvertToPositionAction });
            d.fogOfWarVisualRange = 20;
            d.maxContainingFaith = 100;
            d.models.Add(Persons.Model());
            d.RedModel = Persons.Model();
            d.BlueModel = Persons.Model();
            // The types the combat promotions make (a fighter, a shooter, a stealther, a penitent, a war machine) are
            // combat units.
            d.isCombatUnit = d.type == EPersonType.GodsWarrior || d.type == EPersonType.Purifier || d.type == EPersonType.Confessor || d.type == EPersonType.Penitent || d.type == EPersonType.WarMachine;
        }

        private static void Building(BuildingTypeDescriptor d)
        {
            d.WhatCanIDo = new List<Interaction.Interactions> { Interaction.Interactions.BlankInteraction };
            // An enemy HQ is fought or shot down (Fight takes hostile destroyable buildings), the others are conquered.
            d.WhatEnenmyCanDoToMe = d.type == BuildingTypeDescriptor.TypesOfBuildings.HQ ? new List<Interaction.Interactions> { Interaction.Interactions.Fight, Interaction.Interactions.Shoot } : new List<Interaction.Interactions> { Interaction.Interactions.Conquer };
            d.WhatCanBeDoneToMeIfImNeutral = new List<Interaction.Interactions> { Interaction.Interactions.Conquer };
            d.WhatAllyCanDoToMe = new List<Interaction.Interactions>
            {
                d.type == BuildingTypeDescriptor.TypesOfBuildings.Mine ? Interaction.Interactions.Earn : Interaction.Interactions.Pray
            };
            d.isMovable = false;
            Set(d, "hp", 1000);
            d.fogOfWarVisualRange = 20;
        }

        private static void Action(ActionDescriptor d)
        {
            d.moneyCost = 50;
            d.faithCost = 50;
            d.cooldown = 5f;
            d.activationDistance = 5f;
            Stats(d.upgradeStatistics, 0);
        }

        // A modifier's prefab carries the modifier class named like its type (Neutral: IsNeutral, GodIsWithUs:
        // GodIsWithUsBuff, DuringAction: DuringActionExecution); a dogma's modifier with no class of its own
        // (NanoFibers, FavoringGaze) carries Buffed.
        private static void Modifier(ModifierDescriptor d)
        {
            Type type = new[] { "Cult." + d.technicalName, "Cult.Is" + d.technicalName, "Cult." + d.technicalName + "Buff", "Cult." + d.technicalName + "Execution" }
                .Select(typeof(Modifier).Assembly.GetType).FirstOrDefault(t => t != null && typeof(Modifier).IsAssignableFrom(t) && !t.IsAbstract) ?? typeof(Buffed);
            d.prefab = EngineLoop.NewAsset(d.technicalName);
            Modifier modifier = (Modifier)d.prefab.AddComponent(type);
            Fill(modifier);
            modifier.modifierType = d.modifierType;
        }

        // Plain unit statistics: every value positive, or all zero for an upgrade that adds nothing.
        public static void Stats(Statistics s, int scale)
        {
            Set(s, "baseStrength", 10 * scale);
            foreach (string f in new[] { "baseCharizma", "baseCunning", "basePiety", "baseConvertingResistance", "baseArmorpiercing", "secondaryAttackStrength", "baseHeal" })
            {
                Set(s, f, 10 * scale);
            }
            // A blow every 2 s, of which armour takes a fifth.
            Set(s, "baseAttackSpeed", 2 * scale);
            Set(s, "baseArmor", 2 * scale);
            Set(s, "baseMaxSpeed", 5 * scale);
            Set(s, "baseAttackRange", 3 * scale);
            Set(s, "baseVisualRange", 20 * scale);
            Set(s, "baseMaxHP", 100 * scale);
            Set(s, "baseMaxFaith", 100 * scale);
            Set(s, "baseDamageDelay", 1 * scale);
        }

        // The prefab groups: each prefab the group refers to is a plain prefab of its own (an empty object, or one
        // carrying the component the field asks for).
        private static void PlainPrefabs(object group, int depth)
        {
            if (group == null || depth > 3)
            {
                return;
            }
            for (Type t = group.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    object value = f.GetValue(group);
                    if (ft == typeof(GameObject) && value as UnityEngine.Object == null)
                    {
                        f.SetValue(group, Visual(EngineLoop.NewAsset(f.Name)));
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && value as UnityEngine.Object == null)
                    {
                        GameObject prefab = EngineLoop.NewAsset(f.Name);
                        prefab.AddComponent<RectTransform>();
                        Component c = prefab.AddComponent(ft);
                        Fill(c);
                        WireAll(c);
                        f.SetValue(group, c);
                    }
                    else if (value != null && ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false))
                    {
                        PlainPrefabs(value, depth + 1);
                    }
                }
            }
        }

        // Creates each descriptor field of a descriptor set and gives it the enum value named like the field
        // (or, failing that, a value no other field uses), as the inspector would hold one per type; its
        // translation keys are "<kind>|<field name>|Name" and so on (src/Resources/Translate).
        private static void Keyed(object set, Type descriptorType, string keyField, BaseDescriptor.DescriptorTypeForTranslations kind, Action<object> extra)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = set.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (descriptorType.IsAssignableFrom(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            FieldInfo key = keyField != null ? descriptorType.GetField(keyField) : null;
            HashSet<object> used = new HashSet<object>();
            List<KeyValuePair<object, FieldInfo>> unnamed = new List<KeyValuePair<object, FieldInfo>>();
            foreach (FieldInfo f in fields)
            {
                object d = f.GetValue(set) ?? Activator.CreateInstance(f.FieldType);
                Fill(d);
                f.SetValue(set, d);
                if (d is BaseDescriptor)
                {
                    ((BaseDescriptor)d).technicalName = f.Name;
                    ((BaseDescriptor)d).typeForTranslations = kind;
                }
                if (key == null)
                {
                    continue;
                }
                object value = Match(key.FieldType, f.Name);
                if (value != null && used.Add(value))
                {
                    key.SetValue(d, value);
                }
                else
                {
                    unnamed.Add(new KeyValuePair<object, FieldInfo>(d, f));
                }
            }
            foreach (KeyValuePair<object, FieldInfo> pair in unnamed)
            {
                foreach (object value in Enum.GetValues(key.FieldType))
                {
                    if (used.Add(value))
                    {
                        key.SetValue(pair.Key, value);
                        break;
                    }
                }
            }
            foreach (FieldInfo f in fields)
            {
                if (extra != null)
                {
                    extra(f.GetValue(set));
                }
            }
        }

        private static object Match(Type enumType, string name)
        {
            foreach (string candidate in new[] { name, name + "Action", name.EndsWith("Action") ? name.Substring(0, name.Length - 6) : name })
            {
                foreach (string n in Enum.GetNames(enumType))
                {
                    if (string.Equals(n, candidate, StringComparison.OrdinalIgnoreCase))
                    {
                        return Enum.Parse(enumType, n);
                    }
                }
            }
            return null;
        }
    }
}
