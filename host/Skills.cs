// The skills, unlocks and upgrades the descriptors list for each unit and building type, as the inspector holds
// them (the prophet's skills, the HQ's technology unlock and resurrection, the resource buildings' upgrades), with
// the parts they use: the prophet's model, the minimap pointer, the skill button, the dogma window's tree and the
// resurrection choice.
using Cult;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Cult.ActionBase;
using static Host.Build;

namespace Host
{
    public static class Skills
    {
        public static void Prefabs(PrefabsManager pm)
        {
            PersonDescriptors persons = pm.onMapObjectDescriptors.personDescriptors;
            persons.Prophet.models.Clear();
            persons.Prophet.models.Add(ProphetModel());
            persons.Prophet.RedModel = persons.Prophet.BlueModel = persons.Prophet.models[0];
            persons.Prophet.actions.AddRange(new[] { PossibleActions.GodsRayAction, PossibleActions.BoilingBloodAction, PossibleActions.ProphetAuraAction, PossibleActions.SacrificeNormalAction, PossibleActions.NanoCloakAction, PossibleActions.AutoConvert });
            // A model citizen gives its body to the prophet of a cult that chose resurrection in people.
            persons.ModelCitizen.actions.Add(PossibleActions.ResurrectInPeopleAction);

            BuildingDescriptors buildings = pm.onMapObjectDescriptors.buildingDescriptors;
            buildings.HQ.actions.AddRange(new[] { PossibleActions.UnlockAreaSmashHitAction, PossibleActions.ResurrectInClonesAction });
            buildings.HQ.whatTechnologyUnlocks.Add(PossibleActions.AreaSmashHitAction);
            buildings.Mine.actions.Add(PossibleActions.SetSecondLevelMineAction);
            buildings.Temple.actions.Add(PossibleActions.SetSecondLevelTempleAction);

            // The prophet's skills wait for a target and cost what a young cult has.
            foreach (ActionDescriptor skill in new ActionDescriptor[] { pm.actionDescriptors.GodsRayAction, pm.actionDescriptors.BoilingBlood })
            {
                skill.instantAction = false;
                skill.faithCost = 10;
            }
            pm.actionDescriptors.GodsRayAction.useGroundPosition = true;
            pm.actionDescriptors.GodsRayAction.activationDistance = pm.actionDescriptors.GodsRayAction.rayDistance = 40f;
            pm.actionDescriptors.GodsRayAction.raySize = 16f;
            pm.actionDescriptors.GodsRayAction.powerOfAction = 30f;
            pm.actionDescriptors.GodsRayAction.durationTime = 2f;
            pm.actionDescriptors.BoilingBlood.activationDistance = 40f;
            pm.actionDescriptors.BoilingBlood.maxTargetHpPercent = 100f;
            pm.actionDescriptors.BoilingBlood.powerOfAction = 30f;
            pm.actionDescriptors.BoilingBlood.scaleOfAction = 5f;
            pm.actionDescriptors.BoilingBlood.durationTime = 2f;
            // The aura: cast at once, it strengthens the prophet for a few seconds.
            pm.actionDescriptors.ProphetAuraAction.faithCost = 10;
            pm.actionDescriptors.ProphetAuraAction.durationTime = 3f;
            pm.actionDescriptors.ProphetAuraAction.cooldown = 10f;
            Set(pm.modifierDescriptors.ProphetAura.modifiedStatistics, "baseStrength", 5);
            // The cloak hides its wearer until it fights.
            pm.actionDescriptors.NanoCloakAction.faithCost = 10;
            pm.actionDescriptors.NanoCloakAction.moneyCost = 0;
            pm.actionDescriptors.NanoCloakAction.activateCooldownManually = true;
            // The cloak's looks (blank materials) for the local team's wearer and an enemy's, hidden and forced visible.
            pm.Materials.nanoCloak = new Material(Shader.Find("Standard"));
            pm.Materials.nanoCloakEnemy = new Material(Shader.Find("Standard"));
            pm.Materials.nanoCloakVisible = new Material(Shader.Find("Standard"));
            pm.Materials.nanoCloakVisibleEnemy = new Material(Shader.Find("Standard"));

            // The prophet's sacrifice gives its cult faith.
            pm.actionDescriptors.SacrificeNormalAction.faithCost = 0;
            pm.actionDescriptors.SacrificeNormalAction.moneyCost = 0;
            pm.actionDescriptors.SacrificeNormalAction.powerOfAction = 30f;
            pm.actionDescriptors.ResurrectInClonesAction.faithCost = 0;
            pm.actionDescriptors.ResurrectInPeopleAction.faithCost = 0;
            // Switching auto conversion on or off is free.
            pm.actionDescriptors.AutoConvert.faithCost = 0;
            pm.actionDescriptors.AutoConvert.moneyCost = 0;

            // The prophet tree's combat dogma costs some faith and armours the prophet; a dogma's modifier lasts.
            Set(pm.dogmaDescriptors.ProphetCombatBuff, "_skirmishCost", 10);
            foreach (ModifierDescriptor dogmaModifier in new[] { pm.modifierDescriptors.NanoFibers, pm.modifierDescriptors.FaithBuff, pm.modifierDescriptors.ConvertingResistanceBuff, pm.modifierDescriptors.FavoringGaze })
            {
                dogmaModifier.isInfinite = true;
            }
            Set(pm.modifierDescriptors.NanoFibers.modifiedStatistics, "baseStrength", 0);
            Set(pm.modifierDescriptors.NanoFibers.modifiedStatistics, "baseArmor", 2);
            // The faith tree's first dogma lets every believer hold more faith.
            Set(pm.modifierDescriptors.FaithBuff.modifiedStatistics, "baseStrength", 0);
            Set(pm.modifierDescriptors.FaithBuff.modifiedStatistics, "baseMaxFaith", 20);

            pm.actionDescriptors.UnlockAreaSmashHitAction.unlockingActionType = PossibleActions.AreaSmashHitAction;
            // Technologies and upgrades are paid in money.
            foreach (ActionDescriptor upgrade in new[] { pm.actionDescriptors.UnlockAreaSmashHitAction, pm.actionDescriptors.SetSecondLevelMineAction, pm.actionDescriptors.SetSecondLevelTempleAction })
            {
                upgrade.faithCost = 0;
                upgrade.moneyCost = 200;
            }

            // The aura's effect, animated along with its prophet.
            GameObject aura = Visual(EngineLoop.NewAsset("prophetAuraParticle"));
            Add<Animator>(Go("Aura", aura));
            pm.Particles.skillsParticles.prophetAuraParticle = aura;

            // The blood decal a hit unit leaves on the floor.
            if (pm.Decals.bloodDecals.Length == 0)
            {
                pm.Decals.bloodDecals = new[] { Visual(EngineLoop.NewAsset("BloodDecal")) };
            }

            // The minimap's unit and building pointer: an image.
            GameObject pointer = EngineLoop.NewAsset("mapPointer");
            pointer.AddComponent<RectTransform>();
            pm.UI.mapPointer = Add<Image>(pointer).gameObject;

            // The skill button prefab, saved inactive (it wakes in its panel slot): the button, its hotkey and
            // its radial cooldown timer.
            GameObject button = EngineLoop.NewAsset("cultButton");
            button.SetActive(false);
            button.AddComponent<RectTransform>();
            pm.UI.cultButton = WireAll(Add<CultButton>(button));
            Add<ButtonShortcut>(button);
            GameObject timer = Ui("Timer", button);
            Add<UpgradeTimer>(timer);
            Add<UnityEngine.UI.Image>(Add<ProgressBar.ProgressRadialBehaviour>(Ui("Radial", timer)).gameObject);
        }

