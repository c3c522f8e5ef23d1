/*
 * Keeps a heretic running between escape points. The first successful activate sends it to the
 * first point, and later calls move it on through the list. The job never calls base.activate, so
 * each activate only changes the heretic's destination.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class HereticRunsJob : Job
    {

        [Required]
        [ValidateInput("ListValidation", "Required field!!!", InfoMessageType.Error)]
        public List<GameObject> escapePoints;
        [Required]
        public OnMapObject heretic;

        private GameObject actualEscapePoint;
        private PersonObject hereticPobj;
        private bool initialized;

        public override void activate()
        {
            if (initialized == false)
            {
                if (heretic is PersonObject && escapePoints != null && escapePoints.Count > 0)
                {
                    hereticPobj = heretic as PersonObject;
                    actualEscapePoint = escapePoints[0];
                    hereticPobj.MovementCommander.NewDestination(actualEscapePoint.transform.position);
                    initialized = true;
                    return;
                }                
                else
                {
                    // A failed setup leaves initialized false, so the next activate tries the
                    // setup again instead of advancing.
                    return;
                }
            }
            // Later calls send the heretic on to the next point, or back to 0 after the last one.
            int index = escapePoints.IndexOf(actualEscapePoint);
            // With three points the heretic goes 0, 1, 2, 0. IndexOf finds the first occurrence,
            // so a point listed twice always resumes from its first position.
            if (index == (escapePoints.Count - 1))
            {
                index = 0;
            }
            else
            {
                index++;
            }
            actualEscapePoint = escapePoints[index];
            hereticPobj.MovementCommander.NewDestination(actualEscapePoint.transform.position);
        }
    }
}
