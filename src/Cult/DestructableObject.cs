/*
 * Models an explosive map object that takes damage and, on death, blasts everything within its
 * descriptor's range, leaving optional wreckage and a decal. Start loads the descriptor for the
 * prefab's type and sets hit points. doDamage notes whether the hit came from another explosive,
 * and Die uses that note to delay the blast, so chains go off one after another. Selecting the
 * object shows a blast-radius projector whose size is briefly animated. Saving writes a flag that
 * Load checks, so objects absent from the save are removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult 
{
    public class DestructableObject : DestructibleBuilding, IAtackable
    {
        #region Serialized

        [SerializeField] //Must be serialized because this control type must be set from prefab
        private EType _destructibleType;

        public GameObject destroyParticle;

        #endregion

        #region Not serialized

        public GameObject destroyedObject;
        public GameObject destroyedDecal;

        /// <summary>
        /// Set by doDamage on every hit. It is true when the latest attacker was another
        /// DestructableObject, which makes Die wait chainExplosionDelay before exploding.
        /// </summary>
        private bool _delayedExplosion;
        private bool _isDead;
        private DestructibleDescriptor _destructibleDescriptor;
        private StatisticsData _statisticsData;
        private float _indicatorLerpToSize;
        /// <summary>
        /// Length and tick of the indicator animation. With 0.038 and 0.01, the coroutine sets the
        /// projector size three times.
        /// </summary>
        private float _lerpOfTime = 0.038f;
        private float step = 0.01f;
        
        private Coroutine _startLerpIndicatorSize;
        private Projector _projector;

        #endregion

        #region Properties

        public override Vector3 CenterOfObject => transform.position;

        public EType DestructibleType => _destructibleType;

        internal override string DisplayedName => DescriptorOfThisObject.GetDestructibleName(_destructibleType);
        internal override Sprite Face => _destructibleDescriptor.face;
        public override CategoryEntryData Category => new CategoryEntryData(ECategoryEntry.DestructibleObject);

        public override string Description => DescriptorOfThisObject.GetDestructibleDescription(_destructibleType);

        public override StatisticsData StatisticsData
        {
            get
            {
                // Built from the descriptor on the first read and reused after that.
                if (_statisticsData == null)
                {
                    _statisticsData = new StatisticsData(_destructibleDescriptor);
                }

                return _statisticsData;
            }
        }

        #endregion


        #region UNITY_MESSAGES

        protected override void Awake()
        {
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.DestructableObject;
            base.Awake();
        }

        protected override void Start()
        {
            // Range, damage, hit points and delays all come from the descriptor that matches the
            // prefab's _destructibleType.
            _destructibleDescriptor = GameFlowController.i.PrefabsManager.destructibleDescriptors.Find(_destructibleType);

            CreateAndInitializeBars();

            Hp = MaxHp = _destructibleDescriptor.hitPoints;
            // The indicator animation starts from 90% of the blast range, so a range of 20 gives
            // 18.
            _indicatorLerpToSize = _destructibleDescriptor.range * 0.9f;
            
        }


        #endregion

        protected override void CreateAndInitializeBars()
        {
            DestructibleBars barsPrefab = PrefabsManager.UI.bars.destructibleBars;
            var bars = Instantiate(barsPrefab);
            AddChildrenImagesToFogOfWar(bars);
            bars.Initialize(this);
        }

        public override void doDamage(IAtackable attacker, bool notFromInteraction = true)
        {
            if (IsDead())
                return;

            // Recorded before base damage is applied, so if this hit leads to Die, the attacker
            // kind is already known.
            _delayedExplosion = attacker is DestructableObject;
            base.doDamage(attacker, notFromInteraction);
        }

        public override void Die()
        {
            if (_isDead)
            {
                //Prevent from triggering death twice.
                //Without this flag explosions from destructable barrels that kill
                //each other will lead to coroutine errors.
                return;
            }

            _isDead = true;
            
            // Base death handling runs at once, even when the blast itself is delayed.
            base.Die();

            if (_delayedExplosion)
            {
                StartCoroutine(DelayedDeath());
            }else
            {
                Death();
            }
        }

        private IEnumerator DelayedDeath()
        {
            // Spaces out chain reactions: each explosive set off by another waits the descriptor's
            // delay, 0.1 s by default, before its own blast.
            yield return new WaitForSeconds(_destructibleDescriptor.chainExplosionDelay);
            Death();
        }


        private void Death()
        {
            ///dying things
            if (destroyParticle != null)
            {
                // The effect is pooled and returned after 5 seconds.
                PoolManager.SpawnAndDespawnAfter(destroyParticle, transform.position, 5, default(Quaternion));
            }

            CGC.i.screenshake.TryToPlayShake();

            // If this object's own collider is among the hits, its doDamage returns early because
            // _isDead is already set.
            Collider[] allColliders = Physics.OverlapSphere(transform.position, _destructibleDescriptor.range);
            var processedObjs = new List<OnMapObject>();
            foreach (Collider col in allColliders)
            {
                OnMapObject hitObject = col.GetComponent<OnMapObject>();
                
                // An object with several colliders would otherwise be damaged once per collider.
                // The list makes each OnMapObject take the hit once per explosion.
                if (hitObject && !processedObjs.Contains(hitObject))
                {
                    processedObjs.Add(hitObject);
                    
                    // Passing this as the attacker supplies the descriptor damage through
                    // IAtackable.getDmg. Any explosive hit here then takes the delayed death path.
                    hitObject.doDamage(this);
                    
                    //Damage is always null because it already is applied
                    hitObject.DamageVisualisation(null);
                }
            }

            if (destroyedObject != null)
            {
                Instantiate(destroyedObject, transform.position, transform.rotation);
            }

            if (destroyedDecal != null)
            {
                // The decal is pooled and despawned after decalDespawnTime, 5 s by default.
                PoolManager.SpawnAndDespawnAfter(destroyedDecal, transform.position, _destructibleDescriptor.decalDespawnTime);

            }

            DestroyThisGameObject();
        }

        private void DestroyThisGameObject()
        {
            StopLerpingIndicatorSize();
            // Removes the whole parent object, so this component expects to sit under a parent
            // transform.
            Destroy(transform.parent.gameObject);
        }

        public override bool IsDead()
        {
            return _isDead;
        }

        #region NOT_USED_INTERFACES

        public override void Pray(PersonObject pObj)
        {
        }

        public override void Earn(PersonObject pObj)
        {
        }

        #endregion

        //IAtackable for chain explosions
        float IAtackable.getDmg()
        {
            // The damage each object in range takes from this explosion.
            return _destructibleDescriptor.damage;
        }

        OnMapObject IAtackable.getKiller()
        {
            return this;
        }

        private void OnDrawGizmosSelected()
        {
            // In the editor, the descriptor exists only once Start has run.
            if (_destructibleDescriptor != null)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(transform.position, _destructibleDescriptor.range);    
            }
        }

        #region Building_implementation

        internal override void Select()
        {
            base.Select();
                      
            // SetBlastRadiusIndicator returns the size the animation moves toward, and the
            // animation starts from _indicatorLerpToSize.
            float scale = SetBlastRadiusIndicator(_destructibleDescriptor.range);

            StartLerpingIndicatorSize(scale, _indicatorLerpToSize);
        }

        protected Projector Projector
        {
            get
            {
                if (_projector == null)
                {
                    _projector = _blastRadiusIndicator.GetComponentInChildren<Projector>();
                }

                return _projector;
            }
        }

        public void StartLerpingIndicatorSize(float scaleOfAction, float changedScale)
        {
            // Unity cannot start coroutines on an inactive object, so no animation runs then.
            if (gameObject.activeSelf)
            {
                _startLerpIndicatorSize = StartCoroutine(StartLerpIndicatorSize(scaleOfAction, changedScale));
            }
        }

        public void StopLerpingIndicatorSize()
        {
            if (_startLerpIndicatorSize != null)
            {
                StopCoroutine(_startLerpIndicatorSize);
                _startLerpIndicatorSize = null;
            }
        }

        private IEnumerator StartLerpIndicatorSize(float scaleOfAction, float changedScale)
        {
            float counter = 0;

            // The counter reaches 0.01, 0.02 and 0.03, which sets the size at fractions of about
            // 0.26, 0.53 and 0.79 of the way from _indicatorLerpToSize to the target. At 0.04 no
            // size is set, and the loop ends after one more wait.
            while (counter < _lerpOfTime)
            {
                counter += step;
            
                if (counter < _lerpOfTime)
                {
                    Projector.orthographicSize = Mathf.Lerp(changedScale, scaleOfAction, counter / _lerpOfTime); 
                }

                // WaitForSeconds lasts at least one frame, so each tick is often longer than step.
                yield return new WaitForSeconds(step);
            }

            // Cleared so StopLerpingIndicatorSize has nothing to stop after the animation ends.
            _startLerpIndicatorSize = null;
        }

        internal override void Deselect()
        {
            base.Deselect();
            // Stops the animation before hiding the indicator, so the coroutine cannot resize it
            // afterwards.
            StopLerpingIndicatorSize();
            DisableBlastRadiusIndicator();
        }

        #endregion

        public override void Save(ES3File writer)
        {
            base.Save(writer);
            
            var key = $"{SavingID}exists";
            // A destroyed object is no longer present to write this key.
            writer.Save(key, true);
        }

        public override void Load(ES3File reader)
        {
            var key = $"{SavingID}exists";
            // A missing key yields false, which the branch below treats as destroyed.
            bool exists = reader.Load(key, false);

            if (!exists)
            {
                //if object doesnt exist, means it was destroyed at the moment of save
                Destroy(gameObject);
                return;
            }

            base.Load(reader);
        }

        internal override void CustomOnBecameVisible()
        {
            base.CustomOnBecameVisible();
            
            // The splash shows the first time any destructible becomes visible, unless tutorials
            // are switched off. The flag is set before showing, so it appears once.
            if (!CGC.i.userProgress.destructibleTutorialWasShown
                && !GameMechanicsParameters.gameMechanics.tutorialsDeactivated)
            {
                CGC.i.userProgress.destructibleTutorialWasShown = true;
                CGC.i.uiController.ShowSplashWindow("Tutorial|ExplosiveEnviro");
            }
        }


        public enum EType
        {
            Canister,
            Barrel,
            GasTank
        }
    }

    /// <summary>
    /// Tuning values for one destructible type. range serves as the blast radius, the gizmo and the
    /// indicator size. chainExplosionDelay applies only when another explosive made the kill.
    /// </summary>
    [Serializable]
    public class DestructibleDescriptor
    {
        /// <summary>
        /// Internal and not marked SerializeField, so Unity does not fill it from the inspector as
        /// it does the public fields.
        /// </summary>
        internal DestructableObject.EType type;
        public Sprite face;
        public int hitPoints = 10;
        public int damage = 20;
        public float range = 20f;
        public float chainExplosionDelay = 0.1f;
        public float decalDespawnTime = 5f;
    }
}
