/*
 * On activation, sends every person inside a radius around areaCenter to a randomly chosen
 * walk-away point, except those in exceptionsList. Each affected person has their target cleared
 * and gets a move order, and their movement is enabled unless they are in siege mode. Nothing
 * happens without a center or at least one walk-away point. In the editor, selecting the job draws
 * the radius and the points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class UnitsWalkAwayJob : Job
    {
        [Sirenix.OdinInspector.Required]
        public GameObject areaCenter;
        public float radius;
        private float? _sqrRadius;
        public List<OnMapObject> exceptionsList = new List<OnMapObject>();

        [Sirenix.OdinInspector.Required]
        public List<GameObject> walkAwayPoints = new List<GameObject>();

        public UnitsWalkAwayJob() { }

        /// <summary>
        /// Squared once on first use so distances can be compared without a square root; for
        /// example, radius 5 gives 25. Later changes to radius are not picked up.
        /// </summary>
        private float SqrRadius
        {
            get
            {
                if (!_sqrRadius.HasValue)
                {
                    _sqrRadius = radius * radius;
                }
                return _sqrRadius.Value;
            }
        }

        public override void activate()
        {
            base.activate();

            List<PersonObject> allPersons = CGC.i.PersonManager.Persons;
            if (areaCenter != null && walkAwayPoints != null && walkAwayPoints.Count > 0)
            {
                foreach (PersonObject personObject in allPersons)
                {
                    if (personObject != null)
                    {
                        // An empty exceptions list skips the Contains search.
                        if (exceptionsList.Count == 0 || !exceptionsList.Contains(personObject))
                        {
                            if ((personObject.transform.position - areaCenter.transform.position).sqrMagnitude <= SqrRadius)
                            {
                                // The integer overload excludes the upper bound, so with three
                                // points the index is 0, 1 or 2, drawn separately for each person.
                                int randNumber = Random.Range(0, walkAwayPoints.Count);
                                if (! personObject.actionSettings.IsInSiegeMode)
                                {
                                    personObject.MovementCommander.EnableMovement();
                                }
                                personObject.Target = null;
                                personObject.person.OrderStrategy = new MoveToPositionStrategy(personObject.person, walkAwayPoints[randNumber].transform.position);
                            }
                        }
                    }
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (areaCenter != null)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(areaCenter.transform.position, radius);
            }
            Gizmos.color = Color.red;
            foreach (var item in walkAwayPoints)
            {
                if(item != null)
                {
                    Gizmos.DrawSphere(item.transform.position, 1.0f);
                }
            }
        }
    }

}
