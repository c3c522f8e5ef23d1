/*
 * Uses a trigger sphere around an HQ to track persons inside it and keep hqObject.nearestBelievers
 * in step with those in the HQ's cult. It also heals those believers with an expanding wave and
 * makes idle model citizens kneel. Trigger enter and exit, plus per-person cult-change and death
 * callbacks, maintain both _nearestPeople and the believer list. Every hqHealInterval, Update
 * starts a wave for the local player's HQ or any HQ in skirmish, and re-checks kneeling for every
 * HQ. During a wave the heal radius grows every 0.1 s, and each believer it reaches can be healed
 * once. OnCultChange resizes the collider and the visuals, but only in player terms.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class AreaAroundHQManager:MonoBehaviour
    {
        [SerializeField] private ParticleSystem _waveParticle;
        [SerializeField] private GameObject _waveRangeIndicator;
        public HQ hqObject;
        /// <summary>
        /// Replaced by a third of the wave particle's duration in OnCultChange; 1.5 s applies until
        /// then.
        /// </summary>
        private float _healWaveDuration = 1.5f;

        private const float ENEMY_KNEELING_RANGE = 9f;
        private const float ALLY_KNEELING_RANGE = 42f;

        /// <summary>
        /// Visual scale per unit of radius: a radius of 42 gives a particle scale of 2.73 and an
        /// indicator scale of 10.5.
        /// </summary>
        private const float WAVE_SCALE_FACTOR = 0.065f;
        private const float WAVE_INDICATOR_SCALE_FACTOR = 0.25f;
        private const float WAVE_UPDATE_INTERVAL = 0.1f;

        /// <summary>
        /// Time of the last interval tick, which is also when the current wave started;
        /// _waveUpdateTimestamp is the time of the last wave step.
        /// </summary>
        private float _waveTimestamp;
        private float _waveUpdateTimestamp;
        /// <summary>
        /// Every person inside the trigger; the value is true once that person has been healed in
        /// the current wave.
        /// </summary>
        private Dictionary<PersonObject, bool> _nearestPeople = new Dictionary<PersonObject, bool>();
        private GameMechanicsParameters.TimePeriods _timePeriods;
        private GameMechanicsParameters.Distances _distances;
        private GameMechanicsParameters.HealthPoints _healthPoints;
        private AutoHealParticle _autoHealParticle;
        private SphereCollider _collider;
        private bool _healWaveUpdate;

        private float KneelingRange
        {
            get
            {
                return IsPlayerTerms ? ALLY_KNEELING_RANGE : ENEMY_KNEELING_RANGE;
            }
        }
        /// <summary>
        /// Player terms: the HQ belongs to the local player's faction, or the match is a skirmish.
        /// </summary>
        private bool IsPlayerTerms => hqObject.IsLocalPlayerFaction || CGC.i.mapSettings.isSkirmish;

        /// <summary>
        /// Parameter groups are fetched from GameFlowController on first use and cached.
        /// </summary>
        private GameMechanicsParameters.TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }
                return _timePeriods;
            }
        }
        private GameMechanicsParameters.Distances Distances
        {
            get
            {
                if (_distances == null)
                    _distances = GameFlowController.i.GameMechanicsParameters.distances;
                return _distances;
            }
        }
        private GameMechanicsParameters.HealthPoints HealthPoints
        {
            get
            {
                if (_healthPoints == null)
                {
                    _healthPoints = GameFlowController.i.GameMechanicsParameters.healthPoints;
                }
                return _healthPoints;
            }
        }
        public AutoHealParticle AutoHealParticle
        {
            get
            {
                if (_autoHealParticle == null)
                {
                    _autoHealParticle = GameFlowController.i.PrefabsManager.Particles.skillsParticles.autohealparticle;
                }
                return _autoHealParticle;
            }
        }

        private void Awake()
        {
            _collider = GetComponent<SphereCollider>();
        }

        /// <summary>
        /// Adds the person only if it is inside the trigger and not already listed; the cult is not
        /// checked here.
        /// </summary>
        internal void AddIfPObjIsBeliverInRange(PersonObject pObj)
        {
            if (_nearestPeople.ContainsKey(pObj) && !hqObject.nearestBelievers.Contains(pObj))
            {
                hqObject.nearestBelievers.Add(pObj);
            }
        }

        internal void OnCultChange()
        {
            if (IsPlayerTerms)
            {
                // The radius is the larger of the kneeling range and the healing distance; with
                // healingAroundHq 30 it is 42.
                float newRange = Mathf.Max(KneelingRange, Distances.healingAroundHq);
                // Fetches the collider here if this runs while _collider is still null, such as
                // before Awake.
                if (_collider == null)
                {
                    _collider = GetComponent<SphereCollider>();
                }
                _collider.radius = newRange;
                _waveParticle.transform.localScale = Vector3.one * (newRange * WAVE_SCALE_FACTOR);
                _waveRangeIndicator.transform.localScale = Vector3.one * (newRange * WAVE_INDICATOR_SCALE_FACTOR);
                // The heal wave spreads over the first third of the particle's duration.
                _healWaveDuration = _waveParticle.main.duration / 3;
            }
        }

        private void TurnKneeling(PersonObject pObj, bool ShouldKneel)
        {
            // Only model citizens are affected. On entry they face their own team's HQ, levelled
            // to this object's height, and kneel only if standing still.
            if (pObj.PersonType == EPersonType.ModelCitizen)
            {
                var position = transform.position;
                if (ShouldKneel)
                {
                    Vector3 hqPosition = pObj.Cult.player.Team.Hq.transform.position;
                    pObj.transform.LookAt(new Vector3(hqPosition.x, position.y, hqPosition.z));
                    if (!pObj.IsMoving)
                    {
                        pObj.StartAnimation(EAnimationParameter.Promotion);
                    }
                    else
                    {
                        pObj.StopAnimation(EAnimationParameter.Promotion);
                    }
                }
                else if (pObj.PersonType == EPersonType.ModelCitizen)
                {

                    pObj.StopAnimation(EAnimationParameter.Promotion);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            var pOBj = other.GetComponent<PersonObject>();
            if (pOBj!=null && pOBj.IsDead() == false)
            {
                // A unit already tracked, such as after a repeated enter without an exit, is
                // registered afresh.
                if (_nearestPeople.ContainsKey(pOBj))
                {
                    pOBj.UnregisterOnCultChanged(OnCultChanged);
                    pOBj.UnregisterOnDeath(OnUnitDeath);
                    RemoveFromNearestBelievers(pOBj);
                }
                // False lets the newcomer be healed by a wave already in progress.
                _nearestPeople[pOBj] = false;
                pOBj.RegisterOnCultChanged(OnCultChanged);
                pOBj.RegisterOnDeath(OnUnitDeath);

                // Added only when the person shares the HQ's cult; Add does not check for an
                // existing entry.
                AddToNearestBelievers(pOBj);
            }
        }

        private void AddToNearestBelievers(PersonObject pObj)
        {
            if (pObj.Cult == hqObject.Cult)
            {
                hqObject.nearestBelievers.Add(pObj);
                TurnKneeling(pObj, true);
            }
        }

        private void OnUnitDeath(OnMapObject deadUnit)
        {
            // The dead unit leaves the believer list but stays in _nearestPeople until its trigger
            // exit.
            RemoveFromNearestBelievers(deadUnit);
            deadUnit.UnregisterOnCultChanged(OnCultChanged);
        }

        private void RemoveFromNearestBelievers(OnMapObject onMapObject)
        {
            var pObj = onMapObject as PersonObject;
            if (pObj != null)
            {
                hqObject.nearestBelievers.Remove(pObj);
            }
        }

        private void OnCultChanged(OnMapObject onMapObject)
        {
            // AddToNearestBelievers re-checks the cult, so only a matching cult re-enters the
            // list.
            if (onMapObject.Cult != hqObject.Cult)
            {
                RemoveFromNearestBelievers(onMapObject);
            }
            else
            {
                var pObj = onMapObject as PersonObject;
                AddToNearestBelievers(pObj);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            var pObj = other.GetComponent<PersonObject>();
            if (pObj!=null)
            {
                // Exiting removes all tracking and stops any kneel animation.
                pObj.UnregisterOnCultChanged(OnCultChanged);
                pObj.UnregisterOnDeath(OnUnitDeath);
                _nearestPeople.Remove(pObj);
                RemoveFromNearestBelievers(pObj);
                TurnKneeling(pObj, false);
            }
        }

        private void Update()
        {
            // Wave steps run at most every 0.1 s and stop after the first step that comes more
            // than _healWaveDuration after the wave started.
            if (_healWaveUpdate
                && CGC.time - _waveUpdateTimestamp >= WAVE_UPDATE_INTERVAL)
            {
                _waveUpdateTimestamp = CGC.time;
                UpdateHealWave();
                if (CGC.time - _waveTimestamp > _healWaveDuration)
                {
                    _healWaveUpdate = false;
                }
            }

            // The timer is reset for every HQ, but only player-terms HQs release a wave; kneeling
            // is checked for all live believers.
            if (CGC.time - _waveTimestamp >= TimePeriods.hqHealInterval)
            {
                _waveTimestamp = CGC.time;
                if (IsPlayerTerms)
                {
                    ReleaseHealWave();
                }

                foreach (PersonObject personObject in hqObject.nearestBelievers)
                {
                    if (personObject !=null && personObject.IsDead() == false)
                    {
                        Kneel(personObject);
                    }
                }
            }
        }

        private void UpdateHealWave()
        {
            // The radius is the elapsed fraction of the wave times healingAroundHq. With a
            // duration of 1.5 and healingAroundHq 30, a step at 0.6 s gives 0.4 × 30 = 12,
            // compared as 144 against squared distances. The last step can pass a fraction of 1.
            var currentWaveRange = (_waveUpdateTimestamp - _waveTimestamp) / _healWaveDuration
                                   * Distances.healingAroundHq;
            var currentWaveRangeSqr = currentWaveRange * currentWaveRange;
            foreach (PersonObject healedUnit in hqObject.nearestBelievers)
            {
                // Skips believers already healed in this wave.
                if (healedUnit != null
                    && _nearestPeople[healedUnit] == false)
                {
                    var distanceSqr = (healedUnit.Position - hqObject.Position).sqrMagnitude;
                    if (distanceSqr <= currentWaveRangeSqr)
                    {
                        TryHeal(healedUnit);
                    }
                }
            }
        }
        
        private void TryHeal(PersonObject healedUnit)
        {
            if(ShouldBeHealed(healedUnit))
            {
                // Rounded up: MaxHp 250 at 5% gives 12.5, so 13. A result of 0 leaves the unit
                // unmarked, so it can still be healed by a later step.
                int hpHealed = Mathf.CeilToInt(healedUnit.MaxHp * HealthPoints.healingAroundBasePercentage / 100.0f);
                if (hpHealed > 0)
                {
                    healedUnit.GetHealth(hpHealed);
                    healedUnit.EffectsHandler.BurstEffect(AutoHealParticle.burst);
                    _nearestPeople[healedUnit] = true;
                }
            }
        }
        
        private bool ShouldBeHealed(PersonObject healedUnit)
        {
            // The second check measures the time since the unit last took damage, not the time
            // spent near the HQ.
            return healedUnit.IsDamaged() && StayedNearbyLongEnough(healedUnit);
        }

        private void ReleaseHealWave()
        {
            _waveParticle.Play();
            _healWaveUpdate = true;

            // The keys are copied first because setting dictionary values while enumerating Keys
            // invalidates the enumerator.
            PersonObject[] nearestPeople = _nearestPeople.Keys.ToArray();
            foreach (var personObject in nearestPeople)
            {
                _nearestPeople[personObject] = false;
            }
        }

        private void Kneel(PersonObject unit)
        {
            var distanceSqr = (unit.Position - hqObject.Position).sqrMagnitude;
            // Compared squared: the player-terms range of 42 allows a squared distance of up to
            // 1764.
            if (distanceSqr <= KneelingRange * KneelingRange)
            {
                KneelIfIdleModelCitizen(unit);
            }
        }

        private bool StayedNearbyLongEnough(PersonObject healedUnit)
        {
            return (CGC.time - healedUnit.lastReceivedDmgTime) >= TimePeriods.receiveHealUnderHQAfterTime;
        }

        private void KneelIfIdleModelCitizen(PersonObject pObj)
        {
            // Unlike TurnKneeling, this requires the idle state and faces hqObject rather than the
            // team's HQ.
            if (pObj.PersonType == EPersonType.ModelCitizen
                && pObj.IsInIdleState)
            {
                var position = transform.position;
                if (!pObj.IsMoving)
                {
                    Vector3 hqPosition = hqObject.Position;
                    pObj.transform.LookAt(new Vector3(hqPosition.x, position.y, hqPosition.z));
                }

                if (!pObj.IsMoving)
                {
                    pObj.StartAnimation(EAnimationParameter.Promotion);
                }
                else
                {
                    pObj.StopAnimation(EAnimationParameter.Promotion);
                }
            }
        }
    }
}
