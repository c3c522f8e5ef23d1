/*
 * Sends each listed enemy person to one of the points, handing the points out in round-robin order
 * through ActualPoint, and then completes the job.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class EnemiesMakeWayThroughJob : Job
    {
        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> enemies;
        [Required]
        [ValidateInput("ListValidation", "Required field!!!", InfoMessageType.Error)]
        public List<GameObject> points;

        private int _actPoint = 0;
        /// <summary>
        /// Reading this property advances the counter and wraps it to 0 once it reaches
        /// points.Count; with 2 points, three reads give 0, 1, 0. The counter is kept between
        /// activations, so a later activation carries on where the last one stopped.
        /// </summary>
        private int ActualPoint {
            get
            {
                if(_actPoint == points.Count)
                {
                    _actPoint = 0;
                }
                return _actPoint++;
            }
        }

        public override void activate()
        {
            // generate strategy and set points
            

            foreach (var eOMO in enemies)
            {
                PersonObject personObject = eOMO as PersonObject;
                if (personObject != null)
                {
                    // Only PersonObject entries read ActualPoint, so other map objects do not use
                    // up a point.
                    Vector3 positionToMove = points[ActualPoint].transform.position;
                    personObject.person.OrderStrategy = new MoveToPositionStrategy(personObject.person, positionToMove);
                }
            }
            base.activate();
        }
    }
}
