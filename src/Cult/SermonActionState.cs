/*
 * Channels a sermon around the acting person that works on nearby persons each second. Entry
 * caches the persons layer, spawns a start effect chosen by faction and scaled to the radius,
 * starts the animation and applies a DuringAction modifier for the action's duration. Update runs
 * a one-second interval. Each tick finds persons in range, records newly reached ones, shows
 * conversion visuals, tries to convert those who can be converted and adds the points to faith
 * totals. Exit stops the modifier, spawns an ending effect and stops conversion on every person
 * reached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class SermonActionState : ActionState
    {
        /// <summary>
        /// Starts at one, so the first Update after entry ticks at once instead of waiting a
        /// second.
        /// </summary>
        private float _intervalTimer = 1f;
        
        /// <summary>
        /// Holds every person reached during this sermon, each added once. Exit uses it to stop
        /// forced rotation and conversion. Entries destroyed since then are skipped there.
        /// </summary>
        private List<PersonObject> _affectedPersonObjects = new List<PersonObject>();
        /// <summary>
        /// Resolved on first use as the opposite player of the acting person's cult, then cached.
        /// </summary>
        private Player _computerPlayer;
        private LayerMask _personsLayerMask;
        private MapSettings _mapSettings;

        private MapSettings MapSettings
        {
            get
            {
                if (_mapSettings == null)
                {
                    _mapSettings = CGC.i.mapSettings;
                }
                return _mapSettings;
            }
        }

        private Player ComputerPlayer
        {
            get
            {
                if (_computerPlayer == null)
                {
                    _computerPlayer = actingPersonObject.Cult.player.OppositePlayer;
                }
                return _computerPlayer;
            }
        }

        public SermonActionState()
        {
            
        }

        public SermonActionState(ActionBase action) : base(action)
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            _personsLayerMask = GameFlowController.i.GameMechanicsParameters.layers.persons;
            SpawnSermonEffect();
            actingPersonObject.StartAnimation(EAnimationParameter.Sermon);

            if (actingPersonObject != null)
            {
                actingPersonObject.StartModifier(ModifierDescriptor.EModifierType.DuringAction, _action.durationTime);
            }
        }

        private void SpawnSermonEffect()
        {
            GameObject allyEffectPrefab = PrefabsManager.Particles.skillsParticles.sermonParticles.startingEffect;
            GameObject enemyEffectPrefab = PrefabsManager.Particles.skillsParticles.sermonParticles.startingEffectEnemy;
            Transform prophetTransform = actingPersonObject.transform;
            // The ally prefab is used when the cult belongs to the local player's faction. The
            // spawned effect despawns after the action's duration.
            GameObject spawnedEffect = PoolManager.SpawnAndDespawnAfter(
                actingPersonObject.Cult.IsLocalPlayerFaction ? allyEffectPrefab : enemyEffectPrefab,
                prophetTransform.position,
                _action.durationTime,
                prophetTransform.rotation
            );
            AdjustSermonEffect(spawnedEffect);
        }

        private void AdjustSermonEffect(GameObject spawnedEffect)
        {
            // The object and each projector are sized to scaleOfAction, so the visual matches the
            // radius the OverlapSphere below uses.
            spawnedEffect.transform.localScale = Vector3.one * _action.scaleOfAction;
            Projector[] projectors = spawnedEffect.GetComponentsInChildren<Projector>();

            CultObject actingPersonCultObject = actingPersonObject.Cult.cultObject;
            Material converterMaterial = actingPersonObject.IsLocalPlayerFaction ? actingPersonCultObject.cultAllyConverterMaterial: actingPersonCultObject.cultEnemyConverterMaterial;
            bool converterMaterialExists = converterMaterial != null;
            // One copy is shared by all projectors of this effect, and the curve restarts on that
            // copy, not on the cult's own material.
            Material materialCopy = converterMaterialExists ? new Material(converterMaterial) : null;

            foreach (Projector projector in projectors)
            {
                // Projectors are switched off when the faction has no converter material. The
                // other settings are then left alone.
                projector.enabled = converterMaterialExists;

                if (converterMaterialExists)
                {
                    projector.orthographicSize = _action.scaleOfAction;
                    projector.material = materialCopy;
                    projector.GetComponent<RFX4_ShaderFloatCurve>().Restart(materialCopy);
                }
            }
        }

        public override void Update()
        {
            base.Update();
            _intervalTimer += Time.deltaTime;

            // The _stateEnded check stops ticks once the state is over, even if Update is still
            // called.
            if (_intervalTimer >= 1.0f && !_stateEnded)
            {
                _intervalTimer = 0f;
                TryToConvertUnitsInArea();
            }
        }

        private void TryToConvertUnitsInArea()
        {
            Collider[] hitColliders = Physics.OverlapSphere(actingPersonObject.transform.position, _action.scaleOfAction, (int)_personsLayerMask);
            // For example, power 3.7 truncates to 3 points per person. Three convertible persons
            // in range then add 9.
            int convertionPoints = 0;

            foreach (var collider in hitColliders)
            {
                PersonObject unit = collider.gameObject.GetComponent<PersonObject>();

                if (unit != null && unit != actingPersonObject)
                {
                    if (!_affectedPersonObjects.Contains(unit))
                    {
                        _affectedPersonObjects.Add(unit);
                        // Runs only when a person is first reached, so a retreat is ordered at
                        // most once per person per sermon.
                        HackForRunningUnitsAwayFromSermon(unit);
                    }

                    // Conversion visuals are shown for every person in range, including those who
                    // cannot be converted.
                    unit.VisualizeConverting(actingPersonObject.Position);
                    
                    int subConvertionPoints = (int)_action.powerOfAction;
                    
                    if(unit.CanBeingConverted(actingPersonObject.Cult))
                    {
                        convertionPoints += subConvertionPoints;
                        unit.TryConvert(actingPersonObject.Cult, subConvertionPoints, actingPersonObject);
                    }
                }
            }

            // Stats are counted only for the local player's faction, but faith is added for either
            // side, even when the total is zero.
            if (actingPersonObject.IsLocalPlayerFaction)
            {
                AchievementsAndLeaderboardsManager.IncrementStats(EStats.FaithGenerated, convertionPoints);
            }
            
            actingPersonObject.Cult.player.IncrementFaithCollected(convertionPoints);
        }

        private void HackForRunningUnitsAwayFromSermon(PersonObject personObject)
        {
            // All five conditions must hold: a skirmish map, a sermon by the local player, a
            // computer opponent set to retreat, an enemy person, and a person who is not a
            // prophet.
            if (MapSettings.isSkirmish
                && actingPersonObject.Cult.IsLocalPlayerFaction
                && ComputerPlayer.ShouldRetreatFromSermon 
                && personObject.IsEnemyTo(actingPersonObject)
                && !personObject.IsProphet)
            {
                // The point lies beyond the person, straight away from the caster, at twice the
                // radius plus the person's own radius. For example, with radius 5 and person
                // radius 0.5, it is 10.5 units further out.
                Vector3 runDirection = personObject.Position + Vector3.Normalize(personObject.Position - actingPersonObject.Position) * (_action.scaleOfAction * 2f + personObject.radius);
                personObject.RunFromSermon(runDirection, GoBackToPreviousOrder);
            }
        }

        private void GoBackToPreviousOrder(Person person)
        {
            // Removes itself from OnOrderStrategyChange, so it runs for only one order change.
            person.OnOrderStrategyChange -= GoBackToPreviousOrder;

            // Persons without an AI squad are left with their current order.
            if (person.pObj.myAiSquad != null)
            {
                person.pObj.myAiSquad.SendUnitToCorrectPositionInSquad(person.pObj);
            }
        }

        private bool IsAlly(PersonObject otherUnit)
        {
            return otherUnit.Cult == actingPersonObject.Cult;
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            actingPersonObject.StopModifier(ModifierDescriptor.EModifierType.DuringAction);

            GameObject allyEffectPrefab = PrefabsManager.Particles.skillsParticles.sermonParticles.endingEffect;
            GameObject enemyEffectPrefab = PrefabsManager.Particles.skillsParticles.sermonParticles.endingEffectEnemy;
            GameObject prefab = actingPersonObject.Cult.IsLocalPlayerFaction ? allyEffectPrefab : enemyEffectPrefab;
            Transform prophetTransform = actingPersonObject.transform;
            // No duration is passed here, so despawning falls to the pool's default. Scale and
            // material are adjusted as for the start effect.
            GameObject spawnedEffect = PoolManager.SpawnAndDespawnAfter(prefab, prophetTransform.position, prophetTransform.rotation);
            AdjustSermonEffect(spawnedEffect);

            foreach (var affectedPersonObject in _affectedPersonObjects)
            {
                if (affectedPersonObject != null)
                {
                    // Forced rotation is stopped for every remaining person, dead or alive.
                    // Conversion is stopped only for living ones.
                    affectedPersonObject.MovementCommander.StopForcingRotation();

                    if (!affectedPersonObject.IsDead())
                    {
                        affectedPersonObject.StopConverting(actingPersonObject);
                    }
                }
            }
        }
    }
}
