/*
 * Carries out a person's death. On entry it may lower nearby believers' loyalty, sets a guard
 * strategy, stops and disables movement, marks the person dead and plays the death animation and
 * particle. It also takes the person off the priest list if a priest, off the believers if not a
 * prophet, and out of any building it is inside. A prophet instead goes toward resurrection,
 * possibly after a moral-choice window, or, for the local player with resurrection off, to defeat.
 * When the effect ends or the state is left, the master client deletes and network-destroys anyone
 * neither a prophet nor able to resurrect.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;
using UnityEngine;
using Cult.StateMachine;

namespace Cult.StateMachine
{
    public class DeadState : EffectState
    {
        private GameObject _body;
        
        private bool _activateResurrectAfterChoice;

        public override void OnStateEnter()
        {
            // The double negation means loyalty is lowered only when the cult is not neutral and
            // the loyalityLostOnFriendDeath mechanic is on.
            if (!(actingPersonObject.Cult.IsNeutral || !GameFlowController.i.GameMechanicsParameters.gameMechanics.loyalityLostOnFriendDeath)) {
                DecreaseFaithInBelievers();
            }
            
            AudioController.AudioVoCharacterDeath(actingPersonObject.TruePersonType.ToString(), actingPersonObject.transform.position);

            Person person = actingPersonObject.person;
            person.ActiveStrategy = new GuardPlaceStrategy(person);

            // Movement is halted and set to stand still before the movement commander component
            // itself is disabled.
            actingPersonObject.MovementCommander.DisableMovement();
            actingPersonObject.MovementCommander.StandStill(true);
            actingPersonObject.MovementCommander.enabled = false;

            actingPersonObject.person.IsDead = true;
            
            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.Dead);
            actingPersonObject.DeactivateOnMouseOverParticle();
            
            // Sets the effect time to 2 seconds before the base effect-state entry runs.
            _effectTime = 2;
            base.OnStateEnter();

            if (actingPersonObject.PersonType == EPersonType.Priest) {
                actingPersonObject.Cult.priests.Remove(actingPersonObject.person);
            }

            actingPersonObject.ObjectAfter = null;

            // A prophet is not removed as a believer. Its hp is set to 0 and its target reset,
            // then one of three outcomes follows.
            if (actingPersonObject.IsProphet) {
                actingPersonObject.Hp = 0f;
                actingPersonObject.ResetTarget();
                
                if (actingPersonObject.Cult.IsLocalPlayerFaction) {
                    RentaTro.RentaTroManager.instance.analyticsManager.DoLog("ProphetDied", CGC.i.mapSettings.sceneName, (int)CGC.time);
                    CGC.i.AudioEffectSingleton.PlaySpeakerSound("ProphetDied");
                    
                    // Resurrection needs both the global mechanic and this map's setting. Without
                    // both, the local player is defeated.
                    if (GameFlowController.i.GameMechanicsParameters.gameMechanics.prophetCanResurrect && CGC.i.mapSettings.prophetCanResurrect) {
                        // If neither resurrect moral-choice dogma is unlocked and the game was not
                        // loaded from a save, the choice window opens and Update starts
                        // resurrection once it closes. Otherwise resurrection starts now.
                        var resurrectMoralChoiceWasntPicked = ResurrectMoralChoiceWasntPicked();
                        if (resurrectMoralChoiceWasntPicked && !GameFlowController.i.LoadedFromSaveFile) {
                            CGC.i.resurrectChoiceWindow.Activate();
                            _activateResurrectAfterChoice = true;
                        }
                        else {
                            StartResurrection();
                        }
                    }
                    else {
                        actingPersonObject.PlayerDefeated();
                    }
                }
                else {
                    // An enemy prophet always goes on to resurrection, with no map or mechanic
                    // check.
                    CGC.i.AudioEffectSingleton.PlaySpeakerSound("EnemyProphetKilled");
                    StartResurrection();
                }
            }
            else {
                actingPersonObject.RemoveBeliver();
            }

            // With the GlobalFaithStayAfterDeath dogma, a non-prophet's contained faith is added
            // to the cult's faith pool.
            if (!actingPersonObject.IsProphet && actingPersonObject.Cult.player.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.GlobalFaithStayAfterDeath)) {
                actingPersonObject.Cult.cultObject.Faith += actingPersonObject.ContainingFaith;
            }

            // A person dying inside a building is taken off that building's occupant list, and its
            // inside-building fields are cleared.
            if (actingPersonObject.isInsideOfTheBuilding) {
                actingPersonObject.objectInWhichIAm.peopleInside.Remove(actingPersonObject);
                actingPersonObject.objectInWhichIAm = null;
                actingPersonObject.isInsideOfTheBuilding = false;
            }

            actingPersonObject.DespawnAllEffects();
            SpawnDeathParticle();

            // Prophets and resurrectable persons remain in the game. Their target is cleared and
            // they get a new destination at their own position.
            if (actingPersonObject.IsProphet || actingPersonObject.canResurrect) {
                actingPersonObject.Target = null;
                actingPersonObject.Cult.player.OrderNewDestination(actingPersonObject.transform.position, actingPersonObject, false, false);
            }
        }

        /// <summary>
        /// Believers closer than 60 units to the death try a passive conversion toward the neutral
        /// cult by the configured amount. Squared distance is compared with 3600 (60 squared): a
        /// believer 50 away gives 2500 and is affected, while one 70 away gives 4900 and is not.
        /// Nothing happens when the amount is 0 or less.
        /// </summary>
        private void DecreaseFaithInBelievers()
        {
            var deathPosition = Person.transform.position;
            int decreaseToFaith = GameFlowController.i.GameMechanicsParameters.personStatistics.amountOfLoaylityLostOnFriendsDeath;
            if (decreaseToFaith <= 0) return;
            
            foreach (PersonObject believer in actingPersonObject.Cult.belivers) {
                if (believer == null) continue;
                
                float distance = (believer.transform.position - deathPosition).sqrMagnitude;
                if (distance < 3600) { // Loyalty distance 60
                    believer.TryPassiveConvert(Cult.NeutralCult(), decreaseToFaith);
                }
            }
        }
        
        /// <summary>
        /// True only when neither the resurrect-in-clones nor the resurrect-in-people dogma has
        /// been unlocked.
        /// </summary>
        private bool ResurrectMoralChoiceWasntPicked() {
            DogmaManager dogmaManager = actingPersonObject.Cult.player.DogmaManager;
            return !dogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.MoralChoiceResurrectInClones) &&
                   !dogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.MoralChoiceResurrectInPeople);
        }

        /// <summary>
        /// Changes to ProphetResurrectState at once, except when the Mission 2 special case spawns
        /// a model citizen. In that case the change waits for OnUnitSpawned.
        /// </summary>
        private void StartResurrection()
        {
            bool hackApplied = HackForProphetResurrectionOnM2();
            if (!hackApplied) {
                StateMachine.ChangeState(new ProphetResurrectState());
            }
        }

        /// <summary>
        /// Applies only on the scene named Mission 2, with the resurrect-in-people dogma unlocked
        /// and no ModelCitizen among the believers. It then spawns one and returns true.
        /// </summary>
        private bool HackForProphetResurrectionOnM2()
        {
            bool isMission2 = CGC.i.mapSettings.sceneName.Equals("Mission 2");
            if (isMission2) {
                var dogmaManager = actingPersonObject.Cult.player.DogmaManager;
                if (dogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.MoralChoiceResurrectInPeople)) {
                    var modelCitizenExists = actingPersonObject.Cult.belivers.Any(believer => believer.PersonType == EPersonType.ModelCitizen);
                    if (!modelCitizenExists) {
                        SpawnAdept();
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Configures a model citizen from the spawn-units prefab and instantiates it at the HQ's
        /// prophet resurrection point. The state change is deferred to the initialization callback
        /// registered here.
        /// </summary>
        private void SpawnAdept()
        {
            var resurrectPosition = actingPersonObject.Cult.player.Team.Hq.PositionToResurrectProphet;

            var otherAssets = GameFlowController.i.PrefabsManager.Other;
            PersonObjectInitializer originalModelCitizen = otherAssets.spawnUnitsModePersonPrefab.GetComponent<PersonObjectInitializer>();
            // The mission list is replaced by a single entry for this scene before instantiation,
            // so the copy carries that entry.
            originalModelCitizen.onWhichMissionsToAppear.Clear();

            Placement.Owner owner = actingPersonObject ? Placement.Owner.localPlayer : Placement.Owner.enemyPlayer;
            originalModelCitizen.onWhichMissionsToAppear.Add(new OnWhichLevels(owner, CGC.i.mapSettings.sceneName));

            var freshModelCitizen = Object.Instantiate(originalModelCitizen, resurrectPosition, Quaternion.identity);
            freshModelCitizen.RegisterOnInitialized(OnUnitSpawned);

            freshModelCitizen.sidesSwitchingEnabled = false;
            freshModelCitizen.OwnersCult = actingPersonObject.Cult;
            freshModelCitizen.personType = EPersonType.ModelCitizen;
            freshModelCitizen.overrideToStrategy = Strategy.PossibleStrategies.GuardPlaceStrategy;

            // The copy's only mission entry is set to spawn at once.
            freshModelCitizen.onWhichMissionsToAppear[0].dontSpawnImmediately = false;
        }

        /// <summary>
        /// Initialization callback of the spawned model citizen; only then does the dead prophet
        /// change to resurrection.
        /// </summary>
        private void OnUnitSpawned(PersonObject spawnedUnit)
        {
            StateMachine.ChangeState(new ProphetResurrectState());
        }

        private void SpawnDeathParticle()
        {
            GameObject particle;
            Vector3 yOffset = Vector3.zero;

            // Story characters share the prophet death particle. Drones get their particle 10.1
            // above the body and turrets at ground level, and all three hide the model. Other
            // units get a neutral, local-player or enemy particle according to their cult.
            switch (actingPersonObject.PersonType)
            {
                case EPersonType.Prophet:
                case EPersonType.Falin:
                case EPersonType.ElionAtStart:
                case EPersonType.FalinAtStart:
                case EPersonType.Shirin:
                case EPersonType.CorporationCEO:
                case EPersonType.Phreak:
                case EPersonType.Eljon:
                    particle = PrefabsManager.Particles.deathParticles.prophetDeathParticle;
                    break;
                case EPersonType.ScanningDrone:
                    particle = PrefabsManager.Particles.deathParticles.hackerDroneDeathParticle;
                    yOffset.y = 10.1f;
                    actingPersonObject.model.SetActive(false);
                    break;
                case EPersonType.PoliceDrone:
                    particle = PrefabsManager.Particles.deathParticles.battleDroneDeathParticle;
                    yOffset.y = 10.1f;
                    actingPersonObject.model.SetActive(false);
                    break;
                case EPersonType.Turret:
                    particle = PrefabsManager.Particles.deathParticles.turretExplosion;
                    yOffset.y = 0;
                    actingPersonObject.model.SetActive(false);
                    break;
                default:
                    if (actingPersonObject.Cult == Cult.NeutralCult())
                        particle = PrefabsManager.Particles.deathParticles.neutralCultUnitDeath;
                    else if (actingPersonObject.Cult == CGC.i.PlayersControler.localPlayer.Cult)
                        particle = PrefabsManager.Particles.deathParticles.playerCultUnitDeath;
                    else
                        particle = PrefabsManager.Particles.deathParticles.enemyCultUnitDeath;
                    break;
            }

            Vector3 position = actingPersonObject.transform.position + yOffset;
            // A prophet-model particle has no despawn time and is spawned only if none is
            // attached. Every other particle despawns after 5 seconds.
            if (actingPersonObject.IsProphetModel) {
                // Burn particle lasts for "infinity" to keep on dying animation
                if(actingPersonObject.deathParticle == null) 
                    actingPersonObject.deathParticle = PoolManager.Spawn(particle, position);
            }
            else {
                PoolManager.SpawnAndDespawnAfter(particle, position, 5);
            }
        }

        /// <summary>
        /// Only the master client removes a person that is neither a prophet nor able to resurrect
        /// from the person manager and destroys its object over the network. OnStateExit applies
        /// the same check.
        /// </summary>
        protected override void EndEffect()
        {
            if (!actingPersonObject.IsProphet && !actingPersonObject.canResurrect && PhotonNetwork.isMasterClient)
            {
                CGC.i.PersonManager.DeletePerson(actingPersonObject);
                PhotonNetwork.Destroy(StateMachine.gameObject);
            }
        }

        public override void OnStateExit()
        {
            if (!actingPersonObject.IsProphet && !actingPersonObject.canResurrect && PhotonNetwork.isMasterClient)
            {
                CGC.i.PersonManager.DeletePerson(actingPersonObject);
                PhotonNetwork.Destroy(StateMachine.gameObject);
            }
        }

        public override void Update()
        {
            base.Update();
            // Polls each frame until the choice window controller is no longer active, then starts
            // resurrection. Clearing the flag first makes this happen once.
            if (_activateResurrectAfterChoice && !CGC.i.uiController.choiceWindowController.isActiveAndEnabled) {
                _activateResurrectAfterChoice = false;
                StartResurrection();
            }
        }
    }
}
