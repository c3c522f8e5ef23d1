/*
 * Fires while the quest has an active instance and every subject exists and is alive, plus one
 * range condition chosen by flags. That condition is either all subjects within range of this
 * transform, or, when that flag is off and checkIfAnyoneIsInRange is on, any visible believer of
 * the local cult within range. With both flags off, it never activates.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnitsAliveQuestActiveRangeTrigger : Trigger
    {
        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> subjects = new List<OnMapObject>();

        [Required]
        public Quest questThatNeedsToBeActive;
        public float range;

        /// <summary>
        /// Takes precedence when true: checkIfAnyoneIsInRange is then ignored and hidden in the
        /// inspector.
        /// </summary>
        public bool checkIfSubjectsAreInRange = true;
        
        [HideIf("checkIfSubjectsAreInRange")]
        public bool checkIfAnyoneIsInRange;
        
        public override void activationCheck()
        {
            if (IsQuestActivated())
            {
                if (AreSubjectsAlive())
                {
                    if (checkIfSubjectsAreInRange)
                    {
                        if (AreSubjectsInRange())
                        {
                            activate();
                        }
                    } else if (checkIfAnyoneIsInRange)
                    {
                        if (IsAnyoneInRange())
                        {
                            activate();
                        }
                    }
                }
            }
        }

        private bool IsQuestActivated()
        {
            return questThatNeedsToBeActive != null && questThatNeedsToBeActive.activeInstances.Count > 0;
        }
        
        private bool AreSubjectsAlive()
        {
            // A null subject counts as not alive and blocks activation; an empty list passes.
            return !subjects.Any(subject => subject == null || subject.IsDead());
        }

        private bool AreSubjectsInRange()
        {
            // Compares squared distances with the boundary included. With range 4, sqr 16 passes
            // and 16.1 fails. An empty list passes.
            return !subjects.Any(subject => (subject.transform.position - transform.position).sqrMagnitude > range * range);   
        }
        
        /// <summary>
        /// Uses a strict comparison, so a believer exactly at range does not count, unlike in
        /// AreSubjectsInRange; believers with hidden identity are skipped.
        /// </summary>
        private bool IsAnyoneInRange()
        {
            var possibleTargets = CGC.i.PlayersControler.localPlayer.Cult.belivers;
            foreach (var possibleTarget in possibleTargets)
            {
                if (possibleTarget.HasHiddenIdentity)
                {
                    continue;
                }

                if ((possibleTarget.transform.position - transform.position).sqrMagnitude < range * range)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, range);
        }
    }
}