        // The prophet's model: the person model's parts, with the staff that casts the gods ray and the animations
        // whose events time the skills.
        private static GameObject ProphetModel()
        {
            GameObject body;
            GameObject model = Persons.NewModel("ProphetModel", out body);
            RuntimeAnimatorController controller = body.GetComponent<Animator>().runtimeAnimatorController;
            AnimationClip godsRay = new AnimationClip { name = "Prophet_GodsRay", length = 1f };
            godsRay.events = new[] { new AnimationEvent { functionName = "ShootGodsRay", time = 0.5f } };
            controller.animationClips = controller.animationClips.Append(godsRay).ToArray();
            Add<GodsRayBehaviour>(body).godsRayPreparationPlace = Go("Staff", body).transform;
            return model;
        }

        // The HUD's dogma button, and the choice window the fallen prophet's cult answers: resurrection in clones or in
        // people (the choice buttons hold their labels).
        public static void Hud(GameObject hud, MainUIControler mainUi)
        {
            LobbyScene.Button(hud, "Dogmas", "DOGMAS", mainUi.ShowDogmasWindow);
            ChoiceWindowController choice = mainUi.choiceWindowController;
            foreach (Text label in new[] { choice.firstChoiceText, choice.secondChoiceText })
            {
                Add<Image>(label.gameObject);
                Add<Button>(label.gameObject);
            }
            ResurrectChoiceWindow resurrect = Add<ResurrectChoiceWindow>(Ui("ResurrectChoice", hud));
            resurrect.title = "Resurrection|Title";
            resurrect.message = "Resurrection|Message";
            resurrect.firstChoice = "Resurrection|Clones";
            resurrect.secondChoice = "Resurrection|People";
            resurrect.firstChoiceUnlocks.Add(Dogma.PossibleDogmas.MoralChoiceResurrectInClones);
            resurrect.secondChoiceUnlocks.Add(Dogma.PossibleDogmas.MoralChoiceResurrectInPeople);
        }

