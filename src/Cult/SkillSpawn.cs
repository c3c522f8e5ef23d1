/*
 * Plays a timed materialization at a spot, then creates a unit there for the owner's cult. Spawn
 * starts a coroutine that fills a progress bar and raises model opacity in 0.04-second steps, then
 * spawns the ending particle, removes the model and instantiates a person prefab set to guard that
 * place. It waits until the new unit reports it is initialized, notifies RegisterOnSpawned
 * listeners and links the two deaths: the owner's death kills the unit, and the unit's death
 * starts the owner's skill cooldown. The spawn object destroys itself at the end, or when the
 * owner dies before the unit is instantiated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class SkillSpawn : MonoBehaviour
    {
        public GameObject progressBar;
        public GameObject model;
        [SerializeField] internal List<Renderer> myRenderers;
        
        private Coroutine _skillSpawnProcess;
        private PersonObject _owner;
        private Action<SkillSpawn, PersonObject> _onSpawned;
        private SkillRangeIndicator _rangeIndicator;
        private Material _progressBarMaterial;
        private PersonObject _spawnedObject;
        private bool _unitInstantiated;
        private bool _ownerDiedDuringSpawn;

        private SkillRangeIndicator RangeIndicator
        {
            get
            {
                if (_rangeIndicator == null)
                {
                    _rangeIndicator = GetComponentInChildren<SkillRangeIndicator>();
                }

                return _rangeIndicator;
            }
        }

        private Material ProgressBarMaterial
        {
            get
            {
                if (_progressBarMaterial == null)
                {
                    _progressBarMaterial = progressBar.GetComponent<Renderer>().material;
                }

                return _progressBarMaterial;
            }
        }

        public void Spawn(PersonObject owner, float materializationTime, GameObject endingParticle, EPersonType spawningType)
        {
            _owner = owner;
            _owner.RegisterOnDeath(OnOwnerDeathDuringSpawn);
            _skillSpawnProcess = StartCoroutine(SkillSpawnMaterialization(materializationTime, endingParticle, spawningType));
        }

        /// <summary>
        /// Before instantiation, the owner's death cancels everything by stopping the coroutine and
        /// destroying this object. After it, the unit already exists, so only a flag is set, and
        /// CreatePersonObject kills the unit once it is initialized.
        /// </summary>
        private void OnOwnerDeathDuringSpawn(OnMapObject onMapObject)
        {
            if (_skillSpawnProcess != null)
            {
                if (_unitInstantiated)
                {
                    _ownerDiedDuringSpawn = true;
                    return;
                }
                StopCoroutine(_skillSpawnProcess);
                Destroy(gameObject);
            }
        }

        private IEnumerator SkillSpawnMaterialization(float materializationTime, GameObject endingParticle, EPersonType spawningType)
        {
            float timeElapsed = 0;
            Animator skillSpawnAnimator = GetComponent<Animator>();
        
            // Time advances by a fixed 0.04 per pass rather than by real elapsed time; with
            // materializationTime 2 there are 50 passes, and Disappear is set from elapsed 1.6 on.
            // A time of zero or less skips straight to the spawn.
            while (timeElapsed < materializationTime)
            {
                float progress = timeElapsed / materializationTime;
                ProgressBarMaterial.SetFloat("_CircleFill", Mathf.Lerp(0f, 1.0f, progress));
                
                foreach (var modelRenderer in myRenderers)
                {
                    modelRenderer.material.SetFloat("_Opacity", Mathf.Lerp(1.0f, 2.0f, progress));
                }

                if (progress >= 0.8f)
                {
                    skillSpawnAnimator.SetBool("Disappear", true);
                }

                yield return new WaitForSeconds(0.04f);
                timeElapsed += 0.04f;
            }
            
            Instantiate(endingParticle, transform.position, Quaternion.identity);
            Destroy(model);

            yield return CreatePersonObject(spawningType);
            _skillSpawnProcess = null;
        }

        private IEnumerator CreatePersonObject(EPersonType spawningType)
        {
            // The shared prefab's own appearance list is cleared and refilled, so the clone
            // created below carries just this entry for the current scene.
            PersonObjectInitializer personPrefab = GameFlowController.i.PrefabsManager.Other.spawnUnitsModePersonPrefab.GetComponent<PersonObjectInitializer>();
            personPrefab.onWhichMissionsToAppear.Clear();
            
            // Owner kind defaults to enemy unless the owner's cult is the local player's or the
            // neutral cult.
            Placement.Owner owner = Placement.Owner.enemyPlayer;
            
            if (_owner.Cult == CGC.i.PlayersControler.localPlayer.Cult)
            {
                owner = Placement.Owner.localPlayer;
            }
            else if (_owner.Cult == Cult.NeutralCult())
            {
                owner = Placement.Owner.neutralPlayer;
            }

            personPrefab.onWhichMissionsToAppear.Add(new OnWhichLevels(owner, CGC.i.mapSettings.sceneName, false));
            
            PersonObjectInitializer initializer =  Instantiate(personPrefab, 
                transform.position, Quaternion.identity).GetComponent<PersonObjectInitializer>();

            // Set right after instantiation, so a death from here on goes to the flag instead of
            // destroying this object mid-setup.
            _unitInstantiated = true;
            initializer.spawnWithoutOffset = true;
            initializer.overrideToStrategy = Strategy.PossibleStrategies.GuardPlaceStrategy;
            initializer.sidesSwitchingEnabled = false;
            initializer.OwnersCult = _owner.Cult;
            initializer.personType = spawningType;

            OnWhichLevels missionLevel = initializer.onWhichMissionsToAppear.Find(x => x.levelName == CGC.i.mapSettings.sceneName);
            missionLevel.dontDestroyAfterSpawn = true;
            missionLevel.dontSpawnImmediately = false;

            // Polls every 0.4 s until the initializer has finished; only then is PersonView read.
            while (!initializer.alreadyInitialized)
            {
                yield return new WaitForSeconds(0.4f);
            }

            _spawnedObject = initializer.PersonView;
            
            // Swaps the owner's death handler: the in-spawn handler is removed here, and
            // OnOwnerDeath is added only if the unit survives.
            _owner.UnregisterOnDeath(OnOwnerDeathDuringSpawn);

            if (_ownerDiedDuringSpawn)
            {
                _spawnedObject.Die();
                Destroy(gameObject);
                yield break;
            }

            _onSpawned?.Invoke(this, _spawnedObject);
            
            _spawnedObject.RegisterOnDeath(DeinitializeOwner);
            _owner.RegisterOnDeath(OnOwnerDeath);

            Destroy(gameObject);
        }

        /// <summary>
        /// When the unit dies, the owner's death handler is dropped and the skill cooldown for that
        /// unit starts.
        /// </summary>
        private void DeinitializeOwner(OnMapObject deadSpawn)
        {
            _owner.UnregisterOnDeath(OnOwnerDeath);
            _owner.ActivateCooldownOnSkillSpawnDeath(deadSpawn);
        }
        
        private void OnOwnerDeath(OnMapObject deadOwner)
        {
            _owner.UnregisterOnDeath(OnOwnerDeath);
            _spawnedObject.Die();
        }

        internal void SetIndicatorRange(float size)
        {
            if (RangeIndicator != null)
            {
                RangeIndicator.SetIndicatorSize(size, 0f);
            }
        }

        internal void SetProgressBar(float value)
        {
            ProgressBarMaterial.SetFloat("_CircleFill", value);
        }

        internal void RegisterOnSpawned(Action<SkillSpawn, PersonObject> onSpawned)
        {
            _onSpawned += onSpawned;
        }
        
        internal void UnregisterOnSpawned(Action<SkillSpawn, PersonObject> onSpawned)
        {
            _onSpawned -= onSpawned;
        }
    }
}
