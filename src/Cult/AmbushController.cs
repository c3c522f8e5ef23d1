/*
 * Makes a unit wait in ambush until one configured trigger fires, then orders it to attack an
 * enemy believer. ConfigureAmbush copies the trigger settings from a template controller and binds
 * the unit. A coroutine then swaps any initializer placeholders in the target lists for their
 * spawned views, and only after that registers with the unit for CustomUpdate calls. Each update
 * runs the check for the chosen trigger until one sets target and _activatedAlready, and then
 * OnActivated runs once. The enemy is the first player whose cult is neither neutral nor the
 * unit's own, and believers with a hidden identity are never picked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class AmbushController : MonoBehaviour, IUpdateable
    {
        public enum AmbushTrigger { SpecifiedAreaEntered, OneOfUnitsAttacked, UnitsKilled }

        internal PersonObject pObj;

        public AmbushTrigger ambushTrigger;
        public GameObject areaCenter;

        /// <summary>
        /// World-unit radius around areaCenter, used by the area trigger and its gizmo.
        /// </summary>
        public float range = 20;
        /// <summary>
        /// Not read in this class; ConfigureAmbush copies it for subclasses such as
        /// ConfessorAmbushController.
        /// </summary>
        public float delay;

        /// <summary>
        /// Paired by index with the Hp snapshots in _hpStates, so its length must not shrink after
        /// the first attack check.
        /// </summary>
        public List<OnMapObject> attackTargets = new List<OnMapObject>();
        public List<OnMapObject> needToBeKilled = new List<OnMapObject>();

        private Cult _cult;
        /// <summary>
        /// Cached on first read, so pObj must be bound before this is used.
        /// </summary>
        private Cult EnemyCult
        {
            get
            {
                if (_cult == null)
                {
                    _cult = CGC.i.PlayersControler.players.ToList().Find(x => x.Cult != Cult.NeutralCult() && x.Cult != pObj.Cult).Cult;
                }
                return _cult;
            }
        }

        private bool _activatedAlready;
        private bool _setUp;
        private List<float> _hpStates;
        private Vector3 _attackPosition;

        protected PersonObject target;

        private void OnDisable()
        {
            if (pObj != null)
            {
                pObj.RemoveUpdateableBehaviour(this);
            }
        }

        private void OnSpecifiedAreaEntered()
        {
            if (areaCenter != null)
            {
                // Takes the first believer in list order that is within range and not hidden, not
                // the nearest one. For example, with range 20 and believers at 25, 18 and 5 units
                // in that order, the one at 18 is chosen.
                var unitClosestToEnteredArea = EnemyCult.belivers.Find(personObject => (personObject.transform.position - areaCenter.transform.position).magnitude <= range && !personObject.HasHiddenIdentity);
                if (unitClosestToEnteredArea != null)
                {
                    target = unitClosestToEnteredArea;
                    _activatedAlready = true;
                }
            }
        }

        /// <summary>
        /// Detects any Hp change, up or down, against the snapshot taken on the first call. For the
        /// first changed target, it picks the visible believer closest to that target. If no
        /// believer is visible, the loop moves on and the check repeats next update. For example,
        /// snapshots [100, 80] and current values [100, 72] pick the believer nearest the second
        /// target.
        /// </summary>
        private void OnOneOfUnitsAttacked()
        {
            if (!_setUp)
            {
                _hpStates = new List<float>(0);
                foreach (var attackTarget in attackTargets)
                {
                    _hpStates.Add(attackTarget.Hp);
                }
                _setUp = true;
            }

            for (int i = 0; i < _hpStates.Count; i++)
            {
                if (_hpStates[i] != attackTargets[i].Hp)
                {
                    var incompleteCultBelievers = EnemyCult.belivers.FindAll(personObject => !personObject.HasHiddenIdentity);
                    if (incompleteCultBelievers.Count > 0)
                    {
                        Vector3 targetPos = attackTargets[i].Position;
                        target = Calculator.WithClosestPositionTo(incompleteCultBelievers, targetPos);
                        _activatedAlready = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fires as soon as any listed object is null or reports IsDead; a destroyed Unity object
        /// also compares equal to null. The visible believer nearest the first target's recorded
        /// position becomes the target. An empty or null list never fires.
        /// </summary>
        private void OnUnitsKilled()
        {
            if (!_setUp && needToBeKilled != null && needToBeKilled.Count > 0)
            {
                _attackPosition = needToBeKilled[0].transform.position;
                _setUp = true;
            }

            if (needToBeKilled != null)
            {
                if (needToBeKilled.Exists(x => x == null || x.IsDead()))
                {
                    var incompleteCultBelievers = EnemyCult.belivers.FindAll(personObject => !personObject.HasHiddenIdentity);
                    if (incompleteCultBelievers.Count > 0)
                    {
                        target = Calculator.WithClosestPositionTo(incompleteCultBelievers, _attackPosition);
                        _activatedAlready = true;
                    }
                }
            }
        }

        protected virtual void OnActivated()
        {
            MakeAttackToPositionOrder();
        }

        /// <summary>
        /// Chooses Shoot or Fight by IsShooting, then sets AttackToPositionStrategy toward target.
        /// Nothing happens before pObj is bound.
        /// </summary>
        protected void MakeAttackToPositionOrder()
        {
            if (pObj != null)
            {
                if (pObj.IsShooting)
                {
                    pObj.person.OrderInteraction = new Shoot(pObj.person);
                }
                else
                {
                    pObj.person.OrderInteraction = new Fight(pObj.person);
                }
                pObj.person.OrderStrategy = new AttackToPositionStrategy(pObj.person, target);
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (ambushTrigger == AmbushTrigger.SpecifiedAreaEntered && areaCenter != null)
            {
                Gizmos.color = new Color(0f, 1f, 0f);
                Gizmos.DrawWireSphere(areaCenter.transform.position, range);
            }
        }

        /// <summary>
        /// Settings for the other triggers keep their defaults. The lists are assigned by
        /// reference, so the placeholder swaps in IntitializeTargets also change the template's
        /// lists.
        /// </summary>
        internal void ConfigureAmbush(AmbushController controller, PersonObject personObject)
        {
            ambushTrigger = controller.ambushTrigger;
            delay = controller.delay;
            switch (ambushTrigger)
            {
                case AmbushTrigger.SpecifiedAreaEntered:
                    range = controller.range;
                    areaCenter = controller.areaCenter;
                    break;
                case AmbushTrigger.OneOfUnitsAttacked:
                    attackTargets = controller.attackTargets;
                    break;
                case AmbushTrigger.UnitsKilled:
                    needToBeKilled = controller.needToBeKilled;
                    break;
            }
            pObj = personObject;
            StartCoroutine(IntitializeTargets());
        }

        /// <summary>
        /// Polls each placeholder every half second until alreadyInitialized is set, then replaces
        /// it in place with its PersonView. Entries that are not initializers are kept as they are.
        /// Registration with pObj comes only after the whole list has been processed.
        /// </summary>
        private IEnumerator IntitializeTargets()
        {
            if (ambushTrigger == AmbushTrigger.OneOfUnitsAttacked)
            {
                for (int i = 0; i < attackTargets.Count; i++)
                {
                    var personInitializer = attackTargets[i] as PersonObjectInitializer;
                    if (personInitializer != null)
                    {
                        while (!personInitializer.alreadyInitialized)
                        {
                            yield return new WaitForSeconds(0.5f);
                        }
                        attackTargets[i] = personInitializer.PersonView;
                    }
                }
            }
            else if (ambushTrigger == AmbushTrigger.UnitsKilled)
            {
                for (int i = 0; i < needToBeKilled.Count; i++)
                {
                    var personInitializer = needToBeKilled[i] as PersonObjectInitializer;
                    if (personInitializer != null)
                    {
                        while (!personInitializer.alreadyInitialized)
                        {
                            yield return new WaitForSeconds(0.5f);
                        }
                        needToBeKilled[i] = personInitializer.PersonView;
                    }
                }
            }
            pObj.AddUpdateableBehaviour(this);
        }


        /// <summary>
        /// _activatedAlready is never cleared once set, so the checks stop for good and OnActivated
        /// runs on the same update that detected the trigger.
        /// </summary>
        public void CustomUpdate()
        {
            if (!_activatedAlready)
            {
                switch (ambushTrigger)
                {
                    case AmbushTrigger.SpecifiedAreaEntered:
                        OnSpecifiedAreaEntered();
                        break;
                    case AmbushTrigger.OneOfUnitsAttacked:
                        OnOneOfUnitsAttacked();
                        break;
                    case AmbushTrigger.UnitsKilled:
                        OnUnitsKilled();
                        break;
                }
                if (_activatedAlready)
                {
                    OnActivated();
                }
            }
        }
    }
}
