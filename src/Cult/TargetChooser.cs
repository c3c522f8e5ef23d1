/*
 * Chooses and changes the combat target of a person on the map, and spreads alerts to nearby
 * allies. UpdateMe is driven from outside each frame. On the server, while enabled, it picks
 * targets and autocasts skills; it also prunes stuck targets and expired alerted points about once
 * a second. Candidates come from SpatialAwareness and must pass ValidateTarget, which needs both
 * the active interaction and the active strategy to accept them. Alerts store points in
 * _alertedPoints, which also decide Alerted and the picking delay. ChangeTargetForBeter marks the
 * current target as stuck, so BestPossibleTarget passes over it for a while.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class TargetChooser : Photon.PunBehaviour
    {
        /// <summary>
        /// Seconds a target marked by ChangeTargetForBeter stays in stuckedTargets before UpdateMe
        /// drops it.
        /// </summary>
        private const float STUCKED_TARGET_DURATION = 5f;
        /// <summary>
        /// Minimum seconds between prunings of stuckedTargets, so the list is not scanned every
        /// frame.
        /// </summary>
        private const float STUCKED_TARGET_CLEAR_CHECK = 1f;
        private const float ALERTED_POINTS_UPDATE_INTERVAL = 1f;
        /// <summary>
        /// BestPossibleTarget stops after this many valid non-hero candidates; heroes are set aside
        /// and don't count.
        /// </summary>
        public const int MAX_UNITS_IN_TARGET_CHECK = 10;

        public Apex.Steering.Components.SteeringScanner scanner;
        public float lastPickTargetTime;
        public float lastAutoCastCheck;

        [HideInInspector]
        public PersonObject personObject;

        /// <summary>
        /// Reads the person's target field but writes through the PersonObject.Target property, so
        /// an assignment follows that property's path rather than only storing the value.
        /// </summary>
        internal OnMapObject Target
        {
            get { return personObject.person.target; }
            private set { personObject.Target = value; }
        }

        private bool DoesntHaveTarget => Target == null;

        /// <summary>
        /// Queried fresh on each access for the active interaction's type; ClosestTarget takes
        /// element 0 as the nearest.
        /// </summary>
        internal List<OnMapObject> PossibleTargets
        {
            get
            {
                return _spatialAwareness.PossibleTargets(personObject.person.ActiveInteraction.InteractionType);
            }
        }

        internal List<OnMapObject> ConvertibleTargets
        {
            get
            {
                return _spatialAwareness.Convertable;
            }
        }

        private bool _alreadyCalculatedPossibleTargets = false;

        private float _lastTimeAlerted;
        private SpatialAwareness _spatialAwareness;

        private GameMechanicsParameters _gameMechanicsParameters;

        private GameMechanicsParameters.GameMechanics _gameMechanics;
        private bool _doubleCheckListOrder;
        private float lastTimeStuckedCleared;
        private float _lastTimeUpdatedAlertedPoints;
        private float? _alertedAreaLifeTime;

        private GameMechanicsParameters.Distances _distances; 
        
        /// <summary>
        /// Fetched from GameFlowController on first use and cached; GameMechanics and Distances
        /// read their sections through it.
        /// </summary>
        private GameMechanicsParameters GameMechanicsParameters
        {
            get
            {
                if (_gameMechanicsParameters == null)
                {
                    _gameMechanicsParameters = GameFlowController.i.GameMechanicsParameters;
                }

                return _gameMechanicsParameters;
            }
        }

        private GameMechanicsParameters.GameMechanics GameMechanics
        {
            get
            {
                if (_gameMechanics == null)
                {
                    _gameMechanics = GameMechanicsParameters.gameMechanics;
                }

                return _gameMechanics;
            }
        }

        private GameMechanicsParameters.Distances Distances
        {
            get
            {
                if (_distances == null)
                {
                    _distances = GameMechanicsParameters.distances;
                }

                return _distances;
            }
        }

        /// <summary>
        /// True while at least one alerted point survives; points expire through
        /// UpdateAlertedPoints after AlertedAreaLifeTime.
        /// </summary>
        public bool Alerted
        {
            get
            {
                return _alertedPoints.Count > 0;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Nullable so the parameter is read only once; later changes to timePeriods are not picked
        /// up.
        /// </summary>
        private float AlertedAreaLifeTime
        {
            get
            {
                if (!_alertedAreaLifeTime.HasValue)
                {
                    _alertedAreaLifeTime = GameMechanicsParameters.timePeriods.alertedAreaLifeTime;
                }

                return _alertedAreaLifeTime.Value;
            }
        }

        /// <summary>
        /// Pairs of a target and the time it was marked stuck.
        /// </summary>
        private readonly List<Tuple<OnMapObject, float>> stuckedTargets = new List<Tuple<OnMapObject, float>>();
        /// <summary>
        /// Pairs of an alerted position and the time it was last added or refreshed.
        /// </summary>
        private readonly List<Tuple<Vector3, float>> _alertedPoints = new List<Tuple<Vector3, float>>();

        protected OnMapObject onMapObject;

        /// <summary>
        /// personObject is the same component as a PersonObject, or null when it is some other
        /// OnMapObject.
        /// </summary>
        private void Awake()
        {
            onMapObject = GetComponent<OnMapObject>();
            personObject = onMapObject as PersonObject;
            _spatialAwareness = GetComponent<SpatialAwareness>();
            scanner = GetComponent<Apex.Steering.Components.SteeringScanner>();
        }
        /// <summary>
        /// Does nothing while the component is disabled or when ValidateTarget rejects the
        /// candidate; the current target is then kept.
        /// </summary>
        internal void TryToSetTarget(OnMapObject possibleTarget)
        {
            if (enabled && ValidateTarget(possibleTarget))
            {
                Target = possibleTarget;
            }
        }

        /// <summary>
        /// Cheap rejections come first: null, dead, not auto-targetable or hidden identity. Then
        /// both the interaction and the strategy must accept the candidate. Only the strategy
        /// result's non-null-ness counts here, while TargetFromActiveStrategy uses the object it
        /// returns.
        /// </summary>
        internal bool ValidateTarget(OnMapObject possibleTarget)
        {
            if (possibleTarget == null || possibleTarget.IsDead() || !possibleTarget.ShouldBeAutoTargeted || possibleTarget.HasHiddenIdentity)
            {
                return false;
            }

            Interaction currentInteraction = personObject.person.ActiveInteraction;
            Strategy currentStrategy = personObject.person.ActiveStrategy;
            bool interactionCanInteractToTarget = currentInteraction.IsTargetValid(possibleTarget);
            OnMapObject strategyCanInteractToTarget = currentStrategy.ValidateTarget(possibleTarget);
            return interactionCanInteractToTarget && strategyCanInteractToTarget != null;
        }

        public virtual void UpdateMe()
        {
            // Neutral model citizens never pick targets or autocast, but the pruning below still
            // runs for them.
            bool personIsModelAndDoesntBelongToAnyCult =
                personObject.PersonType == EPersonType.ModelCitizen && personObject.Cult == Cult.NeutralCult();

            if (Server.IsServer && enabled && !personIsModelAndDoesntBelongToAnyCult)
            {
                PickTargetInInterval();
                AutoCastSkillInInterval();
            }
            
            // Example: a target marked at 10.0 is removed by the first check at or after 15.0, and
            // checks run once more than a second has passed since the last one.
            if (CGC.time - lastTimeStuckedCleared > STUCKED_TARGET_CLEAR_CHECK)
            {
                lastTimeStuckedCleared = CGC.time;
                stuckedTargets.RemoveAll(x => 
                    CGC.time - x.Item2 >= STUCKED_TARGET_DURATION
                );
            }
            if (CGC.time - _lastTimeUpdatedAlertedPoints > ALERTED_POINTS_UPDATE_INTERVAL)
            {
                UpdateAlertedPoints();
                _lastTimeUpdatedAlertedPoints = CGC.time;
            }
        }

        private void PickTargetInInterval()
        {
            // The wait is 0.1 × sleepPivot, plus 0.3 s when alerted. With sleepPivot 2, picking
            // waits more than 0.5 s when alerted and more than 0.2 s otherwise, so alerted persons
            // re-pick less often.
            float alertedIntervalDelay = Alerted ? 0.3f : 0f;
            
            if (CGC.time - lastPickTargetTime > alertedIntervalDelay + 0.1f * personObject.sleepPivot)
            {
                PickTarget();

                lastPickTargetTime = CGC.time;
            }
        }

        /// <summary>
        /// A disabled or dead person has its target cleared. An insane one takes the first
        /// candidate without ValidateTarget. Otherwise it retargets only when CanAutoTarget allows,
        /// and the current target is kept if not.
        /// </summary>
        internal void PickTarget()
        {
            if (enabled && !personObject.IsDead())
            {
                if (personObject.IsInsane())
                {
                    Target = ClosestTarget();
                }
                else if (CanAutoTarget())
                {
                    AutoTargeting();
                }
            } else
            {
                Target = null;
            }
        }

        /// <summary>
        /// Retargeting mid-interaction is allowed only when there is no target, the target is
        /// neutral, or it is an HQ; an ongoing interaction with a hostile non-HQ target is kept.
        /// </summary>
        private bool CanAutoTarget()
            {
                Person person = personObject.person;
                return personObject.AutoTargeting &&
                       person.ActiveStrategy.IsAutoTargeting &&
                       Server.IsServer &&
                       (!personObject.IsInteracting ||
                        Target == null ||
                        Target.IsNeutralTo(personObject) ||
                        Target is HQ);
            }
        
        /// <summary>
        /// A null result is assigned too, which clears the target. Allies are alerted only for
        /// hostile targets, and this person records no alerted point of its own.
        /// </summary>
        private void AutoTargeting()
        {
            OnMapObject target = BestPossibleTarget();
            Target = target;
            if (target != null && personObject.IsHostileTo(target))
            {
                AlertAllies(target, CalculateAlertedPoint(target));
            }
        }

        private OnMapObject ClosestTarget()
        {
            return PossibleTargets.Count > 0 ? PossibleTargets[0] : null;
        }

        /// <summary>
        /// Marks the enemy's position for this person and its allies; the building variant
        /// overrides this to alert allies only.
        /// </summary>
        internal virtual void AlertOnReceivedDamage(OnMapObject enemy)
        {
            if (enabled && enemy != null)
            {
                Alert(enemy, enemy.Position);
                AlertAllies(enemy, enemy.Position);
            }
        }

        /// <summary>
        /// The enemy replaces the target only when there is none, or when the current one is
        /// neutral and the enemy is hostile. TryToSetTarget still runs ValidateTarget. Alert does
        /// not call AlertAllies, so alerts spread only one hop.
        /// </summary>
        private void Alert(OnMapObject enemy, Vector3 alertedPoint)
        {
            AddOrUpdateAlertedPoint(alertedPoint);
            if (personObject.AutoTargeting)
            {
                if (DoesntHaveTarget || (Target.IsNeutralTo(personObject) && enemy.IsHostileTo(personObject)))
                {
                    TryToSetTarget(enemy);
                }
            }
        }

        private void AddOrUpdateAlertedPoint(Vector3 alertedPoint)
        {
            // Points closer than 5 units (squared 25) merge. With a point at (0,0,0), a new one at
            // (3,0,3) (sqr 18) only refreshes its time, while (3,0,4) (sqr 25) adds a new entry.
            Tuple<Vector3, float> myAlertedPoint =
                _alertedPoints.Find(x => (x.Item1 - alertedPoint).sqrMagnitude < 25);

            if (myAlertedPoint == null)
            {
                _alertedPoints.Add(new Tuple<Vector3, float>(alertedPoint, CGC.time));
            }
            else
            {
                myAlertedPoint.Item2 = CGC.time;
            }
        }
        
        /// <summary>
        /// Moves from the movement commander's reference point toward the enemy by the attack
        /// approach distance. Example: reference (0,0,0), enemy at (10,0,0), distance 3 gives
        /// (3,0,0).
        /// </summary>
        private Vector3 CalculateAlertedPoint(OnMapObject enemy)
        {
            Vector3 enemyControlerDirection = (enemy.transform.position - personObject.MovementCommander.referencePoint).normalized;
            Vector3 alertedEnemyControlerPoint = personObject.MovementCommander.referencePoint +  enemyControlerDirection * personObject.AttackingApproachDistance(enemy);
            return alertedEnemyControlerPoint;
        }
        
        /// <summary>
        /// Skips non-persons, other cults and allies with an order strategy. The loop breaks at the
        /// first eligible ally beyond SqrComeJoinTheFight, so it reaches every ally in range only
        /// when Ally lists nearer ones first.
        /// </summary>
        protected void AlertAllies(OnMapObject enemy, Vector3 alertedPoint)
        {
            if (enabled)
            {
                foreach (OnMapObject ally in _spatialAwareness.Ally)
                {
                    PersonObject allyPerson = ally as PersonObject;
                    if (allyPerson != null && allyPerson.Cult == onMapObject.Cult && allyPerson.person.OrderStrategy == null)
                    {
                        // Distance is measured from this person, not from the alerted point.
                        Vector3 sqrAllyPersonDirection = allyPerson.transform.position - transform.position;
                        float sqrMagnitude = sqrAllyPersonDirection.sqrMagnitude;
                        float alertedAreaDistance = Distances.SqrComeJoinTheFight;
                        if (sqrMagnitude <= alertedAreaDistance)
                        {
                            allyPerson.TargetChooser.Alert(enemy, alertedPoint);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        private void UpdateAlertedPoints()
        {
            float actualTime = CGC.time;
            
            // Removes points whose last refresh is at least AlertedAreaLifeTime old; once the list
            // is empty, Alerted turns false and the pick delay drops back.
            _alertedPoints.RemoveAll(tuple => actualTime - tuple.Item2 >= AlertedAreaLifeTime);
        }
        
        /// <summary>
        /// True if the target is within SqrAlertedAreaDistance of any alerted point, boundary
        /// included; false when there are no points.
        /// </summary>
        internal bool IsTargetInAlertedArea(OnMapObject newTarget)
        {
            foreach (Tuple<Vector3, float> alertedPoint in _alertedPoints)
            {
                if ((newTarget.transform.position - alertedPoint.Item1).sqrMagnitude <=
                    Distances.SqrAlertedAreaDistance)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same test as IsTargetInAlertedArea, but with the retreat radius.
        /// </summary>
        internal bool IsTargetInRetreatAlertedAreas(OnMapObject newTarget)
        {
            foreach (Tuple<Vector3, float> alertedPoint in _alertedPoints)
            {
                if ((newTarget.transform.position - alertedPoint.Item1).sqrMagnitude <=
                    Distances.SqrRetreatAlertedAreaDistance)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// The strategy may return a different object or null, and callers assign that result.
        /// </summary>
        private OnMapObject TargetFromActiveStrategy(OnMapObject currentTarget)
        {
            Strategy currentStrategy = personObject.person.ActiveStrategy;
            return currentStrategy.ValidateTarget(currentTarget);
        }

        private bool IsPersonObjectValidForAutotargeting()
        {
            return !personObject.IsWalking || personObject.IsConverterDuringAutoconvert();
        }

        /// <summary>
        /// Scans candidates, picking the nearest valid non-hero within limits, with fallbacks for
        /// heroes, stuck targets and targets out of sight.
        /// </summary>
        private OnMapObject BestPossibleTarget()
        {
            OnMapObject bestPossibleTarget = null;
            OnMapObject stuckedTarget = null;
            OnMapObject newHeroTarget = null;
            OnMapObject lineOfSightTarget = null;

            var bestTargetDistance = 0f;
            var proccededUnits = 0;
            foreach (OnMapObject possibleTarget in PossibleTargets)
            {
                if (!ValidateTarget(possibleTarget)) continue;

                // Only the first valid hero is remembered, and heroes skip the distance comparison
                // below.
                if (possibleTarget.IsHero)
                {
                    if (newHeroTarget == null)
                    {
                        newHeroTarget = possibleTarget;
                    }
                    continue;
                }

                proccededUnits += 1;

                float newTargetDistance = (personObject.Position - possibleTarget.Position).sqrMagnitude;

                // A candidate is considered when nothing is chosen yet, when it is nearer, when it
                // is hostile and the best is neutral, or when the best is an HQ.
                if (bestPossibleTarget == null 
                    || newTargetDistance < bestTargetDistance 
                    || (bestPossibleTarget.IsNeutralTo(personObject) && possibleTarget.IsHostileTo(personObject))
                    || bestPossibleTarget is HQ
                )
                {
                    // Out-of-sight candidates are dropped unless the strategy approaches them, and
                    // then they are remembered as a fallback.
                    if (!personObject.ObjectInLineOfSight(possibleTarget))
                    {
                        if (!personObject.person.ActiveStrategy.ApproachTargetOutOfLineOfSight)
                        {
                            continue;
                        }

                        lineOfSightTarget = possibleTarget;
                    }

                    // A stuck candidate wins only when newTargetDistance is under
                    // ActivationDistance; otherwise the first such one is kept as stuckedTarget.
                    // bestTargetDistance is updated either way. Example: stuck A at sqr 100, then
                    // unstuck B at 150. B is chosen, because nothing was chosen before it.
                    if (!stuckedTargets.Any(x => x.Item1 == possibleTarget) ||
                        newTargetDistance < personObject.person.ActiveInteraction.ActivationDistance)
                    {
                        bestPossibleTarget = possibleTarget;
                    }
                    else if (stuckedTarget == null)
                    {
                        stuckedTarget = possibleTarget;
                    }

                    bestTargetDistance = newTargetDistance;
                }

                if (proccededUnits >= MAX_UNITS_IN_TARGET_CHECK)
                {
                    break;
                }
            }

            // The hero overrides the best choice when reaching the target is troubled, on skirmish
            // maps, or when the best can't protect heroes, and only if no best exists or the hero
            // is nearer.
            if (personObject.HasTroubleReachingTarget || CGC.i.mapSettings.isSkirmish || (bestPossibleTarget != null && !bestPossibleTarget.CanProtectHero))
            {
                if(newHeroTarget != null)
                {
                    float heroDistance = (transform.position - newHeroTarget.transform.position).sqrMagnitude;

                    if (bestPossibleTarget == null || heroDistance < bestTargetDistance)
                    {
                        return newHeroTarget;
                    }
                }
            }

            if (bestPossibleTarget != null)
            {
                return bestPossibleTarget;
            }

            // The stuck fallback is used only when the remembered hero is itself in
            // stuckedTargets. After that come lineOfSightTarget and then the hero, which may be
            // null.
            if (stuckedTarget != null && stuckedTargets.Any(x => x.Item1 == newHeroTarget))
            {
                return stuckedTarget;
            }

            if(lineOfSightTarget != null)
            {
                return lineOfSightTarget;
            }

            return newHeroTarget;
        }
        
        private void AutoCastSkillInInterval()
        {
            // The interval here is 0.5 + sleepPivot seconds, without the 0.1 factor used for
            // picking. Example: sleepPivot 0.2 gives 0.7 s.
            if (personObject.Cult != Cult.NeutralCult() && CGC.time - lastAutoCastCheck > 0.5f + personObject.sleepPivot)
            {
                AutoCastSkill();
                lastAutoCastCheck = CGC.time;
            }
        }
        
        private void AutoCastSkill()
        {
            foreach (ActionBase action in personObject.MyActions)
            {
                // ComputeAutocastFactor is evaluated before the cooldown and resource checks for
                // every autocast-enabled action.
                if (action.AutoCastOn &&
                    action.ComputeAutocastFactor(personObject, PossibleTargets,
                        _spatialAwareness.Ally, _spatialAwareness.Everything) > 0.6f &&
                    !action.IsCooldownActive() && action.CheckResources() &&
                    CGC.time - action.lastTimeAutoCasted > GameMechanicsParameters.timePeriods.skillAutoCastInterval)
                {
                    // The time is stamped before TryToExecute, so the per-skill interval counts
                    // from the attempt whatever its outcome.
                    action.lastTimeAutoCasted = CGC.time;
                    action.ActingOnMapObject = personObject;
                    action.TryToExecute();
                }
            }
        }

        /// <summary>
        /// With no target, a person that is not walking (or is autoconverting) takes the strategy's
        /// pick, which may be null. With a target farther than SqrActivationDistance, it switches
        /// only to a nearer candidate that the strategy accepts. Each switch alerts allies, passing
        /// this person as the enemy.
        /// </summary>
        public void ConsiderThisObjectAsBeterTarget(PersonObject considererdTarget)
        {
            if (CanAutoTarget() && ValidateTarget(considererdTarget))
            {
                if (Target == null)
                {
                    if (IsPersonObjectValidForAutotargeting())
                    {
                        Target = TargetFromActiveStrategy(considererdTarget);
                        AlertAllies(personObject, CalculateAlertedPoint(personObject));
                    }
                }
                else
                {
                    float currentTargetDistance = (transform.position - Target.Position).sqrMagnitude;
                    if (currentTargetDistance > personObject.person.ActiveInteraction.SqrActivationDistance)
                    {
                        float potentialNewTargetDistance =
                            (transform.position - considererdTarget.Position).sqrMagnitude;
                        if (potentialNewTargetDistance < currentTargetDistance)
                        {
                            OnMapObject bestTarget = TargetFromActiveStrategy(considererdTarget);
                            if (bestTarget != null)
                            {
                                Target = bestTarget;
                                AlertAllies(personObject, CalculateAlertedPoint(personObject));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works only outside an interaction. It marks the current target stuck for
        /// STUCKED_TARGET_DURATION, so the re-pick prefers others unless that target is already
        /// within activation distance. _doubleCheckListOrder is true only during the PickTarget
        /// call.
        /// </summary>
        public void ChangeTargetForBeter()
        {
            if (!personObject.IsInteracting)
            {
                _doubleCheckListOrder = true;
                if (Target != null)
                {
                    stuckedTargets.Add(new Tuple<OnMapObject, float>(Target, CGC.time));
                }
                PickTarget();
                _doubleCheckListOrder = false;
            }
        }

        /// <summary>
        /// The flag is inverted: true disables the chooser. The target is reset in both cases.
        /// </summary>
        internal void SetTargeting(bool state)
        {
            enabled = !state;
            personObject.ResetTarget();
        }

        /// <summary>
        /// Runs the full BestPossibleTarget scan without assigning anything.
        /// </summary>
        public bool HasAnyInteractableTargets()
        {
            return BestPossibleTarget() != null;
        }

        private void OnDrawGizmosSelected()
        {
            if (GameMechanics.drawPersonDistancesGizmos && Alerted)
            {
                // Red for enemies of the local prophet, green otherwise; the radius is the
                // unsquared alertedAreaDistance.
                Gizmos.color = personObject.IsEnemyTo(CGC.i.PlayersControler.localPlayer.prophet)
                    ? Color.red
                    : Color.green;
                
                foreach (var alertedPoint in _alertedPoints)
                {
                    Gizmos.DrawWireSphere(alertedPoint.Item1, Distances.alertedAreaDistance);
                }
            }
        }

        public bool HasAnyTargetForInteraction(SpatialAwareness.UnitsToInteract unitsToInteract)
        {
            IList<OnMapObject> properTargetsToInteractOnMapObjectsToInteract = _spatialAwareness.ProperToInteractUnits(unitsToInteract);

            // False for an empty group; otherwise true if any unit passes ValidateTarget.
            return properTargetsToInteractOnMapObjectsToInteract.Any(ValidateTarget);
        }
    }
}