        // The dogma window's parts: its header and back button, the tree with a dogma of the local cult's creed, and
        // the buy and confirm buttons.
        public static void DogmaWindow(GameObject window, DogmaTree tree)
        {
            HeaderWindowControler header = Add<HeaderWindowControler>(window);
            Set(header, "_headers", new System.Collections.Generic.List<GameObject> { LobbyScene.Label(window, "Header", "DOGMAS") });
            Set(header, "_backButton", LobbyScene.Button(window, "Back", "BACK", header.CloseWindow));
            Set(tree, "headerWindowControler", header);
            GameObject trees = (GameObject)Get(tree, "_treesParent");
            trees.name = "Trees";
            trees.SetActive(true);
            GameObject itemGo = Ui("ProphetCombatBuff", trees);
            Add<Image>(itemGo);
            Add<Animator>(itemGo);
            DogmaItem item = WireAll(Add<DogmaItem>(itemGo));
            item.dogmaType = Dogma.PossibleDogmas.ProphetCombatBuff;
            DogmaButtonDescription description = (DogmaButtonDescription)Get(window.GetComponent<DogmaWindowController>(), "dogmaButtonDescription");
            Add<TextOverTimeWriter>(description.description.gameObject);
            Add<TextOverTimeWriter>(description.mechanicDescription.gameObject);
            ((Button)Get(tree, "_buyDogmaButton")).onClick.AddListener(tree.BuySelectedDogma);
            ((Button)Get(tree, "_confirmButton")).onClick.AddListener(tree.SaveAll);
            ((Button)Get(tree, "_cancelButton")).onClick.AddListener(tree.ResetSpending);
            ((Button)Get(tree, "_continueButton")).onClick.AddListener(header.CloseWindow);
        }

        // The prophet comes back after death and a dead unit's corpse lies a few seconds; the nine skill slots' hotkeys
        // are a row of letters.
        public static void Lobby(GameFlowController gfc)
        {
            gfc.GameMechanicsParameters.gameMechanics.prophetCanResurrect = true;
            gfc.GameMechanicsParameters.timePeriods.timeToDestroyCorpse = 5f;
            UserSettings.Shortcuts keys = gfc.userSettings.shortcuts;
            KeyShortcut[] slots = { keys.selectSkillOne, keys.selectSkillTwo, keys.selectSkillThree, keys.selectSkillFour, keys.selectSkillFive, keys.selectSkillSix, keys.selectSkillSeven, keys.selectSkillEight, keys.selectSkillNine };
            KeyCode[] codes = { KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O };
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].keyCodes.Add(codes[i]);
            }
            // The prophet is switched between fighting and converting (enemies too) with C, and for as long as V is held.
            keys.prophetConvertModeHardToggle.keyCodes.Add(KeyCode.C);
            keys.prophetConvertModeSoftToggle.keyCodes.Add(KeyCode.V);
        }

        // The person panel's nine button slots (A1 to C3), each taking the skill hotkey of its place.
        public static void Slots(PersonPanelControl panel)
        {
            panel.abilities.SetActive(true);
            panel.buttonSlots = new Transform[9];
            for (int i = 0; i < panel.buttonSlots.Length; i++)
            {
                panel.buttonSlots[i] = Ui("Slot " + (i + 1), panel.abilities).transform;
            }
        }
    }
}
